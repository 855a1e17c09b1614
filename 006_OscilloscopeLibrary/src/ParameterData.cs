using PriveVel;

namespace OscilloscopeLibrary
{
    public class ParameterData
    {
        private int m_ParameterIndex;
        public int ParameterIndex
        {
            get { return m_ParameterIndex; }
            set { m_ParameterIndex = value; }
        }

        private string m_ParameterAxis;
        public string ParameterAxis
        {
            get { return m_ParameterAxis; }
            set { m_ParameterAxis = value; }
        }

        /// <summary>
        /// This requires ParameterFullData to be set. Only ToString checks it for null.
        /// </summary>
        public string ParameterName
        {
            get
            {
                string paramName = ParameterFullData.Mnemonic;
                if (ParameterFullData.IsArray == FenreRelControllerData.BoolData.Yes)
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
        /// An array mnemonic "XY" with index 3 on axis "B" gives "XY[3]-B". The "-" before the axis
        /// is what TemplateFileHandler.IsSameTitle splits on.
        /// </summary>
        public override string ToString()
        {
            if (ParameterFullData == null)
            {
                return "";
            }
                
            string paramName = ParameterFullData.Mnemonic;
            if (ParameterFullData.IsArray == FenreRelControllerData.BoolData.Yes)
            {
                paramName += "[" + ParameterIndex.ToString() + "]";
            }

            paramName += "-" + ParameterAxis;

            return paramName;
        }
    }
}
