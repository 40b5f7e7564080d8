/*
 * A WPF window for searching products and editing the HTML content and descriptions for a chosen
 * product and colour, then posting the result to web services whose addresses come from
 * appSettings. Construction fills the colour and selling-status filters and reads FTP settings. A
 * search fills dataGrid1, and selecting its first row triggers dataGrid1_SelectionChanged, which
 * loads that row's saved content and decides whether the upload and save buttons are enabled.
 * Uploading images runs on a separate STA thread that sends each file by FTP, inserts it into the
 * editor and records it through PicturesBLL. Saving posts the editor HTML and descriptions, and on
 * success posts a status update for the same row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using photoMan.Controls;
using Loya.Dameer;
using photoModel;
using System.Configuration;
using photoBLL;
using photoMan.Common;
using System.Threading;
using System.Data;
using System.IO;
using System.Diagnostics;
using DataHelper;
using ProductInfoBll;
namespace photoMan.Windows
{
    /// <summary>
    /// New_SPJBZXXWindow.xaml 的交互逻辑
    /// </summary>
    public partial class New_SPJBZXXWindow : Window
    {
        /// <summary>
        /// Busy indicator hosted in LodingBorder; LodingDate writes the current file name into its
        /// TxtInfo while uploading.
        /// </summary>
        private Loading Loading = new Loading();

        public New_SPJBZXXWindow()
        {
            // GeColor and GetFtpInfo run here, so the colour list and the FTP settings are set
            // before the user can search or upload.
            InitializeComponent();
            GeColor();
            GetFtpInfo();
            this.LodingBorder.Children.Add(Loading);
            Editor.DocumentReady += new RoutedEventHandler(Editor_DocumentReady);
            this.LodingBorder.Visibility = Visibility.Hidden;
            // Status "-1" is the no-filter entry; searchDate leaves sellingStatus unset when it is
            // selected.
            List<ModelsellingStatus> Models = new List<ModelsellingStatus>();
            Models.Add(new ModelsellingStatus { Status = "-1", Name = "全部" });
            Models.Add(new ModelsellingStatus { Status = "0", Name = "未上架" });
            Models.Add(new ModelsellingStatus { Status = "1", Name = "已上架" });
            Models.Add(new ModelsellingStatus { Status = "2", Name = "已下架" });
            cmb_SellingStatus.ItemsSource = Models;
            cmb_SellingStatus.SelectedIndex = 0;
        }



        private void GeColor()
        {
            // The request asks for at most 1000 colours starting at offset 0. The combo is filled
            // inside a Dispatcher.BeginInvoke because the delegate passed to
            // MainWindow.LoadingData marshals its UI work back to the dispatcher.
            string postIp = ConfigurationManager.AppSettings["GetBrandURL"];
            MainWindow.LoadingData(delegate(object obj, EventArgs args)
            {
                List<ModelServiceColor> lstColor = wsbll.selectColorDict(postIp, "{\"start\":0,\"limit\":1000}");
                // A leading entry with sid "0" and the name "全部" is inserted, so Count is at least
                // 1 and SelectedIndex 0 always picks this entry. searchDate turns that name back
                // into an empty colour filter.
                lstColor.Insert(0, new ModelServiceColor { sid = "0", colorName = "全部" });
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
               {//UI线程调用

                   cmb_color.SelectedValuePath = "sid";
                   cmb_color.DisplayMemberPath = "colorName";
                   cmb_color.ItemsSource = lstColor;
                   if (lstColor.Count > 0)
                   {
                       cmb_color.SelectedIndex = 0;
                   }
               }));




            }, "正在加载,请稍候...");




        }

        private void Editor_DocumentReady(object sender, RoutedEventArgs e)
        {

        }

        private void GetFtpInfo()
        {
            PhotoCenterBLL pBLL = new PhotoCenterBLL();
            // Only the first row of the returned table is read; an empty table makes Rows[0] throw
            // while the window is being built.
            DataTable table = pBLL.GetFtpInfo();
            // The path is address, colon, port and slash; an address "host" with port "21" gives
            // "host:21/". LodingDate appends "catalog/<folder>/" to it.
            FtpPath = table.Rows[0]["FTP_ADDRESS"].ToString() + ":" + table.Rows[0]["FTP_PORT"].ToString() + "/";
            FtpUserName = table.Rows[0]["FTP_NAME"].ToString();
            FtpUserPwd = table.Rows[0]["FTP_PWD"].ToString();
        }



        /// <summary>
        /// Set once by GetFtpInfo and read by the upload thread in LodingDate.
        /// </summary>
        private string FtpPath = string.Empty;
        private string FtpUserName = string.Empty;
        private string FtpUserPwd = string.Empty;
        /// <summary>
        /// Prefix for image URLs inserted into the editor; LodingDate appends the FTP route and
        /// file name to it.
        /// </summary>
        private string url = ConfigurationManager.AppSettings["VasibleImg"];
        /// <summary>
        /// Brand from SelectBrandWindowInfo; it stays set across searches until another brand is
        /// picked, so later searches skip the brand dialog.
        /// </summary>
        ModBrand_Relust returnBand;
        /// <summary>
        /// 窗口拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect workarea = SystemParameters.WorkArea;

            // Dragging is allowed only from the title panel or border, and only when the window
            // does not exactly fill the work area, so a window sized to the full work area stays
            // put.
            if (e.ButtonState == MouseButtonState.Pressed &&
                (TitePanel.IsMouseOver || TitleBorder.IsMouseOver) &&
                (this.Width != workarea.Width || this.Height != workarea.Height))
            {
                this.DragMove();
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 查询货
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Select(object sender, RoutedEventArgs e)
        {
            searchDate();
        }



        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        List<SkuProduct> listArticle = new List<SkuProduct>();
        /// <summary>
        /// One service client shared by every request in this window.
        /// </summary>
        WebServiceBLL wsbll = new WebServiceBLL();
        /// <summary>
        /// Replaced by each search; its data list is the grid's item source.
        /// </summary>
        ListGoodsRecevieServiceModel listGrs = new ListGoodsRecevieServiceModel();
        /// <summary>
        /// Product sid of the selected row, set on the UI thread before the upload thread starts;
        /// it names both the FTP folder and the route.
        /// </summary>
        String ImgFolder = string.Empty;
        private void Button_Click_Upload(object sender, RoutedEventArgs e)
        {
            // Images are inserted at the editor caret, so the caret must sit beside an image
            // first.
            if (!Editor.IsOnImg())
            {
                PromptMessageWindow w = new PromptMessageWindow("请将光标放在图片左右两侧", "提示");
                w.Show();
                return;
            }
            // Disabled so a second upload cannot start while the file dialog is open; LodingDate
            // re-enables it whether files are chosen or the dialog is cancelled.
            btnImg.IsEnabled = false;
            ImgFolder = ((GoodsRecevieServiceModel)dataGrid1.SelectedItem).product_sid;
            Thread th = new Thread(LodingDate) { IsBackground = true };
            // The file dialog in LodingDate is shown from this new thread, and showing it needs a
            // single-threaded apartment.
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
        }
        /// <summary>
        /// 查询
        /// </summary>
        private void searchDate()
        {
            // The brand dialog is shown only when no brand is chosen and both product-code boxes
            // are empty; a code alone is enough to search. Cancelling the dialog cancels the
            // search.
            if (returnBand == null && txt_shoProCode.Text.Trim() == string.Empty && txt_sapShoProCode.Text.Trim()==string.Empty)
            {
                SelectBrandWindowInfo selectBand = new SelectBrandWindowInfo();
                bool? result = selectBand.ShowDialog();
                if (result == true)
                {

                    returnBand = selectBand.GetSelectBand();
                    if (returnBand != null)
                    {
                        text_Brand.Text = returnBand.name;
                    }
                }
                else
                {
                    return;
                }
            }
            // Same rule for colour: without a selected colour the search needs one of the two
            // codes.
            if (cmb_color.SelectedValue == null && txt_shoProCode.Text.Trim() == string.Empty && txt_sapShoProCode.Text.Trim()==string.Empty)
            {
                PromptMessageWindow w = new PromptMessageWindow("请选择色系", "提示");
                w.Show();
                return;
            }
            ProductInfo Pro = new ProductInfo();
            if (returnBand == null)
            {
                // A missing brand and the brand code "0" both end up as an empty string, meaning
                // no brand filter.
                Pro.brandCode = "";
            }
            else
            {
                Pro.brandCode = returnBand.code;
            }
            // The filter uses the displayed colour name, not the sid.
            Pro.colorName = cmb_color.Text.ToString();
            Pro.modelCode = txt_Model.Text.Trim();
            Pro.shoProCode = txt_shoProCode.Text.Trim();
            Pro.sapShoProCode = txt_sapShoProCode.Text.Trim();
            if (cmb_SellingStatus.SelectedValue != null && cmb_SellingStatus.SelectedValue.ToString() != "-1")
            {
                Pro.sellingStatus = cmb_SellingStatus.SelectedValue.ToString();
            }
            if (Pro.colorName == "全部")
            {
                Pro.colorName = "";
            }
            if (Pro.brandCode == "0")
            {
                Pro.brandCode = "";
            }
            // The main border stays disabled and the loading layer stays visible until the results
            // are bound in the dispatcher callback.
            this.Window_MainBorder.IsEnabled = false;
            this.LodingBorder.Visibility = Visibility.Visible;
            string postIp = ConfigurationManager.AppSettings["GetProduct"];
            MainWindow.LoadingData(delegate(object obj, EventArgs args)
            {
                String param = DataHelper.Json.JsonSerializerBySingleData<ProductInfo>(Pro);
                listGrs = wsbll.GetModProductInfoTwo(postIp, param);
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
                {//UI线程调用
                    dataGrid1.ItemsSource = listGrs.data;
                    if (listGrs.data != null && listGrs.data.Count > 0)
                    {
                        // Selecting the first row raises dataGrid1_SelectionChanged, which loads
                        // that product's content and sets the button states.
                        dataGrid1.SelectedIndex = 0;
                    }
                    this.Window_MainBorder.IsEnabled = true;
                    this.LodingBorder.Visibility = Visibility.Hidden;
                }));
            }, "正在查询,请稍候...");
        }

        private void LodingDate()
        {
            // Runs on the STA thread started by Button_Click_Upload, so any UI access goes through
            // the Dispatcher.
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Multiselect = true;
            // Two filter entries that differ only in the letter case of the extension.
            dialog.Filter = "JPG文件|*.JPG|jpg文件|*.jpg";
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
                {
                    btnImg.IsEnabled = true;
                }));

                GoodsRecevieServiceModel grsm = null;
                // Invoke, not BeginInvoke, so grsm holds the selected row before the loop uses
                // grsm.product_sid and grsm.colorCode.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(delegate()
                {
                    grsm = (GoodsRecevieServiceModel)dataGrid1.SelectedItem;
                    this.LodingBorder.Visibility = Visibility.Visible;
                    this.IsEnabled = false;
                }));
                int i = 0;
                int uploaded = 0;
                // i counts every chosen file, including skipped ones, and uploaded counts FTP
                // successes; the final message compares the two.
                foreach (string item in dialog.FileNames)
                {
                    i++;
                    FileInfo fileSize = new FileInfo(item);
                    // Whole kilobytes by integer division: 1,048,576 bytes gives 1024 and is kept,
                    // while 1,049,600 bytes gives 1025 and is skipped with an error window.
                    long size = fileSize.Length / 1024;
                    if (size > 1024)
                    {
                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
                            {
                                ErrorMessageWindow wi = new ErrorMessageWindow("上传失败！图片" + fileSize.Name + "的大小不得超过1M", "提示");
                                wi.Show();
                            }));
                        continue;
                    }
                    // Base name from the file's position in the selection: the third file gives
                    // "310000". It is passed by ref, so the name used for the editor URL and the
                    // database record is whatever UpLoadFileFtp leaves in it.
                    string newFileName = i.ToString() + "10000";
                    // Remote folder under the FTP root, such as "catalog/<product sid>/"; it is
                    // reused as the stored picture location.
                    string Route = "catalog/" + ImgFolder + "/";

                    if (FtpUtils.UpLoadFileFtp(FtpPath + Route, FtpUserName, FtpUserPwd, ImgFolder, item, ref newFileName))
                    {
                        uploaded++;
                        FileInfo fileInfo = new FileInfo(item);
                        // Asynchronous, so the database insert below can run before the image
                        // shows up in the editor. Each iteration has its own newFileName and
                        // Route, so each callback uses its own values.
                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
                            {
                                // Shows only the part of the local path after the last backslash.
                                Loading.TxtInfo.Text = "正在上传" + item.Substring(item.LastIndexOf(@"\") + 1);
                                this.LodingBorder.Visibility = Visibility.Visible;
                                Editor.InsertHtmlImage(url + Route + newFileName);
                            }));
                        //加图片插入数据 
                        Pictures pics = new Pictures();
                        pics.ProductID = grsm.product_sid;
                        // Lower-cased new GUID text gives each picture record its own coding.
                        pics.PhotoCoding = Guid.NewGuid().ToString().ToLower();
                        pics.PhotoName = newFileName;
                        pics.PictureLocation = Route;
                        pics.LogicalAddress = Route + newFileName;
                        // The same moment stored twice, as a date only and as a date and time.
                        pics.UploadDate = DateTime.Now.ToString("yyyy-MM-dd");
                        pics.UploadTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        pics.UploadUser = CommonWayClass.modLoginInfor.LoginName;
                        pics.PcmSid = "";
                        pics.colorCode = grsm.colorCode;
                        pics.source = "photo";

                        PicturesBLL bll = new PicturesBLL();
                        bll.InsertPicturesJbz(pics);
                    }
                }

                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
                {
                    // Skipped and failed files count as failures: with 5 files, one too large and
                    // one FTP failure, uploaded is 3 and the message reports 2 failures.
                    MessageWindow w = uploaded == i ? new MessageWindow("上传成功!", "提示") : new ErrorMessageWindow((i - uploaded) + "张图片上传失败！", "提示");
                    w.Show();
                    this.LodingBorder.Visibility = Visibility.Hidden;
                    this.IsEnabled = true;
                    this.LodingBorder.Visibility = Visibility.Hidden;
                }));

            }
            else
            {
                // Cancelling the dialog only re-enables the upload button; nothing is uploaded or
                // recorded.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
                {
                    btnImg.IsEnabled = true;
                }));
            }
        }



        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Save(object sender, RoutedEventArgs e)
        {
            // Saving needs a selected row and non-empty editor HTML; the short and long
            // descriptions may be empty.
            if (dataGrid1.SelectedItems.Count > 0)
            {
                if (string.IsNullOrEmpty(Editor.ContentHtml))
                {
                    PromptMessageWindow w = new PromptMessageWindow("请填写编辑内容!", "提示");
                    w.Show();
                    return;
                }
                this.Window_MainBorder.IsEnabled = false;
                this.LodingBorder.Visibility = Visibility.Visible;
                // The request is built on the UI thread from the row's product sid and colour
                // code, the editor HTML and the trimmed descriptions, then serialised to JSON.
                PackingDataNew PD = new PackingDataNew();
                PD.contents = Editor.ContentHtml;
                PD.productSid = ((GoodsRecevieServiceModel)dataGrid1.SelectedItem).product_sid;
                PD.color = ((GoodsRecevieServiceModel)dataGrid1.SelectedItem).colorCode;
                PD.longDesc = txtLongDesc.Text.Trim();
                PD.shortDesc = txtShortDesc.Text.Trim();
                String param = DataHelper.Json.JsonSerializerBySingleData<PackingDataNew>(PD);
                string postIp = ConfigurationManager.AppSettings["GetPackDesc"];
                MainWindow.LoadingData(delegate(object obj, EventArgs args)
                {
                    ResutlService result = wsbll.GetPackDescInfo(postIp, param);
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
           {
               this.Window_MainBorder.IsEnabled = true;
               this.LodingBorder.Visibility = Visibility.Hidden;
               // Any success value other than the exact string "true" is treated as failure, and
               // its errorMsg is shown.
               if (result.success != "true")
               {
                   LogHelper.WriteLog(typeof(SPJBZXXWindow), PD.productSid + " -- 精包装回传失败");
                   ErrorMessageWindow mage = new ErrorMessageWindow("精包装编辑失败! \r\n 原因：" + result.data.errorMsg, "提示");
                   mage.Show();
               }
               else
               {
                   // After a successful save, a single entry with status 4 for this product and
                   // colour is posted to the DeleteGoods address. Its reply is not checked before
                   // the success message is shown.
                   List<DeletGoodsService> list = new List<DeletGoodsService>();
                   DeletGoodsService de = new DeletGoodsService();
                   de.productCode = ((GoodsRecevieServiceModel)dataGrid1.SelectedItem).product_sid;
                   de.color = ((GoodsRecevieServiceModel)dataGrid1.SelectedItem).colorCode;
                   de.status = 4;
                   list.Add(de);
                   String param2 = DataHelper.Json.JsonSerializerBySingleData<List<DeletGoodsService>>(list);
                   string postIp2 = ConfigurationManager.AppSettings["DeleteGoods"];
                   wsbll.DeleteGoodsInfo(postIp2, param2);
                   MessageWindow mage = new MessageWindow("精包装编辑成功!", "提示");
                   mage.Show();
               }
           }));
                }, "正在保存,请稍候...");
            }
            else
            {
                PromptMessageWindow w = new PromptMessageWindow("请选择拍照商品!", "提示");
                w.Show();
                return;
            }

        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based with a leading space: index 0 shows " 1".
            e.Row.Header = " " + (e.Row.GetIndex() + 1);
        }

        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count > 0)
            {
                // The window is locked until the photo-status reply arrives, and the same callback
                // unlocks it.
                this.Window_MainBorder.IsEnabled = false;
                this.LodingBorder.Visibility = Visibility.Visible;
                SelectStateModelInput model = new SelectStateModelInput();
                GoodsRecevieServiceModel grsm = dataGrid1.SelectedItem as GoodsRecevieServiceModel;
                model.productCode = grsm.product_sid;
                model.color = grsm.colorCode;
                String param2 = DataHelper.Json.JsonSerializerBySingleData<SelectStateModelInput>(model);
                // The photo-status query uses the address configured under "DeleteGoods".
                string postIp2 = ConfigurationManager.AppSettings["DeleteGoods"];
                MainWindow.LoadingData(delegate(object obj, EventArgs args)
                {
                    SelectStateModelOutput outpout = wsbll.getPhotoStatusBySpuCodeAndColor(postIp2, param2);
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
                    {

                        // Upload and save are enabled only when a status reply with data came
                        // back, its photoStatus is not 0, and the row's selling status is not
                        // "已上架"; any other case disables both.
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
                        this.Window_MainBorder.IsEnabled = true;
                        this.LodingBorder.Visibility = Visibility.Hidden;
                    }));
                }, "正在加载，请稍候…");
                // This content request runs synchronously on the UI thread, next to the queued
                // status query, and fills the editor and description boxes only when success is
                // "true".
                GoodsRecevieServiceModel goodsInfo = dataGrid1.SelectedItem as GoodsRecevieServiceModel;
                string postIp = ConfigurationManager.AppSettings["SpecialList"];
                // The JSON is built by string concatenation, so the sid and colour code go in
                // exactly as stored, with no escaping.
                string param = "{\"productCode\":\"" + goodsInfo.product_sid + "\",\"colorCode\":\"" + goodsInfo.colorCode + "\"}";
                ReturnData output = wsbll.getContentByKuanAndColor(postIp, param);
                if (output.success == "true")
                {
                    Editor.ContentHtml = output.data.packDesc;
                    txtShortDesc.Text = output.data.shortDesc;
                    txtLongDesc.Text = output.data.longDesc;
                }
            }
            else
            {
                // With no selection, the editor and both descriptions are cleared so old content
                // cannot be saved against another row.
                txtShortDesc.Text = string.Empty;
                txtLongDesc.Text = string.Empty;
                Editor.ContentHtml = string.Empty;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count > 0)
            {
                GoodsRecevieServiceModel goodsInfo = dataGrid1.SelectedItem as GoodsRecevieServiceModel;
                string postIp = ConfigurationManager.AppSettings["SpecialList"];
                string param = "{\"productCode\":\"" + goodsInfo.product_sid + "\",\"colorCode\":\"" + goodsInfo.colorCode + "\"}";
                // Uses the "SpecialList" address to look up the code for this product and colour;
                // a success other than "true" shows the no-Spu message.
                SpuClass output = wsbll.getSkuCodeBySpuAndColor(postIp,param);
                if (output.success == "true")
                {
                    string baseUrl = ConfigurationManager.AppSettings["preview"];
                    // The preview address is the configured base, the returned code and ".jhtml";
                    // Process.Start hands it to the system's default handler.
                    Process.Start(baseUrl + output.data + ".jhtml");
                }
                else
                {
                    PromptMessageWindow w = new PromptMessageWindow("无此商品Spu码!", "提示");
                    w.Show();
                }
            }
            else
            {
                PromptMessageWindow w = new PromptMessageWindow("请选择要预览的商品!", "提示");
                w.Show();
            }
        }

        private void btn_SearchBand_Click(object sender, RoutedEventArgs e)
        {
            // Lets the user change the brand at any time; cancelling the dialog keeps the previous
            // brand.
            SelectBrandWindowInfo selectBand = new SelectBrandWindowInfo();
            bool? result = selectBand.ShowDialog();
            if (result == true)
            {

                returnBand = selectBand.GetSelectBand();
                if (returnBand != null)
                {
                    text_Brand.Text = returnBand.name;
                }
            }
        }

        private void btn_Erp_Click(object sender, RoutedEventArgs e)
        {
            // Uses the Windows Forms file dialog, whose ShowDialog returns DialogResult.OK rather
            // than a nullable bool.
            System.Windows.Forms.OpenFileDialog f = new System.Windows.Forms.OpenFileDialog();
            f.Filter = "EXCEL文件|*.xlsx|EXCEL文件|*.xls";
            if(f.ShowDialog()==System.Windows.Forms.DialogResult.OK)
            {
                // The string read from the chosen Excel file goes into the second product-code
                // box, which lets searchDate run without asking for a brand or colour.
                this.txt_sapShoProCode.Text = ReadExcel.ReadBHLYExcel(f.FileName, 1, f.SafeFileName);
            }
        }
    }
}
