/*
 * Keeps one shared, ordered list of communication handlers in which index 0 holds null for the
 * local off-line communicator and the other entries are handlers built from
 * FenreRelConnectionData. InitList fills the list from ConnectionsList.xml through
 * ReadListFromFile, puts the null entry back at index 0 and hooks each handler's close and
 * socket-error events. SaveList and Close write the list back through WriteList, which skips the
 * null entry. Callers add, edit, move and remove entries by index, and those changes raise
 * ConnectionsListChangesEvent. A handler's close event closes every handler and is passed on to
 * the window, and socket errors are passed on unchanged.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;

using PriveVel;

namespace LanleRia
{
    public class FenreRelConnHandlerList
    {
        #region Events

        /// <summary>
        /// Raised with empty FenreRelSimpleEventArgs after AddConnection, UpdateConnection,
        /// RemoveConnection, SetConnection, MoveItemUp, MoveItemDown and Clear change the list;
        /// InitList does not raise it.
        /// </summary>
        public event SimpleEvent ConnectionsListChangesEvent;

        // events raised to caller window ( see SetEventHandlers for event handlers set )
        public event SimpleEvent SocketErrorEvent;
        /// <summary>
        /// Raised by CommunicatorClosedEventHandler once every non-null handler has been closed,
        /// carrying the sender of the handler that reported the close.
        /// </summary>
        public event SimpleEvent CommunicatorClosedEvent;

        #endregion // Events

        #region Members

        /// <summary>
        /// Created on the first read of Instance and returned on every later read.
        /// </summary>
        private static FenreRelConnHandlerList m_Instance;
        /// <summary>
        /// After construction, InitList and Clear, index 0 holds null for the local communicator;
        /// the other entries follow in display and save order.
        /// </summary>
        private List<FenreRelCommHandler> m_CommHandlerList;
        #endregion // Members

        #region Properties

        /// <summary>
        /// Counts the null local entry as well, so a file with two saved connections gives 3 after
        /// InitList.
        /// </summary>
        public int NumOfConnections
        {
            get
            {
                if (m_CommHandlerList == null)
                    return 0;

                return m_CommHandlerList.Count;
            }

        }

        /// <summary>
        /// Stored without a range check; MoveItemUp and MoveItemDown set it to the moved entry's
        /// new index so the selection follows the entry.
        /// </summary>
        private int m_CurrentConnectionIndex = 0;


        public int CurrentConnectionIndex
        {
            get { return m_CurrentConnectionIndex; }
            set { m_CurrentConnectionIndex = value; }
        }

        

        public static FenreRelConnHandlerList Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new FenreRelConnHandlerList();
                return m_Instance;
            }
        }

        #endregion // Properties

        #region Constructor

        /// <summary>
        /// The list holds only the null local entry until InitList replaces it.
        /// </summary>
        private FenreRelConnHandlerList()
        {
            m_CommHandlerList = new List<FenreRelCommHandler>();

            // add empty - which reprezent local ( Off-line ) communicator
            FenreRelCommHandler localSimulator = null;
            m_CommHandlerList.Add(localSimulator);
        }

        #endregion // Constructor

        #region Methods

        /// <summary>
        /// Any exception while reading ApplicationData_Path from the settings selects the fallback
        /// folder under the user's Personal folder, and ConnectionsList.xml is loaded from
        /// whichever folder results.
        /// </summary>
        public void InitList()
        {
            string applicationDataPath = "";

            try
            {
                applicationDataPath = SettingsHandler.Instance.GetSettingsData
                                                            ("ApplicationData_Path");
            }
            catch // settings file doesn't exists/valid xml - perform default operations
            {
                applicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                                      "\\CyleZoDriver\\ApplicationData";
            }

            // ReadListFromFile returns null when the XML reader yields no data; that case becomes
            // an empty list, so the index 0 insert always has a list to work on.
            m_CommHandlerList = ReadListFromFile(applicationDataPath +
                                                 "\\ConnectionsList.xml");
            if (m_CommHandlerList == null)
                m_CommHandlerList = new List<FenreRelCommHandler>();


            // locale communicator
            m_CommHandlerList.Insert(0, null);

            // Hooks are attached only after the null entry is at index 0; SetEventHandlers skips
            // it.
            SetEventHandlers();
        }

        /// <summary>
        /// Same load as InitList() but from a path given by the caller, with no settings lookup.
        /// </summary>
        public void InitList(string filePath)
        {
            m_CommHandlerList = ReadListFromFile(filePath);
            if (m_CommHandlerList == null)
                m_CommHandlerList = new List<FenreRelCommHandler>();

            // locale communicator
            m_CommHandlerList.Insert(0, null);

            SetEventHandlers();
        }

        /// <summary>
        /// Attaches this list's close and socket-error handlers to every non-null entry; calling it
        /// again on the same handlers attaches them a second time, so each event would be forwarded
        /// twice.
        /// </summary>
        public void SetEventHandlers()
        {
            foreach (FenreRelCommHandler commHandler in m_CommHandlerList)
            {
                if (commHandler == null)            // local communicator
                    continue;

                commHandler.CommunicatorClosedEvent += new SimpleEvent(CommunicatorClosedEventHandler);
                commHandler.SocketErrorEvent += new SimpleEvent(SocketErrorEventHandler);
        
            }
        }

        /// <summary>
        /// Saves to the same ConnectionsList.xml location that InitList() reads, using the same
        /// fallback when the settings lookup throws.
        /// </summary>
        public void SaveList()
        {
            string applicationDataPath = "";

            try
            {
                applicationDataPath = SettingsHandler.Instance.GetSettingsData
                                                            ("ApplicationData_Path");
            }
            catch // settings file doesn't exists/valid xml - perform default operations
            {
                applicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                                      "\\CyleZoDriver\\ApplicationData";
            }

            WriteList(m_CommHandlerList, applicationDataPath +
                                         "\\ConnectionsList.xml");
        }
        /// <summary>
        /// Uses the same folder lookup as SaveList but writes vision.xml through WriteListvision,
        /// which does not use the connection list.
        /// </summary>
        public void SaveListvision()
        {
            string applicationDataPath = "";

            try
            {
                applicationDataPath = SettingsHandler.Instance.GetSettingsData
                                                            ("ApplicationData_Path");
            }
            catch // settings file doesn't exists/valid xml - perform default operations
            {
                applicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                                      "\\CyleZoDriver\\ApplicationData";
            }

            WriteListvision( applicationDataPath + "\\vision.xml");
        }



         /// <summary>
         /// Each Connection element becomes one entry, in file order. Every field starts from the
         /// FenreRelConnectionData(0) defaults, so an element missing from the file keeps its
         /// default. Element order inside a Connection does not matter, and unknown element names
         /// are ignored.
         /// </summary>
         public static List<FenreRelCommHandler> ReadListFromFile(string filePath)
        {
            List<FenreRelCommHandler> retList = new List<FenreRelCommHandler>();

            CyleZoXmlHandler xmlHandler = new CyleZoXmlHandler(filePath);

            string connParentNodePath = "/ConnectionsList/Connection";
            List<List<CyleZoXmlHandler.TextNodeData>> dataList = xmlHandler.ReadSubNodesTextNodes
                                                            (connParentNodePath);
            // A null data list makes this method return null rather than an empty list; InitList
            // turns that into an empty list.
            if (dataList == null)
                return null;

            foreach (List<CyleZoXmlHandler.TextNodeData> subNodeTextNodes in dataList)
            {
                // A Connection element with no text sub-nodes produces no entry.
                if (subNodeTextNodes.Count == 0)    // some error
                    continue;

                FenreRelConnectionData connData = new FenreRelConnectionData(0);

                // Element names are compared case sensitively. IsConnected, CommType and CAN_Model
                // go through Enum.Parse, which throws ArgumentException for text that names no
                // member, and that exception leaves this method. The numeric fields use TryParse,
                // which stores 0 for non-numeric text.
                foreach( CyleZoXmlHandler.TextNodeData textNodeData in subNodeTextNodes)
                {
                    if( textNodeData.m_NodeName == "Name")
                        connData.m_Name = textNodeData.m_NodeText;

                    else if (textNodeData.m_NodeName == "ControllerType" || textNodeData.m_NodeName == "CanModel")
                    {
                        try
                        {
                            // TryParse does not throw on bad text; it sets m_ControllerType to 0
                            // and returns false.
                            Int32.TryParse(textNodeData.m_NodeText, out connData.m_ControllerType);
                        }
                        catch
                        {
                            connData.m_ControllerType = 1;
                        }
                    }

                    else if (textNodeData.m_NodeName == "IsConnected")
                        connData.m_IsConnected =
                            (FenreRelConnectionData.IsConnected)Enum.Parse(typeof(FenreRelConnectionData.IsConnected),
                                                                           textNodeData.m_NodeText);
                    else if (textNodeData.m_NodeName == "CommType")
                        connData.m_CommType =
                             (FenreRelCommHandler.CommTypes)Enum.Parse(typeof(FenreRelCommHandler.CommTypes),
                                                            textNodeData.m_NodeText);
                    else if (textNodeData.m_NodeName == "Rs232_BaudRate")
                        Int32.TryParse(textNodeData.m_NodeText, out connData.m_Rs232_BaudRate);

                    else if (textNodeData.m_NodeName == "Rs232_PortName")
                        connData.m_Rs232_PortName = textNodeData.m_NodeText;

                    else if (textNodeData.m_NodeName == "CAN_Model")
                        connData.m_CAN_CanMode =
                            (Parameter.CommunicationMode)Enum.Parse(typeof(Parameter.CommunicationMode),
                                                                    textNodeData.m_NodeText);

                    else if (textNodeData.m_NodeName == "CAN_BaudRate")
                        Int32.TryParse(textNodeData.m_NodeText, out connData.m_CAN_BaudRate);

                    else if (textNodeData.m_NodeName == "CAN_Channel")
                        Int32.TryParse(textNodeData.m_NodeText, out connData.m_CAN_Channel);

                    else if (textNodeData.m_NodeName == "CAN_SendAddress")
                        Int32.TryParse(textNodeData.m_NodeText, out connData.m_CAN_SendAddress);

                    else if (textNodeData.m_NodeName == "CAN_ReceiveAddress")
                        Int32.TryParse(textNodeData.m_NodeText, out connData.m_CAN_ReceiveAddress);

                    else if (textNodeData.m_NodeName == "CAN_Delay")
                        Int32.TryParse(textNodeData.m_NodeText, out connData.m_CAN_Delay);

                }

                FenreRelCommHandler commHandlerNew = null;

                try
                {
                    // The CommType read from the file picks the handler class, and the filled
                    // connection data object is passed to its constructor.
                    switch (connData.m_CommType)
                    {
                        case FenreRelCommHandler.CommTypes.RS_232:
                            commHandlerNew = new FenreRelCommHandler_RS_232(connData);
                            break;
                        case FenreRelCommHandler.CommTypes.CAN:
                            commHandlerNew = new FenreRelCommHandler_CAN(connData);
                            break;
                    }
                }
                catch(Exception)
                {
                    // Rethrows unchanged, so a failing handler constructor aborts the whole read
                    // and the exception reaches the caller of InitList.
                    throw;
                }

                retList.Add(commHandlerNew);

            }

            return retList;
        }

        /// <summary>
        /// Overwrites filePath with a ConnectionsList root holding one Connection element per
        /// non-null entry, in list order. The null local entry is skipped, which is why InitList
        /// reinserts it at index 0 after reading. A null encoding makes XmlTextWriter write UTF-8,
        /// and the WriteWhitespace calls only lay out the file with line breaks and tabs.
        /// </summary>
        public static void WriteList(List<FenreRelCommHandler> commHandlerList, string filePath)
         {
            XmlTextWriter xmlListWriter = new XmlTextWriter(filePath, null);
            xmlListWriter.WriteStartDocument();

            xmlListWriter.WriteWhitespace("\r\n");
            xmlListWriter.WriteStartElement("ConnectionsList");
            xmlListWriter.WriteWhitespace("\r\n");

            foreach (FenreRelCommHandler commHandler in commHandlerList)
            {
                if (commHandler == null)
                    continue;

                // Element names match the ones ReadListFromFile looks for, and enums are written
                // with ToString, giving member names that Enum.Parse reads back. Parity, data bits
                // and stop bits are not written, so after a reload they hold the field defaults.
                FenreRelConnectionData ced = commHandler.FenreRelConnectionData;

                xmlListWriter.WriteWhitespace("\t");
                xmlListWriter.WriteStartElement("Connection");

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                xmlListWriter.WriteStartElement("Name");
                xmlListWriter.WriteString(ced.m_Name);
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                // ReadListFromFile reads this element name as well as ControllerType.
                xmlListWriter.WriteStartElement("CanModel");
                xmlListWriter.WriteString(ced.m_ControllerType.ToString());
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                xmlListWriter.WriteStartElement("IsConnected");
                xmlListWriter.WriteString(ced.m_IsConnected.ToString());
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                xmlListWriter.WriteStartElement("CommType");
                xmlListWriter.WriteString(ced.m_CommType.ToString());
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                xmlListWriter.WriteStartElement("Rs232_BaudRate");
                xmlListWriter.WriteString(ced.m_Rs232_BaudRate.ToString());
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                xmlListWriter.WriteStartElement("Rs232_PortName");
                xmlListWriter.WriteString(ced.m_Rs232_PortName);
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                // The CAN mode is saved under CAN_Model, the name ReadListFromFile maps to
                // m_CAN_CanMode.
                xmlListWriter.WriteStartElement("CAN_Model");
                xmlListWriter.WriteString(ced.m_CAN_CanMode.ToString());
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                xmlListWriter.WriteStartElement("CAN_BaudRate");
                xmlListWriter.WriteString(ced.m_CAN_BaudRate.ToString());
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                xmlListWriter.WriteStartElement("CAN_Channel");
                xmlListWriter.WriteString(ced.m_CAN_Channel.ToString());
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                xmlListWriter.WriteStartElement("CAN_SendAddress");
                xmlListWriter.WriteString(ced.m_CAN_SendAddress.ToString());
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                xmlListWriter.WriteStartElement("CAN_ReceiveAddress");
                xmlListWriter.WriteString(ced.m_CAN_ReceiveAddress.ToString());
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t\t");
                xmlListWriter.WriteStartElement("CAN_Delay");
                xmlListWriter.WriteString(ced.m_CAN_Delay.ToString());
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n\t");
                xmlListWriter.WriteEndElement();

                xmlListWriter.WriteWhitespace("\r\n");

            }

            xmlListWriter.WriteEndElement();
            xmlListWriter.WriteEndDocument();

            // Close flushes the written XML and releases the file.
            xmlListWriter.Close();
        }

         /// <summary>
         /// Overwrites filePath with a document whose only element is Name, holding the text 1.
         /// </summary>
         public static void WriteListvision(string filePath)
        {
            XmlTextWriter xmlListWriter = new XmlTextWriter(filePath, null);
            xmlListWriter.WriteStartDocument();

            xmlListWriter.WriteWhitespace("\r\n");
            xmlListWriter.WriteStartElement("Name");
            xmlListWriter.WriteString("1");
            xmlListWriter.WriteEndElement();

            

            xmlListWriter.WriteEndDocument();

         

            xmlListWriter.Close();
        }


        /// <summary>
        /// Null data, or a comm type other than RS_232 or CAN, adds nothing and raises no event.
        /// Event handlers are attached to the new handler here.
        /// </summary>
        public void AddConnection(FenreRelConnectionData connectionData)
        {
            if (connectionData == null)
                return; 

            FenreRelCommHandler commHandler = null;

            switch (connectionData.m_CommType)
            {
                case FenreRelCommHandler.CommTypes.RS_232:
                    commHandler = new FenreRelCommHandler_RS_232(connectionData);
                    break;
                case FenreRelCommHandler.CommTypes.CAN:
                    commHandler = new FenreRelCommHandler_CAN(connectionData);
                    break;
                default:
                    return;
            }

            // Hooks are attached before the handler joins the list, so its events are forwarded as
            // soon as it can be reached by index.
            commHandler.CommunicatorClosedEvent += new SimpleEvent(CommunicatorClosedEventHandler);
            commHandler.SocketErrorEvent += new SimpleEvent(SocketErrorEventHandler);

            // Appended at the end, so the new entry's index is NumOfConnections - 1 after the
            // call.
            m_CommHandlerList.Add(commHandler);

            if (ConnectionsListChangesEvent != null)
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
        }

        // find a match between the conn data description and the list
        // return the conn handler, or null if not found
        public FenreRelCommHandler FindConnectionInList( string connDataDescription)
        {
            // Compares the full ToString text, name included, so two handlers with equal settings
            // but different names do not match; the first match in list order is returned.
            foreach (FenreRelCommHandler commHandler in m_CommHandlerList)
            {
                if (commHandler == null)            // local communicator
                    continue;

                if( commHandler.FenreRelConnectionData.ToString() == connDataDescription)
                {
                    return commHandler;
                }
            }

            return null;
           }

        /// <summary>
        /// Replaces the data object on the handler already at index, keeping the same handler
        /// object and its event hooks; index 0 and out-of-range indexes change nothing and raise no
        /// event.
        /// </summary>
        public void UpdateConnection(int index, FenreRelConnectionData connectionData)
        {
            if (index >= m_CommHandlerList.Count || index < 0)
                return;
    
            FenreRelCommHandler oldCommHandler = m_CommHandlerList[index];

            if (oldCommHandler == null)         // current connection is local communicator - do nothing
                return;

            oldCommHandler.FenreRelConnectionData = connectionData;

            if (ConnectionsListChangesEvent != null)
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
        }

        /// <summary>
        /// Returns null both for an out-of-range index and for index 0, the local entry.
        /// </summary>
        public FenreRelCommHandler GetConnection(int index)
        {
            if (index >= m_CommHandlerList.Count || index < 0)
                return null;

            return m_CommHandlerList[index];
        }

        /// <summary>
        /// Any in-range index is accepted, including 0, and later entries shift down by one. The
        /// removed handler is neither closed nor unhooked here.
        /// </summary>
        public void RemoveConnection(int index)
        {
            if (index >= m_CommHandlerList.Count || index < 0)
                return;

            m_CommHandlerList.RemoveAt(index);

            if (ConnectionsListChangesEvent != null)
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
        }

        /// <summary>
        /// Bounds are checked as in UpdateConnection; then the data object is set on the entry at
        /// index and the change event is raised.
        /// </summary>
        public void SetConnection(int index, FenreRelConnectionData connectionData)
        {
            if (index >= m_CommHandlerList.Count || index < 0)
                return;

            m_CommHandlerList[index].FenreRelConnectionData = connectionData;

            if (ConnectionsListChangesEvent != null)
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
        }

        /// <summary>
        /// Closes every non-null handler first, then saves the list to ConnectionsList.xml.
        /// </summary>
        public void Close() 
        {
            foreach (FenreRelCommHandler commHandler in m_CommHandlerList)
            {
                if (commHandler != null)
                    commHandler.Close();

            }


           
            // Retries SaveList at once on an IOException, such as a locked file, at most 10 times,
            // so Close still returns. Other exceptions pass to the caller.
            bool bTryIoException = true;
            int attemptsLeft = 10;

            while (bTryIoException)
            {
              
                try
                {
                    SaveList();
                }
                catch (System.IO.IOException)
                {
                    // Trace: each IOException lowers attemptsLeft from 10. Failures one to nine
                    // leave it above 0 and retry, while the tenth leaves 0 and falls through to
                    // end the loop. A successful SaveList also reaches the line below.
                    if (--attemptsLeft > 0)
                        continue;
                }

                bTryIoException = false;
            }
    

           
        }

        /// <summary>
        /// Moves the entry one place later and makes that new position current. The last entry
        /// is left in place.
        /// </summary>
        public void MoveItemDown(int index)
        {
            if (m_CommHandlerList == null)
                return;

            // Example with four entries: index 2 moves to 3 and CurrentConnectionIndex becomes 3,
            // while index 3 returns here.
            if (index >= m_CommHandlerList.Count - 1)
                return;

            FenreRelCommHandler commHandler = m_CommHandlerList[index];
            m_CommHandlerList.RemoveAt(index);
            m_CommHandlerList.Insert(index + 1, commHandler);
            m_CurrentConnectionIndex = index + 1;

            if (ConnectionsListChangesEvent != null)
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
        }

        public void MoveItemUp(int index)
        {
            if (m_CommHandlerList == null)
                return;

            // Example with four entries: index 2 moves to 1 and CurrentConnectionIndex becomes 1.
            if (index <= 0 || index >= m_CommHandlerList.Count)
                return;

            FenreRelCommHandler commHandler = m_CommHandlerList[index];
            m_CommHandlerList.RemoveAt(index);
            // Index 0 returns above, so the insert position is never negative.
            m_CommHandlerList.Insert(index - 1, commHandler);
            m_CurrentConnectionIndex = index - 1;

            if (ConnectionsListChangesEvent != null)
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
        }

        /// <summary>
        /// Matches m_Name exactly and case sensitively and skips the null local entry, so a list
        /// holding only the local entry answers false for every name.
        /// </summary>
        public bool IsNameExistInList(string strName)
        {
            if (m_CommHandlerList == null)
                return false;

            // locale is always exist
            foreach (FenreRelCommHandler commHandler in m_CommHandlerList)
            {
                if (commHandler == null)
                    continue;

                if (commHandler.FenreRelConnectionData.m_Name == strName)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Leaves the list in the same one-entry state the constructor creates; removed handlers
        /// are not closed here.
        /// </summary>
        public void Clear()     // remove all connections(!!), but the local - off-line communicator
        {
            m_CommHandlerList.Clear();            
            m_CommHandlerList.Add(null); // off-line communicator
            
            if (ConnectionsListChangesEvent != null)
                ConnectionsListChangesEvent(this, new FenreRelSimpleEventArgs());
        }

        #endregion // Methods

        #region EventHandlers

        /// <summary>
        /// Passes the handler's sender and arguments on unchanged to SocketErrorEvent subscribers.
        /// </summary>
        private void SocketErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // the sender is the dll - do not close
            if (SocketErrorEvent != null)
                SocketErrorEvent(sender, e);
        }

        /// <summary>
        /// Any handler reporting closed makes every non-null handler close, then the event is
        /// passed on with the original sender. An exception from a Close or from a subscriber is
        /// caught and dropped, and if a Close throws, CommunicatorClosedEvent is not raised for
        /// that call.
        /// </summary>
        private void CommunicatorClosedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            try
            {
                foreach (FenreRelCommHandler commHandler in m_CommHandlerList)
                {
                    if (commHandler == null)       // local communicator    
                        continue;
                    commHandler.Close();
                }
              
                if (CommunicatorClosedEvent != null)
                    CommunicatorClosedEvent(sender, e);
            }

            catch (Exception)
            {

            }        
        }
        #endregion // EventHandlers


        // *******************  Nested Classes ***************************************

        public class ConnHandlerList_Exception : Exception
        {
            public ConnHandlerList_Exception()
                : base()
            {
            }
        }


    }
}
