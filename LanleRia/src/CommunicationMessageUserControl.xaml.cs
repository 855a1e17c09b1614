/*
 * Keeps a scrolling log of communication text in one list control, shared through a lazily created
 * instance. Lines can be added from any thread because AddTextToList passes the update to the
 * control's dispatcher, and the whole log can be cleared or written out to a text file.
 */
using System;
using System.Windows.Controls;

namespace LanleRia
{
    /// <summary>
    /// Interaction logic for CommunicationMessageUserControl.xaml
    /// </summary>
    public partial class CommunicationMessageUserControl : UserControl
    {
        private delegate void SetTextCallback(string text);
        private static CommunicationMessageUserControl m_CommunicationMessageInstance;


        public CommunicationMessageUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the shared control on first access and returns that same object on every later
        /// access.
        /// </summary>
        public static CommunicationMessageUserControl Instance
        {
            get
            {
                if (m_CommunicationMessageInstance == null)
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

        /// <summary>
        /// Asks for a .txt path with a Windows Forms dialog and writes each list item as one line;
        /// cancelling the dialog writes nothing.
        /// </summary>
        public void SaveList()
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.InitialDirectory = @"D:\";
            saveFileDialog.FileName = "交互信息";
            saveFileDialog.Filter = "TXT文件|*.txt";

            saveFileDialog.OverwritePrompt = false;

            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;            
            }

            System.IO.Path.GetDirectoryName(saveFileDialog.FileName);

            System.IO.StreamWriter wr = new System.IO.StreamWriter(saveFileDialog.FileName);
            foreach (string str in this.listCommunication.Items)
            {
                wr.WriteLine(str);
            }

            wr.Close();
        }

        /// <summary>
        /// Runs the update through the list's dispatcher so it can be called from a worker thread;
        /// the new line is selected and scrolled into view.
        /// </summary>
        public void AddTextToList(String text)
        {
            listCommunication.Dispatcher.Invoke(new System.Action(() =>
            {
                listCommunication.Items.Add(text);
                listCommunication.SelectedIndex = listCommunication.Items.Count - 1;
                listCommunication.ScrollIntoView(listCommunication.Items[listCommunication.Items.Count - 1]);
                // When the 2001st line is added, the whole list is cleared, including that line,
                // which keeps the log at no more than 2000 entries.
                if (listCommunication.Items.Count > 2000)
                {
                    ClearList();
                }
            }));
        }
    }
}
