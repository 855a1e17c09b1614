/*
 * Fetches a drive's command description with an "AAbout" request and turns the reply into an XML
 * cache file, or reports at once when that file already exists. Start builds the path from the
 * product name and firmware version, then sends the request. The reply arrives through
 * MessageReceived or MessageReceivedTimeout. A usable reply opens the XML writer, and
 * ParssAboutMessage splits it into ';' segments, reading both headers before writing the category
 * list and then the message list. A failure after the file is opened closes and deletes the
 * partial file, and success closes the document and raises AboutEndedEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PriveVel;

namespace LanleRia
{
    /// <summary>
    /// Asks the drive to describe its commands and caches the reply as XML at "&lt;product
    /// name&gt;\&lt;firmware version&gt;\CyleZoDriverCommande.xml", relative to the current
    /// directory.
    /// </summary>
    public class ControllerAboutHendler
    {
        /// <summary>
        /// Carries the error text, such as an ERR reply, a timeout or a parsing exception message.
        /// </summary>
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// Raised when the XML file is ready, whether it was already on disk or has just been
        /// written.
        /// </summary>
        public event SimpleEvent AboutEndedEvent;

        private FenreRelControllerCommandSendReceive m_ControllerCommandSendReceive;
        /// <summary>
        /// Column names from segment 1 of the reply; each names the XML element for the matching
        /// comma field of a message, and their count is the field count every message must have.
        /// </summary>
        private string[] m_ParametersHeader;
        /// <summary>
        /// Attribute names with bit widths, in the order their fields sit inside a message's
        /// Attributes integer, lowest bits first.
        /// </summary>
        List<AtributeData> m_AtributesHeader;
        List<List<string>> m_CategoriesList;
        /// <summary>
        /// Open only between InitFile and either CloseFile or HandleFileOnError.
        /// </summary>
        XmlTextWriter m_MessagesFile;
        FenreRelCommHandler m_CommHandler;
        String m_MessagesFilePath;




        /// <summary>
        /// Subscribe to ErrorEvent and AboutEndedEvent first, because results come only through
        /// them; a cached file raises AboutEndedEvent before Start returns.
        /// </summary>
        public void Start(FenreRelCommHandler commHandler)
        {

            if (!FenreRelProductsContainer.Instance.ProductIdToName.ContainsKey(FenreRelControllerIdentityContainer.Instance.ProductType))
            {
                throw new ControllerAboutHendler_ProductNotFound_Exception();
            }
            m_MessagesFilePath = FenreRelProductsContainer.Instance.ProductIdToName[FenreRelControllerIdentityContainer.Instance.ProductType] + "\\" + FenreRelControllerIdentityContainer.Instance.FirmwareVersion + "\\CyleZoDriverCommande.xml";

            // An existing file is treated as complete, so no request is sent.
            if (File.Exists(m_MessagesFilePath))
            {
                if (AboutEndedEvent != null)
                {
                    AboutEndedEvent(this, new FenreRelSimpleEventArgs());
                }
                return;
            }

            String currectDirectoryPath = Directory.GetCurrentDirectory() + "\\";


            // Creates the product folder and then its firmware-version subfolder under the current
            // directory, so InitFile can create the file there.
            if (!Directory.Exists(currectDirectoryPath + FenreRelProductsContainer.Instance.ProductIdToName[FenreRelControllerIdentityContainer.Instance.ProductType]))
            {
                Directory.CreateDirectory(FenreRelProductsContainer.Instance.ProductIdToName[FenreRelControllerIdentityContainer.Instance.ProductType]);
            }

            if (!Directory.Exists(currectDirectoryPath + Path.GetDirectoryName(m_MessagesFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_MessagesFilePath));
            }

            m_CommHandler = commHandler;

            m_ControllerCommandSendReceive = new FenreRelControllerCommandSendReceive();
            m_ControllerCommandSendReceive.ReceivedMessageEvent += new SimpleEvent(MessageReceived);
            m_ControllerCommandSendReceive.TimeoutOccuredEvent += new SimpleEvent(MessageReceivedTimeout);
            m_ControllerCommandSendReceive.SendAndReceive(m_CommHandler, "AAbout\r", 10000);

        }

        private void InitFile(String messagesFilePath)
        {
            m_MessagesFile = new XmlTextWriter(messagesFilePath, null);
            m_MessagesFile.WriteStartDocument();
            m_MessagesFile.WriteWhitespace("\r\n");
            m_MessagesFile.WriteStartElement(@"ControllerCommand");
        }


        private void CloseFile()
        {

            m_MessagesFile.WriteWhitespace("\r\n");
            m_MessagesFile.WriteEndElement();
            m_MessagesFile.WriteEndDocument();
            m_MessagesFile.Close();
            if (AboutEndedEvent != null)
            {
                AboutEndedEvent(this, new FenreRelSimpleEventArgs());
            }

        }

        private void MessageReceived(object sender, FenreRelSimpleEventArgs e)
        {
            // Detaches from the sender and stops it before judging the reply, so neither handler
            // runs again for this request.
            if (m_ControllerCommandSendReceive != null)
            {
                m_ControllerCommandSendReceive.ReceivedMessageEvent -= new SimpleEvent(MessageReceived);
                m_ControllerCommandSendReceive.TimeoutOccuredEvent -= new SimpleEvent(MessageReceivedTimeout);
                m_ControllerCommandSendReceive.Stop();
                m_ControllerCommandSendReceive = null;
            }
         
            // Checks run in order: a reply of at most 20 characters containing ERR is passed on as
            // the error text, a bare "OK>\r" means no description came back, and a reply without
            // '>' counts as cut off. Only a reply that passes all three opens the file.
            if (e.Message.Contains("ERR") && e.Message.Length <= 20)
            {
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs(e.Message));
                }
                return;


            }
            if (e.Message == @"OK>" + "\r")
            {
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs("About returned OK"));
                }
                return;
            }

            if (!e.Message.Contains(">"))
            {
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs(@"End of ""About"" message was not found"));
                }
                return;
            }
            InitFile(m_MessagesFilePath);
            ParssAboutMessage(e.Message);


        }

        /// <summary>
        /// Detaches the same way as MessageReceived; no file has been opened at this point, so
        /// nothing needs deleting.
        /// </summary>
        private void MessageReceivedTimeout(object sender, FenreRelSimpleEventArgs e)
        {
            if (m_ControllerCommandSendReceive != null)
            {
                m_ControllerCommandSendReceive.ReceivedMessageEvent -= new SimpleEvent(MessageReceived);
                m_ControllerCommandSendReceive.TimeoutOccuredEvent -= new SimpleEvent(MessageReceivedTimeout);
                m_ControllerCommandSendReceive.Stop();
                m_ControllerCommandSendReceive = null;
            }
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs("Timeout"));
            }
        }

        /// <summary>
        /// Removes a partial cache so that a later Start does not take it for a complete file and
        /// skip the request.
        /// </summary>
        private void HandleFileOnError()
        {
            m_MessagesFile.Close();
            if (File.Exists(m_MessagesFilePath))
            {
                File.Delete(m_MessagesFilePath);
            }
        }

        /// <summary>
        /// Takes the parameter header from segment 1, the attribute header from segment 3 and the
        /// categories from the second-to-last segment; WriteMessages then scans every segment for
        /// its markers. With fewer than 4 segments, nothing is parsed.
        /// </summary>
        private void ParssAboutMessage(String message)
        {
            if (message == null || message == "")
            {
                HandleFileOnError();
                return;
            }

            char[] delimiterChars = { ';' };

            String[] parsedMessage = message.Split(delimiterChars);

            if (parsedMessage.Length < 4)
            {
                HandleFileOnError();
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs(@"""About"" message is too short"));
                }
                return;
            }

            delimiterChars[0] = ',';

            m_ParametersHeader = parsedMessage[1].Split(delimiterChars);

            try
            {

                // The attribute header must be loaded before WriteMessages, which uses it to
                // decode each Attributes field.
                GetAtributesHeaders(parsedMessage[3]);
            }
            catch (Exception except)
            {
                HandleFileOnError();
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs("Exception occured in function GetAtributesHeaders\r\n" + except.Message));
                }
                return;
            }

            try
            {

                // Categories are written before messages, so the category list comes before
                // MessagesList inside the root element.
                GetCategories(parsedMessage[parsedMessage.Length - 2]);
            }
            catch (Exception except)
            {
                HandleFileOnError();
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs("Exception occured in function GetCategories\r\n" + except.Message));
                }
                return;
            }


            try
            {
                WriteMessages(parsedMessage);
            }
            catch (Exception except)
            {
                HandleFileOnError();
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs("Exception occured in function WriteMessages\r\n" + except.Message));
                }
                return;
            }
            CloseFile();
        }

        /// <summary>
        /// Reads alternating name and bit-count tokens; for example, "bEnable,1,Reserved,3,bMode,2"
        /// gives three entries of 1, 3 and 2 bits. A count that does not parse as a byte becomes 0,
        /// and a trailing name without a count is dropped.
        /// </summary>
        private void GetAtributesHeaders(String atributsStr)
        {
            char[] delimiterChars = { ',' };

            String[] parsedAtributes = atributsStr.Split(delimiterChars);

            m_AtributesHeader = new List<AtributeData>();

            AtributeData data = null;
   

            foreach (var str in parsedAtributes)
            {
                if (data == null)
                {
                    data = new AtributeData();
                    data.Name = str;
                }
                else
                {
                    byte numberOfBits = 0;

                    Byte.TryParse(str, out numberOfBits);
                    data.NumberOfBits = numberOfBits;
                    m_AtributesHeader.Add(data);
                    data = null;
                }
            }

        }

        /// <summary>
        /// A token that is not an integer starts a new Category, and the integers after it become
        /// its CategoryMemberCanCode children. For "Motion,10,11,IO,20", i=0 opens Motion and
        /// writes 10 and 11. "IO" then closes Motion and steps i back to 2, so the outer i++ lands
        /// on IO, which gets 20.
        /// </summary>
        private void GetCategories(String categoriesStr)
        {
            m_CategoriesList = new List<List<String>>();

            char[] delimiterChars = { ',' };
            String[] parsedcategories = categoriesStr.Split(delimiterChars);

            m_MessagesFile.WriteWhitespace("\r\n\t");
            m_MessagesFile.WriteStartElement(@"ControllerCommandCategoriesList");

            for (int i = 0; i < parsedcategories.Length; i++)
            {
                String categoryName = parsedcategories[i];

                m_MessagesFile.WriteWhitespace("\r\n\t\t");
                m_MessagesFile.WriteStartElement(@"Category");

                m_MessagesFile.WriteWhitespace("\r\n\t\t\t");
                m_MessagesFile.WriteStartElement(@"CategoryName");
                m_MessagesFile.WriteString(categoryName);
                m_MessagesFile.WriteEndElement();

                i++;

                for (; i < parsedcategories.Length; i++)
                {
                    int temp = 0;
                    if (Int32.TryParse(parsedcategories[i], out temp))
                    {
                        m_MessagesFile.WriteWhitespace("\r\n\t\t\t");
                        m_MessagesFile.WriteStartElement("CategoryMemberCanCode");
                        m_MessagesFile.WriteString(parsedcategories[i]);
                        m_MessagesFile.WriteEndElement();
                    }
                    else //go to next category
                    {
                        m_MessagesFile.WriteWhitespace("\r\n\t\t");
                        m_MessagesFile.WriteEndElement();//Category
                        // Steps back so the outer loop's increment lands on this name instead of
                        // skipping it.
                        i--;
                        break;
                    }

                }
            }
            // Closes the last category, which the inner loop leaves open because it stops at the
            // end of the tokens rather than at a new name.
            m_MessagesFile.WriteWhitespace("\r\n\t\t");
            m_MessagesFile.WriteEndElement();//Category

            m_MessagesFile.WriteWhitespace("\r\n\t");
            m_MessagesFile.WriteEndElement();//ControllerCommandCategoriesList


        }

        /// <summary>
        /// Messages are the segments after the "Parameter Table" marker, up to "Parameter Groups"
        /// or the end. Each must split into exactly as many comma fields as the parameter header,
        /// or InvalidDataException ends the parse. If the marker is absent, the index passes the
        /// end and MessagesList stays empty.
        /// </summary>
        private void WriteMessages(String[] messageSegments)
        {
            m_MessagesFile.WriteWhitespace("\r\n\t");
            m_MessagesFile.WriteStartElement(@"MessagesList");

            int i = 0;
            for (; i < messageSegments.Length; i++)
            {
                if (messageSegments[i] == "Parameter Table")
                {
                   break;
                }

            }
            i++;
        
            for (; i < messageSegments.Length; i++)
            {
                if (messageSegments[i] == "Parameter Groups")
                {
                    break;
                }
                char[] delimiterChars = { ',' };
                String[] messageData = messageSegments[i].Split(delimiterChars);

                if (messageData.Length != m_ParametersHeader.Length)
                {
                    throw new InvalidDataException("Not enough data was found for one of the messages");
                }

                m_MessagesFile.WriteWhitespace("\r\n\t\t");
                m_MessagesFile.WriteStartElement(@"Message");

                for (int j = 0; j < messageData.Length; j++)
                {
                    // Expands the Attributes field into one element per attribute instead of one
                    // element holding the raw number.
                    if (m_ParametersHeader[j] == "Attributes")
                    {
                        ParssAttributes(messageData[j]);
                        continue;
                    }
                    m_MessagesFile.WriteWhitespace("\r\n\t\t\t");
                    m_MessagesFile.WriteStartElement(m_ParametersHeader[j]);
                    m_MessagesFile.WriteString(messageData[j]);
                    m_MessagesFile.WriteEndElement();

                }

                m_MessagesFile.WriteWhitespace("\r\n\t\t");
                m_MessagesFile.WriteEndElement();

            }

            m_MessagesFile.WriteWhitespace("\r\n\t");
            m_MessagesFile.WriteEndElement();
        }

        /// <summary>
        /// Splits the integer into bit fields in attribute-header order, starting at bit 0;
        /// reserved fields only move the shift forward. For example, with header
        /// bEnable,1,Reserved,3,bMode,2 and value 33 (binary 100001), Enable is 33 &amp; 1 = 1 and
        /// the shift becomes 4. Mode then uses mask 3 &lt;&lt; 4 = 48, and 33 &amp; 48 = 32, which
        /// shifted right by 4 gives 2.
        /// </summary>
        private void ParssAttributes(String attributsStr)
        {
            int attribuatesNumber = 0;
            if (!Int32.TryParse(attributsStr, out attribuatesNumber))
            {
                throw new InvalidDataException("Invalid atribute data");
            }

            byte bitShift = 0;
            for (int counter = 0; counter < m_AtributesHeader.Count; counter++)
            {
                if (m_AtributesHeader[counter].Name.ToUpper().Contains("RESERVED"))
                {
                    bitShift += m_AtributesHeader[counter].NumberOfBits;
                    continue;
                }

                char[] delimiterChars = { 'b' };

                // Trims leading 'b' characters to form the element name, so bEnable becomes
                // Enable.
                String atributeName = m_AtributesHeader[counter].Name.TrimStart(delimiterChars);
                m_MessagesFile.WriteWhitespace("\r\n\t\t\t");
                m_MessagesFile.WriteStartElement(atributeName);

                // Builds 1 + 2 + ... + 2^(n-1) = 2^n - 1, a run of n one-bits, for a width n from
                // 1 to 8.
                byte mask = 1;

                for (int j = 1; j < m_AtributesHeader[counter].NumberOfBits; j++)
                {
                    mask += (byte)(Math.Pow(2, j));
                }


                int atributeMask = mask << bitShift;
                int atribut = (attribuatesNumber & atributeMask);
                atribut >>= bitShift;
                m_MessagesFile.WriteString(atribut.ToString());
                bitShift += m_AtributesHeader[counter].NumberOfBits;

                m_MessagesFile.WriteEndElement();
            }
        }

        /// <summary>
        /// One entry of the attribute header: the element name and the width of its bit field.
        /// </summary>
        private class AtributeData
        {
            public String Name;
            public byte NumberOfBits;
        }
    }

    public class ControllerAboutHendler_AboutCommandNotFound_Exception : Exception
    {
        public ControllerAboutHendler_AboutCommandNotFound_Exception()
            : base("About command not found")
        {
        }
    }

    /// <summary>
    /// Thrown by Start when the product type has no name to build the cache path from.
    /// </summary>
    public class ControllerAboutHendler_ProductNotFound_Exception : Exception
    {
        public ControllerAboutHendler_ProductNotFound_Exception()
            : base("The product is not found in product list")
        {
        }
    }

}
