/*
 * Lets a user pick a local root folder, match its '@'-named product subfolders to product data
 * from a web service, upload their images to FTP, and report the results back to the picture
 * service and the local picture store. Loading a folder fills productList for the grid and records
 * wrong-size folders in errorPro. Uploading validates each folder, then starts one thread per
 * folder running UpLoadFileFtp. Those threads share counters and lists under UploadLock, and the
 * thread whose counts complete the total uploads the resized copies, posts one payload per product
 * and sets IsPcm. A background push loop waits for IsPcm and then shows the outcome. Separate
 * buttons refresh, set the main picture of, or delete a product's server pictures.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Windows.Threading;

using photoBLL;
using photoModel;

using ProductInfoBll;
using System.Text;
using System.Data;
using photoMan.Common;

namespace photoMan.Pages
{
//    /新款商品pcm添加界面
//         图片路径 需 存储数据库中

    public partial class New_PZSPTPSCPage : Page
    {

        #region  声明
        /// <summary>
        /// Originals uploaded in the current run. It is static, so it is shared by every instance
        /// of this page, and Button_Click_1 resets it to 0 before each upload.
        /// </summary>
        private static int ReadCount = 0;

        private FTPFactory ftpFactory = new FTPFactory();

        /// <summary>
        /// Maps "product_name_modelCode_colorCode" to a message listing that folder's images that
        /// are not 1000x1000. It is rebuilt on each folder load, and Button_Click_1 asks for
        /// confirmation while it is non-empty.
        /// </summary>
        private static Dictionary<string, string> errorPro = null;

        /// <summary>
        /// One entry per subfolder that matched a product from the service. It is the page
        /// DataContext and feeds the grid, the picture list and the upload selection.
        /// </summary>
        List<PictureUpload> productList = new List<PictureUpload>( );

        WebServiceBLL wsbll = new WebServiceBLL();

        /// <summary>
        /// Product data from the last query. Each item's isChecked flag decides whether its folder
        /// is uploaded.
        /// </summary>
        ListGoodsRecevieServiceModel listGrs = new ListGoodsRecevieServiceModel( );

        /// <summary>
        /// Subfolder full path to folder name, filled only for folders whose names have at least
        /// three '@' segments.
        /// </summary>
        Dictionary<string,string> imageList1 = new Dictionary<string, string>();

        /// <summary>
        /// Local image path to file name for every image picked for upload. ContainsKey guards stop
        /// duplicates, and the final upload stage clears it on the UI thread.
        /// </summary>
        Dictionary<string, string> imageList = new Dictionary<string, string>();

        /// <summary>
        /// Originals whose FTP upload failed; added to ReadCount to decide when all originals are
        /// done.
        /// </summary>
        private int ReadFailsCount  = 0;

        /// <summary>
        /// Resized copies uploaded in the final stage; shown as a success count together with
        /// ReadCount.
        /// </summary>
        private int ReadSizeCount = 0;

        private int ReadSizeFailsCount = 0;

        /// <summary>
        /// Number of originals expected in this run. It starts at imageList.Count and loses whole
        /// folders that are skipped or rejected and single non-image files, so ReadCount +
        /// ReadFailsCount can reach it exactly.
        /// </summary>
        private int ImgSunCount = 0;

        /// <summary>
        /// Set to true on the UI thread once the final stage has finished; push polls it, and
        /// Button_Click_1 resets it.
        /// </summary>
        private bool IsPcm = false;

        private object UploadLock = new object();//多个上传线程共用的计数和集合的锁


        private List<string> listSizeImgUrl = new List<string>();//生成缩图的商品路径，用于存储PCM图片

        /// <summary>
        /// Original file names whose FTP upload failed, joined into one warning by push.
        /// </summary>
        private List<string> listImgFailName = new List<string>();
        /// <summary>
        /// Product and colour pairs the picture service rejected, with its error message; kept free
        /// of duplicate pairs.
        /// </summary>
        private List<ProIDAndColorCode> listFailProduct_sid = new List<ProIDAndColorCode>();

        /// <summary>
        /// New file names of pictures uploaded with number 1, used to mark the matching resized
        /// copies as main pictures.
        /// </summary>
        List<string> listMainImg = new List<string>();

        /// <summary>
        /// Per-folder payloads waiting to be posted. Its count must equal listSizeImgUrl.Count
        /// before the final stage runs, and it is cleared after posting.
        /// </summary>
        List<ProductForPhoto> listProForPicModel = new List<ProductForPhoto>();

        /// <summary>
        /// Holds the same payload objects as listProForPicModel but is not cleared after posting,
        /// so push can still mark each product as uploaded.
        /// </summary>
        List<ProductForPhoto> listProForPicModel1 = new List<ProductForPhoto>();
        /// <summary>
        /// Picture records for originals and resized copies. Rejected products are removed from it,
        /// PCM sids are attached, and the rest are written through PicturesBLL.
        /// </summary>
        List<Pictures> listPicModel = new List<Pictures>();

        /// <summary>
        /// Folders that passed validation in earlier uploads on this page; later uploads skip them
        /// and report them as already uploaded.
        /// </summary>
        private List<string> listUpedPro = new List<string>();

        private Dictionary<string, string> dicFialSize = new Dictionary<string, string>();//上传失败的商品文件夹，和图片尺寸对应集合
        private Dictionary<string, string> dicFialWeight = new Dictionary<string, string>();//上传失败的商品文件夹，和图片大小对应集合
        /// <summary>
        /// Folders skipped in the current run because listUpedPro already held them; push lists
        /// them.
        /// </summary>
        private List<string> listUploaded = new List<string>();

        private WaterMarkBLL WB = new WaterMarkBLL();
        /// <summary>
        /// Service address that receives the per-product picture payloads; uploadfolder declares
        /// its own local postIp for the product query.
        /// </summary>
        private string postIp = ConfigurationManager.AppSettings["GePictrueEdit"];
        private string WaterMarkFtpPath = string.Empty;
        private string WaterMarkFtpUserName = string.Empty;
        private string WaterMarkFtpUserPwd = string.Empty;
        /// <summary>
        /// Root folder chosen in the dialog; a refresh reuses it without asking again.
        /// </summary>
        private string foldPath = string.Empty;
        /// <summary>
        /// Prefix for display URLs of server pictures. The set-main and delete handlers strip it to
        /// get back the relative path.
        /// </summary>
        private string httpIP = ConfigurationManager.AppSettings["VasibleImg"];
        private string uri = string.Empty;

     
        /// <summary>
        /// Count of resized copies written locally by SizeImage; only shown in progress text.
        /// </summary>
        private int SizeImgCount = 0;
        #endregion

        public New_PZSPTPSCPage()
        {
            //每次打开该界面时清空本地缩图文件夹
            string path = Directory.GetCurrentDirectory() + "\\sizeImg";
            // Resized copies are written under the current directory, and the final stage uploads
            // every file in those folders, so leftovers from a previous session are removed first.
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);

            }
            
            // Controls must exist before uploadState touches them. GetFtpInfo loads the FTP
            // address and login that every upload thread uses.
            InitializeComponent();
            GetFtpInfo();
            DataContext = productList;

             // The upload-result filter stays hidden until push shows it after an upload finishes.
             uploadState(false);

          
        }

        /// <summary>
        /// Reads only the first row of the FTP settings table; an empty table throws when indexing
        /// row 0, which fails page construction.
        /// </summary>
        private void GetFtpInfo()
        {
            PhotoCenterBLL ftbll = new PhotoCenterBLL();
            DataTable dt = ftbll.GetFtpInfo();
            WaterMarkFtpPath = dt.Rows[0]["FTP_ADDRESS"].ToString() + ":" + dt.Rows[0]["FTP_PORT"].ToString();
            WaterMarkFtpUserName = dt.Rows[0]["FTP_NAME"].ToString();
            WaterMarkFtpUserPwd = dt.Rows[0]["FTP_PWD"].ToString();
        }

        /// <summary>
        /// Shows or collapses the upload-result label and filter combo together.
        /// </summary>
        private void uploadState(bool b)
        {
            txt_isupload.Visibility = b ? Visibility.Visible : Visibility.Collapsed;
            cmb_isUpload.Visibility = b ? Visibility.Visible : Visibility.Collapsed;
        }

        // 上传文件夹
        private void uploadfolder(bool isRefresh,bool Interface)
        {
            // Any exception raised directly in this method is caught and ignored, leaving whatever
            // lists had already been cleared or partly refilled.
            try
            {
                // A new folder is chosen when this is not a refresh or no folder has been picked
                // yet; cancelling returns before any list is cleared.
                if (!isRefresh || (foldPath==string.Empty))
                {
                    System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog { Description = "请选择文件路径" };
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        foldPath = dialog.SelectedPath;
                        lblUpLoad.Text = foldPath;
                    }
                    else
                    {
                        return;
                        
                    }
                }
                // The lists are cleared and errorPro recreated so a reload shows only the current
                // folder's products and size errors.
                imageList1.Clear();

                productList.Clear();

                errorPro = new Dictionary<string, string>();

                // 获取输入的路径记录图片
                DirectoryInfo SourceDiretory = new DirectoryInfo(foldPath);
                List<ShortProduct> listShortPro = new List<ShortProduct>();
                DirectoryInfo[] dirList = SourceDiretory.GetDirectories();
                // Only immediate subfolders are read, and files directly under the root are
                // ignored.
                foreach (DirectoryInfo item in dirList)
                {
                    string[] proCode = item.Name.Split('@');
                    // The last two '@' segments are the product code and colour code. For example
                    // "A@P1@01" gives product P1 and colour 01, while "P1@01" has only two
                    // segments and is skipped.
                    if (proCode.Length > 2)
                    {
                        ShortProduct shortPro = new ShortProduct();
                        shortPro.productCode = proCode[proCode.Length - 2];
                        shortPro.colorCode = proCode[proCode.Length - 1];
                        shortPro.isModel = "0";
                        listShortPro.Add(shortPro);
                        imageList1.Add(item.FullName, item.Name);
                    }
                }


                //根据Code信息查询商品信息

                //获取商品信息
                string postIp = ConfigurationManager.AppSettings["GetProduct"];
                // The query and folder scan run inside MainWindow.LoadingData with a busy message,
                // and grid and list changes are sent to the UI through Dispatcher.BeginInvoke.
                MainWindow.LoadingData((obj, args) =>
                {
                    // All parsed codes go in one request to the GetProduct address, and listGrs is
                    // replaced by the reply.
                    string postJson = DataHelper.Json.JsonSerializerBySingleData(listShortPro);
                    listGrs = wsbll.getProductInfoBySpuAndColor(postIp, postJson);

                    //将商品信息对应到图片信息
                    foreach (GoodsRecevieServiceModel item in listGrs.data)
                    {
                        // Finds the first folder whose last two '@' segments equal the product's
                        // sid and colour. Products with no such folder get no entry in
                        // productList.
                        string key = imageList1.Where(t => t.Value.Split('@')[t.Value.Split('@').Length - 2] == item.product_sid && t.Value.Split('@')[t.Value.Split('@').Length - 1] == item.colorCode).Select(t => t.Key).FirstOrDefault();
                        if (key != null)
                        {
                            List<PictureUploadInfo> pictureInfo = new List<PictureUploadInfo>();
                            List<PictureUploadInfo> pictureInfo_FTP = new List<PictureUploadInfo>();
                            // 获取商品下面的所有图片
                            DirectoryInfo di = new DirectoryInfo(key);
                            // Every file in the folder is opened as an image, so a file that
                            // System.Drawing cannot read throws and ends the scan for all
                            // remaining products.
                            FileInfo[] fileList = di.GetFiles();
                            // 图片潘定
                            PictureUpload pictureUpload = new PictureUpload
                                                              {
                                                                  productInfo = item,
                                                                  pictureInfo = pictureInfo,
                                                                  pictureInfo_FTP = pictureInfo_FTP
                                                              };
                            string p = string.Empty;
                            string Path = string.Empty;
                            foreach (FileInfo file in fileList)
                            {
                                System.Drawing.Image picFile = System.Drawing.Image.FromFile(file.FullName);
                                // Images must be exactly 1000x1000 pixels. Any other size marks
                                // the whole product red and adds the file name to p; Path keeps
                                // the folder path without the trailing backslash and file name.
                                if (picFile.Width != 1000 || picFile.Height != 1000)
                                {
                                    pictureUpload.titleColor = "Red";
                                    pictureUpload.errorMeg = "图片尺寸错误";
                                    Path = file.FullName.Substring(0, (file.FullName.IndexOf(file.Name) - 1));
                                    p = p + file.Name + " , ";
                                }
                                // Each image is disposed at once so its file is not left locked by
                                // System.Drawing.
                                picFile.Dispose();

                                // Every file is listed, wrong-size ones included; ParentData lets
                                // checkbox handlers reach the product.
                                PictureUploadInfo info = new PictureUploadInfo { picURL = file.FullName, ParentData = pictureUpload };
                                pictureInfo.Add(info);
                            }
                            // Cuts the last two characters of the " , " separator, so "a.jpg ,
                            // b.jpg , " becomes "a.jpg , b.jpg " and the later Split(',') counts 2
                            // files.
                            p = string.IsNullOrEmpty(p) ? string.Empty : p.Substring(0, p.Length - 2);
                            // Any earlier entry under the same key is removed so the Add below
                            // cannot throw on a duplicate key.
                            foreach (KeyValuePair<string, string> item1 in errorPro)
                            {
                                if (item1.Key.Equals(item.product_name + "_" + item.modelCode + "_" + item.colorCode))
                                {
                                    errorPro.Remove(item.product_name + "_" + item.modelCode + "_" + item.colorCode);
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(p))
                            {
                                errorPro.Add(item.product_name + "_" + item.modelCode + "_" + item.colorCode, Path + "  下的 " + p.Split(',').Length + " 个图片尺寸错误,如下：\n" + p);
                            }
                            // Products are added whether or not their images are the right size;
                            // errorPro carries the size problems.
                            productList.Add(pictureUpload);

                        }
                    }
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                    {
                        // Every returned product starts checked, so a plain upload takes all
                        // matched folders.
                        foreach (GoodsRecevieServiceModel item in listGrs.data)
                        {
                            item.isChecked = true;
                        }
                        dataGrid1.Items.Refresh();
                       
                        PictureListBox.Items.SortDescriptions.OrderBy(x => x.Direction);
                        PictureListBox.Items.Refresh();
                        if (errorPro != null && errorPro.Count > 0)
                        {
                            // Joins the errors as a numbered list, one blank-line-separated entry
                            // per product, and shows them in a modal window.
                            string str = string.Empty;
                            int i = 1;
                            foreach (KeyValuePair<string, string> item in errorPro)
                            {
                                str = str + "\n";
                                str = str + i.ToString() + " . ";
                                str = str + item.Value;
                                str = str + "\n";
                                i++;
                            }
                            var win = new MultiLinemessageWindow(str + "\n", "提示！",errorPro);
                            win.ShowDialog();
                        }
                    });
                }, "正在查询,请稍候...");
            }
            catch (Exception)
            {
            }

        }



        private void Button_Click_SCWJJ(object sender, RoutedEventArgs e)
        {
            // Always opens the folder dialog, because isRefresh is false.
            uploadfolder(false, true);
        }

        private void btn_checked_Click(object sender, RoutedEventArgs e)
        {
            // Sets every product's isChecked to the toggle button's state, then redraws both
            // lists.
            if (btn_checked.IsChecked == true)
            {
                foreach (GoodsRecevieServiceModel item in listGrs.data)
                {
                    item.isChecked = true;
                }
            }
            else
            {
                foreach (GoodsRecevieServiceModel item in listGrs.data)
                {
                    item.isChecked = false;
                }
            }

            dataGrid1.Items.Refresh();
            PictureListBox.Items.Refresh();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {

            // The checkbox's DataContext must be a PictureUploadInfo; its parent's selectCount
            // goes up by 1 when checked and down by 1 when unchecked.
            CheckBox cbx = sender as CheckBox;
            PictureUploadInfo PUI = cbx.DataContext as PictureUploadInfo;
             PictureUpload UploadProInfo =PUI.ParentData;

             if (cbx.IsChecked == true)
             {
                 UploadProInfo.selectCount = UploadProInfo.selectCount + 1;
             }
             else
             {
                 UploadProInfo.selectCount = UploadProInfo.selectCount - 1;
             }
            
        }
       
        /// <summary>
        /// Rebuilds both picture lists for the product on the clicked button's Tag, from the
        /// picList already held in memory and from the local folder.
        /// </summary>
        private void Button_Click_Refresh(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            GoodsRecevieServiceModel grs = btn.Tag as GoodsRecevieServiceModel;


            MainWindow.LoadingData((obj, args) =>
            {
                foreach (PictureUpload P in productList)
                {
                    if (P.productInfo == grs)
                    {
                        P.pictureInfo_FTP.Clear();

                        foreach (PicInfo item in P.productInfo.picList)
                        {
                            // The server list is rebuilt from picList; isMain "0" marks the main
                            // picture, and a fresh Guid query string makes each refreshed URL
                            // different from the last one.
                            P.pictureInfo_FTP.Add(new PictureUploadInfo { picURL = httpIP + item.imgURL+"?"+Guid.NewGuid(), ParentData = P ,picSid=item.picSid, isMainPic = item.isMain == "0" ? true : false});

                        }

                        // The folder is taken from the first local picture's path, so the product
                        // must already have at least one local picture or indexing [0] throws.
                        DirectoryInfo di = new DirectoryInfo(P.pictureInfo[0].picURL.Substring(0, P.pictureInfo[0].picURL.LastIndexOf("\\")));
                        FileInfo[] fileList = di.GetFiles();

                        P.pictureInfo.Clear();
                        // Local selections are reset because every local entry is recreated
                        // unchecked.
                        P.selectCount = 0;
                        foreach (FileInfo file in fileList)
                        {
                            PictureUploadInfo info = new PictureUploadInfo { picURL = file.FullName, ParentData = P };
                            P.pictureInfo.Add(info);
                        }
                    }
                }
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate()
                {
                    PictureListBox.Items.Refresh();
                });

            }, "正在加载,请稍候...");

        }

        /// <summary>
        /// Makes the first checked server picture of the clicked product its main picture, then
        /// returns after that one request whether it succeeded or not.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {

            Button btn = sender as Button;
            GoodsRecevieServiceModel grs = btn.Tag as GoodsRecevieServiceModel;

            foreach (PictureUpload p in productList)
            {
                if (p.productInfo == grs)
                {
                    foreach (PictureUploadInfo item in p.pictureInfo_FTP)
                    {
                        if (item.isChecked)
                        {
                            List<UpdateImgMain> listUpdateImgMain = new List<UpdateImgMain>();
                            UpdateImgMain updateImgMain = new UpdateImgMain();
                            updateImgMain.sid = item.picSid;
                            // Recovers the relative path by removing httpIP and the query string.
                            // For example httpIP + "catalog/D/P1_01/P1_01_3.jpg?g" gives url
                            // "catalog/D/P1_01/P1_01_3.jpg" and picName "P1_01_3.jpg".
                            string url = item.picURL.Replace(httpIP, "");
                            url = url.Substring(0, url.LastIndexOf("?"));
                            updateImgMain.url = url;
                            updateImgMain.picName = url.Substring(updateImgMain.url.LastIndexOf("/") + 1);
                            listUpdateImgMain.Add(updateImgMain);
                            UpdateImgState updateImgState = new UpdateImgState();
                            updateImgState.type = "2";//设置主图类标识
                            updateImgState.data = listUpdateImgMain;
                            string urlMain=ConfigurationManager.AppSettings["UpdateImgState"];
                            string postJsonMain = DataHelper.Json.JsonSerializerBySingleData(updateImgState);
                            // Type "2" asks the service to set the main picture, and success is
                            // detected only by the reply text containing "true".
                            string state = wsbll.updatePrctureInfoBySid(urlMain, postJsonMain);
                            if (state.Contains("true"))
                            {
                                // Only one picture stays flagged main in the display list, and
                                // picList is brought into line using "0" for main and "1" for the
                                // others.
                                foreach (var item1 in p.pictureInfo_FTP)
                                {
                                    item1.isMainPic = false;
                                }

                                item.isMainPic = true;
                                foreach (var items in p.productInfo.picList)
                                {
                                    if (items.imgURL == updateImgMain.url)
                                    {
                                        items.isMain = "0";
                                    }
                                    else
                                    {
                                        items.isMain = "1";
                                    }
                                }

                                MessageWindow win = new MessageWindow("设置成功", "提示！");
                                win.Show();                             
                            }
                            else
                            {
                                ErrorMessageWindow win = new ErrorMessageWindow("设置失败", "提示！");
                                win.Show();
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the checked server pictures of the clicked product through the UpdateImgState
        /// service with type "4".
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            GoodsRecevieServiceModel grs = btn.Tag as GoodsRecevieServiceModel;
            PictureUpload p = btn.DataContext as PictureUpload;
            foreach (PictureUpload item in productList)
            {
                if (item.productInfo == grs)
                {
                    foreach (PictureUploadInfo item1 in item.pictureInfo_FTP)
                    {
                        // The whole request is refused if any checked picture is the main one, so
                        // a product's main picture cannot be deleted here.
                        if (item1.isMainPic && item1.isChecked)
                        {

                            var win = new PromptMessageWindow("主图不可删除", "提示！");
                            win.Show();
                            return;
                        }
                    }
                    List<UpdateImgMain> lim = new List<UpdateImgMain>();
                    foreach (PictureUploadInfo items in item.pictureInfo_FTP)
                    {
                        if (items.isChecked)
                        {
                            // The button's own DataContext is assumed to be the PictureUpload
                            // whose selection count is being reduced; one is taken off for each
                            // checked picture.
                            p.selectCount = p.selectCount - 1;
                            UpdateImgMain UpdateInfo = new UpdateImgMain();
                            UpdateInfo.sid = items.picSid;
                            lim.Add(UpdateInfo);
                        }
                    }
                    if (!(lim.Count > 0))
                    {

                        var win = new PromptMessageWindow("请选择要删除的图片", "提示！");
                        win.Show();
                        return;
                    }
                    UpdateImgState UpdateImgSate = new UpdateImgState();
                    UpdateImgSate.type = "4";
                    UpdateImgSate.data = lim;
                    var url =ConfigurationManager.AppSettings["UpdateImgState"];
                    string postJson = DataHelper.Json.JsonSerializerBySingleData(UpdateImgSate);
                    string s = wsbll.updatePrctureInfoBySid(url, postJson);
                    // Only when the reply contains "true" are the checked pictures removed from
                    // picList, matched by URL without httpIP and query string, and then from the
                    // display list.
                    if (s.Contains("true"))
                    {
                        foreach (PictureUploadInfo ftpItem in item.pictureInfo_FTP)
                        {               
                            if (ftpItem.isChecked)
                            {
                                string ftpUrl = ftpItem.picURL.Replace(httpIP, "");
                                if (ftpUrl.Contains("?"))
                                {
                                    ftpUrl = ftpUrl.Substring(0, ftpUrl.LastIndexOf("?"));
                                }
                                item.productInfo.picList.RemoveAll(t => t.imgURL == ftpUrl);
                            }
                        }
                        item.pictureInfo_FTP.RemoveAll(t => t.isChecked);
                        var win = new MessageWindow("删除成功", "提示！");
                        win.Show();
                        PictureListBox.Items.Refresh();
                        return;
                    }
                    else
                    {
                        var win = new ErrorMessageWindow("删除失败", "提示！");
                        win.Show();
                        return;
                    }

                }
            }
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            // Reloads the product list from the folder already chosen, opening the dialog only if
            // none was chosen yet.
            uploadfolder(true, true);
        }
       
        /// <summary>
        /// Starts an upload of every checked product's local images and hands the work to
        /// per-folder threads and the push monitor.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (errorPro != null && errorPro.Count > 0)
            {
                var win = new MessageYesOrNoWindow("有些图片尺寸错误，是否继续上传图片？", "提示！");
                bool? res = win.ShowDialog();
                // Answering no reloads the folder and stops. Answering yes goes on, and wrong-size
                // folders are still rejected by the checks below.
                if (res == false)
                {
                    
                    uploadfolder(true, true);  
                    return;
                }
            }

            #region 读取物理路径和图片信息
            // Only products whose checkbox is set are uploaded; with none checked the user is told
            // and nothing starts.
            List<PictureUpload> slp = productList.Where(t => t.productInfo.isChecked == true).ToList();
            if (slp.Count <= 0)
            {
                var win = new PromptMessageWindow( "请选择上传的图片！", "提示！");
                win.Show();
                return;
            }
            foreach (PictureUpload pl in slp)
            {
            
                foreach (PictureUploadInfo ld in pl.pictureInfo)
                {
                    string s = ld.picURL;
                    string picName = s.Substring(s.LastIndexOf("\\") + 1);
                    if (!imageList.ContainsKey(s))
                    {
                        imageList.Add(s, picName);
                    }
                }
            }

            if (!(imageList.Count > 0))
            {
                var win = new PromptMessageWindow("请选择上传的图片！", "提示！");
                win.Show();
                return;
            }
            #endregion

            // 获取本地压缩图片路径地址,删除之前生成的文件.如有需求,可不删除,不影响操作
        
            string path = Directory.GetCurrentDirectory() + "\\sizeImg";
            // The resize folder is emptied so the final stage uploads only copies made in this
            // run.
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
                
            }



            // All counters, results and failure lists are reset before the first thread starts,
            // because the threads and push read them to decide completion.
            ReadCount = 0;
            ReadFailsCount = 0;
            ReadSizeCount = 0;
            ReadSizeFailsCount = 0;
            SizeImgCount = 0;
            IsPcm = false;
            ImgSunCount = imageList.Count;
            dicFialSize.Clear();
            dicFialWeight.Clear();
            listUploaded.Clear();
            listImgFailName.Clear();
            //根据文件夹中的不同商品信息，将其分为多个线程
            Dictionary<string, string> dicNew = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in imageList)
            {
                string key = item.Key.Substring(0, item.Key.LastIndexOf("\\"));
                string value = key.Substring(key.LastIndexOf("\\") + 1);

                if (!dicNew.ContainsKey(key))
                {
                    dicNew.Add(key,value);
                }
            }
            // Folders already uploaded on this page are dropped, their file counts come off the
            // expected total, and push reports them.
            foreach (string sl in listUpedPro)
            {
                if (dicNew.ContainsKey(sl))
                {
                    dicNew.Remove(sl);
                    DirectoryInfo di = new DirectoryInfo(sl);
                    ImgSunCount -= di.GetFiles().Count();
                    listUploaded.Add(sl);
                }
            }
            Dictionary<string, string> dict = new Dictionary<string, string>();
             //判断图片的尺寸或大小是否符合规定,若尺寸或者大小出现异常,弹出提示框
             foreach (KeyValuePair<string, string> item in dicNew)
             {
                 bool isErr = false;
                 DirectoryInfo di = new DirectoryInfo(item.Key);
                 FileInfo[] fileList = di.GetFiles();
                 // Stops at the first bad file in a folder; the whole folder is then excluded and
                 // its full file count removed from ImgSunCount.
                 foreach (FileInfo file in fileList)
                 {
                     System.Drawing.Image picFile = System.Drawing.Image.FromFile(file.FullName);

                     // Wrong-size folders are caught here even if the user chose to continue at
                     // the prompt.
                     if (picFile.Width != 1000 || picFile.Height != 1000)
                     {
                         picFile.Dispose();
                         isErr = true;
                         ImgSunCount -= fileList.Count();
                         dicFialSize.Add(item.Key, file.Name);
                         break;
                     }
                     picFile.Dispose();
                     // Integer division by 1024 means the limit is passed only from 1025 KB. A
                     // 1,049,599-byte file gives 1024 and passes, while 1,049,600 bytes gives 1025
                     // and is rejected.
                     double i = ((file.Length) / 1024);
                     if (i > 1024)
                     {
                         isErr = true;
                         ImgSunCount -= fileList.Count();
                         dicFialWeight.Add(item.Key, file.Name);
                         break;
                     }
                 }
                 // A passing folder is marked as uploaded in listUpedPro right away, before its
                 // upload has run, so a later click skips it even if that upload fails.
                 if (!isErr) 
                 {
                     dict.Add(item.Key, item.Value);
                     listUpedPro.Add(item.Key);
                 }
             }

             // Counts the folders left after rejections; if none remain only a prompt is shown and
             // no threads start.
             if (!((dicNew.Count-(dicFialSize.Count+dicFialWeight.Count)) > 0))
             {
                 var win = new PromptMessageWindow("没有可上传的商品文件夹", "提示");
                 win.Show();
             }
             else
             {
                 if (dict.Count > 0)
                 {
                     // Each passing folder gets its own foreground thread, started with a
                     // one-entry dictionary that UpLoadFileFtp reads.
                     MainWindow.LoadingDataImg((obj, args) =>
                     {
                         foreach (KeyValuePair<string, string> item in dict)
                         {
                             Dictionary<string, string> dicImg = new Dictionary<string, string>();
                             dicImg.Add(item.Key, item.Value);
                             try
                             {
                                 Thread thread = new Thread(UpLoadFileFtp);
                                 thread.Start(dicImg);

                             }
                             catch (Exception)
                             {
                                 Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                                  {
                                      var winrr = new ErrorMessageWindow("上传失败", "警告");
                                      winrr.Show();
                                  });
                             }

                         }
                     },"正在准备上传,请稍候...");
                      // The push monitor runs as a background thread, so it does not keep the
                      // process alive while it waits for IsPcm.
                      new Thread(push) { IsBackground = true }.Start();
                 }
             }    

          
        }

        /// <summary>
        /// Polls IsPcm in a loop until the final upload stage sets it, then reports everything once
        /// and ends.
        /// </summary>
        void push( )
        {
            bool state = true;

            while (state)
            {

                if (IsPcm == true)
                {
                   
                    state = false;

                    if (listFailProduct_sid.Count > 0)
                    {
                        for (int i = 0; i < listFailProduct_sid.Count; i++)
                        {
                            // i is copied so each queued message reads its own index instead of
                            // the loop variable's final value.
                            int index = i;
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                            {
                                ErrorMessageWindow win1 = new ErrorMessageWindow("回传商品ID：" + listFailProduct_sid[index].productCode + ",色系编码：" + listFailProduct_sid[index].colorCode + "失败！"+listFailProduct_sid[index].errorMsg, "警告！");
                                win1.Show();
                            });
                        }                      
                    }

                    if (listImgFailName.Count > 0)
                    {
                        string strFialImgName = "";
                        for (int i = 0; i < listImgFailName.Count; i++)
                        {
                            strFialImgName = strFialImgName + listImgFailName[i] + ",";
                        }
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                        {
                            // The names are joined with trailing commas, and the last comma is cut
                            // off before display.
                            ErrorMessageWindow win1 = new ErrorMessageWindow("上传图片：" + strFialImgName.Substring(0, strFialImgName.Length-1) + "失败", "警告！");
                            win1.Show();
                        });
                    }               

                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                    {
                        MainWindow.StopImgTimer();

                        // Success counts originals plus resized copies, and the failure count adds
                        // both failure counters.
                        MessageWindow win = new MessageWindow("上传成功（" + (ReadCount + ReadSizeCount) +")个，还有（"
                            + (ReadSizeFailsCount + ReadFailsCount) + "）个未上传成功！", "提示！");
                        win.Show();

                        // Emptied so the next run's final-stage check counts only that run's
                        // resize folders.
                        listSizeImgUrl.Clear();

                        uploadState(true);

                        // A product is marked uploaded if any payload in listProForPicModel1 has
                        // its sid and colour, and failed otherwise. With that list empty the
                        // existing value is left unchanged.
                        foreach (PictureUpload PU in productList)
                        {
                            foreach (ProductForPhoto item in listProForPicModel1)
                            {
                                if (PU.productInfo.product_sid.Equals(item.productCode) && PU.productInfo.colorCode.Equals(item.colorCode))
                                {
                                    PU.productInfo.IsUpload = "成功";
                                    break;
                                }else
                                { 
                                    PU.productInfo.IsUpload = "失败";
                                }
                            }
                        }
                        // Queued from inside a UI-thread callback, so the grid redraws after this
                        // callback finishes.
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                        {
                            dataGrid1.Items.Refresh();
                        });

                        foreach (string item in listUploaded)
                        {
                            var winu = new PromptMessageWindow(item + "的商品文件夹已上传", "提示");
                            winu.Show();
                        }
                        foreach (var item in dicFialWeight)
                        {
                            ErrorMessageWindow win1 = new ErrorMessageWindow("上传失败！文件夹：" + item.Key + "内的图片:" + item.Value + "大小不得超过1M", "提示");
                            win1.Show();
                        }
                    });
                }
            }

        }

        /// <summary>
        /// Thread body for one folder. It uploads each image under a new number, writes resized
        /// copies, and adds a payload; the thread that completes the counts also runs the final
        /// stage.
        /// </summary>
        public void UpLoadFileFtp(object obj)
        {
            Dictionary<string, string> imageList = obj as Dictionary<string, string>;

            try
            {
                // A LIST request against the FTP root checks the login first; on failure this
                // thread shows a warning and returns without uploading or counting its images.
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create("ftp://" + WaterMarkFtpPath);
                ftpRequest.UseBinary = true;
                ftpRequest.Credentials = new NetworkCredential(WaterMarkFtpUserName, WaterMarkFtpUserPwd);
                ftpRequest.Method = "LIST";
                WebResponse response = ftpRequest.GetResponse();
                response.Close();
            }
            catch (Exception ex)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                {
                    ErrorMessageWindow win = new ErrorMessageWindow("链接图片服务器失败！", "警告");
                    win.Show();
                });
                return;

            }

            // 拼接本地目录(一样)
            string ftpip = "ftp://";
            // Each thread gets a one-entry dictionary, so the append to this path below runs once
            // per thread.
            string localfullpath = Directory.GetCurrentDirectory() + "\\sizeImg\\";
            foreach (KeyValuePair<string, string> item in imageList)
            {
                int count = 0;
                // Finds the product whose folder name contains "@sid@colour" and takes its
                // existing server pictures; new numbers continue after the largest one.
                List<PicInfo> listPicInfo = (productList.Where(t => item.Value.Contains("@" + t.productInfo.product_sid + "@" + t.productInfo.colorCode)).Select(t => t.productInfo.picList).FirstOrDefault());
                //获取该商品最大图片编号
                string max = listPicInfo.OrderByDescending(t => t.imgURL).Select(t => t.imgURL).FirstOrDefault();
                if (!string.IsNullOrEmpty(max))
                {
                    string photoCoding0 = max.Substring(max.LastIndexOf("/") + 1);
                    // The number is the text after the last '_', with the extension removed. For
                    // example "catalog/D/P1_01/P1_01_7.jpg" gives 7, so this folder's images
                    // become P1_01_8, P1_01_9 and so on.
                    count = Convert.ToInt16(photoCoding0.Substring(photoCoding0.LastIndexOf("_") + 1).ToUpper().Replace(".JPG", "").Replace(".JPEG", "").Replace(".PNG", ""));
                }


                string time = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                string Date = DateTime.Now.ToString("yyyy/MM/dd");
                string dt = DateTime.Now.ToString("yyyyMMdd");
                DirectoryInfo di = new DirectoryInfo(item.Key);
                FileInfo[] fileList = di.GetFiles();
                // Makes sure the dated folder catalog/yyyyMMdd exists on the server before
                // uploading into it.
                string serverFullPath = ftpip + WaterMarkFtpPath + "/catalog/" + dt;

                uri = serverFullPath;

                string serverFullPath1 = DealFile(uri, WaterMarkFtpUserName, WaterMarkFtpUserPwd);


                #region PCM回传 商品展示图片数据结构声明
                // One payload per folder, with type "2" and the login name, collecting an entry
                // for each picture uploaded.
                string[] productArray = item.Value.Split('@');
                string productCode = productArray[productArray.Length - 2];
                ProductForPhoto productForPhotoModel = new ProductForPhoto();
                productForPhotoModel.productCode = productCode;
                productForPhotoModel.colorCode = productArray[productArray.Length - 1];
                productForPhotoModel.type = "2";
                productForPhotoModel.actionPerson = CommonWayClass.modLoginInfor.LoginName;
                #endregion

                // The local resize folder is sizeImg\product_colour.
                localfullpath = localfullpath + productForPhotoModel.productCode + "_" + productForPhotoModel.colorCode; ;
                // The lock covers the following if statement, keeping the shared list free of
                // duplicate paths.
                lock (UploadLock)
                if (!listSizeImgUrl.Contains(localfullpath))
                {
                    listSizeImgUrl.Add(localfullpath);
                }
                foreach (FileInfo file in fileList)
                {
                    #region 循环上传某一商品文件夹下的图片
                    string extension = file.Name.Substring(file.Name.LastIndexOf('.') + 1);//图片扩展名

                    // Only jpg, jpeg and png files, in any letter case, are uploaded; anything
                    // else is left out of the expected total.
                    if (extension.ToLower() == "jpg" || extension.ToLower() == "jpeg" || extension.ToLower() == "png")
                    {
                        #region Pcm展示图片信息 数据结构声明
                        /**
                         * 组织向pcm回传的图片数据集合 添加一张图片信息 非最后一张回传一次（附带商品ID和色系）
                         *              
                         * */
                        Pictures pictrueInfo = new Pictures();
                        pictrueInfo.ProductID = productCode;
                        #endregion

                        //获取图片自定义编码 根据商品编码和色系定义
                        string photoDefind = item.Value.Split('@')[item.Value.Split('@').Length - 2] + "_" + item.Value.Split('@')[item.Value.Split('@').Length - 1];
                        #region 服务器路径 图片路径 生成服务器的存储路径
                        /**
                        * 生成服务器的存储路径 
                        * 格式 : 根目录/catalog/20130913/photoDefind(商品自定义编码)/photoDefind_encoding(编号).扩展名 
                        */
                        string serverFullPathLast = uri + "/" + photoDefind;//图片文件夹路径
                        DealFile(serverFullPathLast, WaterMarkFtpUserName, WaterMarkFtpUserPwd);
                        // Numbers go up by one per image, whether or not that image's upload
                        // succeeds.
                        count++;
                        string fileName = photoDefind + "_" + count;
                        string fileAllName = fileName + Path.GetExtension(file.Name);//新图片名

                        string localLast = serverFullPathLast + "/" + fileAllName;//新图片路径

                        // Resized copies are written before the upload, so they exist even when
                        // the original fails to upload.
                        SizeImage(fileName, file.FullName,localfullpath);

                        #endregion

                        // The lock covers the success branch and the lock after else covers the
                        // failure branch, so counters and shared lists change under UploadLock
                        // either way.
                        if (CreateFile(localLast, WaterMarkFtpUserName, WaterMarkFtpUserPwd, file))
                        lock (UploadLock)
                        {

                            ReadCount++;

                            #region 添加PCM图片回传数据
                            System.Drawing.Image picFile = System.Drawing.Image.FromFile(file.FullName);

                            // 把大缩图的地址以及小缩图的地址存入数据库
                                pictrueInfo.width = picFile.Width.ToString();
                                pictrueInfo.height = picFile.Height.ToString();
                                picFile.Dispose();
                                pictrueInfo.PhotoCoding = Guid.NewGuid().ToString().ToLower();
                                pictrueInfo.PhotoName = fileAllName;
                                pictrueInfo.PhotoType = extension;
                                pictrueInfo.PictureLocation = "catalog/" + dt + "/" + photoDefind;
                                pictrueInfo.LogicalAddress = "catalog/" + dt + "/" + photoDefind + "/" + fileAllName;
                                pictrueInfo.UploadDate = Date;
                                pictrueInfo.UploadTime = time;
                                pictrueInfo.UploadUser = CommonWayClass.modLoginInfor.LoginName;
                                pictrueInfo.PictureOrder = count;
                                pictrueInfo.colorCode = productForPhotoModel.colorCode;
                                pictrueInfo.source = "photo";
                                pictrueInfo.IsModlePic = "0";
                                // Only number 1 becomes the main picture ("0"). It is used only
                                // when the product had no earlier pictures; otherwise every new
                                // picture is "1".
                                if (count == 1)
                                {
                                    pictrueInfo.IsMaster = "0";
                                    listMainImg.Add(fileAllName);
                                }
                                else
                                {
                                    pictrueInfo.IsMaster = "1";
                                }
                                pictrueInfo.isThumbnail = "1";

                                listPicModel.Add(pictrueInfo);

                                PhotoSeviceModel photoInfo = new PhotoSeviceModel();
                                photoInfo.photoCode = pictrueInfo.PhotoCoding;
                                photoInfo.url = pictrueInfo.LogicalAddress;
                                photoInfo.number = count.ToString();
                                photoInfo.isModel = "0";
                                photoInfo.isMain = pictrueInfo.IsMaster;
                                photoInfo.isThumbnail = pictrueInfo.isThumbnail;
                                photoInfo.photoName = pictrueInfo.PhotoName;
                                photoInfo.width = pictrueInfo.width;
                                photoInfo.height = pictrueInfo.height;
                                // isModel "0" marks this entry as an original in the payload,
                                // while resized copies get "1" in the final stage.
                                productForPhotoModel.pictureList.Add(photoInfo);
                                Console.WriteLine(pictrueInfo.LogicalAddress);

                            #endregion

                        }
                        else
                        lock (UploadLock)
                        {
                            ReadFailsCount++;
                            listImgFailName.Add(file.Name);
                        }
                    }
                    else
                    {
                        //不上传的文件不计入总数
                        lock (UploadLock) ImgSunCount--;
                    }
                    // Send priority makes the progress text update ahead of other queued UI work.
                    Dispatcher.BeginInvoke(DispatcherPriority.Send, (ThreadStart)delegate()
                    {
                        MainWindow.LoadingPage.ChengeInfo("正在上传展示图片,共 " + ImgSunCount + "张 已上传 " + ReadCount + " 张");
                    });
                    #endregion
                }
                // The payload is added after all of the folder's images, even when some or all
                // uploads failed.
                lock (UploadLock)
                {
                    listProForPicModel.Add(productForPhotoModel);
                    listProForPicModel1.Add(productForPhotoModel);
                }

            }

            #region 上传缩图，发送pcm数据
            //数据上传对应的服务器中，只由最后完成的线程执行一次（各商品都已加入listProForPicModel，执行后清空）
            lock (UploadLock)
            if (ReadFailsCount + ReadCount == ImgSunCount && listProForPicModel.Count == listSizeImgUrl.Count)
            {
                #region 缩图上传给对应商品物理机路径
                foreach (string url in listSizeImgUrl)
                {
                    DirectoryInfo di = new DirectoryInfo(url);

                    FileInfo[] fileList = di.GetFiles();
                    
                    foreach (FileInfo file in fileList)
                    {
                        #region 循环上传某一商品文件夹下的图片
                        //获取扩展名
                        string extension = Path.GetExtension(file.Name);
                        Pictures p = new Pictures();
                        // Resized names look like "P1_01_8.resize_to.400x400.jpg"; splitting on
                        // '_' gives "P1", "01", "8.resize", … so product codes must not contain
                        // '_'.
                        string[] str = file.Name.Split('_');
                        string productCode = str[0];
                        p.ProductID = productCode;

                        string serverFullPathLast = uri + "/" + productCode + "_" + str[1];//文件夹路径
                        string localLastThu = serverFullPathLast + "/" + file.Name;//压缩图路径

                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                        {
                            MainWindow.LoadingPage.ChengeInfo("正在上传压缩图片,共 " + SizeImgCount + "张 已上传 " + ReadSizeCount + " 张");
                        });
                        // Resized copies go into the same server folder as their originals, under
                        // the last value of uri.
                        if (CreateFile(localLastThu, WaterMarkFtpUserName, WaterMarkFtpUserPwd, file))
                        {
                            #region 判断图片是否上传成功
                            //获取上传生成的物理文件大小
                            BinaryReader reader = new BinaryReader(File.Open(file.FullName, FileMode.Open));
                            FileInfo f = new FileInfo(file.FullName);

                            byte[] data = reader.ReadBytes((int)f.Length);
                            reader.Close();

                            var bitmap = new BitmapImage();
                            bitmap.BeginInit();
                            bitmap.StreamSource = new MemoryStream(data);
                            bitmap.EndInit();

                            p.width = bitmap.Width.ToString();
                            p.height = bitmap.Height.ToString();
                            p.PhotoCoding = Guid.NewGuid().ToString().ToLower();
                            p.PhotoName = file.Name;
                            p.PhotoType = extension;
                            string dt = DateTime.Now.ToString("yyyyMMdd");
                            p.PictureLocation = "catalog/" + dt + "/" + str[0] + "_" + str[1];
                            //把大图的地址以及小图的地址存入数据库
                            p.LogicalAddress = "catalog/" + dt + "/" + str[0] + "_" + str[1] + "/" + file.Name;
                            string Date = DateTime.Now.ToString("yyyy/MM/dd");
                            p.UploadDate = Date;
                            string time = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                            p.UploadTime = time;
                            p.UploadUser = CommonWayClass.modLoginInfor.LoginName;
                            p.PictureOrder = Convert.ToInt16(str[2].Replace(".resize", ""));
                            p.colorCode = str[1];
                            p.source = "photo";

                            // Resized copies default to non-main. One whose original name, rebuilt
                            // as "P1_01_8.jpg", is in listMainImg becomes main, and its thumbnail
                            // flag is changed to "0".
                            p.IsMaster = "1";
                            p.isThumbnail = "1";  
                            //确认是否为主图
                            for (int i = 0; i < listMainImg.Count; i++)
                            {
                                if (listMainImg[i] == str[0] + "_" + str[1] + "_" + str[2].Replace(".resize", "") + extension)
                                {
                                    p.IsMaster = "0";
                                    p.isThumbnail = "0";//缩图标识改为主图标识
                                }
                            }
                           
                            listPicModel.Add(p);

                            // The copy is attached to its product's payload with isModel "1"; a
                            // copy with no matching payload is still kept in listPicModel.
                            ProductForPhoto proInfo = listProForPicModel.Where(t => t.productCode == str[0] && t.colorCode == str[1]).FirstOrDefault();

                            if (proInfo != null)
                            {
                                PhotoSeviceModel photoInfo = new PhotoSeviceModel();
                                photoInfo.photoCode = p.PhotoCoding;
                                photoInfo.url = p.LogicalAddress;
                                photoInfo.number = p.PictureOrder.ToString();
                                photoInfo.isModel = "1";
                                photoInfo.isMain = p.IsMaster;
                                photoInfo.isThumbnail = p.isThumbnail;
                                photoInfo.photoName = p.PhotoName;
                                photoInfo.width = p.width;
                                photoInfo.height = p.height;
                                proInfo.pictureList.Add(photoInfo);
                            }

                            ReadSizeCount++;

                            #endregion
                        }
                        else
                        {
                            ReadSizeFailsCount++;
                        }
                        #endregion
                    }

                }
                
                #endregion

        
                #region 发送PCM双侧数据后台

                // Cleared inside the lock before posting, so only failures from this run are
                // reported by push.
                listMainImg.Clear();
                listFailProduct_sid.Clear();

                // listD is not reset between products, so each delete-status post below carries
                // every product added so far in this run.
                List<DeletGoodsService> listD = new List<DeletGoodsService>();
                foreach (var item in listProForPicModel)
                {
                   
                    #region 发送PCM图片双侧请求
                    //向PCM回传数据

                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                    {
                        MainWindow.LoadingPage.ChengeInfo("正在回传信息到PCM");
                    });

                    string postJson = DataHelper.Json.JsonSerializerBySingleData(item);
                    // One request per product to the GePictrueEdit address; any success value
                    // other than "true" counts as a failure.
                    PictrueReturn reterrun = wsbll.SendPictrueInfo(postIp, postJson);
                    if (reterrun.success != "true")
                    {
                        if (listFailProduct_sid.Where(t => t.colorCode == item.colorCode && t.productCode == item.productCode).Count() <= 0)
                        {
                            ProIDAndColorCode proIDAndColor = new ProIDAndColorCode();
                            proIDAndColor.productCode = item.productCode;
                            proIDAndColor.colorCode = item.colorCode;
                            proIDAndColor.errorMsg = reterrun.data.errorMsg;
                            listFailProduct_sid.Add(proIDAndColor);
                        }


                        // A rejected product's picture records are removed so they are not written
                        // to the local store.
                        List<Pictures> listp = listPicModel.Where(t => t.ProductID == item.productCode && t.colorCode == item.colorCode).ToList();

                        foreach (var item1 in listp)
                        {
                            listPicModel.Remove(item1);
                        }
                    }
                    else
                    {
                        //把主图更改
                        Pictures m = listPicModel.Where(t => t.IsMaster == "0" && t.ProductID == item.productCode && t.colorCode == item.colorCode).Select(t=>t).FirstOrDefault();
                        if (m != null)
                        {
                            List<UpdateImgMain> listUpdateImgMain = new List<UpdateImgMain>();
                            UpdateImgMain updateImgMain = new UpdateImgMain();
                            updateImgMain.sid = reterrun.data.sidList.Where(a => a.photoCode == m.PhotoCoding).Select(t => t.pcmSid).FirstOrDefault();
                            updateImgMain.url = m.LogicalAddress;
                            updateImgMain.picName = m.PhotoName;
                            listUpdateImgMain.Add(updateImgMain);
                            UpdateImgState updateImgState = new UpdateImgState();
                            updateImgState.type = "2";//设置主图类标识
                            updateImgState.data = listUpdateImgMain;
                            string url = ConfigurationManager.AppSettings["UpdateImgState"];
                            string postJsonMain = DataHelper.Json.JsonSerializerBySingleData(updateImgState);
                            string states = wsbll.updatePrctureInfoBySid(url, postJsonMain);
                        }

                        //执行商品编辑功能 更改如下属性  附带商品的编码 和 对应的sid 做以下操作
                        var listReterrun = reterrun.data.sidList;

                        
                        // Gives every record whose photo code appears in this reply its PCM sid;
                        // records without a match keep their current PcmSid.
                        foreach (var item3 in listPicModel)
                        {
                            #region 增加PCM返回信息  对listPicModel中对应图片编码 增加  处理编码
                            string pcmSid = listReterrun.Where(a => a.photoCode == item3.PhotoCoding).Select(t => t.pcmSid).FirstOrDefault();
                            if (pcmSid != null)
                            {
                                item3.PcmSid = pcmSid;
                            }
                            #endregion
                        }

                        //解决删除之后将被删除的商品信息在立马又回传回来
                        SelectStateModelInput selet = new SelectStateModelInput();
                        selet.productCode = item.productCode;
                        selet.color = item.colorCode;
                        string postJsonSta = DataHelper.Json.JsonSerializerBySingleData(selet);
                        string urlll = ConfigurationManager.AppSettings["DeleteGoods"];

                        // The photo status comes from the DeleteGoods address; only when status is
                        // 0 is the product sent back with status 3.
                        SelectStateModelOutput seletOut=wsbll.getPhotoStatusBySpuCodeAndColor(urlll, postJsonSta);
                        if (seletOut != null && seletOut.data != null &&  seletOut.data.photoStatus == 0)
                        {
                            DeletGoodsService deletItem = new DeletGoodsService();
                            deletItem.productCode = item.productCode;
                            deletItem.color = item.colorCode;
                            deletItem.status = 3;
                            listD.Add(deletItem);

                            if (listD.Count() > 0)
                            {
                                string postJsonstate = DataHelper.Json.JsonSerializerBySingleData(listD);
                                string urlDe = ConfigurationManager.AppSettings["DeleteGoods"];
                                //修改商品信息
                                wsbll.DeleteGoodsInfo(urlDe, postJsonstate);
                            }
                        }
               
                    }

                    #endregion

                }

                // Payloads are cleared so the next run's count check starts empty;
                // listProForPicModel1 still holds them for push.
                listProForPicModel.Clear();
                foreach (Pictures item in listPicModel)
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                    {
                        MainWindow.LoadingPage.ChengeInfo("正在获取上传结果");
                    });
                    PicturesBLL pictureInfo = new PicturesBLL();
                    // Writes each remaining record with CreatePictures(item, false).
                    pictureInfo.CreatePictures(item, false);//上传过程是连续的所以不判断是否存在
                }
                // IsPcm is set, and imageList and listPicModel are cleared, on the UI thread, so
                // push reacts only once the dispatcher has run this.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                {
                    IsPcm = true;
                    this.imageList.Clear();
                    listPicModel.Clear();
                    

                });
                #endregion

            }
            #endregion


        }

        /// <summary>
        /// Writes one resized copy per row of the size table, each named "name.resize_to.WxH" plus
        /// the original extension and saved in SizePath.
        /// </summary>
        public void SizeImage(string sizeImgName, string url,string SizePath)
        {
            try
            {
                System.Drawing.Image picFile = System.Drawing.Image.FromFile(url);

                PicturesBLL PB = new PicturesBLL();
                DataTable dt = PB.GetPicSize();
                // Each copy stretches the whole source onto the table's width and height, so the
                // aspect ratio follows the table row, not the image.
                for(int i=0;i<dt.Rows.Count;i++)
                {
                    Bitmap m = new Bitmap(Convert.ToInt16(dt.Rows[i]["width"]), Convert.ToInt16(dt.Rows[i]["height"]));//按照比例缩放后的图片大小
                    Graphics g = Graphics.FromImage(m);
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;//设置高质量插值法
                    g.DrawImage(picFile, new Rectangle(0, 0, Convert.ToInt16(dt.Rows[i]["width"]), Convert.ToInt16(dt.Rows[i]["height"])), new Rectangle(0, 0, picFile.Width, picFile.Height), GraphicsUnit.Pixel);//设置高质量,低速度呈现平滑程度

                    g.Dispose();
                    if (!Directory.Exists(SizePath))
                    {
                        Directory.CreateDirectory(SizePath);
                    }
                    //  获取扩展名
                    string extension = Path.GetExtension(url);
                    string uri = SizePath + "\\" + sizeImgName + ".resize_to." + dt.Rows[i]["width"].ToString() + "x" + dt.Rows[i]["height"].ToString() + extension;

                    m.Save(uri);                                                                                                               //保存缩小后的图片
                    m.Dispose();
                    // Counted under UploadLock because several upload threads call this at once.
                    lock (UploadLock) SizeImgCount++;
                }
                picFile.Dispose();
           }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Uploads one local file to the given FTP URL in 2048-byte chunks. It returns true once
        /// the request stream is written and closed, and false if that throws.
        /// </summary>
        private bool CreateFile(string ftpServerIp, string userName, string userPass, FileInfo file)
        {
            

            FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(new Uri(ftpServerIp));
            request.Credentials = new NetworkCredential(userName, userPass);
            request.KeepAlive = false;
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.UseBinary = true;
            request.ContentLength = file.Length;
            int buffLength = 2048;
            byte[] buff = new byte[buffLength];
            int contentLen;
            // The file is opened before the try, so an error opening it reaches the caller instead
            // of returning false.
            FileStream fs = file.OpenRead();
            try
            {
                Stream strem = request.GetRequestStream();
                contentLen = fs.Read(buff, 0, buffLength);
                while (contentLen != 0)
                {
                    strem.Write(buff, 0, contentLen);
                    contentLen = fs.Read(buff, 0, buffLength);
                }
                strem.Close();
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                fs.Close();
                request.Abort();
                return false;
            }
        }

        /// <summary>
        /// Makes sure the FTP directory at the URL exists and returns the result as "True" or
        /// "False".
        /// </summary>
        public static string DealFile(string ftpServerIp, string userName, string userPass)
        {
            string isbool = "false";
            string[] F_File = ftpServerIp.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            isbool = checkDirectory(ftpServerIp, userName, userPass, F_File[F_File.Length - 1]).ToString();
            return isbool;
        }


        /// <summary>
        /// Treats a listing of null or one element as missing. An empty listing splits into one
        /// empty string and counts as missing, while one entry line gives two elements and counts
        /// as present.
        /// </summary>
        public static bool DirectoryIsExist(Uri pFtpServerIP, string pFtpUserID, string pFtpPW)
        {
            //获取FTP服务器上文件列表
            string[] FList = GetFileList(pFtpServerIP, pFtpUserID, pFtpPW);
            if (FList == null || FList.Length == 1)
            {
                return false;
            }
            else 
            {
                return true;
            }
        }

        /// <summary>
        /// Sends MKD for the URL; any exception, including for a directory that already exists,
        /// gives false.
        /// </summary>
        public static bool CreateDirectory(Uri IP, string UserName, string UserPass)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(IP);
                request.Credentials = new NetworkCredential(UserName, UserPass);
                request.Proxy = null;
                request.KeepAlive = false;
                request.Method = WebRequestMethods.Ftp.MakeDirectory;
                request.UseBinary = true;

                FtpWebResponse response = request.GetResponse() as FtpWebResponse;
                response.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the detailed listing split on '\n', ending with an empty element after the last
        /// line, or null if the request fails.
        /// </summary>
        public static string[] GetFileList(Uri pFtpServerIP, string pFtpUserID, string pFtpPW)
        {

            StringBuilder result = new StringBuilder();
            WebResponse response = null;

            try
            {
                FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(pFtpServerIP);
                ftpRequest.UseBinary = true;
                ftpRequest.Credentials = new NetworkCredential(pFtpUserID, pFtpPW);
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                response = ftpRequest.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream());

                string line = reader.ReadLine();
                while (line != null)
                {
                    result.Append(line);
                    result.Append("\n");
                    line = reader.ReadLine();
                }
                reader.Close();
                response.Close();
                return result.ToString().Split('\n');
            }
            catch 
            {
                if (response != null) response.Close();
                return null;
            }
        }


        //判断当前文件夹是否存在,存在返回,不存在则生成
        public static bool checkDirectory(string ServerIP, string pFtpUserID, string pFtpPW, string FileSource)
        {

            Uri ftpURi = new Uri(ServerIP);
            if (!DirectoryIsExist(ftpURi, pFtpUserID, pFtpPW))
            {
                if (CreateDirectory(ftpURi, pFtpUserID, pFtpPW))
                {
                    return true;
                }
                else
                {
                    return false;
                }
 
            }
            return true;
        }

        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            // Unticks the select-all toggle while any product is unchecked and ticks it when all
            // are checked.
            if (listGrs.data.Where(T => T.isChecked== false).Count() > 0)
            {
                btn_checked.IsChecked=false;
            }else{
                btn_checked.IsChecked=true;
            }
        }

        private void dataGrid1_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the header shows 1 for the first row.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// Returns the text after the last '/', for example "P1_01_3.jpg" from
        /// "catalog/D/P1_01/P1_01_3.jpg", or "" for null or empty input.
        /// </summary>
        public string GetImgName(string picUrl)
        {
            if (!string.IsNullOrEmpty(picUrl))
            {
               return  picUrl.Split('/')[picUrl.Split('/').Length - 1].ToString();
            }
            else
                return "";
        }

        private void cmb_isUpload_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            var cbItem = cmb_isUpload.SelectedItem as ComboBoxItem;
            // Filters the grid by each product's titleColor: "是" shows "Gray" and "否" shows "Red".
            // This page assigns only "Red", to folders with wrong-size images, and any other
            // choice shows every product.
            if (cbItem != null && productList.Count>0)
            {
                var str=cbItem.Content.ToString();
                switch(str)
                {
                    case "是":
                        dataGrid1.ItemsSource = productList.Where(x => x.titleColor.Equals("Gray"));
                        dataGrid1.Items.Refresh();
                        break;
                    case "否":
                        dataGrid1.ItemsSource = productList.Where(x => x.titleColor.Equals("Red"));
                        dataGrid1.Items.Refresh();
                        break;
                    default:
                        dataGrid1.ItemsSource = productList;
                        dataGrid1.Items.Refresh();
                        break;
                }
            }
        }
    }
}
