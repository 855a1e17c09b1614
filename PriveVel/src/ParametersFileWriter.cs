/*
 * Writes parameter values as text lines of the form name=value; for example, AddParameter("SP",
 * 5000) writes SP=5000.
 */
using System.IO;
using System.Globalization;

namespace PriveVel
{
    public class ParametersFileWriter
    {
        StreamWriter m_FileWriter = null;

        public ParametersFileWriter(string parametersFilePath, string controllerType, string controllerVersion)
        {
            // StreamWriter creates or overwrites the file. Each AddParameter flushes, so lines
            // reach disk before Close.
            m_FileWriter = new StreamWriter(parametersFilePath);
            AddHeaderToFile(controllerType, controllerVersion);
        }

        private void AddHeaderToFile(string controllerType, string controllerVersion)
        {
            CultureInfo cultureInfo = new CultureInfo("en-US", true);
        }

        public void AddParameter(string message, int data)
        {
            message = message + "=" + data.ToString();

            m_FileWriter.WriteLine(message);
            m_FileWriter.Flush();
        }

        public void Close()
        {
            m_FileWriter.Close();
        }
    }
}
