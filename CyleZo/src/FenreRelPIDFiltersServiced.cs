/*
 * Drives up to four groups of filter controls, each a command list paired with a map from command
 * string to control and laid out on its own canvas. CreateControls builds the groups, and the
 * upload and download end handlers chain work across them. The caller starts group 1 with the
 * counter at 1. Each end event then picks the next group's collections, advances the counter and
 * starts that group, until the counter passes the group count. The counter and the uploading and
 * exit flags live in the caller and arrive by ref, so every call reads and advances the same
 * state.
 */
using LanleRia;
using PriveVel;
using BelviVo;
using System;
using OscilloscopeLibrary;
using VelraZo;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.Windows.Threading;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Microsoft.Win32;
using System.IO.Ports;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;

namespace CyleZo
{
    /// <summary>
    /// Holds no fields; every method works only on its arguments and the shared data container, so
    /// a fresh instance per call behaves the same.
    /// </summary>
    public class FenreRelPIDFiltersServiced
    {
        /// <summary>
        /// Each group it builds gets a new, empty list and map, which the group handler fills while
        /// laying the controls out on that group's canvas with group number 1 to 4 and isPosition.
        /// Group 1 is always built; groups 2 to 4 only while the count allows. With a count of 2,
        /// for example, groups 3 and 4 keep whatever the ref arguments already held.
        /// </summary>
        public void CreateControls(ref List<string> commandsList_1, ref Dictionary<string, Control> commandStringToControl_1, ref List<string> commandsList_2, ref Dictionary<string, Control> commandStringToControl_2,
                               ref List<string> commandsList_3, ref Dictionary<string, Control> commandStringToControl_3, ref List<string> commandsList_4, ref Dictionary<string, Control> commandStringToControl_4,
            KeyEventHandler TextBox_KeyUp, SelectionChangedEventHandler ComboBox_SelectionChanged, RoutedEventHandler CheckBox_Click, Canvas CANVAS_Filter_1, Canvas CANVAS_Filter_2,
            Canvas CANVAS_Filter_3, Canvas CANVAS_Filter_4, bool isPosition)
        {
            // The count defaults to 4 and is replaced by the MaxArrayIndex of the upper-cased
            // PosFiltOn entry when the container has one, whatever isPosition is; both end
            // handlers repeat this lookup, so all three agree on the count.
            int FilterCounter = 4;

            if (FenreRelControllerDataContainer.Instance.MnemonicToData.ContainsKey("PosFiltOn".ToUpper()))
                FilterCounter = FenreRelControllerDataContainer.Instance.MnemonicToData["PosFiltOn".ToUpper()].MaxArrayIndex;

            FenreRelPIDFilterGroupeHandler fenreRelPIDFilterGroupeHandler = new FenreRelPIDFilterGroupeHandler();

            commandsList_1 = new List<string>();
            commandStringToControl_1 = new Dictionary<string, Control>();
            fenreRelPIDFilterGroupeHandler.BuidFilterControlsGroupe(ref commandsList_1, ref commandStringToControl_1, TextBox_KeyUp, ComboBox_SelectionChanged, CheckBox_Click, CANVAS_Filter_1, 1, isPosition);
            if (FilterCounter > 1)
            {
                commandsList_2 = new List<string>();
                commandStringToControl_2 = new Dictionary<string, Control>();
                fenreRelPIDFilterGroupeHandler.BuidFilterControlsGroupe(ref commandsList_2, ref commandStringToControl_2, TextBox_KeyUp, ComboBox_SelectionChanged, CheckBox_Click, CANVAS_Filter_2, 2, isPosition);
            }
            if (FilterCounter > 2)
            {
                commandsList_3 = new List<string>();
                commandStringToControl_3 = new Dictionary<string, Control>();
                fenreRelPIDFilterGroupeHandler.BuidFilterControlsGroupe(ref commandsList_3, ref commandStringToControl_3, TextBox_KeyUp, ComboBox_SelectionChanged, CheckBox_Click, CANVAS_Filter_3, 3, isPosition);
            }
            if (FilterCounter > 3)
            {
                commandsList_4 = new List<string>();
                commandStringToControl_4 = new Dictionary<string, Control>();
                fenreRelPIDFilterGroupeHandler.BuidFilterControlsGroupe(ref commandsList_4, ref commandStringToControl_4, TextBox_KeyUp, ComboBox_SelectionChanged, CheckBox_Click, CANVAS_Filter_4, 4, isPosition);
            }
        }

        /// <summary>
        /// One DataControlsClear takes every group's list and map in group order; groups that
        /// CreateControls skipped are passed as they stand.
        /// </summary>
        public void ClearControls(List<string> commandsList_1, Dictionary<string, Control> commandStringToControl_1, List<string> commandsList_2, Dictionary<string, Control> commandStringToControl_2,
                                  List<string> commandsList_3, Dictionary<string, Control> commandStringToControl_3, List<string> commandsList_4, Dictionary<string, Control> commandStringToControl_4)
        {
            DataControlsClear dataControlsClear = new DataControlsClear();
            dataControlsClear.StartClear(commandsList_1, commandStringToControl_1);
            dataControlsClear.StartClear(commandsList_2, commandStringToControl_2);
            dataControlsClear.StartClear(commandsList_3, commandStringToControl_3);
            dataControlsClear.StartClear(commandsList_4, commandStringToControl_4);
        }

        /// <summary>
        /// Runs when one group's upload finishes, with filtersCounter holding that group's number.
        /// It refreshes the combo boxes on the finished group's canvas, then either starts the next
        /// group or, once past the count, resets the counter to 0, clears isUploading, sets
        /// isCanExitTool and raises UploadEndedEvent. With a count of 2: group 1 ends at counter 1,
        /// canvas 1 is checked, the counter becomes 2 and group 2 starts. Group 2 ends at counter
        /// 2, canvas 2 is checked, the counter becomes 3, above 2, so the chain ends.
        /// </summary>
        public void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e, DataControlsUploader dataControlsUploader, string axis, List<string> commandsList_1, Dictionary<string, Control> commandStringToControl_1,
                               List<string> commandsList_2, Dictionary<string, Control> commandStringToControl_2, List<string> commandsList_3, Dictionary<string, Control> commandStringToControl_3,
                       List<string> commandsList_4, Dictionary<string, Control> commandStringToControl_4, Canvas CANVAS_Filter_1, Canvas CANVAS_Filter_2, Canvas CANVAS_Filter_3,
                       Canvas CANVAS_Filter_4, SimpleEvent UploadEndedEvent, ref int filtersCounter, ref bool isUploading, ref bool isCanExitTool)

        {
            int FilterCounter = 4;

            if (FenreRelControllerDataContainer.Instance.MnemonicToData.ContainsKey("PosFiltOn".ToUpper()))
                FilterCounter = FenreRelControllerDataContainer.Instance.MnemonicToData["PosFiltOn".ToUpper()].MaxArrayIndex;

            List<string> commands = null;
            Dictionary<string, Control> commandStringToControl = null;
            // Case 4 has no fifth group to select, so it only checks canvas 4 and the counter then
            // becomes 5 for the test below; any other value, such as 0 after a finished chain,
            // ends the chain at once without touching a canvas.
            switch (filtersCounter)
            {
                case 1:
                    CheckUploadedComboBoxValue(CANVAS_Filter_1);
                    commands = commandsList_2;
                    commandStringToControl = commandStringToControl_2;
                    break;
                case 2:
                    CheckUploadedComboBoxValue(CANVAS_Filter_2);
                    commands = commandsList_3;
                    commandStringToControl = commandStringToControl_3;
                    break;
                case 3:
                    CheckUploadedComboBoxValue(CANVAS_Filter_3);
                    commands = commandsList_4;
                    commandStringToControl = commandStringToControl_4;
                    break;
                case 4:
                    CheckUploadedComboBoxValue(CANVAS_Filter_4);
                    break;
                default:
                    filtersCounter = 0;
                    isUploading = false;

                    isCanExitTool = true;

                    if (UploadEndedEvent != null)
                    {
                        UploadEndedEvent(sender, e);
                    }

                    return;
            }

            // Going above the count means the group that just finished was the last one built.
            filtersCounter++;
            if (filtersCounter > FilterCounter)
            {
                filtersCounter = 0;
                isUploading = false;

                isCanExitTool = true;

                if (UploadEndedEvent != null)
                {
                    UploadEndedEvent(sender, e);
                }
                return;
            }
            // An empty or null axis falls back to "A" for the next group; the caller's own value
            // is untouched because the string parameter is a local copy.
            if ((axis == null) || (axis == ""))
                axis = "A";
            dataControlsUploader.StartUploadingData(commands, commandStringToControl, axis);
        }

        /// <summary>
        /// Walks the groups with the same counter as UploadEndedEventHandler, but it checks no
        /// combo boxes and leaves isUploading alone. When the chain ends it resets the counter,
        /// sets isCanExitTool and raises DownloadEndedEvent. If isCalcFilterOn is true, it then
        /// asks tuningGeneralServices to calculate filters for the axis as passed in, before any
        /// fallback to "A".
        /// </summary>
        public void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e, DataControlsDownloader dataControlsDownloader, string axis, List<string> commandsList_1, Dictionary<string, Control> commandStringToControl_1,
                         List<string> commandsList_2, Dictionary<string, Control> commandStringToControl_2, List<string> commandsList_3, Dictionary<string, Control> commandStringToControl_3,
                 List<string> commandsList_4, Dictionary<string, Control> commandStringToControl_4, Canvas CANVAS_Filter_1, Canvas CANVAS_Filter_2, Canvas CANVAS_Filter_3,
                 Canvas CANVAS_Filter_4, SimpleEvent DownloadEndedEvent, FenreRelPIDTuningGeneralServices tuningGeneralServices, bool isCalcFilterOn, ref int filtersCounter, ref bool isUploading, ref bool isCanExitTool)
        {
            int FilterCounter = 4;

            if (FenreRelControllerDataContainer.Instance.MnemonicToData.ContainsKey("PosFiltOn".ToUpper()))
                FilterCounter = FenreRelControllerDataContainer.Instance.MnemonicToData["PosFiltOn".ToUpper()].MaxArrayIndex;

            List<string> commands = null;
            Dictionary<string, Control> commandStringToControl = null;
            switch (filtersCounter)
            {
                case 1:
                    commands = commandsList_2;
                    commandStringToControl = commandStringToControl_2;
                    break;
                case 2:
                    commands = commandsList_3;
                    commandStringToControl = commandStringToControl_3;
                    break;
                case 3:
                    commands = commandsList_4;
                    commandStringToControl = commandStringToControl_4;
                    break;
                // Case 4 falls through to default, so after the fourth group the chain ends here
                // without reaching the counter test.
                case 4:
                default:
                    filtersCounter = 0;

                    isCanExitTool = true;

                    if (DownloadEndedEvent != null)
                    {
                        DownloadEndedEvent(sender, e);
                    }

                    if (isCalcFilterOn == true)
                    {
                        isCalcFilterOn = false;
                        tuningGeneralServices.CalcFilters(axis);
                    }

                    return;
            }

            filtersCounter++;
            if (filtersCounter > FilterCounter)
            {
                filtersCounter = 0;

                isCanExitTool = true;

                if (DownloadEndedEvent != null)
                {
                    DownloadEndedEvent(sender, e);
                }

                if (isCalcFilterOn == true)
                {
                    isCalcFilterOn = false;
                    tuningGeneralServices.CalcFilters(axis);
                }
                return;
            }
            if ((axis == null) || (axis == ""))
                axis = "A";

            // The caller subscribes this downloader's end event before passing it in, so finishing
            // this group re-enters the chain with the advanced counter.
            dataControlsDownloader.StartDownloading(commands, commandStringToControl, axis);
        }

        /// <summary>
        /// The loop runs synchronously on the canvas's dispatcher, so the controls are read and
        /// changed on the thread that owns them, as WPF requires. A combo box whose Tag lies
        /// outside 0 to 9 is set to index 10, the entry SetCheckBoxesToNoneIfUnknown later turns
        /// back to 0; a null Tag keeps the selection. Every combo box, in range or not, then goes
        /// to SelectionChangedHandler with false, where user changes pass true.
        /// </summary>
        private void CheckUploadedComboBoxValue(Canvas parentCanvas)
        {
            parentCanvas.Dispatcher.Invoke(DispatcherPriority.Normal,
				(Action)delegate(){
                    foreach (Control control in parentCanvas.Children)
                    {
                        if (control is ComboBox)
                        {
                            if (control.Tag != null)
                            {
                                // Tag is unboxed straight to double, so it must hold a boxed
                                // double: 12.0 selects index 10, while 3.0 keeps the current
                                // selection.
                                if ((double)control.Tag < 0 || (double)control.Tag > 9)
                                {
                                    ((ComboBox)control).SelectedIndex = 10;
                                }
                            }

                            FenreRelPIDFilterGroupeHandler fenreRelPIDFilterGroupeHandler = new FenreRelPIDFilterGroupeHandler();
                            fenreRelPIDFilterGroupeHandler.SelectionChangedHandler((ComboBox)control, false);
                        }
                    }
                }
			);
        }

        /// <summary>
        /// Works on combo boxes: on each of the four canvases in turn, on that canvas's dispatcher,
        /// any combo box left at index 10 moves to index 0. Each Invoke waits for its pass to
        /// finish before the next canvas starts. StartDownloading calls this before group 1 goes
        /// out.
        /// </summary>
        public void SetCheckBoxesToNoneIfUnknown(Canvas CANVAS_Filter_1, Canvas CANVAS_Filter_2, Canvas CANVAS_Filter_3, Canvas CANVAS_Filter_4)
        {
            CANVAS_Filter_1.Dispatcher.Invoke(DispatcherPriority.Normal,
				(Action)delegate(){
                    foreach (Control control in CANVAS_Filter_1.Children)
                    {
                        if ((control is ComboBox) && ((ComboBox)control).SelectedIndex == 10)
                        {
                            ((ComboBox)control).SelectedIndex = 0;
                        }
                    }
                }
			);

            CANVAS_Filter_2.Dispatcher.Invoke(DispatcherPriority.Normal,
				(Action)delegate(){
                    foreach (Control control in CANVAS_Filter_2.Children)
                    {
                        if ((control is ComboBox) && ((ComboBox)control).SelectedIndex == 10)
                        {
                            ((ComboBox)control).SelectedIndex = 0;
                        }
                    }
                }
			);

            CANVAS_Filter_3.Dispatcher.Invoke(DispatcherPriority.Normal,
				(Action)delegate(){
                    foreach (Control control in CANVAS_Filter_3.Children)
                    {
                        if ((control is ComboBox) && ((ComboBox)control).SelectedIndex == 10)
                        {
                            ((ComboBox)control).SelectedIndex = 0;
                        }
                    }
                }
			);

            CANVAS_Filter_4.Dispatcher.Invoke(DispatcherPriority.Normal,
				(Action)delegate(){
                    foreach (Control control in CANVAS_Filter_4.Children)
                    {
                        if ((control is ComboBox) && ((ComboBox)control).SelectedIndex == 10)
                        {
                            ((ComboBox)control).SelectedIndex = 0;
                        }
                    }
                }
			);
        }
    }
}
