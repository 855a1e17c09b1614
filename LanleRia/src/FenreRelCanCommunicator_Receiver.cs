/*
 * Turns the data field of one received CAN frame into the reply text the rest of the program
 * reads, choosing the format by the frame's data length. Replies that span several frames build up
 * in a caller-owned string passed by reference. Comma-ended 5-byte frames and 8-byte text frames
 * append to it, and a frame ending in '>' returns the collected text and sets the string back to
 * null. GetStrFromReceivedMessage is the public entry and returns an empty string when there is
 * nothing to report. HandlerReceiveMessage re-raises a message's text through
 * MessageReceivedEvent.
 */
using System;
using System.Linq;
using System.Windows;
using PriveVel;

namespace LanleRia
{
    public class FenreRelCanCommunicator_Receiver
    {

        
        private System.Timers.Timer m_Timer = new System.Timers.Timer();
        public bool m_bReceiveMessage { get; set; }
        

        public FenreRelCanCommunicator_Receiver()
        {
        }

        public void Timeout(Object sender, System.Timers.ElapsedEventArgs e)
        { }

        /// *********************************************
        /// * 名字: TranslateCanMessageToString
        /// * 功能: 消息转换，将CAN总线的过来的消息转换称Txxxx字符消息
        /// * 输入: 1.CAN总线的CAN消息
        ///          2.字节长度
        ///          3.回复
        /// * 输出: 格式：canMessageStr
        /// * 版本: V1.0
        /// *********************************************
        private string TranslateCanMessageToString(byte[] recievedMessage, int messageLength, ref string continuousReplay)
        {
            string canMessageStr = "";
            short iShortReceiveData;
            int iIntReceiveData;

            // Each length has its own layout. Lengths 0 and 7, lengths above 8, and any frame
            // whose bytes do not match the expected layout give an empty string.
            switch (messageLength)
            {
                case 1:
                    // A lone '>' closes a reply. With open multi-frame text it returns that text
                    // plus '>', otherwise a plain OK.
                    if (Convert.ToChar(recievedMessage[0]) == '>')// '>'
                    {
                        if (continuousReplay != null)
                        {
                            canMessageStr = continuousReplay + ">\r";
                            continuousReplay = null;
                        }
                        else
                        {
                            canMessageStr = "OK>\r";
                        }
                    }
                    else if (Convert.ToChar(recievedMessage[0]) == '?')// '?'
                    {
                        canMessageStr = "PASSWORD:>\r";
                    }
                    break;
                case 2:
                    if (Convert.ToChar(recievedMessage[0]) == '!' && Convert.ToChar(recievedMessage[1]) == '>')// '!' && '>'
                    {
                        canMessageStr = "BOOT OK>\r";
                    }
                    break;
                case 3:
                    // Only the first two bytes form the code; the third byte is not read. Code 21
                    // gives OK. Code 22 gives OK only while Parameter.APPLY is 1, and also clears
                    // that flag. Every other value, including 22 when APPLY is not 1, becomes "ERR
                    // n>".
                    iShortReceiveData = BitConverter.ToInt16(recievedMessage, 0);
                    // Convert ReceiveBody from little endian to big endian.Because PC's Microsoft Windows working in little endian.  
                    iShortReceiveData = ReversDataBytes.ReverseBytesInt16(iShortReceiveData);
                    short swErrcode = iShortReceiveData;


                    if (swErrcode == 21)
                    {
                        canMessageStr = "OK>\r";
                    }
                    else if (swErrcode == 22 && Parameter.APPLY == 1)//当主控发送APPLY储存数据，次控收到这条信息，说明已经执行，解锁主控端
                    {
                        Parameter.APPLY = 0;
                        canMessageStr = "OK>\r";
                    }
                    else
                    {
                        canMessageStr = "ERR " + swErrcode.ToString() + ">\r";
                    }
                    break;
                case 4:
                    // A boot error frame carries '!' followed by a two-byte code in bytes 1 and 2;
                    // byte 3 is not read.
                    if (Convert.ToChar(recievedMessage[0]) == '!')
                    {
                        iShortReceiveData = BitConverter.ToInt16(recievedMessage, 1);
                        // Convert ReceiveBody from little endian to big endian.Because PC's Microsoft Windows working in little endian.  
                        iShortReceiveData = ReversDataBytes.ReverseBytesInt16(iShortReceiveData);
                        canMessageStr = "BOOT ERR " + iShortReceiveData.ToString() + ">\r";
                    }
                    break;
                case 5:
                    // Byte 4 decides how the 32-bit value in bytes 0-3 is used. '>' ends the
                    // reply. ',' appends the value and a comma to the open text and returns empty.
                    // For example, frames carrying 10 with ',', 20 with ',' and 30 with '>' yield
                    // "10,20,30>\r" on the last one.
                    if (Convert.ToChar(recievedMessage[4]) == '>')// '>'
                    {
                        iIntReceiveData = BitConverter.ToInt32(recievedMessage, 0);
                        // Convert ReceiveBody from little endian to big endian.Because PC's Microsoft Windows working in little endian.  
                        iIntReceiveData = ReversDataBytes.ReverseBytesInt32(iIntReceiveData);
                        if (continuousReplay != null)
                        {
                            canMessageStr = continuousReplay + iIntReceiveData.ToString() + ">\r";
                            continuousReplay = null;

                        }
                        else
                        {
                            canMessageStr = iIntReceiveData.ToString() + ">\r";
                        }
                    }
                    else if (Convert.ToChar(recievedMessage[4]) == ',')// ','
                    {
                        iIntReceiveData = BitConverter.ToInt32(recievedMessage, 0);
                        // Convert ReceiveBody from little endian to big endian.Because PC's Microsoft Windows working in little endian.  
                        iIntReceiveData = ReversDataBytes.ReverseBytesInt32(iIntReceiveData);
                        if (continuousReplay == null)
                        {
                            continuousReplay = "";
                        }
                        continuousReplay = continuousReplay + iIntReceiveData.ToString() + ",";
                    }
                    break;
                case 6:
                    // If byte 0 is '!', the value sits in bytes 1-4. Otherwise a "!>" pair in
                    // bytes 4-5 marks a boot reply, with the value in bytes 0-3.
                    if (Convert.ToChar(recievedMessage[0]) == '!')//'!'
                    {
                        iIntReceiveData = BitConverter.ToInt32(recievedMessage, 1);
                        // Convert ReceiveBody from little endian to big endian.Because PC's Microsoft Windows working in little endian.  
                        iIntReceiveData = ReversDataBytes.ReverseBytesInt32(iIntReceiveData);
                        canMessageStr = iIntReceiveData.ToString() + ">\r";
                    }
                    else if (Convert.ToChar(recievedMessage[4]) == '!' && Convert.ToChar(recievedMessage[5]) == '>')
                    {
                        iIntReceiveData = BitConverter.ToInt32(recievedMessage, 0);
                        // Convert ReceiveBody from little endian to big endian.Because PC's Microsoft Windows working in little endian.  
                        iIntReceiveData = ReversDataBytes.ReverseBytesInt32(iIntReceiveData);
                        canMessageStr = iIntReceiveData.ToString() + "BOOT>\r";
                    }
                    break;
                case 8:
                    bool stopLoop = false;
                    // Every byte of the array is appended as a character until the first '>', zero
                    // bytes included, and appending to a null string starts new text. Without a
                    // '>' the text stays open and the frame reports nothing, so long text arrives
                    // as a run of 8-byte frames closed by one that contains '>'.
                    foreach (byte byteToCheck in recievedMessage)
                    {
                        char charToCheck = Convert.ToChar(byteToCheck);
                        if (charToCheck == '>')
                        {
                            stopLoop = true;
                            break;
                        }

                        continuousReplay += charToCheck;
                    }

                    if (stopLoop == true)
                    {
                        canMessageStr = continuousReplay + ">\r";
                        continuousReplay = null;
                        return canMessageStr;
                    }

                    return "";
            }

            return canMessageStr;
        }

        /// <summary>
        /// 返回接收消息处理方法
        /// </summary>
        /// <param name="recievedMessage"></param>
        /// <param name="messageLength"></param>
        /// <param name="continuousReplay"></param>
        /// <returns></returns>
        public string GetStrFromReceivedMessage(byte[] recievedMessage, int messageLength, ref string continuousReplay)
        {
            // A null data array reports nothing instead of reaching the length switch.
            if (recievedMessage == null)
            {
                return "";
            }

            return TranslateCanMessageToString(recievedMessage, messageLength, ref continuousReplay);
        }

        /// <summary>
        /// 消息接收事件，在handler方法赋值
        /// </summary>
        public event SimpleEvent MessageReceivedEvent;

        /// <summary>
        /// 消息接收事件的处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void HandlerReceiveMessage(object sender, FenreRelReceiveEventArgs e) 
        {
            // Only the text is carried over, and it is wrapped again in FenreRelSimpleEventArgs
            // for subscribers.
            MsgReceivEventArgs eNew = new MsgReceivEventArgs();
            eNew.message = e.Message;
            if (MessageReceivedEvent != null)
            {
                 MessageReceivedEvent.Invoke(this, new FenreRelSimpleEventArgs(eNew.message));
            }
        }
    }
}
