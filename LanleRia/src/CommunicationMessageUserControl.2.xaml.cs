/*
 * Keeps a WPF list of communication messages behind a lazily created shared instance; it can be
 * appended to from any thread, cleared, or saved as text lines. AddTextToList runs on the list's
 * dispatcher, selects and scrolls to the newest entry, and empties the list once it grows past
 * 2000 items. SaveList writes the current items to a file picked in a Windows Forms dialog.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Forms;

namespace LanleRia
{
    /// <summary>
    /// Interaction logic for CommunicationMessageUserControl.xaml
    /// </summary>
    public partial class CommunicationMessageUserControl : System.Windows.Controls.UserControl
    {
        private delegate void SetTextCallback(string text);

        private static CommunicationMessageUserControl m_CommunicationMessageInstance;
        public CommunicationMessageUserControl()
        {
            InitializeComponent();
        }

        public static CommunicationMessageUserControl Instance
        {
            get { 
                // The instance is created on first access, but the public constructor still allows
                // other separate instances.
                if(m_CommunicationMessageInstance == null)
                {
                    m_CommunicationMessageInstance = new CommunicationMessageUserControl();
                }
                return m_CommunicationMessageInstance;
            }
        }

        public void ClearList()
        {
            listCommunication.Items.Clear();
        }

        public void SaveList()
        {
            SaveFileDialog saveFile = new SaveFileDialog();

            saveFile.InitialDirectory = @"D:\";
            saveFile.FileName = "交互信息";
            saveFile.Filter = "TXT文件|*.txt";
            // With the prompt off, StreamWriter replaces a chosen existing file without asking.
            saveFile.OverwritePrompt = false;

            if(saveFile.ShowDialog()==System.Windows.Forms.DialogResult.OK)
            {
                string path = System.IO.Path.GetDirectoryName(saveFile.FileName);
                string filePath = saveFile.FileName;

                StreamWriter streamWriter = new StreamWriter(filePath);

                // Items are expected to be strings, as AddTextToList adds them; any other item
                // type throws here.
                foreach(string text in listCommunication.Items)
                {
                    streamWriter.WriteLine(text);
                }
                streamWriter.Close();

            }
     
        }

        //添加文本到列表中，如果在其他线程中需要开辟线程
        public void AddTextToList(string text)
        {
            // Invoke blocks the calling thread until the UI thread has run the action.
            this.listCommunication.Dispatcher.Invoke(new System.Action(() =>
                {
                    listCommunication.Items.Add(text);
                    listCommunication.SelectedIndex = listCommunication.Items.Count - 1;
                    listCommunication.ScrollIntoView(listCommunication.Items[listCommunication.Items.Count - 1]);//自动滚动到底部
                    // Adding the 2001st message clears everything, including that new message, so
                    // the list restarts empty.
                    if (listCommunication.Items.Count > 2000)
                    {//清除列表，否则随着时间的推移内存会很高
                        ClearList();
                    }
                }), null);
        }
    }
}
