// The shapes of data.json, the stand-in's whole store (loaded at start, then changed in memory only).
#pragma warning disable CS0649 // fields are filled by the JSON deserialiser
namespace ProductService;

class Db
{
    public List<Org> orgs = new();
    public List<Counter> counters = new();
    public List<Brand> brands = new();
    public List<Color> colors = new();
    public List<Channel> channels = new();
    public List<Prop> props = new();                     // display-category attributes, referenced by code
    public List<IndustryCategory> industryCategories = new();
    public List<AttrGroup> attributeGroups = new();      // industry attribute groups, referenced by code
    public List<Product> products = new();
}

class Org { public string code, name, type, storeType; }
class Counter { public string code, name, storeCode, brandCode, level; }
class Brand { public string code, name, storeType; public List<SizeChart> sizeCharts = new(); }
class SizeChart { public string cateCode, cateName, sizePictureUrl; }
class Color { public string sid, colorName; }
class Channel { public string sid, code, name; public List<ShowClass> categories = new(); }
class ShowClass { public string code, name, parentCode; public List<string> props = new(); }
class Prop { public string propsSid, propsName; public int notNull; public string isEnumProp; public List<PropValue> listAtrributeValues = new(); }
class PropValue { public string valuesSid, valuesName; }
class IndustryCategory { public string code, name, parentCode; public List<string> groups = new(); }
class AttrGroup { public string code, name; public List<CodeName> attr = new(); }
class CodeName { public string code, name; }

// One product colour (key: product_sid + colorCode).
class Product
{
    public string product_sid, product_name, colorCode, colorMa, colorName, brandCode, modelCode,
        shoProCode, sapShoProCode, skuCode, sellingStatus, attribute, packDesc, shortDesc, longDesc;
    public int photoStatus;
    public List<string> channels = new(), sizes = new();
    public List<Pic> picList = new();
    public List<ProductCategory> categories = new();
}
class Pic { public string picSid, imgURL, isMain; }
class ProductCategory { public string categoryCode; public List<ProductAttr> attributeList = new(); }
class ProductAttr { public string propSid, propName, valueSid, valueName, notNull; }
