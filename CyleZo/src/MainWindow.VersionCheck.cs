/*
 * Checks a download page for a newer release than the version shown in the window title, and
 * offers to open that page. The same part of the window also holds button handlers that show or
 * raise helper windows, a system-language warning, appending to a self-check report, and helpers
 * that pull links out of HTML and save them as XML. VerCK gets the page text through
 * GetPageSource, which returns an empty string on any failure. It then runs the comparison and the
 * dialogs through Dispatcher.Invoke. Each window handler keeps a window field whose m_ONOFF string
 * decides whether to recreate the window, show it, or hide and re-show it. GetHyperLinks builds a
 * sorted list of distinct links, which WriteToXml stores in elements named by GetDomain.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Diagnostics;
using System.IO;
using System.Xml;
using LanleRia;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Text.RegularExpressions;
using System.Collections;
using VelraZo;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;
using NPOI.SS.UserModel;
using BelviVo;
using System.Windows.Forms;//FolderBrowserDialog
using NPOI.SS.Util;
using Newtonsoft.Json;
using System.Text;

namespace CyleZo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fetches the page, finds the version marker, and compares it with the title version. The
        /// title, Updateinfo and the dialog are only touched inside Dispatcher.Invoke, so they run
        /// on the window's UI thread whichever thread calls this.
        /// </summary>
        private void VerCK()
        {
            try {
                string strUrl = "http://www.servo-updates.example/download/eRob.html".ToString().Trim();
                if (strUrl.Substring(0, 7) != "http://")
                {
                    strUrl = "http://" + strUrl;
                }
                // strCode is a field, so the fetched text stays available after this method
                // returns. An empty value means the fetch failed, and nothing further happens.
                strCode = GetPageSource(strUrl);
                if (strCode != "")
                {
                    int num = strCode.IndexOf("eTuner_V");
                    // Only a positive index continues, so a marker at position 0 is treated the
                    // same as no marker at all.
                    if (num > 0)
                    {
                        //获取源码中新版软件版本号、并获取当前软件的版本号、进行比对
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            try
                            {
                                double num_Ver = 0;
                                // The new version is the five characters right after the
                                // eight-character "eTuner_V" marker. For example,
                                // "...eTuner_V1.235..." gives 1.235, which is compared with title
                                // characters 1 to 5 (for a title "V1.230 ..." that is 1.230). If
                                // either parse fails, the empty catch ends the check silently.
                                num_Ver = Convert.ToDouble(strCode.Substring(num + 8, 5));
                                if (Convert.ToDouble(this.Title.Substring(1, 5)) < num_Ver)
                                {
                                    DialogResult result;
                                    // When comboboxStyle is false the Chinese texts are used; when
                                    // it is true the English ones are.
                                    if (!LanleRia.Parameter.comboboxStyle)
                                    {
                                        // A double drops trailing zeros, so 1.230 prints as "1.23"
                                        // (4 characters) and one "0" is added back to make
                                        // "1.230". Only one zero is ever added, so 1.200 becomes
                                        // "1.20".
                                        string strVer = num_Ver.ToString().Length == 5 ? num_Ver.ToString() : num_Ver.ToString() + "0";
                                        this.Updateinfo.Text = "eTuner_V" + strVer + "已更新！";
                                        result = System.Windows.Forms.MessageBox.Show("检测到新版本上位机，是否前往下载？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                    }
                                    else
                                    {
                                        string strVer = num_Ver.ToString().Length == 5 ? num_Ver.ToString() : num_Ver.ToString() + "0";
                                        this.Updateinfo.Text = "eTuner_V" + strVer + "has been updated!     ";
                                        result = System.Windows.Forms.MessageBox.Show("A new version of software has been detected. Whether to update it ?", "Notification", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                    }
                                    
                                    // On OK, the page address is passed as FileName to
                                    // Process.Start, so the system's handler for that address
                                    // opens it.
                                    if (result == System.Windows.Forms.DialogResult.OK)
                                    {
                                        System.Diagnostics.Process p = new System.Diagnostics.Process();
                                        p.StartInfo.FileName = "http://www.servo-updates.example/download/eRob.html?t=1665641683529";
                                        p.Start();
                                    }
                                }
                            }
                            catch { }
                        }));
                        
                    }
                }


            }
            catch (Exception ex)
            {
                // Only errors raised outside the dispatched block reach this message. Errors from
                // parsing or from the dialogs are swallowed by the inner catch.
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Sets the process-wide ServicePointManager protocol to TLS 1.2, then reads the whole
        /// response body as UTF-8. Any exception gives "", so callers cannot tell a failed request
        /// from an empty page.
        /// </summary>
        public static string GetPageSource(string URL)
        {
            try
            {
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                //HttpWebRequest由WebRequest.Create()返回
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(URL));
                //HttpWebResponse由HttpWebRequest.GetResponse()返回
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                request.Method = "Get";
                request.KeepAlive = false;//短连接   
                //创建StreamReader对象


                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8"));
                return sr.ReadToEnd();
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 抓取源码中的超链接
        /// </summary>
        /// <param name="htmlCode">源码字符串</param>
        /// <returns>超链接数组</returns>
        public static ArrayList GetHyperLinks(string htmlCode)
        {
            // Returns each distinct match once, in sorted order. Duplicates are found by a linear
            // scan of the list already built, so the work grows with the square of the match
            // count.
            ArrayList al = new ArrayList();

            Regex reg = new Regex(@"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?", RegexOptions.IgnoreCase);

            // 取得匹配项列表
            MatchCollection mc = reg.Matches(htmlCode);


            for (int i = 0; i <= mc.Count - 1; i++)
            {
                bool repeat = false;
                string strNew = mc[i].ToString();


                // 查看al里是否已存在strNew  
                foreach (string str in al)
                {
                    if (strNew == str)
                    {
                        repeat = true;
                        break;
                    }
                }


                if (!repeat)
                    al.Add(strNew);
            }


            // ArrayList.Sort uses the default comparer, so the order is the string comparison
            // order, not the order in which links appear on the page.
            al.Sort();
            return al;
        }


        // 将URL清单写入XML文件
        private static void WriteToXml(string strURL, ArrayList alHyperLinks)
        {
            // Writes HyperLinks.xml in the current working directory, replacing any existing file.
            // The layout is a doctype pointing to urls.dtd, a comment naming the source address, a
            // root HyperLinks element, and a nested HyperLinks element carrying a DateTime
            // attribute that holds the links.
            XmlTextWriter Writer = new XmlTextWriter("HyperLinks.xml", Encoding.UTF8);


            // 使用自动缩进便于阅读 
            Writer.Formatting = System.Xml.Formatting.Indented;


            // 写入XML头
            Writer.WriteStartDocument(false);
            Writer.WriteDocType("HyperLinks", null, "urls.dtd", null);


            // 写入注释
            Writer.WriteComment("提取自" + strURL + "的超链接");


            // 写入根节点
            Writer.WriteStartElement("HyperLinks");


            // 写入子节点
            Writer.WriteStartElement("HyperLinks", null);


            // 写入属性
            Writer.WriteAttributeString("DateTime", DateTime.Now.ToString());


            // Each link becomes an element whose name comes from GetDomain and whose text is the
            // link itself. Many links can therefore share a name such as "com" or "other".
            foreach (string str in alHyperLinks)
            {
                string strSon = GetDomain(str);
                Writer.WriteElementString(strSon, null, str);
            }


            // 写入子节点结束标记
            Writer.WriteEndElement();


            // 写入根节点结束标记
            Writer.WriteEndElement();


            // 写入XML文件
            Writer.Flush();


            // 结束写入
            Writer.Close();
        }


        // 取得子域
        private static string GetDomain(String strURL)
        {
            string strResult;


            // 按[.com/] [.net/] [.cn/] [.org/] [.gov/] 抓取
            string strRegex = @"(\.com/|\.net/|\.cn/|\.org/|\.gov/)";
            Regex r = new Regex(strRegex, RegexOptions.IgnoreCase);


            // 取得匹配项列表
            strResult = r.Match(strURL).ToString();


            // 去掉./
            strRegex = @"\.|/$";
            strResult = Regex.Replace(strResult, strRegex, "").ToString();


            if (strResult == "")
                strResult = "other";


            return strResult;
        }

        private void outputData(string info)
        {
            // Path.Combine with a single argument returns it unchanged, so the report lives in the
            // application's base directory.
            String path = System.IO.Path.Combine( AppDomain.CurrentDomain.BaseDirectory);// path指的文件所存放的目录，完成时直接调用保存到程序根目录
            
            var folderBrowserDialog = new FolderBrowserDialog();
            // If the directory is missing, it is created and the report is written fresh.
            // Otherwise AppendAllText adds to the report, creating the file if it does not exist
            // yet.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
                using (StreamWriter sw = new StreamWriter(path + "\\自检报告.txt"))
                {

                    sw.Write(info);

                }
            }
            else
            {
                File.AppendAllText(path + "\\自检报告.txt", info);
            }
        }



        /// <summary>
        /// "Close" means the previous ApiPost window was closed, and a closed WPF window cannot be
        /// shown again, so a new instance replaces it.
        /// </summary>
        private void btn_fi_Click(object sender, RoutedEventArgs e)
        {
          
                if (m_ApiPost.m_ONOFF == "Close")
                {
                m_ApiPost = new ApiPost();
                m_ApiPost.Show();
                   
                }
                else if (m_ApiPost.m_ONOFF == "first")
                {
                    m_ApiPost.Show();
                }
                else 
                {
                    m_ApiPost.Hide();
                    m_ApiPost.Show();
                }
            
        }

        private void btn_reast_Click(object sender, RoutedEventArgs e)
        {
            // The firmware text must be exactly nine characters. Characters 1 to 7 are read as an
            // integer, and any value below 3071220 means zero calibration is refused with a
            // message in the selected language.
            if (txt_version.Text.Length != 9)
            {
                System.Windows.MessageBox.Show("固件版本信息缺失，请联系研发！");
                return;
            }

            if (txt_version.Text.Length == 9 && (Convert.ToInt32(txt_version.Text.Substring(1, 7))) < 3071220 )
            {
                if (!LanleRia.Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show("当前固件版本不支持机械零点标定！");
                }
                else 
                {

                    System.Windows.MessageBox.Show("The current firmware version does not support mechanical zero calibration！");
                }
                return;
            }
            if (m_ResetPos.m_ONOFF == "Close") //先判断 如果窗口被关闭就重新打开
            {
                // A fresh calibration window is obtained from RetrieveData.ResetPos, because the
                // closed one cannot be re-shown.
                m_ResetPos = RetrieveData.ResetPos();
                m_ResetPos.Show();
              

            }
            else if (m_ResetPos.m_ONOFF == "first") //判断 标注窗口没有初始化过，现在窗口打开但是隐藏了所以提高窗口
            {
                m_ResetPos.Show();
            }
            else   // 发现窗口存在就让窗口隐藏了再显示 从而让窗口置顶  
            {
                m_ResetPos.Hide();
                m_ResetPos.Show();
            }
        }

        /// <summary>
        /// Opens the download page directly, without any version comparison. Any failure to start
        /// the handler is shown in a message box.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = "http://www.servo-updates.example/download/eRob.html";
                p.Start();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void btn_Fault_dia_Click(object sender, RoutedEventArgs e)
        {
            if (m_Fault.m_ONOFF == "Close") //先判断 如果窗口被关闭就重新打开
            {
                m_Fault = RetrieveData.FaultStart();
                m_Fault.Show();
                

            }
            else if (m_Fault.m_ONOFF == "first") //判断 标注窗口没有初始化过，现在窗口打开但是隐藏了所以提高窗口
            {
                m_Fault.Show();
                // Unlike the other "first" branches, this one also calls Activate to give the
                // fault window focus.
                m_Fault.Activate();
            }
            else   // 发现窗口存在就让窗口隐藏了再显示 从而让窗口置顶  
            {
                m_Fault.Hide();
                m_Fault.Show();
            }
        }

        //检测系统是否是中文或者英文，如果不是中文和英文在启动的时候给一个提示
        private void Check_language() {
            try
            {
                // The culture name is tested by substring, not by prefix. "zh-CN" and "en-US"
                // pass, while "de-DE" triggers the warning.
                if (!System.Threading.Thread.CurrentThread.CurrentCulture.Name.Contains("zh") && !System.Threading.Thread.CurrentThread.CurrentCulture.Name.Contains("en"))
                {
                    System.Windows.MessageBox.Show("A compatibility error may occur！\nPlease run eTunner Debugging Software in English or Chinese Windows system.", "WARNING", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private delegate void DelegateFunction(int ipos);
        
    }
}
