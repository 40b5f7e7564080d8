/*
 * Login window. It checks the entered credentials through UserBLL, builds a LoginInfor with the
 * user's photo center, and loads store and brand lists into CommonWayClass static fields. Then it
 * opens MainWindow and closes itself. The shared login state is written only after both service
 * calls succeed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using photoBLL;
using photoModel;

namespace photoMan
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        /// <summary>
        /// A single UserBLL serves every login attempt made from this window.
        /// </summary>
        UserBLL userBll = new UserBLL();

        public LoginWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 登录
        /// </summary>
        private void Login()
        {
            // The user code is trimmed but the password is not, so surrounding spaces count as
            // part of the password.
            string userCode = txt_userCode.Text.Trim();
            string userPwd = txt_userPwd.Password;
            if (string.IsNullOrEmpty(userCode))
            {
                new MessageWindow("用户名不能为空！", "提示").ShowDialog();
                return;
            }
            if (string.IsNullOrEmpty(userPwd))
            {
                new MessageWindow("密码不能为空！", "提示").ShowDialog();
                return;
            }
            // A zero or negative result from CheckUser is treated as a failed login.
            if (userBll.CheckUser(userCode, userPwd) <= 0)
            {
                new MessageWindow("用户名或密码错误！", "提示").ShowDialog();
                return;
            }

            //登录信息
            LoginInfor loginInfor = new LoginInfor();
            loginInfor.LoginName = userCode;
            // Only the first photo center ID is used when a user has several; with none, the photo
            // center fields stay unset.
            List<string> lstPhotoCenterID = new UserPhotoCenterBLL().GetPhotoCenterID(userCode);
            if (lstPhotoCenterID != null && lstPhotoCenterID.Count > 0)
            {
                loginInfor.LoginPhotoCenterID = lstPhotoCenterID[0];
                // The full center list is fetched and searched in memory; if nothing matches, the
                // ID is kept but the name stays unset.
                PhotoCenter photoCenter = new PhotoCenterBLL().GetPhotoCenterList().FirstOrDefault(t => t.PhotoCenterID == loginInfor.LoginPhotoCenterID);
                if (photoCenter != null)
                {
                    loginInfor.LoginPhotoCenterName = photoCenter.PhotoCenterName;
                }
            }

            //门店、品牌
            try
            {
                WebServiceBLL wsbll = new WebServiceBLL();
                // Both URLs come from app settings. An exception from either call aborts the
                // login, and the window stays open.
                CommonWayClass.listModOrgStruct = wsbll.GetModOrgStruct(ConfigurationManager.AppSettings["GetStoreURL"], new ModOrgStruct_Input { code = "", type = "3" });
                CommonWayClass.listBrand = wsbll.GetBrand(ConfigurationManager.AppSettings["GetBrandURL"], new ModBrand_Input { code = "", name = "", storeType = "" });
            }
            catch (Exception)
            {
                new MessageWindow("连接商品服务失败！", "提示").ShowDialog();
                return;
            }
            // Set only here, after the fetches succeed, so a failed attempt leaves any earlier
            // login state unchanged.
            CommonWayClass.modLoginInfor = loginInfor;
            FirstLoadLst.LoginUserName = userCode;

            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
            // The main window is shown before this one closes, so a window stays open throughout
            // the switch.
            this.Close();
        }

        private void Button_Click_Login(object sender, RoutedEventArgs e)
        {
            Login();
        }

        private void txt_userPwd_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the password box takes the same path as the login button.
            if (e.Key == Key.Enter)
            {
                Login();
            }
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect rect = SystemParameters.WorkArea;
            // Dragging starts only from the title areas, and only when the window is not exactly
            // the size of the work area. For example, with a 1920×1040 work area, a 1920×1040
            // window will not move.
            if (e.ButtonState == MouseButtonState.Pressed && (TitePanel.IsMouseOver || TitleBorder.IsMouseOver) && (this.Width != rect.Width || this.Height != rect.Height))
            {
                this.DragMove();
            }
        }
    }
}
