/*
 * Keeps named settings as text nodes under a Settings root element. The first Instance access runs
 * OpenSettingsFile, which creates the folders and a starter file when missing and loads the file
 * into a CyleZoXmlHandler. All later reads, writes and Save calls go to that handler. The numeric
 * getters turn blank or unparsable text into 0.
 */
using System;
using System.IO;
using System.Xml;

namespace PriveVel
  {
  /// <summary>
  /// Lazily created single instance over Settings.xml under
  /// Documents\CyleZoDriver\ApplicationData; every read and write goes through one XML
  /// handler, locked for each call.
  /// </summary>
  public class SettingsHandler
    {
    #region DATA MEMBERS
    static SettingsHandler m_Instance;
    CyleZoXmlHandler m_SettingsFile = null;
    #endregion

    #region CONSTRUCTORS

    /// <summary>
    /// Private, so the only way to get an object is through Instance.
    /// </summary>
    SettingsHandler()
      {
      OpenSettingsFile();
      }
    #endregion

    #region METHODS

    void OpenSettingsFile()
      {
      //Open settings file
      string filesPath = Environment.GetFolderPath( Environment.SpecialFolder.Personal );
      // Personal is the user's Documents folder, and each level is created if missing before going
      // deeper.
      filesPath += "\\CyleZoDriver";
      if( !Directory.Exists( filesPath ) )
        {
        Directory.CreateDirectory( filesPath );
        }

      // Getting application data path
      filesPath += "\\ApplicationData";
      if( !Directory.Exists( filesPath ) )
        {
        Directory.CreateDirectory( filesPath );
        }

      // Opening/Creating settings file
      if( !File.Exists( filesPath + "\\Settings.xml" ) )
        {
        CreateSettingsFile( filesPath );
        }

      // If the handler cannot load the file, for example because the XML is malformed, the file is
      // rewritten from scratch, losing every stored setting. A second failure is not caught.
      try
        {
        m_SettingsFile = new CyleZoXmlHandler( filesPath + "\\Settings.xml" );
        }
      catch
        {
        // error in xml file . recreate it
        CreateSettingsFile( filesPath );
        m_SettingsFile = new CyleZoXmlHandler( filesPath + "\\Settings.xml" );
        }
      }

    /// <summary>
    /// Overwrites any existing file with a root Settings element holding one ApplicationData_Path
    /// child set to the folder path. A null encoding makes XmlTextWriter write UTF-8.
    /// </summary>
    void CreateSettingsFile( string applicationDataPath )
      {
      XmlTextWriter xtw = new XmlTextWriter( applicationDataPath + "\\Settings.xml" , null );
      xtw.WriteStartDocument();
      xtw.WriteWhitespace( "\r\n" );
      xtw.WriteStartElement( "Settings" );
      xtw.WriteWhitespace( "\r\n" );
      xtw.WriteStartElement( "ApplicationData_Path" );
      xtw.WriteString( applicationDataPath );
      xtw.WriteEndElement();
      xtw.WriteEndElement();
      xtw.WriteEndDocument();
      xtw.Close();
      }

    #endregion

    #region PROPERTIES
    public static SettingsHandler Instance
      {
      get
        {
        if( m_Instance == null )
          {
          m_Instance = new SettingsHandler();
          }
        return m_Instance;
        }
      }

    #endregion
 
    #region PUBLIC METHODS
    public void SetSettingsData( string dataName , string dataValue )
      {
      // Locking the handler serialises all calls made through this instance.
      lock( m_SettingsFile )
        {
        // dataName is a path relative to the root, so "Window/Width" becomes
        // "Settings/Window/Width".
        m_SettingsFile.WriteNodeText( "Settings/" + dataName , dataValue , true );
        }
      }

    public string GetSettingsData( string dataName )
      {
      lock( m_SettingsFile )
        {
        string dataValue = m_SettingsFile.ReadTextNode( "Settings/" + dataName );
        return dataValue;
        }
      }

    public double GetDoubleSettingsData( string dataName )
      {
      lock( m_SettingsFile )
        {
        string dataValue = m_SettingsFile.ReadTextNode( "Settings/" + dataName );
        // Blank text returns 0.0 without attempting a parse.
        if( dataValue == "" )
          return 0.0;

        double retValue = 0.0;
        try
          {
          retValue = Convert.ToDouble( dataValue );
          }
        catch( FormatException )
          {
          return 0.0;
          }

        return retValue;
        }
      }

    public int GetInt32SettingsData( string dataName )
      {
      lock( m_SettingsFile )
        {
        string dataValue = m_SettingsFile.ReadTextNode( "Settings/" + dataName );
        if( dataValue == "" )
          return 0;

        int retValue = 0;
        // Parsing uses the current culture, and only FormatException is turned into 0. Text too
        // large for the type, such as "3000000000" here, throws OverflowException to the caller,
        // and the same holds for the double and Int64 getters.
        try
          {
          retValue = Convert.ToInt32( dataValue );
          }
        catch( FormatException )
          {
          return 0;
          }

        return retValue;
        }
      }

    public Int64 GetInt64SettingsData( string dataName )
      {
      lock( m_SettingsFile )
        {
        string dataValue = m_SettingsFile.ReadTextNode( "Settings/" + dataName );
        if( dataValue == "" )
          return 0;

        Int64 retValue = 0;
        try
          {
          retValue = Convert.ToInt64( dataValue );
          }
        catch( FormatException )
          {
          return 0;
          }

        return retValue;
        }
      }

    public void Save()
      {
      lock( m_SettingsFile )
        {
        m_SettingsFile.SaveXml();
        }
      }
    //class is defined as static. when exiting close it
    public void ZeroInstance()
      {
      // Clears the shared reference, so the next Instance call runs OpenSettingsFile again and
      // builds a new handler.
      m_Instance = null;
      }
    #endregion
    }
  }
