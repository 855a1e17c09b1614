/*
 * Describes one controller message, a command or a parameter, and loads the whole catalogue of
 * them from an XML file. ReadParametersFromXmlFile turns each Message node into an instance of
 * this class and returns them in file order. As a side effect it rebuilds two static lookup maps,
 * which test reads later. ReadArrayParametersFromXmlFile walks the same nodes on its own and only
 * records array names and sizes into LanleRia.Parameter. ToString turns one instance's flags and
 * limits into the tab-aligned text block shown to the user.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ControllerCommands;

namespace PriveVel
  {
  public class FenreRelControllerData
    {
    /// <summary>
    /// Three-state flag used for every yes/no field. NA is 0, so it is also the value of any flag
    /// whose node is missing from the XML or holds text other than "0" or "1". Code that tests only
    /// for True treats NA as no, and code that tests only for False treats it as yes.
    /// </summary>
    public enum BoolData
      {
      NA = 0, 
      True , 
      False 
      }

    public int CANCode = 0;
    public string Mnemonic;
    public BoolData IsCommand;
    public BoolData ParamWithFunc;
    public BoolData ReadOnly;
    public BoolData OKInMotion;
    public BoolData OKMotorOn;
    public BoolData IsArray;
    public BoolData IsSaveToFlash;
    public BoolData IsAxisRelated;

    public int MaxArrayIndex = 0;
    public int MinValue = 0;
    public int MaxValue = 0;

    public int InUserUnits = 0;
    public int Implemented = 0;
    public int DefaultValue = 0;
    public int ScalingFact = 0;

    /// <summary>
    /// True only when IsCommand is exactly False, so an NA command flag yields False here, although
    /// ToString labels the same message a Parameter.
    /// </summary>
    public BoolData IsParameter
      {
      get { if( IsCommand == BoolData.False ) return BoolData.True; else return BoolData.False; }
      }

    /// <summary>
    /// Same bit layout as FenreRelCanDescriptionBuilder.GetCanDescription, but the index is added
    /// only when IsArray is True; code 5, axis 1, index 3 on an array gives 5 + 1024 + 196608 =
    /// 197637.
    /// </summary>
    public int GetCanMessage(int axisIndex , int arrayIndex)
      {
      int message = CANCode;
      message += axisIndex << 10;
      if( IsArray == BoolData.True )
        {
        message += arrayIndex << 16;
        }
      return message;
      }

    #region ParametersList

    /// <summary>
    /// Filled by ReadParametersFromXmlFile and replaced on each call; it is null until the first
    /// call, so test cannot be used before it. Keyed by CAN code, it holds the first message read
    /// with that code.
    /// </summary>
    static Dictionary<int , FenreRelControllerData> m_CANCodeToData = null;
    /// <summary>
    /// Maps a mnemonic to its CAN code and is rebuilt alongside m_CANCodeToData in the same step.
    /// </summary>
    static Dictionary<string , int> m_CANCodeFromName = null;

    /// <summary>
    /// Parses every Message node into a new instance and returns them in file order. Node names not
    /// matched below are ignored, and fields without a node keep their defaults of 0 or NA.
    /// </summary>
    public static List<FenreRelControllerData> ReadParametersFromXmlFile( string parametersFileNmae)
      {
      List<FenreRelControllerData> returnVal = new List<FenreRelControllerData>();

      string XmlFilePath = parametersFileNmae;
      CyleZoXmlHandler xmlHandle = new CyleZoXmlHandler( XmlFilePath );
      // Each inner list holds one Message node's child elements as name/text pairs.
      List<List<CyleZoXmlHandler.TextNodeData>> messagesList = xmlHandle.ReadSubNodesTextNodes( "ControllerCommand/MessagesList/Message" );

      // read the list to get messages list
      m_CANCodeToData = new Dictionary<int ,FenreRelControllerData>();
      m_CANCodeFromName = new Dictionary<string , int>();
      foreach( List<CyleZoXmlHandler.TextNodeData> messagesListMessage in messagesList )
        {
        FenreRelControllerData currentMessage = new FenreRelControllerData();
        // Flag nodes map "1" to True, "0" to False and any other text to NA. The XML names
        // SaveToFlash and AxisRelated fill IsSaveToFlash and IsAxisRelated.
        foreach( CyleZoXmlHandler.TextNodeData messagesListMessageContents in messagesListMessage )
          {
          if( messagesListMessageContents.m_NodeName == "CANCode" )
            {
            // Convert.ToInt32 throws FormatException on non-numeric text. That ends the whole read
            // with no list returned and the static maps partly filled, and the same holds for each
            // numeric node below.
            currentMessage.CANCode = Convert.ToInt32( messagesListMessageContents.m_NodeText );
            }
          else if( messagesListMessageContents.m_NodeName == "Mnemonic" )
            {
            currentMessage.Mnemonic = messagesListMessageContents.m_NodeText;
            }
          else if( messagesListMessageContents.m_NodeName == "IsCommand" )
            {
            if( messagesListMessageContents.m_NodeText == "1")
              {
              currentMessage.IsCommand = FenreRelControllerData.BoolData.True;
              }
            else if( messagesListMessageContents.m_NodeText == "0" )
              {
              currentMessage.IsCommand = FenreRelControllerData.BoolData.False;
              }
            else
              {
              currentMessage.IsCommand = FenreRelControllerData.BoolData.NA;
              }
            }
          else if( messagesListMessageContents.m_NodeName == "ParamWithFunc" )
            {
            if( messagesListMessageContents.m_NodeText == "1" )
              {
              currentMessage.ParamWithFunc = FenreRelControllerData.BoolData.True;
              }
            else if( messagesListMessageContents.m_NodeText == "0" )
              {
              currentMessage.ParamWithFunc = FenreRelControllerData.BoolData.False;
              }
            else
              {
              currentMessage.ParamWithFunc = FenreRelControllerData.BoolData.NA;
              }
            }
          else if( messagesListMessageContents.m_NodeName == "ReadOnly" )
            {
            if( messagesListMessageContents.m_NodeText == "0" )
              {
              currentMessage.ReadOnly = FenreRelControllerData.BoolData.False;
              }
            else if( messagesListMessageContents.m_NodeText == "1" )
              {
              currentMessage.ReadOnly = FenreRelControllerData.BoolData.True;
              }
            else
              {
              currentMessage.ReadOnly = FenreRelControllerData.BoolData.NA;
              }
            }
          else if( messagesListMessageContents.m_NodeName == "OKInMotion" )
            {
            if( messagesListMessageContents.m_NodeText == "0" )
              {
              currentMessage.OKInMotion = FenreRelControllerData.BoolData.False;
              }
            else if( messagesListMessageContents.m_NodeText == "1" )
              {
              currentMessage.OKInMotion = FenreRelControllerData.BoolData.True;
              }
            else
              {
              currentMessage.OKInMotion = FenreRelControllerData.BoolData.NA;
              }
            }
          else if( messagesListMessageContents.m_NodeName == "OKMotorOn" )
            {
            if( messagesListMessageContents.m_NodeText == "0" )
              {
              currentMessage.OKMotorOn = FenreRelControllerData.BoolData.False;
              }
            else if( messagesListMessageContents.m_NodeText == "1" )
              {
              currentMessage.OKMotorOn = FenreRelControllerData.BoolData.True;
              }
            else
              {
              currentMessage.OKMotorOn = FenreRelControllerData.BoolData.NA;
              }
            }
          else if( messagesListMessageContents.m_NodeName == "IsArray" )
            {
            if( messagesListMessageContents.m_NodeText == "0" )
              {
              currentMessage.IsArray = FenreRelControllerData.BoolData.False;
              }
            else if( messagesListMessageContents.m_NodeText == "1" )
              {
              currentMessage.IsArray = FenreRelControllerData.BoolData.True;
              }
            else
              {
              currentMessage.IsArray = FenreRelControllerData.BoolData.NA;
              }
            }
          else if( messagesListMessageContents.m_NodeName == "SaveToFlash" )
            {
            if( messagesListMessageContents.m_NodeText == "0" )
              {
              currentMessage.IsSaveToFlash = FenreRelControllerData.BoolData.False;
              }
            else if( messagesListMessageContents.m_NodeText == "1" )
              {
              currentMessage.IsSaveToFlash = FenreRelControllerData.BoolData.True;
              }
            else
              {
              currentMessage.IsSaveToFlash = FenreRelControllerData.BoolData.NA;
              }
            }
          else if( messagesListMessageContents.m_NodeName == "AxisRelated" )
            {
            if( messagesListMessageContents.m_NodeText == "0" )
              {
              currentMessage.IsAxisRelated = FenreRelControllerData.BoolData.False;
              }
            else if( messagesListMessageContents.m_NodeText == "1" )
              {
              currentMessage.IsAxisRelated = FenreRelControllerData.BoolData.True;
              }
            else
              {
              currentMessage.IsAxisRelated = FenreRelControllerData.BoolData.NA;
              }
            }
          else if( messagesListMessageContents.m_NodeName == "MaxArrayIndex" )
            {
            currentMessage.MaxArrayIndex = Convert.ToInt32( messagesListMessageContents.m_NodeText );
            }
          else if( messagesListMessageContents.m_NodeName == "MinValue" )
            {
            currentMessage.MinValue = Convert.ToInt32( messagesListMessageContents.m_NodeText );
            }
          else if( messagesListMessageContents.m_NodeName == "MaxValue" )
            {
            currentMessage.MaxValue = Convert.ToInt32( messagesListMessageContents.m_NodeText );
            }
          else if( messagesListMessageContents.m_NodeName == "InUserUnits" )
            {
            currentMessage.InUserUnits = Convert.ToInt32( messagesListMessageContents.m_NodeText );
            }
          else if( messagesListMessageContents.m_NodeName == "Implemented" )
            {
            currentMessage.Implemented = Convert.ToInt32( messagesListMessageContents.m_NodeText );
            }
          else if( messagesListMessageContents.m_NodeName == "DefaultValue" )
            {
            currentMessage.DefaultValue = Convert.ToInt32( messagesListMessageContents.m_NodeText );
            }
          else if( messagesListMessageContents.m_NodeName == "ScalingFact" )
            {
            currentMessage.ScalingFact = Convert.ToInt32( messagesListMessageContents.m_NodeText );
            }
          }
        // Added to the list before the map inserts, so a message with a repeated code or mnemonic
        // still appears in the returned list.
        returnVal.Add( currentMessage );
        // Dictionary.Add throws on a duplicate key or a null mnemonic, and the empty catch
        // swallows it. For example, two messages with code 7 leave only the first in both maps,
        // because the first Add throws before the name insert runs. A new code with a repeated
        // mnemonic enters only the code map.
        try
          {
          m_CANCodeToData.Add( currentMessage.CANCode , currentMessage );
          m_CANCodeFromName.Add( currentMessage.Mnemonic , currentMessage.CANCode );
          }
        catch { }
        }
      return returnVal;
      }

    /// <summary>
    /// Rebuilds LanleRia.Parameter.m_arrayData from the same Message nodes, storing each array
    /// message's mnemonic with its MaxArrayIndex. It works through the shared static fields
    /// m_arrayName and m_arraySize rather than local variables.
    /// </summary>
    public static void ReadArrayParametersFromXmlFile( string parametersFileNmae )
      {
      // Cleared first, so after a failed parse the map holds only the entries read before the
      // failure.
      LanleRia.Parameter.m_arrayData.Clear();

      string XmlFilePath = parametersFileNmae;

      CyleZoXmlHandler xmlHandle = new CyleZoXmlHandler( XmlFilePath );
      List<List<CyleZoXmlHandler.TextNodeData>> messagesList = xmlHandle.ReadSubNodesTextNodes( "ControllerCommand/MessagesList/Message" );

      // read the list to get messages list
      FenreRelControllerData currentMessage;
      foreach( List<CyleZoXmlHandler.TextNodeData> messagesListMessage in messagesList )
        {
        currentMessage = new FenreRelControllerData();
        foreach( CyleZoXmlHandler.TextNodeData messagesListMessageContents in messagesListMessage )
          {          
          // Relies on Mnemonic coming before MaxArrayIndex inside a Message. The size is paired
          // with whatever name m_arrayName holds at that moment, which would otherwise be the
          // previous message's name.
          if( messagesListMessageContents.m_NodeName == "Mnemonic" )
            {
            LanleRia.Parameter.m_arrayName = messagesListMessageContents.m_NodeText;
            }
          else if( messagesListMessageContents.m_NodeName == "MaxArrayIndex" )
            {
            LanleRia.Parameter.m_arraySize = Convert.ToInt32( messagesListMessageContents.m_NodeText );
            // Only sizes above zero are recorded, so a message with MaxArrayIndex 0 adds nothing.
            if( LanleRia.Parameter.m_arraySize > 0 )
              {
              LanleRia.Parameter.m_arrayData.Add( LanleRia.Parameter.m_arrayName ,
                          LanleRia.Parameter.m_arraySize );
              }
            }
          }
        }
      }

    #endregion

    /// <summary>
    /// Looks up the mnemonic for a code, shows it in a message box and returns it; an unknown code
    /// shows and returns an empty string. m_CANCodeToData must have been built by
    /// ReadParametersFromXmlFile first.
    /// </summary>
    public static string test(int code)
      {
      string temp = "";
      if( m_CANCodeToData.ContainsKey( code ) )
        {
        temp = m_CANCodeToData[ code ].Mnemonic;
        }
      MessageBox.Show( temp );
      return temp;
      }

    /// <summary>
    /// Builds a multi-line, tab-aligned description. Each flag prints its positive wording only for
    /// True, so False and NA both read as Parameter, Read / Write or No. The "#,#0" format groups
    /// the limits with the current culture's separator, so 1234567 prints as 1,234,567 under en-US
    /// and 0 prints as 0.
    /// </summary>
    public override string ToString()
      {
      string messageDescription = "Mnemonic: \t\t\t" + Mnemonic;
      messageDescription += "\r\nCAN code: \t\t\t" + CANCode.ToString();
      
      // get type
      messageDescription += "\r\n\r\nType: \t\t\t\t";
      if (IsCommand == FenreRelControllerData.BoolData.True)
        {
        messageDescription += "Command\r\n";
        }
      else
        {
        messageDescription += "Parameter\r\n";
        }

      // get readonly
      messageDescription += "Access: \t\t\t\t";
      if( ReadOnly == FenreRelControllerData.BoolData.True )
        {
        messageDescription += "Read only" + "\r\n\r\n";
        }
      else
        {
        messageDescription += "Read / Write" + "\r\n\r\n";
        }

      // get allowed in motion
      messageDescription += "Allowed in motion: \t\t";
      if( OKInMotion == FenreRelControllerData.BoolData.True )
        {
        messageDescription += "Yes" + "\r\n";
        }
      else
        {
        messageDescription += "No" + "\r\n";
        }

      // get allowed with motor on
      messageDescription += "Allowed with motor on: \t\t";
      if( OKMotorOn == FenreRelControllerData.BoolData.True )
        {
        messageDescription += "Yes" + "\r\n\r\n";
        }
      else
        {
        messageDescription += "No" + "\r\n\r\n";
        }

      // get array
      if( IsArray == FenreRelControllerData.BoolData.True )
        {
        // This line appears only for True arrays and shows a range starting at 1, so MaxArrayIndex
        // 8 prints "1 : 8".
        messageDescription += "Array with index range of: \t\t";
        messageDescription += "1" + " : " + MaxArrayIndex.ToString() + "\r\n\r\n";
        }

      // get save to flash
      messageDescription += "Save to flash: \t\t\t";
      if( IsSaveToFlash == FenreRelControllerData.BoolData.True )
        {
        messageDescription += "Yes" + "\r\n\r\n";
        }
      else
        {
        messageDescription += "No" + "\r\n\r\n";
        }

      // get axis related
      messageDescription += "Axis related: \t\t\t";
      if( IsAxisRelated == FenreRelControllerData.BoolData.True )
        {
        messageDescription += "Yes" + "\r\n\r\n";
        }
      else
        {
        messageDescription += "No" + "\r\n\r\n";
        }

      // get min value
      messageDescription += "Min value: \t\t\t" + MinValue.ToString( "#,#0" ) + "\r\n";
      // get max value
      messageDescription += "Max value: \t\t\t" + MaxValue.ToString( "#,#0" ) + "\r\n";
      // get default value
      messageDescription += "Default value: \t\t\t" + DefaultValue.ToString( "#,#0" ) + "\r\n\r\n";

      // get in user units
      switch( InUserUnits )
        {
        // InUserUnits values 0 to 3 each add a units line, and any other value adds no units line
        // at all.
        case 0:
          {
          messageDescription += "User units: \t\t\t" + "No user units" + "\r\n\r\n";
          break;
          }
        case 1:
          {
          messageDescription += "User units: \t\t\t" + "In user units" + "\r\n\r\n";
          break;
          }
        case 2:
          {
          messageDescription += "User units: \t\t\t" + "Aux user units" + "\r\n\r\n";
          break;
          }
        case 3:
          {
          messageDescription += "User units: \t\t\t" + "Pulse direction user units" + "\r\n\r\n";
          break;
          }
        default:
          {
          break;
          }
        }

      //get implementation status
      messageDescription += "Implementation status: \t\t";
      // Values 1 and 2 print the same text and 0 means future work. Every other value, negatives
      // included, prints Not implemented.
      switch( Implemented )
        {
        case 0:
          {
          messageDescription += "For future implementation" + "\r\n\r\n";
          break;
          }
        case 1:
          {
          messageDescription += "Implemented" + "\r\n\r\n";
          break;
          }
        case 2:
          {
          messageDescription += "Implemented" + "\r\n\r\n";
          break;
          }
        default:
          {
          messageDescription += "Not implemented" + "\r\n\r\n";
          break;
          }
        }
      return messageDescription;
      }
    }
  }
