/*
 * Lets a user search products by brand, colour, style code, product codes and selling status, tick
 * rows in dataGrid1, assign display-category attribute values for the selected product, save them
 * for every ticked row and put ticked rows on shelf. A search fills dataGrid1. Each change of
 * selected row reloads the channel list into cmbChannel. The chosen channel builds the category
 * tree through GetProCataGory, and ticking a category draws its attribute tree into treeViewQQFP
 * through LoadingGoodsAtrribute. Radio, checkbox and text edits in that attribute tree write into
 * listChannel, which Button_Click_Save checks against DicAtrributeCache and sends for each ticked
 * row. Remote calls go through WebServiceBLL inside MainWindow.LoadingData, and control updates
 * are posted back with Dispatcher.BeginInvoke.
 */
using photoMan.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using photoModel;
using photoBLL;
using System.Configuration;
using System.Threading;
using photoMan.Windows;
using DataHelper;
using System.Windows.Threading;

namespace photoMan.Pages
{
    /// <summary>
    /// NEW_SPPLBJPage.xaml 的交互逻辑
    /// </summary>
    public partial class NEW_SPPLBJPage : Page
    {
        /// <summary>
        /// Holds the latest search result. Its data list is bound to dataGrid1 after sorting, and
        /// Button_Click_Checked walks it for select-all. Button_Click_Save declares a local list
        /// with the same name, so the save does not touch this field.
        /// </summary>
        private ListGoodsRecevieServiceModel listGrs = new ListGoodsRecevieServiceModel();//商品列表
        /// <summary>
        /// One shared client for every remote call on this page. Each call takes a URL read from
        /// appSettings plus a JSON or JSON-fragment string.
        /// </summary>
        private WebServiceBLL wsbll = new WebServiceBLL();
        /// <summary>
        /// Pending attribute edits, one ChannelCategory per category code, each holding the chosen
        /// property values. It is cleared whenever the selected row changes, filled by
        /// radiobutton_Click and NewText_TextChanged, trimmed by box_Click, and sent whole as
        /// channelCategory for every ticked row on save.
        /// </summary>
        private List<ChannelCategory> listChannel = new List<ChannelCategory>();
        /// <summary>
        /// 商品属性缓存
        /// </summary>
        private Dictionary<Int64, List<ShowClassAtrributeModel>> DicAtrributeCache = new Dictionary<Int64, List<ShowClassAtrributeModel>>();
        /// <summary>
        /// 展示属性缓存
        /// </summary>
        private List<ShowClassAtrributeModel> listAtrribute = new List<ShowClassAtrributeModel>();
        /// <summary>
        /// Scratch root that GetgGoodsAtrribute rebuilds from listAtrribute before each attribute
        /// tree is drawn. Only its children are read, and each draw replaces them.
        /// </summary>
        private TreeItemQX tree_cataGoryAtrrbutie = new TreeItemQX();

        /// <summary>
        /// Starts the colour load and fills the selling-status filter. Status "-1" ("全部") means no
        /// status filter, which btn_Search_Click turns into leaving sellingStatus unset.
        /// </summary>
        public NEW_SPPLBJPage()
        {
            InitializeComponent();
            // GeColor returns at once; cmb_color is filled later, once the remote colour list
            // arrives.
            GeColor();
            List<ModelsellingStatus> lstStatus = new List<ModelsellingStatus>();
            lstStatus.Add(new ModelsellingStatus { Status = "-1", Name = "全部" });
            lstStatus.Add(new ModelsellingStatus { Status = "0", Name = "未上架" });
            lstStatus.Add(new ModelsellingStatus { Status = "1", Name = "已上架" });
            lstStatus.Add(new ModelsellingStatus { Status = "2", Name = "已下架" });
            cmb_SellingStatus.ItemsSource = lstStatus;
            cmb_SellingStatus.SelectedIndex = 0;
        }

        /// <summary>
        /// Numbers rows for display only. GetIndex is zero-based, so the first row shows 1 and the
        /// tenth shows 10.
        /// </summary>
        private void dataGrid1_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// Fetches the colour dictionary from the GetBrandURL endpoint, asking for up to 1000
        /// entries from offset 0. An "全部" entry with sid "0" is then put in front and selected by
        /// default.
        /// </summary>
        private void GeColor()
        {
            string postIp = ConfigurationManager.AppSettings["GetBrandURL"];
            List<ModelServiceColor> lstColor=new List<ModelServiceColor>();
            MainWindow.LoadingData((obj, args) =>
            {
                lstColor = wsbll.selectColorDict(postIp, "{\"start\":0,\"limit\":1000}");
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    cmb_color.SelectedValuePath = "sid";
                    cmb_color.DisplayMemberPath = "colorName";
                    // Putting the entry at index 0 makes it the default selection.
                    // btn_Search_Click maps the text "全部" to an empty colour filter, so the
                    // default search is not limited by colour.
                    lstColor.Insert(0, new ModelServiceColor { sid = "0", colorName = "全部" });
                    cmb_color.ItemsSource = lstColor;
                    if (lstColor.Count > 0)
                    {
                        cmb_color.SelectedIndex = 0;
                    }
                }));  
            }, "正在加载,请稍候...");             
        }

        /// <summary>
        /// 是否已填写展示分类信息
        /// </summary>
        /// <returns></returns>
        private bool CheckText()
        {
            // Reports whether any category entry exists in listChannel. A null or empty list
            // returns false, and Button_Click_Save then asks the user to fill in display
            // categories instead of saving.
            if (listChannel == null || listChannel.Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Brand chosen in SelectBrandWindowInfo, set here or by btn_SearchBand_Click. It stays
        /// across searches until a later dialog overwrites it, and it may hold null if the dialog
        /// returned no brand.
        /// </summary>
        private ModBrand_Relust returnBand;     //返回的品牌实体类

        /// <summary>
        /// 品牌搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Search_Click(object sender, RoutedEventArgs e)
        {
            // The brand dialog opens only when no brand is held and both code boxes are empty, so
            // a search by product code or SAP code skips it. Cancelling the dialog ends the
            // search. Confirming with no brand continues without a brand filter.
            if (returnBand == null && txt_shoProCode.Text.Trim() == "" && txt_sapShoProCode.Text.Trim() == "")
            {
                SelectBrandWindowInfo getbandWindow = new SelectBrandWindowInfo();
                var result = getbandWindow.ShowDialog();
                if (result == true)
                {
                    returnBand = getbandWindow.GetSelectBand();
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

            //查询条件
            if (cmb_color.SelectedValue == null && txt_shoProCode.Text.Trim() == "" && txt_sapShoProCode.Text.Trim() == "")
            {
                PromptMessageWindow pmw = new PromptMessageWindow("请选择色系", "提示");
                pmw.Show();
                return;
            }

            //组合查询
            ProductInfo Pro = new ProductInfo();

            //品牌
            if (returnBand == null)
            {
                Pro.brandCode = "";
            }
            else
            {
                Pro.brandCode = returnBand.code;
            }
            //颜色
            Pro.colorName = cmb_color.Text.ToString();
            //款号
            Pro.modelCode = txt_Model.Text.Trim();
            //根据商祥翔码查询
            Pro.shoProCode = txt_shoProCode.Text.Trim();
            //根据SAP码查询
            Pro.sapShoProCode = txt_sapShoProCode.Text.Trim();
            //上架状态
            if (cmb_SellingStatus.SelectedValue != null && cmb_SellingStatus.SelectedValue.ToString() != "-1")
            {
                Pro.sellingStatus = cmb_SellingStatus.SelectedValue.ToString();
            }

            if (Pro.colorName == "全部")
            {
                Pro.colorName = "";
            }

            // A brand code of "0" is treated like no brand and sent as an empty string.
            if (Pro.brandCode == "0")
            {
                Pro.brandCode = "";
            }

            string postIp = ConfigurationManager.AppSettings["GetProduct"];

            MainWindow.LoadingData((obj, args) =>
            {
                #region 获取后台数据方法
                #region webservice
                // The whole ProductInfo is serialized as one JSON object and posted to the
                // GetProduct endpoint. The reply replaces the listGrs field.
                string infoJson = DataHelper.Json.JsonSerializerBySingleData(Pro);
                listGrs = wsbll.GetModProductInfoTwo(postIp, infoJson);
                #endregion
                #endregion
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    #region 获取数据后加载方法
                    try
                    {
                        // Rows are ordered by the sellingStatus string in ascending order. The
                        // deferred query is bound directly. If the reply carries a null data list,
                        // building the query throws and the catch below shows the server error
                        // prompt.
                        var sortedGoods = from item in listGrs.data orderby item.sellingStatus select item;
                        dataGrid1.ItemsSource = sortedGoods;
                        // Reloads channels for whatever row is selected, which also clears
                        // listChannel and DicAtrributeCache. Selecting row 0 afterwards raises
                        // dataGrid1_SelectionChanged, which reloads channels for that first row.
                        Button_Click_GiveUp(null, null);
                        if (listGrs.data != null && listGrs.data.Count > 0)
                        {
                            dataGrid1.SelectedIndex = 0;
                        }
                    }
                    catch (Exception exp)
                    {
                        PromptMessageWindow pmw = new PromptMessageWindow("服务器出现异常!请联系售后解决!", "提示");
                        pmw.Show();
                        DataHelper.LogHelper.WriteLog(typeof(NEW_SPPLBJPage), exp.Message);
                    }
                    #endregion
                }));           
            }, "正在查询,请稍候...");
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Save(object sender, RoutedEventArgs e)
        {
            PromptMessageWindow pm;

            // This only checks that some row is highlighted. The save itself walks every row and
            // sends only those whose isChecked is set.
            if (dataGrid1.SelectedItems.Count < 1)
            {
                pm = new PromptMessageWindow("请选择编辑商品", "提示");
                pm.Show();
                return;
            }

            #region 必填验证
            // Each category whose attributes were loaded is compared with the edits for that
            // category. For example, if the cache lists 3 properties with notNull 1 and
            // listChannel holds 2 required entries for that code, 2 < 3 and saving stops.
            // Categories with no entry in listChannel are not checked here.
            foreach (var item in DicAtrributeCache)
            {
                var channel = listChannel.Where(t => t.categoryCode == item.Key.ToString()).FirstOrDefault();
                if (channel != null)
                {
                    //必填属性
                    var countRequire = item.Value.Where(t => t.notNull == 1).Count();
                    var count = channel.attributeList.Where(t => t.notNull == 1).Count();
                    if (count < countRequire)
                    {
                        pm = new PromptMessageWindow("展示分类下有必填属性未填写", "警告！");
                        pm.Show();
                        return;
                    }
                }
            }
            #endregion

            // Needs at least one category entry in listChannel. Confirmation is asked before
            // anything is sent.
            if (CheckText() == true)
            {
                MessageYesOrNoWindow mow = new MessageYesOrNoWindow("确定要保存商品信息么？", "操作确认");
                var boolResult = mow.ShowDialog();
                if (boolResult == true)
                {
                    try
                    {
                        bool isSuccess = true;
                        //循环遍历
                        List<GoodsRecevieServiceModel> listGrs = new List<GoodsRecevieServiceModel>();
                        // Rows are copied into a local list before LoadingData runs, so the work
                        // delegate reads this list and not dataGrid1.Items.
                        foreach (var item in dataGrid1.Items)
                        {
                            listGrs.Add((GoodsRecevieServiceModel)item);
                        }
                        MainWindow.LoadingData((obj, args) =>
                        {
                            // Sends one SendGoodsInfo request per ticked row, and every request
                            // carries the same listChannel.
                            foreach (GoodsRecevieServiceModel gsm in listGrs)
                            {
                                if (gsm.isChecked)
                                {
                                    GoodsAtrributeServiceModle resultService;

                                    #region webservice获取方式
                                    GoodsAtrributeServiceModle gsModel = new GoodsAtrributeServiceModle();
                                    gsModel.product_sid = gsm.product_sid;
                                    gsModel.product_name = gsm.product_name;
                                    gsModel.colorCode = gsm.colorCode;
                                    gsModel.channelCategory = listChannel;//先查询展示分类，然后点击按钮，搜索商品的时候，上传到后台
                                    // Waits 100 ms before each row's request.
                                    Thread.Sleep(100);
                                    string goodsJson = Json.JsonSerializerBySingleData(gsModel);
                                    // Removes the operaterNum/operaterTime pair from the JSON, but
                                    // only when the serializer writes both as null, in exactly
                                    // this order and spelling.
                                    goodsJson = goodsJson.Replace("\"operaterNum\":null,\"operaterTime\":null,", "");
                                    string postIp = ConfigurationManager.AppSettings["GeProductEdit"];
                                    resultService = wsbll.SendGoodsInfo(postIp, goodsJson);
                                    #endregion

                                    // The reply's success flag is compared as the string "true".
                                    if (resultService.success == "true")
                                    {
                                        //保存成功之后自动删除商品池的商品
                                        List<DeletGoodsService> deletList = new List<DeletGoodsService>();
                                        DeletGoodsService deletGoods = new DeletGoodsService();
                                        deletGoods.productCode = gsModel.product_sid;
                                        deletGoods.color = gsModel.colorCode;
                                        // After a successful save, the same product and colour are
                                        // sent to the DeleteGoods endpoint with status 4.
                                        deletGoods.status = 4;
                                        deletList.Add(deletGoods);
                                        string deletIp = ConfigurationManager.AppSettings["DeleteGoods"];
                                        string deletJson = Json.JsonSerializerBySingleData(deletList);
                                        var deleteResult=wsbll.DeleteGoodsInfo(deletIp, deletJson);
                                        // The outcome of the delete call is shown on the UI
                                        // thread. On success the row's attribute column becomes
                                        // "是", the shelve button is enabled and the grid is
                                        // redrawn.
                                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                        {
                                            if (deleteResult.success != "true")
                                            {
                                                ErrorMessageWindow errWin = new ErrorMessageWindow("更新拍照状态失败！" + deleteResult.data.errorMsg, "提示！");
                                                errWin.Show();
                                                DataHelper.LogHelper.WriteLog(typeof(NEW_SPPLBJPage), deleteResult.data.errorMsg);
                                            }
                                            else
                                            {
                                                gsm.attribute = "是";
                                                this.btnShevels.IsEnabled = true;
                                                dataGrid1.Items.Refresh();
                                            }
                                        }));
                                    }
                                    else
                                    {
                                        // Only a failed SendGoodsInfo clears isSuccess. A failed
                                        // delete shows its own error window but still counts as a
                                        // saved row in the summary.
                                        isSuccess = false;
                                    }
                                }

                            }
                            // The summary is queued after the per-row callbacks at the same
                            // priority, so those callbacks run first. The message shows success
                            // when every ticked row's save succeeded, and also when no row was
                            // ticked.
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => {
                            if (isSuccess)
                            {
                                MessageWindow mw = new MessageWindow("保存成功！", "提示！");
                                mw.Show();
                            }
                            else
                            {
                                ErrorMessageWindow errow = new ErrorMessageWindow("保存失败！", "提示！");
                                errow.Show();
                            }
                                 }));
                        }, "正在保存,请稍候...");
                    }
                    catch (Exception exp)
                    {
                        // This catch covers exceptions raised while copying rows and starting
                        // LoadingData on this thread.
                        ErrorMessageWindow errWin = new ErrorMessageWindow("保存失败！", "警告！");
                        errWin.Show();
                        DataHelper.LogHelper.WriteLog(typeof(NEW_SPPLBJPage), "本地数据保存失败:" + exp.Message);
                    }
                }
            }
            else
            {
                pm = new PromptMessageWindow("请填选择展示分类信息", "提示！");
                pm.Show();
            }
        }

        /// <summary>
        /// 放弃
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_GiveUp(object sender, RoutedEventArgs e)
        {
            // Discards unsaved attribute edits by reloading the channels for the highlighted row.
            // The argument is a JSON fragment without braces, for example "spuCode":"P001".
            if (dataGrid1.SelectedItems.Count > 0)
            {
                GoodsRecevieServiceModel gsm = dataGrid1.SelectedItem as GoodsRecevieServiceModel;
                LoadingResourcesName("\"spuCode\":\"" + gsm.product_sid + "\"");
            }
            else
            {
                LoadingResourcesName(string.Empty);
            }
        }

        /// <summary>
        /// 加载渠道
        /// </summary>
        /// <param name="spuCode"></param>
        private void LoadingResourcesName(string spuCode)
        {
            // Edits and cached attribute lists are dropped on every call, including the
            // empty-argument case.
            listChannel.Clear();
            DicAtrributeCache.Clear();
            this.treeViewQQFP.Items.Clear();
            // An empty argument means no row is selected. The channel list is not reloaded, and
            // cmbChannel keeps its previous items.
            if (spuCode != string.Empty)
            {
                ChannelRecevieServiceModel ChannelRecevieModel = new ChannelRecevieServiceModel();
                string postIp = ConfigurationManager.AppSettings["GetChannel"];

                MainWindow.LoadingData((obj, args) =>
                {
                    ChannelRecevieModel = wsbll.GetChannelInfo(postIp, spuCode);
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => {
                    cmbChannel.ItemsSource = ChannelRecevieModel.data;
                    cmbChannel.DisplayMemberPath = "name";
                    cmbChannel.SelectedValuePath = "code";
                    // Selecting the first channel raises cmbChannel_SelectionChanged, which loads
                    // that channel's category tree.
                    cmbChannel.SelectedIndex = 0;
                      }));
                }, "正在查询,请稍候...");
            }
        }
        /// <summary>
        /// 树形结构
        /// </summary>       
        private TreeItemQX tree_cataGory = new TreeItemQX();
        /// <summary>
        /// Flat category list for the current channel. GetProCataGory turns it into a tree by
        /// matching parentCode with code.
        /// </summary>
        private List<ShowClassServiceModel> listshowClassModel = new List<ShowClassServiceModel>();
        /// <summary>
        /// Builds the category tree under treeItem recursively, starting from parentCode "0". Each
        /// level is cleared and rebuilt. Codes listed in sids are pre-checked, their parent node is
        /// checked as well, and their attributes are loaded. For example, with A (parent 0), B
        /// (parent A) and sids {B}, node B and node A end up checked and B's attributes are loaded.
        /// </summary>
        private void GetProCataGory(TreeItemQX treeItem,string parentCode,params string[] sids)
        {
            var listColl = listshowClassModel.Where(t=>t.parentCode==parentCode).ToList();
        
            treeItem.children.Clear();
            foreach (var tt in listColl)
            {
                TreeItemQX tfc = new TreeItemQX();
                tfc.Id = tt.code;
                tfc.Label = tt.name;
                tfc.itemIcon = "/photoMan;component/Images/Ico/角色权限设置.png";
                tfc.parent = treeItem;
                if (sids.Contains(tt.code))
                {
                    tfc.IsChecked = true;
                    tfc.parent.IsChecked = true;
                    // Each matching category starts its own attribute load. Every load clears
                    // treeViewQQFP before drawing, so the load that finishes last decides what is
                    // shown.
                    LoadingGoodsAtrribute(Convert.ToInt64(tt.code));
                }               
                treeItem.children.Add(tfc);
                GetProCataGory(tfc, tt.code, sids);
            }
        }

        /// <summary>
        /// 属性绑定
        /// </summary>
        /// <param name="categorySid"></param>
        private void LoadingGoodsAtrribute(Int64 categorySid)
        {
            // Fetches property definitions for one category (categoryType 3) and stores the first
            // fetched list for that category in DicAtrributeCache. It then draws one CheckBox per
            // property, with RadioButtons under it for listed values or a TextBox for free text.
            // Edits already in listChannel for this category are used to pre-check the controls.
            MainWindow.LoadingData((obj, args) =>
            {
                string postIp = ConfigurationManager.AppSettings["GetGoodsAtrribute"];
                listAtrribute = wsbll.GetGoodsArributeInfo(postIp, string.Format("\"categorySid\":{0},\"categoryType\":3",categorySid));
                // Only the first list fetched for a category is kept, and the required-field check
                // in Button_Click_Save uses it.
                if (!DicAtrributeCache.ContainsKey(categorySid))
                {
                    DicAtrributeCache.Add(categorySid, listAtrribute);
                }
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => {
                    GetgGoodsAtrribute(tree_cataGoryAtrrbutie);
                // The tab's Tag records which category is being edited. NewText_TextChanged,
                // radiobutton_Click and box_Click read it to find the listChannel entry they
                // change.
                this.TabAttribute.Tag = categorySid;
                this.treeViewQQFP.Items.Clear();
                var channleModel = listChannel.Where(t => t.categoryCode == categorySid.ToString()).FirstOrDefault();
                foreach (var item0 in tree_cataGoryAtrrbutie.children)
                {
                    CheckBox cx = new CheckBox();
                    // Required properties (notNull 1) are drawn in red.
                    if (item0.notNull == 1)
                    {
                        cx.Foreground = new SolidColorBrush(Colors.Red);
                    }
                    cx.Click += box_Click;
                    cx.DataContext = item0;
                    cx.Content = item0.Label;
                    cx.Tag = item0.Id;
                    TreeViewItem item_Fl = new TreeViewItem();
                    item_Fl.Header = cx;
                    if (item0.children.Count > 0)
                    {
                        foreach (var item1 in item0.children)
                        {
                            RadioButton rbtn = new RadioButton();
                            // The group name includes the property id, so each property's values
                            // form their own exclusive set.
                            rbtn.GroupName = "MyGroup" + item0.Id;
                            rbtn.DataContext = item1;
                            rbtn.Content = item1.Label;
                            rbtn.Tag = item1.Id;
                            rbtn.Click += radiobutton_Click;
                            // A value is pre-selected when listChannel already holds an entry with
                            // that valueSid.
                            if (channleModel != null && channleModel.attributeList.Where(t => t.valueSid.ToString() == item1.Id).Count() > 0)
                            {
                                rbtn.IsChecked = true;
                                cx.IsChecked = true;
                            }
                            TreeViewItem item_radio = new TreeViewItem();
                            item_radio.Header = rbtn;
                            item_Fl.Items.Add(item_radio);
                        }
                    }
                    else
                    {
                        // Properties without listed values get a text box unless isEnumProp is
                        // "0". A property with isEnumProp "0" and no values gets nothing below its
                        // checkbox.
                        if (item0.isEnumProp != "0")
                        {
                            TextBox txt = new TextBox();
                            txt.Width = 100;
                            TreeViewItem infoTxt = new TreeViewItem();
                            // The handler is attached before the saved text is filled in, so
                            // filling it runs NewText_TextChanged. That handler removes and
                            // re-adds the same entry for the category in TabAttribute.Tag.
                            txt.TextChanged += NewText_TextChanged;
                            infoTxt.Header = txt;
                            item_Fl.Items.Add(infoTxt);
                            if (channleModel != null)
                            {
                                string info = channleModel.attributeList.Where(t => t.propSid.ToString() == item0.Id).Select(t => t.valueName).FirstOrDefault();
                                if (!string.IsNullOrEmpty(info))
                                {
                                    txt.Text = info;
                                    cx.IsChecked = true;
                                }
                            }
                        }
                    }
                    treeViewQQFP.Items.Add(item_Fl);
                }
            }));
                
            }, "正在查询,请稍候...");

        }

        /// <summary>
        /// 展示属性绑定
        /// </summary>
        /// <param name="categorySid"></param>
        private void LoadingGoodsAtrributeValue(Int64 categorySid)
        {
            // Like LoadingGoodsAtrribute, but it queries display attributes by passing categorySid
            // as shoProCode. It also starts every checkbox and radio as checked and fills text
            // boxes with the property label before applying saved edits.
            MainWindow.LoadingData((obj, args) =>
            {
                string postIp = ConfigurationManager.AppSettings["GetGoodsAtrribute"];
                listAtrribute = wsbll.GetShowClassAtrributeInfo(postIp, string.Format("\"shoProCode\":{0}", categorySid));
                if (!DicAtrributeCache.ContainsKey(categorySid))
                {
                    DicAtrributeCache.Add(categorySid, listAtrribute);
                }
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => {
                    GetgGoodsAtrribute(tree_cataGoryAtrrbutie);
                this.TabAttribute.Tag = categorySid;
                this.treeViewQQFP.Items.Clear();
                var channleModel = listChannel.Where(t => t.categoryCode == categorySid.ToString()).FirstOrDefault();
                foreach (var item0 in tree_cataGoryAtrrbutie.children)
                {
                    CheckBox cx = new CheckBox();
                    if (item0.notNull == 1)
                    {
                        cx.Foreground = new SolidColorBrush(Colors.Red);
                    }
                    cx.Click += box_Click;
                    cx.DataContext = item0;
                    cx.Content = item0.Label;
                    cx.Tag = item0.Id;
                    // Every property starts checked here, whether or not a value has been chosen.
                    cx.IsChecked = true;
                    TreeViewItem item_Fl = new TreeViewItem();
                    item_Fl.Header = cx;
                    if (item0.children.Count > 0)
                    {
                        foreach (var item1 in item0.children)
                        {
                            RadioButton rbtn = new RadioButton();
                            rbtn.GroupName = "MyGroup" + item0.Id;
                            rbtn.DataContext = item1;
                            rbtn.Content = item1.Label;
                            rbtn.Tag = item1.Id;
                            rbtn.IsChecked = true;
                            rbtn.Click += radiobutton_Click;
                            if (channleModel != null && channleModel.attributeList.Where(t => t.valueSid.ToString() == item1.Id).Count() > 0)
                            {
                                rbtn.IsChecked = true;
                                cx.IsChecked = true;
                            }
                            TreeViewItem item_radio = new TreeViewItem();
                            item_radio.Header = rbtn;
                            item_Fl.Items.Add(item_radio);
                        }
                    }
                    else
                    {
                        if (item0.isEnumProp != "0")
                        {
                            //展示属性为输入框时，取商品属性的值写到展示属性上
                            TextBox txt = new TextBox();
                            txt.Width = 100;
                            TreeViewItem infoTxt = new TreeViewItem();
                            txt.TextChanged += NewText_TextChanged;
                            // A text box starts with the property label, and a saved value from
                            // listChannel replaces it below.
                            txt.Text = item0.Label != null ? item0.Label : "";
                            infoTxt.Header = txt;
                            item_Fl.Items.Add(infoTxt);
                            if (channleModel != null)
                            {
                                string info = channleModel.attributeList.Where(t => t.propSid.ToString() == item0.Id).Select(t => t.valueName).FirstOrDefault();
                                if (!string.IsNullOrEmpty(info))
                                {
                                    txt.Text = info;
                                    cx.IsChecked = true;
                                }
                            }
                        }
                    }
                    treeViewQQFP.Items.Add(item_Fl);
                }
            }));
               
            }, "正在查询,请稍候...");

        }

        /// <summary>
        /// 输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Walks from the TextBox to its TreeViewItem, then to the parent TreeViewItem whose
            // Header is the property CheckBox; that CheckBox's Tag is the propSid. Any entry for
            // this propSid in the current category is removed first, so each property keeps one
            // value. For example, typing "cotton" for property 5 in category 12 leaves a single
            // entry {5, "cotton", valueSid ""}.
            TextBox tb = (TextBox)sender;
            TreeViewItem tr = (TreeViewItem)((TreeViewItem)tb.Parent).Parent;
            System.Windows.Controls.CheckBox ch = (System.Windows.Controls.CheckBox)tr.Header;
            TreeItemQX tick = ch.DataContext as TreeItemQX;
            foreach (var item in listChannel)
            {
                // Only the entry for the category in TabAttribute.Tag is touched. Entries for the
                // same propSid in other categories stay.
                if (TabAttribute.Tag.ToString() == item.categoryCode && item.attributeList.Where(t => t.propSid == Convert.ToInt32(ch.Tag.ToString())).Count() > 0)
                {
                    item.attributeList.RemoveAll(t => t.propSid == Convert.ToInt32(ch.Tag.ToString()));
                }
            }
            // Non-empty trimmed text ticks the property and stores the value. Blank text only
            // unticks it, and the entry removed above is not put back.
            if (string.IsNullOrEmpty(tb.Text.Trim()) == false)
            {
                ch.IsChecked = true;
                //放入大类中
                var item = listChannel.Where(t => t.categoryCode == TabAttribute.Tag.ToString()).FirstOrDefault();
                if (item != null)
                {
                    AtrributeModel mode = new AtrributeModel();
                    mode.propSid = Convert.ToInt32(ch.Tag.ToString());
                    mode.propName = ch.Content.ToString();
                    mode.valueName = tb.Text.Trim().ToString();
                    mode.valueSid = "";
                    mode.notNull = tick.notNull;
                    item.attributeList.Add(mode);
                }
                else
                {
                    // Creates the category entry the first time a value is entered for it.
                    AtrributeModel modeRoot = new AtrributeModel();
                    modeRoot.propSid = Convert.ToInt32(ch.Tag.ToString());
                    modeRoot.propName = ch.Content.ToString();
                    modeRoot.valueName = tb.Text.Trim().ToString();
                    modeRoot.notNull = tick.notNull;
                    //插入
                    ChannelCategory channeModeRootl = new ChannelCategory();
                    channeModeRootl.categoryCode = TabAttribute.Tag.ToString();
                    channeModeRootl.attributeList.Add(modeRoot);
                    listChannel.Add(channeModeRootl);
                }
            }
            else
            {
                ch.IsChecked = false;
            }
        }
        /// <summary>
        /// 自定类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void radiobutton_Click(object sender, RoutedEventArgs e)
        {
            // Picks one value for a property. The property checkbox is found two TreeViewItems up,
            // it is ticked, any earlier entry for this propSid in the current category is removed,
            // and an entry with the radio's Tag as valueSid and its Content as valueName is added.
            // The category entry is created if it does not exist yet.
            RadioButton btn = (RadioButton)sender;
            CheckBox ch = (CheckBox)((TreeViewItem)((TreeViewItem)btn.Parent).Parent).Header;
            TreeItemQX tick = ch.DataContext as TreeItemQX;
            ch.IsChecked = true;
            foreach (var item in listChannel)
            {
                if (TabAttribute.Tag.ToString() == item.categoryCode && item.attributeList.Where(t => t.propSid == Convert.ToInt32(ch.Tag.ToString())).Count() > 0)
                {
                    item.attributeList.RemoveAll(t => t.propSid == Convert.ToInt32(ch.Tag.ToString()));
                }
            }
            //放入大类中
            var item2 = listChannel.Where(t => t.categoryCode == TabAttribute.Tag.ToString()).FirstOrDefault();
            if (item2 != null)
            {
                AtrributeModel mode = new AtrributeModel();
                mode.propSid = Convert.ToInt32(ch.Tag.ToString());
                mode.propName = ch.Content.ToString();
                mode.valueSid = btn.Tag.ToString();
                mode.valueName = btn.Content.ToString();
                mode.notNull = tick.notNull;
                item2.attributeList.Add(mode);
            }
            else
            {
                AtrributeModel mode = new AtrributeModel();
                mode.propSid = Convert.ToInt32(ch.Tag.ToString());
                mode.propName = ch.Content.ToString();
                mode.valueSid = btn.Tag.ToString();
                mode.valueName = btn.Content.ToString();
                mode.notNull = tick.notNull;
                //插入
                ChannelCategory channeModel = new ChannelCategory();
                channeModel.categoryCode = TabAttribute.Tag.ToString();
                channeModel.attributeList.Add(mode);
                listChannel.Add(channeModel);
            }
        }

        /// <summary>
        /// Acts only when the checkbox ends up unchecked; a null state does nothing. Ticking a box
        /// adds nothing, because values are recorded when a radio is chosen or text is typed.
        /// </summary>
        void box_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;

            //判断是否选中
            if ((cb.IsChecked == null ? false : !cb.IsChecked.Value) == true)
            {
                //清除同级别的Radio按钮，
                TreeViewItem item = (TreeViewItem)cb.Parent;
                foreach (var i in item.Items)
                {
                    TreeViewItem subitem = (TreeViewItem)i;
                    if (subitem.Header.GetType() == typeof(RadioButton))
                    {
                        ((RadioButton)subitem.Header).IsChecked = false;
                    }
                }
                // Removes the first entry for this propSid in the current category. The category
                // entry is dropped once it has no attributes left. The break right after the
                // removal stops the foreach from going on over a list that was just changed.
                foreach (var item2 in listChannel)
                {
                    var todeleate = item2.attributeList.Where(t => TabAttribute.Tag.ToString() == item2.categoryCode && t.propSid == Convert.ToInt32(cb.Tag.ToString())).FirstOrDefault();
                    if (todeleate != null)
                    {
                        item2.attributeList.Remove(todeleate);
                        if (item2.attributeList.Count <= 0)
                        {
                            listChannel.Remove(item2);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Converts listAtrribute into TreeItemQX nodes with id, label, notNull and isEnumProp.
        /// Only properties whose isEnumProp is "0" get one child per listed value, and those
        /// children become radio buttons in the attribute tree.
        /// </summary>
        private void GetgGoodsAtrribute(TreeItemQX treeItem)
        {
            treeItem.children.Clear();
            foreach (var tt in listAtrribute)
            {
                TreeItemQX tfc = new TreeItemQX();
                tfc.Id = tt.propsSid;
                tfc.Label = tt.propsName;
                tfc.notNull = tt.notNull;
                tfc.isEnumProp = tt.isEnumProp;
                if (tt.isEnumProp == "0")
                {
                    foreach (var ts in tt.listAtrributeValues)
                    {
                        TreeItemQX tsx = new TreeItemQX();
                        tsx.Id = ts.valuesSid;
                        tsx.Label = ts.valuesName;
                        tfc.children.Add(tsx);
                    }
                }
                treeItem.children.Add(tfc);
            }
        }

        /// <summary>
        /// Mouse-button overload: when the event came from a RadioButton in the category tree, that
        /// node's attributes are loaded. A non-numeric Id fails in Convert.ToInt64 and lands in the
        /// catch.
        /// </summary>
        private void btn_check_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                RadioButton rdo = e.Source as RadioButton;
                if (rdo != null)
                {
                    TreeItemQX tfc = rdo.DataContext as TreeItemQX;
                    LoadingGoodsAtrribute(Convert.ToInt64(tfc.Id));
                }
            }
            catch (Exception exp)
            {
                ErrorMessageWindow errWin = new ErrorMessageWindow("加载属性失败！", "警告！");
                errWin.Show();
                DataHelper.LogHelper.WriteLog(typeof(NEW_SPPLBJPage), exp.Message);
            }
        }

        /// <summary>
        /// Clears the attribute tree, then loads the selected channel's categories from
        /// GetShowClass. On the UI thread it next fetches the selected product's existing display
        /// attributes by shoProCode and pre-checks the matching categories. A selection change to
        /// index -1 only clears the attribute tree.
        /// </summary>
        private void cmbChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.treeViewQQFP.Items.Clear();
            if (cmbChannel.SelectedIndex > -1)
            {
                string postIp = ConfigurationManager.AppSettings["GetShowClass"];
                string code = cmbChannel.SelectedValue.ToString();
                MainWindow.LoadingData((obj, args) =>
                {
                    listshowClassModel = wsbll.GetShowClassInfo(postIp, "\"channelSid\":\"" + code + "\"");
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => {
                    // The category tab is titled with the channel name.
                    this.tabChannel.Header = this.cmbChannel.Text;
                    var sendGrs = dataGrid1.SelectedItem as GoodsRecevieServiceModel;
                    string ip = ConfigurationManager.AppSettings["GetGoodsAtrribute"];
                    // This second lookup runs inside the dispatcher callback and uses the row
                    // selected at that moment.
                    listAtrribute = wsbll.GetShowClassAtrributeInfo(ip, "\"shoProCode\":" + sendGrs.shoProCode);
                    // Keeps only attributes whose propsSid matches a category code of this
                    // channel. For example, propsSid values "12" and "99" with only category "12"
                    // present leave ["12"], and only that category is pre-checked.
                    listAtrribute = listAtrribute?.Where(t => listshowClassModel.Any(c => c.code == t.propsSid)).ToList();
                    if (listAtrribute != null && listAtrribute.Count > 0)
                    {
                        GetProCataGory(tree_cataGory, "0", listAtrribute.Select(t => t.propsSid).ToArray());
                    }
                    else
                    {
                        // With nothing to pre-check, the tree is built with no codes, so no
                        // attribute load is started.
                        GetProCataGory(tree_cataGory, "0");
                    }
                    // Only the root's children are bound; the root itself is not shown.
                    this.tree_productCatagory.ItemsSource = tree_cataGory.children;
                      }));
                }, "正在查询,请稍候...");
            }
        }

        private void dataGrid1_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Same effect as Button_Click_GiveUp. Any change of highlighted row discards unsaved
        /// attribute edits and reloads that row's channels.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count > 0)
            {
                GoodsRecevieServiceModel gsm = dataGrid1.SelectedItem as GoodsRecevieServiceModel;
                LoadingResourcesName("\"spuCode\":\"" + gsm.product_sid + "\"");
            }
            else
            {
                LoadingResourcesName(string.Empty);
            }
        }
        private void dataGrid1_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// shevles上架
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShevels_Click_Shevel(object sender, RoutedEventArgs e)
        {
            // Builds one ShelvesModel with shelvesState 1 for each ticked row and sends them all
            // in one Shelves request. If no row is ticked, a prompt is shown instead.
            var IsShelves = false;
            List<ShelvesModel> listShelves = new List<ShelvesModel>();
            List<GoodsRecevieServiceModel> shelvesList = new List<GoodsRecevieServiceModel>();
            foreach (var item in dataGrid1.Items)
            {
                GoodsRecevieServiceModel gsm = (GoodsRecevieServiceModel)item;
                if (gsm.isChecked)
                {
                    ShelvesModel shelvesModel = new ShelvesModel();
                    shelvesModel.product_sid = gsm.product_sid;
                    shelvesModel.colorCode = gsm.colorCode;
                    shelvesModel.shelvesState = 1;
                    listShelves.Add(shelvesModel);
                    shelvesList.Add(gsm);
                    IsShelves = true;
                }
            }

            try
            {
                MainWindow.LoadingData((obj, args) =>
                {
                    if (IsShelves)
                    {
                        string shelvesJson = Json.JsonSerializerBySingleData(listShelves);
                        string shelvesIp = ConfigurationManager.AppSettings["Shelves"];
                        var shelvesResult = wsbll.Shelves(shelvesIp, shelvesJson);
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => {
                            // The reply's data is a list of messages. Any message means a failure:
                            // the messages are shown one per line. An empty list means success.
                            if (shelvesResult.data.Count > 0)
                            {
                                string str = "";
                                foreach (string sp in shelvesResult.data)
                                {
                                    str = str + sp + "\r\n";
                                }
                                ErrorMessageWindow errWin = new ErrorMessageWindow(str, "提示！");
                                errWin.Show();
                                DataHelper.LogHelper.WriteLog(typeof(SPBJXXLRPage), "调用上架接口失败!");
                            }
                            else
                            {
                                MessageWindow mw = new MessageWindow("上架成功", "提示！");
                                mw.Show();
                            }
                            // Re-runs the search with the current filters to refresh the grid.
                            // When no brand is held and both code boxes are empty, this opens the
                            // brand dialog again.
                            btn_Search_Click(null, null);

                        }));
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => {
                        PromptMessageWindow pm = new PromptMessageWindow("请勾选要上架的商品", "提示！");
                        pm.Show();
                          }));
                    }
                }, "正在上架,请稍候...");
            }
            catch (Exception)
            {
                // Covers exceptions raised while starting LoadingData on this thread.
                ErrorMessageWindow winE = new ErrorMessageWindow("上架失败，请重试", "提示！");
                winE.Show();
                return;
            }
        }

        private void CheckBox_PreviewMouseUp_1(object sender, MouseButtonEventArgs e)
        {
           
        }

        /// <summary>
        /// When a row is ticked, Save, GiveUp and Shelve are disabled if any ticked row reads
        /// "已上架"; otherwise all three are enabled. For example, ticking an unlisted row next to an
        /// already ticked listed row keeps all three disabled.
        /// </summary>
        private void CheckBox_Checked_1(object sender, RoutedEventArgs e)
        {
            bool status=false;
            foreach (var item in dataGrid1.Items) {
                GoodsRecevieServiceModel gsm = (GoodsRecevieServiceModel)item;
                if (gsm.isChecked==true&&gsm.sellingStatus=="已上架")
                {
                    this.btnShevels.IsEnabled = false;
                    status = true;
                    this.btnSave.IsEnabled = false;
                    this.btnGiveUp.IsEnabled = false;
                    break;
                }
            }
            if (status == false) {
                this.btnSave.IsEnabled = true;
                this.btnGiveUp.IsEnabled = true;
                this.btnShevels.IsEnabled = true;
            }
        }

        /// <summary>
        /// When a row is unticked, Shelve is enabled only if some row is still ticked and no ticked
        /// row reads "已上架". Save and GiveUp are left as they are.
        /// </summary>
        private void CheckBox_Unchecked_1(object sender, RoutedEventArgs e)
        {
            var hasShelved = false;
            var hasChecked = false;
            foreach (var item in dataGrid1.Items)
            {
                GoodsRecevieServiceModel gsm = (GoodsRecevieServiceModel)item;
                if (gsm.isChecked == true && gsm.sellingStatus == "已上架")
                {
                    this.btnShevels.IsEnabled = false;
                    hasShelved = true;
                    break;
                }
                if (gsm.isChecked == true)
                {
                    hasChecked = true;
                }
            }
            if (hasShelved == false && hasChecked == true)
            {
                this.btnShevels.IsEnabled = true;
            }
            else
            {
                this.btnShevels.IsEnabled = false;
            }
        }

        /// <summary>
        /// Changes the held brand without searching. Cancelling keeps the previous brand, while
        /// confirming with no selection stores null.
        /// </summary>
        private void btn_SearchBand_Click(object sender, RoutedEventArgs e)
        {
            SelectBrandWindowInfo getbandWindow=new SelectBrandWindowInfo();
            var result=getbandWindow.ShowDialog();
            if (result == true)
            {
                returnBand = getbandWindow.GetSelectBand();
                if (returnBand != null)
                {
                    text_Brand.Text = returnBand.name;
                }
            }
        }

        /// <summary>
        /// Clicking a category checkbox recolours it and loads that category's attributes, whether
        /// the click ticks or unticks it. The attribute tab then edits that category.
        /// </summary>
        private void tree_checkBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox cb = e.Source as CheckBox;
                if (cb != null)
                {
                    cb.Foreground = Brushes.BurlyWood;
                    TreeItemQX tfc = cb.DataContext as TreeItemQX;
                    LoadingGoodsAtrribute(Convert.ToInt64(tfc.Id));
                }
            }
            catch (Exception exp)
            {
                ErrorMessageWindow errWin = new ErrorMessageWindow("加载属性失败！", "警告！");
                errWin.Show();
                DataHelper.LogHelper.WriteLog(typeof(NEW_SPPLBJPage), exp.Message);
            }
        }

        /// <summary>
        /// Routed-event overload with the same behaviour as the mouse-button version above.
        /// </summary>
        private void btn_check_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RadioButton rdo = e.Source as RadioButton;
                if (rdo != null)
                {
                    TreeItemQX tfc = rdo.DataContext as TreeItemQX;
                    LoadingGoodsAtrribute(Convert.ToInt64(tfc.Id));
                }
            }
            catch (Exception exp)
            {
                ErrorMessageWindow errWin = new ErrorMessageWindow("加载属性失败！", "警告！");
                errWin.Show();
                DataHelper.LogHelper.WriteLog(typeof(NEW_SPPLBJPage), exp.Message);
            }
        }

        /// <summary>
        /// Select-all: rows reading "已上架" are always unticked, and other rows follow the header
        /// checkbox, where null counts as false. The three buttons are set again for each row, so
        /// the last row decides. For example, rows [unlisted, listed] with the header ticked end
        /// with all buttons disabled.
        /// </summary>
        private void Button_Click_Checked(object sender, RoutedEventArgs e)
        {
            foreach (var item in listGrs.data)
            {
                if (item.sellingStatus.Equals("已上架"))
                {
                    item.isChecked = false;
                    btnSave.IsEnabled = false;
                    btnGiveUp.IsEnabled = false;
                    btnShevels.IsEnabled = false;
                }
                else
                {
                    item.isChecked = Convert.ToBoolean(btn_checked.IsChecked);
                    btnSave.IsEnabled =Convert.ToBoolean(btn_checked.IsChecked);
                    btnGiveUp.IsEnabled = Convert.ToBoolean(btn_checked.IsChecked);
                    btnShevels.IsEnabled = Convert.ToBoolean(btn_checked.IsChecked);
                }
            }
            dataGrid1.Items.Refresh();
        }

        /// <summary>
        /// Lets the user pick an .xlsx or .xls file and puts the string ReadExcel.ReadBHLYExcel
        /// returns into the SAP code box, for use by the next search.
        /// </summary>
        private void btn_Erp_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofdFile = new System.Windows.Forms.OpenFileDialog();
            ofdFile.Filter = "EXCEL文件|*.xlsx|EXCEL文件|*.xls";
            if (ofdFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txt_sapShoProCode.Text = ReadExcel.ReadBHLYExcel(ofdFile.FileName, 1, ofdFile.SafeFileName);
            }
        }

        //详情按钮
        private void btn_XiangQing_Click(object sender, RoutedEventArgs e)
        {
            // Shows the display categories of the highlighted row. With no row highlighted nothing
            // happens.
            GoodsRecevieServiceModel grsm = dataGrid1.SelectedItem as GoodsRecevieServiceModel;
            if (grsm != null)
            {
                try
                {
                    MainWindow.LoadingData((obj, args) =>
                    {
                        // Waits one second inside the LoadingData work before the lookup is
                        // queued.
                        Thread.Sleep(1000);
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            string ip = ConfigurationManager.AppSettings["GetBrandURL"];
                            // The lookup runs inside the dispatcher callback and sends the product
                            // code as a JSON object. An empty or missing data list gives a prompt;
                            // otherwise New_proShowClassInfo opens as a modal dialog.
                            ShowClassModel model = wsbll.getCatePropBySpuCode(ip, "{ \"productCode\":\"" + grsm.product_sid + "\"}");
                            if (model.data == null || model.data.Count <= 0)
                            {
                                PromptMessageWindow pw = new PromptMessageWindow("此商品暂无展示分类", "商品名称:" + grsm.product_name);
                                pw.ShowDialog();
                            }
                            else
                            {
                                New_proShowClassInfo show = new New_proShowClassInfo(model, grsm.product_name);
                                show.ShowDialog();
                            }
                        }));
                    }, "正在查询，请稍候。。。");
                }
                catch (Exception exp)
                {
                    ErrorMessageWindow errWin = new ErrorMessageWindow("查询失败！", "警告！");
                    errWin.Show();
                    DataHelper.LogHelper.WriteLog(typeof(NEW_SPPLBJPage), "商品展示分类查询失败:" + exp.Message);
                    return;
                }
            }
        }
    }
}
