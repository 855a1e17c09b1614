using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using LanleRia;
using PriveVel;
using BelviVo;
using System.Windows.Threading;
using System.Timers;
using System.Threading;
using OscilloscopeLibrary;

namespace CyleZo
{
    ///<summary xml:lang = "zh-CN">
    ///使用FenreRelCommunication来实现FenreRel伺服器的通信
    ///</summary>
    public class MotionGeneralServices
    {
        #region 变量
        /// <summary>
        /// 通信ID
        /// </summary>
        private ulong m_CommunicatorId;
        private static int parameterCount;
        private List<string> XMLItem = new List<string>();
        private List<string> XMLKey = new List<string>();
        #endregion

        #region 事件
        /// <summary>
        /// 错误事件
        /// </summary>
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// 服务结束事件
        /// </summary>
        public event LanleRia.CommunicatorEvent ServiceEndedEvent;
        /// <summary>
        /// 错误处理前事件
        /// </summary>
        public event SimpleEvent BeforeErrorHandlingEvent;
        /// <summary>
        /// 错误处理后事件
        /// </summary>
        public event SimpleEvent AfterErrorHandlingEvent;
        #endregion

        #region 构造函数和析构函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MotionGeneralServices()
        {
            // Registers RegisterCommunicatorEvent as this instance's callback on the singleton
            // communicator and stores the id returned through the out parameter in
            // m_CommunicatorId. Every SendMessageToServo call in this class passes that id, so
            // each MotionGeneralServices instance sends under its own registration.
            LanleRia.FenreRelCommunication.Instance.Register(RegisterCommunicatorEvent, out m_CommunicatorId);
        }
        #endregion

        #region 通信
        /// <summary>
        /// 消息处理机制
        /// </summary>
        /// <param name="e"></param>
        private void MessageReceived(CommunicatorEventArgs e)
        {
            // Messages are classified with a case-sensitive substring test on the whole text. Any
            // message with "ERR" anywhere in it takes the error branch, for example "ERR 12", and
            // so does "TERR" inside a longer token. Everything else counts as a normal message.
            if (e.MessageFromController.Contains("ERR"))
            {
                // The error path raises its events in a fixed order: BeforeErrorHandlingEvent,
                // then the BelviVo handling call, then AfterErrorHandlingEvent, and last
                // ErrorEvent. Subscribers to the before/after pair can therefore bracket whatever
                // the handler does. Each event is raised only when it has at least one subscriber.
                if (BeforeErrorHandlingEvent != null)
                    BeforeErrorHandlingEvent(this, new FenreRelSimpleEventArgs());

                // A new BelviVo.Services object is created for every error message and receives
                // the full event args, with null as its second argument.
                new BelviVo.Services().HandlerErrorFromController(e,null);

                if (AfterErrorHandlingEvent != null)
                    AfterErrorHandlingEvent(this, new FenreRelSimpleEventArgs());

                // ErrorEvent is the only one of the three error events that receives the
                // controller text. The before/after events get FenreRelSimpleEventArgs built with
                // no arguments.
                if (ErrorEvent != null)
                    ErrorEvent(this, new FenreRelSimpleEventArgs(e.MessageFromController));
            }
                
            else
            {
                // Every message without "ERR" is forwarded unchanged, with this instance as
                // sender. This is the only route by which a non-error message reaches subscribers,
                // including the answers the query methods below can lead to.
                if (ServiceEndedEvent != null)
                    ServiceEndedEvent(this,e);

            }
                
        }

        /// <summary>
        /// 通信事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegisterCommunicatorEvent(object sender,CommunicatorEventArgs e)
        {
            // Only MessageReceived notifications are acted on. Any other EventType the
            // communicator reports falls through the switch and is dropped.
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    MessageReceived(e);
                    break;
            }
        }

        #endregion

        #region 函数

        #region 基本参数设定

        /// <summary>
        /// Stop
        /// </summary>
        /// <param name="axis"></param>
        public void Stop(string axis)
        {
            // Stop only checks that a current connection exists and does not keep the handler. It
            // passes null as the handler argument to SendMessageToServo, as ReleaseBreak does.
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
                return;
            string strCommand = "Stop";
            // The availability lookup uses the upper-cased literal, while the text sent keeps its
            // mixed-case spelling. If "STOP" is not in AllMessagesMnemonic, nothing is sent. With
            // axis "A", the line sent is "AStop\r".
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Stop\r", null);
        }

        /// <summary>
        /// StopRepetitive
        /// </summary>
        /// <param name="axis"></param>
        public void StopRepetitive(string axis)
        {
            // No null check follows this lookup. The handler is passed to SendMessageToServo as it
            // was returned, even when no connection is current, and the only condition for sending
            // is that STOPREP is listed.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
          
            string strCommand = "StopRep";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "StopRep\r", fenreRelCommHandler);
        }

        /// <summary>
        /// OperationMode
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="ModeType"></param>
        public void SetOperationMode(string axis, int ModeType)
        {
            // This is the shared pattern: return when there is no current handler, then send only
            // if OPERATIONMODE is listed. For example, axis "A" and ModeType 2 produce
            // "AOperationMode=2\r". The int is appended with its default decimal string, and
            // nothing checks its range.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "OperationMode";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "OperationMode=" + ModeType + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// StopECAM
        /// </summary>
        /// <param name="axis"></param>
        public void StopECAM(string axis)
        {
            // Bare command with no value. With axis "B", the line sent is "BStopECAM\r", gated on
            // STOPECAM.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "StopECAM";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "StopECAM\r", fenreRelCommHandler);
        }

        /// <summary>
        /// VelFFWFilt
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="num"></param>
        public void Velffwfilt(string axis, int num)
        {
            // The literal "VelffwFilt" becomes the lookup key "VELFFWFILT". For example, num 5 on
            // axis "A" sends "AVelffwFilt=5\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "VelffwFilt";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "VelffwFilt=" + num + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// RecTrigSrc 
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="num"></param>
        public void Rectrigsrc(string axis, int num)
        {
            // Writes RecTrigSrc with the caller's int under the RECTRIGSRC gate. Any value,
            // including zero or a negative one, is sent as given.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "RecTrigSrc";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "RecTrigSrc=" + num + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// RecTrigPos 
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="num"></param>
        public void Rectrigpos(string axis, int num)
        {
            // A negative num keeps its minus sign in the text. For example, -100 on axis "A" gives
            // "ARecTrigPos=-100\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "RecTrigPos";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "RecTrigPos=" + num + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// SetZero 
        /// </summary>
        /// <param name="axis"></param>
        public void SetZero(string axis)
        {
            // Takes no value from the caller, and the text always carries "=1", for example
            // "ASetZero=1\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "SetZero";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "SetZero=1\r", fenreRelCommHandler);
        }

        /// <summary>
        /// ErrFunOn[4] 
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="num"></param>
        public void ErrFunOn4(string axis, int num)
        {
            // The gate checks the base name ERRFUNON, not the indexed form, while the text
            // addresses element 4. For example, num 0 sends "AErrFunOn[4]=0\r". ErrFunOn14 and
            // ErrFunOn20 differ only in the index they write.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ErrFunOn";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ErrFunOn[4]=" + num + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// ErrFunOn[14] 
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="num"></param>
        public void ErrFunOn14(string axis, int num)
        {
            // Same ERRFUNON gate as ErrFunOn4. Only element 14 is written, for example num 1 gives
            // "AErrFunOn[14]=1\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ErrFunOn";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ErrFunOn[14]=" + num + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Change_DebugData[18]
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="Data"></param>
        public void Change_DebugData(string axis, string Data)
        {
            // Data is a string pasted in unchanged, so any sign, decimals or spacing the caller
            // supplies reaches the controller as is. The gate key DEBUGDATA is also what SetDebug8
            // gets from its literal "Debugdata", because both spellings upper-case to the same
            // key.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "DebugData";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "DebugData[18]=" + Data + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// MotorOn 
        /// </summary>
        /// <param name="axis"></param>
        public void MotorOn(string axis)
        {
            // Writes MotorOn=1. MotorOff writes 0 to the same register under the same MOTORON
            // gate, GetMotorOn sends the bare name, and IssuedMotorOn takes any int.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MotorOn";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MotorOn=1\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Read Parameter 
        /// </summary>
        /// <param name="axis"></param>
        public void RDParameter(string axis)
        {
            // The parameter name is not passed in. It is read from the shared
            // LanleRia.Parameter.pNameTest, so that value must be set before calling. The text
            // sent is axis + pNameTest, a bare query such as "AMaxVel\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            // A null pNameTest is turned into an empty string only for the upper-cased lookup, so
            // ToUpper cannot throw. The message below appends pNameTest itself in its original
            // case.
            string strCommand = LanleRia.Parameter.pNameTest ?? "";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + LanleRia.Parameter.pNameTest + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Write Parameter 
        /// </summary>
        /// <param name="axis"></param>
        public void WRParameter(string axis)
        {
            // Writes pNameTest=pValueTest, both taken from shared LanleRia.Parameter state rather
            // than from arguments. For example, name "MaxVel" and value 500 on axis "A" give
            // "AMaxVel=500\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            // Same null handling as RDParameter: only the lookup key is coalesced, and the sent
            // text uses the raw name and value.
            string strCommand = LanleRia.Parameter.pNameTest??"";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + LanleRia.Parameter.pNameTest + "=" + LanleRia.Parameter.pValueTest +"\r", fenreRelCommHandler);
        }

        /// <summary>
        /// MotorOff
        /// </summary>
        /// <param name="axis"></param>
        public void MotorOff(string axis)
        {
            // The gate is MOTORON because turning the motor off writes 0 to that same register.
            // writeCommand and writeAdjust call this with axis "A" before sending their batches.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MotorOn";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MotorOn=0\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Abort
        /// </summary>
        /// <param name="axis"></param>
        public void Abort(string axis)
        {
            // Bare command, for example "AAbort\r", under the ABORT gate.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Abort";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Abort\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 获取相对位置目标命令
        /// </summary>
        /// <param name="axis"></param>
        public void GetRelativeTarget(string axis)
        {
            // Query form: the bare name is sent with no "=", for example "ARelTrgt\r". Nothing is
            // returned here, so any answer can reach callers only through the registered callback
            // and ServiceEndedEvent. SetRelTrgt writes the same register.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "RelTrgt";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "RelTrgt\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 获取绝对位置目标命令
        /// </summary>
        /// <param name="axis"></param>
        public void GetAbsolutTarget(string axis)
        {
            // Query counterpart of SetAbsTrgt, sending "AbsTrgt" with no value under the ABSTRGT
            // gate.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "AbsTrgt";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "AbsTrgt\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 获取伺服使能命令
        /// </summary>
        /// <param name="axis"></param>
        public void GetMotorOn(string axis)
        {
            // Query counterpart of MotorOn and MotorOff: the same MOTORON gate, but "MotorOn\r"
            // with no value.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MotorOn";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MotorOn\r", fenreRelCommHandler);
        }
        #endregion

        #region 运行控制
        /// <summary>
        /// 获取最大加速度命令
        /// </summary>
        /// <param name="axis"></param>
        public void GetMaxAcc(string axis)
        {
            // Sends the bare MaxAcc query. No setter for MaxAcc is defined in this class.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MaxAcc";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MaxAcc\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 获取最大速度命令
        /// </summary>
        /// <param name="axis"></param>
        public void GetMaxVel(string axis)
        {
            // Query for MaxVel. SetMaxVel writes the same register under the same MAXVEL gate.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MaxVel";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MaxVel\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置最大速度
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void SetMaxVel(string axis, int number)
        {
            // Writes MaxVel with the caller's int. For example, axis "A" and number 1000 produce
            // "AMaxVel=1000\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MaxVel";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MaxVel="+number+"\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 获取存表仪选择命令
        /// </summary>
        /// <param name="axis"></param>
        public void GetECAMTableNum(string axis)
        {
            // Bare ECAMTableNum query, paired with SetECAMTableNum below.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ECAMTableNum";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ECAMTableNum\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置存表仪选择命令ECAMTableNum
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void SetECAMTableNum(string axis, int number)
        {
            // Writes ECAMTableNum. For example, number 3 on axis "A" sends "AECAMTableNum=3\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ECAMTableNum";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ECAMTableNum="+number+"\r", fenreRelCommHandler);
        }

        /// <summary>
        /// InjectPoint
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="point"></param>
        public void SetInjectPoint(string axis, int point)
        {
            // Writes InjectPoint with any int. IssuedInjectPoint sends identical text, and
            // InjectPoint0 and InjectPoint1 send the fixed values 0 and 1 under the same
            // INJECTPOINT gate.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "InjectPoint";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "InjectPoint=" + point + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// InjectType
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="type"></param>
        public void SetInjectType(string axis, int type)
        {
            // Writes InjectType with any int, the same text IssuedInjectTypet produces.
            // InjectType(axis) always sends 3.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "InjectType";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "InjectType=" + type + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置相对位置目标
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void SetRelTrgt(string axis, int number)
        {
            // Relative-target write. For example, number -200 on axis "A" sends "ARelTrgt=-200\r",
            // and the sign is kept.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "RelTrgt";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "RelTrgt=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置绝对位置目标
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void SetAbsTrgt(string axis, int number)
        {
            // Absolute-target write under the ABSTRGT gate, the setter paired with
            // GetAbsolutTarget.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "AbsTrgt";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "AbsTrgt=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 获取机台状态
        /// </summary>
        /// <param name="axis"></param>
        public void GetMotionStat(string axis)
        {
            // Bare MotionStat query, sent only when MOTIONSTAT is listed.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MotionStat";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MotionStat\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 获取机台原因
        /// </summary>
        /// <param name="axis"></param>
        public void GetMotionReason(string axis)
        {
            // Bare MotionReason query, sent only when MOTIONREASON is listed.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MotionReason";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MotionReason\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 获取机台模式
        /// </summary>
        /// <param name="axis"></param>
        public void GetMotionMode(string axis)
        {
            // Query counterpart of SetMotionMode.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MotionMode";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MotionMode\r", fenreRelCommHandler);
        }

        /// <summary>
        ///  设置机台模式
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="mode"></param>
        public void SetMotionMode(string axis,int mode)
        {
            // Writes MotionMode. For example, mode 1 on axis "A" gives "AMotionMode=1\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MotionMode";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MotionMode=" + mode + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 访问PDFact
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="mode"></param>
        public void SetPDFact(string axis, int mode)
        {
            // Writes PDFact with the caller's int. SetPDFactDen writes its partner register the
            // same way.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "PDFact";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "PDFact=" + mode + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 访问debugdata8
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="mode"></param>
        public void SetDebug8(string axis, int mode)
        {
            // The literal "Debugdata" upper-cases to DEBUGDATA, the same key Change_DebugData
            // checks. This method writes element 8 with an int, for example "ADebugdata[8]=4\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Debugdata";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Debugdata[8]=" + mode + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 访问PDFactDen
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="mode"></param>
        public void SetPDFactDen(string axis, int mode)
        {
            // Writes PDFactDen under the PDFACTDEN gate. Nothing here relates its value to PDFact
            // or checks it for zero.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "PDFactDen";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "PDFactDen=" + mode + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置控制模式
        /// </summary>
        /// <param name="axis"></param>
        public void SetRunMode(string axis,int mode)
        {
            // The literal is already upper case, so ToUpper leaves "CONTROLBIT" unchanged. The
            // mode int is written as given, for example "ACONTROLBIT=2\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "CONTROLBIT";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "CONTROLBIT=" + mode + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Begin
        /// </summary>
        /// <param name="axis"></param>
        public void Begin(string axis)
        {
            // Begin has no null check on the handler. The returned handler is passed on even when
            // no connection is current.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            string strCommand = "Begin";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                // Blocks the calling thread for 1000 ms before sending, and only when BEGIN is
                // listed. A caller on the UI thread is therefore frozen for that second.
                System.Threading.Thread.Sleep(1000);
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Begin\r", fenreRelCommHandler);
            } 
        }
        /// <summary>
        /// 获取位置到达状态
        /// </summary>
        /// <param name="axis"></param>
        public void GetInTargetStat(string axis)
        {
            // Bare InTargetStat query under the INTARGETSTAT gate.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "InTargetStat";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "InTargetStat\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 获取电机当前位置
        /// </summary>
        /// <param name="axis"></param>
        public void GetMotionSamples_2(string axis)
        {
            // Queries element 2 of MotionSamples, for example "AMotionSamples[2]\r". The gate
            // checks only the base name MOTIONSAMPLES.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MotionSamples";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis +"MotionSamples[2]\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 获取报错位置
        /// </summary>
        /// <param name="axis"></param>
        public void GetConFlt(string axis)
        {
            // Bare ConFlt query under the CONFLT gate.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ConFlt";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis +"ConFlt\r", fenreRelCommHandler);
        }

        /// <summary>
        /// ARecStop
        /// </summary>
        public void RecStop()
        {
            // RecStop takes no axis argument. The text "ARecStop\r" is sent exactly as written,
            // and the lookup key is its upper-cased form "ARECSTOP".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ARecStop";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecStop\r", fenreRelCommHandler);
        }
        #endregion

        #region 输出控制
        /// <summary>
        /// Save 
        /// </summary>
        /// <param name="axis"></param>
        public void Save(string axis)
        {
            // Sends the bare Save command. writeCommand and writeAdjust call this with axis "A"
            // after their batch of writes.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Save";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Save\r", fenreRelCommHandler);
        }

        /// <summary>
        /// BackSave 
        /// </summary>
        /// <param name="axis"></param>
        public void BackSave(string axis)
        {
            // Bare BackSave command under the BACKSAVE gate.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "BackSave";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "BackSave\r", fenreRelCommHandler);
        }

        #endregion


        #region 硬件设置 页面伺服端参数相关功能
        /// <summary>
        /// ErrFunOn[20]
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="num"></param>
        public void ErrFunOn20(string axis, int num)
        {
            // Writes element 20 of ErrFunOn under the shared ERRFUNON gate, for example num 1
            // gives "AErrFunOn[20]=1\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ErrFunOn";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ErrFunOn[20]=" + num + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// ResumeParams 
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="num"></param>
        public void ResumePar(string axis,int num)
        {
            // Writes ResumeParams with the caller's int, for example "AResumeParams=1\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ResumeParams";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis+"ResumeParams="+num+"\r", fenreRelCommHandler);
        }

        /// <summary>
        /// HardVersion=sepcialNum
        /// </summary>
        /// <param name="axis"></param>
        public void SpcialSet(string axis)
        {
            // The value comes from the shared LanleRia.Parameter.sepcialNum rather than from an
            // argument. SetSpcial writes the same HardVersion register with a caller-supplied int.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "HardVersion";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "HardVersion=" + LanleRia.Parameter.sepcialNum + "\r", fenreRelCommHandler);
        }
        /// <summary>
        /// 设置特殊命令
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="num"></param>
        public void SetSpcial(string axis, int num)
        {
            // Same HardVersion write as SpcialSet, but the value is taken from num.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "HardVersion";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "HardVersion=" + num + "\r", fenreRelCommHandler);
        }
        /// <summary>
        /// 强制归零 (发送 ComtMode[5]=1282）
        /// </summary>
        /// <param name="axis"></param>
        public void ForceZero(string axis)
        {
            // Writes a fixed value to element 5 of ComtMode. The gate checks only COMTMODE, which
            // ForceZerojudgment, IssuedComtMode2, IssuedComtMode3, ForceZeroSave and
            // SetSpecialNum6 also rely on.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ComtMode";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
               FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ComtMode[5]=1282\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 强制归零判断值 (发送 ComtMode[1]=number)
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void ForceZerojudgment(string axis, string number)
        {
            // number is a string inserted verbatim into element 1 of ComtMode. ForceZeroSave and
            // SetSpecialNum6 write the fixed value 2 to that same element.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ComtMode";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
               FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ComtMode[1]=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// InjectPoint0
        /// </summary>
        /// <param name="axis"></param>
        public void InjectPoint0(string axis)
        {
            // Fixed write of 0 to InjectPoint.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "InjectPoint";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "InjectPoint=0\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Same as InjectPoint0 but writes 1. IssuedInjectPoint and SetInjectPoint send any int
        /// under the same INJECTPOINT gate.
        /// </summary>
        public void InjectPoint1(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "InjectPoint";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "InjectPoint=1\r", fenreRelCommHandler);
        }


        /// <summary>
        /// 设置闭环模式
        /// </summary>
        /// <param name="axis"></param>
        public void InjectType(string axis)
        {
            // Takes no value: the text is always "InjectType=3". Use SetInjectType or
            // IssuedInjectTypet for other values.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "InjectType";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "InjectType=3" + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 复位负载编码器
        /// </summary>
        /// <param name="axis"></param>
        public void RstLoadEnc(string axis)
        {
            // Bare RstLoadEnc command with no value, gated on RSTLOADENC.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "RstLoadEnc";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "RstLoadEnc\r", fenreRelCommHandler);
        }

        /// <summary>
        /// ErrFunOnTwo[3]=1
        /// </summary>
        /// <param name="axis"></param>
        public void ErrFunOnTwo3(string axis)
        {
            // Writes the fixed value 1 to element 3 of ErrFunOnTwo. The gate checks ERRFUNONTWO,
            // which is a different key from ERRFUNON.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ErrFunOnTwo";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ErrFunOnTwo[3]=1\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 复位电机编码
        /// </summary>
        /// <param name="axis"></param>
        public void RstMotorEnc(string axis)
        {
            // Bare RstMotorEnc command, the motor-side counterpart of RstLoadEnc.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "RstMotorEnc";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "RstMotorEnc\r", fenreRelCommHandler);
        }

        /// <summary>
        /// CANAddr=number
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void CANAddr(string axis,string number)
        {
            // number is a string inserted verbatim, for example "3" gives "ACANAddr=3\r".
            // specialSetting writes the same register from LanleRia.Parameter.axisNum.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "CANAddr";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "CANAddr=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// COMId=number
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void CommPortAddr(string axis, string number)
        {
            // The method name differs from the register it writes: the text is "COMId=" followed
            // by the caller's string, gated on COMID.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "COMId";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "COMId=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置峰值电流
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="point"></param>
        public void SetPeakCL(string axis, int point)
        {
            // Writes PeakCL with the caller's int. Nothing here compares it with the ContCL value
            // written by SetContCL.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "PeakCL";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "PeakCL=" + point + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置连续电流
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="point"></param>
        public void SetContCL(string axis, int point)
        {
            // Writes ContCL with the caller's int, for example point 5 gives "AContCL=5\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ContCL";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ContCL=" + point + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 锁存点选择
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void IssuedInjectPoint(string axis, int number)
        {
            // Identical text to SetInjectPoint: InjectPoint with the caller's int.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "InjectPoint";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "InjectPoint=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 点动控制
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void IssuedMotorOn(string axis, int number)
        {
            // Writes MotorOn with any int. IssuedMotorOn(axis, 1) sends the same text as
            // MotorOn(axis), and 0 the same as MotorOff(axis).
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MotorOn";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MotorOn=" + number + "\r", fenreRelCommHandler);
        }


        /// <summary>
        /// Writes InjectType with the caller's int, the same text SetInjectType produces.
        /// </summary>
        public void IssuedInjectTypet(string axis, int number)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "InjectType";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "InjectType=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置电机类型
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void IssuedMotorType(string axis, string number)
        {
            // number is a string written verbatim to MotorType.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MotorType";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MotorType=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置电机极数
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void IssuedPolePrs(string axis, string number)
        {
            // Writes PolePrs from a string argument, inserted without parsing.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "PolePrs";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "PolePrs=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置控制逻辑ComtMode
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void IssuedComtMode3(string axis, string number)
        {
            // Writes element 3 of ComtMode from a string, under the shared COMTMODE gate.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ComtMode";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
              FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ComtMode[3]=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置控制逻辑ComtMode
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void IssuedComtMode2(string axis, string number)
        {
            // Same as IssuedComtMode3 but addresses element 2.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ComtMode";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
               FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ComtMode[2]=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置能耗制动开关
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void IssuedDynBrakeOn(string axis, string number)
        {
            // DynBrakeOn is written from a string, so "1" and "01" reach the controller as
            // different texts.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "DynBrakeOn";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
              FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "DynBrakeOn=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 设置抱闸 MechBreakType
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void IssuedMechBreakType(string axis, string number)
        {
            // Writes MechBreakType from a string under the MECHBREAKTYPE gate.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "MechBreakType";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MechBreakType=" + number + "\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 释放抱闸
        /// </summary>
        /// <param name="axis"></param>
        public void ReleaseBreak(string axis)
        {
            // Like Stop, this only checks that a connection exists and passes null as the handler
            // argument.
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
                return;
            string strCommand = "ReleaseBreak";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ReleaseBreak\r", null);
        }

        #endregion
        /// <summary>
        /// PoductType
        /// </summary>
        /// <param name="axis"></param>
        public void PoducttypeSet(string axis)
        {
            // The literal is spelled "PoductType" both in the lookup and in the text sent, so the
            // controller list must contain that exact name. The value written is the fixed 70.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "PoductType";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "PoductType=70\r", fenreRelCommHandler);
        }


        /// <summary>
        /// 发送 ComtMode[1]=2，用于写入后保存数据
        /// </summary>
        /// <param name="axis"></param>
        public void ForceZeroSave(string axis)
        {
            // Fixed write of 2 to element 1 of ComtMode. ForceZerojudgment writes the same element
            // with a caller-supplied string.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ComtMode";
            strCommand = strCommand.ToUpper();
            // Same text as SetSpecialNum6, gated on the plain ComtMode mnemonic.
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
              FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ComtMode[1]=2\r", fenreRelCommHandler);
        }


        /// <summary>
        /// 设置iq为0
        /// </summary>
        /// <param name="axis"></param>
        public void IqRefToZero(string axis)
        {
            // Fixed write of 0 to IqRef, gated on IQREF.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "IqRef";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "IqRef=0\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 特殊参数设置
        /// </summary>
        /// <param name="axis"></param>
        public void specialSetting(string axis)
        {
            // The single CANADDR check also covers the UseBusPID write that follows. No separate
            // check is made for UseBusPID.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "CANAddr";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                // The CAN address comes from the shared LanleRia.Parameter.axisNum, so it must be
                // set before calling this method.
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "CANAddr=" + LanleRia.Parameter.axisNum + "\r", fenreRelCommHandler);//CANaddr
                // Sent immediately after the CANAddr write, with no wait in between, and always
                // with the value 0.
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "UseBusPID=0\r", fenreRelCommHandler);//UseBusPID
            }
        }

        /// <summary>
        /// 电机速度
        /// </summary>
        /// <param name="axis"></param>
        public void Montor(string axis,int speed)
        {
            // Writes Speed with the caller's int, for example speed 300 on axis "A" gives
            // "ASpeed=300\r".
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Speed";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Speed=" + speed + "\r", fenreRelCommHandler);
        }

        #region disable enable

        /// <summary>
        /// modbus波特率
        /// </summary>
        /// 
        public void ModbusBaudSet1(string axis)
        {
            // ModbusBaudSet1 to ModbusBaudSet4 differ only in the fixed value they write, 1
            // through 4. Callers pick the value by picking the method.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ModbusBaud";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ModbusBaud=1\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Fixed ModbusBaud value 2, same MODBUSBAUD gate.
        /// </summary>
        public void ModbusBaudSet2(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ModbusBaud";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ModbusBaud=2\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Fixed ModbusBaud value 3.
        /// </summary>
        public void ModbusBaudSet3(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ModbusBaud";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ModbusBaud=3\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Fixed ModbusBaud value 4.
        /// </summary>
        public void ModbusBaudSet4(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ModbusBaud";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ModbusBaud=4\r", fenreRelCommHandler);
        }

        /// <summary>
        /// 动态匹配值
        /// </summary>
        /// <param name="axis"></param>
        public void Firmware_matches0(string axis)
        {
            // Firmware_matches0 to Firmware_matches20 each write one fixed Fwide value and share
            // this FWIDE gate. This one writes 0, the next ones write 273, 274, 289 and so on, up
            // to 1314 in Firmware_matches20.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=0\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Fixed Fwide value 273.
        /// </summary>
        public void Firmware_matches1(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=273\r", fenreRelCommHandler);
        }
        public void Firmware_matches2(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=274\r", fenreRelCommHandler);
        }
        public void Firmware_matches3(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=289\r", fenreRelCommHandler);
        }
        public void Firmware_matches4(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=290\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Fixed Fwide value 529. Apart from the literal, each of these methods is identical to
        /// Firmware_matches0.
        /// </summary>
        public void Firmware_matches5(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=529\r", fenreRelCommHandler);
        }
        public void Firmware_matches6(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=530\r", fenreRelCommHandler);
        }
        public void Firmware_matches7(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=545\r", fenreRelCommHandler);
        }
        public void Firmware_matches8(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=546\r", fenreRelCommHandler);
        }
        public void Firmware_matches9(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=785\r", fenreRelCommHandler);
        }
        public void Firmware_matches10(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=786\r", fenreRelCommHandler);
        }
        public void Firmware_matches11(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=801\r", fenreRelCommHandler);
        }
        public void Firmware_matches12(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=802\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Fixed Fwide value 1041.
        /// </summary>
        public void Firmware_matches13(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=1041\r", fenreRelCommHandler);
        }
        public void Firmware_matches14(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=1042\r", fenreRelCommHandler);
        }
        public void Firmware_matches15(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=1057\r", fenreRelCommHandler);
        }
        public void Firmware_matches16(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=1058\r", fenreRelCommHandler);
        }
        public void Firmware_matches17(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=1297\r", fenreRelCommHandler);
        }
        public void Firmware_matches18(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=1298\r", fenreRelCommHandler);
        }
        public void Firmware_matches19(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=1313\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Last of the series, writing Fwide=1314.
        /// </summary>
        public void Firmware_matches20(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "Fwide";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "Fwide=1314\r", fenreRelCommHandler);
        }
        /// <summary>
        /// 中断modbus
        /// </summary>
        /// <param name="axis"></param>
        public void ModbusDisTimeSet(string axis, string number)
        {
            // The literal "ModBusDisTime" upper-cases to MODBUSDISTIME for the lookup. The string
            // value is appended verbatim.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ModBusDisTime";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ModBusDisTime=" + number + "\r", fenreRelCommHandler);
        }
        /// <summary>
        /// AInputMode
        /// </summary>
        /// <param name="axis"></param>
        public void AInputMode(string axis, string number)
        {
            // Writes AInputMode from a string argument, inserted without parsing.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "AInputMode";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "AInputMode=" + number + "\r", fenreRelCommHandler);
        }
        /// <summary>
        /// 使用负载测试载荷
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="number"></param>
        public void UseLoadMultiTForTesting(string axis, int number)
        {
            // Writes UseLoadMultiT with the caller's int. writeCommandTest2 writes 0 to the same
            // register without any mnemonic check.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "UseLoadMultiT";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "UseLoadMultiT=" + number + "\r", fenreRelCommHandler);
        }
        /// <summary>
        /// 半闭环归零
        /// </summary>
        /// <param name="axis"></param>
        public void SetLZeroPos(string axis)
        {
            // Fixed write of 1 to SetLZeroPos. The SETLZEROPOS key is also the gate SetSpecialNum2
            // uses.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "SetLZeroPos";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "SetLZeroPos=1\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Writes twelve TorqSenCalib entries in one burst from the shared
        /// LanleRia.Parameter.asp3Array. The controller index is one higher than the array index:
        /// asp3Array[0] goes to TorqSenCalib[1] and asp3Array[11] goes to TorqSenCalib[12].
        /// </summary>
        public void SetSpecialNum(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "TorqSenCalib";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                // The twelve sends go out one after another with no wait between them. asp3Array
                // needs at least twelve elements. Otherwise the indexing throws partway through,
                // after the earlier entries have already been sent, and nothing in this method
                // catches the exception.
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[1]=" + LanleRia.Parameter.asp3Array[0] + "\r", fenreRelCommHandler);
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[2]=" + LanleRia.Parameter.asp3Array[1] + "\r", fenreRelCommHandler);
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[3]=" + LanleRia.Parameter.asp3Array[2] + "\r", fenreRelCommHandler);

                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[4]=" + LanleRia.Parameter.asp3Array[3] + "\r", fenreRelCommHandler);
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[5]=" + LanleRia.Parameter.asp3Array[4] + "\r", fenreRelCommHandler);
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[6]=" + LanleRia.Parameter.asp3Array[5] + "\r", fenreRelCommHandler);

                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[7]=" + LanleRia.Parameter.asp3Array[6] + "\r", fenreRelCommHandler);
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[8]=" + LanleRia.Parameter.asp3Array[7] + "\r", fenreRelCommHandler);
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[9]=" + LanleRia.Parameter.asp3Array[8] + "\r", fenreRelCommHandler);

                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[10]=" + LanleRia.Parameter.asp3Array[9] + "\r", fenreRelCommHandler);
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[11]=" + LanleRia.Parameter.asp3Array[10] + "\r", fenreRelCommHandler);
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[12]=" + LanleRia.Parameter.asp3Array[11] + "\r", fenreRelCommHandler);
            }
        }
        /// <summary>
        /// The gate is SETLZEROPOS rather than TORQSENCALIB. The method then writes
        /// TorqSenCalib[14] and [15] from asp3Array[13] and [14], so the array needs at least
        /// fifteen elements.
        /// </summary>
        public void SetSpecialNum2(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "SetLZeroPos";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[14]=" + LanleRia.Parameter.asp3Array[13] + "\r", fenreRelCommHandler);
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqSenCalib[15]=" + LanleRia.Parameter.asp3Array[14] + "\r", fenreRelCommHandler);
                
            }
        }
        /// <summary>
        /// 特殊设置
        /// </summary>
        /// <param name="axis"></param>
        public void SetSpecialNum3(string axis)
        {
            // Fixed write of 1 to element 2 of FunTestOn, gated on FUNTESTON.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "FunTestOn";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "FunTestOn[2]=1\r", fenreRelCommHandler);
            }
        }
        /// <summary>
        /// 特殊设置
        /// </summary>
        /// <param name="axis"></param>
        public void SetSpecialNum4(string axis)
        {
            // Same FUNTESTON gate as SetSpecialNum3, writing 1 to element 3 instead.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "FunTestOn";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "FunTestOn[3]=1\r", fenreRelCommHandler);
            }
        }
        /// <summary>
        /// 扭力校正
        /// </summary>
        /// <param name="axis"></param>
        public void SetSpecialNum5(string axis)
        {
            // Fixed write of 1 to element 1 of TorqueSensor, gated on TORQUESENSOR.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "TorqueSensor";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqueSensor[1]=1\r", fenreRelCommHandler);
            }
        }
        /// <summary>
        /// 扭力校正
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="value"></param>
        public void SetTorqueSensor7(string axis,int value)
        {
            // Writes element 7 of TorqueSensor with the caller's int under the same TORQUESENSOR
            // gate.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "TorqueSensor";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "TorqueSensor[7]="+value+"\r", fenreRelCommHandler);
            }
        }
        /// <summary>
        /// 扭力校正
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="value"></param>
        public void SetCustomArray6(string axis,int value)
        {
            // Writes element 6 of CustomArray with the caller's int, gated on CUSTOMARRAY.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "CustomArray";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "CustomArray[6]=" + value + "\r", fenreRelCommHandler);
            }
        }
        /// <summary>
        /// 扭力校正
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="value"></param>
        public void SetCustomArray7(string axis, int value)
        {
            // Same as SetCustomArray6 but addresses element 7.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "CustomArray";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "CustomArray[7]=" + value + "\r", fenreRelCommHandler);
            }
        }
        /// <summary>
        /// 码盘校正
        /// </summary>
        /// <param name="axis"></param>
        public void SetSpecialNum6(string axis)
        {
            // Takes no value: the text is always "ComtMode[1]=2" for the given axis.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ComtMode";
            strCommand = strCommand.ToUpper();
            // As with the other gates, the lookup uses the base name ("COMTMODE"). ForceZeroSave
            // sends the same text under the same check.
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ComtMode[1]=2\r", fenreRelCommHandler);
            }
        }
        /// <summary>
        /// LoadEncOffset
        /// </summary>
        /// <param name="axis"></param>
        public void LoadEncOffset(string axis)
        {
            // Fixed write of 0 to LdEncOffset. Despite the method name, the gate key is
            // LDENCOFFSET.
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "LdEncOffset";
            strCommand = strCommand.ToUpper();
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains(strCommand))
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "LdEncOffset=0\r", fenreRelCommHandler);
            }
        }
        /// <summary>
        /// 取得root节点下的所有后代元素
        /// </summary>
        /// <param name="xElements"></param>
        /// <param name="elementDic"></param>
        /// <param name="dictionaryValue"></param>
        public static void GetElements(IEnumerable<XElement> xElements, Dictionary<string, string> elementDic, string dictionaryValue)
        {
            // Depth-first walk: an element with children is recursed into, and only leaf elements
            // are added. For example, <a><b>1</b></a><c>2</c> yields b=1 and c=2, and no entry for
            // a. Text placed directly inside an element that also has child elements is not
            // recorded.
            foreach (var elemet in xElements)
            {
                if (elemet.HasElements)
                {
                    GetElements(elemet.Elements(), elementDic, dictionaryValue);
                }
                else
                {
                    // Keys are the element names without any path. Two leaves with the same name
                    // anywhere in the tree make Dictionary.Add throw ArgumentException, and the
                    // entries added before that point stay in elementDic.
                    elementDic.Add(elemet.Name.ToString(), elemet.Value.ToString());
                }
            }
        }

        public void Getinfo(string axis, bool isSave)
        {
        }

        /// <summary>
        /// Writes every key/value pair of the shared LanleRia.Parameter.xmlDic to the controller as
        /// axis+Key=Value. With isSave, it then sends Save and schedules a confirmation message.
        /// </summary>
        public void writeCommand(string axis, bool isSave)
        {
            try
            {
                // The motor is turned off first, on axis "A" whatever axis is passed, and before
                // the connection check below. MotorOff makes its own null check, so this call
                // sends nothing when no connection is current.
                MotorOff("A");
                FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

                if (fenreRelCommHandler == null)
                    return;
                if (!isSave)
                {
                    // Unlike the single-command methods, no AllMessagesMnemonic check is made for
                    // these keys, and every pair is sent. For example, {MaxVel: 500, MaxAcc: 2000}
                    // on axis "A" sends "AMaxVel=500\r" and then "AMaxAcc=2000\r".
                    foreach (var item in LanleRia.Parameter.xmlDic)
                    {
                        LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + item.Key + "=" + item.Value + "\r", fenreRelCommHandler);
                    }
                }
                else
                {
                    foreach (var item in LanleRia.Parameter.xmlDic)
                    {
                        LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + item.Key + "=" + item.Value + "\r", fenreRelCommHandler);
                    }
                    // Save goes to axis "A" regardless of the axis argument. Unlike writeAdjust,
                    // xmlDic is not cleared afterwards, so the next call sends the same pairs
                    // again.
                    Save("A");//发送save
                    // A one-shot System.Timers.Timer: AutoReset false with a 5000 ms interval
                    // makes WaitCommand_500 run once, five seconds after Save was sent, on a
                    // thread-pool thread rather than the calling thread.
                    System.Timers.Timer counter = new System.Timers.Timer();
                    counter.Interval = 5000;
                    counter.Elapsed += new ElapsedEventHandler(WaitCommand_500);
                    counter.AutoReset = false;
                    counter.Enabled = true;
                    counter.Start();
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while sending or iterating is shown in a message box titled
                // 提示 and is not rethrown, so the caller cannot tell that the write failed.
                System.Windows.MessageBox.Show(ex.Message, "提示");
            }
        }

        /// <summary>
        /// Runs once per save started by writeCommand or writeAdjust, on the timer's thread rather
        /// than the UI dispatcher. The success message is driven only by the timer, not by any
        /// controller reply.
        /// </summary>
        private void WaitCommand_500(object sender, ElapsedEventArgs e)
        {
            //保存时  接口参数28需要1才备份
            if (LanleRia.Parameter.backsave_OK == true)
            {
                // The handshake flag is consumed here: backsave_OK is cleared and backsave is set.
                // A second save only sets backsave again if backsave_OK has been set to true again
                // in the meantime.
                LanleRia.Parameter.backsave_OK = false;
                LanleRia.Parameter.backsave = true;
            }
            // comboboxStyle selects the language: false shows the Chinese success text with the
            // title 提示, and true shows "Saved successful！" with the title "Tips".
            if (!LanleRia.Parameter.comboboxStyle)
            {
                System.Windows.MessageBox.Show("保存成功！", "提示");
            }
            else
            {
                System.Windows.MessageBox.Show("Saved successful！", "Tips");
            }
        }


        /// <summary>
        /// 写参数
        /// </summary>
        /// <param name="axis"></param>
        public void writeAdjust(string axis, bool isSave)
        {
            // Each entry of difCommandsList is already a complete command text and is sent after
            // the axis prefix with no "=" added. For example, the entry "MaxVel=500" on axis "A"
            // sends "AMaxVel=500\r".
            try
            {
                // As in writeCommand, the motor is switched off on axis "A" before the connection
                // check, whatever axis is passed.
                MotorOff("A");
                FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

                if (fenreRelCommHandler == null)
                    return;

                if (!isSave)
                {
                    // Non-save path: the list is sent but left intact, so a later call resends the
                    // same entries.
                    foreach (var item in LanleRia.Parameter.difCommandsList)
                    {
                        LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + item + "\r", fenreRelCommHandler);
                    }
                }
                else
                {
                    foreach (var item in LanleRia.Parameter.difCommandsList)
                    {
                        LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + item + "\r", fenreRelCommHandler);
                    }
                    Save("A");//发送save
                    // The list is cleared only on the save path and only after Save has been sent.
                    // If any send throws, the catch is reached before Clear runs and the entries
                    // remain for the next call.
                    LanleRia.Parameter.difCommandsList.Clear();
                    // The same one-shot 5000 ms timer as in writeCommand, reporting through
                    // WaitCommand_500.
                    System.Timers.Timer counter = new System.Timers.Timer();
                    counter.Interval = 5000;
                    counter.Elapsed += new ElapsedEventHandler(WaitCommand_500);
                    counter.AutoReset = false;
                    counter.Enabled = true;
                    counter.Start();
                }

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "提示");
            }
        }

        /// <summary>
        /// Writes BreakVoltL with the element of LanleRia.Parameter.AtestList at position
        /// testLnumber. An index outside the list throws before anything is sent, and the catch
        /// turns that into a message box.
        /// </summary>
        public void writeCommandTest(string axis)
        {
            try
            {
                //测试用发送的测试电压电流参数在102页 88页
                FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

                if (fenreRelCommHandler == null)
                    return;

                LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "BreakVoltL=" + LanleRia.Parameter.AtestList[LanleRia.Parameter.testLnumber] + "\r", fenreRelCommHandler);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "提示");
            }
        }

        /// <summary>
        /// Two fixed writes with no mnemonic check: UseLoadMultiT=0 and then DualLoopOn=0, in that
        /// order and with no wait between them.
        /// </summary>
        public void writeCommandTest2(string axis)
        {
            try
            {
                FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

                if (fenreRelCommHandler == null)
                    return;
                LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "UseLoadMultiT=0\r", fenreRelCommHandler);
                LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "DualLoopOn=0\r", fenreRelCommHandler);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "提示");
            }
        }
        /// <summary>
        /// Same BreakVoltL register as writeCommandTest, but the value comes from
        /// LanleRia.Parameter.volSpecial converted with ToString.
        /// </summary>
        public void writeCommandTest3(string axis)
        {
            try
            {
                FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

                if (fenreRelCommHandler == null)
                    return;

                LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "BreakVoltL=" + LanleRia.Parameter.volSpecial.ToString() + "\r", fenreRelCommHandler);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "提示");
            }
        }
        /// <summary>
        /// The ERR and FUN setters from here on make no mnemonic check. They send upper-case
        /// register names directly after the connection check. Each Set1 writes 0 and each Set2
        /// writes 1 to the same element, so ERR11Set1 sends "AERRFUNON[11]=0\r" on axis "A".
        /// </summary>
        public void ERR11Set1(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ERRFUNON[11]=0\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Writes 1 to element 11, the counterpart of ERR11Set1.
        /// </summary>
        public void ERR11Set2(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            string strCommand = "ERRFUNON[11]";
            strCommand = strCommand.ToUpper();
                LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ERRFUNON[11]=1\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Writes 0 to element 12 of ERRFUNON.
        /// </summary>
        public void ERR12Set1(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ERRFUNON[12]=0\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Writes 1 to element 12.
        /// </summary>
        public void ERR12Set2(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ERRFUNON[12]=1\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Writes 0 to element 13.
        /// </summary>
        public void ERR13Set1(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ERRFUNON[13]=0\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Writes 1 to element 13.
        /// </summary>
        public void ERR13Set2(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ERRFUNON[13]=1\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Writes 0 to element 14. ErrFunOn14 writes the same element under an ERRFUNON gate and
        /// with any int.
        /// </summary>
        public void ERR14Set1(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ERRFUNON[14]=0\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Writes 1 to element 14.
        /// </summary>
        public void ERR14Set2(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ERRFUNON[14]=1\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Writes 0 to element 4, ungated, whereas ErrFunOn4 checks the mnemonic first.
        /// </summary>
        public void ERR4Set1(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ERRFUNON[4]=0\r", fenreRelCommHandler);
        }

        /// <summary>
        /// Writes 1 to element 4.
        /// </summary>
        public void ERR4Set2(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "ERRFUNON[4]=1\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Writes 0 to element 4 of FUNTESTON. FUN4Set2 writes 1 to the same element.
        /// </summary>
        public void FUN4Set1(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "FUNTESTON[4]=0\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Writes element 6 of FUNTESTON with the caller's int, for example num 2 gives
        /// "AFUNTESTON[6]=2\r". Like the other ERR and FUN setters, it makes no mnemonic check.
        /// </summary>
        public void FUN6Set(string axis,int num)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "FUNTESTON[6]=" + num + "\r", fenreRelCommHandler);
        }
        /// <summary>
        /// Writes 1 to element 4 of FUNTESTON, the counterpart of FUN4Set1.
        /// </summary>
        public void FUN4Set2(string axis)
        {
            FenreRelCommHandler fenreRelCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (fenreRelCommHandler == null)
                return;
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "FUNTESTON[4]=1\r", fenreRelCommHandler);
        }
        #endregion

        #endregion
    }
}
