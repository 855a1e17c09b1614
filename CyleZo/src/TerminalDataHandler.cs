/*
 * Keeps one shared store of terminal state: the text shown in the terminal as a list of chunks
 * capped at 6000 entries, the last 100 commands with a cursor into them, a connection flag and
 * three arrow-search flags. The instance is created on the first read of Instance and then reused,
 * so every caller sees the same lists and flags. GetTerminalText turns the stored chunks into
 * display text. The two Add methods trim their list from the front once it passes its cap.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using PriveVel;

namespace CyleZo
{
    public class TerminalDataHandler
    {
        private static TerminalDataHandler m_Instance = null;
        private List<String> m_Last100Commands = null;
        private List<string> m_TerminalTextList = null;
        private int m_Last100CommandsCurrentIndex;
        private bool m_IsConnected;

        private TerminalDataHandler()
        {
            m_TerminalTextList = new List<string>();
            m_Last100Commands = new List<string>();
            m_Last100CommandsCurrentIndex = 0;
            // The connection flag starts as true before anything sets it.
            m_IsConnected = true;
            IsArrowSearchPartialText = false;
        }

        public static TerminalDataHandler Instance
        {
            get
            {
                if (m_Instance == null)
                { m_Instance = new TerminalDataHandler(); }

                return m_Instance;
            }
        }

        public void Clear()
        {
            TerminalTextList.Clear();
        }

        public bool IsConnected
        {
            get { return m_IsConnected; }
            set { m_IsConnected = value; }
        }

        /// <summary>
        /// Joins all chunks in order so that each line ends in "\r\n". A "\n\r" chunk becomes
        /// "\r\n", a chunk ending in '\r' gets '\n' added, and the "@#SeperateLine" marker becomes
        /// that many dashes plus "\r\n". For example, ["ab\r", "\n\r", "@#SeperateLine"] with 3
        /// gives "ab\r\n\r\n---\r\n", and an empty list gives "". A negative count throws from the
        /// string constructor.
        /// </summary>
        public string GetTerminalText(int numberOfSeperateLines)
        {
            string result = "";

            foreach (string str2 in m_TerminalTextList)
            {
                string strOut = str2;
                if (strOut == "\n\r")
                {
                    strOut = "\r";
                }
                if (str2 == "@#SeperateLine")
                {
                    strOut = new string('-', numberOfSeperateLines) + "\r\n";
                }
                else if (strOut.Length > 0 && strOut[strOut.Length - 1] == '\r')
                {
                    strOut += "\n";
                }
                result += strOut;
            }

            return result;
        }

        public void AddLast100Commands(string command)
        {
            Last100Commands.Add(command);
            // When a 101st command is added, the oldest one is dropped, and the cursor is then
            // pointed at the newest command.
            if (Last100Commands.Count > 100)
            {
                Last100Commands.RemoveAt(0);
            }

            if (Last100Commands.Count != 0)
            {
                Last100CommandsCurrentIndex = Last100Commands.Count - 1;
            }
        }

        public void AddTerminalTextList(string command)
        {
            TerminalTextList.Add(command);
            if (TerminalTextList.Count > 6000)
            {
                TerminalTextList.RemoveAt(0);
            }
        }

        public List<string> Last100Commands
        {
            get { return m_Last100Commands; }
            set { m_Last100Commands = value; }
        }

        public int Last100CommandsCurrentIndex
        {
            get { return m_Last100CommandsCurrentIndex; }
            set { m_Last100CommandsCurrentIndex = value; }
        }

        public List<string> TerminalTextList
        {
            get { return m_TerminalTextList; }
            set { m_TerminalTextList = value; }
        }

        public bool IsArrowSearchPartialText { get; set; }
        public bool IsArrowUp { get; set; }
        public bool IsArrowDown { get; set; }
    }
}
