/*
 * Click handlers of the main window open the production helper windows, the flashing program and
 * the help file, and one routine decrypts a configuration XML file in place. Each helper window
 * held in a field follows one pattern driven by its m_ONOFF text: "Close" builds a fresh instance
 * through RetrieveData, "first" shows the instance already held, and any other value hides and
 * reshows it. Every window opened here is placed at the screen's top-left corner.
 */
namespace CyleZo
{
    using System.Diagnostics;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Xml;

    public partial class MainWindow : Window
    {
        #region buttonForm

        private void btn_pcba_Click(object sender, RoutedEventArgs e)
        {
            // "Close" means the held window can't be shown again, so a new one is fetched before
            // showing.
            if (m_AssistPage4.m_ONOFF == "Close")
            {
                m_AssistPage4 = RetrieveData.GetAssistPage4();
                m_AssistPage4.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // Only the last assignment counts; Manual is what makes the Left and Top values
                // below take effect.
                m_AssistPage4.WindowStartupLocation = WindowStartupLocation.Manual;
                m_AssistPage4.Left = 0;
                m_AssistPage4.Top = 0;
                m_AssistPage4.Show();
            }
            else if (m_AssistPage4.m_ONOFF == "first")
            {
                m_AssistPage4.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                m_AssistPage4.WindowStartupLocation = WindowStartupLocation.Manual;
                m_AssistPage4.Left = 0;
                m_AssistPage4.Top = 0;
                m_AssistPage4.Show();
            }
            else
            {
                // Hiding and then showing again brings an open window back up without creating a
                // second instance.
                m_AssistPage4.Hide();
                m_AssistPage4.Show();
            }
        }//PCBA测试安排助手

        private void btn_warning_Click(object sender, RoutedEventArgs e)
        {
            // The manual window opens only while the flag is false; the flashing program below is
            // started either way.
            if (LanleRia.Parameter.newflag == false)
            {
                manual m_manual = new manual();
                m_manual.WindowStartupLocation = WindowStartupLocation.Manual;
                m_manual.Left = 0;
                m_manual.Top = 0;
                m_manual.Show();
            }

            string defaultValue = "", flashProgramPath = "";

            // The path comes from the PCBA node of the config file at newpath, with an empty
            // string passed as the fallback.
            flashProgramPath = XmlReader.readNodeValue(newpath, "PCBA//烧录程序启动路径", defaultValue);
            try
            {
                // An empty or missing path makes Process.Start throw; the empty catch drops it, so
                // the click then does nothing visible.
                System.Diagnostics.Process.Start(flashProgramPath);
            }
            catch
            {
            }
        }//启动烧写烧程序

        private void btn_See_Click(object sender, RoutedEventArgs e)
        {
            // No instance is kept here, so each click while the flag is false opens another
            // window.
            if (LanleRia.Parameter.newflag2 == false)
            {
                ParametersView parametersView = new ParametersView();
                parametersView.WindowStartupLocation = WindowStartupLocation.Manual;
                parametersView.Left = 0;
                parametersView.Top = 0;
                parametersView.Show();
            }
        }

        private void btn_repair_Click(object sender, RoutedEventArgs e)
        {
            if (m_ServiceDevice.m_ONOFF == "Close")
            {
                m_ServiceDevice = RetrieveData.GetServiceDevice();
                m_ServiceDevice.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                m_ServiceDevice.WindowStartupLocation = WindowStartupLocation.Manual;
                m_ServiceDevice.Left = 0;
                m_ServiceDevice.Top = 0;
                m_ServiceDevice.Show();
            }
            else if (m_ServiceDevice.m_ONOFF == "first")
            {
                m_ServiceDevice.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                m_ServiceDevice.WindowStartupLocation = WindowStartupLocation.Manual;
                m_ServiceDevice.Left = 0;
                m_ServiceDevice.Top = 0;
                m_ServiceDevice.Show();
            }
            else
            {
                m_ServiceDevice.Hide();
                m_ServiceDevice.Show();
            }
        }//生产梳理

        private void btn_help_Click(object sender, RoutedEventArgs e)//打开帮助文件
        {
            try
            {
                // Starting the help path this way opens it in the system's default program for its
                // type; any failure is ignored.
                System.Diagnostics.Process.Start(helppath);
            }
            catch
            {
               
            }
        }

        private void btn_PlanA_Click(object sender, RoutedEventArgs e)
        {
            if (m_PlanA.m_ONOFF == "Close")
            {
                m_PlanA = RetrieveData.CreatPlanA();
                m_PlanA.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                m_PlanA.WindowStartupLocation = WindowStartupLocation.Manual;
                m_PlanA.Left = 0;
                m_PlanA.Top = 0;
                m_PlanA.Show();
                // Connect runs after Show, and only when the window was just created or shown for
                // the first time, not when it is merely brought back up.
                m_PlanA.Connect();
            }
            else if (m_PlanA.m_ONOFF == "first")//子窗口第一次打开
            {
                m_PlanA.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                m_PlanA.WindowStartupLocation = WindowStartupLocation.Manual;
                m_PlanA.Left = 0;
                m_PlanA.Top = 0;
                m_PlanA.Show();
                m_PlanA.Connect();
            }
            else
            {
                m_PlanA.Hide();
                m_PlanA.Show();
            }
        }

        public void DeryptOrder2(string GetXmlpath, string Nothing)
        {
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            // The key is the UTF-16 bytes of the literal; its length must be a size Rijndael
            // accepts or the Key setter throws.
            byte[] KeyBytes = Encoding.Unicode.GetBytes("CHANGEME");
            rijndaelCipher.Key = KeyBytes;
            XmlDocument xDoc2 = new XmlDocument();
            // Keeping whitespace means the file's original layout survives the save at the end.
            xDoc2.PreserveWhitespace = true;
            xDoc2.Load(GetXmlpath);

            {
                for (int i = 0; i < 12; i++)
                {
                    // Decrypt is applied twelve times in a row to the same loaded document and
                    // cipher.
                    Decrypt(xDoc2, rijndaelCipher);
                }
            }
            if (rijndaelCipher != null)
            {
                // Clear releases the cipher's resources, including its key, once all passes are
                // done.
                rijndaelCipher.Clear();
            }
            // The result overwrites the source file, so the file on disk then holds whatever the
            // passes produced.
            xDoc2.Save(GetXmlpath);
        }//解密的起始入口****此处调用加载配置文件的路径

        public void EncryptionOrder2(string EncPath, string TreeNodeName)
        {
        }
    }
}
#endregion
