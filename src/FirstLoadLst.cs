namespace photoMan
{
    /// <summary>
    /// 登录后加载的信息
    /// </summary>
    public static class FirstLoadLst
    {
        /// <summary>
        /// 登录用户名
        /// </summary>
        public static string LoginUserName;
    }
}
