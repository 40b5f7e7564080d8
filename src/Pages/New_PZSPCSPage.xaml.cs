/*
 * Searches products through a remote service and lets the user stage them, then builds one folder
 * per staged product and colour under a chosen directory. Search results live in listGrs
 * (dataGrid1); checked rows are moved into listReadedGrs (dataGrid2), and each new search drops
 * rows already staged, so the two lists never share a product_sid and colorCode pair. Remote calls
 * run inside MainWindow.LoadingData and hand their results back to the controls through the
 * Dispatcher. Double-clicking a search row opens its pictures, cached per product and colour, and
 * an Excel import fills the SAP code box used by the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using photoModel;
using photoBLL;
using System.Threading;
using DataHelper;
using ProductInfoBll;
using System.Configuration;
using photoMan.Windows;
using System.Windows.Forms;
using System.IO;
using NPOI.HSSF.UserModel;
using System.Data;
using NPOI.SS.UserModel;

namespace photoMan.Pages
{
    /// <summary>
    /// 拍照商品生成
    /// </summary>
    public partial class New_PZSPCSPage : Page
    {
        public New_PZSPCSPage()
        {
            InitializeComponent();
            // Starts the colour load; the combo is filled later, from the Dispatcher callback,
            // once the service call returns.
            GeColor();
            List<ModelsellingStatus> listSellingStatus = new List<ModelsellingStatus>();
            // "-1" is the catch-all entry: btn_Search_Click sends no sellingStatus when the
            // selected value reads "-1".
            listSellingStatus.Add(new ModelsellingStatus() { Status = "-1", Name = "全部" });
            listSellingStatus.Add(new ModelsellingStatus() { Status = "0", Name = "未上架" });
            listSellingStatus.Add(new ModelsellingStatus() { Status = "1", Name = "已上架" });
            listSellingStatus.Add(new ModelsellingStatus() { Status = "2", Name = "已下架" });
            cmb_SellingStatus.ItemsSource = listSellingStatus;
            cmb_SellingStatus.SelectedIndex = 0;
        }

        #region 字段区

        /// <summary>
        /// Stays null until a brand is picked. A search with no brand and both code boxes empty
        /// forces the brand dialog first.
        /// </summary>
        photoModel.ModBrand_Relust returnBand;               //更改品牌选中的品牌
        WebServiceBLL wsbll = new WebServiceBLL();
        /// <summary>
        /// Replaced on every search and bound to dataGrid1; the select-all, add and checkbox
        /// handlers all work on its data list.
        /// </summary>
        ListGoodsRecevieServiceModel listGrs = new ListGoodsRecevieServiceModel();             //审批单集合
        /// <summary>
        /// Kept across searches and bound to dataGrid2. Folder creation reads only this list, and
        /// each search filters its results against it.
        /// </summary>
        ListGoodsRecevieServiceModel listReadedGrs = new ListGoodsRecevieServiceModel();             //已读取的审批单集合
        /// <summary>
        /// Filled the first time a product and colour is double-clicked and reused after that; this
        /// page never clears it.
        /// </summary>
        Dictionary<ProIDAndColorCode, List<BitmapImage>> dicbtmap = new Dictionary<ProIDAndColorCode, List<BitmapImage>>();                            //缓存图片
        #endregion

        #region 方法区

        #region 页面自带方法

        /// <summary>
        /// 设置item序号方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion

        #region 数据加载方法
        private void GeColor()
        {
            string postIp = System.Configuration.ConfigurationManager.AppSettings["GetBrandURL"];

            List<ModelServiceColor> lstColor = new List<ModelServiceColor>();
            MainWindow.LoadingData(delegate(object obj, EventArgs args)
            {
                // Requests up to 1000 colours, then puts a "全部" entry with sid "0" at index 0; the
                // search turns that name into an empty colour filter.
                lstColor = wsbll.selectColorDict(postIp, "{\"start\":0,\"limit\":1000}");
                lstColor.Insert(0, new ModelServiceColor() { sid = "0", colorName = "全部" });
                // The combo belongs to the UI thread, so binding is queued on the Dispatcher
                // rather than done inside the loading delegate.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                {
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
        #endregion

        #region 操作方法
        /// <summary>
        /// 创建商品文件夹（品牌名 - 型号名 - 色系）
        /// </summary>
        private void CreateProductInfoFolders()
        {
            // Only checked staged rows get folders; with none checked the user is prompted and no
            // folder dialog opens.
            if (listReadedGrs.data.Where(t => t.isChecked == true).Count() <= 0)
            {
                PromptMessageWindow ProWin = new PromptMessageWindow("请勾选拍照商品", "提示");
                ProWin.Show();
            }
            else
            {
                FolderBrowserDialog FolderSave = new FolderBrowserDialog();
                if (FolderSave.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (var item in listReadedGrs.data)
                    {
                        if (item.isChecked == true)
                        {
                            // Characters not allowed in file names are removed by splitting on
                            // them and joining the pieces. For example, brand "A/B", model "X1"
                            // and colour "Red" give "AB_X1_Red@<product_sid>@<colorCode>".
                            // product_sid and colorCode are appended without that filtering.
                            // CreateDirectory does not fail on a folder that already exists.
                            System.IO.Directory.CreateDirectory(FolderSave.SelectedPath + "\\" 
                                + string.Concat(item.brandName.Split(Path.GetInvalidFileNameChars()))
                                + "_" + string.Concat(item.modelCode.Split(Path.GetInvalidFileNameChars())) + "_"
                                + string.Concat(item.colorMa.Split(Path.GetInvalidFileNameChars())) + "@" + item.product_sid + "@" + item.colorCode);
                        }
                    }
                    // Shows the chosen root so the user can see where the folders went.
                    this.txt_folder.Text = FolderSave.SelectedPath;
                    MessageWindow MesWin = new MessageWindow("已经生成完毕， 所在目录：【" + FolderSave.SelectedPath + "】。", "提示");
                    MesWin.Show();
                }
            }
        }
        #endregion

        #region 控件事件

        private void btn_Search_Click(object sender, RoutedEventArgs e)
        {
            // The brand dialog appears only when no brand is set and both code boxes are empty.
            // Cancelling it aborts the search, but a dialog that returns no brand lets the search
            // go on.
            if (returnBand == null)
            {
                if (txt_shoProCode.Text.Trim() == "" && txt_sapShoProCode.Text.Trim() == "")
                {
                    SelectBrandWindowInfo bwin = new SelectBrandWindowInfo();
                    bool? b = bwin.ShowDialog();
                    if (b == true)
                    {
                        returnBand = bwin.GetSelectBand();
                        if (returnBand != null)
                        {
                            this.text_Brand.Text = returnBand.name;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            // A colour is required only for searches that have no product or SAP code; once the
            // colour list has loaded it always holds "全部", so this mainly catches a list that is
            // not loaded yet.
            if (cmb_color.SelectedValue == null && txt_shoProCode.Text.Trim() == "" && txt_sapShoProCode.Text.Trim() == "")
            {
                PromptMessageWindow ProWin = new PromptMessageWindow("请选择色系", "提示");
                ProWin.Show();
            }
            else
            {
                ProductInfo Pro = new ProductInfo();
                if (returnBand != null)
                {
                    Pro.brandCode = returnBand.code;
                }
                else
                {
                    Pro.brandCode = "";
                }
                // The displayed colour name is sent, not its sid.
                Pro.colorName = cmb_color.Text.ToString();
                Pro.modelCode = this.txt_Model.Text.Trim();
                Pro.shoProCode = txt_shoProCode.Text.Trim();
                Pro.sapShoProCode = txt_sapShoProCode.Text.Trim();
                if (cmb_SellingStatus.SelectedValue != null && cmb_SellingStatus.SelectedValue.ToString() != "-1")
                {
                    Pro.sellingStatus = cmb_SellingStatus.SelectedValue.ToString();
                }
                // "全部" and brand code "0" are the catch-all values and are sent as empty strings.
                if (Pro.colorName == "全部")
                {
                    Pro.colorName = "";
                }
                if (Pro.brandCode == "0")
                {
                    Pro.brandCode = "";
                }

                string postIp = System.Configuration.ConfigurationManager.AppSettings["GetProduct"];
                MainWindow.LoadingData(delegate(object obj, EventArgs args)
                {
                    // Pro is serialized to JSON inside the loading delegate, after all fields
                    // above have been set.
                    string postdata = DataHelper.Json.JsonSerializerBySingleData(Pro);
                    listGrs = wsbll.GetModProductInfoTwo(postIp, postdata);
                    // Drops results already staged. If (P1, C2) sits in dataGrid2, a search
                    // returning (P1, C1) and (P1, C2) shows only (P1, C1).
                    foreach (var item in listReadedGrs.data)
                    {
                        listGrs.data.RemoveAll(t => t.product_sid == item.product_sid && t.colorCode == item.colorCode);
                    }

                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        this.dataGrid1.ItemsSource = listGrs.data;
                    }));
                }, "正在查询,请稍候...");
            }
        }

        /// <summary>
        /// 列表中的全选按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Checked(object sender, RoutedEventArgs e)
        {
            // Copies the header checkbox state onto every result row; a null IsChecked converts to
            // false.
            foreach (var item in listGrs.data)
            {
                item.isChecked = Convert.ToBoolean(btn_checked.IsChecked);
            }
            dataGrid1.Items.Refresh();
        }
        /// <summary>
        /// 添加按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Add(object sender, RoutedEventArgs e)
        {
            // Checked rows keep isChecked true after moving, so they are already selected for
            // folder creation in dataGrid2.
            foreach (var item in listGrs.data)
            {
                if (item.isChecked == true)
                {
                    listReadedGrs.data.Add(item);
                }
            }
            // Removal comes after copying so the loop above does not change the list it is
            // walking.
            listGrs.data.RemoveAll(t => t.isChecked == true);
            dataGrid1.Items.Refresh();
            // Rebinding on each add also covers the first add, when dataGrid2 has no source yet.
            dataGrid2.ItemsSource = listReadedGrs.data;
            dataGrid2.Items.Refresh();
        }
        /// <summary>
        /// 生成按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Create(object sender, RoutedEventArgs e)
        {
            CreateProductInfoFolders();
        }
        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Delete(object sender, RoutedEventArgs e)
        {
            // Deleted rows are not put back into dataGrid1; they come back only if a later search
            // returns them.
            listReadedGrs.data.RemoveAll(t => t.isChecked == true);
            dataGrid2.Items.Refresh();
        }

        /// <summary>
        /// 第一个DataGrid选择框select事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            // The header checkbox is ticked only when no row is unchecked, so an empty result list
            // also ticks it.
            if (listGrs.data.Where(t => t.isChecked == false).Count() > 0)
            {
                this.btn_checked.IsChecked = false;
            }
            else
            {
                this.btn_checked.IsChecked = true;
            }
        }
        /// <summary>
        /// 第二个DataGrid选择框select事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click_2(object sender, RoutedEventArgs e)
        {
            // Same rule for the staged grid's header checkbox: ticked only when every staged row
            // is checked.
            if (listReadedGrs.data.Where(t => t.isChecked == false).Count() > 0)
            {
                this.btn2_checked.IsChecked = false;
            }
            else
            {
                this.btn2_checked.IsChecked = true;
            }
        }
        /// <summary>
        /// 选择第二个DataGrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click_Checked2(object sender, RoutedEventArgs e)
        {
            // Pushes the header state onto every staged row, then refreshes so the row checkboxes
            // redraw.
            if (this.btn2_checked.IsChecked == true)
            {
                foreach (var item in listReadedGrs.data)
                {
                    item.isChecked = true;
                }
            }
            else
            {
                foreach (var item in listReadedGrs.data)
                {
                    item.isChecked = false;
                }
            }
            dataGrid2.Items.Refresh();
        }
        #endregion

        #region 选择品牌方法
        /// <summary>
        /// Lets the user replace the brand at any time; a cancelled dialog keeps the current brand.
        /// </summary>
        private void btn_SearchBand_Click(object sender, RoutedEventArgs e)
        {
            SelectBrandWindowInfo bwin = new SelectBrandWindowInfo();
            bool? b = bwin.ShowDialog();
            if (b == true)
            {
                returnBand = bwin.GetSelectBand();
                if (returnBand != null)
                {
                    text_Brand.Text = returnBand.name;
                }
            }
        }
        #endregion

        #region 浏览原图
        private void dataGrid1_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Acts only when a row is selected; the selected row supplies the product and colour
            // used for the lookup.
            if (dataGrid1.SelectedItems.Count > 0)
            {
                PicturesBLL picBll = new PicturesBLL();
                GoodsRecevieServiceModel selected = (GoodsRecevieServiceModel)dataGrid1.SelectedItem;
                // Gets the stored picture addresses for this product and colour; when there are
                // none, nothing opens and nothing is cached.
                DataTable dtAddress = picBll.GetLocalAddress(selected.product_sid, selected.colorCode);
                if (dtAddress != null && dtAddress.Rows.Count > 0)
                {
                    List<BitmapImage> listbtmap = new List<BitmapImage>();
                    BitmapImage mainbtmap = new BitmapImage();
                    ProIDAndColorCode proid = new ProIDAndColorCode();
                    proid.productCode = selected.product_sid;
                    proid.colorCode = selected.colorCode;
                    // A cached product reuses its image list, with the first image as the main
                    // picture.
                    if (dicbtmap.Keys.Contains(proid))
                    {
                        listbtmap = dicbtmap[proid];
                        mainbtmap = listbtmap[0];
                    }
                    else
                    {
                        string imgPath = ConfigurationManager.AppSettings["VasibleImg"];
                        for (int i = 0; i < dtAddress.Rows.Count; i++)
                        {
                            // The URI is the configured prefix joined directly to LOGICALADDRESS,
                            // so the prefix must end with whatever separator the stored addresses
                            // need.
                            BitmapImage btmap = new BitmapImage(new Uri(imgPath + dtAddress.Rows[i]["LOGICALADDRESS"]));
                            if (i == 0)
                            {
                                mainbtmap = btmap;
                            }
                            listbtmap.Add(btmap);
                        }
                        // The first image loaded becomes the main picture, and the whole list is
                        // cached under this product and colour for later double-clicks.
                        dicbtmap.Add(proid, listbtmap);
                    }
                    PictureViewWindow PicView = new PictureViewWindow(listbtmap, mainbtmap);
                    PicView.ShowDialog();
                }
            }
        }
        #endregion

        #region 上传ERP

        private void btn_Erp_Click_1(object sender, RoutedEventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = "EXCEL文件|*.xlsx|EXCEL文件|*.xls";
            if (open.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // startRow 1 makes the reader skip the first sheet row, which is treated as a
                // header.
                ReadBHLYExcel(open.FileName, 1, open.SafeFileName); 
            }
        }

        public void ReadBHLYExcel(string FileName, int startRow, string ExcelName)
        {
            DataTable dt = new DataTable();
            StringBuilder Builder = new StringBuilder();
            try
            {
                using (FileStream fileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    NPOI.SS.UserModel.IWorkbook book = WorkbookFactory.Create(fileStream);
                    NPOI.SS.UserModel.ISheet sheet = book.GetSheetAt(0);
                    StringBuilder builder = new StringBuilder();
                    // Reads rows j+1, so with startRow 1 and LastRowNum 3 the zero-based rows 1, 2
                    // and 3 are read; rows that do not exist are skipped.
                    for (int j = startRow - 1; j < sheet.LastRowNum; j++)
                    {
                        IRow rowitem = sheet.GetRow(j+1);
                        if (rowitem != null)
                        {
                            // Takes the fifth column (index 4). A missing cell still adds a lone
                            // comma, which leaves an empty entry in the list.
                            builder.Append(rowitem.GetCell(4)?.ToString() + ",");
                        }
                    }
                    // The comma-separated codes replace the SAP code box, which the search sends
                    // as sapShoProCode; only the final trailing comma is trimmed.
                    this.txt_sapShoProCode.Text = builder.ToString().TrimEnd(',');
                }
            }
            catch (Exception)
            {
                // Any failure, such as the file being open in another program, shows this prompt
                // and leaves the SAP code box unchanged.
                PromptMessageWindow msgerror = new PromptMessageWindow("请关闭文件重新选择", "警告！");
                msgerror.Show();
            }
        }

        #endregion

        #endregion
    }
}
