/*
 * Turns the text form of a received CAN frame into the reply string shown to the user.
 * ConvertString passes the input to GetBytesFromString, which splits text such as "62,1" into
 * decimal byte values and a declared length. TranslateCanMessageToString then picks a reply format
 * from that length and from marker bytes such as '>', '?', '!' and ','. Pending partial text moves
 * between calls only through the ref string continuousReplay. Every non-empty reply ends with '>'
 * and a carriage return, and a frame that matches no pattern gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanleRia;

namespace LanleRia
{
    /// <summary>
    /// CAN数据转换成字符数据
    /// </summary>
    public class FenreRelBytesToString
    {
        /// <summary>
        /// CAN数据转换成字符数据
        /// </summary>
        /// <param name="inputMessage">输入CAN消息数据</param>
        public string ConvertString(string inputMessage)
        {
            byte[] messageBytes = null;
            int messageLength = 0;
            // If the input cannot be split, messageBytes stays null and messageLength stays 0, so
            // the switch falls to its default case and returns "" without touching the array.
            GetBytesFromString(inputMessage, out messageBytes, out messageLength);
            // Starts null and is dropped after the call, so partial replies split over several
            // frames are never joined here.
            string continuousReplay = null;
            string OutputString = TranslateCanMessageToString(messageBytes, messageLength, ref continuousReplay);
            return OutputString;
        }

        /// <summary>
        /// Expects decimal bytes joined by '-', then ',', then the byte count. For example,
        /// "33-62,2" gives messageLength 2 and bytes {33, 62}. Each early return keeps what was set
        /// so far. After the length is parsed, a count mismatch leaves a zero-filled array, and a
        /// bad byte leaves zeros from that position onward.
        /// </summary>
        private void GetBytesFromString(string message, out byte[] messageBytes, out int messageLength)
        {
            messageBytes = null;
            messageLength = 0;
            if (message == null || message == "")
            { }
            else
            {
                char[] charSeparators = new char[] { ',' };
                string[] subString1 = message.Split(charSeparators);
                List<string> sublist1 = subString1.ToList<string>();
                // List.Remove drops only the first empty entry, so a trailing comma, as in
                // "62,1,", still leaves the two usable items "62" and "1".
                sublist1.Remove("");
                // Fewer than two items means there is no length field, so the outputs keep null
                // and 0.
                if(sublist1.Count < 2)
                {
                    return;
                }
                // A non-numeric length leaves messageLength at 0, so only an empty byte list can
                // then pass the count check below.
                int.TryParse(sublist1[1], out messageLength);
                messageBytes = new byte[messageLength];
                charSeparators = new char[] { '-' };
                string[] subString2 = sublist1[0].Split(charSeparators);
                List<string> sublist2 = subString2.ToList<string>();
                sublist2.Remove("");
                // The declared length must equal the number of '-' separated values. For example,
                // "62-0,1" has two values for length 1 and stops here.
                if (!(sublist2.Count == messageLength))
                {
                    return;
                }
                for (int i = 0; i < messageLength; i++)
                {
                    // byte.TryParse reads decimal text in the range 0 to 255, so "62" becomes '>'
                    // while "3E" or "300" fails.
                    bool isOK = byte.TryParse(sublist2[i], out messageBytes[i]);
                    if (!isOK)
                    {
                        return;
                    }
                }


            }
        }
        /// <summary>
        /// Dispatches on messageLength alone, so lengths 0, 7 and any length above 8 reach the
        /// default case and return "". Text taken from a frame is appended to continuousReplay, and
        /// a null value there acts as empty in string concatenation.
        /// </summary>
        private string TranslateCanMessageToString(byte[] recievedMessage, int messageLength,ref string continuousReplay)
        {
            string returnString = "";
            switch (messageLength)
            {
                case 1:
                    //OK代表后面
                    if (Convert.ToChar(recievedMessage[0]) == '>')
                    {
                        // With no pending text (null), a lone '>' gives "OK>".
                        if (continuousReplay != null)
                        {
                            returnString = continuousReplay + ">" + "\r";
                            //设置全局变量中的状态为空，以便下一次收到输入请求
                            continuousReplay = null;
                        }
                        else
                        {
                            returnString = "OK>" + "\r";
                        }
                    }
                    //PS代表需要密码
                    if (Convert.ToChar(recievedMessage[0]) == '?')
                    {
                        // The '?' check runs separately after the '>' check, so '?' gives the
                        // password prompt, and any other single byte leaves the reply empty.
                        returnString = "PASSWORD:>" + "\r";
                    }

                    break;
                case 2:

                    // Only the exact pair '!' then '>' is recognised. For example, bytes 33,62
                    // give "BOOT OK>" followed by a carriage return.
                    if (Convert.ToChar(recievedMessage[0]) == '!' && Convert.ToChar(recievedMessage[1]) == '>')
                    {
                        returnString = "BOOT OK>" + "\r";
                    }
                    break;
                //代表ERR代码，都是倒序
                case 3:
                    // BitConverter reads bytes 0 and 1 in the machine's byte order and does not
                    // read byte 2. The value then passes through ReverseBytesInt16 before it is
                    // formatted.
                    Int16 errCode = BitConverter.ToInt16(recievedMessage, 0);
                    errCode = PriveVel.ReversDataBytes.ReverseBytesInt16(errCode);
                    returnString = "ERR " + errCode.ToString() + ">" + "\r";
                    break;
                case 4:
                    // Byte 0 must be '!'. The code comes from bytes 1 and 2, and byte 3 is not
                    // read. errCode reuses the variable declared in case 3, because switch
                    // sections share one scope.
                    if (Convert.ToChar(recievedMessage[0]) == '!')
                    {
                        errCode = BitConverter.ToInt16(recievedMessage, 1);
                        errCode = PriveVel.ReversDataBytes.ReverseBytesInt16(errCode);
                        returnString = "BOOT ERR " + errCode.ToString() + ">" + "\r";
                    }
                    break;
                case 5:
                    // Bytes 0 to 3 hold the number and byte 4 marks the end. A '>' completes the
                    // reply, a ',' only stores the number and leaves the return value "", and any
                    // other byte 4 also gives "".
                    if (Convert.ToChar(recievedMessage[4]) == '>')
                    {
                        int returnInt = BitConverter.ToInt32(recievedMessage, 0);
                        returnInt = PriveVel.ReversDataBytes.ReverseBytesInt32(returnInt);
                        if (continuousReplay != null)
                        {
                            returnString = continuousReplay + returnInt.ToString() + ">" + "\r";
                            //设置全局变量中的状态为空，以便下一次收到输入请求
                            continuousReplay = null;
                        }
                        else
                        {
                            returnString = returnInt.ToString() + ">" + "\r";
                        }
                    }
                    else if (Convert.ToChar(recievedMessage[4]) == ',')
                    {
                        int returnInt = BitConverter.ToInt32(recievedMessage, 0);
                        returnInt = PriveVel.ReversDataBytes.ReverseBytesInt32(returnInt);
                        // For example, a value of 7 with continuousReplay null stores "7,". A
                        // later length-5 '>' frame that shares the same variable then puts that
                        // text before its own number.
                        continuousReplay = continuousReplay + returnInt.ToString() + ",";
                    }
                    break;
                case 6:
                    // If byte 0 is '!', the number comes from bytes 1 to 4, with no BOOT tag and
                    // no pending text. Otherwise bytes 4 and 5 must be '!' and '>', and the number
                    // from bytes 0 to 3 gets "BOOT" appended.
                    if (Convert.ToChar(recievedMessage[0]) == '!')
                    {
                        int returnInt = BitConverter.ToInt32(recievedMessage, 1);
                        returnInt = PriveVel.ReversDataBytes.ReverseBytesInt32(returnInt);
                        returnString = returnInt.ToString() + ">" + "\r";

                    }
                    else if (Convert.ToChar(recievedMessage[4]) == '!' && Convert.ToChar(recievedMessage[5]) == '>')
                    {
                        int returnInt = BitConverter.ToInt32(recievedMessage, 0);
                        returnInt = PriveVel.ReversDataBytes.ReverseBytesInt32(returnInt);
                        returnString = returnInt.ToString() + "BOOT" + ">" + "\r";

                    }
                    break;
                //连续读8个字符示波器返回值，最后以>结尾
                case 8:
                    // Each byte before the first '>' is appended as a character, and bytes after
                    // it are dropped. For example, '1','2','.','5','>' gives "12.5>" followed by a
                    // carriage return.
                    bool isEnd = false;
                    foreach (byte recv in recievedMessage)
                    {
                        char c = Convert.ToChar(recv);
                        if (c == '>')
                        {
                            isEnd = true;
                            break;
                        }
                        else
                        {
                            continuousReplay = continuousReplay + c.ToString();
                        }
                    }
                    if (isEnd)
                    {
                        returnString = continuousReplay + ">" + "\r";
                        //设置全局变量中的状态为空，以便下一次收到输入请求
                        continuousReplay = null;
                        return returnString;
                    }
                    else
                    {
                        // When none of the eight bytes is '>', nothing is returned yet, and the
                        // characters stay in continuousReplay for the next call that shares it.
                        return "";
                    }

                default:
                    break;
            }
            return returnString;
        }
    }
}
