/*
 * Moves one axis by a relative distance through the same reply-driven chain of servo commands as
 * the absolute move, without the absolute target step. Start stores the parameters, creates new
 * MotionGeneralServices and CommandListSender objects wired to this instance, and sends the
 * distance as the relative target. Each ServiceEndedEvent then picks the next command from the
 * text of the command just answered. After the status check, the motor-on query and the list of
 * acceleration, deceleration, speed and wait, it sets the motion mode, switches the motor on and
 * sends Begin, whose reply raises StartMotionEndedEvent. Failures from either helper are forwarded
 * as ErrorEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LanleRia;
using PriveVel;
using VelraZo;

namespace CyleZo
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly.
    /// </summary>
    class Move_Ptp_Relative
    {
        //相对运动
        private string m_Axis;//轴
        private int m_MotionMode;//运动模式
        private int m_Acceleration;//加速度
        private int m_Deceleration;//减速度
        private int m_EmergencyDeceleration;//急停减速度
        private int m_Speed;//速度
        private int m_Jerk;//Jerk值
        private int m_RptWait;//等待时间
        List<string> m_MessagesList;//指令列表
        private MotionGeneralServices m_MotionGeneralServices;
        private CommandListSender m_CommandListSender;
        #region 全局变量
        public event SimpleEvent ErrorEvent;//发生错误时的事件代理
        public event SimpleEvent StartMotionEndedEvent;//启动运动指令发送结束事件代理
        /// <summary>
        /// 发送指令方法
        /// </summary>
        /// <param name="axis">轴号</param>
        /// <param name="distance">距离</param>
        /// <param name="motionMode">运动模式</param>
        /// <param name="acceleration">加速度</param>
        /// <param name="deceleration">减速度</param>
        /// <param name="emergencyDeceleration">急停减速度</param>
        /// <param name="speed">速度</param>
        /// <param name="jerk">Jerk值</param>
        /// <param name="rptWait">等待时间</param>
        public void Start(string axis, int distance, int motionMode, int acceleration,
            int deceleration, int emergencyDeceleration, int speed, int jerk, int rptWait)
        {
            m_Axis = axis;
            m_MotionMode = motionMode;
            m_Acceleration = acceleration;
            m_Deceleration = deceleration;
            m_EmergencyDeceleration = emergencyDeceleration;
            m_Speed = speed;
            m_Jerk = jerk;
            m_RptWait = rptWait;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            m_MotionGeneralServices.ServiceEndedEvent += ServiceEndedEvent;
            m_CommandListSender = new CommandListSender();
            m_CommandListSender.ErrorEvent += ErrorEventHandler;
            m_CommandListSender.SendEndedEvent += SendEndedEventHandler;
            // The distance is not stored; it is sent only here, and the reply to this command
            // starts the status check.
            m_MotionGeneralServices.SetRelTrgt(m_Axis,distance);
        }
        #endregion
        #region Comm
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (ErrorEvent != null)
                ErrorEvent(this, e);
        }
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            // n is the reply trimmed of '\r' and '>' at both ends, so "0\r>" gives 0; a reply that
            // is not an integer also leaves n at 0.
            char[] temp = new char[] { '\r', '>' };
            int n;
            int.TryParse(e.MessageFromController.Trim(temp), out n);
            // The relative target reply goes straight to the motion status query, since there is
            // no absolute target to set.
            if (e.MessageSend.Contains("RelTrgt="))
                m_MotionGeneralServices.GetMotionStat(m_Axis);
            else if (e.MessageSend.Contains("MotionStat\r"))
            {
                // Any nonzero status stops the chain before parameters are sent, after showing a
                // message box whose language depends on comboboxStyle.
                if (n != 0)
                {
                    if (!Parameter.comboboxStyle)
                    {
                        MessageBox.Show("正在运动中，改指令无法执行");
                    }
                    else
                    {
                        MessageBox.Show("Module in motion, change instruction cannot be executed");
                    }
                    if (ErrorEvent != null)
                        ErrorEvent(this, new FenreRelSimpleEventArgs());
                }
                else
                    m_MotionGeneralServices.GetMotorOn(m_Axis);
            }
            else if (e.MessageSend.Contains("MotorOn\r"))
            {
                #region 命令列表
                // The list is rebuilt on each pass from the values stored by Start. When it has
                // been sent, SendEndedEventHandler continues with the motion mode.
                m_MessagesList = new List<string>();
                m_MessagesList.Add(m_Axis + "Accel=" + m_Acceleration.ToString() + "\r");
                m_MessagesList.Add(m_Axis + "Decel=" + m_Deceleration.ToString() + "\r");
                m_MessagesList.Add(m_Axis + "Speed=" + m_Speed.ToString() + "\r");
                m_MessagesList.Add(m_Axis + "RptWait=" + m_RptWait.ToString() + "\r");
                #endregion
                m_CommandListSender.Send(m_MessagesList, true);
            }
            else if (e.MessageSend.Contains("MotionMode="))
                m_MotionGeneralServices.MotorOn(m_Axis);
            else if (e.MessageSend.Contains("MotorOn=1"))
                m_MotionGeneralServices.Begin(m_Axis);
            else if (e.MessageSend.Contains("Begin"))
            {
                // Reached only after the Begin reply, the last step of the chain.
                if (StartMotionEndedEvent != null)
                    StartMotionEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        /// <summary>
        /// Called after the whole list is sent; the MotionMode reply then leads to MotorOn, and its
        /// reply to Begin.
        /// </summary>
        private void SendEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_MotionGeneralServices.SetMotionMode(m_Axis, m_MotionMode);
        }
        #endregion
    }
}
