/*
 * Lets the user pick a photo plan, tick goods in it, create one local folder per good named
 * "ProductSid@colorCode", tick those folders in a directory tree to collect their images, and
 * upload them over FTP. Plans and goods are loaded through the BLL classes inside
 * MainWindow.LoadingData callbacks, and grid updates are passed back through the Dispatcher. The
 * upload handler can first watermark each folder. UpLoadFileFtp then sends the accepted files to a
 * dated FTP folder, posts each product's picture list to a web service, stores the picture records
 * and resets the page. The checked goods, the collected image dictionary and the FTP settings read
 * at construction are shared by all these steps, so GetFtpInfo has to run before any upload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Windows.Threading;

using photoModel;
using photoBLL;
using DataHelper;
using System.Net;


namespace photoMan.Pages
{
    /// <summary>
    /// Interaction logic for TPSCPage.xaml
    /// </summary>
    public partial class TPSCPage : Page
    {
        PhotoPlanBLL planBll = new PhotoPlanBLL();
        GoodsBLL gdBLL = new GoodsBLL();
        /// <summary>
        /// Goods of the selected plan. Their isChecked flags decide which folders
        /// CreateProductInfoFolders creates and which tree folders TreeForderChecked_Click accepts.
        /// </summary>
        List<ModGoods> listGoods = new List<ModGoods>();
        ProductInfoBll.WaterMarkBLL WB = new ProductInfoBll.WaterMarkBLL();
        ProductInfoBll.PicturesBLL PTB = new ProductInfoBll.PicturesBLL();
        /// <summary>
        /// Maps each collected image's full path to its file name. It is the ItemsSource of
        /// ImageListItems, and a Dictionary raises no change notifications, so every edit is
        /// followed by ImageListItems.Items.Refresh().
        /// </summary>
        Dictionary<string, string> imageList = new Dictionary<string, string>();
        /// <summary>
        /// Holds "folderName\fileName" entries added by the context-menu delete. UpLoadFileFtp
        /// skips any file whose composed key is in this list.
        /// </summary>
        List<string> deleteImageList = new List<string>();
        /// <summary>
        /// Number of images collected when the upload started. The final summary subtracts
        /// ReadCount from it to report how many did not upload.
        /// </summary>
        private int ImgSunCount = 0;
        //FTP地址
        string FtpPath = string.Empty;
        //FTP用户名
        string FtpUserName = string.Empty;
        //FTP用户密码
        string FtpUserPwd = string.Empty;
        //上传失败的图片集合
        private List<string> listImgFailName = new List<string>();
        /// <summary>
        /// Products whose picture info the web service rejected, one entry per productCode and
        /// colorCode pair, shown as warnings after the upload.
        /// </summary>
        private List<ProIDAndColorCode> listFailProduct_sid = new List<ProIDAndColorCode>();

        WebServiceBLL wsbll = new WebServiceBLL();

        /// <summary>
        /// Web service address read from the "GePictrueEdit" app setting and passed to
        /// SendPictrueInfo.
        /// </summary>
        string postIp = System.Configuration.ConfigurationManager.AppSettings["GePictrueEdit"];
        /// <summary>
        /// Static count of files uploaded successfully. It is reset at the start of each upload and
        /// shared by every instance of the page.
        /// </summary>
        static int ReadCount = 0;

        /// <summary>
        /// Null placeholder child added to each tree node so the node shows an expander before its
        /// subfolders are read. folder_Expanded recognises it and replaces it.
        /// </summary>
        private object dummyNode = null;

        public TPSCPage()
        {
            InitializeComponent();
            //绑定FTP信息
            GetFtpInfo();
            // GetPhotoPlan queues its query. GetGoods only queries when a plan row is selected in
            // dataGrid1; otherwise it does nothing.
            GetPhotoPlan();
            GetGoods();
            BindingForderTree();
            ImageListItems.ItemsSource = imageList;
            // Removes the WaterMarkPhoto working folder left by an earlier upload, since the
            // watermark step recreates its subfolders there.
            if (System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\" + "WaterMarkPhoto"))
            {
                Directory.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\" + "WaterMarkPhoto", true);
            }
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The row header shows the 1-based row number, so index 0 becomes " 1".
            e.Row.Header = " " + (e.Row.GetIndex() + 1).ToString();
        }
        //获取fTP信息
        private void GetFtpInfo()
        {
            PhotoCenterBLL bll = new PhotoCenterBLL();
            DataTable dt = bll.GetFtpInfo();
            FtpPath = dt.Rows[0]["FTP_ADDRESS"].ToString() + ":" + dt.Rows[0]["FTP_PORT"].ToString();
            FtpUserName = dt.Rows[0]["FTP_NAME"].ToString();
            FtpUserPwd = dt.Rows[0]["FTP_PWD"].ToString();
        }

        private void ShowPhoto(bool showFixBar)
        {
        }

        void CreateProductInfoFolders()
        {
            // Stops with a prompt when no good is ticked, so the folder dialog is never shown for
            // an empty selection.
            if (listGoods.Where(t => t.isChecked).Count() <= 0)
            {
                MessageWindow Mg = new MessageWindow("请勾选拍照商品", "提示");
                Mg.Show(); return;
            }
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                foreach (var item in listGoods)
                {
                    if (item.isChecked)
                    {
                        // The name "ProductSid@colorCode" is the format TreeForderChecked_Click
                        // splits on '@' and UpLoadFileFtp turns into FTP folder and file names.
                        // Directory.CreateDirectory does nothing if the folder already exists.
                        Directory.CreateDirectory(dialog.SelectedPath + "\\" + item.ProductSid + "@" + item.colorCode);
                    }
                }
                // Rebuilds the tree so the new folders appear. The collected images are cleared
                // because the rebuilt checkboxes start unticked.
                BindingForderTree();
                imageList.Clear();
                ImageListItems.Items.Refresh();
                MessageWindow Message = new MessageWindow("已经生成完毕， 所在目录：【" + dialog.SelectedPath + "】。", "提示");
                Message.Show();
            }
        }

        void GetGoods()
        {
            try
            {
                // Without a bound grid and a selected plan there is nothing to query, so the
                // method returns without a message.
                if (dataGrid1.ItemsSource != null && dataGrid1.SelectedItems.Count > 0)
                {
                    string PhotoPlanID = ((PhotoPlan)dataGrid1.SelectedItem).PhotoPlanID;
                    // The query runs in the LoadingData callback, and the grid is assigned through
                    // Dispatcher.BeginInvoke so the control is set on the UI thread.
                    MainWindow.LoadingData((obj, args) =>
                    {
                        listGoods = gdBLL.SelectGoodsByPhotoPlanID(PhotoPlanID, "1");
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            dataGrid2.ItemsSource = listGoods;
                        }));
                    }, "正在查询,请稍候...");
                }
            }
            catch (Exception)
            {
                MessageWindow message = new MessageWindow("服务器连接失败！", "警告");
                message.Show();
            }
        }

        void GetPhotoPlan()
        {
            MainWindow.LoadingData((obj, args) =>
            {
                var listPhotoPlan = planBll.GetlistPhotoPlanByStoreCode(CommonWayClass.modLoginInfor.LoginPhotoCenterID);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    // A null or empty plan list leaves dataGrid1 unbound and shows a notice
                    // instead.
                    if (listPhotoPlan == null || listPhotoPlan.Count < 1)
                    {
                        MessageWindow message = new MessageWindow("您的拍照中心暂无拍照计划！", "提示");
                        message.Show();
                        return;
                    }
                    dataGrid1.ItemsSource = listPhotoPlan;
                }));
            }, "正在查询,请稍候...");
        }

        private void btn_checked_Click(object sender, RoutedEventArgs e)
        {
            // Sets every good's isChecked to the toggle's state. The refresh then redraws the rows
            // so the ticks show.
            if (btn_checked.IsChecked == true)
            {
                foreach (var item in listGoods)
                {
                    item.isChecked = true;
                }
            }
            else
            {
                foreach (var item in listGoods)
                {
                    item.isChecked = false;
                }
            }
            dataGrid2.Items.Refresh();
        }

        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each plan selection reloads the goods and replaces listGoods, so earlier ticks are
            // dropped.
            GetGoods();
        }

        //创建文件夹
        private void Button_Click_CreateFile(object sender, RoutedEventArgs e)
        {
            CreateProductInfoFolders();
        }

        //添加图片
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            // The filter offers either .jpg or .png files, one type at a time.
            dialog.Filter = "jpg图片(*.jpg)|*.jpg|png图片(*.png)|*.png";
            if ((bool)dialog.ShowDialog())
            {
                var images = dialog.FileNames;
                for (int i = 0; i < images.Length; i++)
                {
                    var listBoxItem = new ListBoxItem()
                    {
                        BorderThickness = new Thickness(2),
                        BorderBrush = new SolidColorBrush(Colors.DarkGray),
                        Margin = new Thickness(3, 8, 3, 8)
                    };
                    listBoxItem.MouseDoubleClick += (s, args) =>
                    {
                        ShowPhoto(false);
                    };

                    var image = new Image()
                    {
                        Source = new BitmapImage(new Uri(images[i].ToString())),
                        Height = 78
                    };

                    listBoxItem.Content = image;
                }
            }
        }

        private void folders_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }

        //绑定树型结构的文件
        void BindingForderTree()
        {
            // Both tree roots are emptied first so repeated calls don't duplicate nodes.
            foldersItem.Items.Clear();
            desktopItem.Items.Clear();

            string[] drivers = System.IO.Directory.GetLogicalDrives();
            foreach (string item in drivers)
            {
                // Drive nodes get a plain header with no checkbox, so only folders can be ticked.
                // The dummy child makes each drive expandable.
                TreeViewItem treeViewItem = new TreeViewItem();
                treeViewItem.Header = item;
                treeViewItem.Tag = item;
                treeViewItem.Items.Add(dummyNode);
                treeViewItem.Expanded += new RoutedEventHandler(folder_Expanded);
                foldersItem.Items.Add(treeViewItem);
            }

            // Desktop subfolders are listed directly under desktopItem. Each gets a checkbox whose
            // Tag holds the full path and whose content is the folder name.
            string[] drivers1 = System.IO.Directory.GetDirectories(Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop));
            foreach (string item in drivers1)
            {
                CheckBox checkBox = new CheckBox();
                checkBox.Margin = new Thickness(-3, 0, 0, 0);
                // The folder name is the text after the last backslash, e.g. "D:\Desktop\123@05"
                // gives "123@05".
                checkBox.Content = item.Substring(item.LastIndexOf("\\") + 1);
                checkBox.Tag = item;
                TreeViewItem treeViewItem = new TreeViewItem();
                treeViewItem.Header = checkBox;
                treeViewItem.Tag = item;
                treeViewItem.Items.Add(dummyNode);
                treeViewItem.Expanded += new RoutedEventHandler(folder_Expanded);
                desktopItem.Items.Add(treeViewItem);
                checkBox.Click += new RoutedEventHandler(TreeForderChecked_Click);
            }
        }


        void folder_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            // Only the first expansion loads children. Once the placeholder is replaced, later
            // expansions find real items and skip this block.
            if (item.Items.Count == 1 && item.Items[0] == dummyNode)
            {
                item.Items.Clear();
                try
                {
                    // Any exception while reading, such as a folder that can't be listed, is
                    // swallowed, and the node is left with no children.
                    string[] drivers = System.IO.Directory.GetDirectories(item.Tag.ToString());
                    foreach (string str in drivers)
                    {
                        var checkBox = new CheckBox();
                        checkBox.Click += new RoutedEventHandler(TreeForderChecked_Click);
                        checkBox.Margin = new Thickness(-3, 0, 0, 0);
                        checkBox.Foreground = new SolidColorBrush(Colors.Black);
                        checkBox.Content = str.Substring(str.LastIndexOf("\\") + 1);
                        checkBox.Tag = str;

                        TreeViewItem subitem = new TreeViewItem();
                        subitem.Header = checkBox;
                        subitem.Tag = str;
                        subitem.Items.Add(dummyNode);
                        subitem.Expanded += new RoutedEventHandler(folder_Expanded);
                        item.Items.Add(subitem);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        //树型结构勾选文件夹时加载或移除其中的图片
        void TreeForderChecked_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;

            if (checkBox != null)
            {
                string datacontext = checkBox.Content.ToString();
                // The folder name must contain exactly one '@'. "123@05" splits into two parts and
                // passes, while "123" or "1@2@3" are refused and the checkbox is unticked again.
                if (datacontext.Split('@').Count() != 2)
                {
                    MessageWindow Message = new MessageWindow("文件夹" + datacontext + "不属于上传的商品文件夹", "提示");
                    Message.Show();
                    checkBox.IsChecked = false;
                    return;
                }
                string[] goodsInfo = datacontext.Split('@');
                string goodsProductSid = goodsInfo[0];
                string goodsColorCode = goodsInfo[1];
                // The folder must also match a ticked good in listGoods on both product ID and
                // color code. This keeps uploads limited to goods of the current plan.
                if (listGoods.Where(t => t.ProductSid == goodsProductSid && t.colorCode == goodsColorCode && t.isChecked).Count() <= 0)
                {
                    MessageWindow Message = new MessageWindow("文件夹" + datacontext + "不属于上传的商品文件夹", "提示");
                    Message.Show();
                    checkBox.IsChecked = false;
                    return;
                }

                // Only files directly inside the folder are read; subfolders are ignored.
                string[] drivers = System.IO.Directory.GetFiles(checkBox.Tag.ToString());
                if (drivers.Count() > 0)
                {
                    for (int i = 0; i < drivers.Length; i++)
                    {
                        var str = System.IO.Path.GetExtension(drivers[i]);
                        // Extensions are compared case-insensitively. Only .jpg, .png, .bmp and
                        // .jpeg files are collected; everything else is skipped.
                        if (str.ToUpper() == ".jpg".ToUpper() || str.ToUpper() == ".png".ToUpper() || str.ToUpper() == ".bmp".ToUpper() || str.ToUpper() == ".jpeg".ToUpper())
                        {
                            if (checkBox.IsChecked == true)
                            {
                                // The indexer is used instead of Add, so ticking the same folder
                                // twice does not throw. Unticking removes the same keys.
                                imageList[drivers[i].ToString()] = drivers[i].Substring(drivers[i].LastIndexOf("\\") + 1);
                            }
                            else
                            {
                                imageList.Remove(drivers[i].ToString());
                            }
                        }
                    }
                }
                ImageListItems.Items.Refresh();
            }
        }
        //刷新树型结构
        void Button_Click_Refresh(object sender, RoutedEventArgs e)
        {
            // Rebuilding the tree unticks every checkbox, so the collected list is cleared to
            // match.
            BindingForderTree();
            imageList.Clear();
            ImageListItems.Items.Refresh();
        }

        //上传
        void Button_Click_Upload(object sender, RoutedEventArgs e)
        {
            if (!(imageList.Count > 0))
            {
                MessageWindow mw = new MessageWindow("请选择上传的图片！", "提示！");
                mw.Show();
                return;
            }
            // Counters and failed names from a previous upload are reset before anything else
            // runs.
            ReadCount = 0;
            ImgSunCount = imageList.Count;
            listImgFailName.Clear();

            //判断是否需要添加水印
            List<WaterMark> wmcList = WB.GetPhotoWaterMarkList("1");
            Dictionary<string, string> DicGoodsFoilder = new Dictionary<string, string>();
            foreach (var item in imageList)
            {
                // Example: "D:\shots\123@05\a.jpg" gives key "D:\shots\123@05" and value "123@05".
                // Images from the same folder share one entry.
                string tempFirstFilder = item.Key.Substring(0, item.Key.LastIndexOf("\\"));
                string tempSecondFilder = tempFirstFilder.Substring(tempFirstFilder.LastIndexOf("\\") + 1);
                if (!DicGoodsFoilder.ContainsKey(tempFirstFilder))
                {
                    DicGoodsFoilder.Add(tempFirstFilder, tempSecondFilder); //以商品信息命名，方便拼接路径
                }
            }
            if (wmcList != null && wmcList.Count > 0)
            {
                // If the watermark image named by LocaFileName is missing from the application
                // folder, the whole "WaterMark" FTP directory is downloaded there first.
                if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + wmcList[0].LocaFileName))
                {
                    FTPFactory ftpFactory = new FTPFactory();
                    ftpFactory.ftpUserID = FtpUserName;
                    ftpFactory.ftpPassword = FtpUserPwd;
                    string serverIP = "ftp://" + FtpPath;
                    ftpFactory.DownloadDirectory(serverIP, "WaterMark", AppDomain.CurrentDomain.BaseDirectory);
                }

                WaterImage wma = new WaterImage();
                string imagePath = string.Empty;
                // Opacity defaults to 0.1. If WaterMarkAlpha is set but doesn't parse, TryParse
                // leaves alpha at 0.
                float alpha = float.Parse("0.1");

                var modWaterMark = wmcList[0];
                // Position codes "1" to "6" map to the six corner and edge positions. Any other
                // value, including null, puts the mark in the centre.
                switch (modWaterMark.WaterMarkPosition)
                {
                    case "1":
                        wma.Position = WaterMarkPosition.LeftTop;
                        break;
                    case "2":
                        wma.Position = WaterMarkPosition.LeftBottom;
                        break;
                    case "3":
                        wma.Position = WaterMarkPosition.RightTop;
                        break;
                    case "4":
                        wma.Position = WaterMarkPosition.RigthBottom;
                        break;
                    case "5":
                        wma.Position = WaterMarkPosition.TopMiddle;
                        break;
                    case "6":
                        wma.Position = WaterMarkPosition.BottomMiddle;
                        break;
                    default:
                        wma.Position = WaterMarkPosition.Center;
                        break;
                }
                imagePath = modWaterMark.LocaFileName;
                if (!string.IsNullOrEmpty(modWaterMark.WaterMarkAlpha))
                {
                    float.TryParse(modWaterMark.WaterMarkAlpha, out alpha);
                }
                Dictionary<string, string> tempDicGoodsFoilder = new Dictionary<string, string>();
                foreach (var item in DicGoodsFoilder)
                {
                    // A matching folder is created under WaterMarkPhoto for each goods folder and
                    // recorded with the same "ProductSid@colorCode" value.
                    Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "WaterMarkPhoto\\" + item.Value);
                    tempDicGoodsFoilder.Add(AppDomain.CurrentDomain.BaseDirectory + "WaterMarkPhoto\\" + item.Value, item.Value);
                    //文件位置
                    DirectoryInfo store = new DirectoryInfo(item.Key);
                    List<FileInfo> alFileName = new List<FileInfo>();
                    // Every file in the source folder, not only the collected images, is passed to
                    // DrawImage.
                    alFileName.AddRange(store.GetFiles());
                    foreach (FileInfo name in alFileName)
                    {
                        //为每个照片加上水印
                        string tempPicPath = WaterMarks.DrawImage(name.FullName, imagePath, alpha, wma.Position, "");
                    }
                }
                // From here on the upload reads the WaterMarkPhoto folders instead of the
                // originals. The values that UpLoadFileFtp splits on '@' stay the same.
                DicGoodsFoilder = tempDicGoodsFoilder;
            }
            // The upload runs inside the LoadingData callback with the folder map. Any exception
            // it throws is turned into a failure notice on the UI thread.
            MainWindow.LoadingData((obj, args) =>
            {
                try
                {
                    UpLoadFileFtp(FtpPath, FtpUserName, FtpUserPwd, "", DicGoodsFoilder);
                }
                catch (Exception)
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                    {
                        MessageWindow message = new MessageWindow("上传失败", "警告");
                        message.Show();
                    }));
                }
                finally
                {
                    // The finally block always runs, so the failure lists and the count summary
                    // appear even after an exception.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        //显示上传失败的记录
                        if (listFailProduct_sid.Count > 0)
                        {
                            for (int i = 0; i < listFailProduct_sid.Count; i++)
                            {
                                MessageWindow mw = new MessageWindow("回传商品ID：" + listFailProduct_sid[i].productCode + ",色系编码：" + listFailProduct_sid[i].colorCode + "失败,错误原因：" + listFailProduct_sid[i].errorMsg, "警告！");
                                mw.Show();
                            }
                        }
                        if (listImgFailName.Count > 0)
                        {
                            string imgFailName = "";
                            for (int i = 0; i < listImgFailName.Count; i++)
                            {
                                imgFailName += listImgFailName[i] + ",";
                            }
                            // Names are joined with commas and the trailing comma is trimmed, so
                            // ["a.jpg","b.jpg"] gives "a.jpg,b.jpg".
                            MessageWindow mw = new MessageWindow("上传图片：" + imgFailName.Substring(0, imgFailName.Length - 1) + "失败", "警告！");
                            mw.Show();
                        }
                        // Example: with 10 images collected and ReadCount at 8, the message
                        // reports 8 uploaded and 2 not uploaded.
                        MessageWindow m = new MessageWindow("上传成功（" + ReadCount + ")个，还有（" + (ImgSunCount - ReadCount) + "）个未上传成功！", "提示！");
                        m.Show();
                    }));
                }
            }, "正在上传,请稍候...");
        }

        /// <summary>
        /// Files processed so far in the current upload, shown in the progress text. It is reset at
        /// the start of UpLoadFileFtp.
        /// </summary>
        int updateedCount = 0;
        //上传图片到ftp
        public bool UpLoadFileFtp(string ftpServerIp, string userName, string userPass, string filePath, Dictionary<string, string> dicPath)
        {
            //检查网络是否畅通
            try
            {
                // Listing the FTP root first acts as a connectivity check. Any failure shows a
                // notice and returns false before any folder or file is touched.
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create("ftp://" + FtpPath);
                request.UseBinary = true;
                request.Credentials = new NetworkCredential(FtpUserName, FtpUserPwd);
                request.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                response.Close();
            }
            catch (Exception)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    MessageWindow message = new MessageWindow("上传失败！", "警告");
                    message.Show();
                }));
                return false;
            }
            bool isSuccess = false;

            string ftp = "ftp://";

            //生成ftp路径 日期/商品编码_色系编码/图片名
            List<ProductForPhoto> listSCInfo = new List<ProductForPhoto>();
            List<Pictures> pictruesInfo = new List<Pictures>();
            updateedCount = 0;
            foreach (var item in dicPath)
            {
                DirectoryInfo dirinfo = new DirectoryInfo(item.Key); //ftp文件目录
                // The timestamps are taken per folder. logDate names the top-level FTP folder, and
                // addDate and nowTime are stored in each picture record.
                string nowTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                string addDate = DateTime.Now.ToString("yyyy/MM/dd");
                string logDate = DateTime.Now.ToString("yyyyMMdd");
                FileInfo[] file = dirinfo.GetFiles();
                // orderPics advances only on a successful upload, so it numbers the product's
                // uploaded pictures without gaps.
                int orderPics = 1; //当前商品照片顺序
                string path = ftp + ftpServerIp + "/" + logDate + "";
                // Makes sure the dated folder exists. Its "True"/"False" result is not checked.
                string fPath = DealFile(path, userName, userPass);
                // item.Value is the "ProductSid@colorCode" folder name, which
                // TreeForderChecked_Click required to split into exactly two parts before images
                // could be collected.
                string[] goodsInfo = item.Value.Split('@');
                string sid = goodsInfo[0];
                ProductForPhoto modSCPhoto = new ProductForPhoto();
                modSCPhoto.productCode = sid;
                modSCPhoto.colorCode = goodsInfo[1];
                modSCPhoto.type = "1";
                modSCPhoto.actionPerson = CommonWayClass.modLoginInfor.LoginName;
                // photoSN advances for every jpg, jpeg or png attempted, before the upload. File
                // names can therefore skip a number when an upload fails, while orderPics does
                // not.
                int photoSN = 0;
                foreach (var file1 in file)
                {
                    FileInfo tempFile = file1;
                    // The size is converted to KB by integer division and compared to 2048. A
                    // 2,100,000-byte file gives 2050 and is skipped with a warning. Skipped files
                    // are not counted in updateedCount.
                    double filesize = tempFile.Length / 1024;
                    if (filesize > 2048)
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            //图片过大时提示
                            MessageWindow Message = new MessageWindow("图片" + tempFile.Name + "过大", "警告");
                            Message.Show();
                        }));
                        continue;
                    }
                    // Files the user removed through the context menu are skipped here.
                    if (deleteImageList.Contains(item.Value + "\\" + tempFile))
                    {
                        //如果删除了，此任务取消
                        continue;
                    }
                    // The extension is the text after the last dot, e.g. "IMG.Final.JPG" gives
                    // "JPG", and it is compared in lower case below. Bmp files collected by the
                    // tree are not uploaded.
                    string DateType = tempFile.Name.Substring(tempFile.Name.LastIndexOf('.') + 1);

                    if (!tempFile.Exists)
                    {
                        // isSuccess is overwritten, not accumulated. A missing file sets it to
                        // false, and any later successful upload sets it back to true.
                        isSuccess = false;
                    }
                    else if (DateType.ToLower() == "jpg" || DateType.ToLower() == "jpeg" || DateType.ToLower() == "png")
                    {
                        Pictures pic = new Pictures();
                        pic.ProductID = sid;
                        string pfilePath = item.Value.Replace("@", "_");
                        string nPath = path + "/" + pfilePath;
                        // Creates the product subfolder under the dated folder if it is not listed
                        // yet.
                        DealFile(nPath, userName, userPass);
                        photoSN++;
                        string newFileName = pfilePath + "_" + photoSN + tempFile.Name.Substring(tempFile.Name.LastIndexOf("."));//图片新命名
                        string nnPath = nPath + "/" + newFileName;

                        //获取前端需要显示的上传图片的数量
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            // The lambda reads imageList.Count and updateedCount when the
                            // dispatcher runs it, not when it is queued.
                            MainWindow.LoadingPage.ChengeInfo("正在上传图片,共 " + imageList.Count + "张 已上传 " + updateedCount + " 张");
                        }));

                        if (CreateFile(nnPath, userName, userPass, tempFile))
                        {
                            isSuccess = true;
                            ReadCount++;
                            // Width and height are read from the local file after the upload. The
                            // image is disposed straight away so the file isn't held open.
                            System.Drawing.Image sourceImage = System.Drawing.Image.FromFile(tempFile.FullName);
                            pic.width = sourceImage.Width.ToString();
                            pic.height = sourceImage.Height.ToString();
                            sourceImage.Dispose();
                            pic.PhotoCoding = Guid.NewGuid().ToString().ToLower();
                            pic.PhotoName = newFileName;
                            pic.PhotoType = DateType;
                            pic.PictureLocation = "";
                            // LogicalAddress is the path relative to the FTP root, e.g.
                            // "yyyyMMdd/123_05/123_05_2.jpg". It is also sent as the url to the
                            // web service.
                            pic.LogicalAddress = logDate + "/" + pfilePath + "/" + newFileName;

                            pic.UploadDate = addDate;
                            pic.UploadTime = nowTime;
                            pic.UploadUser = CommonWayClass.modLoginInfor.LoginName;
                            pic.PictureOrder = orderPics;
                            pic.colorCode = modSCPhoto.colorCode;
                            // The flags use "0" for yes and "1" for no. A name containing "_mt" in
                            // any case marks a model picture, "_sl" marks a thumbnail, and the
                            // first successful picture of the folder is the main one.
                            pic.IsModlePic = tempFile.Name.ToLower().Contains("_mt") ? "0" : "1";
                            pic.IsMaster = orderPics == 1 ? "0" : "1"; //是否为主图：0:是,1:否
                            pic.isThumbnail = tempFile.Name.ToLower().Contains("_sl") ? "0" : "1";
                            pictruesInfo.Add(pic);

                            // The same values are copied into the web-service model and added to
                            // the product's pictureList.
                            PhotoSeviceModel photoPic = new PhotoSeviceModel();
                            photoPic.photoCode = pic.PhotoCoding;
                            photoPic.url = pic.LogicalAddress;
                            photoPic.number = orderPics.ToString();
                            photoPic.isModel = pic.IsModlePic;
                            photoPic.isMain = pic.IsMaster;
                            photoPic.isThumbnail = pic.isThumbnail;
                            photoPic.photoName = pic.PhotoName;
                            photoPic.width = pic.width;
                            photoPic.height = pic.height;
                            modSCPhoto.pictureList.Add(photoPic);

                            orderPics++;
                        }
                        else
                        {
                            // Failed files are listed by name in the final warning and do not
                            // advance orderPics.
                            listImgFailName.Add(tempFile.Name);
                        }
                    }
                    // Counts every file that passed the size and delete checks, whatever its type
                    // or upload result.
                    updateedCount++;
                }
                // Every folder adds a product entry, even when none of its pictures uploaded.
                listSCInfo.Add(modSCPhoto);
            }
            // The web-service posts and database records only happen when isSuccess ended as true.
            if (isSuccess)
            {
                listFailProduct_sid.Clear();
                foreach (var item in listSCInfo)
                {
                    //Loading GIF显示文字调整
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            MainWindow.LoadingPage.ChengeInfo("正在回传信息到PCM");
                        }));

                    // Each product is serialised to JSON on its own and posted to postIp.
                    string productPicInfo = Json.JsonSerializerBySingleData(item);
                    //回传图片详情信息

                    var pictrueResult = wsbll.SendPictrueInfo(postIp, productPicInfo);
                    // Any success value other than the string "true" counts as a rejection. The
                    // first rejection for a product and color pair keeps its error message. All
                    // pictures of that pair are removed from pictruesInfo, so no records are
                    // stored for them.
                    if (pictrueResult.success != "true")
                    {
                        if (!(listFailProduct_sid.Where(t => t.colorCode == item.colorCode && t.productCode == item.productCode).Count() > 0))
                        {
                            ProIDAndColorCode newMod = new ProIDAndColorCode();
                            newMod.productCode = item.productCode;
                            newMod.colorCode = item.colorCode;
                            newMod.errorMsg = pictrueResult.data.errorMsg;
                            listFailProduct_sid.Add(newMod);
                        }
                        var lispictruesDeal = pictruesInfo.Where(t => t.ProductID == item.productCode && t.colorCode == item.colorCode).ToList();
                        foreach (var fitem in lispictruesDeal)
                        {
                            pictruesInfo.Remove(fitem);
                        }
                    }
                    else
                    {
                        // Accepted products are marked with status "3" through gdBLL.
                        gdBLL.MarkProductStatus(item.productCode, "3", item.colorCode);
                    }
                }
                foreach (var itemll in pictruesInfo)
                {
                    //Loading GIF显示文字调整
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        MainWindow.LoadingPage.ChengeInfo("正在获取上传结果");
                    }));

                    // Only pictures of accepted products remain here, and each one is stored
                    // through PTB.CreatePictures.
                    PTB.CreatePictures(itemll, false);
                }
                // After a successful run the page is reset on the UI thread: goods are reloaded,
                // the tree is rebuilt and the collected list is cleared.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    GetGoods();
                    BindingForderTree();
                    imageList.Clear();
                    ImageListItems.Items.Refresh();
                }));
            }
            return isSuccess;
        }

        //上传逻辑
        bool CreateFile(string ftpServerIp, string userName, string userPass, FileInfo file)
        {
            //上传代码
            FtpWebRequest reqFTP = (FtpWebRequest)FtpWebRequest.Create(new Uri(ftpServerIp));
            reqFTP.Credentials = new NetworkCredential(userName, userPass);
            // With KeepAlive off, the FTP connection is closed after each file instead of being
            // reused for the next one.
            reqFTP.KeepAlive = false;
            reqFTP.Method = WebRequestMethods.Ftp.UploadFile;
            reqFTP.UseBinary = true;
            // ContentLength tells the server the full file size before the bytes are streamed.
            reqFTP.ContentLength = file.Length;
            int buffLength = 2048;// 缓冲大小设置为2kb         
            byte[] buff = new byte[buffLength];
            int contentLen;

            FileStream fs = file.OpenRead();
            try
            {
                // 把上传的文件写入流
                Stream strm = reqFTP.GetRequestStream();
                // 每次读文件流的2kb
                contentLen = fs.Read(buff, 0, buffLength);
                // 流内容没有结束
                while (contentLen != 0)
                {
                    // 把内容从file stream 写入 upload stream
                    strm.Write(buff, 0, contentLen);
                    // The file is copied in 2 KB chunks until Read returns 0. A 5,000-byte file
                    // takes reads of 2048, 2048 and 904 bytes.
                    contentLen = fs.Read(buff, 0, buffLength);
                }
                // 关闭两个流
                strm.Close();
                fs.Close();
                // Returns true once every byte has been written to the request stream.
                return true;
            }
            catch (Exception)
            {
                // On any exception the local file is closed and the request aborted. The false
                // result makes UpLoadFileFtp add the file to listImgFailName.
                fs.Close();
                reqFTP.Abort();
                return false;
            }
        }

        //判断文件夹是否存在，不存在就进行新建
        public static string DealFile(string ftpServerIp, string userName, string userPass)
        {
            string isSuccess = "false";
            string[] drives = ftpServerIp.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            isSuccess = checkDirectory(ftpServerIp, userName, userPass, drives[drives.Length - 1]).ToString();
            return isSuccess;
        }

        public static bool DirectoryIsExist(Uri pFtpServerIP, string pFtpUserID, string pFtpPW)
        {
            string[] arrRet;
            arrRet = GetFileList(pFtpServerIP, pFtpUserID, pFtpPW);
            // GetFileList ends every line with "\n", so its split always has an empty last
            // element. A listing with one entry "a" gives ["a",""], length 2, which counts as
            // existing. An empty listing gives [""], length 1, and a failed listing gives null;
            // both are treated as missing.
            if (arrRet == null || arrRet.Length == 1) return false; else return true;
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="IP"></param>
        /// <param name="UserName"></param>
        /// <param name="UserPass"></param>
        /// <returns></returns>
        public static bool CreateDirectory(Uri IP, string UserName, string UserPass)
        {
            try
            {
                // Sends a MakeDirectory request to the given URI without a proxy. Any error
                // returns false instead of throwing.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(IP);
                request.Credentials = new NetworkCredential(UserName, UserPass);
                request.Proxy = null;
                request.KeepAlive = false;

                request.Method = WebRequestMethods.Ftp.MakeDirectory;
                request.UseBinary = true;

                FtpWebResponse autoRes = request.GetResponse() as FtpWebResponse;
                autoRes.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 列出目录
        /// </summary>
        public static string[] GetFileList(Uri pFtpServerIP, string pFtpUserID, string pFtpPW)
        {
            StringBuilder result = new StringBuilder();
            FtpWebRequest ftp;
            WebResponse response = null;
            try
            {
                ftp = (FtpWebRequest)WebRequest.Create(pFtpServerIP);
                ftp.UseBinary = true;
                ftp.Credentials = new NetworkCredential(pFtpUserID, pFtpPW);
                ftp.Method = WebRequestMethods.Ftp.ListDirectoryDetails;

                // The ListDirectoryDetails response is read line by line, and each line is
                // appended with a "\n" separator.
                response = ftp.GetResponse();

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
                // On any error the response is closed if it was obtained, and null is returned,
                // which DirectoryIsExist reads as a missing folder.
                if (response != null) response.Close();
                return null;
            }
        }

        public static bool checkDirectory(string ServerIP, string pFtpUserID, string pFtpPW, string FileSource)
        {
            // Returns true when the listing shows the folder or MakeDirectory succeeds. It returns
            // false only when the folder is not listed and cannot be created.
            Uri pFtpServerIP = new Uri(ServerIP);
            //判断文件夹是否存在
            if (!DirectoryIsExist(pFtpServerIP, pFtpUserID, pFtpPW))
            {
                //新建文件夹
                if (CreateDirectory(pFtpServerIP, pFtpUserID, pFtpPW))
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

        private void CheckBox_Checked_1(object sender, RoutedEventArgs e)
        {
            if ((this.dataGrid2.SelectedItem as ModGoods).isChecked)
            { }
        }

        private void MenuItem_Click_Delete(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            // The DataContext text is treated as the image's full path, which is also its
            // imageList key.
            string datacontext = menuItem.DataContext.ToString();
            string firstFolderName = datacontext.Substring(0, datacontext.LastIndexOf("\\"));//上一级文件夹名称
            string secondFolderName = firstFolderName.Substring(firstFolderName.LastIndexOf("\\") + 1);//当前文件夹名称
            string fileName = datacontext.Substring(datacontext.LastIndexOf("\\") + 1);//文件名称
            // Example: "D:\shots\123@05\a.jpg" adds "123@05\a.jpg" to deleteImageList and removes
            // the full path from imageList.
            deleteImageList.Add(secondFolderName + "\\" + fileName);
            imageList.Remove(datacontext);
            ImageListItems.Items.Refresh();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //双击放大预览
            if (e.ClickCount == 2)
            {
                Border borderBox = sender as Border;
                string path = borderBox.DataContext.ToString();
                // A double-click opens PictureViewWindow modally with the whole image list and the
                // clicked path.
                PictureViewWindow pvw = new PictureViewWindow(imageList, path);
                pvw.ShowDialog();
            }
        }
    }
}
