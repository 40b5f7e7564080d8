/*
 * A WPF window for editing the packaging description HTML of a product. The user searches goods
 * into a grid, and selecting a row loads that product and colour's HTML into the editor. Upload
 * puts a chosen JPG on FTP and inserts its image link into the editor, while Save posts the
 * editor's HTML back through WebServiceBLL. Upload runs on its own STA thread, and search and save
 * run through MainWindow.LoadingData. Each of these hands UI updates back through the Dispatcher,
 * and the upload also reads FTP settings into shared fields before sending.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using photoModel;
using photoBLL;
using ProductInfoBll;
using Microsoft.Win32;
using System.Data;
using System.Configuration;
using DataHelper;
using photoMan.Controls;
using System.Threading;
using Smith.WPF.HtmlEditor;

namespace photoMan.Windows
{
    /// <summary>
    /// SPJBZXXWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SPJBZXXWindow : Window
    {
        /// <summary>
        /// Progress control shown inside LodingBorder only while an upload is in progress.
        /// </summary>
        Loading Loading = new Loading();
        /// <summary>
        /// The FTP fields and url stay empty until GetFtpInfo fills them at the start of an upload.
        /// </summary>
        string FtpPath = string.Empty;
        string FtpUserName = string.Empty;
        string FtpUserPwd = string.Empty;
        string url = string.Empty;
        List<SkuProduct> listArticle = new List<SkuProduct>();

        WebServiceBLL wsbll = new WebServiceBLL();

        public SPJBZXXWindow()
        {
            this.InitializeComponent();
            // The overlay is created once here and kept hidden until LodingDate shows it.
            LodingBorder.Children.Add(Loading);
            
            Editor.DocumentReady += Editor_DocumentReady;

            LodingBorder.Visibility = Visibility.Hidden;
        }

        private void Editor_DocumentReady(object sender, RoutedEventArgs e)
        {
            
        }

        private void GetFtpInfo() {
            PhotoCenterBLL bll = new PhotoCenterBLL();
            DataTable dt = bll.GetFtpInfo();

            FtpPath = dt.Rows[0]["FTP_ADDRESS"].ToString() + ":" + dt.Rows[0]["FTP_PORT"].ToString();
            FtpUserName = dt.Rows[0]["FTP_NAME"].ToString();
            FtpUserPwd = dt.Rows[0]["FTP_PWD"].ToString();
            url = "http://" + dt.Rows[0]["FTP_ADDRESS"].ToString(); ;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Rect windowArea = System.Windows.SystemParameters.WorkArea;
            // Dragging is allowed only from the title area, and only while the window does not
            // exactly fill the screen work area.
            if (e.ButtonState == MouseButtonState.Pressed && (TitePanel.IsMouseOver || TitleBorder.IsMouseOver) && !(this.Width == windowArea.Width && this.Height == windowArea.Height))
            {
                this.DragMove();
            }
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        private void Button_Click_Select(object sender, RoutedEventArgs e)
        {
            searchDate();
        }

        private void Button_Click_Upload(object sender, RoutedEventArgs e)
        {
            // An STA background thread lets OpenFileDialog show off the UI thread without keeping
            // the process alive after the window closes.
            Thread th = new Thread(new ThreadStart(LodingDate)) { IsBackground = true };
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
        }

        private void LodingDate() {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect = false;
            dlg.Filter = "JPG文件|*.JPG|jpg文件|*.jpg";
            bool? openFiledes = dlg.ShowDialog();
            if (openFiledes == true)
            {
                // This method runs on the worker thread, so every control change is queued to the
                // Dispatcher.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    LodingBorder.Visibility = Visibility.Visible;
                    Loading.ChengeInfo("正在上传...");
                    this.IsEnabled = false;
                }));

                // If reading the FTP settings fails, the error is logged, the upload loop is
                // skipped and the "upload failed" message is shown.
                bool ftpInfo = false;
                try
                {
                    GetFtpInfo();
                    ftpInfo = true;
                }
                catch (Exception ex)
                {
                    DataHelper.LogHelper.WriteLog(typeof(SPJBZXXWindow), "获取FTP信息失败！原因：" + ex.Message);
                }


                List<string> ListFilePaths = new List<string>();
                // newFileName is passed by ref to the upload call, and its value after that call
                // becomes the file name in the inserted image URL.
                string newFileName = "1";
                // With Multiselect off, this loop runs at most once.
                for (int i = 0; ftpInfo && i < dlg.FileNames.Length; i++)
                {
                    if (FtpUtils.UpLoadFileFtp(FtpPath + "/JBZ/", FtpUserName, FtpUserPwd, "", dlg.FileNames[i], ref newFileName))
                    {
                        ListFilePaths.Add(dlg.FileNames[i]);
                    }
                }

                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    foreach (string filePath in ListFilePaths)
                    {
                        // Each successful upload inserts an image at url + "/JBZ/" + newFileName,
                        // and img_txt keeps the last URL.
                        img_txt.Text = url + "/JBZ/" + newFileName;
                        Editor.InsertHtmlImage(img_txt.Text);
                    }
                    this.IsEnabled = true;
                    LodingBorder.Visibility = Visibility.Hidden;
                    // The success message depends only on whether any file was recorded as
                    // uploaded.
                    MessageWindow messageWindow = new MessageWindow(ListFilePaths.Count > 0 ? "上传成功!" : "上传失败!", "提示");
                    messageWindow.Show();
                }));
            }
        }

        private void Button_Click_Save(object sender, RoutedEventArgs e)
        {
            // Saving needs a selected row, and it is refused when the editor content is null or
            // empty.
            if (dataGrid1.SelectedItems.Count > 0)
            {
                if (string.IsNullOrEmpty(Editor.ContentHtml))
                {
                    MessageWindow messageWindow = new MessageWindow("请填写编辑内容!", "提示");
                    messageWindow.Show();
                }
                else
                {
                    PackingData PD = new PackingData();
                    PD.packDesc = Editor.ContentHtml;
                    // The selected row's product and colour codes identify which packaging record
                    // the HTML belongs to.
                    PD.productCode = (dataGrid1.SelectedItem as ModGoods).ProductSid;
                    PD.colorCode = (dataGrid1.SelectedItem as ModGoods).colorCode;
                    string param = DataHelper.Json.JsonSerializerBySingleData(PD);
                    string postIp = ConfigurationManager.AppSettings["GetPackDesc"];
                    MainWindow.LoadingData(delegate(object obj, EventArgs args)
                    {
                        // The service result is applied through the Dispatcher, as in searchDate.
                        ResutlService result = this.wsbll.GetPackDescInfo(postIp, param);
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                        {
                            // Success is the exact string "true". Any other value logs the product
                            // code and shows result.data.errorMsg.
                            if (result.success != "true")
                            {
                                DataHelper.LogHelper.WriteLog(typeof(SPJBZXXWindow), PD.productCode + " -- 精包装回传失败");
                                MessageWindow messageWindow = new MessageWindow("精包装编辑失败! \r\n 原因：" + result.data.errorMsg, "提示");
                                messageWindow.Show();
                            }
                            else
                            {
                                MessageWindow messageWindow = new MessageWindow("精包装编辑成功!", "提示");
                                messageWindow.Show();
                            }
                        }));
                    }, "正在保存,请稍候...");
                }
            }
            else {
                MessageWindow messageWindow = new MessageWindow("请选择拍照商品!", "提示");
                messageWindow.Show();
            }
        }


        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based, so row index 0 shows " 1".
            e.Row.Header = " " + (e.Row.GetIndex() + 1);
        }

        private void searchDate()
        {
            GoodsBLL goodsBll = new GoodsBLL();
            try
            {
                // Filter text is read here on the UI thread, so the delegate uses only these
                // locals.
                string brandName = brandCode_txt.Text.Trim();
                string colorName = colorCode_txt.Text.Trim();
                string modelCode = txtModle.Text.Trim();


                MainWindow.LoadingData(delegate(object obj, EventArgs args)
                {
                    List<ModGoods> listGoods = new List<ModGoods>();
                    listGoods = goodsBll.SelectJBZGoods(brandName, colorName, modelCode);

                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                    {
                        dataGrid1.ItemsSource = listGoods;
                    }));
                }, "正在查询,请稍候...");
            }
            catch (Exception)
            {
                // Exceptions thrown inside this try return quietly and leave the grid as it was.
                return;
            }
        }
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count > 0)
            {
                ModGoods m = dataGrid1.SelectedItem as ModGoods;

                // This local url hides the field of the same name and holds the endpoint from the
                // SpecialList setting.
                string url = ConfigurationManager.AppSettings["SpecialList"];
                string jsonKeyValues = "{\"productCode\":\"" + m.ProductSid + "\",\"colorCode\":\"" + m.colorCode + "\"}";
                // The lookup runs on the UI thread each time the selection changes. Its packDesc
                // replaces the editor content, so unsaved edits to the previous row are discarded.
                ReturnData result = wsbll.getContentByKuanAndColor(url, jsonKeyValues);

                Editor.ContentHtml = result.data.packDesc;
            }
         }

    }
}
