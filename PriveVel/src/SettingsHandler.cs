/*
 * On first Instance access the constructor makes sure the folder exists. It creates a default
 * Settings.xml when the file is missing and rebuilds it when it cannot be opened. Values live at
 * Settings/<name>. The typed getters read the text and convert it, falling back to 0 for empty or
 * badly formatted text, and each access to the handler locks it.
 */
using System;
using System.IO;
using System.Xml;

namespace PriveVel
{
    /// <summary>
    /// Lazily created singleton over Settings.xml in Documents\CyleZoDriver\ApplicationData.
    /// Every read and write goes through one CyleZoXmlHandler.
    /// </summary>
    public class SettingsHandler
    {
        private static SettingsHandler m_Instance = null;

        CyleZoXmlHandler m_SettingsFile = null;

        private SettingsHandler()
        {
            OpenSettingsFile();
        }

        private void OpenSettingsFile()
        {
            // Personal is the user's Documents folder; both directory levels are created if
            // needed.
            String fileName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            fileName += "\\CyleZoDriver";
            if (!Directory.Exists(fileName))
            {
                Directory.CreateDirectory(fileName);
            }
            fileName += "\\ApplicationData";
            if (!Directory.Exists(fileName))
            {
                Directory.CreateDirectory(fileName);
            }
            
            if (!File.Exists(fileName+"\\Settings.xml"))
            {
                CreateSettingsFile(fileName);
            }
            
            // If the handler cannot open the file, the file is overwritten with a fresh default,
            // losing every stored value, and opened once more; a second failure is not caught.
            try
            {
                m_SettingsFile = new CyleZoXmlHandler(fileName + "\\Settings.xml");
            }
            catch
            {
                //corruptes settings file           
                
                CreateSettingsFile(fileName);
                m_SettingsFile = new CyleZoXmlHandler(fileName + "\\Settings.xml");
            }

        }

        /// <summary>
        /// Writes an XML document with root Settings holding ApplicationData_Path, set to the
        /// folder path. A null encoding makes XmlTextWriter write UTF-8 and omit the encoding
        /// attribute.
        /// </summary>
        private void CreateSettingsFile(String applicationDataPath)
        { 
            XmlTextWriter settingsFile = new XmlTextWriter(applicationDataPath+"\\Settings.xml", null);
            settingsFile.WriteStartDocument();
            settingsFile.WriteWhitespace("\r\n");
            settingsFile.WriteStartElement("Settings");
            settingsFile.WriteWhitespace("\r\n");

            settingsFile.WriteStartElement("ApplicationData_Path");
            settingsFile.WriteString(applicationDataPath);
            settingsFile.WriteEndElement();
             
            settingsFile.WriteEndElement();
            settingsFile.WriteEndDocument();
            settingsFile.Close();
        }

        public static SettingsHandler Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new SettingsHandler();
                }
                return m_Instance;
            }
           

        }


        public void SetSettingsData(String dataName, String dataValue)
        {
           
            // Locking the shared handler object makes concurrent reads, writes and Save run one at
            // a time.
            lock (m_SettingsFile)
            {
                m_SettingsFile.WriteNodeText("Settings/" + dataName, dataValue, true);
            }
             

        }

        public String GetSettingsData(String dataName)
        {
           
            String ret;
            lock (m_SettingsFile)
            {
                ret = m_SettingsFile.ReadTextNode("Settings/" + dataName);
            }

            return ret;
        }

        public Double GetDoubleSettingsData(String dataName)
        {

            String ret;
            lock (m_SettingsFile)
            {
                ret = m_SettingsFile.ReadTextNode("Settings/" + dataName);
            }

            if (ret == "")
            {
                return 0.0;
            }

            Double val = 0.0;
            try
            {
                // Parses with the current culture's number format.
                val = Convert.ToDouble(ret);
            }
            catch (FormatException)
            {
                return 0;
            }

            return val;
        }

        public Int32 GetInt32SettingsData(String dataName)
        {

            String ret;
            lock (m_SettingsFile)
            {
                ret = m_SettingsFile.ReadTextNode("Settings/" + dataName);
            }

            if (ret == "")
            {
                return 0;
            }

            Int32 val = 0;

            try
            {
                // Only FormatException is caught, so an out-of-range value such as "3000000000"
                // still throws OverflowException to the caller; the Int64 getter behaves the same
                // way.
                val = Convert.ToInt32(ret);
            }
            catch (FormatException)
            {
                return 0;
            }

            return val;
        }

        public Int64 GetInt64SettingsData(String dataName)
        {

            String ret;
            lock (m_SettingsFile)
            {
                ret = m_SettingsFile.ReadTextNode("Settings/" + dataName);
            }

            if (ret == "")
            {
                return 0;
            }

            Int64 val = 0;
            try
            {
                val = Convert.ToInt64(ret);
            }
            catch (FormatException)
            {
                return 0;
            }

            return val;
        }


        /// <summary>
        /// Persists through SaveXml under the same lock as the setters and getters.
        /// </summary>
        public void Save()
        {
            lock (m_SettingsFile)
            {
                m_SettingsFile.SaveXml();
            }
           
        }

        /// <summary>
        /// Clears the static instance, although it is called on an instance. The next Instance
        /// access reopens the file, while references already held keep using the old handler.
        /// </summary>
        public void ZeroInstance()
        {
            m_Instance = null;
        }
    }
}
