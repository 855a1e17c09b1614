/*
 * Shows one panel of test-result fields for the letter held in Parameter.Versions, fills it from
 * values kept in Parameter, and on the save button sends that panel's values to an MES web API as
 * JSON. On load, the window picks the panel, sizes itself and moves the save button. On save, the
 * same letter picks which Test_ method reads the controls, converts them to numbers and posts them
 * to a path under MesAddress. The bind dictionaries let other code write into the open window by
 * "ItemN" keys, through the static instance and the PCBATest, FirstTest, LoadTest and ProTest
 * setters. Parameter.ApiPageIsOpen is raised on load and cleared on close, and closing also calls
 * RetrieveData.CloseAPI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanleRia;

namespace CyleZo
{
    /// <summary>
    /// ApiPost.xaml 的交互逻辑
    /// </summary>
    public partial class ApiPost : Window
    {
        // The MES server's address is a setting (history\ConfigFile.xml, MES//地址); it is this machine unless the file names another.
        private static string MesAddress()
        {
            return XmlReader.readNodeValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\eRobs\QualityConfigFile\history\ConfigFile.xml"), "MES//地址", "http://127.0.0.1:2000/");
        }

        /// <summary>
        /// Maps "ItemN" keys to the controls of one panel and is built by bind. The number in the
        /// key matches the control's suffix, so "Item3" in m_PCBA is PCBA_3. The PCBA and Pro maps
        /// hold five entries, First holds 23 and Load holds 9.
        /// </summary>
        Dictionary<string, Control> m_PCBA;
        Dictionary<string, Control> m_First;
        Dictionary<string, Control> m_Load;
        Dictionary<string, Control> m_Pro;
        /// <summary>
        /// Set by every constructor call to the newest window, so code elsewhere can reach the
        /// window's setters without holding a reference to it.
        /// </summary>
        public static ApiPost instance;
        /// <summary>
        /// Starts as "first" and is set to "Close" by Window_Closed_1.
        /// </summary>
        public string m_ONOFF = "first";
        public ApiPost()
        {
            instance = this;
            InitializeComponent();
            // bind must follow InitializeComponent, because the named controls are only assigned
            // there; called earlier, it would store null in every map.
            bind();
        }
        public void bind()
        {
            // Each call builds new dictionaries, so calling bind again replaces the maps rather
            // than adding to them. m_Load stops at Item9, so LoadTest with "Item10" or "Item11"
            // throws KeyNotFoundException even though Load_10 and Load_11 exist on the window.
            m_PCBA = new Dictionary<string, Control>();
            m_PCBA["Item1"] = PCBA_1;
            m_PCBA["Item2"] = PCBA_2;
            m_PCBA["Item3"] = PCBA_3;
            m_PCBA["Item4"] = PCBA_4;
            m_PCBA["Item5"] = PCBA_5;
            m_First = new Dictionary<string, Control>();
            m_First["Item1"] = First_1;
            m_First["Item2"] = First_2;
            m_First["Item3"] = First_3;
            m_First["Item4"] = First_4;
            m_First["Item5"] = First_5;
            m_First["Item6"] = First_6;
            m_First["Item7"] = First_7;
            m_First["Item8"] = First_8;
            m_First["Item9"] = First_9;
            m_First["Item10"] = First_10;
            m_First["Item11"] = First_11;
            m_First["Item12"] = First_12;
            m_First["Item13"] = First_13;
            m_First["Item14"] = First_14;
            m_First["Item15"] = First_15;
            m_First["Item16"] = First_16;
            m_First["Item17"] = First_17;
            m_First["Item18"] = First_18;
            m_First["Item19"] = First_19;
            m_First["Item20"] = First_20;
            m_First["Item21"] = First_21;
            m_First["Item22"] = First_22;
            m_First["Item23"] = First_23;
            m_Load = new Dictionary<string, Control>();
            m_Load["Item1"] = Load_1;
            m_Load["Item2"] = Load_2;
            m_Load["Item3"] = Load_3;
            m_Load["Item4"] = Load_4;
            m_Load["Item5"] = Load_5;
            m_Load["Item6"] = Load_6;
            m_Load["Item7"] = Load_7;
            m_Load["Item8"] = Load_8;
            m_Load["Item9"] = Load_9;
            m_Pro = new Dictionary<string, Control>();
            m_Pro["Item1"] = Pro_1;
            m_Pro["Item2"] = Pro_2;
            m_Pro["Item3"] = Pro_3;
            m_Pro["Item4"] = Pro_4;
            m_Pro["Item5"] = Pro_5;
        }

        /// <summary>
        /// One branch runs for each known letter of Parameter.Versions. For any other value nothing
        /// is loaded, no panel is made visible here, and the window keeps the size set in XAML.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Other code can read this flag to know the window is open; Window_Closed_1 sets it
            // back to 0.
            Parameter.ApiPageIsOpen = 1;
            if (Parameter.Versions == "I")
            {
                Load_DataI();
                this.Height = 230;
                this.Width = 440;
                // Canvas.Left and Canvas.Top take effect only while the button sits in a Canvas.
                // The position follows the window size: in a 440 by 230 window the button sits at
                // 335,160, which is 105 in from the right edge and 70 up from the bottom. The Q
                // layout of 860 by 450 puts it at 760,380, which is 100 and 70 in.
                btn_SaveDataTpMysql.SetValue(Canvas.LeftProperty, Convert.ToDouble("335"));
                btn_SaveDataTpMysql.SetValue(Canvas.TopProperty, Convert.ToDouble("160"));
                Grid_PCBA.Visibility = Visibility.Visible;
            }
            else if (Parameter.Versions == "Q")
            {
                Load_DataQ();
                this.Height = 450;
                this.Width = 860;
                btn_SaveDataTpMysql.SetValue(Canvas.LeftProperty, Convert.ToDouble("760"));
                btn_SaveDataTpMysql.SetValue(Canvas.TopProperty, Convert.ToDouble("380"));
                Grid_First.Visibility = Visibility.Visible;
            }
            else if (Parameter.Versions == "L")
            {
                Load_DataL();
                this.Width = 440;
                this.Height = 420;
                btn_SaveDataTpMysql.SetValue(Canvas.LeftProperty, Convert.ToDouble("335"));
                btn_SaveDataTpMysql.SetValue(Canvas.TopProperty, Convert.ToDouble("340"));
                Grid_Load.Visibility = Visibility.Visible;
            }
            else if (Parameter.Versions == "C")
            {
                Load_DataC();
                this.Width = 440;
                this.Height = 230;
                btn_SaveDataTpMysql.SetValue(Canvas.LeftProperty, Convert.ToDouble("335"));
                btn_SaveDataTpMysql.SetValue(Canvas.TopProperty, Convert.ToDouble("160"));
                Grid_Pro.Visibility = Visibility.Visible;
            }
            else if(Parameter.Versions =="B")
            {
                Load_DataB();
                this.Width = 440;
                this.Height = 230;
                btn_SaveDataTpMysql.SetValue(Canvas.LeftProperty, Convert.ToDouble("335"));
                btn_SaveDataTpMysql.SetValue(Canvas.TopProperty, Convert.ToDouble("160"));
                Grid_Brake.Visibility = Visibility.Visible;
            }
            

        }

        /// <summary>
        /// Runs once the window has closed. It clears the open flag, marks m_ONOFF and lets
        /// RetrieveData.CloseAPI react to the closing.
        /// </summary>
        private void Window_Closed_1(object sender, EventArgs e)
        {
            Parameter.ApiPageIsOpen = 0;
            m_ONOFF = "Close";
            RetrieveData.CloseAPI();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 读取页面源代码
        /// </summary>
        /// <param name="URL">页面URL</param>
        /// <returns>页面源代码</returns>
        public static string GetPageSource(string URL)
        {
            try//用try catch防止打不开URL发生异常
            {
                // This sets the protocol list for every later HttpWebRequest in the process, not
                // only for this one.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpWebRequest myWebRequest = (HttpWebRequest)HttpWebRequest.Create(new Uri(URL));
                myWebRequest.Method = "Get";
                // KeepAlive false asks for the connection to close after this response instead of
                // being reused.
                myWebRequest.KeepAlive = false;
                HttpWebResponse myHttpWebResponse = (HttpWebResponse)myWebRequest.GetResponse();

                Stream receiveStream = myHttpWebResponse.GetResponseStream();
                StreamReader readStream = new StreamReader(receiveStream, Encoding.GetEncoding("GB2312"));
                return readStream.ReadToEnd();
            }
            catch (Exception)
            {
                return "";
            }
        }


        /// <summary>
        /// Picks the same panel as Window_Loaded_1 from Parameter.Versions and posts only that
        /// panel; for any other letter the click does nothing.
        /// </summary>
        private void btn_SaveDataTpMysql_Click(object sender, RoutedEventArgs e)
        {
            if (Parameter.Versions == "I")
            {
                Test_PCBA();
            }
            else if (Parameter.Versions == "B")
            {
                Test_Brake();
            }
            else if (Parameter.Versions == "Q")
            {
                Test_First();
            }
            else if (Parameter.Versions == "L")
            {
                Test_Load();
            }
            else if (Parameter.Versions == "C")
            {
                Test_Pro();
            }
            
        }


        public void Load_DataI()
        {
            
            // pcba_1 is assigned as it is, while the other values go through ToString. PCBA_4 and
            // PCBA_5 keep whatever text they already show.
            PCBA_1.Text = Parameter.pcba_1;
            PCBA_2.Text = Parameter.pcba_2.ToString();
            PCBA_3.Text = Parameter.pcba_3.ToString();
        }

        public void Load_DataB()
        {
          
        }
        public void Load_DataQ()
        {
            // Fills First_1 to First_21 only; First_22 and First_23 keep their current text.
            First_1.Text = Parameter.First_1;
            First_2.Text = Parameter.First_2.ToString();
            First_3.Text = Parameter.First_3.ToString();
            First_4.Text = Parameter.First_4.ToString();
            First_5.Text = Parameter.First_5.ToString();
            First_6.Text = Parameter.First_6.ToString();
            First_7.Text = Parameter.First_7.ToString();
            First_8.Text = Parameter.First_8.ToString();
            First_9.Text = Parameter.First_9.ToString();
            First_10.Text = Parameter.First_10.ToString();
            First_11.Text = Parameter.First_11.ToString();
            First_12.Text = Parameter.First_12.ToString();
            First_13.Text = Parameter.First_13.ToString();
            First_14.Text = Parameter.First_14.ToString();
            First_15.Text = Parameter.First_15.ToString();
            First_16.Text = Parameter.First_16.ToString();
            First_17.Text = Parameter.First_17.ToString();
            First_18.Text = Parameter.First_18.ToString();
            First_19.Text = Parameter.First_19.ToString();
            First_20.Text = Parameter.First_20.ToString();
            First_21.Text = Parameter.First_21.ToString();
        }
        public void Load_DataL()
        {

            Load_1.Text = Parameter.Load_1;
            Load_2.Text = Parameter.Load_2.ToString();
            Load_3.Text = Parameter.Load_3.ToString();
            Load_4.Text = Parameter.Load_4.ToString();
            Load_5.Text = Parameter.Load_5.ToString();
            Load_6.Text = Parameter.Load_6.ToString();
            Load_7.Text = Parameter.Load_7.ToString();
            Load_8.Text = Parameter.Load_8.ToString();
            Load_9.Text = Parameter.Load_9.ToString();

        }
        public void Load_DataC()
        {

            Pro_1.Text = Parameter.Pro_1;
            Pro_2.Text = Parameter.Pro_2.ToString();
            Pro_3.Text = Parameter.Pro_3.ToString();

        }

        /// <summary>
        /// Item must be a key from bind; an unknown key throws KeyNotFoundException. The PCBA,
        /// First and Pro maps hold ComboBoxes as well as TextBoxes, and each gets its own Text.
        /// </summary>
        public void PCBATest(string Item, string value)
        {
            if (m_PCBA[Item] is ComboBox) ((ComboBox)m_PCBA[Item]).Text = value;
            else ((TextBox)m_PCBA[Item]).Text = value;
        }
        public void FirstTest(string Item, string value)
        {
            if (m_First[Item] is ComboBox) ((ComboBox)m_First[Item]).Text = value;
            else ((TextBox)m_First[Item]).Text = value;
        }
        /// <summary>
        /// Casts straight to TextBox with no ComboBox check, so a Load entry of any other type
        /// would throw InvalidCastException.
        /// </summary>
        public void LoadTest(string Item, string value)
        {
            ((TextBox)m_Load[Item]).Text = value;
        }
        public void ProTest(string Item, string value)
        {
            if (m_Pro[Item] is ComboBox) ((ComboBox)m_Pro[Item]).Text = value;
            else ((TextBox)m_Pro[Item]).Text = value;
        }
        /// <summary>
        /// Builds a SavePCBA from the panel and posts it. Conversions use the current culture, so
        /// PCBA_3 "12.5" becomes 12.5f. An empty PCBA_2, or "3.5" there, makes Convert.ToInt32
        /// throw FormatException before any request is sent, and the catch shows it as a save
        /// failure.
        /// </summary>
        private void Test_PCBA()
        {
            try
            {
                SavePCBA mPCBA = new SavePCBA();
                mPCBA.PCBAID = PCBA_1.Text;
                mPCBA.FirmVer = Convert.ToInt32(PCBA_2.Text);
                mPCBA.StaticPower = (float)Convert.ToDouble(PCBA_3.Text);
                mPCBA.Error1 = PCBA_4.Text;
                mPCBA.Error2 = PCBA_5.Text;

                Uri baseAddress = new Uri(MesAddress());
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = baseAddress;

                // StringContent sends the JSON as UTF-8 with a text/plain type; the next line
                // replaces that type with application/json.
                HttpContent contentInfo = new StringContent(JsonConvert.SerializeObject(mPCBA));
                contentInfo.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // .Result makes the handler wait for the reply before it chooses a message. A
                // network or address failure then arrives as an AggregateException wrapping the
                // inner error, while EnsureSuccessStatusCode throws an HttpRequestException that
                // names the status.
                var infoPosttask = httpClient.PostAsync("api/MESTest/SavePCBA", contentInfo).Result;
                infoPosttask.EnsureSuccessStatusCode();

                // Shown only for a success HTTP status code. Other status codes throw and lead to
                // the failure message.
                MessageBox.Show("保存成功!");

            }
            catch (Exception r)
            {
                MessageBox.Show("保存失败!   原因：" + r.Message);
            }
        }
        /// <summary>
        /// Follows the same flow as Test_PCBA, with 21 converted fields and the SaveFirstTest path.
        /// First_3, First_8, First_11, First_14, First_16 and First_18 to First_21 go through
        /// Convert.ToInt32, so "3.5" in any of them fails the whole save. Conversions run in order,
        /// so the first bad field stops it. First_22 and First_23 are sent as typed.
        /// </summary>
        private void Test_First()
        {
            try
            {
                SaveFirst mFirst = new SaveFirst();
                mFirst.SNID = First_1.Text;
                mFirst.StaticPower = (float)Convert.ToDouble(First_2.Text);
                mFirst.FirmVer = Convert.ToInt32(First_3.Text);
                mFirst.Coder_PositiveErr = (float)Convert.ToDouble(First_4.Text);
                mFirst.Coder_NegativeErr = (float)Convert.ToDouble(First_5.Text);
                mFirst.Codedisc_PositiveErr = (float)Convert.ToDouble(First_6.Text);
                mFirst.Codedisc_NegativeErr = (float)Convert.ToDouble(First_7.Text);
                mFirst.EleAngOffset = Convert.ToInt32(First_8.Text);
                mFirst.MotorCurr1 = (float)Convert.ToDouble(First_9.Text);
                mFirst.MotorPower1 = (float)Convert.ToDouble(First_10.Text);
                mFirst.ReducerTemp = Convert.ToInt32(First_11.Text);
                mFirst.MotorCurr2 = (float)Convert.ToDouble(First_12.Text);
                mFirst.MotorPower2 = (float)Convert.ToDouble(First_13.Text);
                mFirst.PPCurr = Convert.ToInt32(First_14.Text);
                mFirst.BrakeCurr1 = (float)Convert.ToDouble(First_15.Text);
                mFirst.BrakeCrit1 = Convert.ToInt32(First_16.Text);
                mFirst.BrakeCurr2 = (float)Convert.ToDouble(First_17.Text);
                mFirst.BrakeCrit2 = Convert.ToInt32(First_18.Text);
                mFirst.MoudleCalib_FW = Convert.ToInt32(First_19.Text);
                mFirst.MoudleCalib_BW = Convert.ToInt32(First_20.Text);
                mFirst.MoudleBacklash = Convert.ToInt32(First_21.Text);
                mFirst.Error1 = First_22.Text;
                mFirst.Error2 = First_23.Text;

                Uri baseAddress = new Uri(MesAddress());
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = baseAddress;

                HttpContent contentInfo = new StringContent(JsonConvert.SerializeObject(mFirst));
                contentInfo.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var infoPosttask = httpClient.PostAsync("api/MESTest/SaveFirstTest", contentInfo).Result;
                infoPosttask.EnsureSuccessStatusCode();

                MessageBox.Show("保存成功!");
            }
            catch (Exception r)
            {
                MessageBox.Show("保存失败!   原因：" + r.Message);
            }
        }
        /// <summary>
        /// Reads Load_10 and Load_11 directly for the error texts, since the map does not cover
        /// them. Load_6 to Load_9 must be whole numbers, while Load_2 to Load_5 may have decimals.
        /// Posts to SaveLoadTest.
        /// </summary>
        private void Test_Load()
        {
            try
            {
                SaveLoad mLoad = new SaveLoad();
                mLoad.SNID = Load_1.Text;
                mLoad.MotorFWCurr = (float)Convert.ToDouble(Load_2.Text);
                mLoad.MotorBWCurr = (float)Convert.ToDouble(Load_3.Text);
                mLoad.CoderOsci = (float)Convert.ToDouble(Load_4.Text);
                mLoad.CoderBeat = (float)Convert.ToDouble(Load_5.Text);
                mLoad.MotorOffTemp = Convert.ToInt32(Load_6.Text);
                mLoad.BrakeTest = Convert.ToInt32(Load_7.Text);
                mLoad.TransPrec = Convert.ToInt32(Load_8.Text);
                mLoad.DeformMotor = Convert.ToInt32(Load_9.Text);
                mLoad.Error1 = Load_10.Text;
                mLoad.Error2 = Load_11.Text;

                Uri baseAddress = new Uri(MesAddress());
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = baseAddress;

                HttpContent contentInfo = new StringContent(JsonConvert.SerializeObject(mLoad));
                contentInfo.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var infoPosttask = httpClient.PostAsync("api/MESTest/SaveLoadTest", contentInfo).Result;
                infoPosttask.EnsureSuccessStatusCode();

                MessageBox.Show("保存成功!");

            }
            catch (Exception r)
            {
                MessageBox.Show("保存失败!   原因：" + r.Message);
            }
        }

        /// <summary>
        /// The Brake panel has no map or setter, so its fields change only by typing. Brake_2 and
        /// Brake_3 must be whole numbers. Posts to SaveBrake.
        /// </summary>
        private void Test_Brake()
        {
            try
            {
                SaveBrake mBrake = new SaveBrake();
                mBrake.SNID = Brake_1.Text;
                mBrake.CurrZero = Convert.ToInt32(Brake_2.Text);
                mBrake.SetupBrake = Convert.ToInt32(Brake_3.Text);
                mBrake.Error1 = Brake_4.Text;
                mBrake.Error2 = Brake_5.Text;

                Uri baseAddress = new Uri(MesAddress());
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = baseAddress;

                HttpContent contentInfo = new StringContent(JsonConvert.SerializeObject(mBrake));
                contentInfo.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var infoPosttask = httpClient.PostAsync("api/MESTest/SaveBrake", contentInfo).Result;
                infoPosttask.EnsureSuccessStatusCode();

                MessageBox.Show("保存成功!");

            }
            catch (Exception r)
            {
                MessageBox.Show("保存失败!   原因：" + r.Message);
            }
        }

        /// <summary>
        /// Pro_2 accepts decimals, and Pro_3 must be a whole number. Posts to SaveProTest.
        /// </summary>
        private void Test_Pro()
        {
            try
            {
                SavePro mPro = new SavePro();
                mPro.SNID = Pro_1.Text;
                mPro.BrakeCrit = (float)Convert.ToDouble(Pro_2.Text);
                mPro.ModuleTemp = Convert.ToInt32(Pro_3.Text);
                mPro.Error1 = Pro_4.Text;
                mPro.Error2 = Pro_5.Text;

                Uri baseAddress = new Uri(MesAddress());
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = baseAddress;

                HttpContent contentInfo = new StringContent(JsonConvert.SerializeObject(mPro));
                contentInfo.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var infoPosttask = httpClient.PostAsync("api/MESTest/SaveProTest", contentInfo).Result;
                infoPosttask.EnsureSuccessStatusCode();

                MessageBox.Show("保存成功!");

            }
            catch (Exception r)
            {
                MessageBox.Show("保存失败!   原因：" + r.Message);
            }
        }

        /// <summary>
        /// Writes "222" into PCBA_1 through PCBATest and the m_PCBA map, taking the same path that
        /// other code uses through instance.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            PCBATest("Item1", "222");
        }
    }
}
