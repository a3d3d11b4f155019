/*
 * Streams an HTTP response body to a file in 1 KB chunks, creating the target folder first. Both
 * DownloadFile overloads call HttpRequest.RequestGet with a 20-minute timeout and differ only in
 * how they report progress. One fills a ProgressInfo with the expected length and the bytes
 * written; the other only adds bytes to a counter. Network and file errors reach the caller.
 */
using System.IO;
using System.Net;

using Garvero.Toc.Launcher.Common.Common;

namespace Garvero.Toc.Launcher.Common.Download
{
    public class DownloadHelper
    {
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <param name="saveFilePath"></param>
        public static void DownloadFile(string fileUrl, string saveFilePath, ref ProgressInfo progress)
        {
            FileHelper.CreateFolder(FileHelper.GetParentPath(saveFilePath), false, false);
            //下载文件
            HttpWebResponse response = HttpRequest.RequestGet(fileUrl, 1200000, null, null);
            Stream stream = response.GetResponseStream();
            // ContentLength is -1 when the server sends no length header.
            progress.m_MaxValue = response.ContentLength;

            // m_Value is added to, not reset, so the caller must set it to zero before each new
            // download.
            SaveFile(stream, saveFilePath, ref progress.m_Value);
        }

        public static void DownloadFile(string fileUrl, string saveFilePath, ref long progressValue)
        {
            FileHelper.CreateFolder(FileHelper.GetParentPath(saveFilePath), false, false);
            //下载文件
            HttpWebResponse response = HttpRequest.RequestGet(fileUrl, 1200000, null, null);
            Stream stream = response.GetResponseStream();

            SaveFile(stream, saveFilePath, ref progressValue);
        }

        private static void SaveFile(Stream stream, string saveFilePath, ref long progressValue)
        {
            using (stream)
            {
                // FileMode.Create overwrites an existing file, and FileShare.ReadWrite lets other
                // handles open the file while it is being written.
                using (FileStream fs = new FileStream(saveFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    byte[] buffer = new byte[1024];
                    int count = stream.Read(buffer, 0, buffer.Length);
                    while (count > 0)
                    {
                        fs.Write(buffer, 0, count);
                        // The counter is updated after every chunk, so it can be polled while the
                        // download runs.
                        progressValue += count;

                        count = stream.Read(buffer, 0, buffer.Length);
                    }
                    fs.Close();
                }
                stream.Close();
            }
        }
    }
}
