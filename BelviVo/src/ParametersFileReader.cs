/*
 * Parses a parameters text file into command strings for the download page. Blank lines and lines
 * starting with // are skipped, all whitespace is removed, and each remaining line must contain
 * "=" and gets an "A" prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BelviVo
{
    public class ParametersFileReader
    {
        public class ParametersFileReader_InvalidLine_Exception : Exception
        {
            public ParametersFileReader_InvalidLine_Exception()
            {
            }
        }
        public List<string> ReadAllParameters(string filePath)
        {
            StreamReader reader = new StreamReader(filePath);
            List<string> parameters = new List<string>();
            
            string msgRead = reader.ReadLine();
            while (msgRead != null)
            {
                if (msgRead == "")
                {
                    msgRead = reader.ReadLine();
                    continue;
                }

                string[] removeChars = new string[2] { "\t", " " };
                foreach (string chars in removeChars)
                {
                    // Removes every tab and space, inside the line too, so "Kp = 10" becomes
                    // "Kp=10". A line of only spaces becomes empty and then fails the "=" check.
                    msgRead = msgRead.Replace(chars, string.Empty);
                }

                int commentIndex = msgRead.IndexOf("//");
                // Only lines that start with // are skipped; text after a later // stays in the
                // line.
                if (commentIndex == 0)
                {
                    msgRead = reader.ReadLine();
                    continue;
                }

                int realIndex = msgRead.IndexOf("=");
                if (realIndex < 0)
                {
                    throw new ParametersFileReader_InvalidLine_Exception();
                }
                // add "A"
                if (!msgRead.Equals("EncType=3")) {
                    msgRead = "A" + msgRead;
                    parameters.Add(msgRead);
                } else {
                    msgRead = "AEncType=03";
                    parameters.Add(msgRead);
                }

                msgRead = reader.ReadLine();

            }

            reader.Close();
            return parameters;
        }
    }
}
