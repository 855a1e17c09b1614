/*
 * Builds a short suffix that names the control mode given by OperationMode.
 */
namespace VelraZo.Messages {
    public class MotorOn : MessageHandler {

        public MotorOn(string messageName) : base(messageName) { }
        

        /// <summary>
        /// Returns "" for null inputs or a negative mode. Modes 1, 2 and 3 give the torque,
        /// velocity and position texts. Any other non-negative value, including 0 or 2.5, gives ",
        /// Unknown". Each non-empty result starts with ", ".
        /// </summary>
        private string GetOperationModeDescription(MessageHandlerFunInputs messageHandlerFunInputs) {
            if (messageHandlerFunInputs == null) {
                return "";
            }
            string messageNameDescription = "";
            if (messageHandlerFunInputs.OperationMode >= 0) {
                if (messageHandlerFunInputs.OperationMode == 1) {
                    messageNameDescription = ", Current (Torque) control";
                }
                else if (messageHandlerFunInputs.OperationMode == 2) {
                    messageNameDescription = ", Velocity control";
                }
                else if (messageHandlerFunInputs.OperationMode == 3) {
                    messageNameDescription = ", Position control";
                }
                else {
                    messageNameDescription = ", Unknown";
                }
            }
            return messageNameDescription;
        }
    }
}
