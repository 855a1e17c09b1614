/*
 * Plain data holder for one recording setup: recorded parameters, sampling period and gap, trigger
 * settings, chart layout and template path, with no logic of its own.
 */
using System.Collections.Generic;

namespace OscilloscopeLibrary
{
    public class RcordingDataContainer
    {
        public List<int> RecordingParameters;
        public double Period;
        public string PeriodUnits;
        public double Gap;
        public int TriggerSource;
        public int TriggerType;
        public int TriggerMask;
        public int TriggerValue;
        public int TriggerPosition;
        public List<ChartData> ChartDataList;
        public string TemplateFilePath;
        public List<ParameterData> RecordingDataList;
        /// <summary>
        /// Created with the container, so it is non-null until replaced. It repeats the trigger
        /// settings alongside the flat Trigger* fields.
        /// </summary>
        public TriggerData Trigger = new TriggerData();

        public class TriggerData
        {
            public int Source;
            public string Axis;
            public int sourceIndex;
            public int Mask;
            public int Value;
            public int Position;
            public int Type;
        }
    }
}
