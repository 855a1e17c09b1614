/*
 * Holds the settings of one connection, with defaults set by the constructor: name, controller
 * type, connected flag, comm type, and the RS-232 and CAN parameters. ToString turns them into the
 * one-line description that FindConnectionInList compares and FromDescriptionString parses back.
 * GetImportantDataDescription gives a shorter key without the name, and the two baud helpers map
 * rates to list positions.
 */
using PriveVel;
using System;
using System.Linq;
using System.IO.Ports;

namespace LanleRia
{
    public class FenreRelConnectionData
    {
        #region Members

        /// <summary>
        /// The constructor appends its counter, so counter 3 gives the name New Connection 3.
        /// </summary>
        public const string DEFAULT_CONNECTION_NAME = "New Connection ";
        // **********************  DO NOT CHANGE  *************************************
        // Connection type
        public int m_ControllerType;

        // **********************   Common  *******************************************
        public string m_Name;
        public IsConnected m_IsConnected;
        public FenreRelCommHandler.CommTypes m_CommType;
    
        // *********************** RS-232  ******************************************
        public int m_Rs232_BaudRate;
        public string m_Rs232_PortName;
        /// <summary>
        /// Parity, data bits and stop bits are set only by these initializers; the connection list
        /// file does not store them.
        /// </summary>
        public Parity m_Rs232_Parity = Parity.None;
        public int m_Rs232_DataBits = 8;
        public StopBits m_Rs232_StopBit = StopBits.One;

        // ***********************  CAN  *********************************************
        public  Parameter.CommunicationMode m_CAN_CanMode;
        public int m_CAN_BaudRate;
        public int m_CAN_Channel;
        public int m_CAN_SendAddress;
        public int m_CAN_ReceiveAddress;
        public int m_CAN_Delay;    // Delay in milliseconds
       
        /// <summary>
        /// Values are stored in the connection file by member name, No or Yes.
        /// </summary>
        public enum IsConnected { No = 0, Yes = 1 };
        #endregion   // Members

        /// <summary>
        /// Both the RS-232 and the CAN fields get defaults whatever the comm type, so switching
        /// m_CommType later still finds filled values; the default type is RS-232.
        /// </summary>
        public FenreRelConnectionData(int connCounter)
        {
            m_Name = DEFAULT_CONNECTION_NAME + connCounter.ToString();
            m_IsConnected = IsConnected.No;
            m_ControllerType = 1;

            // defauls for serial
            m_CAN_CanMode = Parameter.CommunicationMode.Can;
            m_CommType = FenreRelCommHandler.CommTypes.RS_232;
            m_Rs232_PortName = "COM4";
            m_Rs232_BaudRate = 115200;

            // defauls for CAN
            m_CAN_BaudRate = 1000000;
            m_CAN_Channel = 0;
            m_CAN_SendAddress = 64;
            m_CAN_ReceiveAddress = 65;
            m_CAN_Delay = 6;
        }

        public override string ToString()
        {
            string controllerTypeString = "FenreRel";
            // Falls back to "FenreRel" when the product id has no entry. The result is never added
            // to the returned text.
            if (FenreRelProductsContainer.Instance.ProductIdToName.ContainsKey(m_ControllerType) )
                controllerTypeString = FenreRelProductsContainer.Instance.ProductIdToName[m_ControllerType];

            string connDataStr = m_Name + ", ";
            // With defaults this gives New Connection 0, RS-232, COM4, 115200. A comm type
            // matching neither branch returns just the name followed by a comma and a space.
            if (m_CommType == FenreRelCommHandler.CommTypes.RS_232)
            {
                connDataStr += "RS-232, " + m_Rs232_PortName + ", " + m_Rs232_BaudRate.ToString();
            }
            else if (m_CommType == FenreRelCommHandler.CommTypes.CAN)
            {
                // The CAN line has eight comma-separated fields, for example "Drive1, FenreRel,
                // Can, 1000000, 0, 64, 65, 6".
                connDataStr += "FenreRel, " + m_CAN_CanMode.ToString() + ", " + m_CAN_BaudRate.ToString() + ", " +
                                             m_CAN_Channel.ToString() + ", " +
                                             m_CAN_SendAddress.ToString() + ", " +
                                             m_CAN_ReceiveAddress.ToString() + ", " +
                                             m_CAN_Delay.ToString();
            }

            return connDataStr;
        }

        /// <summary>
        /// Returns null for text with no comma, or when neither the second token names RS-232 nor
        /// the third names Can. The new object keeps the constructor defaults for any field not read here.
        /// </summary>
        public static FenreRelConnectionData FromDescriptionString(string str)
        {
            // Trace for A, RS-232, COM4, 115200: the tokens are A, then RS-232, COM4 and 115200
            // each with a leading space. The name is trimmed to A and the port to COM4, and
            // TryParse accepts the surrounding spaces, giving 115200. A name containing a comma
            // shifts every later token by one.
            char[] splitter = { ',' };
            string[] tokens = str.Split(splitter);

            // Text with at least two tokens is indexed up to tokens[3] or tokens[7] below. Fewer
            // tokens than that throws IndexOutOfRangeException.
            if (tokens.Length <= 1)
                return null;

            FenreRelConnectionData ret = new FenreRelConnectionData(0);
            char[] trimChars = {' '};
            ret.m_Name = tokens[0].Trim(trimChars);
            ret.m_ControllerType = 1;

            // Matching is by substring and is case sensitive, so "CANOPEN" and "CanOpen" must be
            // tested before "Can".
            if (tokens[2].Contains("CANOPEN") || tokens[2].Contains("CanOpen") )
                ret.m_CAN_CanMode = Parameter.CommunicationMode.CanOpen;
            else if (tokens[2].Contains("Can") )
                ret.m_CAN_CanMode = Parameter.CommunicationMode.Can;

            // The mode check above runs for RS-232 text too; a port name such as COM4 contains
            // neither test string, so the mode keeps its default.
            if (tokens[1].Contains("RS-232")  )
            {
                ret.m_CommType = FenreRelCommHandler.CommTypes.RS_232;
                ret.m_Rs232_PortName = tokens[2].Trim(trimChars);
                Int32.TryParse(tokens[3], out ret.m_Rs232_BaudRate);
            }
            
            else if (tokens[2].Contains("Can"))
            {
                // For the CAN example in ToString, tokens 3 to 7 give baud 1000000, channel 0,
                // send 64, receive 65 and delay 6; a non-numeric token stores 0 in that field.
                ret.m_CommType = FenreRelCommHandler.CommTypes.CAN;
                Int32.TryParse(tokens[3], out ret.m_CAN_BaudRate);
                Int32.TryParse(tokens[4], out ret.m_CAN_Channel);
                Int32.TryParse(tokens[5], out ret.m_CAN_SendAddress);
                Int32.TryParse(tokens[6], out ret.m_CAN_ReceiveAddress);
                Int32.TryParse(tokens[7], out ret.m_CAN_Delay);
            }
            else
                return null;

            return ret;
         }

        /// <summary>
        /// Maps 9600, 19200, 38400 and 115200 to 0 through 3; any other rate gives 0, the same as
        /// 9600.
        /// </summary>
        public static int FromRsBaudToIndex(int baudRate)
        {
            int retIndex = 0;
            switch (baudRate)
            {
                case 9600:
                    retIndex = 0;
                    break;
                case 19200:
                    retIndex = 1;
                    break;
                case 38400:
                    retIndex = 2;
                    break;
                case 115200:
                    retIndex = 3;
                    break;
                default:
                    retIndex = 0;
                    break;
            }

            return retIndex;
        }

        /// <summary>
        /// Maps 62500, 125000, 250000, 500000 and 1000000 to 0 through 4; any other rate gives 4,
        /// so 250000 gives 2 and 100000 gives 4.
        /// </summary>
        public static int FromCanBaudToIndex(int baudRate)
        {
            int retIndex = 0;
            switch (baudRate)
            {
                case 62500:
                    retIndex = 0;
                    break;
                case 125000:
                    retIndex = 1;
                    break;
                case 250000:
                    retIndex = 2;
                    break;
                case 500000:
                    retIndex = 3;
                    break;
                case 1000000:
                    retIndex = 4;
                    break;
                default:
                    retIndex = 4;  // 1M
                    break;
            }

            return retIndex;
        }

        // compare the DescriptionString without considering conn name
        public string GetImportantDataDescription()
        {
            // Leaves out the name, baud rate, CAN mode and delay. Defaults give RS-232,COM4 for
            // RS-232 and CAN,0,64,65 for CAN, and any other comm type gives an empty string.
            string ret = "";

            switch( m_CommType )
            {
                case FenreRelCommHandler.CommTypes.RS_232:
                    ret = "RS-232," + m_Rs232_PortName;
                    break;
                case FenreRelCommHandler.CommTypes.CAN:
                    ret = "CAN," + m_CAN_Channel.ToString() + "," +
                                m_CAN_SendAddress.ToString() + "," + 
                                m_CAN_ReceiveAddress.ToString();
                    break;
            }

            return ret;
        }
    }
}
