/*
 * A single shared holder for the loaded message catalogue: the message list, lookups by mnemonic
 * and by CAN code, all mnemonics and the message categories. Nothing here fills them. They start
 * null and are set from outside through the properties, and the query methods read them back.
 */
using ControllerCommands;
using System;
using System.Collections.Generic;
using LanleRia;



namespace PriveVel
  {
  public class FenreRelControllerDataContainer
    {
    #region DATA_MEMBERS
    private List<FenreRelControllerData> m_ControllerMessagesList;
    private Dictionary<string, FenreRelControllerData> m_MnemonicToData;
    private Dictionary<int, FenreRelControllerData> m_CanCodeToData;
    private List<string> m_allMessagesMnemonic;
    private List<FenreRelMessageCategory> m_CategoriesList;
    #endregion

    #region CLASS_VARIABLES
    private static FenreRelControllerDataContainer m_Instance;
    #endregion

    public List<FenreRelControllerData> ControllerMessagesList
      {
      get { return m_ControllerMessagesList; }
      set { m_ControllerMessagesList = value; }
      }

    public Dictionary<string, FenreRelControllerData> MnemonicToData
      {
      get { return m_MnemonicToData; }
      set { m_MnemonicToData = value; }
      }

    public Dictionary<int, FenreRelControllerData> CanCodeToData
      {
      get { return m_CanCodeToData; }
      set { m_CanCodeToData = value; }
      }

    public List<string> AllMessagesMnemonic
      {
      get { return m_allMessagesMnemonic; }
      set { m_allMessagesMnemonic = value; }
      }

    public List<FenreRelMessageCategory> CategoriesList
      {
      get { return m_CategoriesList; }
      set { m_CategoriesList = value; }
      }
    #region CONSTRACTORS
    /// <summary>
    /// Created on first access. ZeroInstance drops it, so the next access builds a new, empty
    /// container.
    /// </summary>
    public static FenreRelControllerDataContainer Instance
      {
      get
        {
        if( m_Instance == null )
          {
          m_Instance = new FenreRelControllerDataContainer();
          }
        return m_Instance;
        }
      }
    #endregion  
    #region DATA ACCESS PORTS
    /// <summary>
    /// Returns the message list of the first category whose name matches exactly, or null if none
    /// does. CategoriesList must be set first, since iterating a null list throws.
    /// </summary>
    public List<string> GetCategoryCommandsList( string category )
      {
      foreach( FenreRelMessageCategory messageCategory in this.CategoriesList )
        {
        if( messageCategory.CategoryName == category )
          {
          return messageCategory.MessagesList;
          }
        }
      return null;
      }

    /// <summary>
    /// Returns null both when no map is set and when the mnemonic is absent, so callers cannot tell
    /// the two apart.
    /// </summary>
    public FenreRelControllerData GetDataFromMnemonic( string mnemonic )
      {
      if( this.MnemonicToData == null )
        {
        return null;
        }
      if( !this.MnemonicToData.ContainsKey( mnemonic ) )
        {
        return null;
        }
      return this.MnemonicToData[ mnemonic ];
      }
    public static void ZeroInstance()
      {
      m_Instance = null;
      }
    #endregion

    /// <summary>
    /// Always reads the shared Instance, not this object. The lookup uses the upper-case key
    /// "AINPORT", yet the returned text keeps the mixed-case "AInPort", with "[1]" appended only
    /// when that entry is an array. An empty string comes back only when no map is set.
    /// </summary>
    public string GetInPortMessage()
      {
      if( Instance.MnemonicToData == null )
        {
        return "";
        }
      string inport = "AInPort";
      if( Instance.MnemonicToData.ContainsKey( "AInPort".ToUpper() ) )
        {
        FenreRelControllerData cData = Instance.MnemonicToData[ "AInPort".ToUpper() ];
        if( cData.IsArray == FenreRelControllerData.BoolData.True )
          {
          inport += "[" + 1 + "]";
          }
        }
      return inport;
      }
    }
  }
