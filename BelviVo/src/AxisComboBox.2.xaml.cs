/*
 * Shows a controller's axes as "Axis A", "Axis B" and so on in comboBox1, and reports the chosen
 * axis as its bare letter. Connect fills the list from the axis count held by
 * FenreRelControllerIdentityContainer, and Disconnect empties it; both change the items through
 * the control's dispatcher. Text, GetAxisList and the selection event all strip the "Axis " prefix
 * that SetAxisCombo and AddAxis put before each name, so every item must carry that prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using LanleRia;
using PriveVel;

namespace BelviVo
{
    /// <summary>
    /// Interaction logic for AxisComboBox.xaml
    /// </summary>
    public partial class AxisComboBox : UserControl, CommunicationInterface
    {
        /// <summary>
        /// Raised from the combo box's selection handler with the axis letter from Text, or an
        /// empty string when nothing is selected.
        /// </summary>
        public event SimpleEvent AxisSelectionChangedEvent;
        /// <summary>
        /// Raised only after Connect has found a connection handler and rebuilt the list.
        /// </summary>
        public event SimpleEvent ConnectEndedEvent;
        
        public AxisComboBox()
        {
            InitializeComponent();
        }

        #region "CommunicationInterface methods"

        public void Connect()
        {
            int currentIndex = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            FenreRelCommHandler handler = FenreRelConnHandlerList.Instance.GetConnection(currentIndex);
            
            // With no handler for the current connection index, the list is left untouched and
            // ConnectEndedEvent is not raised.
            if (handler == null)
            {
                return;
            }
            SetAxisCombo(FenreRelControllerIdentityContainer.Instance.NumberOfAxes); // need to set according to number of axis in the controller
            if (ConnectEndedEvent != null)
            {
                ConnectEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        public void Disconnect(bool isCommunicationError = false)
        {
            // Dispatcher.Invoke runs the clear synchronously on the combo box's thread, so
            // Disconnect may be called from another thread.
            comboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    comboBox1.Items.Clear();
                }));            
        }
        #endregion

        #region "ComboBox methods"

        public class AxisComboBox_SetAxises_Exception : Exception
        {
            public AxisComboBox_SetAxises_Exception()
                : base()
            {
            }
        }
        /// <summary>
        /// Rebuilds the items on the UI thread and puts the selection back at the same position;
        /// with no previous selection, the first item is chosen. For numOfAxises 3, the bytes
        /// 'A'+0, 'A'+1 and 'A'+2 give "Axis A", "Axis B" and "Axis C".
        /// </summary>
        public void SetAxisCombo(int numOfAxises)
        {
            try
            {
                comboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    int selctedAxis = comboBox1.SelectedIndex; // remember the last selected axis
                    comboBox1.Items.Clear();
                    if (selctedAxis < 0)
                    {
                        selctedAxis = 0;
                    }
                    byte startChar = Convert.ToByte('A');
                    for (byte i = 0; i < numOfAxises; i++)
                    {
                        byte currentChar = (byte)(startChar + i);
                        char currentChar2 = Convert.ToChar(currentChar);
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = ("Axis " + currentChar2);
                        item.Foreground = Brushes.Black;
                        this.comboBox1.Items.Add(item);
                    }                    
                    comboBox1.SelectedIndex = selctedAxis;
                                        
                }));
                
            }
            catch (Exception)
            {
                // An exception from the dispatched rebuild comes out of Invoke and is replaced
                // here by AxisComboBox_SetAxises_Exception, which carries no inner exception.
                throw new AxisComboBox_SetAxises_Exception();
            }
        }
        #endregion

        #region "Get/Set methods"
        public int SelectedIndex
        {
            get { return comboBox1.SelectedIndex;}
            set
            { comboBox1.SelectedIndex = value; }
        }
        
        public String Text //[nonull]
        {
            get
            {
                // Returns an empty string, never null, when there is no valid selection.
                if ((SelectedIndex < 0) || (SelectedIndex >= comboBox1.Items.Count))
                {
                    return "";
                }
                else
                {
                    ComboBoxItem item = (comboBox1.Items[SelectedIndex] as ComboBoxItem);
                    string s = (string)item.Content;
                    // Strips the prefix, so "Axis B" gives "B"; this needs the item's content to
                    // be a string that starts with "Axis ".
                    s = s.Substring("Axis " .Length);
                    return s;
                }
            }
            set
            {
                // The temporary item only holds the content to match, and Equals compares the two
                // strings by value.
                ComboBoxItem ItemToSearch = new ComboBoxItem();
                ItemToSearch.Content = ("Axis " + value);
                ItemToSearch.Foreground = Brushes.Black;
                int foundIndex = -1;
                for (int i = 0; i < comboBox1.Items.Count; i++)
                {
                    ComboBoxItem item = comboBox1.Items[i] as ComboBoxItem;
                    if ((item != null) && Equals(item.Content, ItemToSearch.Content))
                    {
                        foundIndex = i;
                        break;
                    }
                }
                // Selects the first match, or sets -1 and clears the selection when no item has
                // that name.
                comboBox1.SelectedIndex = foundIndex;
                
            }
        
        }

        #endregion

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AxisSelectionChangedEvent != null)
            {
                AxisSelectionChangedEvent(this, new FenreRelSimpleEventArgs(Text));
            }
        }

        /// <summary>
        /// Returns the suffix of every item in list order, for example A, B, C after
        /// SetAxisCombo(3).
        /// </summary>
        public List<String> GetAxisList()
        {
            List<String> list = new List<string>();
            foreach (ComboBoxItem item in comboBox1.Items)
            {
                String tmpItem = item.Content.ToString();
                string parsedAxis = tmpItem.Substring("Axis ".Length);
                list.Add(parsedAxis);
            }
            return list;
        }
        /// <summary>
        /// Appends without a duplicate check and without going through the dispatcher; AddAxis("X")
        /// adds "Axis X", which Text then reports as "X".
        /// </summary>
        public void AddAxis(string axis)
        {
            ComboBoxItem item = new ComboBoxItem();
            item.Content = ("Axis " + axis);
            item.Foreground = Brushes.Black;
            comboBox1.Items.Add(item);

        }
    }
}
