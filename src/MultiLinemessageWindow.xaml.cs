/*
 * The same title-and-message dialog as MessageWindow, plus a list of items taken from a
 * dictionary; it closes and drags as that window does.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace photoMan
{
    /// <summary>
    /// MultiLinemessageWindow.xaml 的交互逻辑（多行提示）
    /// </summary>
    public partial class MultiLinemessageWindow : Window
    {
        public MultiLinemessageWindow(string Message, string MessageTitle, Dictionary<string, string> errorItems)
        {
            InitializeComponent();
            this.MessageBoxTextBlock.Text = MessageTitle;
            this.MessageText.Text = Message;
            // Each KeyValuePair becomes one list item; a Dictionary raises no change
            // notifications, so entries added after this point do not appear.
            this.listErrorItems.ItemsSource = errorItems;
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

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
            this.Close();
        }
    }
}
