/*
 * A dialog that shows a title and a message, closes from either of its two buttons and can be
 * dragged by its title area. PromptMessageWindow and ErrorMessageWindow only pass their arguments
 * on and add no behaviour.
 */
using System.Windows;
using System.Windows.Input;

namespace photoMan
{
    /// <summary>
    /// MessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow(string Message, string MessageTitle)
        {
            InitializeComponent();
            // The first constructor parameter is the body and the second the title, which goes to
            // MessageBoxTextBlock.
            this.MessageBoxTextBlock.Text = MessageTitle;
            this.MessageText.Text = Message;
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect rect = SystemParameters.WorkArea;      //获取工作区大小
            // Dragging starts only while the left button is down over TitePanel or TitleBorder,
            // and is skipped when the window is exactly the size of the work area.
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

    /// <summary>
    /// 提示信息
    /// </summary>
    public class PromptMessageWindow : MessageWindow
    {
        public PromptMessageWindow(string Message, string MessageTitle)
            : base(Message, MessageTitle)
        {
        }
    }

    /// <summary>
    /// 错误信息
    /// </summary>
    public class ErrorMessageWindow : MessageWindow
    {
        public ErrorMessageWindow(string Message, string MessageTitle)
            : base(Message, MessageTitle)
        {
        }
    }
}
