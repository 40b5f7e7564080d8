/*
 * Modal yes/no prompt: the constructor fills the title and message text blocks, and each button
 * sets DialogResult before closing, true for confirm and false for cancel or the title-bar close
 * button.
 */
using System.Windows;
using System.Windows.Input;

namespace photoMan
{
    public partial class MessageYesOrNoWindow : Window
    {
        public MessageYesOrNoWindow(string Message, string MessageTitle)
        {
            InitializeComponent();
            this.MessageBoxTextBlock.Text = MessageTitle;
            this.MessageText.Text = Message;
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Starts a window drag only while the left button is pressed over the title panel or
        /// border, and only when the window does not exactly fill the work area in both width and
        /// height.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect rect = SystemParameters.WorkArea;      //获取工作区大小
            if (e.ButtonState == MouseButtonState.Pressed && (this.TitePanel.IsMouseOver || TitleBorder.IsMouseOver))
            {
                if (this.Width != rect.Width || this.Height != rect.Height)
                {
                    this.DragMove();
                }
            }
        }

        private void Button_Sure_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Button_Canle_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
