/*
 * Dialog that adds a role from the trimmed name in txt_userRoleName. On a successful insert
 * through RoleBLL it calls the RefreshGrid callback, if the opener set one, and closes. On failure
 * it shows a modal message and stays open, so the user can try again.
 */
using photoBLL;
using System.Windows;
using System.Windows.Input;
namespace photoMan.Windows
{
    /// <summary>
    /// UserRoleAddWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UserRoleAddWindow : Window
    {
        public delegate void Refresh(string type);
        public Refresh RefreshGrid; //定义刷新方法
        /// <summary>
        /// Stored from the constructor argument; it defaults to "0" when the parameterless
        /// constructor is used.
        /// </summary>
        string isTypes = "0"; //0是角色列表传来的，1是设置中心传来的
        RoleBLL RlBll = new RoleBLL();
        public UserRoleAddWindow()
        {
            InitializeComponent(); 
        }

        /// <param name="isType">判断是哪一个页面的返回</param>
        public UserRoleAddWindow(string isType)
        {
            InitializeComponent(); 
            isTypes = isType;
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The name is not checked here; an empty string goes straight to InsertRoleData.
            var roleName = this.txt_userRoleName.Text.Trim();

            if (RlBll.InsertRoleData(roleName))
            {
                if (RefreshGrid != null)
                {
                    // The callback always receives "0", whatever isTypes holds.
                    RefreshGrid("0");  
                }
                this.Close(); 
            }
            else
            {
                MessageWindow msgw = new MessageWindow("添加失败!","提示");
                // ShowDialog blocks until the message is closed, and the add window stays open
                // with the name still entered.
                msgw.ShowDialog();
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect rect = SystemParameters.WorkArea;
            if (e.ButtonState == MouseButtonState.Pressed && (TitePanel.IsMouseOver || TitleBorder.IsMouseOver) && (this.Width != rect.Width || this.Height != rect.Height))
            {
                this.DragMove();
            }
        }
    }
}
