/*
 * Holds one set of controller identity and capability values, such as versions, serial number,
 * current and voltage limits and recording sizes, behind a shared instance. Each value is a plain
 * int property that stays 0 until a caller sets it.
 */
namespace PriveVel
{
    public class FenreRelControllerIdentityContainer
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards.
        /// </summary>
        private static FenreRelControllerIdentityContainer m_Instance = null;

        public int ProductType { get; set; }
        public int SerialNumber { get; set; }
        public int HardwareVersion { get; set; }
        public int FirmwareVersion { get; set; }
        public int FPGAVersion { get; set; }
        public int ManufacturingDate { get; set; }
        public int TesterCode { get; set; }
        public int CustomerCode { get; set; }
        public int MaxContCurrent { get; set; }
        public int MaxPeakCurrent { get; set; }
        public int MinimalBusVoltage { get; set; }
        public int MaximalBusVoltage { get; set; }
        public int CurrentLoopSampleRate { get; set; }
        public int MaxDataRecordingPoints { get; set; }
        public int MaxNumberOfVectorsForRecording { get; set; }
        public int NumberOfAxes { get; set; }
        public int BootFirmwareVersion { get; set; }
        public int PWMMax { get; set; }
        public int NumberOfMessages { get; set; }


        /// <summary>
        /// Every caller gets the same object, so values set through one caller are visible to all
        /// the others.
        /// </summary>
        public static FenreRelControllerIdentityContainer Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new FenreRelControllerIdentityContainer();

                }
                return m_Instance;
            }
        }
    }
}
