/*
 * Data holders for stored pictures, picture data exchanged with the product service, watermarks
 * and size charts. Pictures mirrors one pictures row as PicturesBLL reads and writes it, WaterMark
 * mirrors one water_mark row, and SizeTableModel mirrors one size_table row. The other classes are
 * JSON shapes with no logic.
 */
using System.Collections.Generic;

namespace photoModel
{
    /// <summary>
    /// 图片
    /// </summary>
    public class Pictures
    {
        public string ProductID { get; set; }
        public string colorCode { get; set; }
        /// <summary>
        /// CreatePictures checks PhotoCoding for duplicates when asked to.
        /// </summary>
        public string PhotoCoding { get; set; }
        public string PhotoName { get; set; }
        public string PhotoType { get; set; }
        public string PictureLocation { get; set; }
        public string LogicalAddress { get; set; }
        /// <summary>
        /// PictureOrder is the only int column. A null pictureorder is read as 0, and the flags
        /// below are kept as strings.
        /// </summary>
        public int PictureOrder { get; set; }
        public string UploadDate { get; set; }
        public string UploadTime { get; set; }
        public string UploadUser { get; set; }
        public string PcmSid { get; set; }
        public string IsMaster { get; set; }
        public string IsModlePic { get; set; }
        public string isThumbnail { get; set; }
        public string width { get; set; }
        public string height { get; set; }
        public string source { get; set; }
    }

    /// <summary>
    /// 回传服务的图片
    /// </summary>
    public class PhotoSeviceModel
    {
        public string photoCode { get; set; }
        public string url { get; set; }
        public string number { get; set; }
        public string isModel { get; set; }
        public string isMain { get; set; }
        public string isThumbnail { get; set; }
        public string photoName { get; set; }
        public string width { get; set; }
        public string height { get; set; }
    }

    public class ProductForPhoto
    {
        public string productCode { get; set; }
        public string colorCode { get; set; }
        public string type { get; set; }
        public string actionPerson { get; set; }
        /// <summary>
        /// Starts as an empty list, so pictures can be added without a null check.
        /// </summary>
        public List<PhotoSeviceModel> pictureList { get; set; } = new List<PhotoSeviceModel>();
    }

    public class UpdateImgMain
    {
        public string sid { get; set; }
        public string url { get; set; }
        public string picName { get; set; }
    }

    public class UpdateImgState
    {
        public string type { get; set; }
        /// <summary>
        /// Groups several UpdateImgMain entries under one type value.
        /// </summary>
        public List<UpdateImgMain> data { get; set; }
    }

    /// <summary>
    /// 水印
    /// </summary>
    public class WaterMark
    {
        public string LocaFileName { get; set; }
        /// <summary>
        /// WaterMarkBLL matches rows on this path name when it updates a mark or turns one off.
        /// </summary>
        public string WaterPicPathName { get; set; }
        public string WaterMarkPosition { get; set; }
        public string WaterMarkAlpha { get; set; }
        /// <summary>
        /// '1' marks an enabled watermark and '0' a disabled one.
        /// </summary>
        public string IsMark { get; set; }
    }

    /// <summary>
    /// 尺码图
    /// </summary>
    public class SizeTableModel
    {
        public string BRANDCODE { get; set; }
        public string CATEGORYCODE { get; set; }
        public string PICNAME { get; set; }
        public string UPLOADUSER { get; set; }
        public string URL { get; set; }
    }

    public class InputImgSizeInfo
    {
        public string brandCode { get; set; }
    }

    public class InputAddImgSizeInfo
    {
        public string cateCode { get; set; }
        public string brandCode { get; set; }
        public string sizePictureUrl { get; set; }
        /// <summary>
        /// status is an int, unlike the string flags in the other picture classes.
        /// </summary>
        public int status { get; set; }
    }

    public class SizeImgInfo
    {
        public string cateCode { get; set; }
        public string cateName { get; set; }
        public string sizePictureUrl { get; set; }
    }

    /// <summary>
    /// Reply of WebServiceBLL.GetClassification: a data list of category codes, names and size
    /// chart urls.
    /// </summary>
    public class ReserviceSizeImgInfo
    {
        public List<SizeImgInfo> data { get; set; }
    }
}
