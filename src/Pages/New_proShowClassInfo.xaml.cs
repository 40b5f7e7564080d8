/*
 * A dialog that shows a product's entries grouped by channel name, with the product name in its
 * title. The window can be dragged by its title bar and centres itself after its first render.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Threading;

using System.Runtime.InteropServices;
using ProductInfoBll;

using photoModel;
using photoMan.Common;
using System.Windows.Threading;

using photoBLL;

using DataHelper;



namespace photoMan.Pages
{
    /// <summary>
    /// New_proShowClassInfo.xaml 的交互逻辑
    /// </summary>
    public partial class New_proShowClassInfo : Window
    {
        /// <summary>
        /// Win32 access to window styles: index -16 selects the style value, and 0x80000 is the
        /// system-menu bit.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)//鼠标左按键按下
        {
            Rect area = System.Windows.SystemParameters.WorkArea;
            // Dragging starts only for a left press while the pointer is over the title border.
            if (e.ButtonState == MouseButtonState.Pressed && this.WindowTitleBorder.IsMouseOver)//是否在标题栏所在方位内
            {
                // No drag happens when the window exactly fills the work area.
                if (this.Width != area.Width || this.Height != area.Height)//是否全屏
                {
                    DragMove();//移动
                }
            }
        }
        WebServiceBLL wsbll = new WebServiceBLL();
        public New_proShowClassInfo(ShowClassModel scm, string proname)
        {
            InitializeComponent();
            this.wintitle.Text = "商品名称：" + proname;
            SelectShowClass(scm);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from one, so row index 0 shows " 1".
            e.Row.Header = " " + (e.Row.GetIndex() + 1);
        }

        private void SelectShowClass(ShowClassModel scm)
        {
            MainWindow.LoadingData((obj,args) =>
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    // Each group's key is a channelName, and the group holds that channel's
                    // entries from scm.data.
                    itemcontrol1.ItemsSource =
                            from y in scm.data
                            group y by y.channelName;
                }));
            }, "正在加载,请稍候...");
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void New_proShowClassInfo1_ContentRendered(object sender, EventArgs e)
        {
            // ActualWidth and ActualHeight are known only after rendering. For example, a
            // working-area width of 1920 and an ActualWidth of 800 give Left 560.
            this.Left = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / 2 - this.ActualWidth / 2;
            this.Top = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / 2 - this.ActualHeight / 2;
        }
    }
}
