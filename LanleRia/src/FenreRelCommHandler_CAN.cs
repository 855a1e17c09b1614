using System;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using canlibCLSNET;
using PriveVel;

namespace LanleRia
{
    /// <summary>
    /// CAN link through the socket bridge: each text command also carries its byte encoding and
    /// length, so the bridge can build the CAN frames.
    /// </summary>
    public class FenreRelCommHandler_CAN : FenreRelCommHandler
    {
		public FenreRelCommHandler_CAN(FenreRelConnectionData connectionData)
            : base(connectionData)
        {

        }

        /// <summary>
        /// Gets a string in the native format of the controller
        /// </summary>
        /// <param name="message">The message to send to the controller as a string</param>
        /// <returns>A formatted string ready to be sent to the controller CAN hardware</returns>
        public string GetMessageToSend(string message)
        {
            // This builds the same frame that SendString sends, but returns it instead of sending
            // it and does not check IsOpen.
            string ret;
            string continuousPrefix = "";

            //  Message prepending:
            //  The @#Continuous can be set 
            //  to different value de/prefix via Dict conf
            //  We currently use : '@#Continuous:'
            //  to recognize it, we have to parse it untill its 
            //  value ':' is found.
            if (message.Contains("@#Continuous:"))
            {
                char[] seps = { ':' };
                // Only the first ':' separates the prefix, so any later ':' in the command is
                // kept. Example: "@#Continuous:Cmd\r" gives prefix "@#Continuous:" and message
                // "Cmd\r".
                string[] subs = message.Split(seps, 2);

                continuousPrefix = subs[0] + ":";
                message = subs[1];
            }

            //  For minimal implementation while not using
            //  a returntype for ALL incoming commands within our C# implementation
            //  so never send only a \r, send ADoNothing instead to just
            //  get the OK response.
            if (message == "\r")
            {
                message = "ADoNothing" + '\r';
            }

            // Firmware messages bypass the byte encoding and the prefix and are sent as plain
            // text.
            if (message.Contains("@#Firmware:"))
            {
                ret = m_ConnectionData.ToString() + ";Message;" + message + ">\r";
                return ret;
            }

            FenreRelStringToByte conv = new FenreRelStringToByte();
            Byte[] dataVector = null;
            int dataLength = 0;
            conv.ConvertString(FenreRelControllerIdentityContainer.Instance.NumberOfAxes, message, ref dataVector, ref dataLength);
            // Example: "Ab\r" encoding to bytes 1,2 gives "Ab\r,1-2,2". The carriage return stays
            // inside, before the first comma.
            message += ",";

            // HEADER
            for (int x = 0; x < dataLength; x++)
            {
                if (x > 0)
                {
                    message += "-";
                }
                message += dataVector[x].ToString();
            }

            message = message + "," + dataLength.ToString();
            message = continuousPrefix + message;

            ret = m_ConnectionData.ToString() + ";Message;" + message + ">\r";

            return ret;
        }

        #region SendString
        /// <summary>
        /// Used by higher level software to send messages to the controller
        /// </summary>
        /// <param name="message"></param>
        public override void SendString(string message)
        {
            string continuousPrefix = "";
            //  Message prepending:
            //  The @#Continuous can be set 
            //  to different value de/prefix via Dict conf
            //  We currently use : '@#Continuous:'
            //  to recognize it, we have to parse it untill its 
            //  value ':' is found.
            if (message.Contains("@#Continuous:"))
            {
                char[] seps = { ':' };
                string[] subs = message.Split(seps, 2);

                continuousPrefix = subs[0] + ":";
                message = subs[1];
            }

            //  For minimal implementation while not using
            //  a returntype for ALL incoming commands within our C# implementation
            //  so never send only a \r, send ADoNothing instead to just
            //  get the OK response.
            if (message == "\r")
            {
                message = "ADoNothing" + '\r';
            }

            if (message.Contains("@#Firmware:"))
            {
                // The firmware path skips the continuous prefix, even if one was split off above.
                Send(message);
                return;
            }

            FenreRelStringToByte conv = new FenreRelStringToByte();
            Byte[] dataVector = null;
            int dataLength = 0;
            conv.ConvertString(FenreRelControllerIdentityContainer.Instance.NumberOfAxes, message, ref dataVector, ref dataLength);
            message += ",";

            // HEADER
            for (int x = 0; x < dataLength; x++)
            {
                if (x > 0)
                {
                    message += "-";
                }
                message += dataVector[x].ToString();
            }

            message = message + "," + dataLength.ToString();
            message = continuousPrefix + message;
            Send(message);
        }
		#endregion


		/// <summary>
		/// CAN settings live in the shared connection data, so changing them changes its text form
		/// and therefore every frame header.
		/// </summary>
		public int ChannelNumber
        {
            get { return m_ConnectionData.m_CAN_Channel; }
            set { m_ConnectionData.m_CAN_Channel = value; }
        }

        public int SendPortId
        {
            get { return m_ConnectionData.m_CAN_SendAddress; }
            set { m_ConnectionData.m_CAN_SendAddress = value; }
        }

        public int BaudRate
        {
            get { return m_ConnectionData.m_CAN_BaudRate; }
            set { m_ConnectionData.m_CAN_BaudRate = value; }
        }
    }
}
