/*
 * Formats AutoG status readings for display, each handler tied in MessageClassFactory to one
 * AutoGStatus[n] index. Every handler first checks AutoGStatus41Value from the shared inputs: when
 * it is 0 the text becomes "---" and nothing else happens. Indices 35, 36, 37, 38 and 45 do only
 * that. Indices 4, 5 and 6 otherwise keep the received text and turn it red when the parsed value
 * is below AutoGMinLen. Index 7 rewrites the text with digit grouping.
 */
using System.Windows.Media;

namespace VelraZo.Messages {

    class AutoGStatus35Handler : MessageHandler {  
        public AutoGStatus35Handler(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            // AutoGStatus41Value is a double compared exactly with 0, so any other value, negative
            // or fractional, keeps the received text.
            if (messageHandlerFunInputs.AutoGStatus41Value == 0) {
                textBoxData = "---";                 
            } 
        }
    }

    class AutoGStatus36Handler : MessageHandler {
        public AutoGStatus36Handler(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            if (messageHandlerFunInputs.AutoGStatus41Value == 0) {
                textBoxData = "---";                 
            } 
        }
    }

    class AutoGStatus37Handler : MessageHandler {  
        public AutoGStatus37Handler(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            if (messageHandlerFunInputs.AutoGStatus41Value == 0) {
                textBoxData = "---";                 
            } 
        }
    }

    class AutoGStatus38Handler : MessageHandler {
        public AutoGStatus38Handler(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            if (messageHandlerFunInputs.AutoGStatus41Value == 0) {
                textBoxData = "---";                 
            } 
        }
    }

    class AutoGStatus4Handler : MessageHandler {  
        public AutoGStatus4Handler(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            if (messageHandlerFunInputs.AutoGStatus41Value == 0) {
                textBoxData = "---";                                                           
            }
            else {
                // int.TryParse leaves intValue at 0 when the message isn't an integer (for example
                // "12.5" or empty), so with AutoGMinLen 1 or more such text turns red. Example:
                // AutoGMinLen 100 and message "80" gives red, while "100" keeps its colour because
                // the test is strictly less than.
                int intValue;
                int.TryParse(message, out intValue);
                if (intValue < messageHandlerFunInputs.AutoGMinLen) {
                    forground = Brushes.Red;
                }
            }
        }
    }

    class AutoGStatus45Handler : MessageHandler {  
        public AutoGStatus45Handler(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            if (messageHandlerFunInputs.AutoGStatus41Value == 0) {
                textBoxData = "---";                 
            } 
        }
    }

    class AutoGStatus5Handler : MessageHandler {  
        public AutoGStatus5Handler(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            if (messageHandlerFunInputs.AutoGStatus41Value == 0) {
                textBoxData = "---";                 
            }
            else {
                int intValue;
                // Same rule as index 4: the text stays as received and only the colour can change.
                int.TryParse(message, out intValue);
                if (intValue < messageHandlerFunInputs.AutoGMinLen) {
                    forground = Brushes.Red;
                }
            }
        }
    }

    class AutoGStatus6Handler : MessageHandler {
        public AutoGStatus6Handler(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            if (messageHandlerFunInputs.AutoGStatus41Value == 0) {
                textBoxData = "---";                                                           
            }
            else {
                int intValue;
                // Same rule as index 4. AutoGMinLen is a double, so a value of 99 against a
                // minimum of 99.5 still turns red.
                int.TryParse(message, out intValue);
                if (intValue < messageHandlerFunInputs.AutoGMinLen) {
                    forground = Brushes.Red;
                }
            }
        }
    }

    class AutoGStatus7Handler : MessageHandler {
        public AutoGStatus7Handler(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            if (messageHandlerFunInputs.AutoGStatus41Value == 0) {
                textBoxData = "---";                                                           
            } 
            else {
                int intValue;
                int.TryParse(message, out intValue);
                // The "#,#0" pattern groups thousands with the current culture's separator and
                // always prints at least one digit: 1234567 becomes "1,234,567" under en-US, and
                // an unparsable message becomes "0".
                textBoxData = intValue.ToString("#,#0");
            }
        }
    }
}
