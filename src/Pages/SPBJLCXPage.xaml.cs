/*
 * Lists goods edit records for a user name within a start and end time, and opens all pictures of
 * a double-clicked record in a viewer. The constructor sets the start picker to midnight today and
 * reads the image host address once. searchDate formats both pickers and passes them, with the
 * trimmed user name, to the goods query, then fills the grid through the Dispatcher. Pictures for
 * each product and colour are cached in dicbtmap, so repeated double-clicks reuse the loaded
 * images.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;
using photoBLL;
using photoModel;
using System.Data;

namespace photoMan.Pages
{
    /// <summary>
    /// SPBJLCXPage.xaml 的交互逻辑
    /// </summary>
    public partial class SPBJLCXPage : Page
    {
        photoBLL.GoodsBLL bll = new photoBLL.GoodsBLL();
        /// <summary>
        /// 图片ftp地址
        /// </summary>
        string ftpUrl = string.Empty;
        PhotoCenterBLL photoCenterBLL = new PhotoCenterBLL();
        /// <summary>
        /// 图片字典
        /// </summary>
        Dictionary<ProIDAndColorCode, List<System.Windows.Media.Imaging.BitmapImage>> dicbtmap = new Dictionary<ProIDAndColorCode, List<System.Windows.Media.Imaging.BitmapImage>>();
        #region 初始化
        public SPBJLCXPage()
        {
            // Controls must exist before StartDate is set. The start time then becomes today at
            // 00:00:00: the current time is formatted with a zero time part and parsed back.
            InitializeComponent();
            //初值
            StartDate.Value = Convert.ToDateTime(DateTime.Now.ToString("yyyy/MM/dd 00:00:00"));
            ////获取ftp地址
            GetFtpInfo();
        }
        /// <summary>
        /// Same 1-based row header as the other pages: row index 0 shows " 1".
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = " " + (e.Row.GetIndex() + 1);
        }
        private void GetFtpInfo()
        {
            DataTable ftpData = photoCenterBLL.GetFtpInfo();
            // Only the first row's FTP_ADDRESS is used; the table needs at least one row.
            ftpUrl = ftpData.Rows[0]["FTP_ADDRESS"].ToString();
        }

        #endregion
        #region 搜索
        private void Button_Click_Select(object sender, RoutedEventArgs e)
        {
            searchDate();
        }
        /// <summary>
        /// 开启后台查询
        /// </summary>
        void searchDate()
        {
            try
            {
                // Value.Value throws when a picker is empty, and the catch below turns that into
                // the prompt to check both times. Both times are sent as text in yyyy/MM/dd
                // HH:mm:ss form.
                string startTime = StartDate.Value.Value.ToString("yyyy/MM/dd HH:mm:ss");
                string endTime = FinalDate.Value.Value.ToString("yyyy/MM/dd HH:mm:ss");
                string userName = userName_txt.Text.Trim();
                List<GoodsAtrributeServiceModle> listGoodsEidte = new List<GoodsAtrributeServiceModle>();
                MainWindow.LoadingData((obj, args) =>
                {
                    listGoodsEidte = bll.SelectEdite(userName, startTime, endTime);
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                    {
                        // The result list replaces the grid's source on the UI thread.
                        dataGrid1.ItemsSource = listGoodsEidte;
                    }));
                }, "正在查询,请稍候...");

            }
            catch (Exception)
            {
                PromptMessageWindow pw = new PromptMessageWindow("查询失败,请检查开始时间和结束时间！", "提示");
                pw.Show();
            }
        }
        #endregion
        #region 事件
        /// <summary>
        /// 查看大图
        /// </summary>
        private void dataGrid1_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count > 0)
            {
                //获取该商品所对应的图片信息.
                ProductInfoBll.PicturesBLL PB = new ProductInfoBll.PicturesBLL();
                GoodsAtrributeServiceModle goods = ((GoodsAtrributeServiceModle)dataGrid1.SelectedItem);
                // Picture rows for the record's product and colour; when the table is null or has
                // zero rows, nothing opens.
                DataTable pictureInfo = PB.GetLocalAddress(goods.product_sid, goods.colorCode);
                if (pictureInfo != null && pictureInfo.Rows.Count > 0)
                {
                    //添加图片进集合，传参
                    List<System.Windows.Media.Imaging.BitmapImage> LST = new List<System.Windows.Media.Imaging.BitmapImage>();

                    System.Windows.Media.Imaging.BitmapImage defaulImage = new System.Windows.Media.Imaging.BitmapImage();
                    // The product-and-colour pair is the cache key. Whether a new key matches a
                    // stored one depends on how ProIDAndColorCode compares.
                    ProIDAndColorCode pid = new ProIDAndColorCode();
                    pid.productCode = goods.product_sid;
                    pid.colorCode = goods.colorCode;
                    //如果图片字典里有选中的编码图片那么直接取
                    if (dicbtmap.Keys.Contains(pid))
                    {
                        // A cached list is reused as is, with its first image as the starting one;
                        // the rows just read are not used.
                        LST = dicbtmap[pid];
                        defaulImage = LST[0];
                    }
                    else//否则取新的图到字典里
                    {
                        string imageUrl = "http://" + ftpUrl + "/";
                        for (int i = 0; i < pictureInfo.Rows.Count; i++)
                        {
                            System.Windows.Media.Imaging.BitmapImage btm = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageUrl + pictureInfo.Rows[i]["LOGICALADDRESS"]));
                            if (i == 0)
                            {
                                defaulImage = btm;
                            }
                            LST.Add(btm);
                        }
                        dicbtmap.Add(pid, LST);

                    }
                    PictureViewWindow picture = new PictureViewWindow(LST, defaulImage);
                    picture.ShowDialog();
                }
            }
        }
        #endregion
    }
}
