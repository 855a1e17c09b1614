using System;
using System.Collections.Generic;
using System.Text;
using LanleRia;

namespace CyleZo
{
    /// <summary>
    /// 调取数据生成报告: builds the self-test report that FixPage writes to 自检报告.txt, from the
    /// data BayonetTest4 stored and the statistics of each recording taken since.
    /// </summary>
    public class CreateReport
    {
        public static CreateReport instance = new CreateReport();

        /// <summary>
        /// The report text so far.
        /// </summary>
        public string contentData = "";
        private int reportedRun = -1;

        /// <summary>
        /// Adds the statistics of the recording just taken.
        /// </summary>
        public void execute(EventArgs e)
        {
            Add(Statistics(Parameter.m_ParaList, Parameter.cMax, Parameter.cMin, Parameter.cPeak, Parameter.cAvg, Parameter.m_Devcal));
        }

        /// <summary>
        /// Adds one recording's lines. The first call after BayonetTest4 has stored new data starts
        /// a new report with that data, so each self-test writes only its own.
        /// </summary>
        public void Add(string statistics)
        {
            if (reportedRun != BayonetTest4.instance.runCount)
            {
                reportedRun = BayonetTest4.instance.runCount;
                contentData = BayonetTest4.instance.testData;
            }
            contentData += statistics;
        }

        /// <summary>
        /// One line per recorded channel, in the form the load and initial tests print their
        /// recordings; as there, a channel whose maximum or minimum is 0 is left out.
        /// </summary>
        public static string Statistics(List<string> names, int[] max, int[] min, int[] peak, double[] avg, int[] dev)
        {
            StringBuilder text = new StringBuilder();
            for (int n = 0; n < names.Count && n < max.Length; n++)
            {
                if (max[n] != 0 && min[n] != 0)
                {
                    text.Append(names[n] + "    " + "最大值:" + max[n] + "   最小值:" + min[n] + "   峰峰值:" + peak[n] + "   平均值:" + avg[n].ToString("F0") + "   波动值:" + dev[n] + "\r\n");
                }
            }
            return text.ToString();
        }
    }
}
