/*
 * Holds the settings for one drive connection over an RS-232 serial link or a CAN link, and turns
 * them into and back from a one-line comma-separated description. ToString writes that line.
 * FromDescriptionString splits it back into a new object that starts from the constructor defaults
 * and overwrites only the fields the line carries. GetImportantDataDescription gives a shorter
 * form without the name or baud rate, and two static helpers turn baud rates into fixed list
 * positions.
 */
using System;
using System.IO.Ports;

namespace LanleRia
{
    /// <summary>
    /// Nothing in this file sets Unknown. ToString emits only "name, " for it, and
    /// GetImportantDataDescription returns an empty string.
    /// </summary>
    public enum CommTypes
    {
        RS_232,
        CAN,
        Unknown
    };

    public class FenreRelConnectionData
    {
        /// <summary>
        /// The trailing space keeps the counter apart from the text, so counter 3 gives "New
        /// Connection 3".
        /// </summary>
        public const string DEFAULT_CONNECTION_NAME = "New Connection ";

        /// <summary>
        /// Field initializers (8 data bits, one stop bit) run before this body. Parity is never
        /// set, so it stays Parity.None, the enum's zero value.
        /// </summary>
        public FenreRelConnectionData(int connCounter)
        {
            m_Name = DEFAULT_CONNECTION_NAME + connCounter;
            m_IsConnected = IsConnected.No;
            m_ControllerType = 1;
            m_CAN_CanMode = Parameter.CommunicationMode.Can;
            m_CommType = CommTypes.RS_232;
            m_Rs232_PortName = "COM4";
            m_Rs232_BaudRate = 115200;
            m_CAN_BaudRate = 1000000;
            m_CAN_Channel = 0;
            m_CAN_SendAddress = 0x40;
            m_CAN_ReceiveAddress = 0x41;
            m_CAN_Delay = 6;
        }
        public string m_Name;

        public enum IsConnected
        {
            No,
            Yes
        }       
        public IsConnected m_IsConnected;
        public int m_ControllerType;
        public Parameter.CommunicationMode m_CAN_CanMode;
        public CommTypes m_CommType;
        public int m_Rs232_DataBits = 8;
        public int m_Rs232_BaudRate;
        public StopBits m_Rs232_StopBit = StopBits.One;
        public String m_Rs232_PortName;
        public Parity m_Rs232_Parity;
        public int m_CAN_BaudRate;
        public int m_CAN_Channel;
        public int m_CAN_SendAddress;
        public int m_CAN_ReceiveAddress;
        public int m_CAN_Delay;
        
        /// <summary>
        /// Layout is "name, RS-232, port, baud" or "name, FenreRel, mode, baud, channel, send,
        /// receive, delay", with addresses in decimal. For example: "New Connection 0, RS-232,
        /// COM4, 115200".
        /// </summary>
        public override string ToString()
        {
            string str = this.m_Name + ", ";

            if (this.m_CommType == CommTypes.RS_232)
            {
                str = str + "RS-232, " + this.m_Rs232_PortName + ", " + this.m_Rs232_BaudRate;
            }
            else if (this.m_CommType == CommTypes.CAN)
            {
                // The CAN form puts "FenreRel" in field 1 and the mode in field 2.
                // FromDescriptionString finds the link type and the CanOpen mode in field 2.
                string Can = "FenreRel";
                str = str + Can + ", " + this.m_CAN_CanMode.ToString() + ", " + this.m_CAN_BaudRate + ", " + this.m_CAN_Channel + ", " + this.m_CAN_SendAddress + ", " + this.m_CAN_ReceiveAddress + ", " + this.m_CAN_Delay;
            }

            return str;
        }

        public static FenreRelConnectionData FromDescriptionString(string str)
        {
            char[] unit = { ',' };
            // Splitting only on commas means a comma inside the name would shift every later field
            // by one. The space after each comma stays in the parts: names and ports are trimmed,
            // and Int32.TryParse skips leading spaces on numbers.
            string[] strAppParts = str.Split(unit);

            if (strAppParts.Length <= 1)
            {
                return null;                
            }

            // Fields the line does not carry keep the constructor values, so a CAN line leaves the
            // port at COM4 and the RS-232 baud at 115200.
            FenreRelConnectionData ret = new FenreRelConnectionData(0);

            char[] unitTrim = { ' ' };
            ret.m_Name = strAppParts[0].Trim(unitTrim);
            ret.m_ControllerType = 1;
            // For CAN, ToString puts " FenreRel" here, which matches neither case-sensitive test,
            // so for lines it wrote the mode is set further down from field 2.
            if (strAppParts[1].Contains("CANOPEN"))
            {
                ret.m_CAN_CanMode = Parameter.CommunicationMode.CanOpen;
            }
            else if (strAppParts[1].Contains("Can"))
            {
                ret.m_CAN_CanMode = Parameter.CommunicationMode.Can;
            }            

            // The link type comes from field 1 when it holds "RS-232", otherwise from field 2. If
            // neither holds "RS-232" and field 2 has no "Can", the result is null.
            int rsField = strAppParts[1].Contains("RS-232") ? 1 : 2;
            if (strAppParts[rsField].Contains("RS-232"))
            {
                ret.m_CommType = CommTypes.RS_232;
                // Trace: "New Connection 0, RS-232, COM4, 115200" gives rsField 1, port "COM4"
                // from part 2 and baud 115200 from part 3. A parse failure sets the baud to 0, not
                // to the default.
                ret.m_Rs232_PortName = strAppParts[rsField + 1].Trim(unitTrim);
                Int32.TryParse(strAppParts[rsField + 2], out ret.m_Rs232_BaudRate);
            }
            else if (strAppParts[2].Contains("Can"))
            {
                ret.m_CommType = CommTypes.CAN;
                // "CanOpen" also contains "Can", so the outer test accepts both modes and this one
                // picks CanOpen. A plain " Can" keeps whatever mode is already set.
                if (strAppParts[2].Contains("CanOpen"))
                {
                    ret.m_CAN_CanMode = Parameter.CommunicationMode.CanOpen;
                }
                // Parts 3 to 7 are read by position in ToString's order, so " 64" becomes send
                // address 64 (0x40). Each failed parse writes 0 into its field.
                Int32.TryParse(strAppParts[3], out ret.m_CAN_BaudRate);
                Int32.TryParse(strAppParts[4], out ret.m_CAN_Channel);
                Int32.TryParse(strAppParts[5], out ret.m_CAN_SendAddress);
                Int32.TryParse(strAppParts[6], out ret.m_CAN_ReceiveAddress);
                Int32.TryParse(strAppParts[7], out ret.m_CAN_Delay);
            }
            else
            {
                return null;
            }

            return ret;
        }

        /// <summary>
        /// These ints are the indexes of the ComboBox objects
        /// </summary>
        public static int FromRsBaudToIndex(int baudRate)
        {
            int ret = 0;
            // Any rate not listed, such as 57600, gives 0, the same index as 9600.
            switch (baudRate)
            {
                case 9600: ret = 0; break;
                case 19200: ret = 1; break;
                case 38400: ret = 2; break;
                case 115200: ret = 3; break;
                default: ret = 0; break;
            }/*switch*/

            return ret;
        }

        public static int FromCanBaudToIndex(int baudRate)
        {
            int ret = 0;
            // Unlisted rates such as 100000 give 4, the index of 1000000, which is also the
            // constructor's CAN default.
            switch (baudRate)
            {
                case 62500: ret = 0; break;
                case 125000: ret = 1; break;
                case 250000: ret = 2; break;
                case 500000: ret = 3; break;
                case 1000000: ret = 4; break;
                default: ret = 4; break;
            }/*switch*/

            return ret;
        }

        public string GetImportantDataDescription()
        {
            string data = "";

            // Unlike ToString, this joins fields with bare commas and drops the name and baud
            // rates, so the CAN defaults give "CAN,0,64,65". Unknown matches no case, so the
            // result stays "".
            switch (this.m_CommType)
            {
                case CommTypes.RS_232:
                    data = "RS-232," + this.m_Rs232_PortName;
                    break;
                case CommTypes.CAN:
                    data = "CAN," + this.m_CAN_Channel + "," + this.m_CAN_SendAddress + "," + this.m_CAN_ReceiveAddress;
                    break;
            }

            return data;
        }
    }
}
