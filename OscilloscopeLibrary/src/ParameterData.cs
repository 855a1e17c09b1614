/*
 * Describes one controller parameter chosen for recording: its controller table entry, array index
 * and axis letter. Display names are built from these, and the CAN description is packed on demand
 * through ParameterCanDescriptionHandler.
 */
using PriveVel;

namespace OscilloscopeLibrary
{
    public class ParameterData
    {
        private int m_ParameterIndex;
        /// <summary>
        /// Appears in names only when the parameter is an array.
        /// </summary>
        public int ParameterIndex
        {
            get { return m_ParameterIndex; }
            set { m_ParameterIndex = value; }
        }

        private string m_ParameterAxis;
        /// <summary>
        /// A one-letter string; the decoder sets it to 'A' plus the axis bits.
        /// </summary>
        public string ParameterAxis
        {
            get { return m_ParameterAxis; }
            set { m_ParameterAxis = value; }
        }

        /// <summary>
        /// Mnemonic plus "[index]" for arrays, without the axis. Unlike ToString, it reads
        /// ParameterFullData without checking it for null.
        /// </summary>
        public string ParameterName
        {
            get
            {
                string paramName = ParameterFullData.Mnemonic;
                if (ParameterFullData.IsArray == FenreRelControllerData.BoolData.True)
                {
                    paramName += "[" + ParameterIndex.ToString() + "]";
                }

                return paramName;
            }
        }

        private FenreRelControllerData m_ParameterFullData;
        public FenreRelControllerData ParameterFullData
        {
            get { return m_ParameterFullData; }
            set { m_ParameterFullData = value; }
        }

        /// <summary>
        /// The parameter's CAN code, its place in the drive's parameter table.
        /// </summary>
        public int ParameterAddress
        {
            get { return ParameterFullData.CANCode; }
        }

        /// <summary>
        /// The CAN description (code, axis and array index) the drive takes as a recording or
        /// trigger source.
        /// </summary>
        public int ParameterCanId
        {
            // Recomputed on every read. It is 0 when ParameterFullData is null or its mnemonic is
            // empty.
            get { return ParameterCanDescriptionHandler.CanDescriptionFromParameterData(this); }
        }

        /// <summary>
        /// Mnemonic, an optional "[index]", then "-" and the axis; for example, an array entry at
        /// index 2 on axis B ends in "[2]-B". Returns an empty string when there is no full data.
        /// </summary>
        public override string ToString()
        {
            if (ParameterFullData == null)
            {
                return "";
            }
                
            string paramName = ParameterFullData.Mnemonic;
            if (ParameterFullData.IsArray == FenreRelControllerData.BoolData.True)
            {
                paramName += "[" + ParameterIndex.ToString() + "]";
            }

            paramName += "-" + ParameterAxis;

            return paramName;
        }
    }
}
