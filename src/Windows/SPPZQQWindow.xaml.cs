/*
 * Drives a window for choosing goods to photograph under one photo plan and one store counter. The
 * constructor records the plan and store. It then loads the goods already added to the plan into
 * dataGrid2 and fills the online-plan combo box. Searching fills dataGrid1 (listModGoods). Checked
 * results are enriched with special info from a configured web service and shown in
 * PhotoPlanProductInfoWindow. That window's confirmation reaches AddPlan through
 * CommonWayClass.GetProduct, which inserts each good and moves it from the search list to
 * listGrsAdd. Deleting removes checked goods remotely first, then locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using photoModel;
using photoBLL;
using System.Windows.Threading;
using System.Data;
using System.Configuration;

namespace photoMan.Windows
{
    /// <summary>
    /// SPPZQQWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SPPZQQWindow : Window
    {
        /// <summary>
        /// Store code and name from the constructor; GetSizeAndNewForm stamps them onto every good
        /// and sends the code with each special-info request.
        /// </summary>
        string stroeCode = string.Empty;
        string stroeName = string.Empty;
        /// <summary>
        /// Client used for the special-info and delete-goods web calls, whose URLs come from
        /// appSettings.
        /// </summary>
        WebServiceBLL wsbll = new WebServiceBLL();
        PhotoPlanBLL PPL = new PhotoPlanBLL();
        GoodsBLL goodsB = new GoodsBLL();
        List<ProductCategory> lstProducCategory = new List<ProductCategory>();
        /// <summary>
        /// Supplies both the online-plan list for the combo box and the goods search.
        /// </summary>
        OnLinePlanBll onLinePlanBll = new OnLinePlanBll();
        /// <summary>
        /// 所添品牌的拍照商品集合
        /// </summary>
        List<ModGoods> listModGoods = new List<ModGoods>();
        /// <summary>
        /// 所有选中的拍照商品集合
        /// </summary>
        List<ModGoods> listGrsAdd = new List<ModGoods>();
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="PlanID">拍照计划ID</param>
        /// <param name="PlanName">拍照计划名称</param>
        /// <param name="StoreCode">专柜编码</param>
        /// <param name="StoreName">专柜名称</param>
        public SPPZQQWindow(string PlanID, string PlanName, string StoreCode, string StoreName)
        {
            InitializeComponent();
            // The plan ID must be stored in CombPhotoPlan.Tag before GetPlanProduct runs, because
            // that method and GetSizeAndNewForm read the ID back from the Tag.
            this.stroeCode = StoreCode;
            this.stroeName = StoreName;
            this.CombPhotoPlan.Tag = PlanID;
            this.CombPhotoPlan.Text = PlanName;
            GetPlanProduct();//加载已加选拍照商品
            SelectOnLinePlan();//获取在线计划下拉框
        }
        /// <summary>
        /// 获取在线计划下拉框
        /// </summary>
        public void SelectOnLinePlan()
        {
            MainWindow.LoadingData((obj, args) =>
            {
                // Fetches the online plans for the logged-in photo center; the combo box is only
                // touched inside the Dispatcher callback below.
                List<OnLinePlanModel> listOnlinePlan = onLinePlanBll.SelectOnLinePlan(CommonWayClass.modLoginInfor.LoginPhotoCenterID);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    // With no plans, a placeholder with ID 0 is inserted so that SelectedIndex 0
                    // always selects an item. Button_Click_Select can then read SelectedValue,
                    // getting "0" in that case.
                    if (listOnlinePlan.Count < 1)
                    {
                        OnLinePlanModel onLineModel = new OnLinePlanModel();
                        onLineModel.ON_LINE_ID = 0;
                        onLineModel.ON_LINE_NAME = "无在线计划";
                        listOnlinePlan.Insert(0, onLineModel);
                    }
                    this.cmbOnLinePlan.ItemsSource = listOnlinePlan;
                    this.cmbOnLinePlan.DisplayMemberPath = "ON_LINE_NAME";
                    this.cmbOnLinePlan.SelectedValuePath = "ON_LINE_ID";
                    this.cmbOnLinePlan.SelectedIndex = 0;
                }));
            }, "正在加载,请稍候...");
        }
       
        /// <summary>
        /// 获取加选拍照商品
        /// </summary>
        private void GetPlanProduct()
        {
            // The plan ID is read before the loading callback starts, so the callback does not
            // touch the control.
            string photoPlanID = CombPhotoPlan.Tag.ToString();
            MainWindow.LoadingData((obj, args) =>
            {
                // Replaces listGrsAdd with the plan's stored goods; the "1" argument is passed
                // through unchanged. Later additions and deletions edit this same list.
                listGrsAdd = goodsB.SelectGoodsByPhotoPlanIDS(photoPlanID, "1");
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    this.dataGrid2.ItemsSource = listGrsAdd;
                }));
            }, "正在查询,请稍候...");
        }
        /// <summary>
        /// 把选中商品像推送到系统
        /// </summary>
        /// <param name="listGoods">所有选中的商品结合</param>
        private void AddPlan(List<ModGoods> listGoods)
        {
            // Handles goods in order. On the first insert that throws, a warning is shown and the
            // rest are skipped; goods already inserted stay in listGrsAdd.
            foreach (ModGoods mod in listGoods)
            {

                try
                {
                    mod.onLineGoods.JoinMen = CommonWayClass.modLoginInfor.LoginName;
                    // The ID returned by the insert is stored on the good. Button_Click_Delete
                    // later quotes this ID when deleting from the local store.
                    mod.id = goodsB.InsertGoods(mod).ToString();
                    listGrsAdd.Add(mod);
                    dataGrid2.ItemsSource = listGrsAdd;
                    // Moving the good out of listModGoods and into listGrsAdd, then refreshing
                    // both grids, keeps each good visible in only one grid.
                    listModGoods.Remove(mod);
                    this.dataGrid1.Items.Refresh();
                    dataGrid2.Items.Refresh();
                }
                catch (Exception)
                {
                    MessageWindow win = new MessageWindow("加入计划失败", "警告");
                    win.Show();
                    return;
                }
            }
        }

        /// <summary>
        /// 获取商品特殊信息并打开商品信息窗口
        /// </summary>
        /// <param name="listProduct">所有拍照商品集合</param>
        private void GetSizeAndNewForm(List<SendproSidAndColorCoModel> listProduct, List<ModGoods> listGrsCopy)
        {
            // Plan ID and service URL are read here, before the loading callback runs.
            string PlanID = CombPhotoPlan.Tag.ToString();
            string postIp = ConfigurationManager.AppSettings["SpecialList"];//获取本地服务商品特技信息接口
            MainWindow.LoadingData((obj, args) =>
            {
                // One web request per good. For each, store and plan are stamped on, a GetSpecial
                // request is built from product sid, colour code and store, serialized to JSON and
                // posted. The response data is kept in listSpcial.
                foreach (ModGoods mod in listGrsCopy)
                {
                    mod.storeCode = this.stroeCode;
                    mod.storeName = this.stroeName;
                    mod.PhotoPlanID = PlanID;
                    GetSpecial goParaSpecial = new GetSpecial();
                    goParaSpecial.colorCode = mod.colorCode;
                    goParaSpecial.product_sid = mod.ProductSid;
                    goParaSpecial.storeCode = stroeCode;
                    string strParaSpecial = DataHelper.Json.JsonSerializerBySingleData<GetSpecial>(goParaSpecial);
                    GetSpecialRecieve GSR = wsbll.GetSpecial(postIp, strParaSpecial);
                    mod.listSpcial = GSR.data;
                    
                }
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    PhotoPlanProductInfoWindow win = new PhotoPlanProductInfoWindow(stroeCode);
                    // Registers AddPlan as the shared GetProduct delegate before the modal dialog
                    // opens, so goods confirmed through that delegate are inserted by this window.
                    CommonWayClass.GetProduct = AddPlan;
                    win.listCheckedGoods = listGrsCopy;
                    win.ShowDialog();
                }));
            }, "正在加载,请稍候...");


        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Rect workingArea = System.Windows.SystemParameters.WorkArea;
            // Drags only while the button is pressed over the title area, and only when the window
            // does not exactly fill the work area. For example, with a 1920×1040 work area, a
            // 1920×1040 window does not move.
            if (e.ButtonState == MouseButtonState.Pressed && (this.TitePanel.IsMouseOver || this.TitleBorder.IsMouseOver) && !((this.Width == workingArea.Width) && (this.Height == workingArea.Height)))
            {
                this.DragMove();
            }
        }
        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Select(object sender, RoutedEventArgs e)
        {
            // SelectedValue is the ON_LINE_ID of the chosen plan, or "0" for the placeholder.
            string OnlinePlan = cmbOnLinePlan.SelectedValue.ToString();
            string brandName = txtBrandName.Text.Trim();
            string colorName = txtProColorName.Text.Trim();
            string Sku = txtProSku.Text.Trim();

            try
            {
                // The main border is disabled and the loading overlay shown here; both are
                // restored in the Dispatcher callback below.
                Window_MainBorder.IsEnabled = false;
                LoadingControl.Visibility = Visibility.Visible;
                MainWindow.LoadingData1((obj, args) =>
                {
                    try
                    {
                        // If the query throws, listModGoods keeps its previous contents. A failure
                        // message is posted, and the grid is still rebound and the UI re-enabled
                        // below.
                        listModGoods = onLinePlanBll.SelectOnLineGoods(OnlinePlan, brandName, colorName, Sku);
                    }
                    catch (Exception)
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => new MessageWindow("查询失败", "警告").Show()));
                    }
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        this.dataGrid1.ItemsSource = listModGoods;//数据源
                        Window_MainBorder.IsEnabled = true;
                        LoadingControl.Visibility = Visibility.Hidden;
                    }));
                }, "正在查询,请稍候...");
            }
            catch (Exception)
            {
                MessageWindow win = new MessageWindow("查询失败", "警告");
                win.Show();
            }
        }

        private void ProductCategory1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void ProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void ProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_checked_Click(object sender, RoutedEventArgs e)
        {
            // Only the search results in listModGoods are checked or unchecked; Button_Click_Add
            // later filters on this flag.
            if (btn_checked.IsChecked == true)
            {
                foreach (var item in listModGoods)
                {
                    item.isChecked = true;
                }
            }
            else
            {
                foreach (var item in listModGoods)
                {
                    item.isChecked = false;
                }
            }
            // Refresh re-reads the items so the grid shows the changed check flags.
            dataGrid1.Items.Refresh();
        }
        /// <summary>
        /// 已选中的商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn2_checked_Click(object sender, RoutedEventArgs e)
        {
            // Same as the first select-all, but for the added goods in listGrsAdd, which
            // Button_Click_Delete filters on.
            if (btn2_checked.IsChecked == true)
            {
                foreach (var item in listGrsAdd)
                {
                    item.isChecked = true;
                }
            }
            else
            {
                foreach (var item in listGrsAdd)
                {
                    item.isChecked = false;
                }
            }
            dataGrid2.Items.Refresh();
        }
        /// <summary>
        /// 添加到已选商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Add(object sender, RoutedEventArgs e)
        {
            // Nothing happens without at least one checked search result. Checked goods are copied
            // into a new list, so AddPlan can remove them from listModGoods while iterating the
            // copy.
            if (listModGoods.Where(t => t.isChecked).Count() > 0)
            {
                List<ModGoods> listGrsCopy = listModGoods.Where(t => t.isChecked).ToList<ModGoods>();
                List<SendproSidAndColorCoModel> listProduct = new List<SendproSidAndColorCoModel>();
                foreach (ModGoods mod in listGrsCopy)
                {
                    // Each checked good becomes a product sid, colour and store triple; the list
                    // is passed on with the goods.
                    listProduct.Add(new SendproSidAndColorCoModel() { product_sid = mod.ProductSid, colorCode = mod.colorCode, storeCode = stroeCode });
                }
                GetSizeAndNewForm(listProduct, listGrsCopy);
            }
            else
            {
                MessageWindow win = new MessageWindow("请选择要加入的拍照商品！", "提示");
                win.Show();
            }
        }
        /// <summary>
        /// 从已选商品删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Delete(object sender, RoutedEventArgs e)
        {
            StringBuilder strId = new StringBuilder();
            // The checked goods are captured before the confirmation dialog, and that snapshot is
            // what gets deleted.
            List<ModGoods> listGoodsAdd = listGrsAdd.Where(t => t.isChecked).ToList<ModGoods>();
            if (listGoodsAdd.Count > 0)
            {
                MessageYesOrNoWindow win2 = new MessageYesOrNoWindow("是否要删除选中的拍照商品", "提示");
                if (win2.ShowDialog()==true)
                {
                    try
                    {
                        List<DeletGoodsService> listDeletGoods = new List<DeletGoodsService>();
                        // The remote delete comes first. The local rows are deleted only if the
                        // service answers success == "true", and the grid list is trimmed only if
                        // the local delete reports more than zero rows.
                        MainWindow.LoadingData((obj, args) =>
                        {
                            StringBuilder strGoodsProId = new StringBuilder();
                            foreach (ModGoods mod in listGoodsAdd)
                            {
                                DeletGoodsService delGS = new DeletGoodsService();
                                delGS.productCode = mod.ProductSid;
                                delGS.color = mod.colorCode;
                                // Each good is sent with status 0 in the JSON list posted to the
                                // DeleteGoods URL.
                                delGS.status = 0;
                                listDeletGoods.Add(delGS);
                                // Builds a comma-separated list of quoted IDs. For IDs 12 and 15
                                // this gives "'12','15',", and the trailing comma is cut off
                                // before use.
                                strId.AppendFormat("'{0}',", mod.id);
                                // Appends each good's online GoodsID followed by a comma; the two
                                // extra arguments are not referenced by the format text.
                                strGoodsProId.AppendFormat(mod.onLineGoods.GoodsID+",",mod.ProductSid,mod.colorCode);
                            }
                            string strParaGoods = DataHelper.Json.JsonSerializerBySingleData<List<DeletGoodsService>>(listDeletGoods);
                            string postIpDeletGoods = ConfigurationManager.AppSettings["DeleteGoods"];
                            ResutlService RE = wsbll.DeleteGoodsInfo(postIpDeletGoods, strParaGoods);
                            if (RE.success == "true")
                            {
                                // Both lists are non-empty here because at least one good was
                                // checked, so dropping the last character always removes a
                                // trailing comma.
                                string strIds = strId.ToString().Substring(0, strId.ToString().Length - 1);
                                string strProId = strGoodsProId.ToString().Substring(0, strGoodsProId.ToString().Length - 1);
                                if (goodsB.DeteteGoodsByListID(strIds, strProId) > 0)
                                {
                                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                    {
                                        // Removes by reference the exact objects captured in
                                        // listGoodsAdd.
                                        listGrsAdd.RemoveAll(t => listGoodsAdd.Contains(t));
                                        this.dataGrid2.Items.Refresh();
                                    }));                                

                                }
                                else
                                {
                                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                    {
                                        MessageWindow win = new MessageWindow("删除失败！", "提示");
                                        win.Show();
                                    }));
                                }
                            }
                            else
                            {
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                {
                                    // Shows the service's errorMsg when the remote delete is
                                    // rejected.
                                    MessageWindow win = new MessageWindow("删除失败！，\r\n原因："+RE.data.errorMsg, "提示");
                                    win.Show();
                                }));
                            }
                        }, "正在删除,请稍候...");
                    }
                    catch (Exception)
                    {
                        MessageWindow win = new MessageWindow("删除失败！", "警告");
                        win.Show();
                    }
                }
            }
            else
            {
                // Shown when no added good is checked.
                MessageWindow win = new MessageWindow("存在选择专柜的拍照商品，请配置专柜", "提示");
                win.Show();
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemark_Click(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace-only remark is rejected before any selection check.
            if (txtRemark.Text.Trim() == string.Empty)
            {
                MessageWindow win1 = new MessageWindow("请填写备注！", "提示");
                win1.Show();
                return;
            }
            if (dataGrid2.SelectedItems.Count > 0)
            {
                // Only the current SelectedItem is updated, even when several rows are selected;
                // the remark is stored by product sid and colour code.
                string ProductSid = ((ModGoods)dataGrid2.SelectedItem).ProductSid;
                string colorCode = ((ModGoods)dataGrid2.SelectedItem).colorCode;
                int re = goodsB.MarkProductRemark(ProductSid, colorCode, txtRemark.Text.Trim());
                if (re > 0)
                {
                    ((ModGoods)dataGrid2.SelectedItem).GoodsRemark = txtRemark.Text.Trim();
                    dataGrid2.Items.Refresh();
                    MessageWindow win = new MessageWindow("添加成功！", "提示");
                    win.Show();
                }
                else
                {
                    MessageWindow win = new MessageWindow("添加失败！", "提示");
                    win.Show();
                }
            }
            else
            {
                MessageWindow win = new MessageWindow("请选择要添加备注的拍照商品！", "提示");
                win.Show();
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void txtProColorName_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
