/*
 * Bundles controller values that handlers read as context beside the raw message text, such as the
 * peak current limit, the minimum and maximum bus voltage and the maximum power temperature.
 */
using System.Windows;
using PriveVel;

namespace VelraZo.Messages
{
    public class MessageHandlerFunInputs
    {
        public double PeakCL;
        public double MinVBus;
        public double EncRes;
        public double PolePrs;
        public double Time;

        public double AutoGMinLen;
        public double MaxPwrTemp;
        public double MaxVBusAbs;

        public double OperationMode;

        public double AutoGStatus_41;

        public int AutoGModeType;

        public int MotorType;

        /// <summary>
        /// Copies each argument into the field at the matching position; the order matters because
        /// most are doubles, so a swap still compiles.
        /// </summary>
        public MessageHandlerFunInputs(double peakCL,double minVBus,double encRes, double polePrs,double time,double autoGMinLen,double maxPwrTemp, double maxVBusAbs,
            double operationMode, double autoGStatus_41,int autoGModeType,int motorType)
        {
            PeakCL = peakCL;
            MinVBus = minVBus;
            EncRes = encRes;
            PolePrs = polePrs;
            Time = time;
            AutoGMinLen = autoGMinLen;
            MaxPwrTemp = maxPwrTemp;
            MaxVBusAbs = maxVBusAbs;
            OperationMode = operationMode;
            AutoGStatus_41 = autoGStatus_41;
            AutoGModeType = autoGModeType;
            MotorType = motorType;
        }

        /// <summary>
        /// Leaves every field at zero, so a handler such as MotorCurr then computes thresholds of
        /// 0.
        /// </summary>
        public MessageHandlerFunInputs()
        {
           
        }

    }
}
