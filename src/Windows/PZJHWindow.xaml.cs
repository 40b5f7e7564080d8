/*
 * A dialog that creates a new photo plan or edits an existing one. The parameterless and
 * store-code constructors fill the store combo through GetStoreData and preselect the matching
 * store. The PhotoPlan constructor fills every field from that plan, locks the title and limits
 * the combo to the plan's own store. Button_Click_Confirm runs CheckData, builds a PhotoPlan from
 * the controls and the login info, and checks the date order. The title's IsReadOnly flag then
 * decides whether PhotoPlanBLL updates or creates the plan, and IsSrue is set true on success
 * before the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using photoMan.Common;
using photoModel;
using photoBLL;
using DataHelper;

namespace photoMan.Windows
{
    /// <summary>
    /// PZJHWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PZJHWindow : Window
    {
        /// <summary>
        /// Becomes true only after an update or create returns 1, so the caller can read it once
        /// the window has closed.
        /// </summary>
        public bool IsSrue = false;
        /// <summary>
        /// Set only by the edit constructor and sent as PhotoPlanID when updating.
        /// </summary>
        string planID = "";
        /// <summary>
        /// Empty unless passed in; GetStoreData selects the combo item whose code equals it.
        /// </summary>
        string storCode = "";
        PhotoPlanBLL PPB = new PhotoPlanBLL();
        public PZJHWindow()
        {
            InitializeComponent();
            GetStoreData();
        }
        /// <summary>
        /// 修改方法
        /// </summary>
        /// <param name="PL">计划对象</param>
        public PZJHWindow(PhotoPlan PL)
        {
            InitializeComponent();
            txtPlanContent.Text = PL.ReMarks;
            // Convert.ToDateTime throws on a string it cannot parse, so a bad stored date stops
            // the window from being built.
            PhotoTime.Value = Convert.ToDateTime(PL.PhotoDate);
            SendTime.Value = Convert.ToDateTime(PL.DeliveryDate);
            ReturnTime.Value = Convert.ToDateTime(PL.ReturnDate);
            txtTitle.Text = PL.PhotoPlanTheme;
            // The read-only title is the flag Button_Click_Confirm uses to choose update over
            // create.
            txtTitle.IsReadOnly = true;
            planID = PL.PhotoPlanID;
            // The combo holds only the plan's own store, so the store cannot be changed while
            // editing.
            List<Shop> SPS = new List<Shop>();
            SPS.Add(PL.ModStore);
            comb_storeList.ItemsSource = SPS;
            comb_storeList.DisplayMemberPath = "ShopName";
            comb_storeList.SelectedValuePath = "ShopID";
            comb_storeList.SelectedIndex = 0;
        }

        public PZJHWindow(string storCode)
        {
            InitializeComponent();
            this.storCode = storCode;
            GetStoreData();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                // Dragging starts only from the title area, and only while the window is not sized
                // to the full work area.
                if ((TitePanel.IsMouseOver || TitleBorder.IsMouseOver) && (this.Width != SystemParameters.WorkArea.Width || this.Height != SystemParameters.WorkArea.Height))
                    this.DragMove();
            }

        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click_Confirm(object sender, RoutedEventArgs e)
        {
            // CheckData shows its own message before returning false.
            if (CheckData() == false) return;
            PhotoPlan PPmod = new PhotoPlan();
            //组装数据
            PPmod.ModStore = new Shop() { ShopID = comb_storeList.SelectedValue.ToString(), ShopName = comb_storeList.Text };
            PPmod.MDPhotoCenter = new PhotoCenter() { PhotoCenterID = CommonWayClass.modLoginInfor.LoginPhotoCenterID, PhotoCenterName = CommonWayClass.modLoginInfor.LoginPhotoCenterName };
            PPmod.IsEffective = "1";
            PPmod.PhotoPlanTheme = txtTitle.Text.Trim();
            PPmod.ReMarks = txtPlanContent.Text.Trim();
            // Value.Value throws InvalidOperationException if a picker holds no date.
            PPmod.PhotoDate = PhotoTime.Value.Value.ToString("yyyy/MM/dd HH:mm:ss");
            PPmod.DeliveryDate = SendTime.Value.Value.ToString("yyyy/MM/dd HH:mm:ss");
            PPmod.ReturnDate = ReturnTime.Value.Value.ToString("yyyy/MM/dd HH:mm:ss");
            
            //拍照日期，送货日期，还货日期，合法性判断
            try
            {
                // The dates are formatted and parsed back before comparing. Delivery may not be
                // later than the photo date, and the return may not be earlier than it. Photo on
                // the 10th with delivery on the 11th is rejected; equal dates pass both checks.
                DateTime phDate = Convert.ToDateTime(PPmod.PhotoDate);
                DateTime sdDate = Convert.ToDateTime(PPmod.DeliveryDate);
                DateTime rnDate = Convert.ToDateTime(PPmod.ReturnDate);
                if (sdDate > phDate)
                {
                    MessageWindow MW = new MessageWindow("送货日期应小于拍照日期！", "提示");
                    MW.ShowDialog();
                    return;
                }
                else if (rnDate < phDate)
                {
                    MessageWindow MW = new MessageWindow("还货日期应大于拍照日期！", "提示");
                    MW.ShowDialog();
                    return;
                }
            }
            catch (Exception)
            {
            }

            // IsReadOnly is set only by the edit constructor, so it marks edit mode.
            if (txtTitle.IsReadOnly == true)
            {
                //调用修改方法
                PPmod.UpDateTime = DateTime.Now.ToShortDateString();
                PPmod.UpdateUser = CommonWayClass.modLoginInfor.LoginName;
                PPmod.PhotoPlanID = planID;
                try
                {
                    // Only a return of 1 counts as success; any other value keeps the window open.
                    // Exceptions are logged and shown as a warning.
                    if (PPB.UpdatePhotoPlan(PPmod) == 1)
                    {
                        IsSrue = true;
                        MessageWindow MW = new MessageWindow("修改成功！", "提示");
                        // Show rather than ShowDialog lets the message stay up while this window
                        // closes.
                        MW.Show();
                        this.Close();
                    }
                    else
                    {
                        MessageWindow MW = new MessageWindow("修改失败！", "提示");
                        MW.Show();
                    }
                }
                catch (Exception ex)
                {
                    MessageWindow MW = new MessageWindow("修改失败！", "警告");
                    MW.Show();
                    LogHelper.WriteLog(this.GetType(), ex.Message);
                }
            }
            else
            {
                //调用增加方法
                PPmod.CreateUser = CommonWayClass.modLoginInfor.LoginName;
                PPmod.CreateTime = DateTime.Now.Date.ToShortDateString();
                // As with update, only 1 means success; otherwise the window stays open for
                // another try.
                if (PPB.CreatPhotoPlan(PPmod) == 1)
                {
                    IsSrue = true;
                    MessageWindow MW = new MessageWindow("创建成功！", "提示");
                    MW.Show();
                    this.Close();
                }
                else
                {
                    MessageWindow MW = new MessageWindow("创建失败！", "提示");
                    MW.Show();
                }
            }


        }

        private void GetStoreData()
        {
            // The combo updates are posted to this window's dispatcher from inside the LoadingData
            // callback, with the loading text passed alongside.
            MainWindow.LoadingData((obj, args) =>
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    comb_storeList.ItemsSource = CommonWayClass.listModOrgStruct;
                    comb_storeList.DisplayMemberPath = "name";
                    comb_storeList.SelectedValuePath = "code";
                    // Index 0 is the default. The loop then moves the selection to the last item
                    // whose code equals storCode.
                    comb_storeList.SelectedIndex = 0;
                    for (int i = 0; i < comb_storeList.Items.Count; i++)
                    {
                        ModOrgStruct sp = comb_storeList.Items[i] as ModOrgStruct;
                        if (sp.code == storCode)
                        {
                            comb_storeList.SelectedIndex = i;
                        }
                    }
                }
                ));
            }, "正在查询,请稍候...");
        }
        private bool CheckData()
        {
            bool flage = true;
            // IsNullOrEmpty lets a title of only spaces pass here, though it is saved trimmed.
            if (string.IsNullOrEmpty(txtTitle.Text))
            {
                MessageWindow MW = new MessageWindow("计划名称不能为空！", "提示");
                MW.Show();
                return false;
            }
            else if (comb_storeList.Text == "请选择拍照室")
            {
                MessageWindow MW = new MessageWindow("请指定拍照室！", "提示");
                MW.Show();
                return false;
            }
            return flage;
        }

        private void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
