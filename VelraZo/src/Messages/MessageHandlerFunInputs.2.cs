/*
 * Carries the settings and live values that the handlers read when formatting or colouring a
 * message, and is passed into each HandleMessage call.
 */
namespace VelraZo.Messages {
    public class MessageHandlerFunInputs {
        public double PeakCL;
        public double MinVBus;
        public double EncRes;
        public double PolePrs;
        public double Time;
        public double AutoGMinLen;
        public double MaxPwrTemp;
        public double MaxVBusAbs;
        public double OperationMode;   // MotorOn
        /// <summary>
        /// Read by the AutoGStatus handlers, which show "---" while this value is exactly 0.
        /// </summary>
        public double AutoGStatus41Value;
        public int AutoGModeType;
        public int MotorType;

        /// <summary>
        /// Leaves every field at 0. With these inputs ComtAng prints 0.000, the AutoGStatus
        /// handlers print "---" and MotorOn reports ", Unknown".
        /// </summary>
        public MessageHandlerFunInputs () {
        }

        public MessageHandlerFunInputs ( double peakCL, double minVBus, double encRes, double polePrs, double time,
            double autoGMinLen, double maxPwrTemp, double maxVBusAbs, double operationMode, double autoGStatus_41,
            int autoGModeType, int motorType ) {
            PeakCL = peakCL;
            MinVBus = minVBus;
            EncRes = encRes;
            PolePrs = polePrs;
            Time = time;
            AutoGMinLen = autoGMinLen;
            MaxPwrTemp = maxPwrTemp;
            MaxVBusAbs = maxVBusAbs;
            OperationMode = operationMode;
            AutoGStatus41Value = autoGStatus_41;
            AutoGModeType = autoGModeType;
            MotorType = motorType;
        }
    }
}
