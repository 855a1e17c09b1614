/*
 * Holds the header values that go with uploaded recorded data as plain integer properties, with no
 * checks or logic of their own; each reads 0 until set.
 */
namespace PriveVel
{
    public class FenreRelUploadedDataHeader
    {
        /// <summary>
        /// Set independently of RequestedLengthOfRecordedData; nothing here keeps the two equal.
        /// </summary>
        public int ActualLengthOfRecordedData { get; set; }

        public int RecordedParameters1 { get; set; }

        public int RecordedParameters2 { get; set; }

        public int RecordedParameters3 { get; set; }

        public int RecordedParameters4 { get; set; }

        public int RequestedLengthOfRecordedData { get; set; }

        public int RecordingGep { get; set; }

        public int TriggerSource { get; set; }

        public int TriggerMask { get; set; }

        public int TriggerType { get; set; }

        public int TriggerValue { get; set; }

        public int TriggerPosition { get; set; }

        public int ControllerSamplePerSeconde { get; set; }

        /// <summary>
        /// The three index properties are not checked against each other or against either length.
        /// </summary>
        public int IndexOfFirstElement { get; set; }

        public int IndexOfTriggerLocation { get; set; }

        public int IndexOfLastElement { get; set; }

        public int UserUnitsForPara1 { get; set; }

        public int UserUnitsForPara2 { get; set; }

        public int UserUnitsForPara3 { get; set; }

        public int UserUnitsForPara4 { get; set; }
    }
}
