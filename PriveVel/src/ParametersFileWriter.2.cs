/*
 * Writes parameters to a text file as one name=value line each, so ("Speed", 1500) gives
 * "Speed=1500". The constructor creates or overwrites the file, every line is flushed at once, and
 * Close must be called to release it.
 */
using ControllerCommands;
using System;
using System.Globalization;
using System.IO;

namespace PriveVel
  {
  public class ParametersFileWriter
    {
    #region DATA MEMBERS

    private StreamWriter m_FileWriter = null;

    #endregion

    #region CONSTRUCTORS

    public ParametersFileWriter( string parametersFilePath , string controllerType , string controllerVersion )
      {
      m_FileWriter = new StreamWriter( parametersFilePath );
      AddHeaderToFile( controllerType , controllerVersion );
      }

    #endregion

    #region METHODS
    private void AddHeaderToFile( string controllerType , string controllerVersion )
      {
      IFormatProvider provider = new CultureInfo( "en-US" , true );
      }

    public void AddParameter( string message , int data )
      {
      message += "=" + data.ToString();
      m_FileWriter.WriteLine( message );
      m_FileWriter.Flush();
      }

    public void Close()
      {
      m_FileWriter.Close();
      }
    #endregion
    }
  }
