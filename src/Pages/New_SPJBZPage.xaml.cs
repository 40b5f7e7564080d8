/*
 * Backs a WPF page for editing the fine-packaging HTML content and descriptions of a product and
 * color. The constructor loads the color list and the FTP credentials, and fills the
 * selling-status filter. A brand must be picked in the brand dialog before searchDate will query
 * products into dataGrid1. Selecting a row checks its photo status to enable or disable the upload
 * and save buttons, and loads any saved content into Editor and the description boxes. Uploads run
 * on a separate STA thread that sends JPG files over FTP, inserts their URLs into the editor and
 * records each through PicturesBLL. Saving posts the editor HTML and descriptions, then reports a
 * status change for the row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using photoModel;
using photoBLL;
using System.Configuration;
using DataHelper;
using photoMan.Windows;
using ProductInfoBll;
using NPOI.SS.Formula.Functions;
using System.Threading;
using photoMan.Controls;
using System.Windows.Threading;


namespace photoMan.Pages
{
    /// <summary>
    /// 商品精包装展示
    /// </summary>
    public partial class New_SPJBZPage : Page
    {
        /// <summary>
        /// Set only by btn_SearchBand_Click; searchDate refuses to query while it is null and sends
        /// its code as the brand filter.
        /// </summary>
        private ModBrand_Relust returnBand;
         
        //菊花加载
        Loading Loading = new Loading();

        //FTP信息
        private string FtpPath = string.Empty;
        /// <summary>
        /// Filled once by GetFtpInfo in the constructor; LodingDate combines FtpPath with the
        /// upload route and passes these credentials on every file.
        /// </summary>
        private string FtpUserName = string.Empty;
        private string FtpUserPwd = string.Empty;

        //图片前缀
        private string url = System.Configuration.ConfigurationManager.AppSettings["VasibleImg"];

        //品牌集合
        List<SkuProduct> listArticle = new List<SkuProduct>();

        //服务类
        WebServiceBLL wsbll = new WebServiceBLL();
        /// <summary>
        /// Holds the last search result; its data list becomes dataGrid1's items source.
        /// </summary>
        ListGoodsRecevieServiceModel listGrs = new ListGoodsRecevieServiceModel();

        //图片文件夹
        private string ImgFolder = string.Empty;

        #region 初始化
        /// <summary>
        /// GetFtpInfo runs synchronously here, so the FTP fields are set before any upload can
        /// start; GeColor passes its request to MainWindow.LoadingData.
        /// </summary>
        public New_SPJBZPage()
        {
            InitializeComponent();  
            GeColor();
            GetFtpInfo();   
            //菊花控件
            LodingBorder.Children.Add(Loading);

            Editor.DocumentReady += new RoutedEventHandler(Editor_DocumentReady);

            // The Loading control is added to LodingBorder first, so showing the border later also
            // shows the spinner and its message.
            LodingBorder.Visibility = Visibility.Hidden;
            // Status values are strings; "-1" is the catch-all first entry, which searchDate
            // treats as no status filter, and index 0 is selected so the page starts unfiltered.
            List<ModelsellingStatus> list = new List<ModelsellingStatus>();
            list.Add(new ModelsellingStatus { Status = "-1", Name="全部"});
            list.Add(new ModelsellingStatus { Status = "0", Name = "未上架" });
            list.Add(new ModelsellingStatus { Status = "1", Name = "已上架" });
            list.Add(new ModelsellingStatus { Status = "2", Name = "已下架" });
            cmb_SellingStatus.ItemsSource = list;
            cmb_SellingStatus.SelectedIndex = 0;
        }

        /// <summary>
        /// Requests up to 1000 colors (the limit in the JSON) from the GetBrandURL setting,
        /// prepends a catch-all entry with sid "0", and binds the list through the Dispatcher;
        /// searchDate later sends the displayed text, not the sid.
        /// </summary>
        private void GeColor()
        {
            string postIp = ConfigurationManager.AppSettings["GetBrandURL"];
            List<ModelServiceColor> lstColor = new List<ModelServiceColor>();
            EventHandler<EventArgs> handler = (obj, args) =>
            {
                lstColor = wsbll.selectColorDict(postIp, "{\"start\":0,\"limit\":1000}");
                lstColor.Insert(0, new ModelServiceColor { sid = "0", colorName = "全部" });
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    cmb_color.SelectedValuePath = "sid";
                    cmb_color.DisplayMemberPath = "colorName";
                    cmb_color.ItemsSource = lstColor;
                    if (lstColor.Count > 0)
                    {
                        cmb_color.SelectedIndex = 0;
                    }
                }));
            };
            MainWindow.LoadingData(handler, "正在加载,请稍候...");
        }

        /// <summary>
        /// Replaces the editor content with fixed placeholder HTML whenever the editor document
        /// becomes ready; selecting a row later overwrites it when the server returns saved
        /// content.
        /// </summary>
        void Editor_DocumentReady(object sender, RoutedEventArgs e)
        {
            Editor.ContentHtml = "<p><b>Smith Html Editor</b></p><p><a href=\"http://smithhtmleditor.codeplex.com\">http://smithhtmleditor.codeplex.com/</a></p>";
        }

        /// <summary>
        /// 获取FTP信息
        /// </summary>
        private void GetFtpInfo()
        {
            // Reads only the first row of the FTP table, so it expects at least one row; FtpPath
            // is address + ":" + port + "/", e.g. address A and port 21 give "A:21/".
            PhotoCenterBLL bll = new PhotoCenterBLL();
            DataTable tab = bll.GetFtpInfo();
            FtpPath = tab.Rows[0]["FTP_ADDRESS"].ToString() + ":" + tab.Rows[0]["FTP_PORT"].ToString() + "/";
            FtpUserName = tab.Rows[0]["FTP_NAME"].ToString();
            FtpUserPwd = tab.Rows[0]["FTP_PWD"].ToString();
        }
        #endregion

        #region 窗体操作
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region 按钮事件
        //查询
        private void Button_Click_Select(object sender, RoutedEventArgs e)
        {
            searchDate();
        }

        /// <summary>
        /// 图片上传
        /// </summary>
        private void Button_Click_Upload(object sender, RoutedEventArgs e)
        {
            // IsOnImg must report true before an upload starts; otherwise a prompt is shown and
            // nothing else changes.
            if (!Editor.IsOnImg())
            {
                PromptMessageWindow fm = new PromptMessageWindow("请将光标放在图片左右两侧", "提示");
                fm.Show();
                return;
            }
            // Disabled so a second upload thread cannot start while the file dialog is open;
            // LodingDate re-enables it whether or not files are chosen.
            btnImg.IsEnabled = false;
            // Set on the UI thread before the thread starts, so LodingDate reads a ready value;
            // e.g. product_sid "P1" and colorCode "C2" give "P1_C2" as the FTP folder.
            ImgFolder = ((photoModel.GoodsRecevieServiceModel)dataGrid1.SelectedItem).product_sid + "_" + ((photoModel.GoodsRecevieServiceModel)dataGrid1.SelectedItem).colorCode;
            Thread th = new Thread(new ThreadStart(LodingDate));
            th.IsBackground = true;
            // The Win32 OpenFileDialog needs an STA thread, and IsBackground keeps this thread
            // from holding the process open.
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
        }
        #endregion

        #region 方法
        /// <summary>
        /// Checks brand, then color, and stops at the first one missing; in the filter, the "全部"
        /// color and brand code "0" become empty strings, and a selling status of "-1" leaves
        /// sellingStatus unset.
        /// </summary>
        private void searchDate()
        {
            PromptMessageWindow fm;
            if (this.returnBand == null)
            {
                fm = new PromptMessageWindow("请选择品牌", "提示");
                fm.Show();
                return;
            }

            if (this.cmb_color.SelectedValue == null)
            {
                fm = new PromptMessageWindow("请选择色系", "提示");
                fm.Show();
                return;
            }
            ProductInfo Pro = new ProductInfo();
            Pro.brandCode = returnBand.code;
            Pro.colorName = cmb_color.Text.Trim();
            Pro.modelCode = txt_Model.Text.Trim();
            if (Pro.colorName == "全部")
            {
                Pro.colorName = "";
            }
            if (Pro.brandCode == "0")
            {
                Pro.brandCode = "";
            }
            if (this.cmb_SellingStatus.SelectedValue != null)
            {
                if (this.cmb_SellingStatus.SelectedValue.ToString() != "-1")
                {
                    Pro.sellingStatus = this.cmb_SellingStatus.SelectedValue.ToString();
                }
            }
             // The query and binding go through LoadingData with a waiting message; the first row
             // is selected only when the result has data, so an empty search leaves no selection.
             string postIp = ConfigurationManager.AppSettings["GetProduct"];
            EventHandler<EventArgs> handler = (obj, args) =>
            {
                string data = Json.JsonSerializerBySingleData(Pro);
                listGrs = wsbll.GetModProductInfoTwo(postIp, data);
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    dataGrid1.ItemsSource = listGrs.data;
                    if ((listGrs.data != null) && (listGrs.data.Count > 0))
                    {
                        dataGrid1.SelectedIndex = 0;
                    }
                })); 
            };
            MainWindow.LoadingData(handler, "正在查询,请稍候...");
        }

        /// <summary>
        /// Runs on the upload thread, so every read or change of controls goes through the
        /// Dispatcher.
        /// </summary>
        private void LodingDate()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog1 = new Microsoft.Win32.OpenFileDialog();
            openFileDialog1.Multiselect = true;
            openFileDialog1.Filter = "JPG文件|*.JPG|jpg文件|*.jpg";
            if (openFileDialog1.ShowDialog() == true)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(()=> {
                    btnImg.IsEnabled = true;
                }));
                photoModel.GoodsRecevieServiceModel grsm = null;
                // Invoke is synchronous, so grsm holds the selected row before the loop uses it;
                // the page is also disabled and the spinner shown here.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(()=> {
                    grsm = (photoModel.GoodsRecevieServiceModel)dataGrid1.SelectedItem;
                    this.LodingBorder.Visibility = Visibility.Visible;
                    Loading.ChengeInfo("正在上传...");
                    this.IsEnabled = false;
                }));
                // i counts every chosen file, including oversized and failed ones, while uploaded
                // counts only successes; their difference is reported at the end.
                int i = 0;
                int uploaded = 0;
                foreach (string file in openFileDialog1.FileNames)
                {
                    i += 1;
                    FileInfo fileSize = new FileInfo(file);
                    // Integer division floors to whole KB, so files up to 1,049,599 bytes (1024
                    // KB) pass, and 1,049,600 bytes (1025 KB) is rejected without stopping the
                    // loop.
                    long sizeKb = fileSize.Length / 1024;
                    if (sizeKb > 1024)
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            ErrorMessageWindow fm = new ErrorMessageWindow("上传失败！图片" + fileSize.Name + "的大小不得超过1M", "提示");
                            fm.Show();
                        }));
                    }
                    else
                    {
                        // Starts as the file's 1-based position and is passed by ref; the value
                        // after UpLoadFileFtp returns names the image in the editor URL and in the
                        // Pictures record.
                        string newFileName = i.ToString();
                        // Route has the form yyyyMMdd/ImgFolder/finepacking/ under FtpPath, e.g.
                        // .../P1_C2/finepacking/.
                        string Route = DateTime.Now.ToString("yyyyMMdd") + "/" + ImgFolder + "/finepacking/";
                        if (!FtpUtils.UpLoadFileFtp(FtpPath + Route, FtpUserName, FtpUserPwd, "", file, ref newFileName))
                        {
                            // A failed upload skips both the editor insert and the database
                            // record, and leaves uploaded unchanged.
                            continue;
                        }
                        uploaded++;
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            // The inserted image URL is the VasibleImg prefix + Route +
                            // newFileName.
                            Editor.InsertHtmlImage(url + Route + newFileName);
                        }));
                        //图片表
                        Pictures Pic = new Pictures();
                        Pic.ProductID = grsm.product_sid;
                        Pic.PhotoCoding = Guid.NewGuid().ToString().ToLower();
                        Pic.PhotoName = newFileName;
                        // Both stored paths carry the "catalog/" prefix, which the editor URL does
                        // not have.
                        Pic.PictureLocation = "catalog/" + Route;
                        Pic.LogicalAddress = "catalog/" + Route + newFileName;
                        Pic.UploadDate = DateTime.Now.ToString("yyyy-MM-dd");
                        Pic.UploadTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        Pic.UploadUser = CommonWayClass.modLoginInfor.LoginName;
                        Pic.PcmSid = "";
                        Pic.colorCode = grsm.colorCode;
                        Pic.source = "photo";
                        PicturesBLL PicBLL = new PicturesBLL();
                        PicBLL.InsertPicturesJbz(Pic);
                    }
                }
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    // Success only when every chosen file uploaded; e.g. 3 files with one over the
                    // size limit and one FTP failure gives uploaded 1 and a message counting 2
                    // failures; the page is re-enabled in either case.
                    MessageWindow message = uploaded == i ? new MessageWindow("上传成功!", "提示") : new ErrorMessageWindow((i - uploaded) + "张图片上传失败！", "提示");
                    message.Show();
                    this.IsEnabled = true;
                    this.LodingBorder.Visibility = Visibility.Hidden;
                }));
            }
            else
            {
                // On cancel, only the upload button is re-enabled; the page was never disabled on
                // this path.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    btnImg.IsEnabled = true;
                }));
            }
        }
        #endregion
        #region 保存事件
        /// <summary>
        /// Needs a selected row and non-empty editor HTML; it sends the row's product_sid and
        /// colorCode with the editor content and the trimmed long and short descriptions.
        /// </summary>
        private void Button_Click_Save(object sender, RoutedEventArgs e)
        {
            PromptMessageWindow fm;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                if (string.IsNullOrEmpty(Editor.ContentHtml))
                {
                    fm = new PromptMessageWindow("请填写编辑内容!", "提示");
                    fm.Show();
                    return;
                }
                Window_MainBorder.IsEnabled = false;
                LodingBorder.Visibility = Visibility.Visible;
                PackingDataNew packNew = new PackingDataNew();
                packNew.contents = Editor.ContentHtml;
                packNew.productSid = ((photoModel.GoodsRecevieServiceModel)dataGrid1.SelectedItem).product_sid;
                packNew.color = ((photoModel.GoodsRecevieServiceModel)dataGrid1.SelectedItem).colorCode;
                packNew.longDesc = txtLongDesc.Text.Trim();
                packNew.shortDesc = txtShortDesc.Text.Trim();
                string param = Json.JsonSerializerBySingleData(packNew);
                string postIp = ConfigurationManager.AppSettings["GetPackDesc"];
                EventHandler<EventArgs> handler = (obj, args) =>
                {
                    ResutlService result = wsbll.GetPackDescInfo(postIp, param);
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        Window_MainBorder.IsEnabled = true;
                        LodingBorder.Visibility = Visibility.Hidden;
                        // Any success value other than the string "true" is treated as failure,
                        // and the server's errorMsg is shown.
                        if (result.success != "true")
                        {
                            ErrorMessageWindow fm1 = new ErrorMessageWindow("精包装编辑失败! \r\n 原因：" + result.data.errorMsg, "提示");
                            fm1.Show();
                        }
                        else
                        {
                            //告知服务器 上架状态改变
                            List<DeletGoodsService> Good = new List<DeletGoodsService>();
                            // Runs inside the Dispatcher callback, so DeleteGoodsInfo is called on
                            // the UI thread with status 4 for the selected row, and the success
                            // message follows whatever it returns.
                            DeletGoodsService GoodDel = new DeletGoodsService();
                            GoodDel.productCode = ((photoModel.GoodsRecevieServiceModel)dataGrid1.SelectedItem).product_sid;
                            GoodDel.color = ((photoModel.GoodsRecevieServiceModel)dataGrid1.SelectedItem).colorCode;
                            GoodDel.status = 4;
                            Good.Add(GoodDel);
                            string input = Json.JsonSerializerBySingleData(Good);
                            string postIp1 = ConfigurationManager.AppSettings["DeleteGoods"];
                            wsbll.DeleteGoodsInfo(postIp1, input);
                            MessageWindow fm1 = new MessageWindow("精包装编辑成功!", "提示");
                            fm1.Show();
                        }
                    }));
                };
                MainWindow.LoadingData(handler, "正在保存,请稍候...");
            }
            else
            {
                fm = new PromptMessageWindow("请选择拍照商品!", "提示");
                fm.Show();
            }
        }
        #endregion

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based, e.g. index 0 shows " 1".
            e.Row.Header = " " + (e.Row.GetIndex() + 1);
        }

        /// <summary>
        /// 切换dataGrid时将文本同时添加进dataGrid中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Two requests follow: the photo-status check through LoadingData, which sets the
            // button states, and a content fetch that runs directly on the UI thread.
            if (dataGrid1.SelectedItems.Count > 0)
            {
                Window_MainBorder.IsEnabled = false;
                LodingBorder.Visibility = Visibility.Visible;
                photoModel.SelectStateModelInput Sam = new SelectStateModelInput();

                GoodsRecevieServiceModel grsm = dataGrid1.SelectedItem as GoodsRecevieServiceModel;
                Sam.productCode = grsm.product_sid;
                Sam.color = grsm.colorCode;
                string param2 = Json.JsonSerializerBySingleData(Sam);
                // The status lookup is posted to the URL from the DeleteGoods setting.
                string postIp2 = ConfigurationManager.AppSettings["DeleteGoods"];
                EventHandler<EventArgs> handler = (obj, args) =>
                {
                    SelectStateModelOutput outpout = wsbll.getPhotoStatusBySpuCodeAndColor(postIp2, param2);
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        // Upload and save stay enabled only when the status response and its data
                        // exist, photoStatus is non-zero, and the row's sellingStatus is not
                        // "已上架"; every other case disables both.
                        if (outpout != null && outpout.data != null && outpout.data.photoStatus != 0 && grsm.sellingStatus != "已上架")
                        {
                            btnImg.IsEnabled = true;
                            btnSave.IsEnabled = true;
                        }
                        else
                        {
                            btnImg.IsEnabled = false;
                            btnSave.IsEnabled = false;
                        }
                        Window_MainBorder.IsEnabled = true;
                        LodingBorder.Visibility = Visibility.Hidden;
                    }));
                };
                MainWindow.LoadingData(handler, "正在加载，请稍候…");

                //来自服务器
                GoodsRecevieServiceModel g = (GoodsRecevieServiceModel)dataGrid1.SelectedItem;
                string postIp1 = System.Configuration.ConfigurationManager.AppSettings["SpecialList"];
                // The JSON is built by concatenation, so product_sid and colorCode are inserted as
                // they are, without escaping.
                string input = "{\"productCode\":\"" + g.product_sid + "\",\"colorCode\":\"" + g.colorCode + "\"}";
                ReturnData result = wsbll.getContentByKuanAndColor(postIp1, input);
                // When the response is not successful, the editor and text boxes keep whatever
                // they showed before.
                if (result.success == "true")
                {
                    Editor.ContentHtml = result.data.packDesc;
                    txtShortDesc.Text = result.data.shortDesc;
                    txtLongDesc.Text = result.data.longDesc;
                }
            }
            else
            {
                // With no selection, the editor and both description boxes are cleared.
                txtShortDesc.Text = string.Empty;
                txtLongDesc.Text = string.Empty;
                Editor.ContentHtml = string.Empty;
            }
        }

        /// <summary>
        /// Looks up the SPU code for the selected row and color, then opens the preview setting +
        /// that code + ".jhtml" with the system's default handler.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count > 0)
            {
                //来自服务器
                GoodsRecevieServiceModel grsm = dataGrid1.SelectedItem as GoodsRecevieServiceModel;

                string postIp1 = System.Configuration.ConfigurationManager.AppSettings["SpecialList"];
                string input = "{\"productCode\":\"" + grsm.product_sid + "\",\"colorCode\":\"" + grsm.colorCode + "\"}";
                SpuClass result = wsbll.getSkuCodeBySpuAndColor(postIp1, input);

                if (result.success == "true")
                {
                    string previewIp = System.Configuration.ConfigurationManager.AppSettings["preview"];
                    System.Diagnostics.Process.Start(previewIp + result.data + ".jhtml");
                }
                else
                {
                    PromptMessageWindow fm = new PromptMessageWindow("无此商品Spu码!", "提示");
                    fm.Show();
                }
            }
            else
            {
                PromptMessageWindow fm = new PromptMessageWindow("请选择要预览的商品!", "提示");
                fm.Show();
            }
        }

        /// <summary>
        /// Only a dialog result of true with a non-null brand replaces returnBand's display text;
        /// cancelling keeps the previous brand shown.
        /// </summary>
        private void btn_SearchBand_Click(object sender, RoutedEventArgs e)
        {
            //打开品牌选择对话框
            SelectBrandWindowInfo win = new SelectBrandWindowInfo();
            bool? dg = win.ShowDialog();
            if (dg == true)
            {
                returnBand = win.GetSelectBand();
                if (returnBand != null)
                {
                    text_Brand.Text = returnBand.name;
                }
            }
        }
    }
}
