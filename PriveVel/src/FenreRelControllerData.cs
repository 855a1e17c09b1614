/*
 * Describes one controller message, either a command or a parameter, and loads the whole set from
 * an XML file. ReadParametersFromXmlFile walks every ControllerCommand/MessagesList/Message node
 * and turns each child text node into a field. It returns the records in file order and also
 * refills two static lookup maps, one keyed by CAN code and one by mnemonic; test reads the code
 * map, so it needs a prior load. ReadArrayParametersFromXmlFile reads the same nodes again but
 * only pushes mnemonic and array size into static fields of LanleRia.Parameter. GetCanMessage
 * packs axis and array index around CANCode, and ToString renders a record as tab-aligned text.
 */
using System;
using System.Collections.Generic;

namespace PriveVel
{
    public class FenreRelControllerData
    {
        /// <summary>
        /// Three-state flag parsed from "1"/"0" text. NA is the first member, so it is the default
        /// of every BoolData field on a new record, and any flag absent from the XML node stays NA.
        /// </summary>
        public enum BoolData
        { 
            NA,
            True,
            False
        }

        /// <summary>
        /// Base message code. GetCanMessage adds axis and array bits on top of it, and it is the
        /// key in the static code map.
        /// </summary>
        public Int32 CANCode;
        public string Mnemonic;
        public BoolData IsCommand;
        public BoolData ParamWithFunc;    
        public BoolData ReadOnly;
        public BoolData OKInMotion;
        public BoolData OKMotorOn;
        public BoolData IsArray;
        public BoolData IsSaveToFlash;        
        public BoolData IsAxisRelated;        
        /// <summary>
        /// Upper bound of the array index. ToString shows the range as 1 to this value, and
        /// ReadArrayParametersFromXmlFile records an array only when this is above zero.
        /// </summary>
        public Int32 MaxArrayIndex;
        public Int32 MinValue;
        public Int32 MaxValue;
        /// <summary>
        /// Selects the user-units line in ToString: 0 none, 1 user, 2 aux, 3 pulse direction; any
        /// other value prints nothing.
        /// </summary>
        public Int32 InUserUnits;
        /// <summary>
        /// Status code rendered by ToString: 0 future, 1 or 2 implemented, anything else not
        /// implemented.
        /// </summary>
        public Int32 Implemented;
        public Int32 DefaultValue;
        public Int32 ScalingFact;

        /// <summary>
        /// Static maps shared by all instances and rebuilt by each ReadParametersFromXmlFile call.
        /// They stay null until the first call.
        /// </summary>
        static Dictionary<System.Int32, FenreRelControllerData> m_CANCodeToData;
        static Dictionary<System.String, System.Int32> m_CANCodeFromName;

        /// <summary>
        /// True only when IsCommand is exactly False. A command, or an NA IsCommand such as a node
        /// with no IsCommand element, reports False.
        /// </summary>
        public BoolData IsParameter
        {
            get
            {
                if (IsCommand == BoolData.False)
                {
                    return BoolData.True;
                }
                else
                {
                    return BoolData.False;
                }
            
            }           
        }

        /// <summary>
        /// Packs the message address: CANCode in the low bits, axisIndex added at bit 10 and, for
        /// arrays only, arrayIndex added at bit 16. Example: CANCode 5, axisIndex 1, arrayIndex 3
        /// on an array gives 5 + 1024 + 196608 = 197637; on a non-array the same call gives 1029.
        /// Values are added, not masked, so the axis field only holds 0 to 3 before it runs into
        /// the array bits.
        /// </summary>
        public Int32 GetCanMessage(int axisIndex, int arrayIndex)
        {
            int canMessage = CANCode;

            //axis index is tagged with two bits in locations 10-11
            canMessage += (axisIndex << 10);

            //array index is only tagged for arrays            
            if (IsArray == BoolData.True)
            {
                canMessage += (arrayIndex << 16);
            }

            return canMessage;
        }

        /// <summary>
        /// Parses every Message node into a new record and returns the records in file order. Child
        /// nodes are matched by exact, case-sensitive name. Unknown names are ignored, and a
        /// repeated name overwrites the earlier value.
        /// </summary>
        public static System.Collections.Generic.List<FenreRelControllerData> ReadParametersFromXmlFile(string parametersFileNmae)
        {
            System.Collections.Generic.List<FenreRelControllerData> parametersList = new System.Collections.Generic.List<FenreRelControllerData>();

            CyleZoXmlHandler xmlHandler = new CyleZoXmlHandler(parametersFileNmae);

            System.Collections.Generic.List<System.Collections.Generic.List<CyleZoXmlHandler.TextNodeData>> messageDataLists = 
                xmlHandler.ReadSubNodesTextNodes("ControllerCommand/MessagesList/Message");

            // Fresh maps on every call, so they reflect only the latest file.
            m_CANCodeToData = new System.Collections.Generic.Dictionary<System.Int32, FenreRelControllerData>();
            m_CANCodeFromName = new System.Collections.Generic.Dictionary<System.String, System.Int32>();

            foreach (System.Collections.Generic.List<CyleZoXmlHandler.TextNodeData> textNodeDataLists in messageDataLists)
            {
                FenreRelControllerData fenreRelControllerData = new FenreRelControllerData();

                foreach (CyleZoXmlHandler.TextNodeData textNodeData in textNodeDataLists)
                {
                    if (textNodeData.m_NodeName == "CANCode")
                    {
                        // Convert.ToInt32 throws FormatException on non-numeric text and nothing
                        // here catches it, so one bad numeric node aborts the whole load; the same
                        // holds for the other numeric fields.
                        fenreRelControllerData.CANCode = Convert.ToInt32(textNodeData.m_NodeText);
                    }
                    else if (textNodeData.m_NodeName == "Mnemonic")
                    {
                        fenreRelControllerData.Mnemonic = textNodeData.m_NodeText;
                    }
                    else if (textNodeData.m_NodeName == "IsCommand")
                    {
                        // Each flag maps "1" to True, "0" to False and any other text, such as
                        // "yes" or whitespace, to NA; the same pattern repeats for every BoolData
                        // field below.
                        if (textNodeData.m_NodeText == "1")
                        {
                            fenreRelControllerData.IsCommand = BoolData.True;
                        }
                        else if (textNodeData.m_NodeText == "0")
                        {
                            fenreRelControllerData.IsCommand = BoolData.False;
                        }
                        else
                        {
                            fenreRelControllerData.IsCommand = BoolData.NA;
                        }
                    }
                    else if (textNodeData.m_NodeName == "ParamWithFunc")
                    {
                        if (textNodeData.m_NodeText == "1")
                        {
                            fenreRelControllerData.ParamWithFunc = BoolData.True;
                        }
                        else if (textNodeData.m_NodeText == "0")
                        {
                            fenreRelControllerData.ParamWithFunc = BoolData.False;
                        }
                        else
                        {
                            fenreRelControllerData.ParamWithFunc = BoolData.NA;
                        }
                    }
                    else if (textNodeData.m_NodeName == "ReadOnly")
                    {
                        if (textNodeData.m_NodeText == "0")
                        {
                            fenreRelControllerData.ReadOnly = BoolData.False;
                        }
                        else if (textNodeData.m_NodeText == "1")
                        {
                            fenreRelControllerData.ReadOnly = BoolData.True;
                        }
                        else
                        {
                            fenreRelControllerData.ReadOnly = BoolData.NA;
                        }
                    }
                    else if (textNodeData.m_NodeName == "OKInMotion")
                    {
                        if (textNodeData.m_NodeText == "0")
                        {
                            fenreRelControllerData.OKInMotion = BoolData.False;
                        }
                        else if (textNodeData.m_NodeText == "1")
                        {
                            fenreRelControllerData.OKInMotion = BoolData.True;
                        }
                        else
                        {
                            fenreRelControllerData.OKInMotion = BoolData.NA;
                        }
                    }
                    else if (textNodeData.m_NodeName == "OKMotorOn")
                    {
                        if (textNodeData.m_NodeText == "0")
                        {
                            fenreRelControllerData.OKMotorOn = BoolData.False;
                        }
                        else if (textNodeData.m_NodeText == "1")
                        {
                            fenreRelControllerData.OKMotorOn = BoolData.True;
                        }
                        else
                        {
                            fenreRelControllerData.OKMotorOn = BoolData.NA;
                        }
                    }
                    else if (textNodeData.m_NodeName == "IsArray")
                    {
                        if (textNodeData.m_NodeText == "0")
                        {
                            fenreRelControllerData.IsArray = BoolData.False;
                        }
                        else if (textNodeData.m_NodeText == "1")
                        {
                            fenreRelControllerData.IsArray = BoolData.True;
                        }
                        else
                        {
                            fenreRelControllerData.IsArray = BoolData.NA;
                        }
                    }
                    else if (textNodeData.m_NodeName == "SaveToFlash")
                    {
                        // The XML element SaveToFlash fills IsSaveToFlash, and AxisRelated below
                        // fills IsAxisRelated.
                        if (textNodeData.m_NodeText == "0")
                        {
                            fenreRelControllerData.IsSaveToFlash = BoolData.False;
                        }
                        else if (textNodeData.m_NodeText == "1")
                        {
                            fenreRelControllerData.IsSaveToFlash = BoolData.True;
                        }
                        else
                        {
                            fenreRelControllerData.IsSaveToFlash = BoolData.NA;
                        }
                    }
                    else if (textNodeData.m_NodeName == "AxisRelated")
                    {
                        if (textNodeData.m_NodeText == "0")
                        {
                            fenreRelControllerData.IsAxisRelated = BoolData.False;
                        }
                        else if (textNodeData.m_NodeText == "1")
                        {
                            fenreRelControllerData.IsAxisRelated = BoolData.True;
                        }
                        else
                        {
                            fenreRelControllerData.IsAxisRelated = BoolData.NA;
                        }
                    }

                    else if (textNodeData.m_NodeName == "MaxArrayIndex")
                    {
                        fenreRelControllerData.MaxArrayIndex = Convert.ToInt32(textNodeData.m_NodeText);
                    }
                    else if (textNodeData.m_NodeName == "MinValue")
                    {
                        fenreRelControllerData.MinValue = Convert.ToInt32(textNodeData.m_NodeText);
                    }
                    else if (textNodeData.m_NodeName == "MaxValue")
                    {
                        fenreRelControllerData.MaxValue = Convert.ToInt32(textNodeData.m_NodeText);
                    }
                    else if (textNodeData.m_NodeName == "InUserUnits")
                    {
                        fenreRelControllerData.InUserUnits = Convert.ToInt32(textNodeData.m_NodeText);
                    }
                    else if (textNodeData.m_NodeName == "Implemented")
                    {
                        fenreRelControllerData.Implemented = Convert.ToInt32(textNodeData.m_NodeText);
                    }

                    else if (textNodeData.m_NodeName == "DefaultValue")
                    {
                        fenreRelControllerData.DefaultValue = Convert.ToInt32(textNodeData.m_NodeText);
                    }
                    else if (textNodeData.m_NodeName == "ScalingFact")
                    {
                        fenreRelControllerData.ScalingFact = Convert.ToInt32(textNodeData.m_NodeText);
                    }

                }

                // The record is listed before the map inserts, so it is returned even when those
                // inserts fail.
                parametersList.Add(fenreRelControllerData);

                // Dictionary.Add throws on a duplicate key or a null mnemonic, and the catch
                // swallows it, so the first record with a given code or mnemonic wins. If the code
                // insert succeeds but the mnemonic insert throws, the record stays in the code map
                // only.
                try
                {
                    m_CANCodeToData.Add(fenreRelControllerData.CANCode, fenreRelControllerData);
                    m_CANCodeFromName.Add(fenreRelControllerData.Mnemonic, fenreRelControllerData.CANCode);
                }
                catch
                {
                    //do nothing
                }
            }

            return parametersList;
        }

        /// <summary>
        /// Clears LanleRia.Parameter.m_arrayData and refills it with mnemonic-to-size pairs for
        /// each Message node whose MaxArrayIndex is above zero. It touches neither the static maps
        /// nor any returned list.
        /// </summary>
        public static void ReadArrayParametersFromXmlFile(string parametersFileNmae)
        {
            LanleRia.Parameter.m_arrayData.Clear();

            CyleZoXmlHandler xmlHandler = new CyleZoXmlHandler(parametersFileNmae);

            System.Collections.Generic.List<System.Collections.Generic.List<CyleZoXmlHandler.TextNodeData>> messageDataLists =
                xmlHandler.ReadSubNodesTextNodes("ControllerCommand/MessagesList/Message");

            foreach (System.Collections.Generic.List<CyleZoXmlHandler.TextNodeData> textNodeDataLists in messageDataLists)
            {
                FenreRelControllerData fenreRelControllerData = new FenreRelControllerData();

                foreach (CyleZoXmlHandler.TextNodeData textNodeData in textNodeDataLists)
                {
                    // The mnemonic waits in LanleRia.Parameter.m_arrayName until a MaxArrayIndex
                    // node arrives, so Mnemonic must precede MaxArrayIndex inside a Message node;
                    // otherwise the size is paired with the previous message's name.
                    if (textNodeData.m_NodeName == "Mnemonic")
                    {
                        LanleRia.Parameter.m_arrayName = textNodeData.m_NodeText;
                    }
                    else if (textNodeData.m_NodeName == "MaxArrayIndex")
                    {
                        LanleRia.Parameter.m_arraySize = Convert.ToInt32(textNodeData.m_NodeText);

                        // Zero or negative sizes mark non-arrays and are skipped.
                        if (LanleRia.Parameter.m_arraySize > 0)
                        {
                            LanleRia.Parameter.m_arrayData.Add(LanleRia.Parameter.m_arrayName, LanleRia.Parameter.m_arraySize);
                        }
                    }
                    
                }                
            }
        }

        /// <summary>
        /// Looks up the code in the static map filled by ReadParametersFromXmlFile, shows the
        /// mnemonic in a modal message box and returns it. An unknown code shows and returns an
        /// empty string. Before any load the map is null and the lookup throws.
        /// </summary>
        public static string test(Int32 code)
        {
            string str = "";

            if (m_CANCodeToData.ContainsKey(code))
            {
                str = m_CANCodeToData[code].Mnemonic;
            }

            System.Windows.Forms.MessageBox.Show(str);

            return str;
        }

        /// <summary>
        /// Builds a multi-line, tab-aligned summary with CRLF line ends. Each yes/no line tests
        /// only for True, so NA prints the same as False.
        /// </summary>
        public override string ToString()
        {
            string data;

            data = "Mnemonic: \t\t\t" + Mnemonic + "\r\n";
            data += "CAN code: \t\t\t" + CANCode + "\r\n\r\n";

           
            data += "Type: \t\t\t\t";
            // An NA IsCommand prints as Parameter here, although IsParameter returns False for it.
            if (IsCommand == BoolData.True)
            {
                data += "Command\r\n";
            }
            else
            {
                data += "Parameter\r\n";
            }

            data += "Access: \t\t\t\t";
            if (ReadOnly == BoolData.True)
            {
                data += "Read only\r\n\r\n";
            }
            else
            {
                data += "Read / Write\r\n\r\n";
            }

            data += "Allowed in motion: \t\t";
            if (OKInMotion == BoolData.True)
            {
                data += "Yes\r\n";
            }
            else
            {
                data += "No\r\n";
            }

            data += "Allowed with motor on: \t\t";
            if (OKMotorOn == BoolData.True)
            {
                data += "Yes\r\n\r\n";
            }
            else
            {
                data += "No\r\n\r\n";
            }

            // The array line appears only for arrays, and the range starts at 1; for example,
            // MaxArrayIndex 8 prints "1 : 8".
            if (IsArray == BoolData.True)
            {
                data += "Array with index range of: \t\t";
                data += "1 : " + MaxArrayIndex + "\r\n\r\n";
            }

            data += "Save to flash: \t\t\t";
            if (IsSaveToFlash == BoolData.True)
            {
                data += "Yes\r\n\r\n";
            }
            else
            {
                data += "No\r\n\r\n";
            }

            data += "Axis related: \t\t\t";
            if (IsAxisRelated == BoolData.True)
            {
                data += "Yes\r\n\r\n";
            }
            else
            {
                data += "No\r\n\r\n";
            }

            // The "#,#0" format groups thousands with the current culture's separator and always
            // shows at least one digit: 1234567 prints as 1,234,567 under en-US, and 0 prints as
            // 0.
            data += "Min value: \t\t\t" + MinValue.ToString("#,#0") + "\r\n";
            data += "Max value: \t\t\t" + MaxValue.ToString("#,#0") + "\r\n";
            data += "Default value: \t\t\t" + DefaultValue.ToString("#,#0") + "\r\n\r\n";

            // Only codes 0 to 3 add a user-units line; any other value leaves it out with no
            // placeholder.
            switch (InUserUnits)
            {
                case 0:
                    data += "User units: \t\t\tNo user units\r\n\r\n";
                    break;
                case 1:
                    data += "User units: \t\t\tIn user units\r\n\r\n";
                    break;
                case 2:
                    data += "User units: \t\t\tAux user units\r\n\r\n";
                    break;
                case 3:
                    data += "User units: \t\t\tPulse direction user units\r\n\r\n";
                    break;                
            }
            
            data += "Implementation status: \t\t";

            // Case 0 is future work, 1 and 2 both count as implemented, and every other value,
            // negatives included, falls to "Not implemented".
            switch (Implemented)
            {
                case 0:
                    data += "For future implementation\r\n\r\n";
                    break;
                case 1:
                case 2:
                    data += "Implemented\r\n\r\n";
                    break;
                default:
                    data += "Not implemented\r\n\r\n";
                    break;

            }

            return data;
        }


    }
}
