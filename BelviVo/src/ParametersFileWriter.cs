/*
 * Writes parameters as name=value lines, undoing the reader's "A" prefix; the constructor opens
 * the file at the given path through StreamWriter.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BelviVo
{
    public class ParametersFileWriter
    {
        private StreamWriter m_FileWriter = null;


        public ParametersFileWriter(string parametersFilePath, string controllerType, string controllerVersion)
        {
            m_FileWriter = new StreamWriter(parametersFilePath);
            AddHeaderToFile(controllerType, controllerVersion);
        }

        private void AddHeaderToFile(string controllerType, string controllerVersion)
        {
            IFormatProvider culture = new System.Globalization.CultureInfo("en-US", true);
        }

        public void AddParameter(string message, int data)
        {
            // Drops the first character and appends the value, so "AKp" with 10 gives "Kp=10".
            // Each line is flushed as soon as it is written.
            message = message.Remove(0, 1);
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
