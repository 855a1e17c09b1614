/*
 * Reads groups of controller parameters into the text boxes and combo boxes of this WPF control
 * and writes them back. Each group is a pair: a list of upper-cased command codes and a map from
 * each code to the control that shows its value. Both are filtered against the controller's known
 * mnemonics by CommandsListVision and CommandsDictVision. A read hands a pair and an axis to a new
 * DataControlsUploader. A write first asks a MotionGeneralServices for MotorOn, and its
 * ServiceEnded callback then hands the pair to a new DataControlsDownloader. The completion and
 * error handlers re-enable the control through the dispatcher and re-raise the public events, so a
 * group's read must run before its write because both use the same fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Linq;
using System.Threading.Tasks;using System.Windows;

using System.Windows.Controls;


using System.Windows.Documents;

using System.Windows.Input;

using System.Windows.Media;



using PriveVel;
using BelviVo;
using LanleRia;
using System.Text.RegularExpressions;

namespace CyleZo
{
    /// <summary>
    /// CommunicatModeControl.xaml 的交互逻辑
    /// </summary>
    public partial class CommunicatModeControl : UserControl
    {


        /// <summary>
        /// Downloader for the product type write in btnOK2_Click, the only place that assigns it.
        /// The other write paths create a local downloader for each controller reply.
        /// </summary>
        private DataControlsDownloader m_DataControlsDownloaders;
        /// <summary>
        /// Main parameter group, holding the upper-cased codes that passed the mnemonic filter, in
        /// insertion order. StartUploadingData rebuilds it, btnOK2_Click replaces it with a
        /// one-entry list, and ServiceEndedEvent removes ZEIDENTITY[3] from it. Its contents
        /// therefore depend on which of these ran last.
        /// </summary>
        private List<String> m_CommandsList;
        /// <summary>
        /// Maps each code in m_CommandsList to its display control. Parallel Init methods with the
        /// same filter build the two, so the map keys and the list entries match.
        /// </summary>
        private Dictionary<String, Control> m_CommandStringToControl;

        /// <summary>
        /// The most recent uploader. Each StartUploading method replaces it, and Disconnect calls
        /// Disconnect on whichever one is current.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Service object from the latest main-group action. Each such action creates a new one and
        /// subscribes ErrorEventHandler and ServiceEndedEvent to it.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;
        private Boolean m_IsConnected;
        /// <summary>
        /// Backing field for Axis. It stays null until a non-empty value is assigned.
        /// </summary>
        private string m_Axis;
        /// <summary>
        /// CAN address group. StartUploadingDataCANID fills it, and both the CANID and the
        /// Device_Type write paths send it.
        /// </summary>
        private List<String> m_CommandsListCANID;
        private Dictionary<String, Control> m_CommandStringToControlCANID;
        /// <summary>
        /// COM ID group, filled by StartUploadingDataComID and sent by ServiceEndedEventComID.
        /// </summary>
        private List<String> m_CommandsListComID;
        private Dictionary<String, Control> m_CommandStringToControlComID;

        /// <summary>
        /// Shared by the serial-number upload and the two HardVersion uploads. Whichever of them
        /// ran last decides what ServiceEndedSerialNumber writes.
        /// </summary>
        private List<String> m_CommandsListIDSave;
        private Dictionary<String, Control> m_CommandStringToControlIDSave;

        private List<String> m_CommandsListModbusDisTime;
        private Dictionary<String, Control> m_CommandStringToControlModbusDisTime;
        public string m_ONOFF = "first";

        /// <summary>
        /// UploadEndedEvent and ErrorEvent pass this control as sender with fresh empty args.
        /// DownloadEndedEvent passes on the downloader's own sender and args.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        public static CommunicatModeControl instance;
        /// <summary>
        /// Starts disabled. The control becomes enabled when StartUploadingData or btnOK2_Click
        /// runs, or when an upload, download or error handler fires.
        /// </summary>
        public CommunicatModeControl()
        {
            InitializeComponent();
            this.IsEnabled = false;

        }
        /// <summary>
        /// Adds code to the list only if three things hold: the controller data container has a
        /// mnemonic list, the code is not a special parameter, and the part before any '[' is a
        /// known mnemonic.
        /// </summary>
        public static void CommandsListVision(String code, List<String> commandsList)
        {
            // With no mnemonic list nothing is added, so every group built before that list exists
            // stays empty.
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic == null) return;
            // The special-parameter test uses the code as written, before the upper-casing below.
            if (Parameter.specialParameter.Contains(code)) return;
            code = code.ToUpper();
            Int32 index = 0;
            String mnemonic = null;
            if (code.Contains("["))
            {
                // The mnemonic is everything before the first '['. For "MODULEVERSION[5]" the '['
                // is at 13, so the mnemonic checked is "MODULEVERSION", while the full code with
                // its index is what gets stored.
                index = code.IndexOf("[");
                mnemonic = code.Substring(0, index);
            }
            else
            {
                mnemonic = code;
            }
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(mnemonic))
                commandsList.Add(code);
        }
        /// <summary>
        /// Uses the same filter as CommandsListVision, so a code kept in a list is also kept in the
        /// matching map. Dictionary.Add throws ArgumentException if the same upper-cased code is
        /// added twice to one map, so each Init method must name a code only once.
        /// </summary>
        public static void CommandsDictVision(String code, Control control, Dictionary<String, Control> commandStringToControl)
        {
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic == null) return;
            if (Parameter.specialParameter.Contains(code)) return;
            code = code.ToUpper();
            Int32 index = 0;
            String mnemonic = null;
            if (code.Contains("["))
            {
                index = code.IndexOf("[");
                mnemonic = code.Substring(0, index);
            }
            else
            {
                mnemonic = code;
            }
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(mnemonic))
                commandStringToControl.Add(code, control);
        }
        /// <summary>
        /// Nine candidate codes for the main group. Codes whose mnemonic the controller does not
        /// report are dropped without notice, so the list can be shorter.
        /// </summary>
        private void InitCommandList(out List<String> commandsList)
        {
            commandsList = new List<string>();
            CommandsListVision("RSCOMMode", commandsList);
            CommandsListVision("zeIdentity[3]", commandsList);
            CommandsListVision("zeIdentity[4]", commandsList);
            CommandsListVision("CustomArray[6]", commandsList);
            CommandsListVision("PoductType", commandsList);
            CommandsListVision("ModbusBaud", commandsList);
            CommandsListVision("ModbusDisTime", commandsList);
            CommandsListVision("HardVersion", commandsList);
            CommandsListVision("Fwide", commandsList);
            
        }
        /// <summary>
        /// Must stay in step with InitCommandList: the same codes, each paired with the control
        /// that displays it. HardVersion here and in InitHVStringToControlCANID both point at
        /// Text_Hardversion.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            CommandsDictVision("RSCOMMode", COMB_RSComMode, commandStringToControl);
            CommandsDictVision("zeIdentity[3]", TextB_HardVision, commandStringToControl);
            CommandsDictVision("zeIdentity[4]", TextB_SoftWareVision, commandStringToControl);
            CommandsDictVision("CustomArray[6]", TextB_CustomArray6, commandStringToControl);
            CommandsDictVision("PoductType", TextB_Test, commandStringToControl);
            CommandsDictVision("ModbusBaud", TextB_ModbusBaud, commandStringToControl);
            CommandsDictVision("ModbusDisTime", TextB_ModbusDisTime, commandStringToControl);
            CommandsDictVision("HardVersion", Text_Hardversion, commandStringToControl);
            CommandsDictVision("Fwide", FWIDE, commandStringToControl);
          
        }
        private void InitCommandListCANID(out List<String> commandsList)
        {
            commandsList = new List<string>();
            CommandsListVision("CANAddr", commandsList);
        }
        private void InitCommandStringToControlCANID(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            CommandsDictVision("CANAddr", TextB_CANAddr, commandStringToControl);
        }
        private void InitCommandListCOMID(out List<String> commandsList)
        {
            commandsList = new List<string>();
            CommandsListVision("COMID", commandsList);
        }
        private void InitCommandStringToControlCOMID(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            CommandsDictVision("COMID", TextB_COMID, commandStringToControl);
        }
        /// <summary>
        /// One-entry HardVersion group, stored in the IDSave fields by StartUploadingHV and
        /// StartUploadingDevice_Type.
        /// </summary>
        private void InitHV(out List<String> commandsList)
        {
            commandsList = new List<string>();
            CommandsListVision("HardVersion", commandsList);
        }
        private void InitHVStringToControlCANID(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            CommandsDictVision("HardVersion", Text_Hardversion, commandStringToControl);
        }
        /// <summary>
        /// IDSave[2] plus four ModuleVersion entries, one for each serial-number part box, in the
        /// same order as InitCommandStringToSerialNumber pairs them.
        /// </summary>
        private void InitCommandListSerialNumber(out List<String> commandsList)
        {
            commandsList = new List<string>();
            CommandsListVision("IDSave[2]", commandsList);
            CommandsListVision("ModuleVersion[2]", commandsList);
            CommandsListVision("ModuleVersion[3]", commandsList);
            CommandsListVision("ModuleVersion[4]", commandsList);
            CommandsListVision("ModuleVersion[5]", commandsList);
        }
        private void InitCommandStringToSerialNumber(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            CommandsDictVision("IDSave[2]", TextB_SerialNumber, commandStringToControl);
            CommandsDictVision("ModuleVersion[2]", TextC1_SerialNumber, commandStringToControl);
            CommandsDictVision("ModuleVersion[3]", TextC2_SerialNumber, commandStringToControl);
            CommandsDictVision("ModuleVersion[4]", TextC3_SerialNumber, commandStringToControl);
            CommandsDictVision("ModuleVersion[5]", TextC4_SerialNumber, commandStringToControl);
        }
        private void InitCommandListModbusDisTime(out List<String> commandsList)
        {
            commandsList = new List<string>();
            CommandsListVision("ModbusDisTime", commandsList);
        }
        private void InitCommandStringToControlModbusDisTime(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            CommandsDictVision("ModbusDisTime", TextB_ModbusDisTime, commandStringToControl);
        }
        /// <summary>
        /// Runs DataControlsClear over four of the groups, disables the control, marks it
        /// disconnected, and clears the selection of four combo boxes.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            // A fresh clearer for each disconnect. Each StartClear call takes one list together
            // with its matching map.
            DataControlsClear ControlClear = new DataControlsClear();

            ControlClear.StartClear(m_CommandsList,m_CommandStringToControl);
            ControlClear.StartClear(m_CommandsListCANID,m_CommandStringToControlCANID);
            ControlClear.StartClear(m_CommandsListComID,m_CommandStringToControlComID);
            ControlClear.StartClear(m_CommandsListModbusDisTime,m_CommandStringToControlModbusDisTime);
           

            this.IsEnabled = false;
            m_IsConnected = false;           
            // The uploader is null until the first read, hence the check.
            if(m_DataControlsUploader != null)
                m_DataControlsUploader.Disconnect();
            // Resetting these combos to -1 leaves no item selected. The groups cleared above do
            // not cover them.
            COMB_PRODUCTYYPE.SelectedIndex = -1;
            COMB_ModbusBaud.SelectedIndex = -1;
            COMB_HV.SelectedIndex = -1;
            Device_Type.SelectedIndex = -1;
        }
        /// <summary>
        /// Dispatcher.Invoke runs the enable on the UI thread and waits for it, so this handler can
        /// be raised from the uploader's thread. UploadEndedEvent subscribers are then called on
        /// the raising thread.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
            }));          
            if (UploadEndedEvent != null)
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
        }
        /// <summary>
        /// Unlike the upload handler, this passes on the downloader's sender and args unchanged.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
            }));
            if (DownloadEndedEvent != null)
                DownloadEndedEvent(sender, e);
        }
        /// <summary>
        /// For errors from the two Move_Ptp types, takes the name between the first character and
        /// the first '=' of the message, and paints COMB_RSComMode red when that name is RSCOMMode.
        /// Other senders skip straight to re-enabling the control and raising ErrorEvent with empty
        /// args.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // Example: for the message "xRSCOMMode=3", '=' is at 10 and Substring(1, 9) gives
                // "RSCOMMode". A message with no '=' returns here, so the control is not
                // re-enabled and ErrorEvent is not raised.
                int indexT = e.Message.IndexOf("=");
                if (indexT < 0) return;
                string mneDic = e.Message.Substring(1, indexT - 1);
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {

                    if ("RSCOMMode" == mneDic)
                    {
                        COMB_RSComMode.Foreground = Brushes.Red;
                    }


                }));
            }
            // Reached by every sender once the early return above is passed, so a failed write
            // still gives the user the control back.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = true;
            }));
            if (ErrorEvent != null)
                ErrorEvent(this, new FenreRelSimpleEventArgs());
        }

        /// <summary>
        /// Write step of the main group. It reacts only to a reply whose sent text contains MotorOn
        /// and no '=', the shape of the GetMotorOn query that StartDownloading issues. Other
        /// services that subscribe this handler report here too but pass the filter only with such
        /// text.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn")&& !e.MessageSend.Contains("="))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {

                }));
                // A local downloader for each reply, with its own subscriptions, so overlapping
                // writes do not share one instance.
                DataControlsDownloader m_DataControlsDownloader = new DataControlsDownloader();
                m_DataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                m_DataControlsDownloader.ErrorEvent += ErrorEventHandler;
                string ax = Axis;
                if (ax == null || ax == "") ax = "A";
                // ZEIDENTITY[3] is taken out of both the list and the map before writing, so that
                // entry is left out of the download. The removal changes the shared fields and
                // holds until StartUploadingData rebuilds them. m_CommandsList must already exist,
                // which means a read or btnOK2_Click has run first.
                String HardVision = "zeIdentity[3]".ToUpper();
                if (m_CommandsList.Contains(HardVision))
                    m_CommandsList.Remove(HardVision);
                if (m_CommandStringToControl.Keys.Contains(HardVision))
                    m_CommandStringToControl.Remove(HardVision);
                // Contains matches anywhere in the reply, so a reply such as "10" takes the first
                // branch. Both branches pass the same group and axis, and a reply with neither
                // digit starts no download.
                if (e.MessageFromController.Contains("0"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsList,
                    m_CommandStringToControl,ax);

                }
                else if (e.MessageFromController.Contains("1"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsList,
                    m_CommandStringToControl,ax);
                }
               
            }
        }
        /// <summary>
        /// Null or empty assignments are ignored and the previous value stays. Before any
        /// assignment the getter returns null, which is why callers fall back to "A".
        /// </summary>
        public string Axis
        {
            set
            {
               
                if (value == null || value == "")
                    return;
                m_Axis = value;
            }
            get
            {
                return m_Axis;
            }
        }
        ////导入数据
        public void StartUploadingData()
        {
            // Enables the control before reading. It then rebuilds the main group from scratch,
            // which also restores ZEIDENTITY[3] after a write removed it and undoes the one-entry
            // list left by btnOK2_Click.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {

                this.IsEnabled = true;

            }));

            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);

            // A new uploader on every call. Nothing here unsubscribes from the previous one.
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent +=UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            string ax = Axis;
            // Falls back to "A" when Axis was never set.
            if (ax == null || ax == "") ax = "A";
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl,ax);
        }
        public void StartUploadingDataCANID()
        {

            

            // Reads only the CAN address group. Unlike StartUploadingData, IsEnabled is left as it
            // is until UploadEndedEventHandler runs.
            InitCommandListCANID(out m_CommandsListCANID);
            InitCommandStringToControlCANID(out m_CommandStringToControlCANID);

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            string ax = Axis;
            if (ax == null || ax == "") ax = "A";

            m_DataControlsUploader.StartUploadingData(m_CommandsListCANID, m_CommandStringToControlCANID, ax);
        }
        public void StartUploadingDataComID()
        {
            

            // Reads only the COM ID group. Its map pairs COMID with TextB_COMID.
            InitCommandListCOMID(out m_CommandsListComID);
            InitCommandStringToControlCOMID(out m_CommandStringToControlComID);

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            string ax = Axis;
            if (ax == null || ax == "") ax = "A";

            m_DataControlsUploader.StartUploadingData(m_CommandsListComID, m_CommandStringToControlComID, ax);
        }
        public void StartUploadingDataSerialNumber()
        {


            // Fills the IDSave fields with the serial-number group, replacing any HardVersion
            // group a HardVersion upload put there.
            InitCommandListSerialNumber(out m_CommandsListIDSave);
            InitCommandStringToSerialNumber(out m_CommandStringToControlIDSave);

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            string ax = Axis;
            if (ax == null || ax == "") ax = "A";

            m_DataControlsUploader.StartUploadingData(m_CommandsListIDSave, m_CommandStringToControlIDSave, ax);
        }
        public void StartUploadingHV()
        {
            // Fills the IDSave fields with the one-entry HardVersion group.
            // StartUploadingDevice_Type builds and reads the same group.
            InitHV(out m_CommandsListIDSave);

            InitHVStringToControlCANID(out m_CommandStringToControlIDSave);

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            string ax = Axis;
            if (ax == null || ax == "") ax = "A";

            m_DataControlsUploader.StartUploadingData(m_CommandsListIDSave, m_CommandStringToControlIDSave, ax);
        }
        public void StartUploadingDevice_Type()
        {
            InitHV(out m_CommandsListIDSave);

            InitHVStringToControlCANID(out m_CommandStringToControlIDSave);

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += UploadEndedEventHandler;
            m_DataControlsUploader.ErrorEvent += ErrorEventHandler;
            string ax = Axis;
            if (ax == null || ax == "") ax = "A";

            m_DataControlsUploader.StartUploadingData(m_CommandsListIDSave, m_CommandStringToControlIDSave, ax);
        }
        //导出数据
        private void StartDownloadingDevice_Type()
        {
            // Forces Axis to "A" and asks for MotorOn. On the reply, ServiceEndedEventDevice_Type
            // sends the CAN address group. The service is a local, so m_MotionGeneralServices is
            // left as it is.
            Axis = "A";
            MotionGeneralServices motionGeneralServices = new MotionGeneralServices();
            motionGeneralServices.ErrorEvent += ErrorEventHandler;
            motionGeneralServices.ServiceEndedEvent += ServiceEndedEventDevice_Type;
            motionGeneralServices.GetMotorOn(Axis);
        }
        /// <summary>
        /// Uses the same MotorOn filter as ServiceEndedEvent. It needs StartUploadingDataCANID to
        /// have built the CAN group first.
        /// </summary>
        private void ServiceEndedEventDevice_Type(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {

                }));
                DataControlsDownloader m_DataControlsDownloader = new DataControlsDownloader();
                m_DataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                m_DataControlsDownloader.ErrorEvent += ErrorEventHandler;
                string ax = Axis;
                if (ax == null || ax == "") ax = "A";
                if (e.MessageFromController.Contains("0"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsListCANID,
                    m_CommandStringToControlCANID, ax);

                }
                else if (e.MessageFromController.Contains("1"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsListCANID,
                    m_CommandStringToControlCANID, ax);
                }
            }
        }

        /// <summary>
        /// Write path for the CAN address, reached from btn_CANAddr_Click only after the range
        /// check passes.
        /// </summary>
        private void StartDownloadingCANID()
        {
            Axis = "A";
            MotionGeneralServices motionGeneralServices = new MotionGeneralServices();
            motionGeneralServices.ErrorEvent += ErrorEventHandler;
            motionGeneralServices.ServiceEndedEvent += ServiceEndedEventCANID;
            motionGeneralServices.GetMotorOn(Axis);
        }
        /// <summary>
        /// Sends the CAN group read by StartUploadingDataCANID. The text box in its map holds the
        /// value that btn_CANAddr_Click has just checked.
        /// </summary>
        private void ServiceEndedEventCANID(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {

                }));
                DataControlsDownloader m_DataControlsDownloader = new DataControlsDownloader();
                m_DataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                m_DataControlsDownloader.ErrorEvent += ErrorEventHandler;
                string ax = Axis;
                if (ax == null || ax == "") ax = "A";
                if (e.MessageFromController.Contains("0"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsListCANID,
                    m_CommandStringToControlCANID, ax);

                }
                else if (e.MessageFromController.Contains("1"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsListCANID,
                    m_CommandStringToControlCANID, ax);
                }
            }
        }
        /// <summary>
        /// Uses the same MotorOn handshake as the other group writes, with a local service object.
        /// </summary>
        private void StartDownloadingSerialNumber()
        {
            Axis = "A";

            MotionGeneralServices motionGeneralServices = new MotionGeneralServices();
            motionGeneralServices.ErrorEvent += ErrorEventHandler;
            motionGeneralServices.ServiceEndedEvent += ServiceEndedSerialNumber;
            motionGeneralServices.GetMotorOn(Axis);
        }
        /// <summary>
        /// Writes whichever group is in the IDSave fields: the serial-number group after
        /// StartUploadingDataSerialNumber, or the HardVersion group after a HardVersion upload.
        /// </summary>
        private void ServiceEndedSerialNumber(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {

                }));
                DataControlsDownloader m_DataControlsDownloader = new DataControlsDownloader();
                m_DataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                m_DataControlsDownloader.ErrorEvent += ErrorEventHandler;
                string ax = Axis;
                if (ax == null || ax == "") ax = "A";
                if (e.MessageFromController.Contains("0"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsListIDSave,
                    m_CommandStringToControlIDSave, ax);

                }
                else if (e.MessageFromController.Contains("1"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsListIDSave,
                    m_CommandStringToControlIDSave, ax);
                }
            }
        }
        /// <summary>
        /// COM ID write. No range check is made on TextB_COMID before it.
        /// </summary>
        private void StartDownloadingComID()
        {
            Axis = "A";
            MotionGeneralServices motionGeneralServices = new MotionGeneralServices();
            motionGeneralServices.ErrorEvent += ErrorEventHandler;
            motionGeneralServices.ServiceEndedEvent += ServiceEndedEventComID;
            motionGeneralServices.GetMotorOn(Axis);
        }
        /// <summary>
        /// Needs StartUploadingDataComID to have built the COM ID group, because it passes those
        /// fields straight to the downloader.
        /// </summary>
        private void ServiceEndedEventComID(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn")&& !e.MessageSend.Contains("="))
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {

                }));
                DataControlsDownloader m_DataControlsDownloader = new DataControlsDownloader();
                m_DataControlsDownloader.DownloadingEndedEvent += DownloadEndedEventHandler;
                m_DataControlsDownloader.ErrorEvent += ErrorEventHandler;
                string ax = Axis;
                if (ax == null || ax == "") ax = "A";
                if (e.MessageFromController.Contains("0"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsListComID,
                    m_CommandStringToControlComID, ax);

                }
                else if (e.MessageFromController.Contains("1"))
                {
                    m_DataControlsDownloader.StartDownloading(m_CommandsListComID,
                    m_CommandStringToControlComID, ax);
                }
            }
        }
        /// <summary>
        /// Starts every main-group write. It forces Axis to "A", replaces m_MotionGeneralServices
        /// and asks for MotorOn. The write itself happens later, in ServiceEndedEvent, once the
        /// reply arrives.
        /// </summary>
        private void StartDownloading()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.GetMotorOn(Axis);
        }

        /// <summary>
        /// The four ModbusBaudSet methods differ only in which service method they call. Each
        /// stores a new service in m_MotionGeneralServices, which StartDownloading then replaces
        /// when btnOK3_Click calls it right after.
        /// </summary>
        private void ModbusBaudSet1()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.ModbusBaudSet1(Axis);
        }
        private void ModbusBaudSet2()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.ModbusBaudSet2(Axis);
        }
        private void ModbusBaudSet3()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.ModbusBaudSet3(Axis);
        }
        private void ModbusBaudSet4()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.ModbusBaudSet4(Axis);
        }
        /// <summary>
        /// Firmware_matches0 to Firmware_matches20 share this shape, each calling the service
        /// method with the same number. btnOK5_Click picks one by Device_Type.SelectedIndex.
        /// </summary>
        private void Firmware_matches0()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches0(Axis);
        }
        private void Firmware_matches1()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches1(Axis);
        }
        private void Firmware_matches2()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches2(Axis);
        }
        private void Firmware_matches3()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches3(Axis);
        }
        private void Firmware_matches4()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches4(Axis);
        }
        private void Firmware_matches5()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches5(Axis);
        }
        private void Firmware_matches6()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches6(Axis);
        }
        private void Firmware_matches7()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches7(Axis);
        }
        private void Firmware_matches8()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches8(Axis);
        }
        private void Firmware_matches9()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches9(Axis);
        }
        private void Firmware_matches10()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches10(Axis);
        }
        private void Firmware_matches11()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches11(Axis);
        }
        private void Firmware_matches12()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches12(Axis);
        }
        private void Firmware_matches13()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches13(Axis);
        }
        private void Firmware_matches14()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches14(Axis);
        }
        private void Firmware_matches15()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches15(Axis);
        }
        private void Firmware_matches16()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches16(Axis);
        }
        private void Firmware_matches17()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches17(Axis);
        }
        private void Firmware_matches18()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches18(Axis);
        }
        private void Firmware_matches19()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches19(Axis);
        }
        private void Firmware_matches20()
        {
            Axis = "A";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.Firmware_matches20(Axis);
        }

        /// <summary>
        /// Reads the main group.
        /// </summary>
        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {           
            StartUploadingData();
        }
        /// <summary>
        /// Writes the main group through the MotorOn handshake.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
           StartDownloading();
        }
        /// <summary>
        /// Toggles only the RS COM mode combo and its OK button. The rest of the control follows
        /// IsEnabled.
        /// </summary>
        public void ControlEnable(Boolean isEnable)
        {

            COMB_RSComMode.IsEnabled = isEnable;
            btnOK.IsEnabled = isEnable;
        }
        /// <summary>
        /// Text that does not parse sends nothing and shows nothing. The range is 1 to 64
        /// normally and 1 to 127 in sfMode. Above it, the text is clamped to the limit and
        /// nothing is sent. Values below 1 show the range and send nothing.
        /// </summary>
        private void btn_CANAddr_Click(object sender, RoutedEventArgs e)
        {
             int  _CanID = 0;
            if (!Int32.TryParse(TextB_CANAddr.Text, out _CanID))
                return;
            if (_CanID < 1)
            {
                MessageBox.Show(Parameter.sfMode ? "CAN ID Range is [1-127]" : "CAN ID Range is [1-64]", "Tip");
                return;
            }
            if (!Parameter.sfMode)
            {
                if (_CanID > 64)
                {
                    TextB_CANAddr.Text = "64";
                        MessageBox.Show("CAN ID Range is [1-64]", "Tip");
                        return;
                }
                // Both limits lead to the same write. Only the upper bound differs between the two
                // modes.
                StartDownloadingCANID();
            }
            else
            {
                if (_CanID > 127)
                {
                    TextB_CANAddr.Text = "127";
                        MessageBox.Show("CAN ID Range is [1-127]", "Tip");
                    return;
                }
                StartDownloadingCANID();
            }
        }
        private void btn_COMID_Click(object sender, RoutedEventArgs e)
        {
            StartDownloadingComID();
        }
        /// <summary>
        /// Marks an edited field in RoyalBlue. Tab and LeftShift are skipped, so moving focus with
        /// Tab or Shift+Tab does not mark the field.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
                return;
            Control control = sender as Control;
            if (control == null)
                return;
            control.Foreground = Brushes.RoyalBlue;
        }
        /// <summary>
        /// Same marking for combo boxes. A combo with exactly one item is left as it is, since it
        /// offers no real choice.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
                return;
            if (control is ComboBox && (control as ComboBox).Items.Count == 1)
                return;
            control.Foreground = Brushes.RoyalBlue;
        }

        /// <summary>
        /// Maps the text values "1" to "4" to COMB_ModbusBaud indexes 0 to 3, so "3" selects index
        /// 2. Any other text, including empty, leaves the selection unchanged.
        /// </summary>
        private void TextB_ModbusBaud_Changed(object sender, TextChangedEventArgs e)
        {
            if (TextB_ModbusBaud.Text == "1")
                COMB_ModbusBaud.SelectedIndex = 0;
            if (TextB_ModbusBaud.Text == "2")
                COMB_ModbusBaud.SelectedIndex = 1;
            if (TextB_ModbusBaud.Text == "3")
                COMB_ModbusBaud.SelectedIndex = 2;
            if (TextB_ModbusBaud.Text == "4")
                COMB_ModbusBaud.SelectedIndex = 3;
        }

        private void COMB_ModbusBaud_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Parameter.ProductNumber is updated before the branch, so ButtonShield sees the same
        /// text.
        /// </summary>
        private void TextB_Changed(object sender, TextChangedEventArgs e)
        {
            Parameter.ProductNumber = TextB_Test.Text;
            // "70" selects index 1 and sets Parameter.IsModule to 1. Any other text, including the
            // empty text left by a clear, selects index 0 and sets it to 0.
            if (TextB_Test.Text == "70")
            {
                COMB_PRODUCTYYPE.SelectedIndex =1;
                Parameter.IsModule = 1;
            }
            else
            {
                COMB_PRODUCTYYPE.SelectedIndex = 0;
                Parameter.IsModule = 0;
            }
        }
        private void ComboBox_ProductType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// Sets TextB_Test from the combo: index 0 gives "0", index 1 gives "70", and -1 leaves the
        /// text as it is. It then writes a one-entry PoductType group directly, with no MotorOn
        /// query.
        /// </summary>
        private void btnOK2_Click(object sender, RoutedEventArgs e)
        {
            if (COMB_PRODUCTYYPE.SelectedIndex == 0)
            {
                TextB_Test.Text = "0";
            }
            else if (COMB_PRODUCTYYPE.SelectedIndex == 1)
            {
                TextB_Test.Text = "70";
            }
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {

                this.IsEnabled = true;

            }));
            // This group replaces m_CommandsList and m_CommandStringToControl, so a later
            // StartDownloading writes only PoductType until StartUploadingData runs again.
            InitCommandList_DType(out m_CommandsList);
            InitCommandStringToControl_DType(out m_CommandStringToControl);

            m_DataControlsDownloaders = new DataControlsDownloader();
            // Inside its class an event reads as its current delegate. This line therefore adds
            // whatever handlers are subscribed to DownloadEndedEvent at this moment, not
            // DownloadEndedEventHandler, and adds nothing if there are none. IsEnabled is not set
            // by this path when the write ends.
            m_DataControlsDownloaders.DownloadingEndedEvent += DownloadEndedEvent;
            m_DataControlsDownloaders.ErrorEvent += ErrorEventHandler;
            string ax = Axis;
            if (Axis == null || Axis == "") ax = "A";
            m_DataControlsDownloaders.StartDownloading(m_CommandsList, m_CommandStringToControl,ax);
        }
        private void InitCommandList_DType(out List<String> commandsList)
        {
            commandsList = new List<string>();
            CommandsListVision("PoductType", commandsList);
        }
        private void InitCommandStringToControl_DType(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            CommandsDictVision("PoductType", TextB_Test, commandStringToControl);
        }

        private void btn_VID_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Indexes 0 to 3 send the matching baud setting and then start a main-group write. Index
        /// -1 sends nothing.
        /// </summary>
        private void btnOK3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (COMB_ModbusBaud.SelectedIndex == 0)
                {
                    ModbusBaudSet1();
                    StartDownloading();
                }
                if (COMB_ModbusBaud.SelectedIndex == 1)
                {
                    ModbusBaudSet2();
                    StartDownloading();
                }
                if (COMB_ModbusBaud.SelectedIndex == 2)
                {
                    ModbusBaudSet3();
                    StartDownloading();
                }
                if (COMB_ModbusBaud.SelectedIndex == 3)
                {
                    ModbusBaudSet4();
                    StartDownloading();
                }
            }
            catch (Exception ex)
            {
                // ToString shows the full exception, stack trace included.
                MessageBox.Show(ex.ToString() +"");
            }

        }
        /// <summary>
        /// Sends TextB_ModbusDisTime as typed, without the 0 to 4000 check that
        /// btn_ModbusDisTime_Click makes, then starts a main-group write.
        /// </summary>
        private void btnOK4_Click(object sender, RoutedEventArgs e)
        {
            Axis = "A";
            string ModbusDisTimeSet = TextB_ModbusDisTime.Text;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.ModbusDisTimeSet(Axis, ModbusDisTimeSet);
            StartDownloading();
        }
        /// <summary>
        /// This handler and the three after it copy their box to a Parameter static on every text
        /// change, whether the text was typed or set in code.
        /// </summary>
        private void TB_CANAddrChanged(object sender, TextChangedEventArgs e)
        {
            Parameter.canId = TextB_CANAddr.Text;
        }

        private void TB_SoftWareVersionChanged(object sender, TextChangedEventArgs e)
        {
            Parameter.softwareVersion = TextB_SoftWareVision.Text;
        }

        private void TB_SerialNumberChanged(object sender, TextChangedEventArgs e)
        {
            Parameter.serialNumber = TextB_SerialNumber.Text;
        }

        private void TB_ModbusDisTimeChanged(object sender, TextChangedEventArgs e)
        {
            Parameter.ModbusDisTime = TextB_ModbusDisTime.Text;
        }

        private void btn_SerialNumber_Click(object sender, RoutedEventArgs e)
        {
           
           StartDownloadingSerialNumber();
        }
        /// <summary>
        /// Disables the serial-number box only when the product number is "70" and Parameter.Shield
        /// is true. It never re-enables the box.
        /// </summary>
        private void ButtonShield()
        {
            if (Parameter.ProductNumber == "70" && Parameter.Shield == true)
            {
                TextB_SerialNumber.IsEnabled = false;
            }
        }
        /// <summary>
        /// Joins the four part boxes with no separator, so "A1", "B2", "C3" and "D4" give
        /// "A1B2C3D4". The value is rebuilt from all four on each change, so the order of edits
        /// does not matter.
        /// </summary>
        private void TB4_SerialNumberChanged(object sender, TextChangedEventArgs e)
        {
            Parameter.modVersion = TextC1_SerialNumber.Text
                + TextC2_SerialNumber.Text
                + TextC3_SerialNumber.Text
                + TextC4_SerialNumber.Text;
        }
        /// <summary>
        /// Calls SpcialSet on axis "A" directly, leaving Axis as it was, then starts a main-group
        /// write, which sets Axis to "A".
        /// </summary>
        private void btn_Set2_Click_1(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_MotionGeneralServices.SpcialSet("A");
            StartDownloading();

        }

    
        /// <summary>
        /// Stores a number derived from the selected index in Parameter.sepcialNum, as text.
        /// Indexes 0 and 1 give "1" and "2", and any other index adds 3. So index 2 gives "5",
        /// index 3 gives "6", and -1, as Disconnect sets, gives "2".
        /// </summary>
        private void COMB_HV_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            int a;
            if (COMB_HV.SelectedIndex == 0 || COMB_HV.SelectedIndex == 1)
            {
                a = COMB_HV.SelectedIndex;
                a = Convert.ToInt32(a.ToString()) + 1;
                Parameter.sepcialNum = a.ToString();
            }
            else
            {
                a = COMB_HV.SelectedIndex;
                a = Convert.ToInt32(a.ToString()) + 3;
                Parameter.sepcialNum = a.ToString();
            }
            try
            {
                // Odd values call PlanA.instance.TorqueChange: index 0 (1) and index 2 (5) call
                // it, index 1 (2) does not. Any exception from the parse or the call is swallowed.
                if (Convert.ToInt32(Parameter.sepcialNum) % 2 == 1)
                {
                    PlanA.instance.TorqueChange();
                }
            }
            catch
            {
            }
        }
      /// <summary>
      /// Fills the product combo, then adjusts the layout by Parameter.Versions. "I" enables three
      /// fields, "P" trims COMB_RSComMode and hides most rows, and other values change nothing
      /// beyond the combo fill.
      /// </summary>
      public void connect()
        {
            ComboBoxIni();
            #region 激活功能
            if (Parameter.Versions == "I")
            {
                COMB_PRODUCTYYPE.IsEnabled = true;
                Text_Hardversion.IsEnabled = true;
                Device_Type.IsEnabled = true;
            }
           else if(Parameter.Versions == "P")
            {
                // Removes indexes 6 down to 2, so each removal leaves the lower indexes in place.
                // COMB_RSComMode needs at least seven items for this, and afterwards only items 0
                // and 1 remain. A second call in "P" mode therefore makes RemoveAt(6) throw
                // ArgumentOutOfRangeException.
                COMB_RSComMode.Items.RemoveAt(6);
                COMB_RSComMode.Items.RemoveAt(5);
                COMB_RSComMode.Items.RemoveAt(4);
                COMB_RSComMode.Items.RemoveAt(3);
                COMB_RSComMode.Items.RemoveAt(2);
                lbspid.Visibility = Visibility.Collapsed  ;
                TextB_COMID.Visibility = Visibility.Collapsed  ;
                btn_COMID.Visibility = Visibility.Collapsed  ;
                lbProtocol.Visibility = Visibility.Collapsed  ;
                COMB_RSComMode.Visibility = Visibility.Collapsed  ;
                btnOK.Visibility = Visibility.Collapsed  ;
                lbv2.Visibility = Visibility.Collapsed  ;
                Text_Hardversion.Visibility = Visibility.Collapsed  ;
                btn_Set2.Visibility = Visibility.Collapsed  ;
                lbv.Visibility = Visibility.Collapsed  ;
                TextB_HardVision.Visibility =Visibility.Collapsed  ;
                btn_VID.Visibility =Visibility.Collapsed  ;
                lb_ProductType.Visibility =Visibility.Collapsed  ;
                COMB_PRODUCTYYPE.Visibility =Visibility.Collapsed  ;
                btnOK2.Visibility =Visibility.Collapsed  ;
                lbBaudRate.Visibility =Visibility.Collapsed  ;
                COMB_ModbusBaud.Visibility =Visibility.Collapsed  ;
                btnOK3.Visibility =Visibility.Collapsed  ;
                fwide.Visibility = Visibility.Collapsed;
                Device_Type.Visibility = Visibility.Collapsed;
                btnOK5.Visibility = Visibility.Collapsed;
                lbModbusDisTime.Visibility =Visibility.Collapsed  ;
                TextB_ModbusDisTime.Visibility =Visibility.Collapsed  ;
                btn_ModbusDisTime.Visibility =Visibility.Collapsed  ;
                // Fixes the height at 50 device-independent units once the rows above are
                // collapsed.
                this.Height = 50;
            }
            #endregion
        }
        /// <summary>
        /// Replaces the product combo's items with a new two-entry list. Only the first label
        /// depends on Parameter.comboboxStyle, and in both lists index 1 is the entry that
        /// TextB_Changed and btnOK2_Click tie to "70".
        /// </summary>
        private void ComboBoxIni()
        {
            if (Parameter.comboboxStyle == false)
            {
                List<string> Version = new List<string>();
                Version.Clear();
                Version.Add("0-普通驱动器");
                Version.Add("eRob");
                COMB_PRODUCTYYPE.ItemsSource = Version;
            }
            else
            {
                List<string> Version = new List<string>();
                Version.Clear();
                Version.Add("eDriver");
                Version.Add("eRob");
                COMB_PRODUCTYYPE.ItemsSource = Version;
            }
        }
        /// <summary>
        /// Works as the inverse of COMB_HV_SelectionChanged_1. "1" and "2" select indexes 0 and 1,
        /// and any other number selects its value minus 3, so "5" selects 2 and "6" selects 3.
        /// Empty text changes nothing.
        /// </summary>
        private void Text_Hardversion_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (!String.IsNullOrEmpty(Text_Hardversion.Text))
            {
                if (Text_Hardversion.Text.Equals("1") || Text_Hardversion.Text.Equals("2"))
                {
                    COMB_HV.SelectedIndex = Convert.ToInt32(Text_Hardversion.Text) - 1;
                }
                else
                {
                    // Text that is not an integer makes Convert.ToInt32 throw here, before
                    // Parameter.Hardware_Parameters is set.
                    COMB_HV.SelectedIndex = Convert.ToInt32(Text_Hardversion.Text) - 3;
                }
                Parameter.Hardware_Parameters = Text_Hardversion.Text;
            }
        }
        /// <summary>
        /// Acts only when Parameter.Versions is "I". Device_Type index N, from 0 to 20, sends
        /// Firmware_matchesN and then starts a main-group write; -1 or a higher index sends
        /// nothing. FWIDE_TextChanged selects these same indexes from the read value.
        /// </summary>
        private void btnOK5_Click(object sender, RoutedEventArgs e)
        {
            if (Parameter.Versions == "I")
            {
                if (Device_Type.SelectedIndex == 0)
                {
                    Firmware_matches0();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 1)
                {
                    Firmware_matches1();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 2)
                {
                    Firmware_matches2();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 3)
                {
                    Firmware_matches3();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 4)
                {
                    Firmware_matches4();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 5)
                {
                    Firmware_matches5();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 6)
                {
                    Firmware_matches6();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 7)
                {
                    Firmware_matches7();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 8)
                {
                    Firmware_matches8();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 9)
                {
                    Firmware_matches9();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 10)
                {
                    Firmware_matches10();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 11)
                {
                    Firmware_matches11();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 12)
                {
                    Firmware_matches12();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 13)
                {
                    Firmware_matches13();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 14)
                {
                    Firmware_matches14();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 15)
                {
                    Firmware_matches15();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 16)
                {
                    Firmware_matches16();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 17)
                {
                    Firmware_matches17();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 18)
                {
                    Firmware_matches18();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 19)
                {
                    Firmware_matches19();
                    StartDownloading();
                }
                else if (Device_Type.SelectedIndex == 20)
                {
                    Firmware_matches20();
                    StartDownloading();
                }
            }
        }

        private void Device_Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Lets other code set the device-type selection. The index is passed on unchecked.
        /// </summary>
        public void Setindex(int index)
        {
            Device_Type.SelectedIndex = index;
        }

        /// <summary>
        /// Maps exact code texts to Device_Type indexes 1 to 20, so "273" selects 1 and "1314"
        /// selects 20. Any other text, including empty, selects 0. The selected item's text is
        /// copied to txt_Device_Type, which UserControl_Loaded_1 shows in place of the combo
        /// outside version "I".
        /// </summary>
        private void FWIDE_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (FWIDE.Text == "273") {
                Device_Type.SelectedIndex = 1;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "274") {
                Device_Type.SelectedIndex = 2;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "289") {
                Device_Type.SelectedIndex = 3;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "290")
            {
                Device_Type.SelectedIndex = 4;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "529") {
                Device_Type.SelectedIndex = 5;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "530")
            {
                Device_Type.SelectedIndex = 6;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "545")
            {
                Device_Type.SelectedIndex = 7;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "546")
            {
                Device_Type.SelectedIndex = 8;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "785")
            {
                Device_Type.SelectedIndex = 9;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "786")
            {
                Device_Type.SelectedIndex = 10;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "801")
            {
                Device_Type.SelectedIndex = 11;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "802")
            {
                Device_Type.SelectedIndex = 12;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "1041")
            {
                Device_Type.SelectedIndex = 13;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "1042")
            {
                Device_Type.SelectedIndex = 14;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "1057")
            {
                Device_Type.SelectedIndex = 15;
                txt_Device_Type.Text= Device_Type.Text;
            }
            else if (FWIDE.Text == "1058")
            {
                Device_Type.SelectedIndex = 16;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "1297")
            {
                Device_Type.SelectedIndex = 17;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "1298")
            {
                Device_Type.SelectedIndex = 18;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else if (FWIDE.Text == "1313")
            {
                Device_Type.SelectedIndex = 19;
                txt_Device_Type.Text= Device_Type.Text;
            }
            else if (FWIDE.Text == "1314")
            {
                Device_Type.SelectedIndex = 20;
                txt_Device_Type.Text = Device_Type.Text;
            }
            else
            {
                Device_Type.SelectedIndex = 0;
                txt_Device_Type.Text = Device_Type.Text;
            }
            // Skips null, empty and a single space. Other non-numeric text makes int.Parse throw,
            // and that is not caught here.
            if (FWIDE.Text != null &&  FWIDE.Text!=""&& FWIDE.Text!=" ")
            {
                // Formats the number as lowercase hexadecimal with at least three digits: 529
                // gives "211", 1314 gives "522", and 5 gives "005".
                Parameter.fwide= int.Parse(FWIDE.Text).ToString("x3");
                // The ApiPost calls run only when Parameter.ApiPageIsOpen is 1. An exception from
                // them is shown, and the method goes on to the conversion below.
                if (Parameter.ApiPageIsOpen==1)
                {
                    try
                    {
                        ApiPost.instance.PCBATest("Item2", Parameter.fwide);
                        ApiPost.instance.FirstTest("Item3", Parameter.fwide);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    
                }
                try
                {
                    // Convert.ToInt32 reads the hex text as a decimal number, so "211" becomes
                    // 211. Hex text with a letter, such as "00a" from 10, throws FormatException,
                    // which the catch shows in a message box.
                    Parameter.pcba_2 = Convert.ToInt32(Parameter.fwide);
                    Parameter.First_3 = Convert.ToInt32(Parameter.fwide);
                }
                catch (Exception a)
                {
                    MessageBox.Show(a.Message);
                }

            }
        }

        /// <summary>
        /// Copies the box to Parameter.HardVision, using "" for an empty box. It then rebuilds
        /// TextB_HardVision_1 as the hard version, "_" and the custom array 6 text.
        /// </summary>
        private void TextB_HardVision_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TextB_HardVision.Text != null && TextB_HardVision.Text != "")
            {
                
                Parameter.HardVision = TextB_HardVision.Text;
            }
            else
            {
                Parameter.HardVision = "";
            }
            // The combined text refreshes only when this box changes, not when TextB_CustomArray6
            // changes.
            TextB_HardVision_1.Text = TextB_HardVision.Text + "_" + TextB_CustomArray6.Text;
        }

        /// <summary>
        /// Validates the distance time before sending it. Values above 4000 open the popup and send
        /// nothing. Values from 0 to 4000 close it, send the value through ModbusDisTimeSet and
        /// start a main-group write. For example, "4001" opens the popup while "250" is sent.
        /// </summary>
        private void btn_ModbusDisTime_Click(object sender, RoutedEventArgs e)
        {
            Regex reg = new Regex(@"^\d+$");
            // Accepts only digit strings shorter than 10 characters. That keeps the value at
            // 999999999 at most, within Int32, so the conversions below cannot overflow. Empty
            // text fails the pattern and opens the popup through the else branch.
            if (reg.IsMatch(TextB_ModbusDisTime.Text) && TextB_ModbusDisTime.Text.Length< 10)
            {
                if (Convert.ToInt32(TextB_ModbusDisTime.Text) < 0 || Convert.ToInt32(TextB_ModbusDisTime.Text) > 4000)
                {
                    pop_ModbusDisTime.IsOpen = true;
                    return;
                }
                else if (Convert.ToDouble(TextB_ModbusDisTime.Text) >= 0 && Convert.ToDouble(TextB_ModbusDisTime.Text) <= 4000)
                {
                    pop_ModbusDisTime.IsOpen = false;
                    Axis = "A";
                    string ModbusDisTimeSet = TextB_ModbusDisTime.Text;
                    m_MotionGeneralServices = new MotionGeneralServices();
                    m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
                    m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
                    m_MotionGeneralServices.ModbusDisTimeSet(Axis, ModbusDisTimeSet);
                    StartDownloading();
                }
            }else
                pop_ModbusDisTime.IsOpen = true;//处理客户的输入错误
                
        }

        /// <summary>
        /// Blocks any typed text containing a character outside ASCII 0 to 9 by marking the event
        /// handled, so that text never reaches the box.
        /// </summary>
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        private void TextB_COMID_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Version "I" shows the Device_Type combo and its OK button and hides the text copy. Any
        /// other version shows only txt_Device_Type, which FWIDE_TextChanged keeps filled.
        /// </summary>
        private void UserControl_Loaded_1(object sender, RoutedEventArgs e)
        {
            if (Parameter.Versions == "I")
            {
                txt_Device_Type.Visibility = Visibility.Collapsed;
                Device_Type.Visibility = Visibility.Visible;
                btnOK5.Visibility = Visibility.Visible;
            }
            else
            {
                txt_Device_Type.Visibility = Visibility.Visible;
                Device_Type.Visibility = Visibility.Collapsed;
                btnOK5.Visibility = Visibility.Collapsed;
            }
        }
    }
}
