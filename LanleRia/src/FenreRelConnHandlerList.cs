/*
 * Keeps one shared list of communication handlers, created on first use through Instance, whose
 * slot 0 holds null to mean no connection desired. InitList loads the list from an XML file
 * through ReadListFromFile, which builds an RS-232 or CAN handler from each non-empty Connection
 * element. SaveList, and Close after closing every handler, write the list back through WriteList.
 * Add, update, remove, move and clear calls edit the list by index and raise
 * ConnectionsListChangesEvent. The list hooks each handler's closed and socket-error events and
 * raises them again as its own, closing every handler when any one reports closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanleRia
{
    using System.IO;
    using System.Xml;

    using PriveVel;

    /// <summary>
    /// Every instance comes from the private constructor through Instance, so all callers share one
    /// list and one current-connection index.
    /// </summary>
    public class FenreRelConnHandlerList
    {
        #region Events and handlers

        /// <summary>
        /// Raised after edits made through AddConnection, UpdateConnection, RemoveConnection,
        /// SetConnection, MoveItemDown, MoveItemUp and Clear; InitList does not raise it.
        /// </summary>
        public event SimpleEvent ConnectionsListChangesEvent;
        /// <summary>
        /// Raised again from any hooked handler's SocketErrorEvent, with that handler as sender.
        /// </summary>
        public event SimpleEvent SocketErrorEvent;
        /// <summary>
        /// Raised after every handler in the list has been closed in response to one handler's
        /// CommunicatorClosedEvent.
        /// </summary>
        public event SimpleEvent CommunicatorClosedEvent;

        #endregion

        #region Public functions

        /////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////
        // InitList.
        /////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////


        public void InitList()
        {
            string appDataPath = "";

            // If the settings lookup throws for any reason, the folder falls back to
            // CyleZoDriver\ApplicationData under the user's Personal folder. SaveList and
            // SaveListvision use the same rule, so loading and saving use the same folder.
            try
            {
                appDataPath = SettingsHandler.Instance.GetSettingsData("ApplicationData_Path");
            }
            catch
            {
                appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
                              + @"\CyleZoDriver\ApplicationData";

            }

            // A null result becomes an empty list. An exception thrown while reading, such as from
            // Enum.Parse on an unknown IsConnected or CommType name, leaves InitList before the
            // assignment, so the previous list stays in place.
            m_CommHandlerList = ReadListFromFile(appDataPath + @"\ConnectionsList.xml") ?? new List<FenreRelCommHandler>();

            //insert one empty element. this is for indication of 'No connection desired'
            m_CommHandlerList.Insert(0, null);

            // Must run after the list is replaced, because it hooks only the handlers now in
            // m_CommHandlerList.
            SetEventHandlers();
        }

        /// <summary>
        /// Same steps as the parameterless overload, but reads the given path instead of the folder
        /// found from the settings.
        /// </summary>
        public void InitList(string filePath)
        {
            m_CommHandlerList = ReadListFromFile(filePath) ?? new List<FenreRelCommHandler>();

            //insert one empty element. this is for indication of 'No connection desired'
            m_CommHandlerList.Insert(0, null);

            SetEventHandlers();
        }

        /// <summary>
        /// Hooks CommunicatorClosedEvent and SocketErrorEvent on each non-null handler, skipping
        /// slot 0 and any null entries from ReadListFromFile. Call it once per list: each call adds
        /// subscriptions and removes none, so a repeated call would forward each event twice.
        /// </summary>
        public void SetEventHandlers()
        {
            foreach (FenreRelCommHandler commHandler in m_CommHandlerList)
            {
                if (commHandler != null)
                {
                    commHandler.CommunicatorClosedEvent += CommunicatorClosedEventHandler;
                    commHandler.SocketErrorEvent += SocketErrorEventHandler;
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////
        // Save.
        /////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Save connections list to the default path and filename.
        /// </summary>
        public void SaveList()
        {
            string appDataPath = "";

            try
            {
                appDataPath = SettingsHandler.Instance.GetSettingsData("ApplicationData_Path");
            }
            catch
            {
                appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
                              + @"\CyleZoDriver\ApplicationData";

            }

            // WriteList skips null entries, so slot 0 is not stored in the file; InitList inserts
            // it again on load, which keeps saved indexes one lower than in-memory ones.
            WriteList(m_CommHandlerList, appDataPath + @"\ConnectionsList.xml");
        }

        /// <summary>
        /// Save the vision file to the default path.
        /// </summary>
        public void SaveListvision()
        {
            string appDataPath = "";

            try
            {
                appDataPath = SettingsHandler.Instance.GetSettingsData("ApplicationData_Path");
            }
            catch
            {
                appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
                              + @"\CyleZoDriver\ApplicationData";

            }

            // vision.xml goes in the same folder as ConnectionsList.xml, but what it contains does
            // not depend on the connection list.
            WriteListvision( appDataPath + @"\vision.xml");
        }

        /// <summary>
        /// Read a list from a xml file.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static List<FenreRelCommHandler> ReadListFromFile(string filePath)
        {
            // Returns null only when ReadSubNodesTextNodes returns null, and InitList turns that
            // into an empty list. Otherwise entries are added in file order.
            List<FenreRelCommHandler> commHandlerList = new List<FenreRelCommHandler>();

            // As used below, each inner list holds the name and text pairs of the children of one
            // /ConnectionsList/Connection node.
            List<List<CyleZoXmlHandler.TextNodeData>> items
                = new CyleZoXmlHandler(filePath).ReadSubNodesTextNodes(@"/ConnectionsList/Connection");

            if (items == null)
            {
                return null;
            }

            foreach (List<CyleZoXmlHandler.TextNodeData> connNodes in items)
            {
                // A Connection node with no text children adds no entry at all, not even a null.
                if (connNodes.Count == 0)
                {
                    continue;
                }

                // A field whose element is missing keeps the value the FenreRelConnectionData
                // constructor gave it.
                FenreRelConnectionData connData = new FenreRelConnectionData(0);

                // Element names are matched exactly and case-sensitively. Names not listed are
                // skipped, so extra elements in the file change nothing.
                foreach (CyleZoXmlHandler.TextNodeData connValue in connNodes)
                {
                    if (connValue.m_NodeName == "Name")
                    {
                        connData.m_Name = connValue.m_NodeText;
                    }
                    else if (connValue.m_NodeName == "ControllerType" || connValue.m_NodeName == "CanModel")
                    {
                        // Both ControllerType, which WriteList writes, and CanModel fill
                        // m_ControllerType. int.TryParse does not throw on bad text: for text such
                        // as "abc" it returns false and stores 0.
                        try
                        {
                            int.TryParse(connValue.m_NodeText, out connData.m_ControllerType);
                        }
                        catch
                        {
                            // fallback value if the controller type can't be read
                            connData.m_ControllerType = 1;
                        }
                    }
                    else if (connValue.m_NodeName == "IsConnected")
                    {
                        // Enum.Parse accepts the member names that WriteList writes with ToString,
                        // and also numeric text. It throws ArgumentException for any other name,
                        // and that exception is not caught in this method.
                        connData.m_IsConnected =
                            (FenreRelConnectionData.IsConnected)
                            Enum.Parse(typeof(FenreRelConnectionData.IsConnected), connValue.m_NodeText);
                    }
                    else if (connValue.m_NodeName == "CommType")
                    {
                        // Parsed the same way as IsConnected. This value decides below whether an
                        // RS-232 handler or a CAN handler is built.
                        connData.m_CommType =
                            (FenreRelCommHandler.CommTypes)
                            Enum.Parse(typeof(FenreRelCommHandler.CommTypes), connValue.m_NodeText);
                    }
                    else if (connValue.m_NodeName == "Rs232_BaudRate")
                    {
                        // Like every int field here, a value that cannot be parsed is stored as 0
                        // instead of failing the load.
                        int.TryParse(connValue.m_NodeText, out connData.m_Rs232_BaudRate);
                    }
                    else if (connValue.m_NodeName == "Rs232_PortName")
                    {
                        connData.m_Rs232_PortName = connValue.m_NodeText;
                    }
                    else if (connValue.m_NodeName == "CAN_Model")
                    {
                        // The element is named CAN_Model but fills m_CAN_CanMode, matching what
                        // WriteList writes. It is a different element from CanModel above.
                        connData.m_CAN_CanMode = (Parameter.CommunicationMode)Enum.Parse(typeof(Parameter.CommunicationMode), connValue.m_NodeText);
                    }
                    else if (connValue.m_NodeName == "CAN_BaudRate")
                    {
                        int.TryParse(connValue.m_NodeText, out connData.m_CAN_BaudRate);
                    }
                    else if (connValue.m_NodeName == "CAN_Channel")
                    {
                        int.TryParse(connValue.m_NodeText, out connData.m_CAN_Channel);
                    }
                    else if (connValue.m_NodeName == "CAN_SendAddress")
                    {
                        int.TryParse(connValue.m_NodeText, out connData.m_CAN_SendAddress);
                    }
                    else if (connValue.m_NodeName == "CAN_ReceiveAddress")
                    {
                        int.TryParse(connValue.m_NodeText, out connData.m_CAN_ReceiveAddress);
                    }
                    else if (connValue.m_NodeName == "CAN_Delay")
                    {
                        int.TryParse(connValue.m_NodeText, out connData.m_CAN_Delay);
                    }
                }

                // Stays null for any CommType other than RS_232 or CAN. That null is still added,
                // so the list can hold null entries besides slot 0.
                FenreRelCommHandler commHandler = null;

                // create the communicator.
                try
                {
                    switch (connData.m_CommType)
                    {
                        case FenreRelCommHandler.CommTypes.RS_232:
                            commHandler = new FenreRelCommHandler_RS_232(connData);
                            break;
                        case FenreRelCommHandler.CommTypes.CAN:
                            commHandler = new FenreRelCommHandler_CAN(connData);
                            break;
                    }
                }
                catch (Exception)
                {
                    // Rethrows with the original stack trace, so a failing handler constructor
                    // stops the whole load.
                    throw;
                }

                commHandlerList.Add(commHandler);
            }

            return commHandlerList;
        }


        /// <summary>
        /// Element names written here must match the names ReadListFromFile checks. Exactly twelve
        /// fields are written per connection; RS-232 parity, data bits and stop bits are not among
        /// them.
        /// </summary>
        public static void WriteList(List<FenreRelCommHandler> commHandlerList, string filePath)
        {
            // A null encoding makes XmlTextWriter write UTF-8 and leave the encoding out of the
            // declaration. An existing file at filePath is overwritten.
            XmlTextWriter xw = new XmlTextWriter(filePath, null);

            xw.WriteStartDocument();
            // Line breaks and tabs are written by hand through WriteWhitespace, giving one
            // Connection per block with each field on its own line.
            xw.WriteWhitespace("\r\n");
            xw.WriteStartElement("ConnectionsList");
            xw.WriteWhitespace("\r\n");

            foreach (FenreRelCommHandler commHandler in commHandlerList)
            {
                if (commHandler != null)
                {
                    // The data is read through each handler's FenreRelConnectionData property, the
                    // same value that UpdateConnection and SetConnection replace.
                    FenreRelConnectionData connData = commHandler.FenreRelConnectionData;

                    xw.WriteWhitespace("\t");
                    xw.WriteStartElement("Connection");
                    xw.WriteWhitespace("\r\n\t\t");

                    xw.WriteStartElement("Name"); xw.WriteString(connData.m_Name); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t\t");

                    // Always written under the name ControllerType, never CanModel, although
                    // ReadListFromFile accepts both names.
                    xw.WriteStartElement("ControllerType"); xw.WriteString(connData.m_ControllerType.ToString()); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t\t");

                    // Enum fields are written with ToString, which gives the member name that
                    // Enum.Parse reads back on load.
                    xw.WriteStartElement("IsConnected"); xw.WriteString(connData.m_IsConnected.ToString()); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t\t");

                    xw.WriteStartElement("CommType"); xw.WriteString(connData.m_CommType.ToString()); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t\t");

                    xw.WriteStartElement("Rs232_BaudRate"); xw.WriteString(connData.m_Rs232_BaudRate.ToString()); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t\t");

                    xw.WriteStartElement("Rs232_PortName"); xw.WriteString(connData.m_Rs232_PortName); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t\t");

                    xw.WriteStartElement("CAN_Model"); xw.WriteString(connData.m_CAN_CanMode.ToString()); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t\t");

                    xw.WriteStartElement("CAN_BaudRate"); xw.WriteString(connData.m_CAN_BaudRate.ToString()); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t\t");

                    xw.WriteStartElement("CAN_Channel"); xw.WriteString(connData.m_CAN_Channel.ToString()); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t\t");

                    xw.WriteStartElement("CAN_SendAddress"); xw.WriteString(connData.m_CAN_SendAddress.ToString()); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t\t");

                    xw.WriteStartElement("CAN_ReceiveAddress"); xw.WriteString(connData.m_CAN_ReceiveAddress.ToString()); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t\t");

                    xw.WriteStartElement("CAN_Delay"); xw.WriteString(connData.m_CAN_Delay.ToString()); xw.WriteEndElement();
                    xw.WriteWhitespace("\r\n\t");

                    xw.WriteEndElement();

                    xw.WriteWhitespace("\r\n");
                }
            }

            xw.WriteEndElement();
            xw.WriteEndDocument();
            // Close flushes what has been written and releases the file.
            xw.Close();
        }


        /// <summary>
        /// Writes a document whose only element is a root named Name holding the text 1. filePath
        /// is its only input.
        /// </summary>
        public static void WriteListvision( string filePath)
        {
            XmlTextWriter xw = new XmlTextWriter(filePath, null);

            xw.WriteStartDocument();
            xw.WriteWhitespace("\r\n");
           
            xw.WriteStartElement("Name"); xw.WriteString("1"); xw.WriteEndElement();

            xw.WriteEndDocument();
            xw.Close();
        }

        /// <summary>
        /// Add a connection to the list.
        /// </summary>
        /// <param name="connectionData"></param>
        public void AddConnection(FenreRelConnectionData connectionData)
        {
            // A null argument returns without adding anything or raising
            // ConnectionsListChangesEvent.
            if (connectionData == null)
            {
                return;
            }

            FenreRelCommHandler commHandler = null;

            switch (connectionData.m_CommType)
            {
                case FenreRelCommHandler.CommTypes.RS_232:
                    commHandler = new FenreRelCommHandler_RS_232(connectionData);
                    break;

                case FenreRelCommHandler.CommTypes.CAN:
                    commHandler = new FenreRelCommHandler_CAN(connectionData);
                    break;
                // An unrecognized CommType also returns early, so no handler is added and no event
                // is raised.
                default:
                    return;
            }

            // The new handler goes to the end, after slot 0, and is hooked the same way
            // SetEventHandlers hooks loaded handlers.
            m_CommHandlerList.Add(commHandler);
            commHandler.CommunicatorClosedEvent += CommunicatorClosedEventHandler;
            commHandler.SocketErrorEvent += SocketErrorEventHandler;

            // The null check skips raising the event when nobody has subscribed. The sender is
            // this list, with arguments from the parameterless constructor.
            if (ConnectionsListChangesEvent != null)
            {
                //raise an event
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Matches on the connection data's ToString text, not on the name field, and returns the
        /// first match or null. Slot 0 is never returned.
        /// </summary>
        public FenreRelCommHandler FindConnectionInList(string connDataDescription)
        {
            foreach (FenreRelCommHandler commHandler in m_CommHandlerList)
            {
                // skip empty connections
                if (commHandler == null)
                {
                    continue;
                }

                if (commHandler.FenreRelConnectionData.ToString() == connDataDescription)
                {
                    return commHandler;
                }
            }

            return null;
        }

        /// <summary>
        /// Update a connection data in the list.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="connectionData"></param>
        public void UpdateConnection(int index, FenreRelConnectionData connectionData)
        {
            // out of bound
            if (index >= m_CommHandlerList.Count || index < 0)
            {
                return;
            }

            FenreRelCommHandler commHandler = m_CommHandlerList[index];

            // Index 0 holds null, so updating it, like updating any null entry, does nothing and
            // raises no event.
            if (commHandler == null)
            {
                return;
            }

            // Only the data object is replaced. The same handler stays in the list, so it keeps
            // the RS-232 or CAN type it was built with, even if the new data names a different
            // CommType.
            commHandler.FenreRelConnectionData = connectionData;

            if (ConnectionsListChangesEvent != null)
            {
                //raise an event
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Return a connection object in a specific index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public FenreRelCommHandler GetConnection(int index)
        {
            // out of bound
            if (index >= m_CommHandlerList.Count || index < 0)
            {
                return null;
            }

            // Index 0 also returns null, so a null result means either an index out of range or no
            // connection desired.
            return m_CommHandlerList[index];
        }

        /// <summary>
        /// Remove a connection from the list.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveConnection(int index)
        {
            // out of bound
            if (index >= m_CommHandlerList.Count || index < 0)
            {
                return;
            }

            // Any index in range can be removed, including slot 0, and later entries move down by
            // one. CurrentConnectionIndex is not changed.
            m_CommHandlerList.RemoveAt(index);
            if (ConnectionsListChangesEvent != null)
            {
                //raise an event
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Set the connection data of the connection with index 'index'.
        /// </summary>
        /// <param name="index"></param>
        public void SetConnection(int index, FenreRelConnectionData connectionData)
        {
            // out of bound
            if (index >= m_CommHandlerList.Count || index < 0)
            {
                return;
            }

            // Callers must pass the index of a non-null entry. Index 0 holds null, and setting its
            // data throws NullReferenceException.
            m_CommHandlerList[index].FenreRelConnectionData = connectionData;

            if (ConnectionsListChangesEvent != null)
            {
                //raise an event
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Close the communicator of each connection in the list.
        /// </summary>
        public void Close()
        {
            // Handlers are closed first; saving afterwards still reads each handler's connection
            // data.
            foreach (FenreRelCommHandler commData in m_CommHandlerList)
            {
                if (commData != null)
                {
                    commData.Close();
                }
            }


            // try to save several times...
            // workaround for solving 'IOException' during savinf the file.
            bool repeatLoop = true;
            int attemptsLeft = 10;

            // Only IOException is retried, at once and at most 10 times; then Close returns
            // without saving. Any other exception leaves the loop and propagates out of Close.
            while (repeatLoop)
            {
                try
                {
                    this.SaveList();
                }
                catch (IOException)
                {
                    if (--attemptsLeft > 0)
                    {
                        continue;
                    }
                }
                repeatLoop = false;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Counts slot 0 too. For example, a file with three connections gives 4 after InitList,
        /// and a cleared list gives 1.
        /// </summary>
        public int NumOfConnections
        {
            get
            {
                if (m_CommHandlerList == null)
                {
                    return 0;
                }

                return m_CommHandlerList.Count;
            }
        }

        /// <summary>
        /// Only stored here. MoveItemDown and MoveItemUp set it to the moved entry's new index, and
        /// nothing else in this class reads it.
        /// </summary>
        public int CurrentConnectionIndex
        {
            get { return m_CurrentConnectionIndex; }
            set { m_CurrentConnectionIndex = value; }
        }

        #endregion

        #region Singleton

        /// <summary>
        /// Created on first access and reused after that. Until InitList runs, the list holds only
        /// slot 0.
        /// </summary>
        public static FenreRelConnHandlerList Instance
        {

            // Default.
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new FenreRelConnHandlerList();
                }
                return m_Instance;
            }
        }

        #endregion

        #region Other public functions

        /// <summary>
        /// Move item down.
        /// </summary>
        /// <param name="index"></param>
        public void MoveItemDown(int index)
        {
            // No lower bound is checked, so index must be 0 or more.
            if (m_CommHandlerList == null)
            {
                return;
            }

            // The last entry is left in place. Example: index 2 in a list of 5 moves that entry
            // to 3 and sets CurrentConnectionIndex to 3.
            if (index >= m_CommHandlerList.Count - 1)
            {
                return;
            }

            // Removing and then inserting at index + 1 swaps the entry with the next one, because
            // the removal has already moved the next entry into index.
            FenreRelCommHandler commHandler = m_CommHandlerList[index];
            m_CommHandlerList.RemoveAt(index);
            m_CommHandlerList.Insert(index + 1, commHandler);

            m_CurrentConnectionIndex = index + 1;

            if (ConnectionsListChangesEvent != null)
            {
                //raise an event
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Move item up.
        /// </summary>
        /// <param name="index"></param>
        public void MoveItemUp(int index)
        {
            if (m_CommHandlerList == null)
            {
                return;
            }

            // out of bound
            if (index < 1 || index >= m_CommHandlerList.Count)
            {
                return;
            }

            FenreRelCommHandler commHandler = m_CommHandlerList[index];
            m_CommHandlerList.RemoveAt(index);
            m_CommHandlerList.Insert(index - 1, commHandler);

            m_CurrentConnectionIndex = index - 1;

            if (ConnectionsListChangesEvent != null)
            {
                //raise an event
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// check if a specific connection name is already exist in the list.
        /// </summary>
        /// <param name="strName">a connection name to check.</param>
        /// <returns>
        /// true  - if the name is already exist.
        /// false - if the name is new in the list.
        /// </returns>
        public bool IsNameExistInList(string strName)
        {
            if (m_CommHandlerList == null)
            {
                return false;
            }

            foreach (FenreRelCommHandler commHandler in m_CommHandlerList)
            {
                if (commHandler == null)
                {
                    continue;
                }

                // An exact, case-sensitive string comparison. A null strName matches only a
                // connection whose name is also null.
                if (commHandler.FenreRelConnectionData.m_Name == strName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clear the list.
        /// </summary>
        public void Clear()
        {
            // Leaves only slot 0, the same state the constructor creates. The removed handlers are
            // neither closed nor unhooked here.
            m_CommHandlerList.Clear();
            m_CommHandlerList.Add(null);

            if (ConnectionsListChangesEvent != null)
            {
                //raise an event
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
            }
        }


        #endregion

        #region Private functions

        #endregion

        #region Exceptions

        public class ConnHandlerList_Exception : Exception { }

        #endregion

        #region Private attributes

        private static FenreRelConnHandlerList m_Instance;
        /// <summary>
        /// Index 0 is expected to hold null to mean no connection desired, and every index-based
        /// method counts that slot.
        /// </summary>
        private List<FenreRelCommHandler> m_CommHandlerList;
        /// <summary>
        /// Starts at 0, slot 0, until a move sets it or a caller assigns it.
        /// </summary>
        private int m_CurrentConnectionIndex;

        #endregion

        #region Constructor
        #region Event handlers

        /// <summary>
        /// Passes the error on unchanged, with the reporting handler as sender.
        /// </summary>
        private void SocketErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (SocketErrorEvent != null)
            {
                SocketErrorEvent(sender, e);
            }
        }

        /// <summary>
        /// When one handler reports closing, every handler is closed, the sender included, and only
        /// then is CommunicatorClosedEvent raised. An exception from any Close call or from a
        /// subscriber is swallowed, so if an earlier Close throws, the later handlers stay open and
        /// the event is not raised.
        /// </summary>
        private void CommunicatorClosedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            try
            {
                foreach (FenreRelCommHandler commHandler in m_CommHandlerList)
                {
                    if (commHandler != null)
                    {
                        commHandler.Close();
                    }
                }

                if (CommunicatorClosedEvent != null)
                {
                    CommunicatorClosedEvent(sender, e);
                }
            }
            catch (Exception)
            {
            }

        }



        #endregion

        /// <summary>
        /// Private, so Instance is the only way to get an object of this class.
        /// </summary>
        private FenreRelConnHandlerList()
        {
            // Should contain at least one empty element. 
            // This is for indication of 'No connection desired'.

            m_CommHandlerList = new List<FenreRelCommHandler>();
            FenreRelCommHandler commHandler = null;
            m_CommHandlerList.Add(commHandler);
        }

        #endregion
    }
}
