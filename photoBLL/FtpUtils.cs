using System;
using System.IO;
using System.Net;
using DataHelper;

namespace photoBLL
{
    /// <summary>
    /// FTP上传；目录地址不带 ftp://，如 127.0.0.1:21/catalog/100001/
    /// </summary>
    public static class FtpUtils
    {
        /// <summary>
        /// 上传文件到目录（目录不存在时创建）。
        /// newFileName 传入文件名前缀（加上时间以免重名；空则用原文件名），subFolder 不为空时作为文件名前缀；返回上传后的文件名
        /// </summary>
        public static bool UpLoadFileFtp(string ftpDirUrl, string userName, string password, string subFolder, string localFile, ref string newFileName)
        {
            // With newFileName "shoe", subFolder "A" and localFile "img.jpg", the name becomes
            // "A_shoe_" plus a yyyyMMddHHmmssfff stamp plus ".jpg". With an empty newFileName it
            // is "A_img.jpg". The stamp gives repeated uploads with one prefix different names
            // unless they fall in the same millisecond.
            string name = string.IsNullOrEmpty(newFileName) ? Path.GetFileNameWithoutExtension(localFile) : newFileName + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            if (!string.IsNullOrEmpty(subFolder))
            {
                name = subFolder + "_" + name;
            }
            name += Path.GetExtension(localFile);
            if (UpLoad(ftpDirUrl, userName, password, localFile, name))
            {
                newFileName = name;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 上传文件到目录，文件名为 fileNameBase 加原扩展名（尺码图：品牌_品类）；newName 返回上传后的文件名
        /// </summary>
        public static bool UpLoadFileFtp(string ftpDirUrl, string userName, string password, ref string newName, string localFile, string fileNameBase)
        {
            string name = fileNameBase + Path.GetExtension(localFile);
            if (UpLoad(ftpDirUrl, userName, password, localFile, name))
            {
                newName = name;
                return true;
            }
            return false;
        }

        private static bool UpLoad(string ftpDirUrl, string userName, string password, string localFile, string fileName)
        {
            try
            {
                string[] parts = ftpDirUrl.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                string url = "ftp://" + parts[0] + "/";
                for (int i = 1; i < parts.Length; i++)
                {
                    url += parts[i] + "/";
                    MakeDirectory(url, userName, password);
                }

                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(url + fileName));
                request.Credentials = new NetworkCredential(userName, password);
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.UseBinary = true;
                // The whole file is read into memory, and its length is set as ContentLength
                // before the request stream is opened.
                byte[] data = File.ReadAllBytes(localFile);
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    // Only the ClosingData and FileActionOK replies count as success; any other
                    // status returns false.
                    return response.StatusCode == FtpStatusCode.ClosingData || response.StatusCode == FtpStatusCode.FileActionOK;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(typeof(FtpUtils), "上传文件" + localFile + "失败！原因：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 创建目录，已存在时忽略
        /// </summary>
        private static void MakeDirectory(string url, string userName, string password)
        {
            // Any WebException is ignored, which covers a directory that already exists;
            // exceptions of other types reach UpLoad's catch.
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(url));
                request.Credentials = new NetworkCredential(userName, password);
                request.Method = WebRequestMethods.Ftp.MakeDirectory;
                using (request.GetResponse())
                {
                }
            }
            catch (WebException)
            {
            }
        }
    }
}
