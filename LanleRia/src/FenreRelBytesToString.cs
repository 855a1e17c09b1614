/*
 * Turns a text form of a frame, written as decimal bytes joined by '-' plus a comma and the byte
 * count, into a reply string ending in '>' and a carriage return. ConvertString parses the text
 * with GetBytesFromString, then hands the bytes to TranslateCanMessageToString, which picks a
 * format by frame length. The two helpers share the byte array and length through ref parameters.
 * Text gathered across frames travels in a ref string, which ConvertString sets to null before
 * each translation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriveVel;

namespace LanleRia
{
    public class FenreRelBytesToString
    {
        /// <summary>
        /// Each call starts with a null continuation, so a length-5 frame ending in ',' or an
        /// 8-byte frame without '&gt;' only adds to a local string and the call returns "".
        /// </summary>
        public string ConvertString(string inputMessage)
        {
            // These stay null and 0 when parsing stops at the first checks, which sends the
            // translator to its default case and an empty result.
            byte[] messageBytes = null;
            int messageLength = 0;
            GetBytesFromString(inputMessage, ref messageBytes, ref messageLength);
            string continuousReplay = null;
            return TranslateCanMessageToString(messageBytes, messageLength, ref continuousReplay);
        }

        /// <summary>
        /// Expects input like "1-2-3,3", which gives bytes {1,2,3} and length 3; any fields after
        /// the second comma-separated one are ignored.
        /// </summary>
        private void GetBytesFromString(string message, ref byte[] messageBytes, ref int messageLength)
        {
            if ((message == null) || (message == ""))
            {
                return;
            }
            char[] commaFlag = { ',' };
            List<string> list1 = message.Split(commaFlag).ToList();
            // List.Remove drops only the first empty entry, so doubled commas can still leave
            // empty items in place.
            list1.Remove("");
            // With fewer than two fields there is no count, so bytes stay null and the length
            // stays 0.
            if (list1.Count < 2)
            {
                return;
            }
            // A count that is not a number makes TryParse set it to 0, so an empty array follows.
            int.TryParse(list1[1], out messageLength);
            // The array is made before the byte list is checked, so after the returns below the
            // caller keeps this length with zero-filled bytes.
            messageBytes = new byte[messageLength];
            char[] MIAlag = { '-' };
            List<string> list2 = list1[0].Split(MIAlag).ToList();
            list2.Remove("");
            // A count that differs from the number of '-' items stops here; for example, "1-2,3"
            // leaves three zero bytes with length 3.
            if (list2.Count != messageLength)
            {
                return;
            }
            for (int i = 0; i < messageLength; i++)
            {
                // A value that is not a number or lies outside 0 to 255 stops the fill; earlier
                // bytes keep their values and the rest stay 0.
                if (!byte.TryParse(list2[i], out messageBytes[i]))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Chooses the reply by frame length, and lengths 0, 7 and above 8 fall through to default
        /// and return "". Multi-byte numbers are read with BitConverter in machine byte order and
        /// then passed through ReversDataBytes. Pending text in continuousReplay is put in front of
        /// the value when a closing frame arrives.
        /// </summary>
        private string TranslateCanMessageToString(byte[] recievedMessage, int messageLength, ref string continuousReplay)
        {
            string recievedMessageString = "";
            Int16 errorCode;
            Int32 intData;
            switch (messageLength)
            {
                case 1:
                    // One byte equal to '>' (input "62,1") gives "OK>\r", or the pending text plus
                    // ">\r" if a continuation is waiting; any other single byte except '?' gives
                    // "".
                    if (Convert.ToChar(recievedMessage[0]) == '>')
                    {
                        if (continuousReplay != null)
                        {
                            recievedMessageString = continuousReplay + ">\r";
                            continuousReplay = null;
                        }
                        else
                        {
                            recievedMessageString = "OK>\r";
                        }
                    }
                    else if (Convert.ToChar(recievedMessage[0]) == '?')
                    {
                        recievedMessageString = "PASSWORD:>\r";
                    }
                    break;
                case 2:
                    if (Convert.ToChar(recievedMessage[0]) == '!' && Convert.ToChar(recievedMessage[1]) == '>')
                    {
                        recievedMessageString = "BOOT OK>\r";
                    }
                    break;
                case 3:
                    // The 16-bit value comes from bytes 0 and 1; byte 2 is never read.
                    errorCode = BitConverter.ToInt16(recievedMessage, 0);
                    errorCode = ReversDataBytes.ReverseBytesInt16(errorCode);
                    recievedMessageString = "ERR " + errorCode.ToString() + ">\r";
                    break;
                case 4:
                    if (Convert.ToChar(recievedMessage[0]) == '!')
                    {
                        // Skips the '!' at byte 0 and reads the value from bytes 1 and 2; byte 3
                        // is not read.
                        errorCode = BitConverter.ToInt16(recievedMessage, 1);
                        errorCode = ReversDataBytes.ReverseBytesInt16(errorCode);
                        recievedMessageString = "BOOT ERR " + errorCode.ToString() + ">\r";
                    }
                    break;
                case 5:
                    // Byte 4 decides the outcome: '>' closes the reply, while ',' appends the
                    // value and a comma to continuousReplay and returns "" for now. With a shared
                    // continuousReplay, values 5 then 7 would give "5,7>\r".
                    if (Convert.ToChar(recievedMessage[4]) == '>')
                    {
                        intData = BitConverter.ToInt32(recievedMessage, 0);
                        intData = ReversDataBytes.ReverseBytesInt32(intData);
                        if (continuousReplay != null)
                        {
                            recievedMessageString = continuousReplay + intData.ToString() + ">\r";
                            continuousReplay = null;
                        }
                        else
                        {
                            recievedMessageString = intData.ToString() + ">\r";
                        }
                    }
                    else if (Convert.ToChar(recievedMessage[4]) == ',')
                    {
                        intData = BitConverter.ToInt32(recievedMessage, 0);
                        intData = ReversDataBytes.ReverseBytesInt32(intData);
                        continuousReplay = continuousReplay + intData.ToString() + ",";
                    }
                    break;
                case 6:
                    // A leading '!' is checked first; only when byte 0 is not '!' are bytes 4 and
                    // 5 tested for "!>".
                    if (Convert.ToChar(recievedMessage[0]) == '!')
                    {
                        intData = BitConverter.ToInt32(recievedMessage, 1);
                        intData = ReversDataBytes.ReverseBytesInt32(intData);
                        recievedMessageString = intData.ToString() + ">\r";
                    }
                    else if (Convert.ToChar(recievedMessage[4]) == '!' && Convert.ToChar(recievedMessage[5]) == '>')
                    {
                        intData = BitConverter.ToInt32(recievedMessage, 0);
                        intData = ReversDataBytes.ReverseBytesInt32(intData);
                        recievedMessageString = intData.ToString() + "BOOT>\r";
                    }
                    break;
                case 8:
                    // Bytes become characters until the first '>', which is not itself appended.
                    // Without any '>', all eight characters stay in continuousReplay and nothing
                    // is returned.
                    bool recieveDone = false;
                    foreach (byte item in recievedMessage)
                    {
                        char tmpChar = Convert.ToChar(item);
                        if (tmpChar == '>')
                        {
                            recieveDone = true;
                            break;
                        }
                        continuousReplay = continuousReplay + tmpChar;
                    }
                    if (recieveDone)
                    {
                        recievedMessageString = continuousReplay + ">\r";
                        continuousReplay = null;
                    }
                    break;
                default:
                    break;
            }
            return recievedMessageString;
        }
    }
}
