using System;
using System.IO;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Appends error messages to ErrLog.txt beside the program. A failure to write is ignored.
    /// </summary>
    public class ErrLog
    {
        public static void WriteError(string message)
        {
            try
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrLog.txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
