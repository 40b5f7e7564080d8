using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using photoBLL;
using photoModel;
using Xunit;

namespace photoMan.Tests
{
    /// <summary>
    /// 字典查询：门店、专柜、品牌、销售渠道、展示分类、工业分类、商品展示分类详情
    /// （MDZDCXPage、ZGZDCXPage、PPZDCXPage、XSQDCXPage、ZSFLCXPage、ProductCategoryDictPage、New_proShowClassInfo 的调用）
    /// </summary>
    public class DictionaryTests
    {
        private readonly WebServiceBLL wsbll = new WebServiceBLL();

        [Fact]
        public void StoreDictionaryFindsTheStoreByCode()
        {
            // MDZDCXPage 查询：门店编码 1002
            List<ModOrgStruct> stores = wsbll.GetModOrgStruct(ConfigurationManager.AppSettings["GetStoreURL"], new ModOrgStruct_Input { code = "1002", type = "3" });

            ModOrgStruct store = Assert.Single(stores);
            Assert.Equal("北京王府井店", store.name);
            Assert.Equal("2", store.storeType);
        }

        [Fact]
        public void CounterDictionaryListsTheCountersOfTheChosenStore()
        {
            // ZGZDCXPage：门店下拉框（全部门店），选北京王府井店，专柜编码、名称为空
            List<ModOrgStruct> stores = wsbll.GetModOrgStruct(ConfigurationManager.AppSettings["GetStoreURL"], new ModOrgStruct_Input { code = "", type = "3" });
            ModOrgStruct store = stores.Single(t => t.name == "北京王府井店");
            List<ModCounter> counters = wsbll.GetModCounter(ConfigurationManager.AppSettings["GetCounterURL"], new ModCounter_Input { code = "", storeCode = store.code, name = "" });

            Assert.Equal(new[] { "1002001", "1002002", "1002003" }, counters.Select(t => t.code).OrderBy(t => t));
            Assert.All(counters, t => Assert.Equal("1002", t.storeCode));
        }

        [Fact]
        public void BrandDictionaryListsTheBrandsOfTheStoreType()
        {
            // PPZDCXPage：选北京西单店（storeType 2），品牌编码、名称为空
            ModOrgStruct store = wsbll.GetModOrgStruct(ConfigurationManager.AppSettings["GetStoreURL"], new ModOrgStruct_Input { code = "", type = "3" })
                .Single(t => t.code == "1003");
            List<ModBrand_Relust> brands = wsbll.GetBrand(ConfigurationManager.AppSettings["GetBrandURL"], new ModBrand_Input { code = "", storeType = store.storeType, name = "" });

            Assert.Equal(new[] { "B001", "B002", "B005" }, brands.Select(t => t.code).OrderBy(t => t));
        }

        [Fact]
        public void ChannelQueryFindsTheChannelByName()
        {
            // XSQDCXPage：载入全部渠道，查询按名称筛选
            ChannelRecevieServiceModel channels = wsbll.GetChannelInfo(ConfigurationManager.AppSettings["GetChannel"], "");

            Assert.Equal(3, channels.data.Count);
            ChannelItem channel = Assert.Single(channels.data, t => t.name == "天猫旗舰店");
            Assert.Equal("2", channel.sid);
        }

        [Fact]
        public void DisplayCategoryQueryListsTheCategoriesOfTheChannel()
        {
            // ZSFLCXPage：渠道下拉框的 sid，查询 "channelSid":sid
            ChannelItem channel = wsbll.GetChannelInfo(ConfigurationManager.AppSettings["GetChannel"], "").data.Single(t => t.name == "微信小程序");
            List<ShowClassServiceModel> categories = wsbll.GetShowClassInfo(ConfigurationManager.AppSettings["GetShowClass"], "\"channelSid\":" + channel.sid);

            Assert.Equal(new[] { "31000", "31001", "31002" }, categories.Select(t => t.code).OrderBy(t => t));
            Assert.Equal("鞋包", categories.Single(t => t.code == "31000").name);
        }

        [Fact]
        public void IndustryCategoryShowsTheAttributeGroupsOfTheClickedCategory()
        {
            // ProductCategoryDictPage：载入工业分类树，点“连衣裙”
            string url = ConfigurationManager.AppSettings["GetProductCategoryURL"];
            ProductCategory dress = wsbll.GetModProductCategory(url).Single(t => t.name == "连衣裙");
            List<AttributeCateGory> groups = wsbll.GetAttributeCateGory(url, new AttributeCateGory_Input { categorySid = dress.code });

            Assert.Equal(new[] { "G01", "G02" }, groups.Select(t => t.code));
            Assert.Equal(new[] { "A01", "A02" }, groups.Single(t => t.name == "基本属性").attr.Select(t => t.code));
        }

        [Fact]
        public void ProductDisplayCategoriesAreGroupedByChannel()
        {
            // NEW_SPPLBJPage 详情 → New_proShowClassInfo：按 channelName 分组，每组一张表
            ShowClassModel model = wsbll.getCatePropBySpuCode(ConfigurationManager.AppSettings["GetBrandURL"], "{ \"productCode\":\"100001\"}");

            var groups = from y in model.data group y by y.channelName;
            Assert.Equal(new[] { "天猫旗舰店", "官方商城" }, groups.Select(g => g.Key).OrderBy(t => t));
            Assert.Equal("11001", groups.Single(g => g.Key == "官方商城").Single().categoryCode);
        }

        [Fact]
        public void FiltersMatchingNothingGiveEmptyLists()
        {
            Assert.Empty(wsbll.GetModOrgStruct(ConfigurationManager.AppSettings["GetStoreURL"], new ModOrgStruct_Input { code = "9999", type = "3" }));
            Assert.Empty(wsbll.GetModCounter(ConfigurationManager.AppSettings["GetCounterURL"], new ModCounter_Input { code = "", storeCode = "1007", name = "" }));
            Assert.Empty(wsbll.GetBrand(ConfigurationManager.AppSettings["GetBrandURL"], new ModBrand_Input { code = "", storeType = "6", name = "" }));
            Assert.Empty(wsbll.GetShowClassInfo(ConfigurationManager.AppSettings["GetShowClass"], "\"channelSid\":9"));
            Assert.Empty(wsbll.GetAttributeCateGory(ConfigurationManager.AppSettings["GetProductCategoryURL"], new AttributeCateGory_Input { categorySid = "10" }));
            Assert.Empty(wsbll.getCatePropBySpuCode(ConfigurationManager.AppSettings["GetBrandURL"], "{ \"productCode\":\"999999\"}").data);
        }
    }
}
