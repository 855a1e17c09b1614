/*
 * Implements main-window handlers for save progress, file encryption tools, opening tool windows,
 * language, mode and firmware settings, memory trimming and runtime checks. A save runs from a
 * ticking handler through two chained one-shot System.Timers timers, with lockNum shared between
 * them as a gate. XML encryption replaces the first ControllerCommand element with an
 * EncryptedData element under a Rijndael key built from a fixed string, decryption reverses it,
 * and both overwrite the same file; text files are XOR-ed character by character with a fixed key.
 * The tool-window handlers share one pattern keyed on each window's m_ONOFF string. The settings
 * handlers write each combo-box index to the xmlpath file so the read methods can restore it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using LanleRia;
using System.Diagnostics;
using Microsoft.Win32;
using System.Timers;
using System.Windows.Threading;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.IO;
using PriveVel;

using System.Windows.Interop;
using Application = System.Windows.Application;
using System.Xml.Linq;
using OscilloscopeLibrary;

namespace CyleZo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 保存计时器

        //计时器函数
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            // Each call advances Pbar_Save by one. WaitCommand_6000 later sets it to 100 and then
            // back to 0, so the bar counts up only while a save is pending.
            Pbar_Save.Value = Pbar_Save.Value + 1;
            if (Parameter.Instance.m_IsSave == true)
            {
                // The m_IsSave request is consumed here whether or not a completion is scheduled,
                // so a request that arrives while lockNum is nonzero is dropped rather than
                // queued.
                Parameter.Instance.m_IsSave = false;
                if (lockNum == 0 && Parameter.Instance.m_IsSave == false)
                {
                    // A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI
                    // thread, which is why WaitCommand_6000 goes through the Dispatcher before
                    // touching controls. AutoReset false makes it fire once, 2000 ms later.
                    System.Timers.Timer timer = new System.Timers.Timer();

                    timer.Interval = 2000;
                    timer.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6000);
                    timer.AutoReset = false;
                    timer.Enabled = true;
                    timer.Start();
                    // lockNum stays nonzero until WaitCommand_6001 clears it, about 4 s later
                    // (2000 ms here plus 2000 ms in WaitCommand_6000), so no second completion
                    // chain can start in that window.
                    lockNum++;
                }
            }
        }

        //XML加密
        private void btn_encryptionorder_Click(object sender, RoutedEventArgs e)
        {

            // Only Cancel aborts. Any other dialog result goes on with the selected path, and the
            // chosen file is overwritten with the encrypted document.
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Title = "选择文件";
            dialog.Filter = "xml文件|*.xml|所有文件|*.*";
            dialog.FileName = string.Empty;
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            dialog.DefaultExt = "zip";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            string name = dialog.FileName;

            RijndaelManaged algorithm = new RijndaelManaged();
            // Encoding.Unicode gives two bytes per character, so the key string must be 8, 12 or
            // 16 characters to yield the 16, 24 or 32 bytes Rijndael accepts; other lengths make
            // the Key setter throw. Assigning Key also sets KeySize, which Encrypt uses to pick
            // the method URL.
            byte[] bytesKey = System.Text.Encoding.Unicode.GetBytes("KEY_HERE");
            algorithm.Key = bytesKey;

            // Load the xml file into the DOM.
            XmlDocument xmlDoc = new XmlDocument();
            // A null XmlResolver keeps Load from fetching external DTDs or entities.
            // PreserveWhitespace keeps the original spacing, so the saved file differs only in the
            // replaced element.
            xmlDoc.XmlResolver = null;
            xmlDoc.PreserveWhitespace = true;
            xmlDoc.Load(name);
            // Encrypt the element and update the document with the new values.
            Encrypt(xmlDoc, "ControllerCommand", algorithm);

            if (algorithm != null)
            {
                // Clear releases the key material once Encrypt is done with it. No exception
                // handling surrounds Load, Encrypt or Save, so a failure propagates out of the
                // click handler.
                algorithm.Clear();
            }
            // Save encrypted data.  
            xmlDoc.Save(name);
            MessageBox.Show("OK", "Tips");
        }
        public void EncryptionOrder()
        {
            // Same steps as the encryption button, but on a fixed relative path and with no
            // confirmation message. The path resolves against the process's current directory, not
            // the executable's folder.
            RijndaelManaged algorithm = new RijndaelManaged();
            byte[] bytesKey = System.Text.Encoding.Unicode.GetBytes("KEY_HERE");
            algorithm.Key = bytesKey;

            // Load the xml file into the DOM.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.PreserveWhitespace = true;
            xmlDoc.Load("CyleZoDriver\\CyleZoDriverCommande.xml");
            // Encrypt the element and update the document with the new values.
            Encrypt(xmlDoc, "ControllerCommand", algorithm);

            if (algorithm != null)
            {
                algorithm.Clear();
            }
            // Save encrypted data.  
            xmlDoc.Save("CyleZoDriver\\CyleZoDriverCommande.xml");
        }
        public void EncryptionOrder2()
        {
        }
        /// <summary>
        /// 使用密钥算法加密指定的XML元素。并使用<see cref="System.Security.Cryptography.Xml.EncryptedData"/>替代该元素<see cref="System.Security.Cryptography.Xml.EncryptedXml.ReplaceElement"/>。
        /// </summary>
        /// <param name="Doc">XMLDocument包含元素加密</param>
        /// <param name="ElementName">要加密的节点中XMLDocument</param>
        /// <param name="Key">SymmetricAlgorithm用于加密元素。</param>
        public void Encrypt(XmlDocument Doc, string ElementName, SymmetricAlgorithm Key)
        {
            ////////////////////////////////////////////////
            // Find the specified element in the XmlDocument
            // object and create a new XmlElemnt object.
            ////////////////////////////////////////////////
            XmlElement elementToEncrypt = Doc.GetElementsByTagName(ElementName)[0] as XmlElement;
            // Return if the element was not found.
            if (elementToEncrypt == null)
            {
                // Only the first element with this tag name is processed. XmlNodeList's indexer
                // gives null past the end, so a document without the element is left untouched,
                // and the callers still save it unchanged.
                return;
            }
            ////////////////////////////////////////////////
            // Create a new instance of the EncryptedXml
            // class and use it to encrypt the XmlElement
            // with the symmetric key.
            ////////////////////////////////////////////////
            EncryptedXml eXml = new EncryptedXml();
            // Passing false encrypts the whole element, start and end tags included, rather than
            // only its content. The returned bytes carry the algorithm's IV ahead of the
            // ciphertext, so Decrypt needs only the same key.
            byte[] encryptedElement = eXml.EncryptData(elementToEncrypt, Key, false);
            ////////////////////////////////////////////////
            // Construct an EncryptedData object and populate
            // it with the desired encryption information.
            ////////////////////////////////////////////////
            EncryptedData edElement = new EncryptedData();
            // The element-type URL matches the false flag of EncryptData above and of
            // ReplaceElement below. It tells a decryptor that the cipher value holds a whole
            // element.
            edElement.Type = EncryptedXml.XmlEncElementUrl;
            // Create an EncryptionMethod element so that the
            // receiver knows which algorithm to use for decryption.
            // Determine what kind of algorithm is being used and
            // supply the appropriate URL to the EncryptionMethod element.
            string encryptionMethod = null;

            // TripleDES and DES are checked first. RijndaelManaged derives from Rijndael, so the
            // Rijndael branch is the one taken for the callers in this class. Any other algorithm,
            // or a Rijndael key of another size, leaves the URL null.
            if (Key is TripleDES)
            {
                encryptionMethod = EncryptedXml.XmlEncTripleDESUrl;
            }
            else if (Key is DES)
            {
                encryptionMethod = EncryptedXml.XmlEncDESUrl;
            }
            if (Key is Rijndael)
            {
                // KeySize is in bits. A 16-byte key from an 8-character Unicode string gives 128
                // and selects the AES-128 URL; 24 and 32 bytes give 192 and 256.
                switch (Key.KeySize)
                {
                    case 128:
                        encryptionMethod = EncryptedXml.XmlEncAES128Url;
                        break;
                    case 192:
                        encryptionMethod = EncryptedXml.XmlEncAES192Url;
                        break;
                    case 256:
                        encryptionMethod = EncryptedXml.XmlEncAES256Url;
                        break;
                }
            }
            // EncryptionMethod records the algorithm so a receiver can choose the matching
            // decryptor, and CipherValue holds the bytes from EncryptData.
            edElement.EncryptionMethod = new EncryptionMethod(encryptionMethod);
            edElement.CipherData.CipherValue = encryptedElement;
            ////////////////////////////////////////////////
            // Replace the element from the original XmlDocument
            // object with the EncryptedData element.
            ////////////////////////////////////////////////
            EncryptedXml.ReplaceElement(elementToEncrypt, edElement, false);
        }
        /// <summary>
        /// 使用密钥解密特定的XML文档内容。
        /// </summary>
        /// <param name="Doc">包含文档加密</param>
        /// <param name="Alg">用于解密的密钥文档。 这是用来加密相同的密钥</param>
        private void Decrypt(XmlDocument Doc, SymmetricAlgorithm Alg)
        {
            // Find the EncryptedData element in the XmlDocument.
            XmlElement encryptedElement = Doc.GetElementsByTagName("EncryptedData")[0] as XmlElement;
            // If the EncryptedData element was not found, return.
            if (encryptedElement == null)
            {
                // Each call handles only the first EncryptedData element in the document and
                // returns quietly when none is left. Repeated calls therefore remove one encrypted
                // element at a time.
                return;
            }
            // Create an EncryptedData object and populate it(填充).
            EncryptedData edElement = new EncryptedData();
            // LoadXml fills the object from the found element's Type, EncryptionMethod and
            // CipherData children.
            edElement.LoadXml(encryptedElement);
            
            EncryptedXml exml = new EncryptedXml();
            // Decrypt the element using the symmetric key.
            byte[] rgbOutput = exml.DecryptData(edElement, Alg);
            // ReplaceData parses the decrypted bytes as XML and puts the result where the
            // EncryptedData element stood. After the call, the next EncryptedData element, if any,
            // becomes the first one found.
            exml.ReplaceData(encryptedElement, rgbOutput);
        }

        //XML解密
        private void btn_Decryptorder_Click(object sender, RoutedEventArgs e)
        {

            // Mirror of the encryption button: pick a file, decrypt it and overwrite it. Cancel is
            // the only result that aborts.
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Title = "选择文件";
            dialog.Filter = "xml文件|*.xml|所有文件|*.*";
            dialog.FileName = string.Empty;
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            dialog.DefaultExt = "xml";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            //这里的名字最好写成全路径
            string name = dialog.FileName;


            // The key must be byte-for-byte the one used to encrypt, so this string and its
            // encoding must stay in step with the encryption methods above.
            RijndaelManaged algorithm = new RijndaelManaged();
            byte[] bytesKey = System.Text.Encoding.Unicode.GetBytes("KEY_HERE");
            algorithm.Key = bytesKey;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.PreserveWhitespace = true;
            xmlDoc.Load(name);

            // Decrypt the element.
            for (int i = 0; i < 12; i++)
            {
                // Twelve passes undo up to twelve EncryptedData elements, and passes after the
                // last one return at once. With the single encrypted ControllerCommand that the
                // encrypt path produces, only the first pass does work.
                Decrypt(xmlDoc, algorithm);
            }
            // Close the key.
            if (algorithm != null)
            {
                algorithm.Clear();
            }
            // Save decryption data.  
            xmlDoc.Save(name);
            MessageBox.Show("OK", "Tips");
        }
        public void DeryptOrder()
        {
            // Decrypts the fixed relative command file in place. The path is resolved against the
            // current directory.
            RijndaelManaged algorithm = new RijndaelManaged();
            byte[] bytesKey = System.Text.Encoding.Unicode.GetBytes("KEY_HERE");
            algorithm.Key = bytesKey;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.PreserveWhitespace = true;
            xmlDoc.Load("CyleZoDriver\\CyleZoDriverCommande.xml");

            // Decrypt the element.
            for (int i = 0; i < 12; i++)
            {
                Decrypt(xmlDoc, algorithm);
            }
            // Close the key.
            if (algorithm != null)
            {
                algorithm.Clear();
            }
            // Save decryption data.  
            xmlDoc.Save("CyleZoDriver\\CyleZoDriverCommande.xml");
        }
        public void DeryptOrder2()
        {
            // Same steps as DeryptOrder, applied to the second command file.
            RijndaelManaged algorithm = new RijndaelManaged();
            byte[] bytesKey = System.Text.Encoding.Unicode.GetBytes("KEY_HERE");
            algorithm.Key = bytesKey;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.PreserveWhitespace = true;
            xmlDoc.Load("CyleZoDriver\\CyleZoDriverCommande3001.xml");
            // Decrypt the element.
            for (int i = 0; i < 12; i++)
            {
                Decrypt(xmlDoc, algorithm);
            }
            // Close the key.
            if (algorithm != null)
            {
                algorithm.Clear();
            }
            // Save decryption data.  
            xmlDoc.Save("CyleZoDriver\\CyleZoDriverCommande3001.xml");
        }



        //txt加密
        private void btn_EncryptTxt_Click(object sender, RoutedEventArgs e)
        {

            // Only Cancel aborts. The chosen text file is read and then overwritten with its
            // XOR-ed form.
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Title = "选择文件";
            dialog.Filter = "txt文件|*.txt|所有文件|*.*";
            dialog.FileName = string.Empty;
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            dialog.DefaultExt = "txt";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            string filePath = dialog.FileName;
            //字符串读取
            string srt = File.ReadAllText(filePath, System.Text.Encoding.Default);
            //将源数据转换成char类型
            
            string encryptstr = new string(EncryptTXT(srt, "TXT_KEY"));
            File.WriteAllText(filePath, encryptstr);
        }
        //加密算法
        private char[] EncryptTXT(string content, string secretKey)
        {
            char[] text = content.ToCharArray();
            char[] group = secretKey.ToCharArray();
            for (int i = 0; i < text.Length; i++)
            {
                // Each character is XOR-ed with the key character at the same position modulo the
                // key length, so a 3-character key repeats as k0 k1 k2 k0 k1. Example: 0x41 XOR
                // 0x20 gives 0x61, and XOR-ing 0x61 with 0x20 again gives 0x41, which is why
                // DecryptTXT with the same key restores the text. An empty key makes i % 0 throw
                // DivideByZeroException for any non-empty content.
                text[i] = (char)(text[i] ^ group[i % group.Length]);//异或 相同为0，不同为1
            }
            return text;
        }
        //txt解密
        private void btn_DecryptTxt_Click(object sender, RoutedEventArgs e)
        {

            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Title = "选择文件";
            dialog.Filter = "txt文件|*.txt|所有文件|*.*";
            dialog.FileName = string.Empty;
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            dialog.DefaultExt = "txt";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            string filePath = dialog.FileName;

            //字符串读取
            string encryptstr = File.ReadAllText(filePath, System.Text.Encoding.Default);
            //将加密数据转换成char类型 
            char[] chars = encryptstr.ToCharArray();
            // DecryptTXT changes the char array in place and returns a new string built from it.
            encryptstr = DecryptTXT(chars, "TXT_KEY");
            File.WriteAllText(filePath, encryptstr);

        }
        //解密算法
        private string DecryptTXT(char[] data, string secretKey)
        {
            char[] group = secretKey.ToCharArray();
            for (int i = 0; i < data.Length; i++)
            {
                // Same XOR step as EncryptTXT, which is its own inverse. The two methods differ
                // only in taking a string or a char array.
                data[i] = (char)(data[i] ^ group[i % (group.Length)]);
            }
            return new string(data);
        }


        private void open_Help_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Application.StartupPath is the executable's folder, so the help file must sit beside
            // the program. Process.Start on a .chm path opens it through the shell's file
            // association and throws if it cannot be started.
            string help_path = System.Windows.Forms.Application.StartupPath + "\\Help.chm";
            System.Diagnostics.Process.Start(help_path);
        }

        private void mainCanvas_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void btn_Our_Testing_Click(object sender, RoutedEventArgs e)
        {
            // m_ONOFF drives the three-state pattern shared by the tool-window handlers below.
            // "Close" fetches a fresh instance from RetrieveData, shows it, calls Connect and sets
            // Axis to "A". "first" does the same with the existing instance. Any other value hides
            // and re-shows the open window without reconnecting. The test is an exact,
            // case-sensitive string match.
            if (m_Our_Testing.m_ONOFF == "Close")
            {
                m_Our_Testing = RetrieveData.GetOur_Testing();
                m_Our_Testing.Show();
                m_Our_Testing.Connect();
                m_Our_Testing.Axis = "A";
            }
            else if (m_Our_Testing.m_ONOFF == "first")
            {
                m_Our_Testing.Show();
                m_Our_Testing.Connect();
                m_Our_Testing.Axis = "A";
            }
            else
            {
                m_Our_Testing.Hide();
                m_Our_Testing.Show();
            }
        }
        private void btn_quality_Click(object sender, RoutedEventArgs e)
        {
            if (m_Quality.m_ONOFF == "Close")
            {
                m_Quality = RetrieveData.GetQuality();
                // CenterScreen is assigned and then Manual, so Manual stays in force and the
                // window opens at Left 300, Top 100 in device-independent units.
                m_Quality.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                m_Quality.WindowStartupLocation = WindowStartupLocation.Manual;
                m_Quality.Left = 300;
                m_Quality.Top = 100;
                m_Quality.Show();
                m_Quality.Connect();
                m_Quality.Axis = "A";
            }
            else if (m_Quality.m_ONOFF == "first")
            {
                m_Quality.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                m_Quality.WindowStartupLocation = WindowStartupLocation.Manual;
                m_Quality.Left = 300;
                m_Quality.Top = 100;
                m_Quality.Show();
                m_Quality.Connect();
                m_Quality.Axis = "A";
            }
            else
            {
                m_Quality.Hide();
                m_Quality.Show();
            }
        }
        private void btn_fix_Click(object sender, RoutedEventArgs e)
        {
            // Same three-state pattern as btn_Our_Testing_Click, applied to m_FixPage.
            if (m_FixPage.m_ONOFF == "Close")
            {
                m_FixPage = RetrieveData.GetFixPage();
                m_FixPage.Show();
                m_FixPage.Connect();
                m_FixPage.Axis = "A";
            }
            else if (m_FixPage.m_ONOFF == "first")
            { 
                m_FixPage.Show();
                m_FixPage.Connect();
                m_FixPage.Axis = "A";
            }
            else
            {
                m_FixPage.Hide();
                m_FixPage.Show();
            }
        }

        private void btn_info_Click(object sender, RoutedEventArgs e)
        {


            if (m_ProductInformation.m_ONOFF == "Close")
            {
                m_ProductInformation = RetrieveData.GetProductInformation();
                m_ProductInformation.Show();
                m_ProductInformation.Connect();
                m_ProductInformation.Axis = "A";
            }
            else if (m_ProductInformation.m_ONOFF == "first")
            {
                m_ProductInformation.Show();
                m_ProductInformation.Connect();
                m_ProductInformation.Axis = "A";
            }
            else
            {
                m_ProductInformation.Hide();
                m_ProductInformation.Show();
            }

        }

        private void btn_torq_Click(object sender, RoutedEventArgs e)
        {
            if (m_AssistPage3.m_ONOFF == "Close")
            {
                m_AssistPage3 = RetrieveData.GetAssistPage3();
                m_AssistPage3.Show();
                m_AssistPage3.Connect();
                m_AssistPage3.Axis = "A";
            }
            else if (m_AssistPage3.m_ONOFF == "first")
            {
                m_AssistPage3.Show();
                m_AssistPage3.Connect();
                m_AssistPage3.Axis = "A";
            }
            else
            {
                m_AssistPage3.Hide();
                m_AssistPage3.Show();
            }

        }

        /// <summary>
        /// 数据刷新
        /// </summary>
        private void OpenDataRefresh()
        {
            if (m_DataRefresh.m_ONOFF == "Close")
            {
                m_DataRefresh = RetrieveData.GetDataRefresh();
                m_DataRefresh.Show();
                m_DataRefresh.Connect();
                m_DataRefresh.Axis = "A";
            }
            else if (m_DataRefresh.m_ONOFF == "first")
            {
                m_DataRefresh.Show();
                m_DataRefresh.Connect();
                m_DataRefresh.Axis = "A";
            }
            else
            {
                m_DataRefresh.Hide();
                m_DataRefresh.Show();
            }
        }

        #endregion

        #region 主窗体加锁
        private void lockButton()
        {
            // Disables only btn_qualityTesting; releasButton re-enables it.
            btn_qualityTesting.IsEnabled = false;
        }

        private void releasButton()
        {
            btn_qualityTesting.IsEnabled = true;
        }
        #endregion


        void WaitCommand_6000(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed arrives on a thread-pool thread, so every control update is marshalled
            // synchronously to the UI thread through Dispatcher.Invoke.
            this.Dispatcher.Invoke(new Action(() =>
            {
                Pbar_Save.Value = 100;
                this.Save_Timer.Stop();
                TipDialogInSave.setBtnOKEnabled();
                // comboboxStyle is true while English is active (enUS sets it), so the message
                // follows the current language.
                TipDialogInSave.ContentText = !Parameter.comboboxStyle ? "保存成功!" : "Saved!";
                txt_Save.Text = "未保存";

                // The bar is hidden and zeroed so the next save, driven by SaveTimer_Start, counts
                // up from 0 again.
                Pbar_Save.Visibility = Visibility.Hidden;
                Pbar_Save.Value = 0;

                //启动计时器
                System.Timers.Timer timer = new System.Timers.Timer();
                // A second one-shot 2000 ms timer. lockNum is cleared only when it fires, so no
                // new completion can be scheduled during these 2 s.
                timer.Interval = 2000;
                timer.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6001);
                timer.AutoReset = false;
                timer.Enabled = true;
                timer.Start();
            }));
        }
        void WaitCommand_6001(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread. Clearing lockNum reopens the gate checked in
            // SaveTimer_Start.
            lockNum = 0;
        }
        #region 读取配置文件

        private void readAutoTestConfig()
        {
            using (StreamReader sr = new StreamReader(Parameter.autoTestingPath, Encoding.Default))
            {
                while (sr.EndOfStream == false)
                {
                    // Every line is read but each one overwrites the last, so autoTestStatus ends
                    // up holding the file's final line. An empty file leaves it unchanged.
                    autoTestStatus = sr.ReadLine();
                }
            }
        }

        public void OpenMottorConfigure()
        {
            // Unlike the field-based handlers, the window is fetched from RetrieveData on each
            // call and held only in a local. Its m_ONOFF is read from whatever instance
            // RetrieveData returns, and in the "Close" case it is fetched a second time before
            // being shown.
            MottorConfigure mottorConfigure = RetrieveData.GetMottorConfigure();

            if (mottorConfigure.m_ONOFF == "Close")
            {
                mottorConfigure = RetrieveData.GetMottorConfigure();
                mottorConfigure.Show();
                mottorConfigure.Connect();
                mottorConfigure.Axis = "A";
            }
            else if (mottorConfigure.m_ONOFF == "first")
            {
                mottorConfigure.Show();
                mottorConfigure.Connect();
                mottorConfigure.Axis = "A";
            }
            else
            {
                mottorConfigure.Hide();
                mottorConfigure.Show();
            }
        }
        public void OpenTestMotion()
        {
            // Same local-variable pattern as OpenMottorConfigure, applied to TestMotion.
            TestMotion testMotion = RetrieveData.GetTestMotion();

            if (testMotion.m_ONOFF == "Close")
            {
                testMotion = RetrieveData.GetTestMotion();
                testMotion.Show();
                testMotion.Connect();
                testMotion.Axis = "A";
            }
            else if (testMotion.m_ONOFF == "first")
            {
                testMotion.Show();
                testMotion.Connect();
                testMotion.Axis = "A";
            }
            else
            {
                testMotion.Hide();
                testMotion.Show();
            }
        }
        
        private void OpenOurTesting()
        {
            Pos_For_OurTesting our_Testing = RetrieveData.GetOur_Testing();

            if (our_Testing.m_ONOFF == "Close")
            {
                our_Testing = RetrieveData.GetOur_Testing();
                our_Testing.Show();
                our_Testing.Connect();
                our_Testing.Axis = "A";
            }
            else if (our_Testing.m_ONOFF == "first")
            {
                our_Testing.Show();
                our_Testing.Connect();
                our_Testing.Axis = "A";
            }
            else
            {
                our_Testing.Hide();
                our_Testing.Show();
            }
        }
        private void OpenDFPage()
        {
            DataRefresh dRefresh = RetrieveData.GetDataRefresh();

            if (dRefresh.m_ONOFF == "Close")
            {
                dRefresh = RetrieveData.GetDataRefresh();
                dRefresh.Show();
                dRefresh.Connect();
                dRefresh.Axis = "A";
            }
            else if (dRefresh.m_ONOFF == "first")
            {
                dRefresh.Show();
                dRefresh.Connect();
                dRefresh.Axis = "A";
            }
            else
            {
                dRefresh.Hide();
                dRefresh.Show();
                // Only the re-show branch sets Parameter.dfPageClose; the "Close" and "first"
                // branches leave it as it was.
                Parameter.dfPageClose = true;
            }
        }

        private void Select_Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 selects Chinese and 1 selects English. Any other index, such as -1 when the
            // selection is cleared, changes nothing here but is still written to the settings file
            // below.
            int Language = Select_Language.SelectedIndex;
            switch (Language)
            {
                case 0:
                    cnZH();
                    Parameter.language = "zh";
                    // Only the current thread's culture is changed, so this affects formatting
                    // done on the UI thread that runs this handler.
                    Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("zh-CN");
                    // The status labels are translated only when their text exactly matches one of
                    // the known strings. The CAN ID label matches only while it shows the current
                    // Parameter.canId.
                    if (WindowStatus.Label_MotorStatues.Content.ToString() == "Disabled")
                    {
                        WindowStatus.Label_MotorStatues.Content = "未使能";
                    }
                    else if (WindowStatus.Label_MotorStatues.Content.ToString() == "Enabled")
                    {
                        WindowStatus.Label_MotorStatues.Content = "已使能";
                    }
                    if (WindowStatus.Label_CANID.Content.ToString() == "Connected ID：" + Parameter.canId)
                    {
                        WindowStatus.Label_CANID.Content = "当前连接ID：" + Parameter.canId;
                    }
                    // lbFix moves to a per-language Canvas position: (-26, 18) for Chinese and
                    // (-32, 17) for English.
                    lbFix.SetValue(Canvas.LeftProperty, -26.0);
                    lbFix.SetValue(Canvas.TopProperty, 18.0);
                    break;
                case 1:
                    enUS();
                    Parameter.language = "en";
                    Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-US");
                    if (WindowStatus.Label_MotorStatues.Content.ToString() == "未使能")
                    {
                        WindowStatus.Label_MotorStatues.Content = "Disabled";
                    }
                    else if (WindowStatus.Label_MotorStatues.Content.ToString() == "已使能")
                    {
                        WindowStatus.Label_MotorStatues.Content = "Enabled";
                    }
                    if (WindowStatus.Label_CANID.Content.ToString() == "当前连接ID：" + Parameter.canId)
                    {
                        WindowStatus.Label_CANID.Content = "Connected ID：" + Parameter.canId;
                    }
                    lbFix.SetValue(Canvas.LeftProperty, -32.0);
                    lbFix.SetValue(Canvas.TopProperty, 17.0);
                    break;
            }
            // The index is stored so readLanguageSelect can restore it. Setting SelectedIndex
            // there fires this handler again when the index changes, which reapplies the language
            // and writes back the same value.
            XmlWriter.writeNodeValue(this.xmlpath, "主界面//语言", Select_Language.SelectedIndex.ToString());
        }
        /// <summary>
        /// 界面切换模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Select_Mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item list is cleared first. Unless Parameter.sfStatus3 is set, writeItemList
            // then runs before sfMode changes, so it sees the old mode, while iniTextBox below
            // runs under the new one.
            CommunicationSet.instance.ietmClear();

            if (!Parameter.sfStatus3)
            {
                CommunicationSet.instance.writeItemList();
            }

            // Index 0 clears sfMode and index 1 sets it; any other index leaves sfMode unchanged.
            switch (Select_Mode.SelectedIndex)
            {
                case 0:
                    Parameter.sfMode = false;
                    break;
                case 1:
                    Parameter.sfMode = true;
                    break;
            }
            CommunicationSet.instance.iniTextBox();
            XmlWriter.writeNodeValue(this.xmlpath, "主界面//模式", Select_Mode.SelectedIndex.ToString());

        }
        /// <summary>
        /// 选择固件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Select_Firmware_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 maps to "Ver1.1" and 1 maps to "Ver1.0". Other indexes keep the previous
            // tag, yet Parameter.Firmware and the settings file still receive the raw index.
            switch (Select_Firmware.SelectedIndex)
            {
                case 0:
                    tag = "Ver1.1";
                    break;
                case 1:
                    tag = "Ver1.0";
                    break;
                default:
                    break;
            }
            Parameter.Firmware = Select_Firmware.SelectedIndex;
            XmlWriter.writeNodeValue(this.xmlpath, "主界面//固件", Select_Firmware.SelectedIndex.ToString());
            // Reloads the special-parameter list for the tag just set. txt_versionChanged can
            // later override tag based on the version number.
            LoadSpecialParameter();
        }
        /// <summary>
        /// 导入特定参数ID
        /// </summary>
        private void LoadSpecialParameter()
        {
            
            try
            {
                // The list is emptied first, so for any tag other than "Ver1.0" it stays empty
                // after this call.
                Parameter.specialParameter.Clear();
                if (tag == "Ver1.0")
                {
                    // This path is built from the application base directory, unlike the command
                    // files, which are opened relative to the current directory.
                    XDocument doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\Parameter_upload_configuration_file\\Monitoring_parameters.xml"));
                    Dictionary<string, string> b1 = new Dictionary<string, string>();
                    // The root's child elements with this name are read into b1 by
                    // MotionGeneralServices.GetElements. Only the dictionary's values are copied
                    // into specialParameter, in the dictionary's enumeration order.
                    MotionGeneralServices.GetElements(doc.Root.Elements("特定参数"), b1, "Left");
                    foreach (var add in b1)
                    {
                        Parameter.specialParameter.Add(add.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing or malformed file is reported in a message box. Because the list was
                // cleared before loading, it does not keep the entries from an earlier load.
                MessageBox.Show(ex.Message,"Tips");
            }
        }
        /// <summary>
        /// 多语言切换，A语言
        /// </summary>
        public void enUS()
        {
            // Setting comboboxStyle to true tells other code to show English rather than Chinese
            // messages.
            Parameter.comboboxStyle = true;
            List<ResourceDictionary> list = new List<ResourceDictionary>();

            foreach (ResourceDictionary item in Application.Current.Resources.MergedDictionaries)
            {
                list.Add(item);
            }
            string requestedCulture = "en-us.xaml";
            // The dictionary is found by an exact match of its Source string against the file
            // name, so this name must equal the Source it was merged with. The list copy lets the
            // search run apart from the live collection, which is changed below.
            var resourceDictionary = list.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));

            // Removing and re-adding moves the dictionary to the end of MergedDictionaries. WPF
            // resolves a key from the last merged dictionary that defines it, so this language's
            // strings take precedence.
            Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
            Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
        }
        /// <summary>
        /// 多语言切换，中文
        /// </summary>
        public void cnZH()
        {
            // Chinese counterpart of enUS. Setting comboboxStyle to false selects Chinese messages
            // elsewhere.
            Parameter.comboboxStyle = false;
            List<ResourceDictionary> list = new List<ResourceDictionary>();

            foreach (ResourceDictionary item in Application.Current.Resources.MergedDictionaries)
            {
                list.Add(item);
            }
            string requestedCulture = "zh-cn.xaml";
            var resourceDictionary = list.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));

            Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
            Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
        }
        /// <summary>
        /// 读取语言选择
        /// </summary>
        private void readLanguageSelect()
        {
            string path = xmlpath;
            string item = "主界面//语言";
            string defualtValue = "";
            int value = 0;
            // If readNodeValue yields text that is not an integer, such as an empty string,
            // Convert.ToInt32 throws FormatException, and nothing here catches it.
            value = Convert.ToInt32(XmlReader.readNodeValue(path, item, defualtValue));
            // Setting SelectedIndex raises Select_Language_SelectionChanged when the index
            // changes, which applies the language and writes the value back.
            Select_Language.SelectedIndex = value;
        }
        /// <summary>
        /// 读取模式选择
        /// </summary>
        private void readModeSelect()
        {
            string path = xmlpath;
            string item = "主界面//模式";
            string defualtValue = "";
            int value = 0;
            value = Convert.ToInt32(XmlReader.readNodeValue(path, item, defualtValue));
            // Raises Select_Mode_SelectionChanged when the index changes, which rebuilds the item
            // list and writes the index back.
            Select_Mode.SelectedIndex = value;
        }
        /// <summary>
        /// 读取固件选择
        /// </summary>
        private void readFirmwareSelect()
        {
            string path = xmlpath;
            string item = "主界面//固件";
            string defualtValue = "";
            int value = 0;
            value = Convert.ToInt32(XmlReader.readNodeValue(path, item, defualtValue));
            // Raises Select_Firmware_SelectionChanged when the index changes, which sets tag and
            // reloads the special parameters.
            Select_Firmware.SelectedIndex = value;
        }
        /// <summary>
        /// 修订版本输入框改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_modVersionChanged(object sender, TextChangedEventArgs e)
        {
            // Slot 0 of versionArray takes the revision text on every keystroke, without
            // validation.
            Parameter.versionArray[0] = txt_modVersion.Text;
        }
        /// <summary>
        /// 历史数据版本输入框改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_versionChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Non-numeric text, or a value above int.MaxValue, throws and is swallowed by the
                // empty catch. Values below 10000 are ignored, so nothing happens while the first
                // few digits are typed.
                if (Convert.ToInt32(txt_version.Text) < 10000) return;
                Parameter.versionArray[1] = txt_version.Text;
                // && binds tighter than ||, so this reads: (version is odd) or (9 characters and
                // characters 1-7 below 2112120). Example: "320408150" is even, but it has 9
                // characters and Substring(1, 7) gives 2040815 < 2112120, so the status is hidden.
                if ((Parameter.versionArray[1] != "") && (Convert.ToInt32(Parameter.versionArray[1]) % 2 == 1) || ((txt_version.Text.Length == 9) && Convert.ToInt32(txt_version.Text.Substring(1, 7)) < 2112120))
                {
                    Status.instance.Hidden();
                }

                //修改判断时间点
                if (Convert.ToInt32(txt_version.Text.Substring(1, 7)) < 2040816)
                {
                    // Characters 1-7 are compared with 2040816. "320408150" gives 2040815, so tag
                    // becomes "Ver1.0"; 2040816 or more selects "Ver1.1". Text shorter than 8
                    // characters makes Substring throw, and the catch then leaves versionArray[1]
                    // updated but tag unchanged.
                    tag = "Ver1.0";
                    LoadSpecialParameter();
                }
                else
                {
                    tag = "Ver1.1";
                    LoadSpecialParameter();
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// 管理内存
        /// </summary>
        public void releaseMemory()
        {
            Double MemoryUsed = 0;
            // The process measured is the first running process whose name contains "CyleZo".
            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetProcesses().Where(x => x.ProcessName.Contains("CyleZo")).FirstOrDefault();

            if (currentProcess != null)
            {
                currentProcess.Refresh();
                string pn = currentProcess.ProcessName;
                using (PerformanceCounter pc = new PerformanceCounter("Process", "Working Set - Private", pn))
                {
                    // The counter reports bytes, so dividing by 1024 twice gives MB; for example,
                    // 262144000 bytes gives 250.
                    MemoryUsed = pc.NextValue() / 1024 / 1024;
                }
                // duration counts consecutive calls above 200 MB and resets at or below that. The
                // clear runs only when the count equals exactly 60, so memory that stays high is
                // cleared once, not on every later call, until the count resets.
                if (MemoryUsed > 200)
                {
                    duration++;
                }
                else
                {
                    duration = 0;
                }
                if (duration == 60)
                {
                    Oscilloscope.ClearMemory();
                }
            }
        }
        #endregion

        public static void ClearMemory()
        {
            // Collect followed by WaitForPendingFinalizers lets finalizable objects run their
            // finalizers before the working set is trimmed.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1 as both the minimum and the maximum asks Windows to remove as many
                // pages as possible from the process's working set. The pages come back on demand.
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
        }
        void WaitCommand_100(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Timer callback that marshals ClearMemory onto the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                ClearMemory();

            }));
        }

        /// <summary>
        /// 防止系统假死
        /// </summary>
        private void lockApp()
        {
            System.Diagnostics.Process[] pProcess = System.Diagnostics.Process.GetProcesses();
            System.Diagnostics.Process curProcess = System.Diagnostics.Process.GetCurrentProcess();
            bool bIsExist = false;
            foreach (System.Diagnostics.Process process in pProcess)
            {
                // Another process counts as a duplicate when it has the same name as this one but
                // a different Id.
                if (process.ProcessName == curProcess.ProcessName && process.Id != curProcess.Id)
                {
                    bIsExist = true;
                    break;
                }

            }
            if (bIsExist)
            {
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("软件已打开,请勿重复点击！", "提示");
                }
                else
                {
                    MessageBox.Show("The software is open and cannot be run again！", "Tips");
                }
                // Exit code 1 ends this second instance right after the message, while the first
                // instance keeps running.
                System.Environment.Exit(1);
            }
        }

        /// <summary>
        /// 停止进程
        /// </summary>
        /// <param name="processName"></param>
        public static void StopProcess(string processName)
        {
            try
            {
                foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcesses())
                {
                    // Any ".exe" is stripped from the argument, and the match is a case-sensitive
                    // substring test. Only the first matching process is killed, and any
                    // exception, such as access denied, is swallowed.
                    if (process.ProcessName.Contains(processName.Replace(".exe", "")))
                    {
                        process.Kill();
                        break;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// 获得已安装的 .NET Framework 版本
        /// </summary>
        static private void GetDotNetVersions()
        {
            // SystemDirectory plus "\.." points at the Windows folder. Each matching folder name,
            // such as v4.0.30319, is stored without its leading 'v' as 4.0.30319.
            DirectoryInfo rootPath = new DirectoryInfo(Environment.SystemDirectory + @"\..\Microsoft.NET\Framework");
            DirectoryInfo[] versions = rootPath.GetDirectories("v?.?.*");

            System.Collections.ArrayList list = new System.Collections.ArrayList();

            foreach (DirectoryInfo version in versions)
            {
                // 版本号从第二个字符开始
                list.Add(version.Name.Substring(1));
            }
        }
        /// <summary>
        /// 判断是否安装特定 .NET Framework 版本
        /// </summary>
        static private bool GetDotNetRelease(int release)
        {
            // 基础注册表项:
            RegistryKey keySoft = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            // .NET 配置节点:
            using (RegistryKey key = keySoft.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
            {
                // Release is read from the 32-bit registry view and compared as a number; a
                // missing key or value gives false.
                if (key != null && key.GetValue("Release") != null)
                    return ((int)key.GetValue("Release") >= release);
                else
                    return false;
            }
        }
        /// <summary>
        /// Windows 7 SP1 以上版本 判断是否安装特定 .NET Framework 版本
        /// </summary>
        static private bool GetDotNetVersion(string version)
        {
            string maxVersion = "0";

            // OpenRemoteBaseKey with an empty machine name opens the local machine's HKLM.
            using (RegistryKey installed_versions = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "").OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
            {
                string[] version_names = installed_versions.GetSubKeyNames();

                //版本号是以字母v开头,但排序时缺保持数字大小的顺序，所以需要去掉字母v . 
                // 例：v2.0.50727  
                for (int i = 0; i < version_names.Length; i++)
                {
                    if (version_names[i].StartsWith("v"))
                    {
                        RegistryKey temp = installed_versions.OpenSubKey(version_names[i]);
                        // Versions are ordered by String.Compare character by character; for
                        // example, "4.8.04084" beats "4.0.30319" at the third character. A missing
                        // Version value reads as the empty default.
                        string pName = (string)temp.GetValue("Version", "");
                        if (String.Compare(pName, maxVersion) > 0)
                            maxVersion = pName;
                        // A version key that has its own Version value is finished here. Otherwise
                        // its subkeys are searched for Version values.
                        if (pName != "")
                            continue;

                        foreach (string SubKeyName in temp.GetSubKeyNames())
                        {
                            RegistryKey temp2 = temp.OpenSubKey(SubKeyName);
                            pName = (string)temp2.GetValue("Version", "");
                            if (String.Compare(pName, maxVersion) > 0)
                                maxVersion = pName;
                        }
                    }
                }
            }

            // Returns true only when the highest version found compares strictly greater than the
            // argument, so an exact match returns false.
            return (String.Compare(maxVersion, version) > 0);
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // A new ResetPos window is created and shown modelessly on every click, so repeated
            // clicks open several windows.
            ResetPos resetPos = new ResetPos();
            resetPos.Show();
            
        }
        private void btn_Test_Click(object sender, RoutedEventArgs e)
        {
            // Same "Close"/"first" pattern, but no Connect or Axis is set, and the already-open
            // case calls Actfun instead of hiding and re-showing.
            if (m_Test.m_ONOFF == "Close")
            {
                m_Test = RetrieveData.GetTest();
                m_Test.Show();
            }
            else if (m_Test.m_ONOFF == "first")
            {
                m_Test.Show();
            }
            else
            {
                m_Test.Actfun();
            }
        }

        private void btn_Test2_Click(object sender, RoutedEventArgs e)
        {
            // Tool-window pattern without setting Axis; the window comes from
            // RetrieveData.LoadPage.
            if (m_LoadTest.m_ONOFF == "Close")
            {
                m_LoadTest = RetrieveData.LoadPage();
                m_LoadTest.Show();
                m_LoadTest.Connect();
            }
            else if (m_LoadTest.m_ONOFF == "first")
            {
                m_LoadTest.Show();
                m_LoadTest.Connect();
            }
            else
            {
                m_LoadTest.Hide();
                m_LoadTest.Show();
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            if (m_ParametersView.m_ONOFF == "Close")
            {
                // "Close"/"first" pattern for the view from RetrieveData.OpenView; the
                // already-open case calls Actfun.
                m_ParametersView = RetrieveData.OpenView();
                m_ParametersView.Show();
            }
            else if (m_ParametersView.m_ONOFF == "first")
            {
                m_ParametersView.Show();
            }
            else
            {
                m_ParametersView.Actfun();
            }
        }
    }
}
