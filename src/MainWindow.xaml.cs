/*
 * Hosts the application's main window: it decides which menu entries the logged-in user sees,
 * opens each menu choice as a tab (or, for a few choices, a separate window), and handles window
 * sizing itself. Permissions work by collapsing every entry and then showing only the codes that
 * MenuBLL returns for the login name. The static LoadingData methods run a delegate in the
 * background, show the loading overlay and disable the main border; LoadWaitTimer polls every 200
 * ms and clears the overlay when the work is done. The constructor sets the static overlay
 * references, so those static helpers fail with a null reference if they are called before a
 * MainWindow exists. "Maximized" here means Width and Height equal the screen work area, and
 * rcnormal keeps the bounds to restore.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;

using photoMan.Pages;
using System.Threading;
using photoMan.Windows;
using photoModel;
using ProductInfoBll;
using System.Windows.Threading;
using photoBLL;

namespace photoMan
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 加载页面
        /// </summary>
        public static PageLoading LoadingPage;
        /// <summary>
        /// Ticks once per second to refresh the clock text in SetSystemTime.
        /// </summary>
        private DispatcherTimer Timer = new DispatcherTimer();
        /// <summary>
        /// Bounds saved by SeaveRetangle before the window is stretched over the work area; the
        /// restore branches copy them back. It stays a zero Rect until the first save.
        /// </summary>
        private Rect rcnormal;
        /// <summary>
        /// Supplies the list of menu codes that setPermissions turns into visible entries.
        /// </summary>
        private MenuBLL menuBll = new MenuBLL();
        /// <summary>
        /// Starts on each accepted title-bar double-click; its first tick, after 500 ms, sets
        /// CanUsed back to true and stops the timer.
        /// </summary>
        private DispatcherTimer CanUsedTimer = new DispatcherTimer();
        /// <summary>
        /// Cleared when a title-bar double-click is handled, so further double-clicks are ignored
        /// until CanUsedTimer ticks.
        /// </summary>
        private bool CanUsed = true;

        /// <summary>
        /// Wires up permissions, the loading overlay and the timers. InitializeComponent must run
        /// first because the named menu elements, frames and borders only exist after it.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Needs CommonWayClass.modLoginInfor to hold the logged-in user already, because the
            // menu codes are looked up by its LoginName.
            setPermissions();

            // The overlay page, its frame and the main border go into static fields so the static
            // LoadingData methods can reach them without an instance; each new MainWindow
            // overwrites them.
            LoadingPage = new PageLoading();
            LoadingFrame = Window_Loding;
            LoadingFrame.Navigate(LoadingPage);
            MainBorer = Window_MainBorder;
            Timer.Interval = System.TimeSpan.FromMilliseconds(1000);
            Timer.Tick += new EventHandler(SetSystemTime);
            Timer.Start();

            // TimerLoading gets its interval and handler here but is only started by LoadingData
            // or LoadingData1, so polling runs only while work is pending.
            TimerLoading.Interval = System.TimeSpan.FromMilliseconds(200);
            TimerLoading.Tick += new EventHandler(LoadWaitTimer);
            CanUsedTimer.Interval = System.TimeSpan.FromMilliseconds(500);//限定时间内不让点击
            CanUsedTimer.Tick += new EventHandler(CanUsedWindowTimer);//设置计时器

            // ImgLoading only gets an interval; LoadingDataImg starts it and StopImgTimer stops
            // it, and those two are also the only places that open and close that overlay.
            ImgLoading.Interval = TimeSpan.FromMilliseconds(200);
        }

        /// <summary>
        /// Static timers shared by every caller of the static loading helpers, so only one loading
        /// overlay can be tracked at a time.
        /// </summary>
        private static System.Windows.Threading.DispatcherTimer TimerLoading = new System.Windows.Threading.DispatcherTimer();
        private static System.Windows.Threading.DispatcherTimer ImgLoading = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Handle of the one delegate currently running in the background; a second LoadingData
        /// call before the first finishes replaces it, and LoadWaitTimer then ends only the newer
        /// one.
        /// </summary>
        private static IAsyncResult _asyncResult;
        private static Frame LoadingFrame;
        private static Border MainBorer;
        /// <summary>
        /// Starts the delegate in the background and shows the overlay. LoadWaitTimer does not
        /// close this overlay; the caller must call StopImgTimer when finished.
        /// </summary>
        public static void LoadingDataImg(EventHandler<EventArgs> method, String waitMessage)
        {
            LoadingPage.ChengeInfo(waitMessage);
            // Delegate BeginInvoke runs the method on a thread-pool thread with a null sender,
            // null event args, no callback and no state.
            _asyncResult = method.BeginInvoke(null, null, null, null);

            ImgLoading.Start();

            // Disabling the main border blocks input to the main content while the overlay frame
            // is shown on top.
            MainBorer.IsEnabled = false;
            LoadingFrame.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Counterpart to LoadingDataImg: stops its timer, re-enables the main border and hides the
        /// overlay.
        /// </summary>
        public static void StopImgTimer()
        {
            ImgLoading.Stop();
            MainBorer.IsEnabled = true;
            LoadingFrame.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 设置权限
        /// </summary>
        private void setPermissions()
        {
            // Every entry is collapsed first, so any entry whose code is missing from the user's
            // list stays hidden.
            hidenForm();
            // Returns menu codes for the login name; each code that matches a case below makes the
            // element of the same name visible. Unknown codes are ignored, and duplicate codes
            // only set Visible again.
            List<string> lstMenu = menuBll.GetMenuDataByUserCode(CommonWayClass.modLoginInfor.LoginName);
            foreach (string strMenu in lstMenu)
            {
                // The case labels must match the element names collapsed in hidenForm; an element
                // listed there but not handled here could never become visible.
                switch (strMenu)
                {
                    case "P1":
                        P1.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P1_01":
                        P1_01.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P2":
                        P2.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P2_01":
                        P2_01.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P3":
                        P3.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P3_01":
                        P3_01.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P4":
                        P4.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P4_01":
                        P4_01.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5":
                        P5.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5_01":
                        P5_01.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5_02":
                        P5_02.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5_03":
                        P5_03.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5_04":
                        P5_04.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5_05":
                        P5_05.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5_05_01":
                        P5_05_01.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5_05_02":
                        P5_05_02.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5_05_03":
                        P5_05_03.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5_05_04":
                        P5_05_04.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5_05_05":
                        P5_05_05.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P5_05_06":
                        P5_05_06.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P6":
                        P6.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P6_01":
                        P6_01.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P6_02":
                        P6_02.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P6_03":
                        P6_03.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P6_04":
                        P6_04.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P6_04_01":
                        P6_04_01.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P6_04_02":
                        P6_04_02.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P6_04_03":
                        P6_04_03.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P7":
                        P7.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P7_01":
                        P7_01.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P7_02":
                        P7_02.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P7_03":
                        P7_03.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P7_04":
                        P7_04.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "P7_05":
                        P7_05.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
            }
        }

        /// <summary>
        /// 隐藏菜单
        /// </summary>
        private void hidenForm()
        {
            // Resets the full set of permission-controlled menu elements to Collapsed;
            // setPermissions relies on this as its starting point.
            P1.Visibility = System.Windows.Visibility.Collapsed;
            P1_01.Visibility = System.Windows.Visibility.Collapsed;
            P2.Visibility = System.Windows.Visibility.Collapsed;
            P2_01.Visibility = System.Windows.Visibility.Collapsed;
            P3.Visibility = System.Windows.Visibility.Collapsed;
            P3_01.Visibility = System.Windows.Visibility.Collapsed;
            P4.Visibility = System.Windows.Visibility.Collapsed;
            P4_01.Visibility = System.Windows.Visibility.Collapsed;
            P5.Visibility = System.Windows.Visibility.Collapsed;
            P5_01.Visibility = System.Windows.Visibility.Collapsed;
            P5_02.Visibility = System.Windows.Visibility.Collapsed;
            P5_03.Visibility = System.Windows.Visibility.Collapsed;
            P5_04.Visibility = System.Windows.Visibility.Collapsed;
            P5_05.Visibility = System.Windows.Visibility.Collapsed;
            P5_05_01.Visibility = System.Windows.Visibility.Collapsed;
            P5_05_02.Visibility = System.Windows.Visibility.Collapsed;
            P5_05_03.Visibility = System.Windows.Visibility.Collapsed;
            P5_05_04.Visibility = System.Windows.Visibility.Collapsed;
            P5_05_05.Visibility = System.Windows.Visibility.Collapsed;
            P5_05_06.Visibility = System.Windows.Visibility.Collapsed;
            P6.Visibility = System.Windows.Visibility.Collapsed;
            P6_01.Visibility = System.Windows.Visibility.Collapsed;
            P6_02.Visibility = System.Windows.Visibility.Collapsed;
            P6_03.Visibility = System.Windows.Visibility.Collapsed;
            P6_04.Visibility = System.Windows.Visibility.Collapsed;
            P6_04_01.Visibility = System.Windows.Visibility.Collapsed;
            P6_04_02.Visibility = System.Windows.Visibility.Collapsed;
            P6_04_03.Visibility = System.Windows.Visibility.Collapsed;
            P7.Visibility = System.Windows.Visibility.Collapsed;
            P7_01.Visibility = System.Windows.Visibility.Collapsed;
            P7_02.Visibility = System.Windows.Visibility.Collapsed;
            P7_03.Visibility = System.Windows.Visibility.Collapsed;
            P7_04.Visibility = System.Windows.Visibility.Collapsed;
            P7_05.Visibility = System.Windows.Visibility.Collapsed;
            
        }

        private void setMenu(ItemCollection itemColl)
        {
        }
        /// <summary>
        /// 判断页是否！
        /// </summary>
        /// <param name="MenuItemHeader"></param>
        /// <returns></returns>
        private TabItem FindTabItem(string MenuItemHeader)
        {
            // Looks for an open tab whose header text equals the given title. If none exists, it
            // creates, adds and selects a new tab with an empty header, which tells MenuItem_Click
            // the tab still needs a title and a page.
            TabItem item = null;
            for (int i = 0; i < TableControl.Items.Count; i++)
            {
                // Every item in TableControl must be a TabItem; any other item would give a null
                // here and fail on the Header check below.
                TabItem Titem = TableControl.Items[i] as TabItem;
                if (Titem.Header.ToString() == MenuItemHeader)
                {
                    item = Titem;
                    break;
                }
            }
            if (item == null)
            {
                item = new TabItem();
                item.Header = "";
                // The Loaded handler hooks the tab's close button once the tab's visual tree
                // exists.
                item.Loaded += new RoutedEventHandler(TabItem_Loaded);
                //不显示导航栏
                Frame frame = new Frame();
                // The page is hosted in a Frame with the navigation bar hidden, so users cannot go
                // back or forward between pages inside a tab.
                frame.NavigationUIVisibility = NavigationUIVisibility.Hidden;
                item.Content = frame;
                TableControl.Items.Add(item);
                // The new tab is selected right away, before the caller sets its header and
                // navigates its frame.
                TableControl.SelectedItem = item;
            }
            return item;
        }

        /// <summary>
        /// 保存坐标备用
        /// </summary>
        private void SeaveRetangle()
        {
            // Saves the current bounds only when neither Width nor Height equals the work area.
            // For example, with Width 1024 and Height 768 on a 1920×1040 work area, it saves
            // (Left, Top, 1024, 768); if the window already fills the work area, rcnormal stays
            // unchanged.
            Rect rc = SystemParameters.WorkArea;
            if (Width != rc.Width && Height != rc.Height)
            {
                rcnormal = new Rect(Left, Top, Width, Height);
            }
        }
        
        /// <summary>
        /// Same as LoadingDataImg, but LoadWaitTimer polls the work, so the overlay closes by
        /// itself when the delegate finishes.
        /// </summary>
        public static void LoadingData(EventHandler<EventArgs> method, String waitMessage)
        {
            LoadingPage.ChengeInfo(waitMessage);
            _asyncResult = method.BeginInvoke(null, null, null, null);
            TimerLoading.Start();
            MainBorer.IsEnabled = false;
            LoadingFrame.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs the delegate and polls it like LoadingData but neither disables the border nor
        /// shows the overlay; on completion LoadWaitTimer still re-enables the border and collapses
        /// the overlay frame.
        /// </summary>
        public static void LoadingData1(EventHandler<EventArgs> method, String waitMessage)
        {
            LoadingPage.ChengeInfo(waitMessage);
            _asyncResult = method.BeginInvoke(null, null, null, null);
            TimerLoading.Start();
        }

        /// <summary>
        /// Runs every 200 ms while TimerLoading is active. When no work is pending or the pending
        /// work has finished, it stops polling, restores the UI and then ends the call.
        /// </summary>
        private void LoadWaitTimer(object sender, EventArgs e)
        {
            if (_asyncResult == null || _asyncResult.IsCompleted)
            {
                // The field is copied and cleared first, so later ticks see no pending work and
                // the same result is never ended twice.
                IAsyncResult result = _asyncResult;
                _asyncResult = null;
                TimerLoading.Stop();
                // The UI is restored before EndInvoke, so the overlay is gone whether the work
                // succeeded or threw.
                MainBorer.IsEnabled = true;
                LoadingFrame.Visibility = Visibility.Collapsed;
                try
                {
                    // The remoting AsyncResult gives back the delegate that was started, and
                    // EndInvoke on it rethrows any exception the background method raised, which
                    // the catch below reports.
                    if (result != null) ((EventHandler<EventArgs>)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
                }
                catch (Exception ex)
                {
                    // A failure in the background method is shown in a modal message box instead
                    // of escaping the timer tick.
                    new MessageWindow("加载失败！" + ex.Message, "提示").ShowDialog();
                }
            }

        }

        /// <summary>
        /// Ends the 500 ms double-click lockout started in TitleBorder_MouseLeftButtonDown.
        /// </summary>
        private void CanUsedWindowTimer(object sender, EventArgs e)
        {
            CanUsed = true;
            CanUsedTimer.Stop();

        }

        private void SetSystemTime(object sender, EventArgs e)
        {
            NowTimeTextBlock.Text = DateTime.Now.ToLocalTime().ToString();
        }

        /// <summary>
        /// Makes the window fill the work area at startup instead of using WindowState.Maximized.
        /// SeaveRetangle runs first so that restoring can go back to the designed size.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            #region SetWindowToFullScreen

            Rect rc = SystemParameters.WorkArea;
            SeaveRetangle();
            Left = 0;
            Top = 0;
            Width = rc.Width;
            Height = rc.Height;
            // MaxWindowTextBlock is set to "2" whenever the window fills the work area and to "1"
            // when it is restored, keeping the max/restore button in step with the size.
            MaxWindowTextBlock.Text = "2";
            // The status text shows the login name, then the MainType app setting and the
            // executing assembly's version.
            txt_userLogin.Text = CommonWayClass.modLoginInfor.LoginName+"   版本号："+System.Configuration.ConfigurationManager.AppSettings["MainType"]
                + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            #endregion
            setMenu(menu_Date.Items);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only while the left button is pressed over the title panel or title
            // border, and only when the window does not fill the work area both ways.
            Rect rc = SystemParameters.WorkArea;
            if (e.ButtonState == MouseButtonState.Pressed && (TitePanel.IsMouseOver || TitleBorder.IsMouseOver) && !(Width == rc.Width && Height == rc.Height))
            {
                DragMove();
            }
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            // The window buttons share this handler and are told apart by their element Name.
            Button btn = sender as Button;

            #region Close Min Max Restore

            if (btn.Name == "CloseWindowBtn")
            {
                // Exits the whole application with code -1, not just this window.
                Application.Current.Shutdown(-1);
            }
            else if (btn.Name == "MaxWindowBtn")
            {
                Rect rc = SystemParameters.WorkArea;
                // Stretches only when neither dimension equals the work area. With Width equal to
                // the work area but a smaller Height, the test is false and the else branch
                // restores to rcnormal.
                if (Width != rc.Width && Height != rc.Height)
                {
                    SeaveRetangle();
                    Left = 0;
                    Top = 0;
                    Width = rc.Width;
                    Height = rc.Height;
                    MaxWindowTextBlock.Text = "2";
                }
                else
                {
                    Left = rcnormal.Left;
                    Top = rcnormal.Top;
                    Width = rcnormal.Width;
                    Height = rcnormal.Height;
                    MaxWindowTextBlock.Text = "1";
                }
            }
            else if (btn.Name == "MinWindowBtn")
            {
                WindowState = WindowState.Minimized;
            }

            #endregion

        }

        /// <summary>
        /// Turns a system maximize back into Normal state stretched over the work area, so every
        /// work-area size check in this file still works and the window does not cover the work
        /// area's edges.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                MaxWindowTextBlock.Text = "2";
                // The state goes back to Normal first, so the explicit Left, Top, Width and Height
                // below take effect.
                WindowState = WindowState.Normal;

                SeaveRetangle();
                Left = 0;
                Top = 0;
                Rect rc = System.Windows.SystemParameters.WorkArea;
                Width = rc.Width;
                Height = rc.Height;
            }
        }



        /// <summary>
        /// The sender is the TabItem itself, so ContainerFromItem returns that same tab. The first
        /// Button found in its template gets a click handler that removes the tab.
        /// </summary>
        private void TabItem_Loaded(object sender, RoutedEventArgs e)
        {
            object item = sender;
            var tabitem = TableControl.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
            if (tabitem != null)
            {
                if (tabitem is TabItem)
                {
                    TabItem tit = tabitem as TabItem;
                    FrameworkElement fe = null;
                    FindChildByType(tit, typeof(Button), ref fe);
                    if (fe is Button)
                    {
                        Button button = fe as Button;
                        button.Click += (m, n) =>
                        {
                            // The tab titled "首页" cannot be closed through its button.
                            if (((TabItem)item).Header.ToString() != "首页")
                            {
                                TableControl.Items.Remove(item);
                                // Once only one tab is left, it is selected by index so the
                                // control still shows a page.
                                if (TableControl.Items.Count == 1)
                                {
                                    TableControl.SelectedIndex = 0;
                                }
                            }
                            
                        };
                    }
                }
            }
        }



        /// <summary>
        /// Walks the visual tree depth first and compares exact runtime types, so a subclass of the
        /// requested type does not match. resElement stays null if nothing matches.
        /// </summary>
        private void FindChildByType(DependencyObject relate, Type type, ref FrameworkElement resElement)
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(relate); i++)
            {
                FrameworkElement element = System.Windows.Media.VisualTreeHelper.GetChild(relate, i) as FrameworkElement;
                if (element.GetType() == type)
                {
                    resElement = element;
                    return;
                }
                FindChildByType(element, type, ref resElement);
            }
        }
        /// <summary> 循环查询控件树，找到可视树中指定类型的子元素 </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
         where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }







        /// <summary>
        /// Closing this window in any way shuts down the application with code -1.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Application.Current.Shutdown(-1);
        }

        /// <summary>
        /// A double-click on the title border toggles between filling the work area and the saved
        /// bounds. A 500 ms lockout drops further double-clicks during the resize.
        /// </summary>
        private void TitleBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect rc = SystemParameters.WorkArea;
            // ClickCount reaches 2 on the second press of a double-click, so single presses do
            // nothing here.
            if (e.ClickCount == 2)//如果是双击
            {
                if (CanUsed)
                {
                    CanUsed = false;//设置不允许被点击
                    // The lockout starts before the resize, so clicks that arrive during the
                    // resize are ignored.
                    CanUsedTimer.Start();//开始计时
                    if (Width != rc.Width && Height != rc.Height)
                    {
                        SeaveRetangle();
                        Left = 0;
                        Top = 0;
                        Width = rc.Width;
                        Height = rc.Height;
                        MaxWindowTextBlock.Text = "2";
                    }
                    else if (Width == rc.Width && Height == rc.Height)
                    {

                        Left = rcnormal.Left;
                        Top = rcnormal.Top;
                        Width = rcnormal.Width;
                        Height = rcnormal.Height;
                        MaxWindowTextBlock.Text = "1";
                    }
                }

            }

        }

        /// <summary>
        /// Chooses the action from the clicked menu item's header text. Most choices reuse or open
        /// a tab by title, a few open separate windows, and an unknown header shows a message.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            TabItem tabItem = null;
            switch (item.Header.ToString())
            {
                case "拍照计划定制":
                    tabItem = FindTabItem("拍照计划定制");
                    // A non-empty header means FindTabItem found an open tab, which is simply
                    // selected. An empty header marks the tab it just created, which gets its
                    // title and page here.
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "拍照计划定制";
                        (tabItem.Content as Frame).Navigate(new PZJHNew1Page());
                    }
                    break;
                case "工业分类查询":
                    // The tab title differs from the menu header, so the lookup and the header
                    // assignment must both use "工业分类" for a second click to find the open tab.
                    tabItem = FindTabItem("工业分类");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "工业分类";
                        (tabItem.Content as Frame).Navigate(new ProductCategoryDictPage());
                    }
                    break;
                case "门店所属拍照中心配置":
                    // The tab title here is shorter than the menu header, so the lookup uses the
                    // title the tab is given below, not the menu text.
                    tabItem = FindTabItem("门店所属拍照中心");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "门店所属拍照中心";
                        (tabItem.Content as Frame).Navigate(new MDSSPZZXPage());
                    }
                    break;
                case "商品图片上传":
                    tabItem = FindTabItem("商品图片上传");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "商品图片上传";
                        (tabItem.Content as Frame).Navigate(new TPSCPage());
                    }
                    break;
                case "拍照商品查询":
                    tabItem = FindTabItem("拍照商品查询");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "拍照商品查询";
                        (tabItem.Content as Frame).Navigate(new New_PZSPCSPage());
                    }
                    break;
                case "图片上传":
                    tabItem = FindTabItem("图片上传");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "图片上传";
                        (tabItem.Content as Frame).Navigate(new New_PZSPTPSCPage());
                    }
                    break;
                case "拍照商品尺码图设置":
                    tabItem = FindTabItem("拍照商品尺码图设置");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "拍照商品尺码图设置";
                        (tabItem.Content as Frame).Navigate(new CMDZBPage());
                    }
                    break;
                case "拍照商品信息录入":
                    tabItem = FindTabItem("拍照商品信息录入");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "拍照商品信息录入";
                        (tabItem.Content as Frame).Navigate(new SPBJXXLRPage());
                    }
                    break;
                case "借货还货确认":
                    tabItem = FindTabItem("借货还货确认");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "借货还货确认";
                        (tabItem.Content as Frame).Navigate(new JDHDQRPage());
                    }
                    break;
                case "拍照计划查询":
                    tabItem = FindTabItem("拍照计划查询");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "拍照计划查询";
                        (tabItem.Content as Frame).Navigate(new PZJHCXPage());
                    }
                    break;
                case "拍照状态查询":
                    tabItem = FindTabItem("拍照状态查询");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "拍照状态查询";
                        (tabItem.Content as Frame).Navigate(new PZZTCXPage());
                    }
                    break;
                case "商品编辑查询":
                    tabItem = FindTabItem("商品编辑查询");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "商品编辑查询";
                        (tabItem.Content as Frame).Navigate(new SPBJLCXPage());
                    }
                    break;
                case "水印设置管理":
                    tabItem = FindTabItem("水印设置管理");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "水印设置管理";
                        (tabItem.Content as Frame).Navigate(new SYGLPage());
                    }
                    break;
                case "图片上传设置":
                    // Opens a modal settings window instead of a tab, so the main window is
                    // blocked until it closes.
                    TPSCSZWindow tpszWindow = new TPSCSZWindow();
                    tpszWindow.ShowDialog();
                    break;
                case "拍照中心配置":
                    tabItem = FindTabItem("拍照中心配置");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "拍照中心配置";
                        (tabItem.Content as Frame).Navigate(new PZZXPZPage());
                    }
                    break;
                case "精包装上传":
                    // The modal window is sized to the work area so it covers the same space as
                    // the stretched main window.
                    Rect rect = SystemParameters.WorkArea;
                    New_SPJBZXXWindow wind = new New_SPJBZXXWindow();
                    wind.Width = rect.Width;
                    wind.Height = rect.Height;
                    wind.ShowDialog();
                    break;
                case "商品精包装信息":
                    SPJBZXXWindow spjbzxxWindow = new SPJBZXXWindow();
                    // Show is modeless, so each click opens another SPJBZXXWindow alongside the
                    // main window.
                    spjbzxxWindow.Show();
                    break;
                case "门店字典查询":
                    tabItem = FindTabItem("门店字典查询");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "门店字典查询";
                        (tabItem.Content as Frame).Navigate(new MDZDCXPage());
                    }
                    break;
                case "专柜字典查询":
                    tabItem = FindTabItem("专柜字典查询");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "专柜字典查询";
                        (tabItem.Content as Frame).Navigate(new ZGZDCXPage());
                    }
                    break;
                case "品牌字典查询":
                    tabItem = FindTabItem("品牌字典查询");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "品牌字典查询";
                        (tabItem.Content as Frame).Navigate(new PPZDCXPage());
                    }
                    break;
                case "销售渠道查询":
                    tabItem = FindTabItem("销售渠道查询");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "销售渠道查询";
                        (tabItem.Content as Frame).Navigate(new XSQDCXPage());
                    }
                    break;
                case "展示分类查询":
                    tabItem = FindTabItem("展示分类查询");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "展示分类查询";
                        (tabItem.Content as Frame).Navigate(new ZSFLCXPage());
                    }
                    break;

                case "人员拍照室管理":
                    tabItem = FindTabItem("人员拍照室管理");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "人员拍照室管理";
                        (tabItem.Content as Frame).Navigate(new UserCounterPage());
                    }
                    break;
                case "拍照室设置":
                    tabItem = FindTabItem("拍照室设置");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        // Creates the same page type as "拍照中心配置" but under a different tab title,
                        // so both can be open as separate tabs.
                        tabItem.Header = "拍照室设置";
                        (tabItem.Content as Frame).Navigate(new PZZXPZPage());
                    }
                    break;
                case "人员角色管理":
                    tabItem = FindTabItem("人员角色管理");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "人员角色管理";
                        (tabItem.Content as Frame).Navigate(new UserRolePage());
                    }
                    break;
                case "角色菜单管理":
                    tabItem = FindTabItem("角色菜单管理");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        // The page is created with the argument "0"; its meaning is decided by
                        // SetRoleRightsPage.
                        tabItem.Header = "角色菜单管理";
                        (tabItem.Content as Frame).Navigate(new SetRoleRightsPage("0"));
                    }
                    break;
                case "商品上架":
                    tabItem = FindTabItem("商品上架");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        tabItem.Header = "商品上架";
                        (tabItem.Content as Frame).Navigate(new NEW_SPPLBJPage());
                    }
                    break;
                case "商品尺码图上传":
                    tabItem = FindTabItem("商品尺码图上传");
                    if (tabItem.Header.ToString() != "")
                        TableControl.SelectedItem = tabItem;
                    else
                    {
                        // Uses CMDZBPage like "拍照商品尺码图设置", but the different title keeps the two
                        // in separate tabs.
                        tabItem.Header = "商品尺码图上传";
                        (tabItem.Content as Frame).Navigate(new CMDZBPage());
                    }
                    break;
                default:
                    // Any header without a case, including one whose text changed in the markup,
                    // only shows this message.
                    new MessageWindow("页不存在！", "提示").ShowDialog();
                    break;
            }
        }

    }

}
