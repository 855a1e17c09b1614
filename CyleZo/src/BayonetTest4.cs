using System;
using System.Text;

namespace CyleZo
{
    /// <summary>
    /// 存储测试数据: keeps the values the self-test has put in the report rows of
    /// Zero_Communications.Inside_Oscilloscope_data as text, one line per item, for CreateReport.
    /// </summary>
    public class BayonetTest4
    {
        public static BayonetTest4 instance = new BayonetTest4();

        /// <summary>
        /// The report rows autoTest fills, and the name each is reported under.
        /// </summary>
        public static readonly int[] Rows = { 32, 33, 34, 52, 37, 35, 36, 47, 51 };
        public static readonly string[] Names = { "表格上传值", "表格上传值", "表格上传值", "表格上传值", "输出偏差", "合并偏差", "电机速度偏差", "关节滤波速度", "DeformMotor" };

        /// <summary>
        /// The lines stored by the last Run, and how many times Run has stored them.
        /// </summary>
        public string testData = "";
        public int runCount = 0;

        public void Run(EventArgs e)
        {
            StringBuilder data = new StringBuilder();
            for (int i = 0; i < Rows.Length; i++)
            {
                data.Append(Names[i] + "[" + Rows[i] + "] = " + Zero_Communications.Inside_Oscilloscope_data[Rows[i], 0] + "\r\n");
            }
            testData = data.ToString();
            runCount++;
        }
    }
}
