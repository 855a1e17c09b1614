/*
 * Builds, inside a given canvas, the WPF controls for editing one numbered filter: an enable check
 * box, a type drop-down, four parameter text boxes and their labels. Each editable control is
 * registered with Services.AddToMessagesList under a message key whose prefix is "Pos" or "Vel"
 * depending on isPosition. The check box key is indexed by the filter number, while the type box
 * and the four parameters share a FiltDef array with five slots per filter. Once the group is on
 * the canvas, SelectionChangedHandler reads the drop-down's index and calls SetParemByNumber to
 * show or hide each parameter row, rewrite its label and set its text box's DataContext.
 * Parameter.comboboxStyle switches all visible text between Chinese (false) and English (true).
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LanleRia;
using PriveVel;
using BelviVo;

namespace CyleZo
{
    /// <summary>
    /// Holds no state of its own; every call works only on the canvas and the collections handed to
    /// it, so one instance can build groups on several canvases.
    /// </summary>
    public class FenreRelPIDFilterGroupeHandler
    {
        /// <summary>
        ///  生成滤波器控件组
        /// </summary>
        /// <param name="commandsList">修改滤波器时的通讯消息队列, 不传则不添加消息队列</param>
        /// <param name="commandStringToControl">修改滤波器时的通讯消息队列字典, 不传则不添加消息队列</param>
        /// <param name="keyUpHandler">文本框松开事件函数</param>
        /// <param name="selectionChangeEventHandler">下拉菜单松开事件函数</param>
        /// <param name="routedEventHandler">复选框单击松开事件函数</param>
        /// <param name="parentCanvas">承载控件组的画布容器</param>
        /// <param name="filterNumber">滤波器组</param>
        /// <param name="isPosition">区分位置滤波器组和速度滤波器组, false表示速度滤波器组</param>
        public void BuidFilterControlsGroupe(ref List<string> commandsList,
                                             ref Dictionary<string, Control> commandStringToControl,
                                             KeyEventHandler keyUpHandler,
                                             SelectionChangedEventHandler selectionChangeEventHandler,
                                             System.Windows.RoutedEventHandler routedEventHandler,
                                             Canvas parentCanvas,
                                             int filterNumber,
                                             bool isPosition
                                             )
        {
            // Clearing first matters because SetParemByNumber scans every child of this canvas by
            // name, so controls left over from an earlier build would also be shown, hidden or
            // relabelled.
            parentCanvas.Children.Clear();
            //复选框
            CheckBox filterCheckBox = this.CreateCheckBox(ref commandsList, ref commandStringToControl, filterNumber, isPosition, parentCanvas);
            filterCheckBox.Click += routedEventHandler;
            parentCanvas.Children.Add(filterCheckBox);
            //类型标签
            Label typeLable = null;
            // The type label sits at the canvas's left edge, at top 28, just beside the drop-down
            // placed at top 30.
            if (!Parameter.comboboxStyle)
                typeLable = this.CreateLable("", "类型:", 0, 28);
            else
                typeLable = this.CreateLable("", "Type:", 0, 28);
            typeLable.FontSize = 13;
            parentCanvas.Children.Add(typeLable);
            // Hiding rather than removing keeps the label in the canvas children, so the scan in
            // SetParemByNumber and the positions of the other controls are the same on both kinds
            // of canvas.
            if (parentCanvas.Name == "CANVAS_VelFilter_2" || parentCanvas.Name == "CANVAS_PosFilter_2")
                typeLable.Visibility = System.Windows.Visibility.Hidden;//轨迹页面不存在但又使用到了Label控件且不影响整体界面
            
            //下拉菜单
            ComboBox filterTypeListBox = this.CreateComboBox(ref commandsList, ref commandStringToControl, selectionChangeEventHandler, filterNumber, isPosition, parentCanvas);
            parentCanvas.Children.Add(filterTypeListBox);
            //输入框
            double textParemTop = 55f;
            for (int paramNumber = 0; paramNumber < 4; paramNumber++)
            {
                // paramNumber + 1 makes the parameters 1-based (1 to 4), which is what both the
                // control names and the FiltDef slot arithmetic expect.
                TextBox paramTextBox = this.CreateParamTextBox(ref commandsList, ref commandStringToControl, keyUpHandler, filterNumber, paramNumber + 1, textParemTop + 10, isPosition,parentCanvas);
                parentCanvas.Children.Add(paramTextBox);
                textParemTop += 35;
            }
            //参数标签
            textParemTop = 60f;
            for (int paramNumber = 0; paramNumber < 4; paramNumber++)
            {
                // The name ends in "_Param_n" like the text box of the same row, which is how
                // SetParemByNumber finds both the label and the box for parameter n.
                Label label = this.CreateLable("LABEL_Filter_" + filterNumber + "_Param_" + (paramNumber + 1), "Param " + (paramNumber + 1), 0, textParemTop + 2);
                parentCanvas.Children.Add(label);
                textParemTop += 35;
            }
            // Run only after every control has been added, because SelectionChangedHandler returns
            // early when the combo box has no parent canvas; this call replaces the placeholder
            // "Param n" label text with the layout for the default index 0.
            SelectionChangedHandler(filterTypeListBox);
        }

        /// <summary>
        /// 创建可选框
        /// </summary>
        /// <param name="commandsList">串口通讯消息队列</param>
        /// <param name="commandStringToControl">消息队列对应控件的字典</param>
        /// <param name="filterNumber">滤波器索引号</param>
        /// <param name="isPosition">修改控件属于速度环还是位置环, false表示速度环</param>
        /// <param name="parentCanvas">承载控件的画布容器</param>
        /// <returns></returns>
        private CheckBox CreateCheckBox(ref List<string> commandsList, ref Dictionary<string, Control> commandStringToControl, int filterNumber, bool isPosition, Canvas parentCanvas)
        {
            // The check box turns filter filterNumber on or off; its Click goes to the caller's
            // handler, and its message key is "PosFiltOn[n]" or "VelFiltOn[n]".
            CheckBox filterCheckBox = new CheckBox();
            filterCheckBox.FontFamily = new FontFamily("Microsoft YaHei UI");
            filterCheckBox.FontSize = 13;
            BrushConverter brushConverter = new BrushConverter();
            filterCheckBox.Foreground = (Brush)brushConverter.ConvertFromString("#FF6F6F6F"); ;
            if (!Parameter.comboboxStyle)
                filterCheckBox.Content = "滤波器 " + filterNumber;
            else
                filterCheckBox.Content = "Filter " + filterNumber;
            // The name is built from the filter number only, so two groups built for the same
            // number share the name "CHECK_Filter_n".
            filterCheckBox.Name = "CHECK_Filter_" + filterNumber;
            //轨迹调试页面找不到此控件且不影响整体界面
            if (parentCanvas.Name == "CANVAS_VelFilter_2" || parentCanvas.Name == "CANVAS_PosFilter_2")
            {
                // On the two canvases named here every control of the group is moved to left 200
                // instead of 90; the tops stay the same.
                Canvas.SetLeft(filterCheckBox, 200);
                Canvas.SetTop(filterCheckBox, 5);
            }
            else
            {
                Canvas.SetLeft(filterCheckBox, 90);
                Canvas.SetTop(filterCheckBox, 5);
            }
            // For example, filter 3 with isPosition false gives the key "VelFiltOn[3]".
            string message = "PosFiltOn";
            if(!isPosition) message = "VelFiltOn";    
            Services service = new Services();
            // The final false argument is passed the same way for every control this class
            // registers.
            service.AddToMessagesList(message + "[" + filterNumber + "]", filterCheckBox, false, ref commandsList, ref commandStringToControl);

            return filterCheckBox;
        }

        /// <summary>
        ///  创建文本标签
        /// </summary>
        /// <param name="name">标签的可调用名字</param>
        /// <param name="content">标签的显示文本</param>
        /// <param name="left">标签显示的起始左位置</param>
        /// <param name="top">标签显示的起始顶部位置</param>
        /// <returns></returns>
        private Label CreateLable(string name, string content, double left, double top)
        {
            // Each label gets the same font, size and grey foreground as the check box, so the
            // group looks uniform.
            System.Windows.Controls.Label typeLable = new System.Windows.Controls.Label()
            {
                Content = content,
                FontFamily = new FontFamily("Microsoft YaHei UI"),//lable会不自动绑定默认字体                     
                FontSize = 13
            };
            BrushConverter brushConverter = new BrushConverter();
            typeLable.Foreground = (Brush)brushConverter.ConvertFromString("#FF6F6F6F");
            // Type labels are given an empty name, which never contains "_Param_", so
            // SetParemByNumber leaves them alone.
            typeLable.Name = name;
            Canvas.SetLeft(typeLable, 0);
            // The label is always placed at the canvas's left edge; only its vertical position
            // varies.
            Canvas.SetTop(typeLable, top);
            return typeLable;
        }

        /// <summary>
        /// 创建下拉菜单
        /// </summary>
        /// <param name="commandsList">串口通讯消息队列</param>
        /// <param name="commandStringToControl">消息队列对应控件的字典</param>
        /// <param name="selectionChangeEventHandler">下拉框选项被改变事件</param>
        /// <param name="filterNumber">滤波器索引号</param>
        /// <param name="isPosition">修改控件属于速度环还是位置环, false表示速度环</param>
        /// <param name="parentCanvas">承载控件的画布容器</param>
        /// <returns></returns>
        private ComboBox CreateComboBox(ref List<string> commandsList, ref Dictionary<string, Control> commandStringToControl, SelectionChangedEventHandler selectionChangeEventHandler, int filterNumber, bool isPosition, Canvas parentCanvas)
        {
            ComboBox filterTypeListBox = new ComboBox();
            // The drop-down's name holds no "_Param_" text, so the parameter scan never hides it
            // or changes its content.
            filterTypeListBox.Name = "CBOX_Filter_" + filterNumber + "_Type";
            filterTypeListBox.Width = 95;
            //轨迹调试页面找不到此控件且不影响整体界面
            if (parentCanvas.Name == "CANVAS_VelFilter_2" || parentCanvas.Name == "CANVAS_PosFilter_2")            
            {
                Canvas.SetLeft(filterTypeListBox, 200);
                Canvas.SetTop(filterTypeListBox, 30);
            }           
            else
            {
                Canvas.SetLeft(filterTypeListBox, 90);
                Canvas.SetTop(filterTypeListBox, 30);
            }
               
            // Items are added in the order of their leading number, so SelectedIndex equals the
            // filter type code (0 to 9, plus 10 for "Unknown"), and the switch in
            // SelectionChangedHandler depends on that order.
            if (!Parameter.comboboxStyle)
            {
                // Item 0 disables the filter; in this branch only items 0, 2 and 8 stay visible,
                // and the hidden ones still take up their index so the numbering does not shift.
                System.Windows.Controls.ComboBoxItem comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "0 - 不使用";
                comBoxItem0.ToolTip = "No filter";
                filterTypeListBox.Items.Add(comBoxItem0);

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "1 – LPF1";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden; //在程序开发和应用过程中，过时的类、方法、属性和事件被弃用

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "2 – 低通滤波器";
                filterTypeListBox.Items.Add(comBoxItem0);

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "3 – LPF3";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "4 – LDLG1";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "5 – LDLG2";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "6 – LDLG1FP";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "7 – LDLG2FP";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "8 – 带阻";
                filterTypeListBox.Items.Add(comBoxItem0);

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "9 – CLDLG";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                // "Unknown" sits at index 10, which has no case in SelectionChangedHandler, so
                // selecting it leaves the parameter rows as they were.
                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "Unknown";
                comBoxItem0.ToolTip = "Unknown";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;
            }

            else
            {
                // The English list mirrors the Chinese one item by item, so the index-to-type
                // mapping does not depend on the language setting.
                System.Windows.Controls.ComboBoxItem comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "0 - Disabled";
                comBoxItem0.ToolTip = "No filter";
                filterTypeListBox.Items.Add(comBoxItem0);

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "1 – LPF1";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "2 – Low-pass Filter";
                filterTypeListBox.Items.Add(comBoxItem0);

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "3 – LPF3";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "4 – LDLG1";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "5 – LDLG2";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "6 – LDLG1FP";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "7 – LDLG2FP";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "8 – Notch";
                filterTypeListBox.Items.Add(comBoxItem0);

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "9 – CLDLG";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;

                comBoxItem0 = new System.Windows.Controls.ComboBoxItem();
                comBoxItem0.Content = "Unknown";
                comBoxItem0.ToolTip = "Unknown";
                filterTypeListBox.Items.Add(comBoxItem0);
                comBoxItem0.Visibility = System.Windows.Visibility.Hidden;
            }
            
            // The caller's handler is attached before SelectedIndex is set below, so setting the
            // index can already invoke it while the box has no parent canvas yet.
            filterTypeListBox.SelectionChanged += selectionChangeEventHandler;
            // Each filter owns five consecutive FiltDef slots: the type at the first and the four
            // parameters after it. Filter 1 uses 1 to 5 with the type at 1; filter 2 uses 6 to 10
            // with the type at 6.
            int filterTypeListBoxIndex = (filterNumber - 1) * 5 + 1;
            string message = "PosFiltDef";
            if(!isPosition) message = "VelFiltDef";
            Services service = new Services();
            service.AddToMessagesList(message + "[" + filterTypeListBoxIndex + "]", filterTypeListBox, false, ref commandsList, ref commandStringToControl);
            // Index 0 ("Disabled") is the starting selection, and the parameter layout for it is
            // applied later by the call at the end of BuidFilterControlsGroupe.
            filterTypeListBox.SelectedIndex = 0;
            return filterTypeListBox;
        }


        /// <summary>
        /// 创建文本框
        /// </summary>
        /// <param name="commandsList">串口通讯消息队列</param>
        /// <param name="commandStringToControl">消息队列对应控件的字典</param>
        /// <param name="keyUpHandler">文本框输入控件的松开事件</param>
        /// <param name="filterNumber">滤波器索引号</param>
        /// <param name="paramNumber"> 1-4 表示参数编号 </param>
        /// <param name="left">文本框显示的起始顶部位置</param>
        /// <param name="isPosition">修改控件属于速度环还是位置环, false表示速度环</param>
        /// <param name="parentCanvas">承载控件的画布容器</param>
        /// <returns></returns>
        private TextBox CreateParamTextBox( ref List<string> commandsList, ref Dictionary<string, Control> commandStringToControl,
                                            System.Windows.Input.KeyEventHandler keyUpHandler, int filterNumber, int paramNumber, double left, bool isPosition,Canvas parentCanvas)
        {
            // Each text box holds one parameter of a filter; key-ups go to the caller's handler
            // and its FiltDef slot comes after the type slot.
            TextBox paramTextBox = new TextBox();
            paramTextBox.FontFamily = new FontFamily("Microsoft YaHei UI");
            paramTextBox.FontSize = 13;
            BrushConverter brushConverter = new BrushConverter();
            paramTextBox.Background = (Brush)brushConverter.ConvertFromString("#3CFFFFFF");
            // The "_Param_n" part of the name is shared with the row's label; that shared part is
            // what ties the two together in SetParemByNumber.
            paramTextBox.Name = "TBOX_Filter_" + filterNumber + "_Param_" + paramNumber;
            paramTextBox.Width = 95;
            paramTextBox.KeyUp += keyUpHandler;
            //轨迹调试页面找不到此控件且不影响整体界面
            if (parentCanvas.Name == "CANVAS_VelFilter_2" || parentCanvas.Name == "CANVAS_PosFilter_2")
            {
                Canvas.SetLeft(paramTextBox, 200);
                // The value received as left is used as the vertical coordinate, with 2 added, so
                // it decides the row's top and not its horizontal position.
                Canvas.SetTop(paramTextBox, left + 2);
            }               
            else
            {
                Canvas.SetLeft(paramTextBox, 90);
                Canvas.SetTop(paramTextBox, left + 2);
            }
                

            // Worked example: filter 2, parameter 3 gives (2 - 1) * 5 + 1 = 6, then 6 + 3 = 9, so
            // the key is "PosFiltDef[9]" or "VelFiltDef[9]".
            int filterTypeListBoxIndex = (filterNumber - 1) * 5 + 1;
            filterTypeListBoxIndex += paramNumber;

            string message = "PosFiltDef";
            if(!isPosition) message = "VelFiltDef";
            Services service = new Services();
            // The text box is registered under the same FiltDef array as the type drop-down, only
            // at a later slot.
            service.AddToMessagesList(message + "[" + filterTypeListBoxIndex + "]", paramTextBox, false, ref commandsList, ref commandStringToControl);
            return paramTextBox;
        }

        /// <summary>
        /// 下拉框选项被改变回调
        /// </summary>
        /// <param name="comboBox"></param>
        /// <param name="isChangeForegroundColor"></param>
        public void SelectionChangedHandler(ComboBox comboBox,bool isChangeForegroundColor = true)
        {
            // Called with the default argument, as at the end of BuidFilterControlsGroupe, so the
            // drop-down's text is turned RoyalBlue whenever the false argument is not given.
            if (isChangeForegroundColor)
                comboBox.Foreground = System.Windows.Media.Brushes.RoyalBlue;
            // The parameter controls are found through the drop-down's own parent, so a box not
            // yet placed in a Canvas causes nothing but the colour change.
            Canvas parentCanvas = comboBox.Parent as Canvas;
            if (parentCanvas == null)
                return;
            // Each case sets all four rows, so none keeps the visibility or label of the
            // previously selected type; an index with no case, such as -1 or 10, changes nothing.
            switch (comboBox.SelectedIndex)
            {
                // Every row is hidden and every label becomes " ", the empty tool tip and empty
                // unit joined by a space.
                case 0: // '未使用'
                    SetParemByNumber(false, 1, "", "", parentCanvas);
                    SetParemByNumber(false, 2, "", "", parentCanvas);
                    SetParemByNumber(false, 3, "", "", parentCanvas);
                    SetParemByNumber(false, 4, "", "", parentCanvas);
                    break;
                case 1: // 'LPF 1 (低通1) Fcut'
                    SetParemByNumber(true, 1, "Pole", "[Hz]", parentCanvas);
                    SetParemByNumber(false, 2, "", "", parentCanvas);
                    SetParemByNumber(false, 3, "", "", parentCanvas);
                    SetParemByNumber(false, 4, "", "", parentCanvas);
                    break;
                case 2: // 'LPF 2 (低通2) Fcut,Zeta'
                    if (!Parameter.comboboxStyle)
                    {
                        SetParemByNumber(true, 1, "频率", "[Hz]", parentCanvas);
                        SetParemByNumber(true, 2, "阻尼比", "[%]", parentCanvas);
                        SetParemByNumber(false, 3, "", "", parentCanvas);
                        SetParemByNumber(false, 4, "", "", parentCanvas);
                    }
                    else
                    {
                        SetParemByNumber(true, 1, "Freq", "[Hz]", parentCanvas);
                        SetParemByNumber(true, 2, "Damp", "[%]", parentCanvas);
                        SetParemByNumber(false, 3, "", "", parentCanvas);
                        SetParemByNumber(false, 4, "", "", parentCanvas);
                    }
                    break;
                case 3:  // 'LPF3 LowPassFilter (Fcut, Zeta, FZero)'
                    SetParemByNumber(true, 1, "Pole", "[Hz]", parentCanvas);
                    SetParemByNumber(true, 2, "Damp", "[%]", parentCanvas);
                    SetParemByNumber(true, 3, "Zero", "[Hz]", parentCanvas);
                    SetParemByNumber(false, 4, "", "", parentCanvas);
                    break;
                case 4:   // 'LDLG1 (Zero, Pole)'
                    SetParemByNumber(true, 1, "Zero", "[Hz]", parentCanvas);
                    SetParemByNumber(true, 2, "Pole", "[Hz]", parentCanvas);
                    SetParemByNumber(false, 3, "", "", parentCanvas);
                    SetParemByNumber(false, 4, "", "", parentCanvas);
                    break;
                // Types 5, 7 and 9 are the only cases that use all four parameter rows.
                case 5: // 'LDLG2 (低阻尼低增益滤波器2) (Zero1, Zero2, Pole1, Pole2)'      
                    SetParemByNumber(true, 1, "Zero1", "[Hz]", parentCanvas);
                    SetParemByNumber(true, 2, "Zero2", "[Hz]", parentCanvas);
                    SetParemByNumber(true, 3, "Pole1", "[Hz]", parentCanvas);
                    SetParemByNumber(true, 4, "Pole2", "[Hz]", parentCanvas);
                    break;
                case 6: // 'LDLG1FP (低阻尼低增益滤波器3) LowDampLowGainFilter1FP (PoleFreq, PolePhase)' 
                    SetParemByNumber(true, 1, "Pole", "[Hz]", parentCanvas);
                    SetParemByNumber(true, 2, "Phase", "[deg]", parentCanvas);
                    SetParemByNumber(false, 3, "", "", parentCanvas);
                    SetParemByNumber(false, 4, "", "", parentCanvas);
                    break;
                case 7: // 'LDLG2FP (低阻尼低增益滤波器4) LowDampLowGainFilter2FP (PoleFreq1, PolePhase1, PoleFreq2, PolePhase2)'
                    SetParemByNumber(true, 1, "Pole1", "[Hz]", parentCanvas);
                    SetParemByNumber(true, 2, "Phase1", "[def]", parentCanvas);
                    SetParemByNumber(true, 3, "Pole2", "[Hz]", parentCanvas);
                    SetParemByNumber(true, 4, "Phase2", "[def]", parentCanvas);
                    break;
                case 8: //'陷波滤波器 PosNotchFilter (Fcut, Zeta, NotchWidth)'
                    if (!Parameter.comboboxStyle)
                    {
                        SetParemByNumber(true, 1, "频率", "[Hz]", parentCanvas);
                        SetParemByNumber(true, 2, "阻尼比", "[%]", parentCanvas);
                        SetParemByNumber(true, 3, "宽度", "[Hz]", parentCanvas);
                        SetParemByNumber(false, 4, "", "", parentCanvas);
                    }
                    else
                    {
                        SetParemByNumber(true, 1, "Freq", "[Hz]", parentCanvas);
                        SetParemByNumber(true, 2, "Damp", "[%]", parentCanvas);
                        SetParemByNumber(true, 3, "Width", "[Hz]", parentCanvas);
                        SetParemByNumber(false, 4, "", "", parentCanvas);
                    }
                    break;
                // The drop-down's Unknown entry at index 10 has no case, so this is the highest
                // index that changes the layout.
                case 9: // 'CustomLowDampLowGainFilter (Zero, Zeta1, Pole, Zeta2)'
                    SetParemByNumber(true, 1, "Zero", "[Hz]", parentCanvas);
                    SetParemByNumber(true, 2, "Damp", "[%]", parentCanvas);
                    SetParemByNumber(true, 3, "Pole", "[Hz]", parentCanvas);
                    SetParemByNumber(true, 4, "Damp", "[%]", parentCanvas);
                    break;
            }
        }

        /// <summary>
        /// 设置滤波器参数设定栏
        /// </summary>
        /// <param name="isEnabled">是否显示参数输入框</param>
        /// <param name="paramNumber">参数编号</param>
        /// <param name="toolTip">参数输入框的tooTip提示</param>
        /// <param name="unitsDescription">单位描述</param>
        private void SetParemByNumber(bool isEnabled, int paramNumber,string toolTip, string unitsDescription,Canvas parentCanvas)
        {
            // Goes through the whole canvas, so every child whose name holds "_Param_n" is
            // affected: normally the text box and the label of that row.
            foreach (var item in parentCanvas.Children)
            {
                // The cast relies on every child being a Control, which holds for the check box,
                // labels, drop-down and text boxes this class adds.
                Control control = item as Control;

                // A plain substring test, so "_Param_1" would also match any name containing
                // "_Param_1" followed by more digits; with rows 1 to 4 only, each call reaches
                // exactly one row.
                if (control.Name.Contains("_Param_" + paramNumber))
                {
                    if (isEnabled)
                    {
                        control.Visibility = System.Windows.Visibility.Visible;
                        if (control is System.Windows.Controls.TextBox)
                        {
                            // The unit decides the DataContext: "[Hz]" rows get the instance
                            // below, while "[%]", "[deg]" and "[def]" rows get null.
                            if (unitsDescription.Contains("Hz"))
                            {

                                // The instance is built with 100 and Multiply, then 100 and
                                // Divide, and the format string "F02"; it is left on the text box
                                // as its DataContext.
                                MessageHandlingInstructions messageHandlingInstructions = new MessageHandlingInstructions(100, MessageHandlingInstructionsFactorTypes.Multiply, 100, MessageHandlingInstructionsFactorTypes.Divide, "F02");
                                control.DataContext = messageHandlingInstructions;
                            }
                            else
                            {
                                // Clearing it means a row that held a hertz value under an earlier
                                // type does not keep that instance once its unit changes.
                                control.DataContext = null;
                            }
                        }
                    }
                    else
                    {
                        // Hidden keeps the control's space in the layout, and its DataContext is
                        // left as it was, since only the enabled branch touches it.
                        control.Visibility = System.Windows.Visibility.Hidden;
                    }
                    // Runs for both shown and hidden rows, so a hidden row's label text is
                    // replaced too; for example, Freq with [Hz] gives "Freq [Hz]".
                    if (control is Label)
                        ((Label)control).Content = toolTip + " " + unitsDescription;
                }
            }

        }
    }

}
