/*
 * Resets the password of the user passed to the constructor. It rejects an empty entry or a
 * mismatch between the two password boxes, then calls UserBLL.UpdatePassWord. The window closes on
 * success and stays open on failure so the user can retry.
 */
using photoBLL;
using System.Windows;
using System.Windows.Input;

namespace photoMan.Windows
{
    /// <summary>
    /// ChengePassWordWindow.xaml 的交互逻辑（重置密码）
    /// </summary>
    public partial class ChengePassWordWindow : Window
    {
        UserBLL userBll = new UserBLL();
        string userCode = string.Empty;

        public ChengePassWordWindow(string userCode)
        {
            InitializeComponent();
            // Saving uses this field, not the text box, so editing txt_userCode does not change
            // which account is reset.
            this.userCode = userCode;
            txt_userCode.Text = userCode;
        }

        private void Button_Click_Save(object sender, RoutedEventArgs e)
        {
            string pwd = txt_newPwd.Password;
            // Only an empty entry is rejected; a password of spaces passes.
            if (string.IsNullOrEmpty(pwd))
            {
                MessageWindow mw = new MessageWindow("密码不能为空！", "提示");
                mw.ShowDialog();
                return;
            }
            if (pwd != txt_surePwd.Password)
            {
                MessageWindow mw = new MessageWindow("两次输入的密码不一致！", "提示");
                mw.ShowDialog();
                return;
            }
            // A result above zero counts as success; zero or less shows the failure message.
            if (userBll.UpdatePassWord(userCode, pwd) > 0)
            {
                MessageWindow mw = new MessageWindow("重置成功！", "提示");
                mw.ShowDialog();
                this.Close();
            }
            else
            {
                MessageWindow mw = new MessageWindow("重置失败！", "提示");
                mw.ShowDialog();
            }
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect rect = SystemParameters.WorkArea;
            // Same drag rule as the login window: title areas only, and not while the window fills
            // the work area.
            if (e.ButtonState == MouseButtonState.Pressed && (TitePanel.IsMouseOver || TitleBorder.IsMouseOver) && (this.Width != rect.Width || this.Height != rect.Height))
            {
                this.DragMove();
            }
        }
    }
}
