/*
 * Builds the selection lists and lookup tables for the oscilloscope recording page from an XML
 * trigger-source list, and runs the trigger-source part of the page. GetElements flattens the
 * leaves of that XML into name-to-text pairs, which the Initial* methods turn into combo-box
 * lists, category numbers, per-category indices and name-to-text maps. Parameter.comboboxStyle
 * picks the EN list file over the CN one for the combo-box lists, while the category, name-to-text
 * and index tables always read the CN file. Trigger settings flow in two directions: UploadEnded
 * shows the uploaded source number as a ParameterData object held in the source box's DataContext.
 * TriggerDownloadDataToController turns that object back into a number before sending, and
 * DownloadEnded restores the display and, while recording, starts the recording.
 */
using System;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Input;

using PriveVel;
using BelviVo;

using System.Xml.Linq;
using System.IO;

using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using LanleRia;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Data recording and trigger settings control
    /// </summary>
    public partial class DataRecording
    {
        /// <summary>
        /// Rebuilds mOsciItem and mOsciKey as two parallel lists (item i is the text of leaf i, key
        /// i its element name) and records text-to-name pairs in m_dicCH_ENParameters. Both
        /// branches differ only in the file loaded, so an edit to one must be mirrored in the
        /// other.
        /// </summary>
        private void osciDefined()
        {
            mOsciItem.Clear();
            mOsciKey.Clear();

            if(!Parameter.comboboxStyle)
            {
                //观察源的Slect内容和SelectIndex一致，没有任何变化,不需要调用m_dicSelectIndexTodicSelect转换到m_dicChToENParamters的key
                XDocument cOSCDoc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\示波器观察源配置文件\\自定义触发源清单CN.xml"));

                Dictionary<string, string> dic_ParemeterToAP = new Dictionary<string, string>();

                // Root.Elements() covers every category, including Array, so this pass already
                // holds every leaf of the file in document order.
                GetElements(cOSCDoc.Root.Elements(), dic_ParemeterToAP, "Left");

                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    mOsciItem.Add(paremeterToAP.Value);
                    mOsciKey.Add(paremeterToAP.Key);
                }

                // Runs before the Array pass below, so only the first-pass entries get a
                // text-to-name mapping; for example a leaf <Foo>Bar</Foo> gives
                // m_dicCH_ENParameters["Bar"] = "Foo".
                for (int i = 0; i < mOsciItem.Count; i++)
                {
                    m_dicCH_ENParameters[mOsciItem[i]] = mOsciKey[i];
                }

                // Cleared because GetElements only adds; reusing the filled dictionary would throw
                // on the first repeated name.
                dic_ParemeterToAP.Clear();

                // The Array leaves are appended again at the end of both lists, and for them the
                // name maps to itself, since InitialParemeterSelect treats an Array leaf's text as
                // a size rather than a display name.
                GetElements(cOSCDoc.Root.Elements("Array"), dic_ParemeterToAP, "Left");

                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    mOsciItem.Add(paremeterToAP.Value);
                    mOsciKey.Add(paremeterToAP.Key);
                    m_dicCH_ENParameters[paremeterToAP.Key] = paremeterToAP.Key;
                }

            }
            else{

                XDocument cOSCDoc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\示波器观察源配置文件\\自定义触发源清单EN.xml"));

                Dictionary<string, string> dic_ParemeterToAP = new Dictionary<string, string>();

                GetElements(cOSCDoc.Root.Elements(), dic_ParemeterToAP, "Left");

                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    mOsciItem.Add(paremeterToAP.Value);
                    mOsciKey.Add(paremeterToAP.Key);
                }

                for (int i = 0; i < mOsciItem.Count; i++)
                {
                    m_dicCH_ENParameters[mOsciItem[i]] = mOsciKey[i];
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Array"), dic_ParemeterToAP, "Left");

                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    mOsciItem.Add(paremeterToAP.Value);
                    mOsciKey.Add(paremeterToAP.Key);
                    m_dicCH_ENParameters[paremeterToAP.Key] = paremeterToAP.Key;
                }
            }

        }
        /// <summary>
        /// 取得root节点下的所有后代元素
        /// </summary>
        public static void GetElements(IEnumerable<XElement> xElements, Dictionary<string, string> elementDic, string dictionaryValue)
        {
            // Depth-first walk: an element with child elements is descended into and contributes
            // nothing itself, so only leaves are stored, in document order. The key is the element
            // name and the value its text, which is an empty string for an empty leaf. Because
            // Dictionary.Add is used, two leaves with the same name anywhere in one call throw
            // ArgumentException and stop the caller mid-way, with the lists it was filling only
            // partly built.
            foreach (var elemet in xElements)
            {
                if (elemet.HasElements)
                {
                    GetElements(elemet.Elements(), elementDic, dictionaryValue);
                }
                else
                {
                    elementDic.Add(elemet.Name.ToString(), elemet.Value.ToString());
                }
            }
        }
        //用于参数记录时，指定下拉框的函数
        private void InitialParemeterSelect()
        {
            // Clears all eight lists first so repeated calls don't pile up entries. The combo-box
            // lists are then refilled per category in the order of the leaves in the chosen file.
            // A category element missing from the file just leaves its list empty.
            position.Clear();
            speed.Clear();
            current.Clear();
            voltage.Clear();
            controlSystem.Clear();
            digitInput.Clear();
            arrayParameter.Clear();
            arraySize.Clear();
            if (!Parameter.comboboxStyle)
            {
                XDocument cOSCDoc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\示波器观察源配置文件\\自定义触发源清单CN.xml"));

                Dictionary<string, string> dic_ParemeterToAP = new Dictionary<string, string>();

                GetElements(cOSCDoc.Root.Elements("Position"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    position.Add(paremeterToAP.Value);
                }

                // Each category is read into the emptied dictionary, so a leaf name may recur in
                // different categories but not twice within one category.
                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Speed"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    speed.Add(paremeterToAP.Value);
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Current"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    current.Add(paremeterToAP.Value);
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Voltage"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    voltage.Add(paremeterToAP.Value);
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Control"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    controlSystem.Add(paremeterToAP.Value);
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Digi"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    digitInput.Add(paremeterToAP.Value);
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Array"), dic_ParemeterToAP, "Left");

                // arrayParameter and arraySize stay paired by index: the leaf name goes into the
                // first and its text into the second, so entry i of one belongs to entry i of the
                // other.
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    arrayParameter.Add(paremeterToAP.Key);
                    arraySize.Add(paremeterToAP.Value);
                }
            }
            else
            {
                // Same steps as the branch above, read from the EN file; the two branches must be
                // kept in step.
                XDocument cOSCDoc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\示波器观察源配置文件\\自定义触发源清单EN.xml"));

                Dictionary<string, string> dic_ParemeterToAP = new Dictionary<string, string>();

                GetElements(cOSCDoc.Root.Elements("Position"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    position.Add(paremeterToAP.Value);
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Speed"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    speed.Add(paremeterToAP.Value);
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Current"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    current.Add(paremeterToAP.Value);
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Voltage"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    voltage.Add(paremeterToAP.Value);
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Control"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    controlSystem.Add(paremeterToAP.Value);
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Digi"), dic_ParemeterToAP, "Left");
                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    digitInput.Add(paremeterToAP.Value);
                }

                dic_ParemeterToAP.Clear();

                GetElements(cOSCDoc.Root.Elements("Array"), dic_ParemeterToAP, "Left");

                foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
                {
                    arrayParameter.Add(paremeterToAP.Key);
                    arraySize.Add(paremeterToAP.Value);
                }
            }
             
        }

        private void InitialDictionaryParametersCHToEN()
        {
        }
       
        //存储参数的种类
        //0 ：位置 1：速度 2：力矩 3：电压 4：控制 5：数字 6：数组
        private void InitialDictionaryParameterCategory()
        {
            // Maps each leaf's display text to its category number from the CN file, regardless of
            // Parameter.comboboxStyle. Array leaves are keyed by element name instead, matching
            // how osciDefined adds them. A text that appears in two categories ends with the
            // number of the later one, because the indexer overwrites.
            m_dicParameterCategory.Clear();
            XDocument cOSCDoc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\示波器观察源配置文件\\自定义触发源清单CN.xml"));

            Dictionary<string, string> dic_ParemeterToAP = new Dictionary<string, string>();

            GetElements(cOSCDoc.Root.Elements("Position"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicParameterCategory[paremeterToAP.Value] = 0;
            }

            dic_ParemeterToAP.Clear();

            GetElements(cOSCDoc.Root.Elements("Speed"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicParameterCategory[paremeterToAP.Value] = 1;
            }

            dic_ParemeterToAP.Clear();

            GetElements(cOSCDoc.Root.Elements("Current"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicParameterCategory[paremeterToAP.Value] = 2;
            }

            dic_ParemeterToAP.Clear();

            GetElements(cOSCDoc.Root.Elements("Voltage"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicParameterCategory[paremeterToAP.Value] = 3;
            }

            dic_ParemeterToAP.Clear();

            GetElements(cOSCDoc.Root.Elements("Control"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicParameterCategory[paremeterToAP.Value] = 4;
            }

            dic_ParemeterToAP.Clear();

            GetElements(cOSCDoc.Root.Elements("Digi"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicParameterCategory[paremeterToAP.Value] = 5;
            }

            dic_ParemeterToAP.Clear();

            GetElements(cOSCDoc.Root.Elements("Array"), dic_ParemeterToAP, "Left");

            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicParameterCategory[paremeterToAP.Key] = 6;
            }
        }
        
        //将英文参数转换到中文参数
        private void InitialDictionaryParametersENToCH()
        {
            //以便依据Offset等的英文字符串能准确的得到中文字符串,以便获得中文位置/速度/力矩数近数据
            m_dicEN_CHParameters.Clear();

            // Reads every leaf of the CN file in a single GetElements call, so here a leaf name
            // used in two categories throws ArgumentException and leaves m_dicEN_CHParameters
            // partly filled.
            XDocument cOSCDoc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\示波器观察源配置文件\\自定义触发源清单CN.xml"));

            Dictionary<string, string> dic_ParemeterToAP = new Dictionary<string, string>();

            GetElements(cOSCDoc.Root.Elements(), dic_ParemeterToAP, "Left");

            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                // Keys carry the "-A" suffix so they match names combined with an axis suffix,
                // such as the "-A" joined in UploadEnded.
                m_dicEN_CHParameters[paremeterToAP.Key + "-A"] = paremeterToAP.Value;
            }
        }

        //将英文参数的选中的索引值转换到中文参数的索引值
        private void InitialDictionaryParametersEN_ToSelectIndex()
        {
            // Maps each leaf name to its position within its own category, restarting at 0 for
            // each one. For example, Position leaves P1, P2 get 0 and 1, and the first Speed leaf
            // gets 0 again. A name reused in a later category is overwritten with the later
            // position.
            m_dicEN_ToSelectIndexParameters.Clear();

            XDocument cOSCDoc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\示波器观察源配置文件\\自定义触发源清单CN.xml"));

            Dictionary<string, string> dic_ParemeterToAP = new Dictionary<string, string>();

            // These positions come from the CN file; they match the lists built by
            // InitialParemeterSelect only as far as the EN file lists each category's leaves in
            // the same order.
            int index = 0;

            GetElements(cOSCDoc.Root.Elements("Position"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicEN_ToSelectIndexParameters[paremeterToAP.Key] = index;
                index++;
            }

            dic_ParemeterToAP.Clear();

            index = 0;

            GetElements(cOSCDoc.Root.Elements("Speed"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicEN_ToSelectIndexParameters[paremeterToAP.Key] = index;
                index++;
            }

            dic_ParemeterToAP.Clear();

            index = 0;

            GetElements(cOSCDoc.Root.Elements("Current"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicEN_ToSelectIndexParameters[paremeterToAP.Key] = index;
                index++;
            }

            dic_ParemeterToAP.Clear();

            index = 0;

            GetElements(cOSCDoc.Root.Elements("Voltage"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicEN_ToSelectIndexParameters[paremeterToAP.Key] = index;
                index++;
            }

            dic_ParemeterToAP.Clear();

            index = 0;

            GetElements(cOSCDoc.Root.Elements("Control"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicEN_ToSelectIndexParameters[paremeterToAP.Key] = index;
                index++;
            }

            dic_ParemeterToAP.Clear();

            index = 0;

            GetElements(cOSCDoc.Root.Elements("Digi"), dic_ParemeterToAP, "Left");
            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicEN_ToSelectIndexParameters[paremeterToAP.Key] = index;
                index++;
            }

            dic_ParemeterToAP.Clear();

            index = 0;

            GetElements(cOSCDoc.Root.Elements("Array"), dic_ParemeterToAP, "Left");

            foreach (KeyValuePair<string, string> paremeterToAP in dic_ParemeterToAP)
            {
                m_dicEN_ToSelectIndexParameters[paremeterToAP.Key] = index;
                index++;    
            }
        }

        //由触发位置象长度 到选中的index  用于Load操作
        private void InitialTriggerPosSelectIndex()
        {
            // Maps a trigger-position text to its combo-box index, which is the value divided by
            // ten: "0" gives 0, "50" gives 5, "100" gives 10. UploadEnded matches the text
            // exactly, so "55" or "50.0" finds no entry. The indexer overwrites, so calling this
            // again is harmless.
            m_dicTriggerPosSelectIndex[0.ToString()] = 0;
            m_dicTriggerPosSelectIndex[10.ToString()] = 1;
            m_dicTriggerPosSelectIndex[20.ToString()] = 2;
            m_dicTriggerPosSelectIndex[30.ToString()] = 3;
            m_dicTriggerPosSelectIndex[40.ToString()] = 4;
            m_dicTriggerPosSelectIndex[50.ToString()] = 5;
            m_dicTriggerPosSelectIndex[60.ToString()] = 6;
            m_dicTriggerPosSelectIndex[70.ToString()] = 7;
            m_dicTriggerPosSelectIndex[80.ToString()] = 8;
            m_dicTriggerPosSelectIndex[90.ToString()] = 9;
            m_dicTriggerPosSelectIndex[100.ToString()] = 10;
        }

        /// <summary>
        /// Maps a recording-period text to its combo-box index 0..7. Keys are formatted with "F03",
        /// three decimals in the current culture: 0.01 becomes "0.010" (index 0), 1 becomes "1.000"
        /// (index 4), 10 becomes "10.000" (index 7). A lookup string must be formatted the same way
        /// to match.
        /// </summary>
        private void GetDicRecordingPeriod()
        {
            m_dicRecordingPeriod.Clear();
            double record_Period = 0.01;
            string m_recording_PeriodTemp = record_Period.ToString("F03");
            m_dicRecordingPeriod[m_recording_PeriodTemp] = 0;

            record_Period = 0.1;
            m_recording_PeriodTemp = record_Period.ToString("F03");
            m_dicRecordingPeriod[m_recording_PeriodTemp] = 1;
            
            record_Period = 0.2;
            m_recording_PeriodTemp = record_Period.ToString("F03");
            m_dicRecordingPeriod[m_recording_PeriodTemp] = 2;
            
            record_Period = 0.5;
            m_recording_PeriodTemp = record_Period.ToString("F03");
            m_dicRecordingPeriod[m_recording_PeriodTemp] = 3;
            
            record_Period = 1;
            m_recording_PeriodTemp = record_Period.ToString("F03");
            m_dicRecordingPeriod[m_recording_PeriodTemp] = 4;
            
            record_Period = 2;
            m_recording_PeriodTemp = record_Period.ToString("F03");
            m_dicRecordingPeriod[m_recording_PeriodTemp] = 5;
            
            record_Period = 5;
            m_recording_PeriodTemp = record_Period.ToString("F03");
            m_dicRecordingPeriod[m_recording_PeriodTemp] = 6;
            
            record_Period = 10;
            m_recording_PeriodTemp = record_Period.ToString("F03");
            m_dicRecordingPeriod[m_recording_PeriodTemp] = 7;


        }

        /// <summary>
        /// Same scheme for the recording gap, with eleven entries: 0.05 becomes "0.050" at index 0,
        /// 1 becomes "1.000" at index 4, 100 becomes "100.000" at index 10. The keys use the
        /// current culture's decimal separator.
        /// </summary>
        private void GetDicRecordingGap()
        {
            m_dicRecordingGap.Clear();

            double record_Gap = 0.05;
            string m_recording_GapTemp = record_Gap.ToString("F03");
            m_dicRecordingGap[m_recording_GapTemp] = 0;

            record_Gap = 0.1;
            m_recording_GapTemp = record_Gap.ToString("F03");
            m_dicRecordingGap[m_recording_GapTemp] = 1;

            record_Gap = 0.2;
            m_recording_GapTemp = record_Gap.ToString("F03");
            m_dicRecordingGap[m_recording_GapTemp] = 2;

            record_Gap = 0.5;
            m_recording_GapTemp = record_Gap.ToString("F03");
            m_dicRecordingGap[m_recording_GapTemp] = 3;

            record_Gap = 1;
            m_recording_GapTemp = record_Gap.ToString("F03");
            m_dicRecordingGap[m_recording_GapTemp] = 4;

            record_Gap = 2;
            m_recording_GapTemp = record_Gap.ToString("F03");
            m_dicRecordingGap[m_recording_GapTemp] = 5;

            record_Gap = 5;
            m_recording_GapTemp = record_Gap.ToString("F03");
            m_dicRecordingGap[m_recording_GapTemp] = 6;

            record_Gap = 10;
            m_recording_GapTemp = record_Gap.ToString("F03");
            m_dicRecordingGap[m_recording_GapTemp] = 7;

            record_Gap = 20;
            m_recording_GapTemp = record_Gap.ToString("F03");
            m_dicRecordingGap[m_recording_GapTemp] = 8;

            record_Gap = 50;
            m_recording_GapTemp = record_Gap.ToString("F03");
            m_dicRecordingGap[m_recording_GapTemp] = 9;

            record_Gap = 100;
            m_recording_GapTemp = record_Gap.ToString("F03");
            m_dicRecordingGap[m_recording_GapTemp] = 10;
        }

        /// <summary>
        /// Chart properties changed event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChartPropertiesLoaded(object sender, FenreRelSimpleEventArgs e)
        {
            try
            {
                // The order is assigned before InitiateCharts runs; any exception from either step
                // is logged and shown in a message box, and is not rethrown.
                ChartListContainer.ChartsOrder = ChartListPropertiesHandler.SelectedChartsOrder;
                ChartListContainer.InitiateCharts();
            }

            catch (Exception ex)
            {
                ErrLog.WriteError(ex.Message);
                System.Windows.MessageBox.Show("ChartHandler - " + ex.Message + "\r\nPlease consult FenreRel for support", "提示");
            }
        }

        /// <summary>
        /// Sets up the categories combo box for messages
        /// </summary>
        public void InitCategories()
        {
            // The items are cleared before the null checks, so a missing container or category
            // list leaves the box empty instead of showing stale categories.
            CBOX_SelectMessagesCategory.Items.Clear();
            //如果在逻辑通道中 则他相应 为空
            if (m_MessagesDataContainer == null)
            {
                return;
            }

            if (m_MessagesDataContainer.CategoriesList == null)
            {
                return;
            }
            foreach (FenreRelMessageCategory messageCatgeory in m_MessagesDataContainer.CategoriesList)
            {

                // Categories whose name contains '*' are never offered.
                if (messageCatgeory.CategoryName.Contains("*"))
                {
                    continue;
                }


                // The category object itself is stored as Content, because the selection handler
                // casts Content back to the category.
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = messageCatgeory;
                CBOX_SelectMessagesCategory.Items.Add(cbi);
            }


            // Setting index 0 on the freshly cleared box raises SelectionChanged, which fills the
            // message box for the first category.
            CBOX_SelectMessagesCategory.SelectedIndex = 0;
        }

        /// <summary>
        /// Event handler that occurs when user selects a category
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CBOX_SelectMessagesCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the items raises this event with index -1, so that case is ignored.
            if (CBOX_SelectMessagesCategory.SelectedIndex < 0)
            {
                return;
            }

            ComboBoxItem message_CBI = (ComboBoxItem)CBOX_SelectMessagesCategory.SelectedItem;

            FenreRelMessageCategory messageCategory = (FenreRelMessageCategory)message_CBI.Content;

            CBOX_SelectMessages.Items.Clear();

            // A category whose only entry is "All" lists every mnemonic of the container, headed
            // by a "None" entry. Any other category lists just its own entries.
            if ((messageCategory.MessagesList.Count == 1) && (messageCategory.MessagesList[0] == "All"))
            {
                CBOX_SelectMessages.Items.Clear();

                List<string> messagesMnemonicList = m_MessagesDataContainer.AllMessagesMnemonic;

                CBOX_SelectMessages.Items.Add("None");

                // messagesMnemonicList is sorted and then AllMessagesMnemonic is walked; the
                // entries show in sorted order when both refer to the same list.
                messagesMnemonicList.Sort();

                foreach (string messageMnemonic in m_MessagesDataContainer.AllMessagesMnemonic)
                {
                    FenreRelControllerData messageData = m_MessagesDataContainer.MnemonicToData[messageMnemonic.ToUpper()];

                    // A message is shown if its IsParameter is True; one with False is shown only
                    // when this is not a parameter list. Any other value is left out.
                    if ((messageData.IsParameter == FenreRelControllerData.BoolData.True) || ((messageData.IsParameter == FenreRelControllerData.BoolData.False) && (!m_IsParametersList)))
                    {
                        // The All branch adds the mnemonic as stored in the data, while the other
                        // branch adds the spelling from the category list; lookups go through
                        // ToUpper either way.
                        CBOX_SelectMessages.Items.Add(messageData.Mnemonic);
                    }
                }
            }
            else
            {
                foreach (string messageMnemonic in messageCategory.MessagesList)
                {
                    FenreRelControllerData messageData = m_MessagesDataContainer.MnemonicToData[messageMnemonic.ToUpper()];

                    if ((messageData.IsParameter == FenreRelControllerData.BoolData.True) || ((messageData.IsParameter == FenreRelControllerData.BoolData.False) && (!m_IsParametersList)))
                    {
                        CBOX_SelectMessages.Items.Add(messageMnemonic);
                    }
                }
            }

            CBOX_SelectMessages.SelectedIndex = 0;
        }

        /// <summary>
        /// Event handler that occurs when selected message changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CBOX_SelectMessages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 comes from clearing the items and is ignored. Otherwise the selected text
            // is passed on to MessageSelectionChangedEventHandler.
            if (CBOX_SelectMessages.SelectedIndex < 0)
            {
                return;
            }

            MessageSelectionChangedEventHandler(this, new FenreRelSimpleEventArgs((string)CBOX_SelectMessages.SelectedItem));
        }

        /// <summary>
        /// True if this is a parameter list or false if it is a general messages list
        /// </summary>
        public bool IsParametersList
        {
            // Changes only the filter used the next time the category selection changes; the lists
            // already shown are not rebuilt.
            get { return m_IsParametersList; }
            set { m_IsParametersList = value; }
        }

        /// <summary>
        /// Gets or sets the current selected message
        /// </summary>
        public string SelectedMessage
        {
            // Returns an empty string when nothing is selected.
            get
            {
                string messageMnemonic = "";
                if (CBOX_SelectMessages.SelectedIndex >= 0)
                {
                    messageMnemonic = (string)CBOX_SelectMessages.SelectedItem;
                }

                return messageMnemonic;
            }
            set
            {
                // The mnemonic is looked up first so the stored spelling is used when searching
                // the message box below.
                FenreRelControllerData messageData = m_MessagesDataContainer.MnemonicToData[value.ToUpper()];

                // Selecting the "All" category raises its SelectionChanged, which refills the
                // message box before IndexOf runs; that order is what makes the mnemonic findable.
                // This loop does not break, so the last "All" entry wins, and if it is already
                // selected the list is left as it is. IndexOf gives -1 for a missing mnemonic,
                // which clears the selection.
                for (int i = 0; i < CBOX_SelectMessagesCategory.Items.Count; i++)
                {
                    ComboBoxItem cbi = CBOX_SelectMessagesCategory.Items[i] as ComboBoxItem;

                    if (cbi == null)
                    {
                        continue;
                    }

                    FenreRelMessageCategory category = cbi.Content as FenreRelMessageCategory;

                    if (category == null)
                    {
                        continue;
                    }

                    if (category.CategoryName == "All")
                    {
                        CBOX_SelectMessagesCategory.SelectedIndex = i;
                    }
                }

                CBOX_SelectMessages.SelectedIndex = CBOX_SelectMessages.Items.IndexOf(messageData.Mnemonic);
            }
        }

        public FenreRelControllerDataContainer MessagesDataContainer
        {
            set
            {
                // The container is stored before InitCategories runs, because that method reads
                // m_MessagesDataContainer.
                m_MessagesDataContainer = value;
                InitCategories();
            }
        }

        /// <summary>
        /// Selects the "All" category
        /// </summary>
        public void SetCategoryToAll()
        {
            // Stops at the first category named "All", unlike the SelectedMessage setter, which
            // keeps scanning.
            for (int i = 0; i < CBOX_SelectMessagesCategory.Items.Count; i++)
            {
                ComboBoxItem cbi = CBOX_SelectMessagesCategory.Items[i] as ComboBoxItem;

                if (cbi == null)
                {
                    continue;
                }

                FenreRelMessageCategory category = cbi.Content as FenreRelMessageCategory;

                if (category == null)
                {
                    continue;
                }

                if (category.CategoryName == "All")
                {
                    CBOX_SelectMessagesCategory.SelectedIndex = i;

                    break;
                }
            }
        }

        private void MessageSelectionChangedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Looks up the selection through the shared container instance rather than
            // m_MessagesDataContainer, and reads SelectedMessage rather than the event text.
            FenreRelControllerData parameter = FenreRelControllerDataContainer.Instance.MnemonicToData[SelectedMessage.ToUpper()];

            if(parameter.IsArray == FenreRelControllerData.BoolData.True)
            {
                TBOX_SelectIndex.IsReadOnly = false;

                // Array parameters open the index box and show the range starting at 1, for
                // example "1 - 8" when MaxArrayIndex is 8.
                LABLE_SelectIndexRange.Content = "1" + " - " + (parameter.MaxArrayIndex);
            }
            else
            {
                // Non-array parameters lock the index box and clear its text and range label.
                TBOX_SelectIndex.IsReadOnly = true;
                TBOX_SelectIndex.Text = "";
                LABLE_SelectIndexRange.Content = "";
            }
        }
        /// <summary>
        /// Initialize
        /// </summary>
        public void Init()
        {
            // The categories are built before the axis box is connected.
            InitCategories();

            CBOX_SelectAxis.Connect();
        }

        /// <summary>
        /// Gets or sets the current parameter data object
        /// </summary>
        public FenreRelControllerData ParameterData
        {
            get
            {
                // Returns null only when the shared container has no map; with nothing selected
                // the key looked up is the empty string.
                if (FenreRelControllerDataContainer.Instance.MnemonicToData == null)
                {
                    return null;
                }

                return FenreRelControllerDataContainer.Instance.MnemonicToData[SelectedMessage.ToUpper()];
            }
            set
            {
                // Selection goes through the SelectedMessage setter, so it also switches the
                // category to "All".
                SelectedMessage = value.Mnemonic;
            }
        }

        /// <summary>
        /// Gets or sets the current selected axis letter
        /// </summary>
        public string AxisLetter
        {
            get
            {
                return CBOX_SelectAxis.Text;
            }
            set
            {
                // A null or empty value leaves the axis selection unchanged.
                if ((value == null) || (value == ""))
                {
                    return;
                }

                char letter;

                letter = value[0];

                // This is okay since A is the first letter and the SelectedIndex always starts at 0
                letter -= 'A';

                // The axis index is the letter's distance from 'A': "C" gives 2. Because letter is
                // a char, a first character below 'A' wraps around under the default unchecked
                // arithmetic, so '0' gives 65519, and a lowercase 'a' gives 32.
                int index = letter;

                CBOX_SelectAxis.SelectedIndex = index;
            }
        }

        /// <summary>
        /// The current selected array index (1-based)
        /// </summary>
        public int ArrayIndex
        {
            get
            {
                // Any IsArray value other than False is treated as an array.
                FenreRelControllerData parameter = FenreRelControllerDataContainer.Instance.MnemonicToData[SelectedMessage.ToUpper()];

                if (parameter.IsArray == FenreRelControllerData.BoolData.False)
                {
                    return -1;
                }

                // TryParse sets 0 for empty or non-numeric text. The typed number is returned as
                // it stands, for example "7" gives 7, without comparing it to MaxArrayIndex.
                int index = 0;
                int.TryParse(TBOX_SelectIndex.Text, out index);
                    
                return index;
            }
            set
            {
                TBOX_SelectIndex.Text = value.ToString();
            }
        }

        /// <summary>
        /// Clearing the items raises both SelectionChanged handlers with index -1, and their early
        /// returns absorb that.
        /// </summary>
        public void SelectionClear()
        {
            TBOX_SelectIndex.Text = "";
            CBOX_SelectMessages.Items.Clear();
            CBOX_SelectMessagesCategory.Items.Clear();
            CBOX_SelectAxis.Disconnect(false);
        }

        /// <summary>
        /// Every mouse press empties the index box and resets its color, so each entry starts from
        /// an empty box.
        /// </summary>
        private void TBOX_SelectIndex_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TBOX_SelectIndex.Text = "";
            TBOX_SelectIndex.Foreground = Brushes.Black;
        }

        //关键的不是Send的模式 而是需要采用Invoke模式
        /// <summary>
        /// Event to handle when the upload process has ended
        /// </summary>
        private void UploadEnded(object sender, FenreRelSimpleEventArgs e)
        {

            //用几号Array数据
            int paremeterNumber = 0;

            // Dispatcher.Invoke blocks until the UI thread has run the lambda, so paremeterNumber,
            // which the lambda writes, is set before the lookup that follows. The number is the
            // text after "Array": "…Array3" gives 3. It stays 0 when the marker is absent or the
            // rest is not an integer.
            TBOX_TriggerSource.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (TBOX_TriggerSource.Text.Contains("Array"))//保证Array文件不为空
                {
                    int intParameterIndex = TBOX_TriggerSource.Text.IndexOf("Array");
                    string strTempParameterNumber = TBOX_TriggerSource.Text.Substring(intParameterIndex + 5);
                    Int32.TryParse(strTempParameterNumber, out paremeterNumber);
                    //中文情况 特殊处理
                    if(LanleRia.Parameter.comboboxStyle == false)
                    {
                        // In the Chinese layout the name before the marker, minus its last three
                        // characters, is upper-cased and joined with the axis suffix "-A" to
                        // look up m_dicEN_CHParameters, whose keys were built as name + "-A"; a
                        // miss shows the index-out-of-range prompt and returns only from this
                        // lambda, so the lookup below still runs with paremeterNumber.
                        if (!m_dicEN_CHParameters.ContainsKey(TBOX_TriggerSource.Text.Substring(0, intParameterIndex - 3).ToUpper() + "-A"))
                        {
                            System.Windows.MessageBox.Show("TRIGGER数组索引超界！", "提示");
                            return;
                        }
                    }
                }
            }));

            // The source number is turned back into a ParameterData object; null means it matches
            // no known parameter.
            ParameterData parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(paremeterNumber);

            // Set before any UI update; until the first upload, CBOX_TriggerType_SelectionChanged
            // does not mark the type as edited.
            m_IsInitialized = true;

            if (parameterData == null)
            {
                TBOX_TriggerSource.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    TBOX_TriggerSource.DataContext = null;
                    TBOX_TriggerSource.Text = "";
                    TBOX_TriggerSource.Foreground = Brushes.Black;
                }));
            }
            else
            {
                TBOX_TriggerSource.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // The object kept in DataContext is what TriggerDownloadDataToController
                    // converts back to a number later.
                    TBOX_TriggerSource.DataContext = parameterData;
                    TBOX_TriggerSource.Text = parameterData.ToString();
                }));

                TBOX_TriggerPosition.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Only an exact match such as "40" moves the position combo box and sets the
                    // flag; any other text leaves both untouched.
                    if (m_dicTriggerPosSelectIndex.Keys.Contains(TBOX_TriggerPosition.Text))
                    {
                        com_TriggerPosition.SelectedIndex = m_dicTriggerPosSelectIndex[TBOX_TriggerPosition.Text];
                        m_bcom_TriggerPositionFlage = true;
                    }
                }));
            }
        }

        /// <summary>
        /// Uploads the data from the controller to the text boxes
        /// </summary>
        private void TriggerUploadData()
        {
            // Uploads the trigger commands for axis "A", using the command-to-control map shared
            // with the download path.
            m_DataControlsUploader.StartUploadingData(m_TriggerCommandsList, m_TriggerCommandStringToControl, "A");
        }

        /// <summary>
        /// Event to handle when the download process has ended
        /// </summary>
        private void DownloadEnded(object sender, FenreRelSimpleEventArgs e)
        {
            TBOX_TriggerSource.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {

                // Before the download, TriggerDownloadDataToController wrote the numeric source
                // into the box; this turns it back into the parameter display. If the number is
                // unknown, the numeric text stays.
                int parameterNumber = 0;
                Int32.TryParse(TBOX_TriggerSource.Text, out parameterNumber);
                ParameterData parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(parameterNumber);

                //is only for transfer parameterNumber -> parameterData
                if (parameterData != null)
                {
                    TBOX_TriggerSource.DataContext = parameterData;
                    TBOX_TriggerSource.Text = parameterData.ToString();                  
                }
            }));

            // Listeners are told with the tag "Trigger" before any recording is started.
            DataDownloadEndedEventHandler(this, new FenreRelSimpleEventArgs("Trigger"));

            // During a recording the settings are now on the drive, so the recording starts; its
            // reply starts the watcher (HandleReceivedMessage).
            if (!m_IsCanExitPage)
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecStart\r", FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex), 2000d);
            }
        }

        /// <summary>
        /// Downloads the trigger data from the text boxes to the controller
        /// </summary>
        public void TriggerDownloadDataToController()
        {
            int parameterNumber = 0;
            TBOX_TriggerSource.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Runs on the UI thread because it reads DataContext and writes the text, which
                // the downloader then reads as the numeric source.
                ParameterData parameterData = new ParameterData();

                parameterData = (ParameterData)TBOX_TriggerSource.DataContext;

                parameterNumber = ParameterCanDescriptionHandler.CanDescriptionFromParameterData(parameterData);

                TBOX_TriggerSource.Text = parameterNumber.ToString();
            }));

            // A new downloader is made on each call, each with its own end and error handlers.
            DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();

            dataControlsDownloader.DownloadingEndedEvent += new SimpleEvent(DownloadEnded);

            dataControlsDownloader.ErrorEvent += new SimpleEvent(TriggerErrorEventHandler);

            // With no source chosen on the page (0) RecTrigSrc isn't sent: the drive keeps its own,
            // such as the RecTrigSrc=13 QualityTesting and AssistPage4 send before their capture.
            dataControlsDownloader.StartDownloading(parameterNumber == 0 ? m_TriggerCommandsList.FindAll(command => command != "RecTrigSrc") : m_TriggerCommandsList, m_TriggerCommandStringToControl, "A");
        }

        private void TriggerErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // The original event arguments are dropped; listeners get empty arguments.
            ErrorEventHandler(this, new FenreRelSimpleEventArgs());
        }

        private void InitParameterSelection()
        {
            // Runs Init synchronously on the control's UI thread, so this method can be called
            // from any thread.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                Init();
            }));
        }
        /// <summary>
        /// Event handler that occurs when user selects an type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CBOX_TriggerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only changes after the first upload are shown in blue as edits; earlier ones keep
            // their color.
            if (m_IsInitialized == true)
            {
                CBOX_TriggerType.Foreground = Brushes.RoyalBlue;
            }
        }

        private void TriggerSetAllControlsToBlack()
        {
            // Each control is reset through its own dispatcher, so this can be called from a
            // worker thread, for example after a download.
            TBOX_TriggerMask.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBOX_TriggerMask.Foreground = Brushes.Black;
            }));
            CBOX_TriggerType.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CBOX_TriggerType.Foreground = Brushes.Black;
            }));
            TBOX_TriggerValue.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBOX_TriggerValue.Foreground = Brushes.Black;
            }));
            TBOX_TriggerPosition.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBOX_TriggerPosition.Foreground = Brushes.Black;
            }));
            TBOX_TriggerSource.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBOX_TriggerSource.Foreground = Brushes.Black;
            }));
        }

        //用于指示Value被修改过
        private void TBOX_TriggerValue_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and the left Shift key are not treated as edits. Any other key, including the
            // arrow keys and the right Shift key, colors the value blue.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {

            }
            else
            {
                TBOX_TriggerValue.Foreground = Brushes.RoyalBlue;
            }
        }
    }
}
