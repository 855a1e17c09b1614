using System;
using System.Linq;
using System.Text;
using PriveVel;
using System.Windows.Forms;

namespace LanleRia
{
    /// <summary>
    /// Parses a typed command made of an axis letter, a mnemonic, an optional [index] and an
    /// optional =value or ,value, and turns it into a CAN data frame. Example: "AMO=1" means axis
    /// A, mnemonic "MO", value 1.
    /// </summary>
    public class FenreRelStringToByte
    {
        const char ASCII_EQUAL_SIGN          = '=';
        const char ASCII_COMMA_SIGN          = ',';
        const char ASCII_LEFT_SQ_PARENTH     = '[';
        const char ASCII_RIGHT_SQ_PARENTH    = ']';
        const char ASCII_END_OF_STR          =  '\r';

        /// <summary>
        /// A classic CAN data field holds at most 8 bytes. Two code bytes, a 2-byte index and a
        /// 4-byte value fill it exactly.
        /// </summary>
        const int CAN_MESSAGE_MAX_LENGTH = 8;

        /// <summary>
        /// Returns true only when the validity check passes and the mnemonic is in the controller
        /// table. The '\r' is appended because the parser scans up to it and has no other
        /// end-of-string stop.
        /// </summary>
        public bool CheckSendMessage(int numberOfAxes, string message)
        {
            message = message + '\r';
            message = message.Replace(" ", string.Empty);
            short sCheckStatus = -1;
            sCheckStatus = CheckMessageValidity((short)numberOfAxes, message);

            // Any positive status counts as failure, so the NO_ERROR code must map to zero or
            // below.
            if (sCheckStatus > 0)
            {
                return false;
            }
            else
            {
                byte     byAxisCode = 0;
                string   strMnemonic = "";
                Int16    iArrayIndex = -1;
                int      iAssignmentValue = -1;
                bool     bIsArray = false;
                bool     bIsAssignment = false;

                MessageToTokens(message, ref byAxisCode, ref strMnemonic, ref iArrayIndex,
                                          ref iAssignmentValue, ref bIsArray, ref bIsAssignment);

                // Lookup uses the upper-cased mnemonic, so the table keys must be upper case to
                // match.
                if (!FenreRelControllerDataContainer.Instance.MnemonicToData.Keys.Contains(strMnemonic.ToUpper()))
                {
                    return false;
                }
                return true;
            }
        }

        // This function takes the message typed in by the user in the command line, and converts it to a message
        // that the controller could understand (in byte array format)
        public void ConvertString(int numberOfAxes, string message, ref byte[] canMessageBytes, ref int messageLength)
        {
            // Unlike CheckSendMessage, no '\r' is added here. The caller must pass text already
            // ending in '\r', because both the parser and the tokenizer need it.
            message = message.Replace(" ", string.Empty);

            // Validity check of the message; on a failure the status is shown and no frame is built
            short lCheckStatus = CheckMessageValidity((short)numberOfAxes, message);
            if (lCheckStatus > 0)
            {
                MessageBox.Show(lCheckStatus.ToString(), "提示");
                return;
            }

            messageLength = 2;
            byte     byAxisCode = 0;
            string   strMnemonic = "";
            Int16    iArrayIndex = -1;
            int      iAssignmentValue = -1;
            bool     bIsArray = false;
            bool     bIsAssignment = false;

            MessageToTokens(message, ref byAxisCode, ref strMnemonic, ref iArrayIndex,
                                      ref iAssignmentValue, ref bIsArray, ref bIsAssignment);

            // An unknown mnemonic throws KeyNotFoundException here; CheckSendMessage returns false
            // for the same input.
            FenreRelControllerData controllerData = FenreRelControllerDataContainer.Instance.MnemonicToData[strMnemonic.ToUpper()];

            BuildCanMessage(message, byAxisCode, (int)controllerData.CANCode, iArrayIndex, iAssignmentValue,
                                      bIsArray, bIsAssignment, out canMessageBytes, out messageLength);
        }

        // Function convert user input string message in boolds and check order of chars in
        // messages from the user against various criteria
        // Return silent status of the function convertion
        // - input type determination
        // parametrs:
        //  csInputString - pointer to input string, contains ASCII formated commands
        //	lNumberOfAxes - number of axes in application
        // Return:
        //   the parser status
        //////////////////////////////////////////////////////////////
        private short CheckMessageValidity(short numberOfAxes, string csInputString)
        {
            int iInputStringPos = 0; /*Quantity chars in input string*/
            short Result;            /*Convertion status*/

            short iChar;            /*Result of convertion to binary form*/
            int iIndex;				/*Array index*/

            char cAxisName;			/*Axis name*/
            short lStrLen;			/*String length*/
            short iIndexStart = 0;  /*Index Start postion*/
            short iIndexEnd;        /*Index end*/

            /* Use a larger value than that which we believe that the
               user messages are expected to reach:
               max( strlen("AchieveTargetVelocity[INDEX]=VALUE\r") ) = 36
              */
            int Max = 1024;
            int iStrLen = 0;

            // Input over 1024 chars is only flagged here. MESSAGE_TOO_LONG is returned further
            // down, before any character is read.
            if (csInputString.Length > Max)
            {
                iStrLen = 1;
            }

            // Possible variation of parser status
            short lStsOfNoError = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("NO_ERROR");
            short lStsMesTooLong = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("MESSAGE_TOO_LONG");
            short lStsIllegalAxis = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("ILLEGAL_AXIS");
            short lStsNameTooLong = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("MNEMONIC_TOO_LONG");
            short lStsIllForm = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("NON_LEGIT_CHAR");
            short lStsCmdTooShort = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("MNEMONIC_TOO_SHORT");
            short lStsNoRightParenthes = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("CLOSING_BRACKET_EXPECTED");
            short lStsIndInvalid = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("INDEX_INVALID");
            short lStsIndexOutOfRange = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("INDEX_VALUE_OUT_OF_RANGE");
            short lStsInvCharAfterRIndx = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("INVALID_CHARACTER_AFTER_CLOSING_BRACKET");
            short lStsInvalidVal = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("ASSIGNED_VALUE_INVALID");
            short lStsValueOutOfRange = (short)FenreRelControllerErrorInterpreter.Instance.GetErrorCodeByName("ASSIGNED_VALUE_OUT_OF_32BIT");

            short lAxesNumberForParCheck = numberOfAxes;
            // Zero or negative axis counts are treated as one axis, so axis A is always accepted.
            if (!(lAxesNumberForParCheck > 0)) lAxesNumberForParCheck = 1;

            //	setup maximal length to check against upon the mnemonic
            short lStrMnemLen = 14;
            short lMnemLenMin = 1;

            //	index limits
            short lIndexMin = 0;
            // 32767 is Int16.MaxValue, matching the Int16 that the tokenizer parses the index
            // into.
            short lIndexMax = 32767;

            byte ByteLetterA = Convert.ToByte('A');
            byte ByteLetterZ = Convert.ToByte('Z');
            byte ByteLetterAsmall = Convert.ToByte('a');
            byte ByteLetterZsmall = Convert.ToByte('z');

            //	set general pass condition
            Result = lStsOfNoError;


            //  what is the length of the input string
            lStrLen = (short)csInputString.Length;

            if (lStrLen == 0)
            {
                //	lStrLen == 0, i.e. input is empty string
                csInputString = "ADoNothing";
            }

            //	checking if there is anything wrong with length of the input string
            //	if yes, then input string is not passed to the function
            //	it's just to protect memory from overwriting
            if (iStrLen == 1)
            {
                Result = lStsMesTooLong;
                return (Result);
            }

            //	check axis_name_letter
            char cTemp = csInputString.ToUpper()[iInputStringPos];
            // Converts the axis letter to a zero-based number: 'A' gives 0, 'C' gives 2. With
            // three axes, 'A' to 'C' pass and 'D' returns ILLEGAL_AXIS.
            cAxisName = unchecked((char)(cTemp - ByteLetterA));

            if ((cAxisName < 0) || (cAxisName > (lAxesNumberForParCheck - 1)))
            {
                //	here cAxisName is out of range
                Result = lStsIllegalAxis;
                return (Result);
            }

            // The scan starts at the axis letter, so the count includes it. Every loop below
            // indexes without a bounds check and relies on the '\r' terminator to stop.
            while (
                // only chars from the range A-Z (upper case)
                ((csInputString[iInputStringPos] >= ByteLetterA) && (csInputString[iInputStringPos] <= ByteLetterZ))
                ||
                // or from the range a-z (lower case)
                ((csInputString[iInputStringPos] >= ByteLetterAsmall) && (csInputString[iInputStringPos] <= ByteLetterZsmall))
                )
            {
                iInputStringPos++;
            }//while

            // Because the axis letter is counted, at most 13 mnemonic letters pass; "AMO" gives 3.
            if (iInputStringPos > lStrMnemLen)
            {
                Result = lStsNameTooLong;
                return (Result);

            }
            else
            {	// iInputStringpos - 1 ==> last letter in command mnemonic.
                // This and all following chars will be checked now

                //	determinating the form of the input
                switch (csInputString[iInputStringPos])
                {
                    case ASCII_COMMA_SIGN:
                    case ASCII_EQUAL_SIGN:
                        iChar = 1;
                        iIndex = 0;
                        // Points at the sign itself; the value parse starts one char later.
                        iIndexStart = (short)iInputStringPos;
                        break;

                    case ASCII_LEFT_SQ_PARENTH:
                        iChar = 0;
                        iIndex = 1;
                        // Points at the first char inside the brackets.
                        iIndexStart = (short)(iInputStringPos + 1);
                        break;

                    case ASCII_END_OF_STR:
                        iChar = 0;
                        iIndex = 0;
                        break;
                    default:
                        Result = lStsIllForm;
                        return (Result);
                }//switch


                // Mnemonic: length check
                iIndexEnd = (short)(iInputStringPos - 1);
                if (iIndexEnd < lMnemLenMin)
                {
                    Result = lStsCmdTooShort;
                    return (Result);

                }
                else
                {
                    if (iIndex == 1)
                    {       //index check

                        //	user input "["
                        //	we are waiting for "]"
                        while ((csInputString[iInputStringPos] != ASCII_RIGHT_SQ_PARENTH) &&
                               (csInputString[iInputStringPos] != ASCII_END_OF_STR))
                        {
                            iInputStringPos++;
                        }

                        //	is there the right parenthesis, or string has finished
                        if (csInputString[iInputStringPos] == ASCII_END_OF_STR)
                        {
                            Result = lStsNoRightParenthes;
                            return (Result);
                        }
                        else
                        {	//	there is the right parenthesis.
                            //	parse the string index
                            string subInputString = csInputString.Substring(iIndexStart, (iInputStringPos - iIndexStart));
                            bool parsingResult = int.TryParse(subInputString.ToString(), out iIndex);

                            if (parsingResult == false)
                            {
                                Result = lStsIndInvalid;
                                return (Result);
                            }

                            //  index range check
                            if ((iIndex > lIndexMax) || (iIndex < lIndexMin))
                            {	// index is out of the range
                                Result = lStsIndexOutOfRange;
                                return (Result);
                            }

                            lIndexMax = (short)iIndex;
                            // Steps past ']' to the char that must be '=', ',' or '\r'.
                            iInputStringPos++;

                            //	valid index has the next char = "=" or "," or ""
                            iChar = 0;
                            if ((csInputString[iInputStringPos] == ASCII_EQUAL_SIGN) ||
                                (csInputString[iInputStringPos] == ASCII_COMMA_SIGN))
                            {
                                iChar = 1;
                                iIndexStart = (short)iInputStringPos;
                            }
                            else if (csInputString[iInputStringPos] != ASCII_END_OF_STR)
                            {
                                Result = lStsInvCharAfterRIndx;
                                return (Result);
                            }
                        } // value check
                    }//if( csInputString[iInputStringPos] == ASCII_LEFT_SQ_PARENTH )

                    //  Do we have a parameter on hands
                    if (iChar == 1)
                    {
                        //	the string is checked out by procedure string->integer and checking
                        //	it's value ( if there is a value );
                        string subInputString = csInputString.Substring(iIndexStart + 1, csInputString.Length - (iIndexStart + 1));
                        Int64 dParam;
                        bool parsingResult = Int64.TryParse(subInputString, out dParam);

                        if (parsingResult == false)
                        {
                            Result = lStsInvalidVal;
                            return (Result);
                        }

                        if ((dParam > Int32.MaxValue) || (dParam < Int32.MinValue))
                        {
                            Result = lStsValueOutOfRange;
                            return (Result);
                        }
                    }
                    return (Result);

                }//else   else if( lStsMnemLen > lStrMnemLen )
            }//else terminating "\r" or "=","," or "["
        }//CheckMessageValidity()


        ///////////////////////////////// CsBuildCanMessage //////////////////////////////////////
        private void MessageToTokens(string message, ref byte axisCode, ref string mnemonic, ref Int16 arrayIndex, ref int assignmentValue,
                                                         ref bool isArray, ref bool isAssignment)
        {
            axisCode = (byte)(Convert.ToByte(message.ToUpper()[0]) - Convert.ToByte('A'));
            message = message.Substring(1);

            int iLeftSqParenthPos, iEqualSignPos, iCommaSignPos, iEndOfStrPos, iEndOfMnemPos;

            iLeftSqParenthPos = message.IndexOf("[");
            iEqualSignPos = message.IndexOf("=");
            iCommaSignPos = message.IndexOf(",");
            iEndOfStrPos = message.IndexOf("\r");
            iEndOfMnemPos = 0;

            // "Mnemonic"
            if (iLeftSqParenthPos < 0)
            {
                if ((iEqualSignPos < 0) && (iCommaSignPos < 0))
                {
                    iEndOfMnemPos = iEndOfStrPos;
                }
                  else if (iEqualSignPos >= 0)
                  {
                    iEndOfMnemPos = iEqualSignPos;
                  }
                    else if (iCommaSignPos >= 0)
                    {
                      iEndOfMnemPos = iCommaSignPos;
                    }
            }
            else
            {
               iEndOfMnemPos = iLeftSqParenthPos;
            }

            // For a bare command the end is the '\r' position, so input without the terminator
            // makes this Substring throw.
            mnemonic = message.Substring(0, iEndOfMnemPos);

            // "Array Index"
            if (iLeftSqParenthPos >= 0)
            {
                isArray = true;
                string tmpIndexStr = message.Substring(iLeftSqParenthPos + 1);
                int tmpIndexStrLen;
                tmpIndexStrLen = tmpIndexStr.IndexOf("]");
                // The index text runs to the first ']' after '['.
                tmpIndexStr = tmpIndexStr.Substring(0, tmpIndexStrLen);

                bool parsingResult = Int16.TryParse(tmpIndexStr, out arrayIndex);
                if (parsingResult == false)
                {
                    // Raised before the try block below, so it reaches the caller.
                    throw new CanMessageHandler_InvalidIndex_Exception("提示: ERR 6");
                }
            }

            try
            {
                // "Value"
                if (iEqualSignPos >= 0)
                {
                    isAssignment = true;
                    iEqualSignPos = iEqualSignPos + 1; // For += and -= operators, would be == 2
                    // The value text runs from after the sign up to '\r'. In "MO=15\r", '=' is at
                    // 2 and '\r' at 5, so Substring(3, 2) gives "15".
                    string tmpValueStr = message.Substring(iEqualSignPos, iEndOfStrPos - iEqualSignPos);
                    bool parsingResult = Int32.TryParse(tmpValueStr, out assignmentValue);

                    if (parsingResult == false)
                    {
                        throw new CanMessageHandler_InvalidAssignmentValue_Exception("提示: ERR 8");
                    }
                }
                else if (iCommaSignPos >= 0)
                {
                    isAssignment = true;
                    iCommaSignPos = iCommaSignPos + 1;
                    string tmpValueStr = message.Substring(iCommaSignPos, iEndOfStrPos - iCommaSignPos);
                    bool parsingResult = Int32.TryParse(tmpValueStr, out assignmentValue);

                    if (parsingResult == false)
                    {
                        throw new CanMessageHandler_InvalidAssignmentValue_Exception("提示: ERR 8");
                    }
                }
            }
            catch (CanMessageHandler_InvalidAssignmentValue_Exception) { throw; }
            catch (Exception) { };

        }


        /// <summary>
        /// Frame layout: byte 0 holds the axis code in bits 7 to 2 and CAN code bits 9 and 8 in
        /// bits 1 and 0. Byte 1 holds CAN code bits 7 to 0. Then comes the 2-byte index if any,
        /// then the 4-byte value if any, so the length is 2, 4, 6 or 8. Example: axis 1 with code
        /// 0x1A5 gives 0x05, 0xA5.
        /// </summary>
        private void BuildCanMessage(string message, byte axisCode, int canCode, Int16 arrayIndex, int assignmentValue,
                                      bool isArray, bool isAssignment, out byte[] byteMessage, out int messageLength)
        {
            byteMessage = new byte[CAN_MESSAGE_MAX_LENGTH];
            int iMessageBytePos = 0;
            byte[] bTmpConvParams = null;
            messageLength = 2;

            try
            {
                // Axis codes 0 to 63 fit; higher bits are lost in the byte cast.
                axisCode = (byte)(axisCode << 2);
                byteMessage[0] += (byte)(axisCode & 0xFF);   // preform a bitwise AND operation between the axis code and 1111 1111

                // CAN code bits above bit 9 are dropped, so codes must lie in 0 to 0x3FF.
                Int16 iTmpMnem = (Int16)(((ushort)canCode) & 0x300);
                byteMessage[0] += (byte)(iTmpMnem >> 8);
                byteMessage[1] = (byte)((ushort)canCode & 0xFF);

                iMessageBytePos = 2;
                if (isArray)
                {
                    messageLength = messageLength + 2;
                    Int16 iTmpIndex = PriveVel.ReversDataBytes.ReverseBytesInt16(arrayIndex);
                    // BitConverter.GetBytes uses host byte order, so the reversal before it
                    // decides the order on the wire.
                    bTmpConvParams = BitConverter.GetBytes(iTmpIndex);
                    byteMessage[iMessageBytePos++] = bTmpConvParams[0];
                    byteMessage[iMessageBytePos++] = bTmpConvParams[1];
                }
                if (isAssignment)
                {
                    // The index comes before the value, so with both present the frame reaches 8
                    // bytes.
                    messageLength = messageLength + 4;
                    int iTmpValue = PriveVel.ReversDataBytes.ReverseBytesInt32(assignmentValue);
                    bTmpConvParams = BitConverter.GetBytes(iTmpValue);
                    byteMessage[iMessageBytePos++] = bTmpConvParams[0];
                    byteMessage[iMessageBytePos++] = bTmpConvParams[1];
                    byteMessage[iMessageBytePos++] = bTmpConvParams[2];
                    byteMessage[iMessageBytePos++] = bTmpConvParams[3];
                }
            }
            catch (Exception error)
            {
                throw new CanMessageHandler_Exception("提示 \r\n" + error.Message);
            };


        }

    }
}
