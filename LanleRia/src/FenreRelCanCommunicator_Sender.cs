/*
 * Checks a text command and packs it into one CAN frame sent through FenreRelCanWrapper. Write
 * first handles two special forms: firmware text after @#Firmware: goes out as 8-byte chunks plus
 * an end byte, and @#Continuous: opens the caller's multi-frame reply text. Other commands go
 * through CheckMessageValidity, and a nonzero code is reported back through the passed event.
 * MessageToTokens then splits the command into axis, mnemonic, index and value, the mnemonic is
 * looked up in CommandMnemonicToCanCode, and BuildCanMessage lays out the frame. The caller owns
 * the latest-message and continuous-reply strings, which are passed by reference.
 */
using PriveVel;
using System;
using System.Collections.Generic;

namespace LanleRia
{
    /// <summary>
    /// Parses commands of the form "&lt;axis&gt;&lt;mnemonic&gt;[index]=value\r" into CAN frames
    /// for FenreRelCanWrapper. CommandMnemonicToCanCode must be set before Write does anything.
    /// </summary>
    public class FenreRelCanCommunicator_Sender
    {
        private const char ASCII_EQUAL_SIGN = '=';
        private const char ASCII_LEFT_SQ_PARENTH = '[';
        private const char ASCII_RIGHT_SQ_PARENTH = ']';
        private const char ASCII_END_OF_STR = '\r';
        private const int CAN_MESSAGE_MAX_LENGTH = 8;

        /// <summary>
        /// Maps mnemonics to the one-byte command code placed in byte 1 of each frame.
        /// </summary>
        private Dictionary<string, byte> m_CommandMnemonicToCanCode;
        /// <summary>
        /// Limits which axis letters CheckMessageValidity accepts: with 2 axes only A/a and B/b
        /// pass. A value of 0 or less counts as 1.
        /// </summary>
        private short m_NumberOfAxes;

        /// <summary>
        /// 功能码规则化
        /// </summary>
        public FenreRelCanCommunicator_Sender()
        {
            m_NumberOfAxes = 1;
        }

        /// <summary>
        /// 发送文本
        /// </summary>
        /// <param name="canBusWrapper"></param>
        /// <param name="startIndex"></param>
        /// <param name="messageBytes"></param>
        private void Send8ByteOfText(FenreRelCanWrapper canBusWrapper, int startIndex, byte[] messageBytes)
        {
            if (messageBytes == null)
            {
                return;
            }

            // The buffer is zero-filled, so the last chunk is padded, and every chunk is sent with
            // length 8. For "@#Firmware:ABCDEFGHIJ\r" the frames are "ABCDEFGH", then "IJ" plus
            // six zeros, then the one-byte end frame.
            byte[] newMessageToSend = new byte[CAN_MESSAGE_MAX_LENGTH];
            int messageLength = CAN_MESSAGE_MAX_LENGTH;
            if ((messageBytes.Length - startIndex) < CAN_MESSAGE_MAX_LENGTH)
            {
                messageLength = messageBytes.Length - startIndex;
            }
            Array.Copy(messageBytes, startIndex, newMessageToSend, 0, messageLength);

            // The identifier is not passed here; the wrapper uses the m_SendPortId it was given in
            // InitCanChannel.
            canBusWrapper.Send(newMessageToSend, CAN_MESSAGE_MAX_LENGTH);

        }

        /// <summary>
        /// 处理文本发送
        /// </summary>
        /// <param name="canBusWrapper"></param>
        /// <param name="message"></param>
        private void HandleSendingOfText(FenreRelCanWrapper canBusWrapper, String message)
        {
            int fxpPosition = message.IndexOf("@#Firmware:");
            if (fxpPosition < 0)
            {
                return;
            }
            message = message.Substring(fxpPosition + ("@#Firmware:".Length));

            char[] charsToTrim = { '\r' };
            message = message.Trim(charsToTrim);

            byte[] messageBytes = System.Text.Encoding.ASCII.GetBytes(message);

            for (int currentPosition = 0; currentPosition < message.Length; currentPosition += 8)
            {
                Send8ByteOfText(canBusWrapper, currentPosition, messageBytes);
            }

            byte[] bytesWithOnlyEOF = new byte[CAN_MESSAGE_MAX_LENGTH];
            bytesWithOnlyEOF[0] = System.Convert.ToByte(13);
            canBusWrapper.Send(bytesWithOnlyEOF, 1);
        }

        /// <summary>
        /// 对通信写
        /// </summary>
        /// <param name="canBusWrapper"></param>
        /// <param name="message"></param>
        /// <param name="MsgReceivedEvent"></param>
        /// <param name="latestMessageSend"></param>
        /// <param name="continuousReplay"></param>
        public void Write(FenreRelCanWrapper canBusWrapper, string message, MsgReceivEventHandler MsgReceivedEvent, 
                            ref string latestMessageSend, ref string continuousReplay)
        {
            // A missing wrapper, null or empty text, or a missing mnemonic table means nothing is
            // sent and nothing is reported.
            if (canBusWrapper == null)
            { return; }
            if (message == null)
            { return; }
            if (message == "")
            { return; }
            if (m_CommandMnemonicToCanCode == null)
            { return; }

            // A bare carriage return is rewritten as the ADONOTHING command on axis A, so it goes
            // through validation and tokenising like any other command.
            if (message == "\r")           
                message = "ADONOTHING\r";

            //判断是否写入text的
            if (message.Contains("@#Firmware:"))
            {
                latestMessageSend = message;
                HandleSendingOfText(canBusWrapper, message);
                return;
            }

            // Setting the string to empty rather than null marks a multi-frame reply as open for
            // the receiver.
            if (message.Contains("@#Continuous:"))
            {
                continuousReplay = "";
                // 对message字串裁去字首“@#Continuous:”的部分，取“@#Continuous:”字串长度为位置开始截取字串
                message = message.Substring("@#Continuous:".Length);
            }

            // 检验指令正确性
            short errorCode = CheckMessageValidity(message);

            // errorCode==0表示指令正确，即此处执行指令错误的处理
            if (errorCode > 0)
            {
                // The code is reported as text to the caller's event, if one is attached, and the
                // command is dropped; latestMessageSend keeps its old value.
                MsgReceivEventArgs args = new MsgReceivEventArgs();
                args.message = "提示 " + errorCode.ToString();
                if (MsgReceivedEvent != null)
                {
                    MsgReceivedEvent(this, args);
                }
                return;
            }


            byte[] byteMessage = null;
            int messageLength = CAN_MESSAGE_MAX_LENGTH;

            // These locals must start as false and -1. MessageToTokens only ever sets isArray and
            // isAssignment to true, and fills the index and value only when '[' or '=' is present.
            byte axis = 0;
            string mnemonic = "";
            short arrayIndex = -1;
            int assignValue =-1;
            bool array = false;
            bool asign = false;

            //提取消息组成部分
            MessageToTokens(message, ref axis, ref mnemonic, ref arrayIndex, ref assignValue, ref array, ref asign);

            //获取指令类型
            if (!m_CommandMnemonicToCanCode.ContainsKey(mnemonic.ToUpper()))
            {
                // The lookup uses the uppercased mnemonic, so under the default comparer the table
                // needs uppercase keys. An unknown mnemonic is reported as "ERR 13" and nothing is
                // sent.
                MsgReceivEventArgs args = new MsgReceivEventArgs();
                args.message = "提示: ERR 13";
                if (MsgReceivedEvent != null)
                {
                    MsgReceivedEvent(this, args);
                }
                return;
            }

            //组成消息数据段
            BuildCanMessage(message, axis, m_CommandMnemonicToCanCode[mnemonic.ToUpper()],
                            arrayIndex, assignValue, array, asign, ref byteMessage, ref messageLength);

            //更新最近消息
            latestMessageSend = message;

                //一般帧
                canBusWrapper.Send(byteMessage, messageLength);
        }

        /// <summary>
        /// 轴区分
        /// </summary>
        /// <param name="axisLetter"></param>
        /// <returns></returns>
        private byte GetAxisCode(char axisLetter)
        {
            // 'A' gives 0 and 'C' gives 2. Lowercase letters are not folded, so 'a' gives 32.
            return (byte)(Convert.ToByte(axisLetter) - Convert.ToByte('A'));
        }

        /// <summary>
        /// 检查 \r 字符前的指令合法性
        /// </summary>
        /// <param name="csInputString"></param>
        /// <returns></returns>
        private short CheckMessageValidity(string csInputString)
        {
            // Returns the first problem found, as a code looked up by name. The check runs through
            // the axis letter, then the mnemonic letters, then an optional "[index]" and "=value"
            // before the '\r'.
            short num = 0;
            short result;
            short leftSQPhthPos = 0;
            int arrayIndex;
            long assignValue;
            short equalSignPos = 0;
            int axis;
            short hasAssign = 0, hasSQbrackets = 0; 
            int EOM= 1024;
            int flag=0;              

            // Messages over 1024 characters are marked here and rejected before any character is
            // examined.
            if (csInputString.Length > EOM)  flag = 1;

            #region  Codes
            // Every code is fetched from FenreRelControllerErrorInterpreter by name on each call.
            short CHECKOK = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("NO_ERROR");  //检查OK
            short MESSAGETOOLONG = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("MESSAGE_TOO_LONG");                //消息过长
            short ILLLAXIS = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("ILLEGAL_AXIS");                //非法轴命名
            short MNEMOTOOLONG = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("MNEMONIC_TOO_LONG");                //指令过长
            short NONLEGITCHAR = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("NON_LEGIT_CHAR");                //非法字符串
            short MNEMOTOOSHORT = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("MNEMONIC_TOO_SHORT");                //指令过短
            short WRONGSQBRACKETS = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("CLOSING_BRACKET_EXPECTED");                //ARRAY格式错误
            short ILLARRAYINDEX = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("INDEX_INVALID");                //ARRAY Index非法
            short INDEXOUTOFRANGE = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("INDEX_VALUE_OUT_OF_RANGE");                //ARRAY Index溢出（皆为有符号）
            short MESSAGE_TMINVALIDCHARACTER_AFTER_CLOSING_BRACKET = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("INVALID_CHARACTER_AFTER_CLOSING_BRACKET");                //非ARRAY格式错误
            short ILLASSIGNVALUE = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("ASSIGNED_VALUE_INVALID");                //非法赋值
            short ASSIGNVALUEOUTOFRANGE = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("ASSIGNED_VALUE_OUT_OF_32BIT");                //赋值溢出（皆为有符号）
            #endregion

            //在满足观测最大轴数目的情况下 决定搜索的边界条件
            short NUM_AXES = this.m_NumberOfAxes;           
            if (NUM_AXES <= 0) NUM_AXES = 1;

            short MNEMOTIC_MAXLEN = 13;
            short MNEMOTIC_MINLEN = 1;
            byte UPPER_A = Convert.ToByte('A');
            byte UPPER_Z = Convert.ToByte('Z');
            byte LOWER_a = Convert.ToByte('a');
            byte LOWER_z = Convert.ToByte('z');
            short NONASSIGNMENT = 0;
            short AWAITASN = 1;
            short NONARRAY = 0;
            short AWAITSQR = 1;

            result = CHECKOK;

            //空指令赋予未定义
            if (csInputString.Length == 0) csInputString = "ADoNothing";

            if (flag == 1)
            {
                result = MESSAGETOOLONG;
                return result;
            }

            // num is still 0, so the first character is the axis. It must be one of the first
            // NUM_AXES letters in either case; with one axis, only 'A' or 'a' passes.
            axis = csInputString[num] - UPPER_A;
           
            if (axis < 0 || axis > (NUM_AXES - 1))
            {
                axis = csInputString[num] - LOWER_a;
               
                if (axis < 0 || axis > (NUM_AXES -1))
                {
                    hasAssign = NONASSIGNMENT;
                    hasSQbrackets = NONARRAY;
                    result = ILLLAXIS;
                    return result;
                }
            }
           
            // The loop only steps over letters, the axis letter included. The first non-letter
            // decides the rest of the check, and the break at the end leaves the loop on that same
            // pass.
            for (; ; num++)
            {             
                if ((csInputString[num] >= UPPER_A && csInputString[num] <= UPPER_Z) || 
                    (csInputString[num] >= LOWER_a && csInputString[num] <= LOWER_z)) continue;
               
                // num equals the number of letters including the axis, so a mnemonic of up to 12
                // letters passes. 'A' plus 12 letters puts the first non-letter at index 13 and
                // passes, while 13 letters put it at 14 and fail.
                if (num > MNEMOTIC_MAXLEN)
                {
                    result = MNEMOTOOLONG;
                    return result;
                }
              
                // Only '=', '[' or '\r' may follow the letters. A digit or a space there, as in
                // "AMO1\r", gives NON_LEGIT_CHAR.
                switch (csInputString[num])
                {
               
                    case '=':
                        hasAssign = AWAITASN;
                        hasSQbrackets = NONARRAY;
                        equalSignPos = num;
                        break;
                
                    case '[':
                        hasSQbrackets = AWAITSQR;
                        leftSQPhthPos = (short)(num + 1);
                        break;
                 
                    case '\r':
                        hasAssign = NONASSIGNMENT;
                        hasSQbrackets = NONARRAY;
                        break;
                
                    default:
                        result = NONLEGITCHAR;
                        return result;
                }
               
                // At least one mnemonic letter must follow the axis. In "A=5\r" the '=' is at
                // index 1, so the check fails here.
                if ((num - 1) < MNEMOTIC_MINLEN)
                {
                    result = MNEMOTOOSHORT;
                    return result;
                }
               
                if (hasSQbrackets == AWAITSQR)
                {
                    while ((csInputString[num] != ']') && (csInputString[num] != '\r')) num++;
                  
                    // Reaching '\r' before ']' means the bracket was never closed.
                    if (csInputString[num] == '\r')
                    {
                        result = WRONGSQBRACKETS;
                        return result;
                    }

                    // The text between the brackets must be a whole number from 0 to 32767; for
                    // "AMO[3]\r" that text is "3".
                    if (!int.TryParse(csInputString.Substring(leftSQPhthPos, num - leftSQPhthPos), out arrayIndex))
                    {
                        result = ILLARRAYINDEX;
                        return result;
                    }
                   
                    if ((arrayIndex > 32767) || (arrayIndex < 0))
                    {
                        result = INDEXOUTOFRANGE;
                        return result;
                    }
                
                    // Right after ']' only '=' or '\r' is allowed.
                    num++;
                    hasAssign = NONASSIGNMENT;
                    if (csInputString[num] == '=')
                    {
                        hasAssign = AWAITASN;
                        equalSignPos = num;
                    }
                    else if (csInputString[num] != '\r')
                    {
                        result = MESSAGE_TMINVALIDCHARACTER_AFTER_CLOSING_BRACKET;
                        return result;
                    }
                }

                if (hasAssign == AWAITASN)
                {
                    // The value runs from after '=' to the end of the string. The default integer
                    // parse allows trailing white space, so the closing '\r' is accepted. Parsing
                    // as 64-bit lets values just outside the 32-bit range reach the range check
                    // instead of failing as invalid; for example, 2147483648 gives
                    // ASSIGNED_VALUE_OUT_OF_32BIT.
                    if (!long.TryParse(csInputString.Substring(equalSignPos + 1, csInputString.Length - (equalSignPos + 1)), out assignValue))
                    {
                        result = ILLASSIGNVALUE;
                        return result;
                    }
               
                    if (assignValue > int.MaxValue || assignValue < int.MinValue)
                    {
                        result = ASSIGNVALUEOUTOFRANGE;
                        return result;
                    }
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// 分离消息组成部分
        /// </summary>
        /// <param name="message"></param>
        /// <param name="axisCode"></param>
        /// <param name="mnemonic"></param>
        /// <param name="arrayIndex"></param>
        /// <param name="assignmentValue"></param>
        /// <param name="isArray"></param>
        /// <param name="isAssignment"></param>
        private void MessageToTokens(string message,
                                     ref byte axisCode,
                                     ref string mnemonic,
                                     ref short arrayIndex,
                                     ref int assignmentValue,
                                     ref bool isArray,
                                     ref bool isAssignment)
        {
            // Expects a message that CheckMessageValidity has accepted. For "AMO[3]=100\r" it
            // yields axis 0, mnemonic "MO", index 3 and value 100. Positions below are taken in
            // the text after the axis letter.
            axisCode = (byte)(Convert.ToByte(message.ToUpper()[0]) - Convert.ToByte('A'));
            message = message.Substring(1);

            int arrayBeginPosition = message.IndexOf("[");
            int equalSignPosition = message.IndexOf("=");
            int lineEndPosition = message.IndexOf("\r");

            int upperBound = 0;
            // The mnemonic ends at '[' if there is one, else at '=', else at '\r'.
            if (arrayBeginPosition < 0)
            {
                if (equalSignPosition < 0)
                {
                    upperBound = lineEndPosition;
                }
                else
                {
                    upperBound = equalSignPosition;
                }
            }
            else
            {
                upperBound = arrayBeginPosition;
            }

            mnemonic = message.Substring(0, upperBound);

            if (arrayBeginPosition >= 0)
            {
                isArray = true;
                // The index text runs from after '[' up to the first ']'. A value outside short
                // range throws CommHandler_InvalidIndex_Exception.
                string indexStr = message.Substring(arrayBeginPosition + 1);
                int arrayEndPosition = indexStr.IndexOf("]");
                if (!short.TryParse(indexStr.Substring(0, arrayEndPosition), out arrayIndex))
                {
                    throw new CommHandler_InvalidIndex_Exception();
                }
            }

            if (equalSignPosition >= 0)
            {
                isAssignment = true;
                equalSignPosition = equalSignPosition + 1;
                // The value is parsed as an int, up to the '\r'. A value outside int range is
                // reported earlier by the 32-bit check.
                if (!int.TryParse(message.Substring(equalSignPosition, lineEndPosition - equalSignPosition), out assignmentValue))
                {
                    throw new CommHandler_InvalidAssignmentValue_Exception();
                }
            }

        }

        /// <summary>
        /// 组成send命令
        /// </summary>
        /// <param name="message"></param>
        /// <param name="axisCode"></param>
        /// <param name="canCode"></param>
        /// <param name="arrayIndex"></param>
        /// <param name="assignmentValue"></param>
        /// <param name="isArray"></param>
        /// <param name="isAssignment"></param>
        /// <param name="byteMessage"></param>
        /// <param name="messageLength"></param>
        public void BuildCanMessage(string message,
                                     byte axisCode,
                                     byte canCode,
                                     short arrayIndex,
                                     int assignmentValue,
                                     bool isArray,
                                     bool isAssignment,
                                     ref byte[] byteMessage,
                                     ref int messageLength)
        {

            // Frame layout: byte 0 is the axis code shifted left by 2 and byte 1 is the command
            // code. Next comes the index as two bytes if present, then the value as four bytes if
            // present, both passed through ReversDataBytes. "AMO\r" gives length 2, "AMO[3]\r"
            // gives 4, "AMO=100\r" gives 6 with the value in bytes 2-5, and "AMO[3]=100\r" gives
            // 8.
            byteMessage = new byte[CAN_MESSAGE_MAX_LENGTH];
            int byteCurrentPosition = 0;
            byte[] multiBytes = null;
            messageLength = 2;

            try
            {
                // Axis 1 becomes 4 and axis 2 becomes 8; the compound shift keeps the result a
                // byte.
                axisCode <<= 2;

            // The array is new and all zeros, so adding to byte 0 is the same as assigning it.
            byteMessage[byteCurrentPosition++] += (byte)(0xff & axisCode);                           
            byteMessage[byteCurrentPosition++] = canCode;

            if (isArray)
            {
                messageLength = messageLength + 2;
                multiBytes = BitConverter.GetBytes(ReversDataBytes.ReverseBytesInt16(arrayIndex));

                byteMessage[byteCurrentPosition++] = multiBytes[0];
                byteMessage[byteCurrentPosition++] = multiBytes[1];
            }

            if (isAssignment)
            {
                messageLength = messageLength + 4;

                multiBytes = BitConverter.GetBytes(ReversDataBytes.ReverseBytesInt32(assignmentValue));

                byteMessage[byteCurrentPosition++] = multiBytes[0];
                byteMessage[byteCurrentPosition++] = multiBytes[1];
                byteMessage[byteCurrentPosition++] = multiBytes[2];
                byteMessage[byteCurrentPosition++] = multiBytes[3];


            }
        }

            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message starts with
                // "BuildCanMessage"; the original exception type is not kept.
                throw new Exception("BuildCanMessage" + "\r\n" + ex.Message);
            }
        }

        

        /// <summary>
        /// 命令及代码
        /// </summary>
        public Dictionary<string, byte> CommandMnemonicToCanCode
        {
            get
            {
                return m_CommandMnemonicToCanCode;
            }
            set
            {
                m_CommandMnemonicToCanCode = value;
            }
        }

        /// <summary>
        /// 轴数
        /// </summary>
        public short NumberOfAxes
        {
            get
            {
                return m_NumberOfAxes;
            }
            set
            {
                m_NumberOfAxes = value;
            }
        }

        /// <summary>
        /// Thrown by MessageToTokens when the bracket text does not parse as a short; Write does
        /// not catch it.
        /// </summary>
        public class CommHandler_InvalidIndex_Exception : Exception
        {
            public CommHandler_InvalidIndex_Exception()
            {
            }
        }

        /// <summary>
        /// Thrown by MessageToTokens when the text between '=' and '\r' does not parse as an int;
        /// Write does not catch it.
        /// </summary>
        public class CommHandler_InvalidAssignmentValue_Exception : Exception
        {
            public CommHandler_InvalidAssignmentValue_Exception()
            {
            }
        }
    }
}
