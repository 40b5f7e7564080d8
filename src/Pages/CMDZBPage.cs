/*
 * A page for choosing a brand, browsing its categories, and uploading a size-chart image for one
 * of them. Picking a brand and querying fetches the brand's categories from a web service.
 * SetValue then builds radio items for the categories and pre-selects the first one that already
 * has an image. The chosen brand (returnBand), the selected node (TIQ) and the key
 * CurrentBrandAndClass are shared by every handler. Uploading needs a selected category: it sends
 * the file by FTP, posts the new URL back to the service, and on success writes a row to the size
 * table. The FTP credentials are read once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Threading;
using System.Security.Cryptography;
using System.Windows.Interop;
using System.Drawing;
using System.Drawing.Imaging;

using Microsoft.Win32;

using ProductInfoBll;

using photoMan.Common;
using photoMan.Windows;

using photoModel;

using DataHelper;

using photoBLL;

namespace photoMan.Pages
{
    /// <summary>
    /// CMDZBPage.xaml 的交互逻辑
    /// </summary>
    public partial class CMDZBPage : Page
    {
        public CMDZBPage()
        {
            InitializeComponent();
            // Runs during construction. It reads row 0 of the FTP settings table, so an empty
            // table makes the constructor throw.
            GetFtpInfo();
        }
        private WebServiceBLL wsbll = new WebServiceBLL();
        /// <summary>
        /// Root node whose children list is the tree's ItemsSource. The same list is cleared and
        /// refilled on every query instead of being replaced.
        /// </summary>
        private TreeItemQX tree_cataGoryAtrrbutie = new TreeItemQX();
        /// <summary>
        /// Response from the most recent category query; SetValue reads its data list.
        /// </summary>
        ReserviceSizeImgInfo reSizeImg = new ReserviceSizeImgInfo();
        
        string FtpPath = string.Empty;
        string FtpUserName = string.Empty;
        string FtpUserPwd = string.Empty;

        /// <summary>
        /// URL prefix for published images; FieImgSize and the uploaded file name are appended to
        /// it.
        /// </summary>
        string ftpUrl = System.Configuration.ConfigurationManager.AppSettings["VasibleImg"];
        /// <summary>
        /// Relative folder, used both on the FTP server and in the public URL and table path.
        /// </summary>
        string FieImgSize = "catalog/ImgSize";
        /// <summary>
        /// Key in the form "brandCode_categoryId", so brand "B01" with category "C7" gives
        /// "B01_C7". Empty means no category is selected, and the upload handler then refuses to
        /// continue.
        /// </summary>
        string CurrentBrandAndClass = string.Empty;
        /// <summary>
        /// Brand chosen in the selection dialog. Wherever it is null, the code uses the brand code
        /// "0" instead.
        /// </summary>
        private ModBrand_Relust returnBand;
        /// <summary>
        /// Category node currently selected; the upload callback reads its Id and updates its
        /// Content.
        /// </summary>
        TreeItemQX TIQ = null;
        /// <summary>
        /// 获取ftp登录信息
        /// </summary>
        private void GetFtpInfo()
        {
            PhotoCenterBLL pcb = new PhotoCenterBLL();
            DataTable dt = pcb.GetFtpInfo();
            // Holds only "address:port"; the upload adds "/catalog/ImgSize/" to it.
            FtpPath = dt.Rows[0]["FTP_ADDRESS"].ToString()+":"+ dt.Rows[0]["FTP_PORT"].ToString();
            FtpUserName = dt.Rows[0]["FTP_NAME"].ToString();
            FtpUserPwd = dt.Rows[0]["FTP_PWD"].ToString();
        }
        private void Button_Click_Select(object sender, RoutedEventArgs e)
        {
            // The dialog opens only when no brand has been chosen yet. Afterwards this button just
            // queries again, and switching brands goes through btn_SearchBand_Click.
            if (returnBand == null)
            {
                SelectBrandWindowInfo sbp = new SelectBrandWindowInfo();
                var dialog = sbp.ShowDialog();
                if (dialog == true)
                {
                    returnBand = sbp.GetSelectBand();
                    if (returnBand != null)
                    {
                        text_Brand.Text = returnBand.name;
                    }
                }
                else
                {
                    // Cancelling the dialog skips the query. If the dialog is accepted but returns
                    // no brand, the query still runs with code "0".
                    return;
                }
            }
            
            InputImgSizeInfo inputImgSize = new InputImgSizeInfo();
            inputImgSize.brandCode = returnBand == null ? "0" : returnBand.code;
            string postIp = System.Configuration.ConfigurationManager.AppSettings["SpecialList"];
            string para = Json.JsonSerializerBySingleData<InputImgSizeInfo>(inputImgSize);
            // The web call runs inside the callback given to LoadingData. The result is passed to
            // SetValue through the Dispatcher so the controls are updated on the UI thread.
            MainWindow.LoadingData((obj,args) =>
            {
                reSizeImg = wsbll.GetClassification(postIp, para);
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    SetValue();
                }));
            }, "正在加载,请稍候...");

        }
        private void SetValue()
        {
            // Clears the selection first so no stale key remains when none of the new categories
            // has an image.
            CurrentBrandAndClass = string.Empty;
            TIQ = null;
            if (reSizeImg.data.Count > 0)
            {
                tree_cataGoryAtrrbutie.children.Clear();
                foreach (SizeImgInfo mod in reSizeImg.data)
                {
                    TreeItemQX tiqq = new TreeItemQX();
                    tiqq.Id = mod.cateCode;
                    tiqq.Label = mod.cateName;
                    // Content holds the category's size-image URL; an empty value means no image
                    // has been uploaded yet.
                    tiqq.Content = mod.sizePictureUrl;
                    tree_cataGoryAtrrbutie.children.Add(tiqq);
                }
                this.treeViewMine.ItemsSource = tree_cataGoryAtrrbutie.children;
                // Refresh redraws the tree from the refilled list, which is the same object as
                // before.
                this.treeViewMine.Items.Refresh();
            }
            else
            {
                tree_cataGoryAtrrbutie.children.Clear();
                this.treeViewMine.Items.Refresh();
            }
            // Automatically selects the first category that has an image. If none has one, the key
            // stays empty until the user clicks a radio button.
            List<TreeItemQX> tiq = tree_cataGoryAtrrbutie.children.Where(t => !string.IsNullOrEmpty(t.Content)).ToList();
            if (tiq.Count() > 0)
            {
                tiq[0].IsChecked = true;
                SizeImg.Source = new BitmapImage(new Uri(tiq[0].Content));
                TIQ = tiq[0];
                CurrentBrandAndClass = (returnBand == null ? "0" : returnBand.code) + "_" + TIQ.Id;
            }
            else
            {
                SizeImg.Source = null;
            }
        }
        private void Radio_Click(object sender, RoutedEventArgs e)
        {
            // Takes the category from the button's DataContext and rebuilds the key in the same
            // format that SetValue uses.
            RadioButton rb = e.Source as RadioButton;
            if (rb != null)
            {
                rb.IsChecked = true;
                TreeItemQX tiq = rb.DataContext as TreeItemQX;
                TIQ = tiq;
                CurrentBrandAndClass = (returnBand == null ? "0" : returnBand.code) + "_" + TIQ.Id;
                if (!string.IsNullOrEmpty(TIQ.Content))
                {
                    SizeImg.Source = new BitmapImage(new Uri(TIQ.Content));
                }
                else 
                {
                    SizeImg.Source = null;
                }
            }
        }
        private void Button_Click_AddImg(object sender, RoutedEventArgs e) 
        {
            // Uploading needs a selected category, because the key names the remote file and TIQ
            // supplies the category code.
            if (string.IsNullOrEmpty(CurrentBrandAndClass)) 
            {
                PromptMessageWindow promptMessage = new PromptMessageWindow("其选择品类！", "提示消息");
                promptMessage.Show();
                return;
            }
            OpenFileDialog file = new OpenFileDialog();
            file.Filter = " 图片文件(*.png,*.jpg,*.gif)|*.png;*.jpg;*.gif";
            file.Multiselect = false;
            bool? isOpen = file.ShowDialog();
            if (isOpen == true)
            {
                string brandCode = returnBand == null ? "0" : returnBand.code;
                string localPath = file.FileName;
                string localExtension = System.IO.Path.GetExtension(localPath).ToLower();
                // Only .jpeg, .jpg and .png pass this check; any other extension shows the format
                // prompt.
                if (localExtension == ".jpeg" || localExtension == ".jpg" || localExtension == ".png")
                {

                    // The image is loaded only to read its width. It is disposed on both paths so
                    // the file is no longer held open by the loaded image.
                    System.Drawing.Image img = System.Drawing.Image.FromFile(localPath);
                    if (img.Width > 900)
                    {
                        img.Dispose();
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            ErrorMessageWindow promptMessage = new ErrorMessageWindow("上传失败！图片" + file.SafeFileName + "宽度超过了900像素", "提示");
                            promptMessage.Show();
                        }));
                        return;
                    }
                    img.Dispose();
                    FileInfo fileInfo = new FileInfo(localPath);
                    // Integer division happens before the comparison. For example, 1,049,600 bytes
                    // gives 1025 and is rejected, while 1,049,599 bytes gives 1024 and is
                    // accepted.
                    double lenth = fileInfo.Length / 1024;
                    if (lenth > 1024) 
                    {
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            ErrorMessageWindow promptMessage = new ErrorMessageWindow("上传失败！图片" + fileInfo.Name + "的大小不得超过1M", "警告");
                            promptMessage.Show();
                        }));
                        return;
                    }
                    // Filled through the ref parameter with the name the file gets on the server.
                    // It is then used in the URL, the picture name and the table path.
                    string ImgNewName = string.Empty;
                    bool upload = false;
                    MainWindow.LoadingData((obj,args) =>
                    {
                        // Uploads to "address:port/catalog/ImgSize/" and passes the brand_category
                        // key along with the local path.
                        upload = FtpUtils.UpLoadFileFtp(FtpPath + "/" + FieImgSize + "/", FtpUserName, FtpUserPwd, ref ImgNewName, localPath, CurrentBrandAndClass);
                        if (upload)
                        {
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                MainWindow.LoadingPage.ChengeInfo("图片上传成功,正在回传信息到PCM");
                            }));
                            // The service takes a list, so the single entry is wrapped in one,
                            // with status 0.
                            List<InputAddImgSizeInfo> list = new List<InputAddImgSizeInfo>();
                            InputAddImgSizeInfo sizeImg = new InputAddImgSizeInfo();
                            sizeImg.cateCode = TIQ.Id;
                            sizeImg.brandCode = brandCode;
                            sizeImg.sizePictureUrl = ftpUrl + FieImgSize + "/" + ImgNewName;
                            sizeImg.status = 0;
                            list.Add(sizeImg);
                            string postIp = System.Configuration.ConfigurationManager.AppSettings["SpecialList"];
                            string para = Json.JsonSerializerBySingleData<List<InputAddImgSizeInfo>>(list);
                            SizeImgResult result = wsbll.SetImgSizeUrl(postIp, para);
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                // The service reports success as the string "true"; any other
                                // value shows the returned error message.
                                if (result.success == "true")
                                {
                                    // A new GUID query string makes the URI different each time,
                                    // so an image loaded earlier from the same address is not
                                    // reused.
                                    SizeImg.Source = new BitmapImage(new Uri(sizeImg.sizePictureUrl + "?" + Guid.NewGuid().ToString()));
                                    // Updating the node means that clicking this category again
                                    // shows the new image.
                                    TIQ.Content = sizeImg.sizePictureUrl;
                                    SizeTableModel stm = new SizeTableModel();
                                    stm.BRANDCODE = brandCode;
                                    stm.CATEGORYCODE = TIQ.Id;
                                    stm.PICNAME = ImgNewName;
                                    stm.UPLOADUSER = CommonWayClass.modLoginInfor.LoginName;
                                    // The table stores the relative path, not the full public URL.
                                    stm.URL = FieImgSize + "/" + ImgNewName;
                                    PicturesBLL pb = new PicturesBLL();
                                    pb.InserSizeTable(stm);
                                    MessageWindow messageWindow = new MessageWindow("回传成功！", "提示消息");
                                    messageWindow.Show();
                                }
                                else 
                                {
                                    ErrorMessageWindow promptMessage = new ErrorMessageWindow("回传失败！原因：\r\n" + result.data.errorMsg, "提示消息");
                                    promptMessage.Show();
                                    // Rejections by the service are also written to the log
                                    // together with its error message.
                                    LogHelper.WriteLog(typeof(CMDZBPage), "回传失败！原因:"+result.data.errorMsg);
                                }
                            }));
                        }
                        else
                        {
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                // Reached when the FTP upload reports failure; nothing is posted
                                // to the service or written to the table.
                                ErrorMessageWindow promptMessage = new ErrorMessageWindow("图片上传失败！", "提示消息");
                                promptMessage.Show();
                            }));
                        }
                    }, "正在上传图片,请稍候...");
                }
                else
                {
                    PromptMessageWindow promptMessage = new PromptMessageWindow("请您选择扩展名名为：jpg、png、gif的图片文件！", "格式消息");
                    promptMessage.Show();
                    return;
                }
            }
        }


        /// <summary>
        /// Switching brands discards the loaded categories and the selection, so the user has to
        /// query again before uploading.
        /// </summary>
        private void btn_SearchBand_Click(object sender, RoutedEventArgs e)
        {
            SelectBrandWindowInfo sbp = new SelectBrandWindowInfo();
            var dialog = sbp.ShowDialog();
            if (dialog == true)
            {
                returnBand = sbp.GetSelectBand();
                if (returnBand != null)
                {
                    text_Brand.Text = returnBand.name;
                }
                //换了品牌，清掉原品牌的品类，需重新查询
                CurrentBrandAndClass = string.Empty;
                TIQ = null;
                tree_cataGoryAtrrbutie.children.Clear();
                this.treeViewMine.Items.Refresh();
                SizeImg.Source = null;
            }
        }
    }
}
