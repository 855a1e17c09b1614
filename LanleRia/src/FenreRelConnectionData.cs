/*
 * Holds the settings of one RS-232 or CAN connection and turns them into a comma-separated
 * description and back. ToString writes the text that FromDescriptionString reads, and
 * FenreRelCommunication parses the description part of each queued command with it.
 * GetImportantDataDescription gives the shorter key under which an open communicator is stored.
 * The two baud helpers map rates to list positions.
 */
using System;
using System.Linq;
using System.IO.Ports;
using LanleRia;
using PriveVel;

namespace LanleRia
{
	public class FenreRelConnectionData
	{
		public const string DEFAULT_CONNECTION_NAME = "New Connection ";

		public enum IsConnected { No, Yes };

		//for listing
		public string m_Name;
		public IsConnected m_IsConnected;
		public int m_ControllerType;
		public Parameter.CommunicationMode m_CAN_CanMode;

		public FenreRelCommHandler.CommTypes m_CommType;

		public int m_Rs232_BaudRate;
		public int m_Rs232_DataBits = 8;
		public string m_Rs232_PortName;
		public StopBits m_Rs232_StopBit = StopBits.One;
		public Parity m_Rs232_Parity;

		public int m_CAN_BaudRate;
		public int m_CAN_Channel;
		public int m_CAN_SendAddress;
		public int m_CAN_ReceiveAddress;
		public int m_CAN_Delay;       

		#region Constructor
        
		//对各类参数赋初始值
		public FenreRelConnectionData(int connCounter)
		{
			m_Name = DEFAULT_CONNECTION_NAME + connCounter.ToString();
			m_IsConnected = IsConnected.No;
			m_ControllerType = 1;
			m_CAN_CanMode = Parameter.CommunicationMode.Can;

			m_CommType = FenreRelCommHandler.CommTypes.RS_232;

			m_Rs232_PortName = "COM4";
			m_Rs232_BaudRate = 115200;

			m_CAN_BaudRate = 1000000;
			m_CAN_Channel = 0;
			m_CAN_SendAddress = 64;
			m_CAN_ReceiveAddress = 65;
			m_CAN_Delay = 6;
		}
		#endregion

		#region Overridables

		/// <summary>
		/// RS-232 gives, for example, "A, RS-232, COM4, 115200", and CAN with defaults gives "A,
		/// FenreRel, Can, 1000000, 0, 64, 65, 6". Any other type writes only the name and a comma.
		/// </summary>
		public override string ToString()
		{
			string ans = m_Name + ", ";
			if (m_CommType == FenreRelCommHandler.CommTypes.RS_232)
			{
				ans += "RS-232, " + m_Rs232_PortName + ", " + m_Rs232_BaudRate.ToString();
			}
			else if (m_CommType == FenreRelCommHandler.CommTypes.CAN)
			{
				ans += "FenreRel, " + m_CAN_CanMode.ToString() + ", " + m_CAN_BaudRate.ToString() + ", " + m_CAN_Channel.ToString() + ", " + m_CAN_SendAddress.ToString() + ", " + m_CAN_ReceiveAddress.ToString() + ", " + m_CAN_Delay.ToString();
			}
			return ans;
		}
		/// <summary>
		/// Field order is as ToString writes it: name, "RS-232", port and baud, or name, product,
		/// mode, baud, channel, send address, receive address and delay (CAN). One field gives null,
		/// as does a type that is neither. Matching is case-sensitive, so "CAN" does not match
		/// "Can". A number that fails to parse becomes 0. "CanOpen" is checked before "Can".
		/// </summary>
		public static FenreRelConnectionData FromDescriptionString(string str)
		{
			char[] delimiterChars = { ',' };
			string[] arr = str.Split(delimiterChars);

			if (arr.Length <= 1)
			{
				return null;
			}

			// Fields absent from the text keep the constructor defaults, such as data bits 8 and
			// stop bit One.
			FenreRelConnectionData ans = new FenreRelConnectionData(0);
			ans.m_Name = arr[0].Trim(' ');
			ans.m_ControllerType = 1;
			// The mode is read from the third field for both types; for RS-232 that field holds
			// the port name.
			if (arr[2].Contains("CANOPEN") || arr[2].Contains("CanOpen"))
			{
				ans.m_CAN_CanMode = Parameter.CommunicationMode.CanOpen;
			}
			else if (arr[2].Contains("Can"))
			{
				ans.m_CAN_CanMode = Parameter.CommunicationMode.Can;
			}
			if (arr[1].Contains("RS-232"))
			{
				ans.m_CommType = FenreRelCommHandler.CommTypes.RS_232;
				ans.m_Rs232_PortName = arr[2].Trim(' ');
				// TryParse accepts the leading space left by ", ", so " 115200" gives 115200.
				int.TryParse(arr[3], out ans.m_Rs232_BaudRate);
			}
			else if (arr[2].Contains("Can"))
			{
				ans.m_CommType = FenreRelCommHandler.CommTypes.CAN;
				int.TryParse(arr[3], out ans.m_CAN_BaudRate);
				int.TryParse(arr[4], out ans.m_CAN_Channel);
				int.TryParse(arr[5], out ans.m_CAN_SendAddress);
				int.TryParse(arr[6], out ans.m_CAN_ReceiveAddress);
				int.TryParse(arr[7], out ans.m_CAN_Delay);
			}
			else
			{
				return null;
			}

			return ans;
		}
		#endregion

		#region Helper functions

		/// <summary>
		/// Unlisted rates give 0, the same as 9600.
		/// </summary>
		public static int FromRsBaudToIndex(int baudRate)
		{
			int ans = 0;
			switch (baudRate)
			{
				case 9600: ans = 0; break;
				case 19200: ans = 1; break;
				case 38400: ans = 2; break;
				case 115200: ans = 3; break;
				default: ans = 0; break;
			}
			return ans;
		}

		/// <summary>
		/// Unlisted rates give 4, the same as 1000000.
		/// </summary>
		public static int FromCanBaudToIndex(int baudRate)
		{
			int ans = 0;
			switch (baudRate)
			{
				case 62500: ans = 0; break;
				case 125000: ans = 1; break;
				case 250000: ans = 2; break;
				case 500000: ans = 3; break;
				case 1000000: ans = 4; break;
				default: ans = 4; break;
			}
			return ans;
		}

		/// <summary>
		/// Name, baud, mode and delay are left out: the defaults give "RS-232,COM4" or
		/// "CAN,0,64,65", and any other type gives "".
		/// </summary>
		public string GetImportantDataDescription()
		{
			string ans = "";
			switch (m_CommType)
			{

				case FenreRelCommHandler.CommTypes.RS_232: ans = "RS-232," + m_Rs232_PortName; break;
				case FenreRelCommHandler.CommTypes.CAN: ans = "CAN," + m_CAN_Channel.ToString() + "," + m_CAN_SendAddress.ToString() + "," + m_CAN_ReceiveAddress.ToString(); break;
			}
			return ans;
		}
		#endregion
	}
}
