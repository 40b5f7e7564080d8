/*
 * Shows the stored FTP address, user name and password, and saves edits both to a web service and
 * to local storage. The constructor loads the current values from PhotoCenterBLL into the text
 * boxes. Button_Click_Sava makes the boxes and the confirm button editable. Confirming checks the
 * fields, serialises an FtpInfoModel to JSON and posts it to the URL in the FtpUpdate app setting.
 * The local record is updated only after the service reports success, and the outcome is shown
 * through the dispatcher on the UI thread.
 */
using photoBLL;
using photoModel;
using System;
using System.Configuration;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace photoMan.Windows
{
    /// <summary>
    /// TPSCSZWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TPSCSZWindow : Window
    {
        PhotoCenterBLL photoCenterBLL = new PhotoCenterBLL();
        public TPSCSZWindow()
        {
            InitializeComponent();
            GetFtpInfo();
        }

        private void GetFtpInfo()
        {
            // Expects the returned table to have at least one row; only the first row's
            // FTP_ADDRESS, FTP_NAME and FTP_PWD are read.
            var data = photoCenterBLL.GetFtpInfo();
            txt_Ip.Text = data.Rows[0]["FTP_ADDRESS"].ToString();
            txt_Uname.Text = data.Rows[0]["FTP_NAME"].ToString();
            txt_Pwd.Text = data.Rows[0]["FTP_PWD"].ToString();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect rect = SystemParameters.WorkArea;
            if (e.ButtonState == MouseButtonState.Pressed && (TitePanel.IsMouseOver || TitleBorder.IsMouseOver) && (this.Width != rect.Width || this.Height != rect.Height))
            {
                this.DragMove();
            }
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click_Sava(object sender, RoutedEventArgs e)
        {
            txt_Ip.IsEnabled = true;
            txt_Pwd.IsEnabled = true;
            txt_Uname.IsEnabled = true;
            btnConfirm.IsEnabled = true;
        }

        public static bool IsIPAddress(string ip)
        {
            if (string.IsNullOrEmpty(ip) || ip.Length < 7 || ip.Length > 15) return false;
            string pattern = @"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$";
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return reg.IsMatch(ip);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // The checks run in a fixed order (user name, password, empty IP, then IP format), and
            // only the first failure is reported, with focus moved to that box.
            if (string.IsNullOrEmpty(txt_Uname.Text.Trim()))
            {
                MessageWindow msgWindow = new MessageWindow("用户名不能为空！","操作提示");
                msgWindow.Show(); 
                txt_Uname.Focus();
            }
            else if (string.IsNullOrEmpty(txt_Pwd.Text.Trim()))
            {
                MessageWindow msgWindow = new MessageWindow("密码不能为空！", "操作提示");
                msgWindow.Show(); 
                txt_Pwd.Focus();
            }
            else if (string.IsNullOrEmpty(txt_Ip.Text.Trim()))
            {
                MessageWindow msgWindow = new MessageWindow("IP不能为空！", "操作提示");
                msgWindow.Show(); 
                txt_Ip.Focus();
            }
            else if (IsIPAddress(txt_Ip.Text.Trim()))
            {
                try
                {
                    var ftpInfo = new FtpInfoModel();
                    ftpInfo.ftpip = txt_Ip.Text.Trim();
                    // The port is always 21; no field lets the user change it.
                    ftpInfo.port = 21;
                    ftpInfo.ftpuser = txt_Uname.Text.Trim();
                    ftpInfo.ftppwd = txt_Pwd.Text.Trim();
                    var postIp = ConfigurationManager.AppSettings["FtpUpdate"];
                    var para = DataHelper.Json.JsonSerializerBySingleData(ftpInfo);
                    WebServiceBLL wsbll = new WebServiceBLL();
                    MainWindow.LoadingData((obj, args) =>
                    {
                        var result = wsbll.updateftpConfig(postIp, para);
                        // -10 marks that the web service call did not succeed. Otherwise the value
                        // comes from UpdateFtpInfo, where a positive count means saved. For
                        // example, service success with a local result of 0 ends in the plain
                        // failure message.
                        var success = -10; 
                        if (result.success)
                        {
                            success = photoCenterBLL.UpdateFtpInfo(ftpInfo.ftpip, ftpInfo.ftpuser, ftpInfo.ftppwd) ;
                        }
                        // The outcome is posted back to the window's dispatcher so the message
                        // windows are created on the UI thread.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            if (success > 0)
                            {
                                MessageWindow msgWindow = new MessageWindow("保存成功！", "操作提示");
                                msgWindow.Show();
                            }
                            else if (success == -10)
                            {
                                // Only this branch shows the service's errMsg, since a local write
                                // failure has no message to report.
                                MessageWindow msgWindow = new MessageWindow("保存失败！\r\n原因："+result.errMsg, "提示");
                                msgWindow.Show();
                            }
                            else
                            {
                                MessageWindow msgWindow = new MessageWindow("保存失败！", "操作提示");
                                msgWindow.Show(); 
                            }
                        }));
                    }, "正在查询,请稍候...");
                }
                catch (Exception)
                {
                    MessageWindow msgWindow = new MessageWindow("保存失败！", "警告");
                    msgWindow.Show(); 
                }
            }
            else
            {
                MessageWindow msgWindow = new MessageWindow("你输入的IP地址无效！", "操作提示");
                msgWindow.Show();
                txt_Ip.Focus();
            }
        }
    }
}
