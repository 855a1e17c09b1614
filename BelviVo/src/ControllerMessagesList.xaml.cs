/*
 * Lets the user pick a controller message in two steps: first a category, then a mnemonic from it.
 * Assigning MessagesDataContainer fills the category box, choosing a category refills the message
 * box from the container's lookup table, and choosing a message raises
 * MessageSelectionChangedEvent with its text. IsParametersList filters what the message box admits
 * but only takes effect at the next refill. The container must be set before SelectedMessage is
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using PriveVel;

namespace BelviVo
{
    public partial class ControllerMessagesList : UserControl
    {        
        public event SimpleEvent MessageSelectionChangedEvent;

        public ControllerMessagesList()
        {
            InitializeComponent();
        }   

        public void InitCategories()
        {
            // Cleared first, so a null container or category list leaves the box empty.
            CBOX_SelectMessagesCategory.Items.Clear();

            if (m_MessagesDataContainer == null) return;
            if (m_MessagesDataContainer.CategoriesList == null) return;
            foreach (FenreRelMessageCategory category in m_MessagesDataContainer.CategoriesList)
            {
                // Names containing an asterisk are hidden. Each item holds the category object
                // itself, which the selection handler casts back.
                if (category.CategoryName.Contains("*")) continue;
                ComboBoxItem categoryItem = new ComboBoxItem();
                categoryItem.Content = category;
                CBOX_SelectMessagesCategory.Items.Add(categoryItem);
            }
            // Selecting the first category runs the selection handler at once, and that handler
            // fills the message box.
            CBOX_SelectMessagesCategory.SelectedIndex = 0;
        }

        private void CBOX_SelectMessagesCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CBOX_SelectMessagesCategory.SelectedIndex < 0) return;
            FenreRelMessageCategory selectedCategory = (FenreRelMessageCategory)((ComboBoxItem)(CBOX_SelectMessagesCategory.SelectedItem)).Content;

            CBOX_SelectMessages.Items.Clear();
            // A category whose only message is the text "All" stands for every known mnemonic,
            // listed sorted after a leading "None" entry. Any other category shows its own
            // messages in stored order.
            if (selectedCategory.MessagesList.Count == 1 &&
                selectedCategory.MessagesList[0] == "All") // show all commands
            {
                CBOX_SelectMessages.Items.Clear();
                List<string> tmpList = m_MessagesDataContainer.AllMessagesMnemonic;
                CBOX_SelectMessages.Items.Add("None");
                tmpList.Sort();
                foreach (string message in m_MessagesDataContainer.AllMessagesMnemonic)
                {
                    // The lookup key is the upper-cased text, but this view lists data.Mnemonic as
                    // stored, which is the text the SelectedMessage setter searches for.
                    FenreRelControllerData data = m_MessagesDataContainer.MnemonicToData[message.ToUpper()];
                    // Entries flagged True are always listed, and False entries only when this
                    // is not a parameters list.
                    if (data.IsParameter == FenreRelControllerData.BoolData.True  ||
                        (data.IsParameter == FenreRelControllerData.BoolData.False && !m_IsParametersList))
                    {
                        CBOX_SelectMessages.Items.Add(data.Mnemonic);
                    }
                }
            }
            else
            {
                foreach (string message in selectedCategory.MessagesList)
                {
                    FenreRelControllerData data = m_MessagesDataContainer.MnemonicToData[message.ToUpper()];
                    if (data.IsParameter == FenreRelControllerData.BoolData.True ||
                        (data.IsParameter == FenreRelControllerData.BoolData.False && !m_IsParametersList))
                    {
                        // Lists the category's own spelling, which can differ in case from
                        // data.Mnemonic.
                        CBOX_SelectMessages.Items.Add(message);
                    }
                }
            }
            // In the All view index 0 is "None", so that entry is reported as the selected
            // message.
            CBOX_SelectMessages.SelectedIndex = 0;
        }


        private void CBOX_SelectMessages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the box fires this with no selection, which is ignored.
            if (CBOX_SelectMessages.SelectedIndex < 0) return;

            if (MessageSelectionChangedEvent != null)
            {
                MessageSelectionChangedEvent(this, new FenreRelSimpleEventArgs((string)CBOX_SelectMessages.SelectedItem));
            }
        }
        #region Properties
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

        public string SelectedMessage
        {
            get
            {
                string theVal = "";
                if (CBOX_SelectMessages.SelectedIndex >= 0)
                {
                    theVal = (string)CBOX_SelectMessages.SelectedItem;
                }

                return theVal;                
            }
            set
            {
                // Picks the category named "All", and the last one if there are several, since the
                // loop does not stop. A change of category refills the message box before the
                // search. A mnemonic that the current filter left out gives IndexOf -1 and clears
                // the selection.
                FenreRelControllerData theData = m_MessagesDataContainer.MnemonicToData[value.ToUpper()];

                for (int i = 0; i < CBOX_SelectMessagesCategory.Items.Count; i++)
                {
                    ComboBoxItem tmpItem = CBOX_SelectMessagesCategory.Items[i] as ComboBoxItem;
                    if (tmpItem != null)
                    {
                        FenreRelMessageCategory currentCategory = tmpItem.Content as FenreRelMessageCategory;
                        if (currentCategory != null && currentCategory.CategoryName == "All")
                            CBOX_SelectMessagesCategory.SelectedIndex = i;
                    }
                }
                CBOX_SelectMessages.SelectedIndex = CBOX_SelectMessages.Items.IndexOf(theData.Mnemonic);
            }
        }


        public void Clear()
        {
            CBOX_SelectMessages.Items.Clear();
            CBOX_SelectMessagesCategory.Items.Clear();
        }
        public FenreRelControllerDataContainer  MessagesDataContainer
        {
            set
            {
                m_MessagesDataContainer = value;
                InitCategories();
            }
        }

        /// <summary>
        /// Stops at the first category named "All"; with none, the selection is unchanged.
        /// </summary>
        public void SetCategoryToAll()
        {
            for (int i = 0; i < CBOX_SelectMessagesCategory.Items.Count; i++)
            {
                ComboBoxItem tmpItem = CBOX_SelectMessagesCategory.Items[i] as ComboBoxItem;
                if (tmpItem != null)
                {
                    FenreRelMessageCategory currentCategory = tmpItem.Content as FenreRelMessageCategory;
                    if (currentCategory != null && currentCategory.CategoryName == "All")
                    {
                        CBOX_SelectMessagesCategory.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        #endregion
   
    }
}
