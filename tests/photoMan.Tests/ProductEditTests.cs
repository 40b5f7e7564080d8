/*
 * Checks the product-editing, fine-packaging and listing calls of the editing pages against the
 * product web service, the local database and the FTP server. Each test reads service URLs from
 * AppSettings, sends JSON that is either serialized or built by hand, and then reads the result
 * back through another service call or a local query. Three helpers build the local fixtures:
 * NewPlan inserts a plan for a photo center; NewGoods reads a product from the service and inserts
 * it under that plan with a forced status; NewJpg writes a temporary file for upload.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using DataHelper;
using photoBLL;
using photoModel;
using ProductInfoBll;
using Xunit;

namespace photoMan.Tests
{
    /// <summary>
    /// 商品编辑、精包装、上架
    /// （SPBJXXLRPage、NEW_SPPLBJPage、New_SPJBZXXWindow、SPJBZXXWindow、SPBJLCXPage 的调用）
    /// 商品服务替身的状态在一次运行中保留：本文件改动的商品是 100003-01、100004-02（编辑、上架）、
    /// 100004-01、100006-01（精包装，测完还原或每次写新值）。
    /// </summary>
    public class ProductEditTests
    {
        private readonly WebServiceBLL wsbll = new WebServiceBLL();
        private readonly GoodsBLL goodsBll = new GoodsBLL();

        [Fact]
        public void ShotGoodsOfThePhotoRoomsPlansAreOfferedForEditing()
        {
            // SPBJXXLRPage：登录拍照室的计划，选中计划后只列已拍照已上传（3）的商品
            string center = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The center id is "T" plus 8 hex digits, new for each test, so GetPhotoPlan(center)
            // can find only the plan made here.
            string planId = NewPlan(center);
            ModGoods shot = NewGoods(planId, "100004", "02", "3");
            // A second goods in another status is the negative case for the status filter.
            NewGoods(planId, "100003", "01", "1");

            PhotoPlan plan = Assert.Single(new ProductBLL().GetPhotoPlan(center));
            Assert.Equal(planId, plan.PhotoPlanID);
            // Only the goods forced to status 3 is listed, and it is matched by local id.
            ModGoods goods = Assert.Single(goodsBll.SelectGoodsByPlanIDAndSatus(plan.PhotoPlanID, "3"));
            Assert.Equal(shot.id, goods.id);
            Assert.Equal("100004", goods.ProductSid);
        }

        [Fact]
        public void ClickingADisplayCategoryLoadsItsAttributes()
        {
            // SPBJXXLRPage / NEW_SPPLBJPage：点展示分类“连衣裙”（11001）
            List<ShowClassAtrributeModel> props = wsbll.GetGoodsArributeInfo(ConfigurationManager.AppSettings["GetGoodsAtrribute"], "\"categorySid\":" + Convert.ToInt16("11001") + ",\"categoryType\":3");

            // The expected order is the service's order; attribute 501 must have notNull 1,
            // isEnumProp "0" and the value 50102, and attribute 503 must have a different
            // isEnumProp.
            Assert.Equal(new[] { "501", "502", "503" }, props.Select(t => t.propsSid));
            ShowClassAtrributeModel fabric = props.Single(t => t.propsSid == "501");
            Assert.Equal("0", fabric.isEnumProp);
            Assert.Equal(1, fabric.notNull);
            Assert.Contains(fabric.listAtrributeValues, t => t.valuesSid == "50102" && t.valuesName == "真丝");
            Assert.NotEqual("0", props.Single(t => t.propsSid == "503").isEnumProp);
        }

        [Fact]
        public void SavingTheEnteredInfoSendsItListsTheGoodsAndMarksThemEdited()
        {
            // SPBJXXLRPage 保存（勾选“上架”）：微信小程序 / 女鞋 31001 / 跟高 = 中跟
            string center = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The goods starts at status 3 so that saving can move it to 4; the new 11-character
            // user code is also appended to the short description, so reading that text back
            // proves it came from this save.
            ModGoods goods = NewGoods(NewPlan(center), "100004", "02", "3");
            string user = "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // attributeList is filled by a collection initializer, which adds to the list the
            // ChannelCategory already holds.
            List<ChannelCategory> listChannel = new List<ChannelCategory>
            {
                new ChannelCategory { categoryCode = "31001", attributeList = { new AtrributeModel { propSid = 506, propName = "跟高", valueSid = "50602", valueName = "中跟" } } }
            };
            GoodsAtrributeServiceModle goodAtt = new GoodsAtrributeServiceModle
            {
                product_sid = goods.ProductSid, product_name = goods.ProductName, colorCode = goods.colorCode,
                longDescription = "酒红色漆皮，尖头细跟", shortDescription = "酒红高跟鞋" + user, channelCategory = listChannel
            };
            // The null operaterNum and operaterTime fields are cut from the payload; Replace only
            // matches when both are written together in that order without spaces, and otherwise
            // the string is sent unchanged.
            string postString = Json.JsonSerializerBySingleData(goodAtt).Replace(@"""operaterNum"":null,""operaterTime"":null,", "");

            // Saving makes three service calls in order: send the edited info, report the goods
            // with status 4, and shelve it with shelvesState 1; the shelves reply is expected to
            // carry no entries.
            ResutlService dataResult = wsbll.SendGoodsInfo(ConfigurationManager.AppSettings["GeProductEdit"], postString);
            Assert.Equal("true", dataResult.success);
            ResutlService deleteResult = wsbll.DeleteGoodsInfo(ConfigurationManager.AppSettings["DeleteGoods"],
                Json.JsonSerializerBySingleData(new List<DeletGoodsService> { new DeletGoodsService { productCode = goods.ProductSid, color = goods.colorCode, status = 4 } }));
            Assert.Equal("true", deleteResult.success);
            ShevelsOutput shelvesout = wsbll.Shelves(ConfigurationManager.AppSettings["Shelves"],
                Json.JsonSerializerBySingleData(new ShelvesModel { product_sid = goods.ProductSid, colorCode = goods.colorCode, shelvesState = 1 }));
            Assert.Empty(shelvesout.data);
            // The local row then gets the same descriptions, the user, and the channel list as a
            // JSON array, and MarkProductStatus with "4" must update exactly one row.
            goods.ShortDescription = goodAtt.shortDescription;
            goods.LongDescription = goodAtt.longDescription;
            goods.userCode = user;
            goods.SellChannelCategory = Json.JsonSerializerByArrayData(listChannel.ToArray());
            Assert.Equal(1, goodsBll.MarkProductStatus(goods, "4", 1));

            // Both sides are checked: the product looked up by its shop product code is on sale,
            // the service reports photo status 4 and the new short description, and locally the
            // goods has moved from status 3 to 4 with the category code in its stored channel
            // JSON.
            GoodsRecevieServiceModel listed = Product("200006");
            Assert.Equal("已上架", listed.sellingStatus);
            Assert.Equal("是", listed.attribute);
            Assert.Equal(4, PhotoStatus("100004", "02"));
            Assert.Equal(goodAtt.shortDescription, Content("100004", "02").data.shortDesc);
            Assert.Empty(goodsBll.SelectGoodsByPlanIDAndSatus(goods.PhotoPlanID, "3"));
            Assert.Contains("31001", goodsBll.SelectGoodsByPlanIDAndSatus(goods.PhotoPlanID, "4").Single().SellChannelCategory);
        }

        [Fact]
        public void ProductListingQueryFiltersByBrandAndSellingStatus()
        {
            // NEW_SPPLBJPage / New_SPJBZXXWindow 查询：品牌 杰克琼斯，色系“全部”，上架状态“已上架”（下拉值 "1"）
            ProductInfo pro = new ProductInfo { brandCode = "B002", colorName = "", modelCode = "", shoProCode = "", sapShoProCode = "", sellingStatus = "1" };
            ListGoodsRecevieServiceModel listGrs = wsbll.GetModProductInfoTwo(ConfigurationManager.AppSettings["GetProduct"], Json.JsonSerializerBySingleData(pro));

            GoodsRecevieServiceModel goods = Assert.Single(listGrs.data);
            Assert.Equal("100002", goods.product_sid);
            Assert.Equal("已上架", goods.sellingStatus);
            Assert.Equal("200003", goods.shoProCode);
        }

        [Fact]
        public void ProductSavedIsReadBackWithItsDisplayCategories()
        {
            // NEW_SPPLBJPage：选 100003-01，渠道下拉（code），展示分类 男装 21002，必填属性 面料、袖长，保存
            ChannelItem channel = Assert.Single(wsbll.GetChannelInfo(ConfigurationManager.AppSettings["GetChannel"], "\"spuCode\":\"100003\"").data);
            ShowClassServiceModel category = wsbll.GetShowClassInfo(ConfigurationManager.AppSettings["GetShowClass"], "\"channelSid\":\"" + channel.code + "\"").Single(t => t.name == "男装");
            // Here the category code is parsed as Int64 and placed unquoted in the fragment.
            List<ShowClassAtrributeModel> required = wsbll.GetGoodsArributeInfo(ConfigurationManager.AppSettings["GetGoodsAtrribute"], string.Format("\"categorySid\":{0},\"categoryType\":3", Convert.ToInt64(category.code)))
                .Where(t => t.notNull == 1).ToList();
            // attributeList is used without being set, so the test relies on ChannelCategory
            // creating it.
            ChannelCategory chosen = new ChannelCategory { categoryCode = category.code };
            foreach (ShowClassAtrributeModel prop in required)
            {
                ReserviceAtrributeValueModel value = prop.listAtrributeValues.First();
                chosen.attributeList.Add(new AtrributeModel { propSid = Convert.ToInt32(prop.propsSid), propName = prop.propsName, valueSid = value.valuesSid, valueName = value.valuesName, notNull = prop.notNull });
            }
            GoodsAtrributeServiceModle gsModel = new GoodsAtrributeServiceModle { product_sid = "100003", product_name = "条纹针织T恤", colorCode = "01", channelCategory = new List<ChannelCategory> { chosen } };

            // The null fields are cut as in the entered-info save, and the goods is reported with
            // status 4 before anything is read back.
            GoodsAtrributeServiceModle result = wsbll.SendGoodsInfo(ConfigurationManager.AppSettings["GeProductEdit"],
                Json.JsonSerializerBySingleData(gsModel).Replace("\"operaterNum\":null,\"operaterTime\":null,", ""));
            Assert.Equal("true", result.success);
            Assert.Equal("true", wsbll.DeleteGoodsInfo(ConfigurationManager.AppSettings["DeleteGoods"],
                Json.JsonSerializerBySingleData(new List<DeletGoodsService> { new DeletGoodsService { productCode = "100003", color = "01", status = 4 } })).success);

            // The product's categories must now include the chosen code under its channel, and the
            // attribute query by shop product code is expected to return an entry with propsSid
            // 21002.
            ShowClassModel shown = wsbll.getCatePropBySpuCode(ConfigurationManager.AppSettings["GetBrandURL"], "{ \"productCode\":\"100003\"}");
            Assert.Contains(shown.data, t => t.channelName == "天猫旗舰店" && t.categoryCode == "21002");
            List<ShowClassAtrributeModel> preselected = wsbll.GetShowClassAtrributeInfo(ConfigurationManager.AppSettings["GetGoodsAtrribute"], "\"shoProCode\":" + "200004");
            Assert.Contains(preselected, t => t.propsSid == "21002");
        }

        [Fact]
        public void FinePackagingSavedIsReadBackWhenTheGoodsIsSelectedAgain()
        {
            // New_SPJBZXXWindow：选 100004-01（已下架、已拍照），改精包装和描述，保存，再选中
            ReturnData before = Content("100004", "01");
            // New GUIDs in the HTML and in the long description make the read-back fail unless
            // this save took effect.
            PackingDataNew pd = new PackingDataNew
            {
                contents = "<p><img src=\"http://127.0.0.1/catalog/100004/x.jpg\" />" + Guid.NewGuid().ToString("N") + "</p>",
                productSid = "100004", color = "01", longDesc = "长描述 " + Guid.NewGuid().ToString("N"), shortDesc = "短描述"
            };

            ResutlService result = wsbll.GetPackDescInfo(ConfigurationManager.AppSettings["GetPackDesc"], Json.JsonSerializerBySingleData<PackingDataNew>(pd));
            Assert.Equal("true", result.success);
            // The goods is reported with status 4 like the other saves; that reply is not checked,
            // but the photo status read below must be 4.
            wsbll.DeleteGoodsInfo(ConfigurationManager.AppSettings["DeleteGoods"],
                Json.JsonSerializerBySingleData<List<DeletGoodsService>>(new List<DeletGoodsService> { new DeletGoodsService { productCode = "100004", color = "01", status = 4 } }));

            ReturnData after = Content("100004", "01");
            Assert.Equal(pd.contents, after.data.packDesc);
            Assert.Equal(pd.longDesc, after.data.longDesc);
            Assert.Equal(pd.shortDesc, after.data.shortDesc);
            Assert.Equal(4, PhotoStatus("100004", "01"));

            // Writes the saved packaging and descriptions back.
            wsbll.GetPackDescInfo(ConfigurationManager.AppSettings["GetPackDesc"], Json.JsonSerializerBySingleData(new PackingDataNew
            {
                contents = before.data.packDesc, productSid = "100004", color = "01", longDesc = before.data.longDesc, shortDesc = before.data.shortDesc
            }));
        }

        [Fact]
        public void FinePackagingPictureGoesToFtpAndIsRecorded()
        {
            // New_SPJBZXXWindow 上传图片：catalog/<sid>/，文件名 i + "10000"，记入图片表（source photo）
            DataRow ftp = new PhotoCenterBLL().GetFtpInfo().Rows[0];
            // The URL is address:port/, and the catalog/100004/ route is appended; the route ends
            // with a slash so the file name joins cleanly.
            string ftpPath = ftp["FTP_ADDRESS"] + ":" + ftp["FTP_PORT"] + "/";
            string route = "catalog/100004/";
            string file = NewJpg();
            // The name is passed by ref, so the file check and the picture record use whatever
            // name the upload leaves in it.
            string newFileName = "1" + "10000";

            Assert.True(FtpUtils.UpLoadFileFtp(ftpPath + route, ftp["FTP_NAME"].ToString(), ftp["FTP_PWD"].ToString(), "100004", file, ref newFileName));
            // PHOTOMAN_FTP_DIR must name the directory the FTP server writes into; if it is unset,
            // Path.Combine throws ArgumentNullException.
            Assert.True(File.Exists(Path.Combine(Environment.GetEnvironmentVariable("PHOTOMAN_FTP_DIR"), "catalog", "100004", newFileName)));
            // LogicalAddress is the route plus the file name, and that exact string is what
            // GetLocalAddress must return for the sid and color.
            Pictures pics = new Pictures
            {
                ProductID = "100004", colorCode = "02", PhotoCoding = Guid.NewGuid().ToString().ToLower(), PhotoName = newFileName, PictureLocation = route,
                LogicalAddress = route + newFileName, UploadDate = DateTime.Now.ToString("yyyy-MM-dd"), UploadTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                UploadUser = "admin", PcmSid = "", source = "photo"
            };
            Assert.Equal(1, new PicturesBLL().InsertPicturesJbz(pics));

            // SPBJXXLRPage / SPBJLCXPage 双击：图片地址
            DataTable dtl = new PicturesBLL().GetLocalAddress("100004", "02");
            Assert.Contains(dtl.Rows.Cast<DataRow>(), r => r["LOGICALADDRESS"].ToString() == route + newFileName);
        }

        [Fact]
        public void PreviewOpensTheStorePageOfTheSkuCode()
        {
            // New_SPJBZXXWindow 预览
            string url = ConfigurationManager.AppSettings["SpecialList"];
            SpuClass output = wsbll.getSkuCodeBySpuAndColor(url, "{\"productCode\":\"100004\",\"colorCode\":\"01\"}");

            Assert.Equal("true", output.success);
            // The prefix and ".jhtml" are the same on both sides, so this compares output.data
            // with the expected SKU code; an unknown product code must not report success.
            Assert.Equal(ConfigurationManager.AppSettings["preview"] + "690100040001.jhtml", ConfigurationManager.AppSettings["preview"] + output.data + ".jhtml");
            Assert.NotEqual("true", wsbll.getSkuCodeBySpuAndColor(url, "{\"productCode\":\"999999\",\"colorCode\":\"01\"}").success);
        }

        [Fact]
        public void OlderFinePackagingFindsLocalGoodsAndSavesTheirHtml()
        {
            // SPJBZXXWindow：按品牌、色系、款号查本地拍照商品，选中，保存精包装（PackingData）
            NewGoods(NewPlan("T" + Guid.NewGuid().ToString("N").Substring(0, 8)), "100006", "01", "1");
            // SelectJBZGoods takes a brand fragment, a color code and a model code; other goods
            // may match as well, so the row is picked by sid.
            ModGoods goods = goodsBll.SelectJBZGoods("Vero", "01", "VM2406").Single(t => t.ProductSid == "100006");
            // A new GUID in the body lets the read-back tell this save apart from earlier ones.
            PackingData pd = new PackingData { packDesc = "<p>" + Guid.NewGuid().ToString("N") + "</p>", productCode = goods.ProductSid, colorCode = goods.colorCode };

            ResutlService result = wsbll.GetPackDescInfo(ConfigurationManager.AppSettings["GetPackDesc"], Json.JsonSerializerBySingleData(pd));

            Assert.Equal("true", result.success);
            Assert.Equal(pd.packDesc, Content(goods.ProductSid, goods.colorCode).data.packDesc);
        }

        [Fact]
        public void OlderFinePackagingUploadsDoNotReplaceEarlierPictures()
        {
            // SPJBZXXWindow 上传图片：每次 newFileName = "1"，目录 /JBZ/；两次上传的图片都要留在 FTP 上
            DataRow ftp = new PhotoCenterBLL().GetFtpInfo().Rows[0];
            // This path has no trailing slash; "/JBZ/" supplies the separators.
            string ftpPath = ftp["FTP_ADDRESS"] + ":" + ftp["FTP_PORT"];
            // Both uploads start from the same name, so the test passes only if an upload rewrites
            // the ref name and the two end up different.
            string first = "1", second = "1";

            Assert.True(FtpUtils.UpLoadFileFtp(ftpPath + "/JBZ/", ftp["FTP_NAME"].ToString(), ftp["FTP_PWD"].ToString(), "", NewJpg(), ref first));
            Assert.True(FtpUtils.UpLoadFileFtp(ftpPath + "/JBZ/", ftp["FTP_NAME"].ToString(), ftp["FTP_PWD"].ToString(), "", NewJpg(), ref second));

            Assert.NotEqual(first, second);
            // The first file must still exist after the second upload.
            Assert.True(File.Exists(Path.Combine(Environment.GetEnvironmentVariable("PHOTOMAN_FTP_DIR"), "JBZ", first)));
        }

        [Fact]
        public void EditIsFoundWithinItsDateRangeOnly()
        {
            // SPBJLCXPage 查询：编辑人、开始和结束时间（yyyy/MM/dd HH:mm:ss）
            ModGoods goods = NewGoods(NewPlan("T" + Guid.NewGuid().ToString("N").Substring(0, 8)), "100003", "01", "3");
            goods.userCode = "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
            goods.ShortDescription = "条纹T恤";
            goods.LongDescription = "";
            goods.SellChannelCategory = "[]";
            Assert.Equal(1, goodsBll.MarkProductStatus(goods, "4", 1));

            // A window from one hour before now to one hour after must contain the edit, while a
            // window from two days ago to one day ago must not.
            GoodsAtrributeServiceModle edit = Assert.Single(goodsBll.SelectEdite(goods.userCode,
                DateTime.Now.AddHours(-1).ToString("yyyy/MM/dd HH:mm:ss"), DateTime.Now.AddHours(1).ToString("yyyy/MM/dd HH:mm:ss")));
            Assert.Equal("100003", edit.product_sid);
            Assert.Equal(goods.userCode, edit.operaterNum);
            Assert.Equal("条纹T恤", edit.shortDescription);
            Assert.Empty(goodsBll.SelectEdite(goods.userCode,
                DateTime.Now.AddDays(-2).ToString("yyyy/MM/dd HH:mm:ss"), DateTime.Now.AddDays(-1).ToString("yyyy/MM/dd HH:mm:ss")));
        }

        private GoodsRecevieServiceModel Product(string shoProCode)
        {
            // Empty strings leave the other filters open, so the shop product code alone must
            // select one product.
            ProductInfo pro = new ProductInfo { brandCode = "", colorName = "", modelCode = "", shoProCode = shoProCode, sapShoProCode = "" };
            return wsbll.GetModProductInfoTwo(ConfigurationManager.AppSettings["GetProduct"], Json.JsonSerializerBySingleData(pro)).data.Single();
        }

        private int PhotoStatus(string sid, string color)
        {
            // The photo-status query goes to the DeleteGoods URL setting.
            return wsbll.getPhotoStatusBySpuCodeAndColor(ConfigurationManager.AppSettings["DeleteGoods"],
                Json.JsonSerializerBySingleData(new SelectStateModelInput { productCode = sid, color = color })).data.photoStatus;
        }

        private ReturnData Content(string sid, string color)
        {
            // The content query uses the SpecialList URL with a JSON body built by hand from the
            // sid and color.
            return wsbll.getContentByKuanAndColor(ConfigurationManager.AppSettings["SpecialList"], "{\"productCode\":\"" + sid + "\",\"colorCode\":\"" + color + "\"}");
        }

        /// <summary>
        /// 拍照室 center 的一个新计划，返回计划号
        /// </summary>
        private static string NewPlan(string center)
        {
            // @p0 fills the theme, the center id and the center name alike, the photo date is
            // now(), and "returning photoplanid" makes the new id the scalar result.
            return PgHelper.ExecuteScalar("insert into photo_plan (photoplantheme, shopid, shopname, photocenterid, photocentername, photodate)"
                + " values (@p0, '1002', '北京王府井店', @p0, @p0, now()) returning photoplanid", center).ToString();
        }

        /// <summary>
        /// 计划下的一件拍照商品，拍照状态 status
        /// </summary>
        private ModGoods NewGoods(string planId, string sid, string color, string status)
        {
            // The product data for the sid and color comes from the service first, and Single
            // requires exactly one match.
            GoodsRecevieServiceModel p = wsbll.getProductInfoBySpuAndColor(ConfigurationManager.AppSettings["GetProduct"],
                Json.JsonSerializerBySingleData(new List<ShortProduct> { new ShortProduct { productCode = sid, colorCode = color, isModel = "0" } })).data.Single();
            ModGoods goods = new ModGoods
            {
                PhotoPlanID = planId, ProductSid = sid, ProductName = p.product_name, colorCode = color, colorCodeName = p.colorMa,
                brandName = p.brandName, modelCode = p.modelCode, storeCode = "1002", storeName = "北京王府井店"
            };
            // InsertGoods gives the new id; the status is then forced with a direct update that
            // casts the id to int in SQL.
            goods.id = goodsBll.InsertGoods(goods).ToString();
            PgHelper.ExecuteNonQuery("update photo_goods set goodsstatus = @p1 where id = @p0::int", goods.id, status);
            return goods;
        }

        private static string NewJpg()
        {
            // A GUID name in the temp directory keeps the files of separate uploads apart.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(file, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            return file;
        }
    }
}
