/*
 * Holds a handler name and a helper that maps an operation mode number to a suffix naming the
 * control mode; HandleMessage is not overridden, so the base no-op runs.
 */
namespace VelraZo.Messages
{
    public class MotorOn : MessageHandler
    {
        public MotorOn(string messageName) : base(messageName)
        {
        }

        private string GetOperationModeDescription(MessageHandlerFunInputs messageHandlerFunInputs)
        {
            if (messageHandlerFunInputs == null)
            {
                return "";
            }
            string operationModeString = "";
            // Negative modes give an empty string; 0, or any value other than 1 to 3 (2.5
            // included, since OperationMode is a double), gives ", Unknown".
            if (messageHandlerFunInputs.OperationMode  >= 0)
            {
                if (messageHandlerFunInputs.OperationMode == 1)
                {
                    operationModeString = ", Current (Torque) control";
                }
                else if (messageHandlerFunInputs.OperationMode == 2)
                {
                    operationModeString = ", Velocity control";
                }
                else if (messageHandlerFunInputs.OperationMode == 3)
                {
                    operationModeString = ", Position control";
                }
                else
                {
                    operationModeString = ", Unknown";
                }
            }

            return operationModeString;
        }
    }
}
