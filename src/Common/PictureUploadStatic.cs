namespace photoMan.Common
{
    /// <summary>
    /// 图片上传状态（PictureUploadInfo.pictureUploadStatic 的类型，未有取值被使用）
    /// </summary>
    public enum PictureUploadStatic
    {
    }
}
