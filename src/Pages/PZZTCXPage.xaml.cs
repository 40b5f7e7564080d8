/*
 * Shows a store's goods with their photo status and, for the selected goods row, the pictures
 * taken of it. The constructor fills the store combo box and reads the image host address, and
 * selecting a store reloads that store's photo plans. The search button queries goods by store,
 * plan, text filters and a status code. Each selection change in the goods grid loads that
 * product-and-colour's pictures into the second grid. Double-clicking a picture opens it in a
 * viewer and caches the image under its photo code for later double-clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using photoModel;
using photoBLL;

namespace photoMan.Pages
{
    /// <summary>
    /// PZZTCXPage.xaml 的交互逻辑
    /// </summary>
    public partial class PZZTCXPage : Page
    {
        photoBLL.GoodsBLL goodbll = new photoBLL.GoodsBLL();
        photoBLL.PhotoPlanBLL planbll = new photoBLL.PhotoPlanBLL();
        ProductInfoBll.PicturesBLL PB = new ProductInfoBll.PicturesBLL();  
        /// <summary>
        /// Image host address, set by GetFtpInfo; every picture URL is built from it.
        /// </summary>
        string ftpUrl = string.Empty;
        /// <summary>
        /// 图片字典
        /// </summary>
        Dictionary<string, System.Windows.Media.Imaging.BitmapImage> dicImg = new Dictionary<string, System.Windows.Media.Imaging.BitmapImage>();
        #region 初始化
        public PZZTCXPage()
        {
            // The store combo box is filled before the FTP address is read. Setting its
            // SelectedIndex later raises CBOShop_SelectionChanged, which fills the plan combo box.
            InitializeComponent();
            ////加载门店数据
            GetStoreData();
            ////获取ftp地址
            GetFtpInfo();
        }
        /// <summary>
        /// The row header shows the 1-based row position with a leading space, so row index 0 reads
        /// " 1".
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = " " + (e.Row.GetIndex() + 1);
        }
        private void GetFtpInfo()
        {
            PhotoCenterBLL photoCenterBLL = new PhotoCenterBLL();
            DataTable ftpData = photoCenterBLL.GetFtpInfo();
            // Only the first row's FTP_ADDRESS is used; the table needs at least one row or
            // Rows[0] throws.
            ftpUrl = ftpData.Rows[0]["FTP_ADDRESS"].ToString();
        }
        /// <summary>
        /// 加载门店数据
        /// </summary>
        void GetStoreData()
        {
            MainWindow.LoadingData((obj, args) =>
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                {
                    // The store list comes from CommonWayClass.listModOrgStruct. These assignments
                    // are queued through the Dispatcher so the combo box is touched on the UI
                    // thread.
                    CBOShop.ItemsSource = CommonWayClass.listModOrgStruct;
                    CBOShop.DisplayMemberPath = "name";
                    CBOShop.SelectedValuePath = "code";
                    CBOShop.SelectedIndex = 0;
                }));
            }, "正在查询,请稍候...");
        }
        #endregion
        #region 查询
        /// <summary>
        /// 开启后台查询
        /// </summary>
        void searchDate()
        {
            try
            {
                // A store value of "0" counts as no store chosen, so the search stops after the
                // prompt.
                if (CBOShop.SelectedValue.ToString() == "0")
                {
                    MessageWindow messageWin = new MessageWindow("请选择拍照室！", "提示");
                    messageWin.Show();
                    return;
                }
                string StoreID = CBOShop.SelectedValue.ToString();//拍照室ID
                // All filters are read into locals before the callback, so the query itself reads
                // no controls.
                string PhotoPlanID = cmbphototitle.SelectedValue.ToString();//拍照计划名称ID
                string BrandName = brandName_txt.Text.Trim();
                string ProSku = modelcode_txt.Text.Trim();
                string ColorID = colorCode_txt.Text.Trim();
                string ErpProductCode = product_txt.Text.Trim();
                string editState = CboEditState.Text.Trim();
                // Maps the status text to the code the query receives. The four known texts give
                // "1" to "4"; any other text, including an empty one, gives "-1".
                switch (editState)
                {
                    case "未拍照":
                        editState = "1";
                        break;
                    case "拍照进行中":
                        editState = "2";
                        break;
                    case "已拍照已上传":
                        editState = "3";
                        break;
                    case "已编辑":
                        editState = "4";
                        break;
                    default:
                        editState = "-1";
                        break;
                }
                MainWindow.LoadingData((obj, args) =>
                {
                    List<ModGoods> listModGoods = goodbll.GetProductPhotoedInfo(StoreID, PhotoPlanID, BrandName, ProSku, ColorID, ErpProductCode,editState);
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                    {
                        dataGrid1.ItemsSource = listModGoods;
                        // Setting SelectedIndex to 0 raises SelectionChanged, which loads the
                        // pictures. When the list is empty or row 0 is already selected, no event
                        // fires, so the handler is called directly. For example, zero results
                        // reach the else branch, where searchPicDate finds no selection and clears
                        // dataGrid2.
                        if (listModGoods.Count > 0 && this.dataGrid1.SelectedIndex != 0)
                        {
                            this.dataGrid1.SelectedIndex = 0;
                        }
                        else
                        {
                            dataGrid1_SelectionChanged(null, null);
                        }
                    }));
                }, "正在查询,请稍候...");

            }
            catch (Exception)
            {
                MessageWindow messageWin = new MessageWindow("查询失败！", "提示");
                messageWin.Show();
            }
        }
        /// <summary>
        /// 查询商品对应的图片
        /// </summary>
        void searchPicDate()
        {
            // With no selected goods row, the picture grid is emptied. Otherwise the selected
            // row's product ID and colour code key the picture query.
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                List<Pictures> LSTPicture = new List<Pictures>();
                // Both keys are read from the selected row before the callback runs.
                string productId = ((ModGoods)this.dataGrid1.SelectedItem).ProductSid.ToString();
                string colorCode = ((ModGoods)this.dataGrid1.SelectedItem).colorCode.ToString();
               
                MainWindow.LoadingData((obj, args) =>
                {
                    LSTPicture = PB.GetLstPicByProID(productId, colorCode);
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                    {
                        dataGrid2.ItemsSource = LSTPicture;
                    }));
                }, "正在查询,请稍候...");

            }
            else
            {
                dataGrid2.ItemsSource = null;
            }
        }
        #endregion
        #region 事件
        //搜索
        private void Button_Click_Select(object sender, RoutedEventArgs e)
        {
            searchDate();
        }
        /// <summary>
        /// 门店切换
        /// </summary>
        private void CBOShop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<PhotoPlan> LST = new List<PhotoPlan>();
            // Plans are reloaded for the newly chosen store and the first plan is preselected, so
            // searchDate reads that plan unless the user picks another.
            LST = planbll.GetPhotoPlanListByShopID(CBOShop.SelectedValue.ToString());
            cmbphototitle.ItemsSource = LST;
            cmbphototitle.SelectedValuePath = "PhotoPlanID";
            cmbphototitle.DisplayMemberPath = "PhotoPlanTheme";
            cmbphototitle.SelectedIndex = 0;
        }
        /// <summary>
        ///查询商品对应的拍照图
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            searchPicDate();
        }
        /// <summary>
        /// 查看大图绑定
        /// </summary>
        private void dataGrid2_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            // Acts only when a picture row is selected.
            if (dataGrid2.SelectedItems.Count > 0)
            {
                string phChoodeCode = ((Pictures)dataGrid2.SelectedItem).PhotoCoding;
                string localAddress = ((Pictures)dataGrid2.SelectedItem).LogicalAddress;
                List<System.Windows.Media.Imaging.BitmapImage> LST = new List<System.Windows.Media.Imaging.BitmapImage>();
                System.Windows.Media.Imaging.BitmapImage defaulImage = new System.Windows.Media.Imaging.BitmapImage();
                //如果图片字典里有选中的编码图片那么直接取
                if (dicImg.Keys.Contains(phChoodeCode))
                {
                    defaulImage = dicImg[phChoodeCode];
                }
                else//否则取新的图到字典里
                {
                    string imageUrl = "http://" + ftpUrl + "/";
                    defaulImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageUrl + localAddress));
                    dicImg.Add(phChoodeCode, defaulImage);
                }

                LST.Add(defaulImage);
                // The viewer gets a one-item list and that same image as the starting image;
                // ShowDialog blocks until the viewer closes.
                PictureViewWindow picture = new PictureViewWindow(LST, defaulImage);
                picture.ShowDialog();
            }
        }
        #endregion
    }
}
