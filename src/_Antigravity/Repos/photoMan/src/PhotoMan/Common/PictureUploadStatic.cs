namespace photoMan.Common
{
    /// <summary>
    /// 图片上传状态
    /// </summary>
    public enum PictureUploadStatic
    {
        /// <summary>未上传</summary>
        Wait,
        /// <summary>上传成功</summary>
        Success,
        /// <summary>上传失败</summary>
        Fail
    }
}
