/*
 * Checks and encodes text drive commands into CAN payloads of 2 to 8 bytes. A command is an axis
 * letter, a mnemonic, an optional [index] and an optional =value or ,value, ended by '\r'. Both
 * public methods strip spaces and run CheckMessageValidity, a hand-written scanner that returns
 * named error codes, and then split the text with MessageToTokens. CheckSendMessage appends the
 * '\r' itself and only reports whether the mnemonic is known to FenreRelControllerDataContainer.
 * ConvertString looks up the mnemonic's CAN code there and hands the tokens to BuildCanMessage,
 * which fills the byte array and length through ref parameters. The class keeps no state between
 * calls.
 */
using System;
using System.Linq;
using System.Text;
using PriveVel;
using System.Windows.Forms;

namespace LanleRia
{
    /// <summary>
    /// FenreRelStringToByte类的功能是固态字符串转换（如编码、检验等等，和串口通讯使用具体的字符串转换方式是一致的，只不过省略掉串口通讯协议报文格式部分。	
    /// </summary>
    public class FenreRelStringToByte
    {
        private const char ASCII_EQUAL_SIGN = '=';
        private const char ASCII_COMMA_SIGN = ',';
        private const char ASCII_LEFT_SQ_PARENTH = '[';	// square parenthesis
        private const char ASCII_RIGHT_SQ_PARENTH = ']';
        /// <summary>
        /// Terminator that every scanner below stops on; the validity check and the tokenizer both
        /// expect it at the end of the message.
        /// </summary>
        private const char ASCII_END_OF_STR = '\r';
        /// <summary>
        /// Size of the payload array that BuildCanMessage allocates; an index plus an assignment
        /// fill it exactly (2 + 2 + 4).
        /// </summary>
        private const int CAN_MESSAGE_MAX_LENGTH = 8;	// can message fixed 8 bytes

        /// <summary>
        /// 检查ASCII指令格式是否合法
        /// </summary>
        /// <param name="numberOfAxes">驱动器轴的总数量</param>
        /// <param name="message">需要检查的ASCII指令</param>
        /// <returns>合法返回True，不合法返回False</returns>
        public bool CheckSendMessage(int numberOfAxes, string message)
        {
            // The terminator is appended before spaces are removed, so the scanners always find
            // '\r' whatever the caller passes.
            message += ASCII_END_OF_STR;
            message = message.Replace(" ", ""); // 移除空格
            // Any positive error code counts as invalid, and the tokenizer is only reached for
            // text that passed the scanner.
            if (CheckMessageValidity((short)numberOfAxes, message) > 0)
            {
                return false;
            }

            byte axisCode = 0;
            string mnemonic = "";
            short arrayIndex = -1;
            int assignmentValue = -1;
            bool isArray = false;
            bool isAssignment = false;
            MessageToTokens(message, ref axisCode, ref mnemonic, ref arrayIndex, ref assignmentValue, ref isArray, ref isAssignment);
            // Lookup is case-insensitive on the input side only: the mnemonic is upper-cased, so
            // the container's keys must be stored upper-case.
            if (!FenreRelControllerDataContainer.Instance.MnemonicToData.Keys.Contains(mnemonic.ToUpper()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 转换字符串ASCII码发送指令为CAN通讯协议格式的指令
        /// </summary>
        /// <param name="numberOfAxes">驱动器轴的数量</param>
        /// <param name="message">需要转换的ASCII指令字符串</param>
        /// <param name="canMessageBytes">CAN通讯协议格式的指令 字节数组，8bytes</param>
        /// <param name="messageLength">CAN通讯发送指令的长度，2-8 bytes</param>
        public void ConvertString(int numberOfAxes, string message, ref byte[] canMessageBytes, ref int messageLength)
        {
            // Unlike CheckSendMessage, no '\r' is appended here, so the caller's message must
            // already end with it for the scanners and the tokenizer to find its end.
            message = message.Replace(" ", ""); // 移除空格
            short err = CheckMessageValidity((short)numberOfAxes, message);
            if (err > 0)
            {
                // On error, two boxes are shown and the method returns, leaving canMessageBytes
                // and messageLength as the caller passed them.
                MessageBox.Show(message + numberOfAxes);
                MessageBox.Show(err.ToString(), "Tips");
                return;
            }
            messageLength = 2;
            byte axisCode = 0;
            string mnemonic = "";
            short arrayIndex = -1;
            int assignmentValue = -1;
            bool isArray = false;
            bool isAssignment = false;
            MessageToTokens(message, ref axisCode, ref mnemonic, ref arrayIndex, ref assignmentValue, ref isArray, ref isAssignment);
            // This path does not check first that the mnemonic is a known key before using the
            // indexer.
            PriveVel.FenreRelControllerData controllerData = FenreRelControllerDataContainer.Instance.MnemonicToData[mnemonic.ToUpper()];
            BuildCanMessage(message, axisCode, controllerData.CANCode, arrayIndex, assignmentValue, isArray, isAssignment, ref canMessageBytes, ref messageLength);
        }

        /// <summary>
        /// 检查字符串是否合法
        /// </summary>
        /// <param name="numberOfAxes">驱动器轴的数量</param>
        /// <param name="csInputString">需要检查的字符串</param>
        /// <returns>返回错误码，合法时为NO_ERROR对应的错误码</returns>
        private short CheckMessageValidity(short numberOfAxes, string csInputString)
        {
            short assignIndex = 0;
            short result;
            short csArrayStart = 0;
            int arrayElement;
            long assigneeValue;
            short assIndex = 0;
            char axisCode;
            short finState = 0;
            short arrayOn;
            const int MAX_COMM_SIZE = 1024;
            int done = 0;
            // Length is tested before any other check, but the result is reported only after the
            // error codes are looked up.
            if (csInputString.Length > MAX_COMM_SIZE)
            {
                done = 1;
            }
            // Error codes are resolved by name at each call, so their numeric values come from
            // FenreRelControllerErrorInterpreter rather than from this class.
            short NO_ERROR = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("NO_ERROR");
            short MESSAGE_TOO_LONG = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("MESSAGE_TOO_LONG");
            short ILLEGAL_AXIS = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("ILLEGAL_AXIS");
            short MNEMONIC_TOO_LONG = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("MNEMONIC_TOO_LONG");
            short NON_LEGIT_CHAR = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("NON_LEGIT_CHAR");
            short MNEMONIC_TOO_SHORT = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("MNEMONIC_TOO_SHORT");
            short CLOSING_BRACKET_EXPECTED = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("CLOSING_BRACKET_EXPECTED");
            short INDEX_INVALID = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("INDEX_INVALID");
            short INDEX_VALUE_OUT_OF_RANGE = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("INDEX_VALUE_OUT_OF_RANGE");
            short INVALID_CHARACTER_AFTER_CLOSING_BRACKET = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("INVALID_CHARACTER_AFTER_CLOSING_BRACKET");
            short ASSIGNED_VALUE_INVALID = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("ASSIGNED_VALUE_INVALID");
            short ASSIGNED_VALUE_OUT_OF_32BIT = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("ASSIGNED_VALUE_OUT_OF_32BIT");
            // A non-positive axis count is treated as one axis, so only 'A' passes the axis check.
            if (numberOfAxes <= 0)
                numberOfAxes = 1;
            const int MAX_MNEMONIC_SIZE = 14;
            const int MIN_MNEMONIC_SIZE = 1;


            byte a_ascii = System.Convert.ToByte('A');
            byte z_ascii = System.Convert.ToByte('Z');
            byte az_ascii = System.Convert.ToByte('a');
            byte zz_ascii = System.Convert.ToByte('z');

            const short STATE_END = 0;
            const short STATE_ASSIGNMENT = 1;
            const short INDEXED_ASSIGN = 0;
            const short INDEXED_ARRAY = 1;
            result = NO_ERROR;

            if (csInputString.Length == 0)
            {
                // An empty string is replaced with a fixed command so that the axis read at index
                // 0 has a character to look at.
                csInputString = "ADoNothing";
            }
            // 检查字符串过长
            if (done == 1)
            {
                result = MESSAGE_TOO_LONG;
                return result;
            }
            #region 检查轴号
            // The axis is the upper-cased first letter's offset from 'A'. With 2 axes, "b..."
            // gives 1 and passes, while "C..." gives 2 and fails. A character below 'A' wraps
            // around in the unsigned char and also fails.
            axisCode = (char)(csInputString.ToUpper()[assIndex] - a_ascii);

            if (axisCode >= 0 && axisCode < (numberOfAxes)) { }
            else
            {
                finState = STATE_END;
                arrayOn = INDEXED_ASSIGN;
                result = ILLEGAL_AXIS;
                return result;
            }
            #endregion
            #region assIndex定位助记符结束位置
            // The scan starts at index 0, so assIndex counts the axis letter plus the mnemonic
            // letters and stops on the first non-letter.
            while ((csInputString[assIndex] >= a_ascii && csInputString[assIndex] <= z_ascii) || (csInputString[assIndex] >= az_ascii && csInputString[assIndex] <= zz_ascii))
            {
                assIndex++;
            }
            // Because the axis letter is included, at most 13 mnemonic letters are accepted.
            if (assIndex > MAX_MNEMONIC_SIZE)
            {
                result = MNEMONIC_TOO_LONG;
                return result;
            }
            #endregion
            #region 判断助记符是跟赋值还是数组
            // The first non-letter decides the form: '=' or ',' starts a value, '[' starts an
            // index, '\r' ends a plain query, and anything else, digits included, is rejected.
            switch (csInputString[assIndex])
            {
                case ASCII_COMMA_SIGN:
                case ASCII_EQUAL_SIGN:
                    finState = STATE_ASSIGNMENT;
                    arrayOn = INDEXED_ASSIGN;
                    assignIndex = assIndex;
                    break;
                case ASCII_LEFT_SQ_PARENTH:
                    arrayOn = INDEXED_ARRAY;
                    csArrayStart = (short)(assIndex + 1);
                    break;
                case ASCII_END_OF_STR:
                    finState = STATE_END;
                    arrayOn = INDEXED_ASSIGN;
                    break;
                default:
                    result = NON_LEGIT_CHAR;
                    return result;
            }
            //效验助记符长度
            if (((short)(assIndex - 1) < MIN_MNEMONIC_SIZE))
            {
                // This is reached when assIndex - 1 < 1, meaning no mnemonic letters follow the
                // axis; "A=1\r" fails here. Because the test runs after the switch, a bad
                // character is reported before a short mnemonic.
                result = MNEMONIC_TOO_SHORT;
                return result;
            }
            #endregion
            #region 如果是数组类型
            if (arrayOn == 1)
            {
                // Moves assIndex from the '[' to the first ']' or to the terminator, whichever
                // comes first.
                for (; csInputString[assIndex] != ASCII_RIGHT_SQ_PARENTH && csInputString[assIndex] != ASCII_END_OF_STR; assIndex++)
                {
                }
                //没找到右中括号
                if (csInputString[assIndex] == ASCII_END_OF_STR)
                {
                    result = CLOSING_BRACKET_EXPECTED;
                    return result;
                }
                //检查数组下标是否合法
                if (!int.TryParse(csInputString.Substring(csArrayStart, assIndex - csArrayStart), out arrayElement))
                {
                    // The text between the brackets must parse as an int; "[]" or "[x]" fails
                    // here.
                    result = INDEX_INVALID;
                    return result;
                }
                // The range 0 to 32767 matches the Int16 that MessageToTokens parses and
                // BuildCanMessage encodes.
                if (arrayElement > 32767 || arrayElement < 0)
                {
                    result = INDEX_VALUE_OUT_OF_RANGE;
                    return result;
                }
                // After skipping ']', only '=', ',' or '\r' may follow, so "AAR[3]x\r" is
                // rejected.
                assIndex++; // 右括号不检查
                finState = STATE_END;

                //数组下标后面接的不是等号、逗号和字符串结束符，则出错
                if (csInputString[assIndex] == ASCII_EQUAL_SIGN || csInputString[assIndex] == ASCII_COMMA_SIGN)
                {
                    finState = STATE_ASSIGNMENT;
                    assignIndex = assIndex;
                }
                else if (csInputString[assIndex] != ASCII_END_OF_STR)
                {
                    result = INVALID_CHARACTER_AFTER_CLOSING_BRACKET;
                    return result;
                }
            }
            #endregion
            // The value runs from just after '=' or ',' to the end of the string, '\r' included.
            // long.TryParse with default integer style accepts trailing white space, so "100\r"
            // parses as 100.
            if (finState == STATE_ASSIGNMENT)
            {
                //检查符合长整型
                if (!long.TryParse(csInputString.Substring(1 + assignIndex, csInputString.Length - (1 + assignIndex)), out assigneeValue))
                {
                    // Text that does not parse, or that overflows a long, ends up here rather than
                    // in the 32-bit range check.
                    result = ASSIGNED_VALUE_INVALID;
                    return result;
                }
                // A number such as 5000000000 parses as a long but is rejected here, so
                // assignments always fit an Int32.
                if (assigneeValue > int.MaxValue || assigneeValue < int.MinValue)     // 检查32位范围
                {
                    result = ASSIGNED_VALUE_OUT_OF_32BIT;
                    return result;
                }
            }
            return result;
        }

        //  解析ASCII指令至不同的token
        private void MessageToTokens(string message, ref byte axisCode, ref string mnemonic, ref short arrayIndex, ref int assignmentValue, ref bool isArray, ref bool isAssignment)
        {
            // Axis code = upper-cased first character minus 'A'; the rest of the string is then
            // searched with the axis letter removed.
            axisCode = (byte)(Convert.ToByte(message.ToUpper()[0]) - Convert.ToByte('A'));  //READ THE AXIS CODE
            //removing the axis code
            message = message.Substring(1);
            //check if there is [ and if there are then there is an index value after the command
            int indexBracket = message.IndexOf("[");
            int equalsSign = message.IndexOf("=");
            int comma = message.IndexOf(",");
            int endOfStr = message.IndexOf("\r");
            //get mnemonic
            int nIndex = 0;
            // The mnemonic ends at '[' if present, otherwise at '=', otherwise at ',', otherwise
            // at '\r'. '=' is chosen over ',' even when the comma comes first.
            if (indexBracket < 0) //用来判断该指令部分是否带有"[]"，如果没有的话，则判断是否带有 "=" 或是 ","，如果也没有的话，则有"\r"
            {
                if (equalsSign < 0 && comma < 0)
                {
                    nIndex = endOfStr;
                }
                else if (equalsSign >= 0) //如果带有赋值 "="
                {
                    nIndex = equalsSign;
                }
                else if (comma >= 0)
                {
                    nIndex = comma;
                }
            }
            else nIndex = indexBracket;
            mnemonic = message.Substring(0, nIndex);

            if (indexBracket >= 0)
            {
                isArray = true;
                //find the index value
                string strIndex = message.Substring(indexBracket + 1);
                int rightBracket = strIndex.IndexOf("]");
                // The index is the text between '[' and the first ']' after it; if it does not
                // parse as Int16, CanMessageHandler_InvalidIndex_Exception is thrown.
                if (!Int16.TryParse(strIndex.Substring(0, rightBracket), out arrayIndex))
                {
                    throw new CanMessageHandler_InvalidIndex_Exception("提示: ERR 6");
                }
            }

            // The value is read from after '=' (or ',') up to '\r'. A bad value rethrows
            // CanMessageHandler_InvalidAssignmentValue_Exception, while any other exception is
            // swallowed, leaving the ref values as already set.
            try
            {
                if (equalsSign >= 0)
                {
                    isAssignment = true;
                    equalsSign += 1;    //移动到下一位，到数字的位置了，赋值符号跳过了去
                    if (!Int32.TryParse(message.Substring(equalsSign, endOfStr - equalsSign), out assignmentValue))
                    {
                        throw new CanMessageHandler_InvalidAssignmentValue_Exception("提示: ERR 8");
                    }
                }
                else if (comma >= 0)
                {
                    isAssignment = true;
                    comma += 1;
                    if (!Int32.TryParse(message.Substring(comma, endOfStr - comma), out assignmentValue))
                    {
                        throw new CanMessageHandler_InvalidAssignmentValue_Exception("提示: ERR 8");
                    }
                }
            }
            catch (CanMessageHandler_InvalidAssignmentValue_Exception) { throw; }
            catch (Exception) { }
        }

        // 转换字符串 为 CAN报文格式
        private void BuildCanMessage(string message, byte axisCode, int canCode, short arrayIndex, int assignmentValue, bool isArray, bool isAssignment, ref Byte[] byteMessage, ref int messageLength)
        {
            // A fresh 8-byte array replaces whatever the caller passed, and unused trailing bytes
            // stay zero.
            byteMessage = new byte[CAN_MESSAGE_MAX_LENGTH];
            int nByte = 0;
            Byte[] bytes = null;
            messageLength = 2;//at least the message has 2 bytes

            // 构建 CAN报文格式，CAN的报文格式如下：
            //-------------------------------------------------------------
            //| 7       6       5       4       3       2       1       0|
            //|             [AXIS CODE]         [---- COMMAND CODE ---]| BYTE 1
            //|-----------------------------------------------------------|
            //|                       [COMMAND CODE]                      | BYTE 2
            //|-----------------------------------------------------------|
            //|                 [LOW BYTE OF MEMORY/ARRAY INDEX]          | OPTIONAL BYTE 3
            //|-----------------------------------------------------------|
            //|               [HIGH BYTE OF MEMORY/ARRAY INDEX]           | OPTIONAL BYTE 4
            //|-----------------------------------------------------------|
            //|                       [LOW BYTE OF ASSIGNMENT]            | OPTIONAL BYTE 5
            //|-----------------------------------------------------------|
            //|                       [OPTIONAL BYTE OF ASSIGNMENT]       | OPTIONAL BYTE 6
            //|-----------------------------------------------------------|
            //|                       [OPTIONAL BYTE OF ASSIGNMENT]       | OPTIONAL BYTE 7
            //|-----------------------------------------------------------|
            //|                       [HIGH BYTE OF ASSIGNMENT ]          | OPTIONAL BYTE 8
            //|-----------------------------------------------------------|
            try
            {
                // Byte 0 carries the axis shifted into bits 2 and up, and byte 1 carries the low 8
                // bits of the CAN code. For axis 1 and CAN code 0x1A5, byte 0 = 4 + ((0x1A5 &
                // 0x300) >> 8) = 5 and byte 1 = 0xA5.
                axisCode <<= 2;
                byteMessage[0] += (byte)(255 & axisCode);
                // Mask 768 (0x300) keeps bits 8 and 9 of the CAN code, which the shift moves into
                // bits 0 and 1 of byte 0; higher bits are dropped.
                Int16 TempCanCode = (Int16)(canCode & 768);
                byteMessage[0] += (byte)(TempCanCode >> 8);
                Byte TempCanCode2 = (byte)(canCode & 255);
                byteMessage[1] = TempCanCode2;
                nByte = 2;
                if (isArray)
                {
                    // The index takes bytes 2 and 3, so the length becomes 4, and nByte moves past
                    // them for the value that may follow.
                    messageLength = messageLength + 2;
                    bytes = BitConverter.GetBytes(PriveVel.ReversDataBytes.ReverseBytesInt16(arrayIndex));
                    byteMessage[nByte++] = bytes[0];
                    byteMessage[nByte++] = bytes[1];
                }
                if (isAssignment)
                {
                    // The value takes the next four bytes: 2 to 5 without an index (length 6), or
                    // 4 to 7 with one (length 8).
                    messageLength = messageLength + 4;
                    bytes = BitConverter.GetBytes(PriveVel.ReversDataBytes.ReverseBytesInt32(assignmentValue));
                    byteMessage[nByte++] = bytes[0];
                    byteMessage[nByte++] = bytes[1];
                    byteMessage[nByte++] = bytes[2];
                    byteMessage[nByte++] = bytes[3];
                }
            }
            catch (Exception ex)
            {
                // Any failure while packing is rethrown as CanMessageHandler_Exception, with the
                // original message after a line break.
                throw new CanMessageHandler_Exception("提示 \r\n" + ex.Message);
            }
        }
    }

}
