/*
 * Talks to an FTP server through FtpWebRequest to list directories, check whether a file exists
 * and download single files or whole folder trees. The public ftpUserID and ftpPassword must be
 * set before any call, because each request reads them. Listing goes through GetFileList, which
 * returns null on failure. DownloadDirectory combines a detailed listing and a name listing to
 * tell folders from files, downloads the files into a recreated local folder and then recurses
 * into each subfolder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using DataHelper;
using System.IO;

namespace photoMan
{
    public  class FTPFactory
    {
        public string ftpUserID = string.Empty;
        public string ftpPassword = string.Empty;

        /// <summary>
        /// Builds a new request per call, since an FtpWebRequest serves a single operation. An
        /// invalid address is logged and yields null instead of an exception.
        /// </summary>
        public FtpWebRequest CreateFtpConnect(string ftpAdd)
        {
            try
            {
                FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(new Uri(ftpAdd));
                reqFTP.Credentials = new NetworkCredential(this.ftpUserID, ftpPassword);
                reqFTP.UseBinary = true;
                return reqFTP;
            }
            catch (Exception ex)
            {
                DataHelper.LogHelper.WriteLog(typeof(LoginWindow), "FTP连接失败！原因：" + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns one entry per response line, or null if the connection or the request fails.
        /// Example: lines "a" and "b" build "a\nb\n", the last newline is removed, and the split
        /// gives ["a", "b"]. An empty response yields a single empty string, not an empty array.
        /// </summary>
        private string[] GetFileList(string ftpAdd, string WRMetod)
        {
            FtpWebRequest ftpRequest = CreateFtpConnect(ftpAdd);
            if (ftpRequest != null)
            {
                StringBuilder result = new StringBuilder();
                ftpRequest.Method = WRMetod;
                WebResponse response = null;

                try
                {
                    response = ftpRequest.GetResponse();
                    // Encoding.Default decodes names with the machine's ANSI code page.
                    StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.Default);
                    string line = reader.ReadLine();
                    while (line != null)
                    {
                        result.Append(line);
                        result.Append("\n");
                        line = reader.ReadLine();
                    }
                    reader.Close();
                    response.Close();
                    if (result.ToString().LastIndexOf('\n') >= 0)
                    {
                        result.Remove(result.ToString().LastIndexOf('\n'), 1);
                    }
                    return result.ToString().Split('\n');
                }
                catch(Exception ex)
                {
                    if (response != null) response.Close();
                    DataHelper.LogHelper.WriteLog(typeof(string), "获取文件路径失败！原因：" + ex.ToString());
                    return null;
                }
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// 递归下载文件夹
        /// </summary>
        /// <param name="dirName">要下载的文件夹名</param>
        /// <param name="localDir">下载至本地的文件夹</param>
        public bool DownloadDirectory(string ftpAddress, string dirName, string localDir)
        {
            string[] dirInfo = null;
            string targetDir = string.Empty;
            dirInfo = GetFileList(ftpAddress+"/"+dirName+"/", WebRequestMethods.Ftp.ListDirectoryDetails);
            targetDir = localDir + "\\" + dirName;
            // The containment check runs before the delete below, so a dirName such as ".." cannot
            // make it remove a folder outside localDir.
            if (!IsWithinDirectory(localDir, targetDir))
            {
                return false;
            }
            if (Directory.Exists(targetDir))
            {
                // Any existing local copy is deleted recursively, so each download replaces the
                // folder instead of merging into it.
                Directory.Delete(targetDir, true);
            }
            Directory.CreateDirectory(targetDir);
            List<string> ftpDirList = new List<string>();
            string[] dirList = null;
            string[] fileList = GetFileList(ftpAddress + "/" + dirName + "/", WebRequestMethods.Ftp.ListDirectory);
            if (dirInfo != null)
            {
                foreach (string str in dirInfo)
                {
                    // Only detail lines whose permission text contains "drw" count as folders;
                    // other entries are treated as files.
                    if (str.Contains("drw"))
                    {
                        string strDir = str.Trim();
                        dirList = strDir.Split(new char[] { ' ' }, 9, StringSplitOptions.RemoveEmptyEntries);//权限 链接数 用户 组 大小 月 日 时间 之后整段为目录名
                        // Names made only of dots, such as "." and "..", are skipped so the
                        // recursion does not revisit the same folder or its parent.
                        if (dirList[dirList.Length - 1].Trim().Trim('.') != "")
                        {
                            ftpDirList.Add((dirList[dirList.Length - 1]).Trim());
                        }
                        dirList = null;
                    }
                }
            }
            else
            {
                return false;
            }
            // Some entries are folders: the name listing is downloaded except for names that match
            // a folder. When every entry is a folder, no files are downloaded.
            if (ftpDirList.Count > 0 && ftpDirList.Count < dirInfo.Length)
            {
                foreach (string str in fileList)
                {
                    string file = str;
                    if (!ftpDirList.Contains(file.Trim()))
                    {
                        DownloadFileFromFtp(ftpAddress + "/" + dirName + "/" + file.Trim(), file.Trim(), targetDir);
                    }

                }
            }
            else if (ftpDirList.Count == 0 && dirInfo.Length > 0)
            {
                foreach (string str in fileList)
                {
                    string file = str;
                    DownloadFileFromFtp(ftpAddress + "/" + dirName + "/" + file.Trim(), file.Trim(), targetDir);
                }
            }

            // Recursion uses this folder's remote path as the new base and the new local folder as
            // the target, so the local tree mirrors the remote one.
            if (ftpDirList.Count > 0)
            {
                foreach (string str in ftpDirList)
                {
                    DownloadDirectory(ftpAddress + "/" + dirName + "/", str, targetDir);
                }

            }
            return true;
        }
        /// <summary>
        /// 基于.Net FTP下载文件
        /// </summary>
        /// <param name="ftpServeIp"></param>
        /// <param name="fileName">下载文件名</param>
        /// <param name="localDir">本地路径</param>
        public bool DownloadFileFromFtp(string ftpServeIp, string fileName, string localDir)
        {

            string fullLocalPath = Path.GetFullPath(localDir);
            // Only the last path segment of fileName is kept, so the file always lands directly
            // inside localDir.
            string tmpPath = fullLocalPath + Path.DirectorySeparatorChar + Path.GetFileName(fileName);

            FileStream fileStream = null;
            Stream responseStream = null;

            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpServeIp);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                request.Credentials = new NetworkCredential(this.ftpUserID, ftpPassword);

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                responseStream = response.GetResponseStream();

                if (File.Exists(tmpPath))
                    fileStream = File.Open(tmpPath, FileMode.Create, FileAccess.ReadWrite);
                else
                    fileStream = File.Create(tmpPath);

                if (fileStream != null)
                {
                    // 2048 × 32 = 65536 bytes per read.
                    int bufferSize = 2048 * 32;//buffer大小为64K
                    byte[] buf = new byte[bufferSize];

                    int size = 0;
                    while ((size = responseStream.Read(buf, 0, bufferSize)) > 0)
                        fileStream.Write(buf, 0, size);

                    fileStream.Flush();
                    fileStream.Close();
                    responseStream.Close();
                }

            }
            finally
            {
                // Closing again here is harmless after a normal run. After an exception it
                // releases both streams before the exception reaches the caller, so the method
                // returns true only when nothing threw.
                if (fileStream != null)
                    fileStream.Close();
                if (responseStream != null)
                    responseStream.Close();
            }
            return true;
        }

        private static bool IsWithinDirectory(string baseDir, string path)
        {
            // Adding a separator before resolving stops sibling prefixes from matching. For a base
            // of C:\a, a path of C:\ab does not start with C:\a\ and fails. C:\a\..\x resolves to
            // C:\x and fails, while C:\a\b passes. Requiring a longer path also rejects the base
            // folder itself.
            string fullBase = Path.GetFullPath(baseDir + Path.DirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path);
            return fullPath.Length > fullBase.Length
                && fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        public bool FileExist(string ftpAdd, string remoteFileName)
        {
            string[] fileList = GetFileList(ftpAdd, WebRequestMethods.Ftp.ListDirectory);
            if (fileList == null)
            {
                return false;
            }

            foreach (string str in fileList)
            {
                // The comparison is exact and case-sensitive after trimming both sides; a failed
                // listing counts as not found.
                if (str.Trim() == remoteFileName.Trim())
                {
                    return true;
                }
            }
            return false;

        }





    }
}
