/*
 * Registers and unregisters COM servers by launching Regsvr32.exe through the shell with the runas
 * verb, which requests elevation. UnRegisterAllChartControlOcx searches the registry class entries
 * for servers whose path contains a given text and hands each full path to UnRegister. Failures
 * leave as one of the three nested exception types, carrying the underlying message.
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
            public Regsvr32Handler_RegisterFailed_Exception(string message) : base(message) { }
        }
        public class Regsvr32Handler_UnRegisterFailed_Exception : Exception
        {
            public Regsvr32Handler_UnRegisterFailed_Exception(string message) : base(message) { }
        }
        public class Regsvr32Handler_UnRegisterAllChartControlOcx_Exception : Exception
        {
            public Regsvr32Handler_UnRegisterAllChartControlOcx_Exception(string message) : base(message) { }
        }

        /// <summary>
        /// Runs Regsvr32.exe /s /u "path" silently and returns without waiting, so success means
        /// only that the process started, not that unregistration worked. Any exception, including
        /// a refused elevation, is rewrapped with its message. The explicit throw for a false Start
        /// is caught by the same handler and rewrapped with the message "Ret if false".
        /// </summary>
        public static void UnRegister(string fileToUnRegister)
        {
            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                Process process = new Process();
                processStartInfo.FileName = "Regsvr32.exe";
                processStartInfo.Verb = "runas";
                processStartInfo.Arguments = "/s" + " /u \"" + fileToUnRegister + "\"";
                processStartInfo.UseShellExecute = true;
                process.StartInfo = processStartInfo;
                bool result = process.Start();
                if (result == false)
                {
                    throw new Regsvr32Handler_UnRegisterFailed_Exception("Ret if false");
                }
            }
            catch (Exception excep)
            {
                throw new Regsvr32Handler_UnRegisterFailed_Exception(excep.Message);
            }

        }

        /// <summary>
        /// Same launch as UnRegister without /u; the parameter holds the file to register.
        /// </summary>
        public static void Register(string fileToUnRegister)
        {
            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                Process process = new Process();
                processStartInfo.FileName = "Regsvr32.exe";
                processStartInfo.Verb = "runas";
                processStartInfo.Arguments = "/s \"" + fileToUnRegister + "\"";
                processStartInfo.UseShellExecute = true;
                process.StartInfo = processStartInfo;
                bool result = process.Start();
                if (result == false)
                {
                    throw new Regsvr32Handler_RegisterFailed_Exception("Ret if false");
                }
            }
            catch (Exception excep)
            {
                throw new Regsvr32Handler_RegisterFailed_Exception(excep.Message);
            }
        }

        public static void UnRegisterAllChartControlOcx(string fileToUnRegister)
        {
            try
            {
                // Scans HKEY_CLASSES_ROOT\CLSID. subKey.Name is the full key path, so the brace
                // test looks for a CLSID-style name anywhere in it.
                RegistryKey root = Registry.ClassesRoot.OpenSubKey("CLSID");
                string[] subKeys = root.GetSubKeyNames();

                foreach (string subKeyName in subKeys)
                {
                    RegistryKey subKey = root.OpenSubKey(subKeyName);
                    if (subKey != null)
                    {
                        if ((subKey.Name.Contains("{") == true) && (subKey.Name.Contains("}") == true))
                        {
                            RegistryKey subKeyInner = subKey.OpenSubKey("InprocServer32");
                            if (subKeyInner != null)
                            {
                                string[] subKeyInnerNames = subKeyInner.GetValueNames();
                                foreach (string subKeyInnerName in subKeyInnerNames)
                                {
                                    object subKeyInnerValue = subKeyInner.GetValue(subKeyInnerName);
                                    if ((subKeyInnerValue != null) && (subKeyInnerValue.GetType().Name == "String"))
                                    {
                                        // Case-sensitive substring match. Each InprocServer32
                                        // string value containing the text starts its own elevated
                                        // Regsvr32 process, so one call may prompt several times.
                                        if (((subKeyInnerValue as string).Contains(fileToUnRegister)) == true)
                                        {
                                            UnRegister(subKeyInnerValue as string);
                                            
                                        }
                                    }
                                }
                            }
                                  
                        }
                    }
                }
            }
            catch (Regsvr32Handler_UnRegisterFailed_Exception)
            {
                throw;
            }
            catch (Exception excep)
            {
                throw new Regsvr32Handler_UnRegisterAllChartControlOcx_Exception(excep.Message);
            }
        }


    }
}
