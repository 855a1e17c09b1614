/*
 * A single shared window that hosts the shared CommunicationMessageUserControl and forwards its
 * Clear and Save buttons to that control. The window is created lazily through Instance. Closing
 * only hides it, so the same window and its message list can be shown again. BringToFront is a
 * helper for raising a button above its Canvas siblings.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;

namespace CyleZo
{
	/// <summary>
	/// CommunicationMessage.xaml 的交互逻辑
	/// </summary>
	public partial class CommunicationMessage : Window
	{
		public static CommunicationMessage Instance
		{
            get
			{
				// Created on first access only; later calls return the same window, which survives
				// being closed because Window_Closing_1 hides it instead.
				if(null == m_CommunicationMessageInstance)
				{
					m_CommunicationMessageInstance = new CommunicationMessage();
				}
				return m_CommunicationMessageInstance;
			}
		}
		private static CommunicationMessage m_CommunicationMessageInstance;
        public CommunicationMessage()
        {
            InitializeComponent();
            // The control is a shared instance, and a WPF element can have only one parent.
            // Building a second window with this constructor while the first still holds the
            // control would throw, so go through Instance.
            stackPanelUsercontrol.Children.Add(LanleRia.CommunicationMessageUserControl.Instance);
        }


		private void btnClear_Click(object sender, RoutedEventArgs e)
        {
			LanleRia.CommunicationMessageUserControl.Instance.ClearList();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
			LanleRia.CommunicationMessageUserControl.Instance.SaveList();
        }
        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Close raises the Closing event, which Window_Closing_1 cancels, so this only hides
            // the window.
            this.Close();
        }
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel=true;
            this.Hide();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

        }

        public static void BringToFront(Button element)
        {
            if (element == null)
                return;
            Canvas currentParent = element.Parent as Canvas;
            if (currentParent == null)
                return;
            // Takes the highest ZIndex among the other children, or 0 if there are none. For
            // example, siblings at 0 and 3 give the button 4, and a lone button gets 1.
            int Max = currentParent.Children.OfType<UIElement>().Where(x => x != element).Select(x => Canvas.GetZIndex(x)).DefaultIfEmpty(0).Max();
            Canvas.SetZIndex(element, Max + 1);
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
    }

}
