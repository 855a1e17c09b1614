/*
 * Fetches a controller's "About" description once per product and firmware version and stores it
 * as an XML file under a product\firmware folder relative to the working directory. Start
 * validates the product and returns at once if the file already exists; otherwise it sends the
 * About command, and the reply or a timeout arrives later through event handlers. A usable reply
 * is split on ';' into segments. Parsing fills the shared header fields in a fixed order
 * (parameter columns, then attribute bit layout) before writing a categories list and a messages
 * list. Parse failures close and delete the partial file, so a later Start does not mistake it for
 * a finished one; success closes it and raises AboutEndedEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PriveVel;

namespace LanleRia
{
    /// <summary>
    /// This will be thorn if for the specified product an About function is not found
    /// </summary>
    public class ControllerAboutHendler_AboutCommandNotFound_Exception : Exception
    {
        public ControllerAboutHendler_AboutCommandNotFound_Exception()
            : base("About command not found")
        {
        }
    }

    /// <summary>
    /// This will be thorn if the specified product is not found in the product list
    /// </summary>
    public class ControllerAboutHendler_ProductNotFound_Exception : Exception
    {
        /// <summary>
        /// Thrown synchronously from Start before any file or command activity, so callers see it
        /// as an exception around Start rather than through ErrorEvent.
        /// </summary>
        public ControllerAboutHendler_ProductNotFound_Exception()
            : base("The product is not found in product list")
        {
        }
    }

    /// <summary>
    /// Runs one About exchange per Start call and reports the outcome asynchronously through
    /// ErrorEvent or AboutEndedEvent.
    /// </summary>
    public class ControllerAboutHendler
    {
        /// <summary>
        /// This event will be triggered if an error will occur
        /// </summary>
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// This event will be triggered if the "About" was written in file.
        /// </summary>
        public event SimpleEvent AboutEndedEvent;

        /// <summary>
        /// One entry of the attribute bit layout: a field name and its width in bits, listed from
        /// the lowest bit upward.
        /// </summary>
        private class AtributeData
		{
			public string Name;
			public byte NumberOfBits;
		}
		private FenreRelControllerCommandSendReceive m_ControllerCommandSendReceive;
		private string[] m_ParametersHeader;
		private List<AtributeData> m_AtributesHeader;
		private List<List<string>> m_CategoriesList;
        private XmlTextWriter m_MessagesFile;
        private FenreRelCommHandler m_CommHandler;
        private string m_MessagesFilePath;

        /// <summary>
        /// Intializes the object, invokes the "About" message and writes the response in file.
        /// </summary>
        /// <param name="commHandler">An object that provides access to the CAN transmit functionality</param>
        public void Start(FenreRelCommHandler commHandler)
        {
            // Both the product check and the folder name come from the same ProductIdToName
            // lookup, so an unknown product type stops here before any path is built.
            if (FenreRelProductsContainer.Instance.ProductIdToName.ContainsKey(FenreRelControllerIdentityContainer.Instance.ProductType) == false)
            {
                // the product of the controller is not in the product list
                throw new ControllerAboutHendler_ProductNotFound_Exception();
            }

            // construct the path for the output file
            m_MessagesFilePath = FenreRelProductsContainer.Instance.ProductIdToName[FenreRelControllerIdentityContainer.Instance.ProductType] + "\\" + FenreRelControllerIdentityContainer.Instance.FirmwareVersion.ToString() + "\\CyleZoDriverCommande.xml";

            // An existing file counts as already fetched: AboutEndedEvent is raised synchronously
            // inside Start and no command is sent.
            if (File.Exists(m_MessagesFilePath) == true)
            {
                // this file already exists
				if (AboutEndedEvent != null)
				{
					AboutEndedEvent(this, new PriveVel.FenreRelSimpleEventArgs());
				}
                return;
            }

			// Check if these directories exist and if not create them
            String appPath = Directory.GetCurrentDirectory();
            // Exists is checked against the current directory explicitly, while CreateDirectory
            // resolves the same relative name against that directory, so both refer to the same
            // folder.
            if (Directory.Exists(appPath + "\\" + @FenreRelProductsContainer.Instance.ProductIdToName[FenreRelControllerIdentityContainer.Instance.ProductType]) == false)
            {
                Directory.CreateDirectory(@FenreRelProductsContainer.Instance.ProductIdToName[FenreRelControllerIdentityContainer.Instance.ProductType]);
            }
            // Second level: the firmware-version folder that will hold the XML file.
            if (Directory.Exists(appPath + "\\" + Path.GetDirectoryName(m_MessagesFilePath)) == false)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_MessagesFilePath));
            }
			
            m_CommHandler = commHandler;
            // A fresh send/receive object is created per exchange and is torn down by whichever
            // handler fires first.
            m_ControllerCommandSendReceive = new FenreRelControllerCommandSendReceive();
            m_ControllerCommandSendReceive.ReceivedMessageEvent += MessageReceived;
            // Handlers are attached before the send so the reply or the timeout has a receiver
            // whenever it fires.
            m_ControllerCommandSendReceive.TimeoutOccuredEvent += MessageReceivedTimeout;

            // Send the message and wait for reply 
            m_ControllerCommandSendReceive.SendAndReceive(m_CommHandler, "AAbout\r", 10000);
        }

        /// <summary>
        /// Opens the writer with a null encoding (UTF-8 for XmlTextWriter) and leaves the
        /// ControllerCommand root open; CloseFile or HandleFileOnError must follow.
        /// </summary>
        private void InitFile(string messagesFilePath)
        {
            m_MessagesFile = new XmlTextWriter(messagesFilePath, null);
            m_MessagesFile.WriteStartDocument();
            m_MessagesFile.WriteWhitespace("\r\n");
            m_MessagesFile.WriteStartElement("ControllerCommand");
        }

        /// <summary>
        /// Success path only: closes the root element and the document, then reports completion.
        /// </summary>
        private void CloseFile()
        {
            m_MessagesFile.WriteWhitespace("\r\n");
            m_MessagesFile.WriteEndElement();
            m_MessagesFile.WriteEndDocument();
            m_MessagesFile.Close();
            if (AboutEndedEvent != null)
            {
                AboutEndedEvent(this, new PriveVel.FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Unsubscribes and stops the exchange first, so each Start handles at most one reply. A
        /// short reply such as "ERR 3&gt;\r" is reported as an error, while a long About reply that
        /// merely contains "ERR" in its data passes because of the 20-character limit.
        /// </summary>
        private void MessageReceived(object sender, FenreRelSimpleEventArgs e)
        {
            if (m_ControllerCommandSendReceive != null)
			{
				m_ControllerCommandSendReceive.ReceivedMessageEvent -= MessageReceived;
				m_ControllerCommandSendReceive.TimeoutOccuredEvent -= MessageReceivedTimeout;
                m_ControllerCommandSendReceive.Stop();
				m_ControllerCommandSendReceive = null;
            }
            if (e.Message.Contains("ERR") == true && e.Message.Length <= 20)
            {
                // this an error message
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs(e.Message));
                }
                return;
            }
            else if (e.Message == "OK>\r")
            {
                // A reply was received from the board, but this is not the right one
                if (ErrorEvent != null)
                {
                    // A bare prompt reply means the command was accepted without the expected
                    // table.
                    ErrorEvent(this, new FenreRelSimpleEventArgs("About returned OK"));
                }
                return;
            }
            else if (e.Message.Contains(">") == false)
            {
                // Not all messages were received from the board
                if (ErrorEvent != null)
                {
                    // Without the closing '>' the reply is treated as truncated; no file is
                    // created for any rejected reply.
                    ErrorEvent(this, new FenreRelSimpleEventArgs("End of \"About\" message was not found"));
                }
                return;
            }

            // Create a file for the received information
            InitFile(m_MessagesFilePath);
            // Parse the "About" message
			ParssAboutMessage(e.Message);
        }

        /// <summary>
        /// Same teardown as MessageReceived, so a late reply after a timeout is not processed.
        /// </summary>
        private void MessageReceivedTimeout(object sender, FenreRelSimpleEventArgs e)
        {
            // No reply was received from the board
            if (m_ControllerCommandSendReceive != null)
            {
                m_ControllerCommandSendReceive.ReceivedMessageEvent -= MessageReceived;
                m_ControllerCommandSendReceive.TimeoutOccuredEvent -= MessageReceivedTimeout;
                m_ControllerCommandSendReceive.Stop();
                m_ControllerCommandSendReceive = null;
            }
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs("Timeout"));
            }
        }

        /// <summary>
        /// The writer is closed before deletion because it still holds the file open. Deleting
        /// matters because Start treats any existing file as complete.
        /// </summary>
        private void HandleFileOnError()
        {
            m_MessagesFile.Close();
            if (File.Exists(m_MessagesFilePath) == true)
            {
                File.Delete(m_MessagesFilePath);
            }
        }

        /// <summary>
        /// Expected segment layout: [1] parameter column names, [3] attribute bit layout, the
        /// second-to-last segment the categories, and the message rows between the "Parameter
        /// Table" and "Parameter Groups" segments. Attribute headers must be read before
        /// WriteMessages, which decodes each row's Attributes column with them.
        /// </summary>
        private void ParssAboutMessage(string message)
        {
            // check the message
            if (message == null || message == "")
            {
                // not possible
                HandleFileOnError();
                return;
            }

            // get the data fom the message
            char[] charSeparators1 = new char[] { ';' };
            string[] stringData = message.Split(charSeparators1);
			
			// verify the amount of data fo the message
            if (stringData.Length < 4)
            {
                HandleFileOnError();
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs("Not enough data was found in the \"About\" message"));
                }
                return;
            }

            // Parss the parameters header.
            char[] charSeparators2 = new char[] { ',' };
            // The number of column names fixes how many comma fields every message row must have.
            m_ParametersHeader = stringData[1].Split(charSeparators2);

            // get atributes headers = info about each bit from attributes
            try
            {
                GetAtributesHeaders(stringData[3]);
            }
            catch (Exception ex)
            {
                HandleFileOnError();
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs("Exception occured in function GetAtributesHeaders\r\n" + ex.Message));
                }
                return;
            }

            // get the categories header
            try
            {
                // Categories are written before the messages, so in the file the categories list
                // precedes MessagesList.
                GetCategories(stringData[stringData.Length - 2]);
            }
            catch (Exception ex)
            {
                HandleFileOnError();
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs("Exception occured in function GetCategories\r\n" + ex.Message));
                }
                return;
            }

            // write the messages and their parameters in file
            try
            {
                WriteMessages(stringData);
            }
            catch (Exception ex)
            {
                HandleFileOnError();
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs("Exception occured in function WriteMessages\r\n" + ex.Message));
                }
                return;
            }

            // close the file
            CloseFile();
        }

        /// <summary>
        /// Fields alternate name, width. For example "bMode,2,Reserved,1,bFlag,1" yields (bMode,2),
        /// (Reserved,1), (bFlag,1); a trailing name without a width is dropped.
        /// </summary>
        private void GetAtributesHeaders(string atributsStr)
		{
			// Get the atributes bits
			char[] charSeparators = new char[] { ',' };
			string[] stringHeadersAtributes = atributsStr.Split(charSeparators);
			
			m_AtributesHeader = new List<AtributeData>();
			AtributeData atributeData = null;
			foreach (string tmp in stringHeadersAtributes)
			{
				if (atributeData == null)
				{
					atributeData = new AtributeData();
					atributeData.Name = tmp;
				}
				else
				{
                    Byte bits = (Byte)0;
					// On a failed parse TryParse leaves 0, so the field is kept with width 0
					// rather than rejected.
					bool success = Byte.TryParse(tmp, out bits);
					atributeData.NumberOfBits = bits;
					m_AtributesHeader.Add(atributeData);
					atributeData = null;
				}
			}
		}

        /// <summary>
        /// Tokens are a name followed by integer CAN codes; the first non-integer token starts the
        /// next category. For example "Motor,10,11,Drive,20" gives Motor{10,11} and Drive{20}.
        /// </summary>
        private void GetCategories(string categoriesStr)
		{
			m_CategoriesList = new List<List<string>>();
			char[] charSeparators = new char[] { ',' };
			string[] categories = categoriesStr.Split(charSeparators);
			m_MessagesFile.WriteWhitespace("\r\n\t");
			m_MessagesFile.WriteStartElement("ControllerCommandCategoriesList");

			for (int i = 0; i < categories.Length; i++)
			{
				string tmp = categories[i];
				m_MessagesFile.WriteWhitespace("\r\n\t\t");
				m_MessagesFile.WriteStartElement("Category");
				m_MessagesFile.WriteWhitespace("\r\n\t\t\t");
				m_MessagesFile.WriteStartElement("CategoryName");
				m_MessagesFile.WriteString(tmp);
				m_MessagesFile.WriteEndElement();
				// Steps past the name so the inner loop starts at the first code.
				i++;
				for (; i < categories.Length; i++)
				{
					int code = 0;
					bool result = int.TryParse(categories[i], out code);
					if (result == true)
					{
						m_MessagesFile.WriteWhitespace("\r\n\t\t\t");
						m_MessagesFile.WriteStartElement("CategoryMemberCanCode");
						m_MessagesFile.WriteString(categories[i]);
						m_MessagesFile.WriteEndElement();
					}
					else
					{
						m_MessagesFile.WriteWhitespace("\r\n\t\t");
						m_MessagesFile.WriteEndElement();
						// Steps back so the outer loop's increment lands on the non-integer token
						// and reads it as the next category name.
						i--;
						break;
					}
				}
			}
			m_MessagesFile.WriteWhitespace("\r\n\t\t");
			// Closes the last category, which the inner loop leaves open when it runs off the end
			// of the tokens.
			m_MessagesFile.WriteEndElement();
			m_MessagesFile.WriteWhitespace("\r\n\t");
			m_MessagesFile.WriteEndElement();
		}

        /// <summary>
        /// Row fields are written as elements named after the matching column header, except the
        /// Attributes column, which is expanded into one element per bit field.
        /// </summary>
        private void WriteMessages(string[] messageSegments)
		{
			m_MessagesFile.WriteWhitespace("\r\n\t");
			m_MessagesFile.WriteStartElement("MessagesList");
			int segmentIndex = 0;
			for (; segmentIndex < messageSegments.Length; segmentIndex++)
			{
				if (messageSegments[segmentIndex] == "Parameter Table")
				{
					break;
				}
			}
			// If "Parameter Table" is absent, the index ends past the array and MessagesList is
			// written empty.
			segmentIndex++;

			for (; segmentIndex < messageSegments.Length; segmentIndex++)
			{
				if (messageSegments[segmentIndex] == "Parameter Groups")
				{
					break;
				}
				char[] charSeparators = new char[] { ',' };
				string[] messageParameters = messageSegments[segmentIndex].Split(charSeparators);
				// A row with any other field count throws, which the caller turns into a deleted
				// file plus ErrorEvent.
				if (messageParameters.Length != m_ParametersHeader.Length)
				{
                    throw new Exception("Not enough data was found for one of the messages");
				}
				m_MessagesFile.WriteWhitespace("\r\n\t\t");
				m_MessagesFile.WriteStartElement("Message");
				for (int i = 0; i < messageParameters.Length; i++)
				{
					if (m_ParametersHeader[i] == "Attributes")
					{
						ParssAttributes(messageParameters[i]);
					}
					else
					{
						m_MessagesFile.WriteWhitespace("\r\n\t\t\t");
						m_MessagesFile.WriteStartElement(m_ParametersHeader[i]);
						m_MessagesFile.WriteString(messageParameters[i]);
						m_MessagesFile.WriteEndElement();
					}
				}

				m_MessagesFile.WriteWhitespace("\r\n\t\t");
				m_MessagesFile.WriteEndElement();
			}
			m_MessagesFile.WriteWhitespace("\r\n\t");
			m_MessagesFile.WriteEndElement();
		}

        /// <summary>
        /// Decodes the packed attribute integer field by field, moving a running bit offset. With
        /// layout (bMode,2), (Reserved,1), (bFlag,1) and value 13 (binary 1101): Mode = 13 &amp; 3
        /// = 1, the offset becomes 3 after Reserved, and Flag = (13 &amp; 8) &gt;&gt; 3 = 1.
        /// </summary>
        private void ParssAttributes(string attributsStr)
        {
            // verify if attributs number is a number
            int attributsValue;
            bool convertStatus = int.TryParse(attributsStr, out attributsValue);
            
            // check status
            if (convertStatus == false)
            {
                throw new Exception("Invalid atribute data");
            }

            // calculate field mask
            byte bitCount = 0;
            for (int i = 0; i < m_AtributesHeader.Count; i++)
            {
                // Reserved fields match case-insensitively; they produce no element but still
                // advance the offset.
                if (m_AtributesHeader[i].Name.ToUpper().Contains("RESERVED"))
                {
                    // the parameter is reserved skip over it
                    bitCount = (byte)(bitCount + m_AtributesHeader[i].NumberOfBits);
                    continue;
                }

                // remove the leading 'b' characters of the name
                char[] charSeparators = new char[] { 'b' };
                // Only lowercase 'b' is stripped, and repeatedly, so "bbig" becomes "ig".
                string tmpStr = m_AtributesHeader[i].Name.TrimStart(charSeparators);
                
                // print the atribut name
                m_MessagesFile.WriteWhitespace("\r\n\t\t\t");
                m_MessagesFile.WriteStartElement(tmpStr);

                // create the bit mask
                byte maskOfBits = 1;
                // Builds 2^n - 1 for an n-bit field, for example 1 + 2 + 4 = 7 for n = 3.
                for (int j = 1; j < m_AtributesHeader[i].NumberOfBits; j++)
                {
                    maskOfBits = (byte)(maskOfBits + (byte)Math.Pow(2, j));
                }

                // calculate parameter mask
                int parameterMask = (int)(maskOfBits << bitCount);
                // get parameter value
                int parameterValue = attributsValue & parameterMask;
                // shift the parameter to the lowest position
                parameterValue = (int)(parameterValue >> bitCount);

                // Write parameter value in file
                m_MessagesFile.WriteString(parameterValue.ToString());
                
                // increment bitOffset
                bitCount = (byte)(bitCount + m_AtributesHeader[i].NumberOfBits);
                m_MessagesFile.WriteEndElement();
            }
        }
    }
}
