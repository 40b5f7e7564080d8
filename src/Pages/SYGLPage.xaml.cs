/*
 * Manages the watermark images used for photo uploads. The page reads FTP connection details,
 * downloads the WaterMark folder under the application directory and loads the watermark records
 * through WaterMarkBLL. It then lists every local gif, jpg or png file that matches a record by
 * name as a thumbnail. Each thumbnail's BitmapImage is a key of listImgSource and its record is
 * the value, so the preview, thumbnail clicks and saving all depend on ImgPic.Source being that
 * same key instance. Uploading sends a file to the server and inserts a record with IsMark "0";
 * the open and close buttons then either update the record with the chosen position and
 * transparency or delete it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using ProductInfoBll;
using photoModel;
using Microsoft.Win32;
using System.IO;
using photoBLL;
using System.Data;
using System.Threading;
using System.Windows.Threading;
namespace photoMan.Pages
{
    /// <summary>
    /// SYGLPage.xaml 的交互逻辑
    /// </summary>
    public partial class SYGLPage : Page
    {
        /// <summary>
        /// Business object behind every watermark record query, insert, update and delete on this
        /// page.
        /// </summary>
        WaterMarkBLL WMB = new WaterMarkBLL();
        string WaterMarkFtpPath = string.Empty;
        /// <summary>
        /// The user name and password come from the same row as WaterMarkFtpPath and are passed to
        /// both the folder download and the upload.
        /// </summary>
        string WaterMarkFtpUserName = string.Empty;
        string WaterMarkFtpUserPwd = string.Empty;
        /// <summary>
        /// Maps each thumbnail bitmap to its watermark settings. BitmapImage is a DependencyObject,
        /// which compares by reference, so a lookup succeeds only with the exact instance stored as
        /// the key.
        /// </summary>
        Dictionary<BitmapImage, WaterMark> listImgSource = new Dictionary<BitmapImage, WaterMark>();
        /// <summary>
        /// Holds the records as last loaded from the data layer, plus records added by uploads in
        /// this session; it is used to match local files by name and to reject duplicate uploads.
        /// </summary>
        List<WaterMark> listWaterMark = new List<WaterMark>();
        public SYGLPage()
        {
            InitializeComponent();
            // Must run before InitPage, which builds its FTP path and credentials from the fields
            // set here.
            GetFtpInfo();
            InitPage();
            // The dictionary raises no change notifications, so later additions only show after
            // Items.Refresh, and the field must stay the same instance for this binding to see
            // them.
            ImageListItems.ItemsSource = listImgSource;
        }
        /// <summary>
        /// 获取水印图片FTP信息
        /// </summary>
        private void GetFtpInfo()
        {
            PhotoCenterBLL PBLL = new PhotoCenterBLL();
            // Only the first row is read; an empty table makes Rows[0] throw, and that exception
            // escapes the constructor.
            DataTable dt = PBLL.GetFtpInfo();
            // For example, address X and port 21 give "X:21".
            WaterMarkFtpPath = dt.Rows[0]["FTP_ADDRESS"].ToString() + ":" + dt.Rows[0]["FTP_PORT"].ToString();
            WaterMarkFtpUserName = dt.Rows[0]["FTP_NAME"].ToString();
            WaterMarkFtpUserPwd = dt.Rows[0]["FTP_PWD"].ToString();
        }

        /// <summary>
        /// 加载水印页面
        /// </summary>
        private void InitPage()
        {
            FTPFactory ftpFactory = new FTPFactory();
            ftpFactory.ftpUserID = WaterMarkFtpUserName;
            ftpFactory.ftpPassword = WaterMarkFtpUserPwd;
            string ftpPath = "ftp://" + WaterMarkFtpPath;
            bool downloaded = false;

            MainWindow.LoadingData(delegate(object obj, EventArgs args)
            {
                // The server's WaterMark folder is downloaded under the base directory, and the
                // records are loaded in the same delegate before any control is touched.
                downloaded = ftpFactory.DownloadDirectory(ftpPath, "WaterMark", AppDomain.CurrentDomain.BaseDirectory);
                listWaterMark = WMB.GetPhotoWaterMarkList(string.Empty);
                // Control access is posted through the page's Dispatcher, so the preview, the
                // radio buttons and the list are changed on the thread that owns them.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                       new ThreadStart(delegate
                       {
                           //获取启用水印图片信息
                           WaterMark curWaterMark = listWaterMark.Where(t => t.IsMark == "1").FirstOrDefault();
                           // With no record whose IsMark is "1", the preview stays empty and only
                           // the thumbnail list below is filled.
                           if (curWaterMark != null)
                           {
                               //拼接水印图片绝对路径
                               string filepath = AppDomain.CurrentDomain.BaseDirectory + curWaterMark.LocaFileName;
                               FileInfo fi = new FileInfo(filepath);
                               if (fi.Exists)
                               {
                                   // The bytes are copied into memory and the reader is closed, so
                                   // the bitmap reads from a MemoryStream and the image does not
                                   // keep the file on disk open.
                                   BinaryReader Reader = new BinaryReader(File.Open(filepath, FileMode.Open));
                                   FileInfo fileInfo = new FileInfo(filepath);
                                   byte[] bytes = Reader.ReadBytes((int)fileInfo.Length);
                                   Reader.Close();
                                   BitmapImage bitmap = new BitmapImage();
                                   bitmap.BeginInit();
                                   bitmap.StreamSource = new MemoryStream(bytes);
                                   bitmap.EndInit();
                                   //加载图片开始
                                   ImgPic.Tag = curWaterMark;
                                   ImgPic.Source = bitmap;
                                   //加载坐标
                                   switch (curWaterMark.WaterMarkPosition)
                                   {
                                       // Codes 1 to 6 select a specific radio button. Any other
                                       // value, including the "7" that OpenOrClose saves for the
                                       // center, falls to the center button.
                                       case "1":
                                           radLeftTop.IsChecked = true;
                                           break;
                                       case "2":
                                           radLeftDown.IsChecked = true;
                                           break;
                                       case "3":
                                           radRightTop.IsChecked = true;
                                           break;
                                       case "4":
                                           radRightDown.IsChecked = true;
                                           break;
                                       case "5":
                                           radTopMiddle.IsChecked = true;
                                           break;
                                       case "6":
                                           radBottomMiddle.IsChecked = true;
                                           break;
                                       default:
                                           radCenter.IsChecked = true;
                                           break;
                                   }
                                   //加载透明度
                                   ddlAlpha.Text = curWaterMark.WaterMarkAlpha;
                                   //上传开启按钮状态
                                   btnOpen.IsEnabled = false;
                                   lblState.Content = "已开启";
                               }
                           }
                           //获取本地图片列表
                           string strPath = AppDomain.CurrentDomain.BaseDirectory + "WaterMark";
                           if (!string.IsNullOrEmpty(strPath))
                           {
                               DirectoryInfo di = new DirectoryInfo(strPath);
                               if (!di.Exists)
                               {
                                   // This return leaves only the dispatcher callback; a preview
                                   // set above stays in place.
                                   return;
                               }
                               FileInfo[] fis = null;
                               try
                               {
                                   // An UnauthorizedAccessException leaves fis null, so no
                                   // thumbnails are added and the list is not refreshed.
                                   fis = di.GetFiles();
                               }
                               catch (UnauthorizedAccessException)
                               {
                               }
                               if (fis != null)
                               {
                                   // 加载缩列图片到列表
                                   foreach (FileInfo file in fis)
                                   {
                                       // Lower-casing lets ".PNG" or ".Jpg" pass the same filter
                                       // that the upload dialog uses.
                                       string extension = file.Extension.ToLowerInvariant();
                                       if (extension == ".gif" || extension == ".jpg" || extension == ".png")
                                       {
                                           string fileFull = file.FullName;
                                           BinaryReader Reader = new BinaryReader(File.Open(fileFull, FileMode.Open));
                                           FileInfo fileInfo = new FileInfo(fileFull);
                                           byte[] bytes = Reader.ReadBytes((int)fileInfo.Length);
                                           Reader.Close();
                                           BitmapImage bitmap = new BitmapImage();
                                           bitmap.BeginInit();
                                           bitmap.StreamSource = new MemoryStream(bytes);
                                           bitmap.EndInit();
                                           // Each record's LocaFileName is cut after its last "/"
                                           // and compared with the file name. "WaterMark/logo.png"
                                           // yields "logo.png"; a name without "/" gives
                                           // LastIndexOf -1, so the whole string is compared.
                                           // Files with no matching record are not listed.
                                           WaterMark wm = listWaterMark.Where(t => t.LocaFileName.Substring(t.LocaFileName.LastIndexOf("/") + 1) == file.Name).FirstOrDefault();
                                           if (wm != null)
                                           {
                                               // Each file produces a new BitmapImage, so the keys
                                               // added here are distinct.
                                               listImgSource.Add(bitmap, wm);
                                               // Both objects come from listWaterMark, so reference
                                               // equality finds the enabled record. The preview is
                                               // switched to this dictionary key so that later
                                               // lookups by ImgPic.Source succeed.
                                               if (wm == curWaterMark)
                                               {
                                                   ImgPic.Source = bitmap;
                                               }
                                           }
                                       }
                                   }
                                   // Needed because the bound dictionary does not tell the list
                                   // that entries were added.
                                   ImageListItems.Items.Refresh();
                               }
                           }
                       }));
            }, "正在加载,请稍候...");
        }


        /// <summary>
        /// 上传水印图片开启和关闭
        /// </summary>
        /// <param name="isMarkState">0:关闭：1:开启</param>
        private void OpenOrClose(string isMarkState)
        {
            // This check also guards the casts of ImgPic.Source and ImgPic.Tag further down.
            if (ImgPic.Source == null)
            {
                MessageWindow mwSoldOut = new MessageWindow("请您选择水印的图片！", "请选择图片信息");
                mwSoldOut.Show();
                return;
            }
            // Position codes follow the same mapping the loaders use, with the center saved as
            // "7".
            string position = string.Empty;
            if (radLeftTop.IsChecked == true)
            {
                position = "1";
            }
            else if (radLeftDown.IsChecked == true)
            {
                position = "2";
            }
            else if (radRightTop.IsChecked == true)
            {
                position = "3";
            }
            else if (radRightDown.IsChecked == true)
            {
                position = "4";
            }
            else if (radTopMiddle.IsChecked == true)
            {
                position = "5";
            }
            else if (radBottomMiddle.IsChecked == true)
            {
                position = "6";
            }
            else if (radCenter.IsChecked == true)
            {
                position = "7";
            }
            else
            {
                MessageWindow mwSoldOut = new MessageWindow("请您选择水印在图片的上的位置！", "请选择水印位置信息");
                mwSoldOut.Show();
                return;
            }
            if (ddlAlpha.SelectedItem == null)
            {
                MessageWindow mwSoldOut = new MessageWindow("请您选择水印在图片的上的透明度！", "请选择透明度信息");
                mwSoldOut.Show();
                return;
            }
            // Every other thumbnail's in-memory record is set to "0", so at most the current image
            // carries "1" in listImgSource; these changes are not saved here.
            foreach (var item in listImgSource)
            {
                if (item.Key != (BitmapImage)ImgPic.Source)
                {
                    item.Value.IsMark = "0";
                }
            }

            string alpha = ddlAlpha.Text;
            string ftpPath = "ftp://" + WaterMarkFtpPath;
            // A new record replaces the stored value for the current bitmap. Its file name comes
            // from the record in ImgPic.Tag, which the loader or a thumbnail click must have set.
            WaterMark wm = new WaterMark();
            string fileName = ((WaterMark)ImgPic.Tag).LocaFileName;
            wm.LocaFileName = fileName;
            wm.WaterMarkPosition = position;
            wm.WaterMarkAlpha = alpha;
            wm.IsMark = isMarkState;
            wm.WaterPicPathName =ftpPath + "/" +fileName;
            listImgSource[(BitmapImage)ImgPic.Source] = wm;
            try
            {
                // Buttons and the status label change only when the data layer reports at least
                // one affected row; a zero result leaves the UI as it was and shows no message.
                if (isMarkState.Equals("1"))
                {
                    //更新数据表记录
                    if (WMB.UpdateWaterMark(wm) > 0)
                    {
                        //开启按钮禁用
                        btnClose.IsEnabled = true;
                        btnOpen.IsEnabled = false;
                        lblState.Content = "已开启";
                        MessageWindow mwSoldOut = new MessageWindow("保存成功！", "消息提示");
                        mwSoldOut.Show();
                    }
                }
                else
                {
                    //删除数据表记录
                    if (WMB.DelPhotoWaterMarkInfo(wm.WaterPicPathName) > 0)
                    {
                        //开启按钮启用
                        btnOpen.IsEnabled = true;
                        btnClose.IsEnabled = false;
                        lblState.Content = "未开启";
                        MessageWindow mwSoldOut = new MessageWindow("取消成功，上传时不会增加水印！", "消息提示");
                        mwSoldOut.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the update or the delete is shown as a network error, and the
                // in-memory changes made above are kept.
                MessageWindow mwSoldOut = new MessageWindow("网络异常，请重试！", "消息提示");
                mwSoldOut.Show();
            }
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        private void uploadPic()
        {
            try
            {
                OpenFileDialog op = new OpenFileDialog();
                op.Filter = " 图片文件(*.png,*.jpg,*.gif)|*.png;*.jpg;*.gif";
                op.Multiselect = false; //是否允许选择多个文件进行上传，可自行设置
                if (op.ShowDialog() == true)//表示为文件已经选择了，应该怎么选可以根据实际情况来定，可以选择确定
                {
                    // With Multiselect off this array holds one path, but both loops handle any
                    // count.
                    string[] files = op.FileNames;//选择文件所在路径
                    string ftpPath = "ftp://" + WaterMarkFtpPath;
                    foreach (string strUrl in files)
                    {
                        // The chosen file name, cut after the last "\", is compared with each
                        // record's name cut after its last "/". For example, "...\logo.png" and
                        // "WaterMark/logo.png" both give "logo.png", and a match stops the whole
                        // upload before anything is sent.
                        if (listWaterMark.Where(t => t.LocaFileName.Substring(t.LocaFileName.LastIndexOf("/") + 1) == strUrl.Substring(strUrl.LastIndexOf("\\") + 1)).Count() > 0)
                        {
                            MessageWindow mw = new MessageWindow("已存在名称为：" + strUrl.Substring(strUrl.LastIndexOf("\\") + 1) + "的图片", "提示");
                            mw.ShowDialog();
                            return;
                        }
                    }
                    // Each file's result is posted to the dispatcher. Each callback captures its
                    // own strUrl because a C# foreach variable is new on every iteration.
                    MainWindow.LoadingData(delegate(object obj, EventArgs args)
                    {
                        //遍历选择的图片
                        foreach (string strUrl in files)
                        {
                            //获取文件的扩展名
                            string extension = System.IO.Path.GetExtension(strUrl).ToLower();
                            // Repeats the dialog's extension filter and reports any other file
                            // with a format message.
                            if (extension == ".gif" || extension == ".jpg" || extension == ".png")
                            {
                                bool upload = false;
                                string msg = string.Empty;
                                //上传图片
                                upload = FtpUtils.UpLoadFileFtp(WaterMarkFtpPath + "/WaterMark/", WaterMarkFtpUserName, WaterMarkFtpUserPwd, "", strUrl, ref msg);

                                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        new ThreadStart(delegate
                                        {
                                            if (upload == true)
                                            {
                                                //存储水印记录表信息
                                                WaterMark wm = new WaterMark();
                                                // New records start at position "1", transparency
                                                // "0.1" and IsMark "0", so an upload never turns a
                                                // watermark on by itself.
                                                wm.WaterMarkPosition = "1";
                                                wm.WaterMarkAlpha = "0.1";
                                                wm.IsMark = "0";
                                                wm.WaterPicPathName = ftpPath + "/WaterMark/" + strUrl.Substring(strUrl.LastIndexOf("\\") + 1);
                                                // The "WaterMark/" prefix matches the folder
                                                // InitPage reads, so after a restart its name match
                                                // finds this record for the downloaded file.
                                                wm.LocaFileName = "WaterMark/" + strUrl.Substring(strUrl.LastIndexOf("\\") + 1);
                                                listWaterMark.Add(wm);


                                                // The thumbnail is read from the user's original
                                                // file, not from a downloaded copy.
                                                BinaryReader Reader = new BinaryReader(File.OpenRead(strUrl));
                                                FileInfo fileInfo = new FileInfo(strUrl);
                                                byte[] bytes = Reader.ReadBytes((int)fileInfo.Length);
                                                Reader.Close();
                                                BitmapImage bitmap = new BitmapImage();
                                                bitmap.BeginInit();
                                                bitmap.StreamSource = new MemoryStream(bytes);
                                                bitmap.EndInit();
                                                // The entry is added to the list before the database
                                                // insert, so it appears even when
                                                // InsertPhotoWaterMarkInfo returns zero.
                                                listImgSource.Add(bitmap, wm);

                                                ImageListItems.Items.Refresh();
                                                //上传水印图片开启和关闭记录
                                                if (WMB.InsertPhotoWaterMarkInfo(wm) > 0)
                                                {
                                                    MessageWindow mw = new MessageWindow("水印图片上传成功！", "提示消息");
                                                    mw.Show();
                                                }

                                            }
                                            else
                                            {
                                                MessageWindow mw = new MessageWindow("水印图片上传失败！", "提示消息");
                                                mw.Show();
                                            }
                                        }));
                            }
                            else
                            {
                                MessageWindow mw = new MessageWindow("请您选择扩展名名为：jpg、png、gif的图片文件！", "格式消息");
                                mw.Show();
                            }
                        }
                    }, "正在上传,请稍候...");
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions raised before the posted callbacks run, such as those from
                // the dialog or the duplicate check; exceptions inside the dispatcher callbacks
                // are not caught here.
                MessageWindow mw = new MessageWindow("水印图片上传失败！", "提示消息");
                mw.Show();
            }
        }


        /// <summary>
        /// 上传水印图片
        /// </summary>
        private void Button_Click_Upload(object sender, RoutedEventArgs e)
        {
            uploadPic();

        }

        /// <summary>
        /// 双击加载水印图片的功能效果
        /// </summary>
        private void Image_MouseLeftButtonDown_Check(object sender, MouseButtonEventArgs e)
        {
            // The preview is set on every click, so the settings lookup below uses the clicked
            // thumbnail's bitmap.
            ImgPic.Source = (sender as Image).Source;
            // A double click raises this handler twice: first with ClickCount 1, then with
            // ClickCount 2, and only the second opens the viewer.
            if (e.ClickCount == 2)
            {
                List<BitmapImage> listTitleStrip = new List<BitmapImage>();
                // Stays a blank bitmap if no key matches the clicked source. The viewer receives
                // every key in dictionary order.
                BitmapImage firstTitleStrip = new BitmapImage();
                foreach (var item in listImgSource)
                {
                    if (item.Key == (sender as Image).Source)
                    {
                        firstTitleStrip = item.Key;
                    }
                    listTitleStrip.Add(item.Key);
                }
                PictureViewWindow PVW = new PictureViewWindow(listTitleStrip, firstTitleStrip);
                // ShowDialog blocks until the viewer closes; the settings below load after that.
                PVW.ShowDialog();
            }

            //获取某张图片的水印设置信息
            WaterMark waterMark = listImgSource[(BitmapImage)ImgPic.Source];
            // OpenOrClose takes the file name for the saved record from this Tag.
            ImgPic.Tag = waterMark;
            //加载坐标
            switch (waterMark.WaterMarkPosition)
            {
                case "1":
                    radLeftTop.IsChecked = true;
                    break;
                case "2":
                    radLeftDown.IsChecked = true;
                    break;
                case "3":
                    radRightTop.IsChecked = true;
                    break;
                case "4":
                    radRightDown.IsChecked = true;
                    break;
                case "5":
                    radTopMiddle.IsChecked = true;
                    break;
                case "6":
                    radBottomMiddle.IsChecked = true;
                    break;
                default:
                    radCenter.IsChecked = true;
                    break;
            }
            //加载透明度
            ddlAlpha.Text =  waterMark.WaterMarkAlpha;
            // Only "1" counts as enabled; any other value shows the state as off and enables the
            // open button.
            if (waterMark.IsMark == "1")
            {
                btnOpen.IsEnabled = false;
                btnClose.IsEnabled = true;
                lblState.Content = "已开启";
            }
            else
            {
                lblState.Content = "未开启";
                btnOpen.IsEnabled = true;
                btnClose.IsEnabled = false;
            }
        }
        /// <summary>
        /// 开启水印
        /// </summary>
        private void Button_Click_Open(object sender, RoutedEventArgs e)
        {
            // Passing "1" saves the settings through UpdateWaterMark.
            OpenOrClose("1");
        }

        /// <summary>
        /// 关闭水印
        /// </summary>
        private void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            // Passing "0" deletes the record by its FTP path instead of updating it.
            OpenOrClose("0");
        }
    }
}
