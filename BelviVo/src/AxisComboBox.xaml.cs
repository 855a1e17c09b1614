/*
 * Lists a controller's axes as combo box entries labelled "Axis " plus a name, and hands out the
 * names without that prefix. Connect takes the axis count from the shared identity container once
 * a current connection exists, rebuilds the list as lettered entries and raises ConnectEndedEvent;
 * Disconnect empties it. Both run through the combo box's dispatcher, so they work from other
 * threads. Each selection change raises AxisSelectionChangedEvent with the stripped name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PriveVel;
using LanleRia;

namespace BelviVo
{
    /// <summary>
    /// Interaction logic for AxisComboBox.xaml
    /// </summary>
    public partial class AxisComboBox : UserControl, CommunicationInterface
    {
        /// <summary>
        /// Thrown by SetAxisCombo in place of any failure during the rebuild; it carries no message
        /// or inner exception.
        /// </summary>
        public class AxisComboBox_SetAxises_Exception : System.Exception
        {
            public AxisComboBox_SetAxises_Exception()
            {
            }
        }

        /// <summary>
        /// The prefix is cut by length, not checked, so "Axis B" gives "B", and every item must
        /// carry the prefix, as items from AddAxis and SetAxisCombo do.
        /// </summary>
        public System.Collections.Generic.List<string> GetAxisList()
        {
            System.Collections.Generic.List<string> theList = new List<string>();

            foreach (ComboBoxItem comboBoxItem in comboBox1.Items)
            {
                string axis = comboBoxItem.Content.ToString().Substring("Axis ".Length);
                theList.Add(axis);
            }
            return theList;
        }

        /// <summary>
        /// Appends on the calling thread, unlike SetAxisCombo, and keeps the existing entries and
        /// the selection.
        /// </summary>
        public void AddAxis(string axis)
        {
            ComboBoxItem item = new ComboBoxItem();
            item.Content = "Axis " + axis;
            item.Foreground = Brushes.Black;
            comboBox1.Items.Add(item);
        }

        public AxisComboBox()
        {
            InitializeComponent();
        }
        public event SimpleEvent AxisSelectionChangedEvent;

        public event SimpleEvent ConnectEndedEvent;

        public void Connect()
        {          
            int iCurrentConnectionIndex = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            FenreRelCommHandler theComm = FenreRelConnHandlerList.Instance.GetConnection(iCurrentConnectionIndex);
            // With no current connection the list is left as it is and ConnectEndedEvent is not
            // raised.
            if (theComm == null) return;             
            SetAxisCombo(FenreRelControllerIdentityContainer.Instance.NumberOfAxes);

            if (ConnectEndedEvent != null)
            {
                ConnectEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        public void Disconnect(bool isCommunicationError = false)
        {
            comboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                   delegate()
                                   {
                                       comboBox1.Items.Clear();
                                   }
                    ));


        }

        public void SetAxisCombo(int numOfAxises)
        {
            try
            {
                comboBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                              delegate()
                                              {
                                                  // The old position survives the rebuild, so the same
                                                  // slot stays selected; with no prior selection the
                                                  // first axis is chosen.
                                                  int index = comboBox1.SelectedIndex;
                                                  comboBox1.Items.Clear();
                                                  if (index < 0)
                                                      index = 0;
                                                  // Names are consecutive letters from 'A': for
                                                  // numOfAxises = 3 the entries are "Axis A", "Axis B"
                                                  // and "Axis C".
                                                  byte strA = System.Convert.ToByte('A');
                                                  for (byte i = 0; i < numOfAxises; i++)
                                                  {
                                                      char strChar = System.Convert.ToChar(strA + i);
                                                      System.Windows.Controls.ComboBoxItem item = new System.Windows.Controls.ComboBoxItem();
                                                      item.Content = "Axis " + strChar;
                                                      item.Foreground = Brushes.Black;
                                                      comboBox1.Items.Add(item);
                                                  }
                                                  comboBox1.SelectedIndex = index;
                                              }
                        ));


            }
            catch (System.Exception e)
            {

                throw new AxisComboBox_SetAxises_Exception();
            }

        }

        public int SelectedIndex
        {
            get
            {
                return comboBox1.SelectedIndex;
            }
            set
            {
               comboBox1.SelectedIndex = value;
            }
        }

        public string Text
        {
            get
            {
                // Covers the no-selection case, such as after Disconnect, so callers get an empty
                // string.
                if (SelectedIndex < 0 || SelectedIndex >= comboBox1.Items.Count)
                {
                    return "";
                }
                return ((string)(((System.Windows.Controls.ComboBoxItem)(comboBox1.Items[SelectedIndex])).Content)).Substring("Axis ".Length);
            }

            set
            {
                // The item is built only to form the full label. Matching is by exact,
                // case-sensitive text, and an unknown name sets the index to -1, which clears the
                // selection.
                System.Windows.Controls.ComboBoxItem item = new System.Windows.Controls.ComboBoxItem();
                item.Content = "Axis " + value;
                item.Foreground = Brushes.Black;
                int foundIndex = -1;
                for (int i = 0; i < comboBox1.Items.Count; i++)
                {
                    System.Windows.Controls.ComboBoxItem current = comboBox1.Items[i] as System.Windows.Controls.ComboBoxItem;
                    if (current != null && (current.Content as string) == (string)item.Content)
                    {
                        foundIndex = i;
                        break;
                    }
                }
                comboBox1.SelectedIndex = foundIndex;
            }
        }

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Fires for programmatic changes as well, such as the rebuild in SetAxisCombo or
            // setting Text.
            if (AxisSelectionChangedEvent != null)
            {
                AxisSelectionChangedEvent(this, new FenreRelSimpleEventArgs(Text));
            }
        }

    }
}
