/*
 * Lets the user pick a controller message in two steps: a category combo box filled from a
 * FenreRelControllerDataContainer, then a message combo box listing that category's mnemonics.
 * Setting MessagesDataContainer fills the categories and selects the first one. Each selection
 * change set in code runs the next handler, so the message list is rebuilt and
 * MessageSelectionChangedEvent fires with the chosen mnemonic. IsParametersList limits which
 * entries the message list shows, and SelectedMessage and SetCategoryToAll jump to the category
 * named "All".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PriveVel;

namespace BelviVo
{
    /// <summary>
    /// Interaction logic for ControllerMessagesList.xaml
    /// </summary>
    public partial class ControllerMessagesList : UserControl
    {
        public event SimpleEvent MessageSelectionChangedEvent;
        private bool m_IsParametersList = false; // false= variables , true= parameters
        /// <summary>
        /// Supplies the categories and the mnemonic lookup, which the handlers query with
        /// upper-cased keys; it stays null until MessagesDataContainer is set.
        /// </summary>
        FenreRelControllerDataContainer m_MessagesDataContainer;

        public ControllerMessagesList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Refills the category list, leaving it empty when no container or category list is set.
        /// Categories whose names contain '*' are skipped, and each item holds the category object
        /// itself so the selection handler can read its messages.
        /// </summary>
        public void InitCategories()
        {
            CBOX_SelectMessagesCategory.Items.Clear();
            if (m_MessagesDataContainer == null)
            {
                return;
            }
            if (m_MessagesDataContainer.CategoriesList == null)
            {
                return;
            }
            foreach (FenreRelMessageCategory cat in m_MessagesDataContainer.CategoriesList)
            {
                if (cat.CategoryName.Contains("*"))
                {
                    continue;              
                }
                ComboBoxItem item = new ComboBoxItem();
                item.Content = cat;
                CBOX_SelectMessagesCategory.Items.Add(item);
            }
            // Selecting the first category runs its selection handler, which fills the message
            // list.
            CBOX_SelectMessagesCategory.SelectedIndex = 0;  
        }

        private void CBOX_SelectMessagesCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A negative index is seen while the category list is being cleared, and the message
            // list is then left as it is.
            if (CBOX_SelectMessagesCategory.SelectedIndex < 0)
            {
                return;
            }
            ComboBoxItem item = (ComboBoxItem)CBOX_SelectMessagesCategory.SelectedItem;

            FenreRelMessageCategory cat = (FenreRelMessageCategory)item.Content;
            CBOX_SelectMessages.Items.Clear();

            // A category whose only message is "All" stands for every mnemonic in the container,
            // and its list starts with a "None" entry.
            if ((cat.MessagesList.Count == 1) && (cat.MessagesList[0] == "All"))
            {
                CBOX_SelectMessages.Items.Clear();
                List<String> sortedKeys = m_MessagesDataContainer.AllMessagesMnemonic;
                CBOX_SelectMessages.Items.Add("None");
                sortedKeys.Sort();
                foreach (string mnemonic in m_MessagesDataContainer.AllMessagesMnemonic)
                {                
                    String mnemonicToAdd = mnemonic;
                    FenreRelControllerData data = m_MessagesDataContainer.MnemonicToData[mnemonicToAdd.ToUpper()];
                    // Parameters (True) are always listed, and other entries (False) only when
                    // this is not a parameters list.
                    if ((data.IsParameter == FenreRelControllerData.BoolData.True) || (data.IsParameter == FenreRelControllerData.BoolData.False && !m_IsParametersList))
                    {
                        CBOX_SelectMessages.Items.Add(data.Mnemonic);
                    }
                }
            }
            else
            {
                foreach (string mnemonic in cat.MessagesList)
                {
                    String mnemonicToAdd = mnemonic;
                    FenreRelControllerData data = m_MessagesDataContainer.MnemonicToData[mnemonicToAdd.ToUpper()];
                    if ((data.IsParameter == FenreRelControllerData.BoolData.True) || (data.IsParameter == FenreRelControllerData.BoolData.False && !m_IsParametersList))
                    {
                        // Here the mnemonic is shown as spelled in the category, while the "All"
                        // branch shows data.Mnemonic as the container stores it.
                        CBOX_SelectMessages.Items.Add(mnemonicToAdd);
                    }
                }
            }
            // Selecting the first entry runs the message handler, so listeners get "None" or the
            // first mnemonic right after a category change.
            CBOX_SelectMessages.SelectedIndex = 0;
        }
                       
        private void CBOX_SelectMessages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the -1 index seen while the message list is cleared and rebuilt, so listeners
            // are never sent a null mnemonic.
            if (CBOX_SelectMessages.SelectedIndex < 0)
            {
                return;
            }
            if (MessageSelectionChangedEvent != null)
            {
                MessageSelectionChangedEvent(this, new FenreRelSimpleEventArgs((string)CBOX_SelectMessages.SelectedItem));
            }
        }

        #region "Get/Set methods"
        /// <summary>
        /// Setting this only stores the flag; the message list is filtered again only on the next
        /// category change.
        /// </summary>
        public bool IsParametersList
        {
            get
            {
                return m_IsParametersList;
            }
            set
            {
                m_IsParametersList = value;
            }
        }
        public String SelectedMessage //[NotNull]
        {
            get
            {
                string selected = "";
                if (!(CBOX_SelectMessages.SelectedIndex < 0))
                {
                    selected = (String)CBOX_SelectMessages.SelectedItem;
                }
                return selected;
            }
            set
            {
                // The lookup gives the container's spelling of the mnemonic, which is the form the
                // "All" list shows.
                FenreRelControllerData data = m_MessagesDataContainer.MnemonicToData[value.ToUpper()];
                for (int i = 0; i < CBOX_SelectMessagesCategory.Items.Count; i++)
                {
                    ComboBoxItem item = CBOX_SelectMessagesCategory.Items[i] as ComboBoxItem;
                    if (item == null)
                    {
                        continue;
                    }
                    FenreRelMessageCategory cat = item.Content as FenreRelMessageCategory;
                    if (cat == null)
                    {
                        continue;
                    }
                    // The loop has no break, so with several categories named "All" the last one
                    // is selected. Changing the category rebuilds the message list before the
                    // mnemonic is looked up below.
                    if(cat.CategoryName == "All")
                    {
                        CBOX_SelectMessagesCategory.SelectedIndex = i;
                    }
                }
                // IndexOf returns -1 when the mnemonic is not in the rebuilt list, which clears
                // the selection.
                CBOX_SelectMessages.SelectedIndex = CBOX_SelectMessages.Items.IndexOf(data.Mnemonic);

            }

        }
        /// <summary>
        /// Neither selection handler raises an event for the emptied lists, because both return on
        /// a negative index.
        /// </summary>
        public void Clear()
        {
            CBOX_SelectMessages.Items.Clear();
            CBOX_SelectMessagesCategory.Items.Clear();
        }
        public FenreRelControllerDataContainer MessagesDataContainer
        {
            set
            {
                m_MessagesDataContainer = value;
                InitCategories();
            }
        }
        #endregion

        /// <summary>
        /// Selects the first category named "All" and stops; if there is none, the selection stays
        /// unchanged.
        /// </summary>
        public void SetCategoryToAll()
        {
            for (int i = 0; i < CBOX_SelectMessagesCategory.Items.Count; i++)
            {
                ComboBoxItem item = CBOX_SelectMessagesCategory.Items[i] as ComboBoxItem;
                if (item == null)
                {
                    continue;
                }
                FenreRelMessageCategory cat = item.Content as FenreRelMessageCategory;
                if (cat == null)
                {
                    continue;
                }
                if (cat.CategoryName == "All")
                {
                    CBOX_SelectMessagesCategory.SelectedIndex = i;
                    return;
                }
            }  
        }
    }
}
