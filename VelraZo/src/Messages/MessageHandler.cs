/*
 * Base for message display handlers that carry a name; subclasses override HandleMessage to change
 * the shown text or colour through its ref parameters.
 */
using System.Windows;
using System.Windows.Media;
using PriveVel;

namespace VelraZo.Messages
{
    public class MessageHandler
    {
        public string MessageName { get; set; }
        public MessageHandler(string messageName)
        {
            MessageName = messageName;
        }
        public MessageHandler()
        { 
            MessageName = "";
        }
        /// <summary>
        /// The default leaves both unchanged.
        /// </summary>
        public virtual void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
        {
            
        }
    }
}
