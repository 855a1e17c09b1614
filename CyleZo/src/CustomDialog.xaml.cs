/*
 * A draggable dialog whose title and body text are WPF dependency properties, so XAML can bind to
 * them. Its confirm button closes it, and other code can flip that button's enabled state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using BelviVo;
namespace CyleZo
{
    /// <summary>
    /// CustomDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CustomDialog : Window
    {


        #region CustomDialog属性
        /// <summary>
        /// Registered with the default "提示", so a dialog shown without a title still has one.
        /// ContentText defaults to an empty string.
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty = DependencyProperty.Register(
        "TitleText", typeof(string), typeof(CustomDialog),          new PropertyMetadata("提示"));
        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }
        #endregion

        #region ContentText属性
        public static readonly DependencyProperty ContentTextProperty = DependencyProperty.Register(
        "ContentText", typeof(string), typeof(CustomDialog),          new PropertyMetadata(""));
        public string ContentText
        {
            get { return (string)GetValue(ContentTextProperty); }
            set { SetValue(ContentTextProperty, value); }
        }
        #endregion
        #region 构造方法
        public CustomDialog()
        {
            InitializeComponent();

    }
        #endregion

         private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

       
         /// <summary>
         /// DragMove needs the left mouse button held down, which this event guarantees, so the
         /// user can drag the window by its text.
         /// </summary>
         private void textMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
         {
                  this.DragMove();
         }


         /// <summary>
         /// Toggles rather than sets: each call inverts ConfirmButton.IsEnabled, so two calls
         /// restore the starting state.
         /// </summary>
         public void setBtnOKEnabled()
         {
             ConfirmButton.IsEnabled = ConfirmButton.IsEnabled==true? false:true;
         }

    }
}
