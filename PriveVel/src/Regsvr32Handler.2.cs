/*
 * Runs Regsvr32.exe to register or unregister COM server files, and can find and unregister every
 * in-process server whose registry path contains given text. Each launch is silent and asks for
 * elevation. Process.Start returns once the process has started, so success here means regsvr32
 * was launched, not that it finished or succeeded. Failures are rethrown as the nested exception
 * types.
 */
using System;
using System.Diagnostics;

using Microsoft.Win32;


namespace PriveVel
  {
  public class Regsvr32Handler
    {
     public class Regsvr32Handler_RegisterFailed_Exception : Exception
      {
      public Regsvr32Handler_RegisterFailed_Exception( string message ) : base( message ) { }
      }

    public class Regsvr32Handler_UnRegisterFailed_Exception : Exception
      {
      public Regsvr32Handler_UnRegisterFailed_Exception( string message ) : base( message ) { }
      }

    public class Regsvr32Handler_UnRegisterAllChartControlOcx_Exception : Exception
      {
      public Regsvr32Handler_UnRegisterAllChartControlOcx_Exception( string message ) : base( message ) { }
      }

    public static void UnRegister( string fileToUnRegister )
      {
      try
        {
        Process regsvr32Process = new Process();
        regsvr32Process.StartInfo.FileName = "Regsvr32.exe";
        regsvr32Process.StartInfo.Verb = "runas"; // indicates to elevate privileges
        regsvr32Process.StartInfo.Arguments = "/s /u \"" + fileToUnRegister + "\""; // is /s silent /u unregister , whatever u pass to dll file
        regsvr32Process.StartInfo.UseShellExecute = true; // must start shel to elebvate privileges
        bool bRet = regsvr32Process.Start();
        if( bRet == false )
          {
          // This throw happens inside the try, so the catch below wraps it again in the same type,
          // keeping only its message.
          throw new Regsvr32Handler_UnRegisterFailed_Exception( "Ret if false" );
          }
        }
      catch( Exception exc )
        {
        // Every failure, including a refused elevation prompt, becomes this type carrying only the
        // original message; the inner exception and its type are not kept.
        throw new Regsvr32Handler_UnRegisterFailed_Exception( exc.Message );
        }
      }

    public static void Register( string fileToUnRegister )
      {
      try
        {
        Process regsvr32Process = new Process();
        regsvr32Process.StartInfo.FileName = "Regsvr32.exe";
        regsvr32Process.StartInfo.Verb = "runas"; // indicates to elevate privileges
        regsvr32Process.StartInfo.Arguments = "/s \"" + fileToUnRegister + "\"";
        regsvr32Process.StartInfo.UseShellExecute = true; // must start shel to elebvate privileges
        bool bRet = regsvr32Process.Start();
        if( bRet == false )
          {
          throw new Regsvr32Handler_RegisterFailed_Exception( "Ret if false" );
          }
        }
      catch( Exception exc )
        {
        throw new Regsvr32Handler_RegisterFailed_Exception( exc.Message );
        }
      }

    /// <summary>
    /// Scans every subkey of HKEY_CLASSES_ROOT\CLSID and unregisters each path found in an
    /// InprocServer32 value that contains the given text.
    /// </summary>
    public static void UnRegisterAllChartControlOcx( string fileToUnRegister )
      {
      try
        {
        RegistryKey key1 = Registry.ClassesRoot;
        
        // get the CLSID key
        RegistryKey key2 = key1.OpenSubKey( "CLSID" );

        // set all sub keys
        string[] clsidSubKeys = key2.GetSubKeyNames();
        foreach( string subKey in clsidSubKeys )
          {
          RegistryKey currentSubKey = key2.OpenSubKey( subKey );
          // Skips subkeys that cannot be opened or whose names lack braces, which leaves the
          // GUID-style class IDs.
          if (currentSubKey == null || currentSubKey.Name.Contains("{") == false || currentSubKey.Name.Contains("}") == false)
            continue;

          RegistryKey InProcServer32SubKey = currentSubKey.OpenSubKey( "InprocServer32" );
          if( InProcServer32SubKey != null )
            {
            string[] InProcServer32SubKeyValueNames = InProcServer32SubKey.GetValueNames();
            foreach( string InProcServer32SubKeyValueNames_s in InProcServer32SubKeyValueNames )
              {
              Object InProcServer32SubKeyValue = InProcServer32SubKey.GetValue( InProcServer32SubKeyValueNames_s );
              if( InProcServer32SubKeyValue == null )
                continue;

              if( InProcServer32SubKeyValue.GetType().Name == "String" )
                {
                // Contains is a case-sensitive substring test, so "chart.ocx" does not match
                // "CHART.OCX". The whole stored path, not the argument, is passed on, and each
                // match starts its own regsvr32.
                if( ((string) InProcServer32SubKeyValue ).Contains( fileToUnRegister ) )
                  {
                  UnRegister( (string) InProcServer32SubKeyValue );
                  }
                }
              }
            }
          }
        }
      catch( Regsvr32Handler_UnRegisterFailed_Exception )
        {
        // Rethrows UnRegister failures unchanged so they keep their own type. Any other error,
        // such as a missing CLSID key, is wrapped below.
        throw;
        }
      catch( Exception exc )
        {
        throw new Regsvr32Handler_UnRegisterAllChartControlOcx_Exception( exc.Message );
        }
      }
    }
  }
