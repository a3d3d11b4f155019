/*
 * Checks a remote key=value manifest for a newer launcher build, then downloads it, verifies its
 * MD5, unpacks it and copies it over the working directory. Each stage is reported to CompassApi
 * and to a shared ProgressInfo. Update runs a caller-supplied callback on one named background
 * thread held in a static field, and Destroy aborts and clears that thread. CheckAndUpdate is the
 * blocking work such a callback runs. It returns a ResObj whose Code names the failing stage; Obj
 * is set to the manifest version once the verification block runs without throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using Garvero.Toc.Launcher.Common.Common;
using Garvero.Toc.Launcher.Common.Download;
using Garvero.Toc.Launcher.Common.Compress;

namespace Garvero.Toc.Launcher.Common.AutoUpdate
{
    public class LauncherUpdator
    {
        /// <summary>
        /// Only one thread reference is kept; calling Update again overwrites it without stopping
        /// the earlier thread.
        /// </summary>
        private static Thread m_LauncherThread;

        public static void Update(ThreadStart callback)
        {
            m_LauncherThread = new Thread(callback);
            m_LauncherThread.Name = "toc_launcher_updator";
            // A background thread does not keep the process alive once the foreground (UI) threads
            // end.
            m_LauncherThread.IsBackground = true;
            m_LauncherThread.Start();
        }

        public static void Destroy()
        {
            // The null check and reset mean a second Destroy call does nothing.
            if (m_LauncherThread != null)
            {
                m_LauncherThread.Abort();
                m_LauncherThread = null;
            }
        }

        /// <summary>
        /// progress is passed by ref so the caller can poll its text and counters while this method
        /// runs. When no update is needed, the result is returned exactly as ResObj.Get() produced
        /// it.
        /// </summary>
        public static ResObj CheckAndUpdate(Int32 curVersion, String launcherUrl, ref ProgressInfo progress)
        {
            ResObj result = ResObj.Get();
            progress.m_Txt = "检查更新...";
            if (String.IsNullOrEmpty(launcherUrl))
            {
                result.Code = ErrorCode.LAUNCHER_UPDATE_URL_EMPTY;
                result.CodeMsg = "launcher url不能为空";
                CompassApi.SendLauncher(LauncherType.CheckUpdate, OperateStatusType.Fail, null, result.Code.ToString());
                return result;
            }
            DownloadInfo info = new DownloadInfo();
            info.m_SavePath = "./launchertemp/";
            info.m_Prefix = ".zip";
            try
            {
                HttpWebResponse response = HttpRequest.RequestGet(launcherUrl);
                Stream stream = response.GetResponseStream();
                // During parsing, the bar measures the manifest's own size in bytes.
                progress.m_MaxValue = response.ContentLength;
                #region get download url
                using (StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8))
                {
                    String line = null;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (String.IsNullOrEmpty(line))
                        {
                            continue;
                        }
                        // ReadLine strips the line ending, so 2 bytes are added back for CRLF. For
                        // example, "version=12" counts 10 + 2 = 12 bytes. Blank lines are skipped
                        // before this and are not counted.
                        progress.m_Value += sr.CurrentEncoding.GetBytes(line).Length + 2;
                        if (line.StartsWith("version="))
                        {
                            // The version text also serves as the file name: "version=12" gives
                            // m_FileName "12" and m_Version 12. Non-numeric text makes Int32.Parse
                            // throw, which ends up as LAUNCHER_UPDATE_ERROR.
                            info.m_FileName = line.Split('=')[1];
                            info.m_Version = Int32.Parse(info.m_FileName);
                        }
                        else if (line.StartsWith("url="))
                        {
                            // Substring is used instead of Split so any '=' inside the URL's query
                            // string survives.
                            info.m_FileUrl = line.Substring("url=".Length);
                        }
                        else if (line.StartsWith("md5="))
                        {
                            // Split('=')[1] keeps only the text up to a second '=', if there is
                            // one.
                            info.m_Md5 = line.Split('=')[1];
                        }
                    }
                    sr.Close();
                }
                response.Close();
                #endregion
                // An equal or older remote version ends the check here as a success.
                if (info.m_Version <= curVersion)
                {
                    CompassApi.SendLauncher(LauncherType.CheckUpdate, OperateStatusType.Suc, null, null);
                    return result;// 无需更新
                }
            }
            catch (Exception ex)
            {
                result.CodeMsg = "检查launcher版本失败，" + ex;
                result.Code = ErrorCode.LAUNCHER_UPDATE_ERROR;
                CompassApi.SendLauncher(LauncherType.CheckUpdate, OperateStatusType.Fail, null, result.Code.ToString());
                return result;
            }
            CompassApi.SendLauncher(LauncherType.BeginUpdate, OperateStatusType.Suc, null, null);
            // Empties the temp folder so leftovers from an earlier attempt cannot be unpacked or
            // copied.
            FileHelper.DeleteFiles(info.m_SavePath);
            progress.m_Txt = "正在下载文件，请稍后...";
            progress.m_Value = 0;
            try
            {
                DownloadHelper.DownloadFile(info.FileFullUrl, info.SaveFullUrl, ref progress);
                CompassApi.SendLauncher(LauncherType.Download, OperateStatusType.Suc, null, null);
            }
            catch(Exception ex)
            {
                result.CodeMsg = "下载失败，" + ex;
                result.Code = ErrorCode.LAUNCHER_UPDATE_DOWNLOAD_FAILED;
                CompassApi.SendLauncher(LauncherType.Download, OperateStatusType.Fail, null, result.Code.ToString());
                return result;
            }
            try
            {
                String md5 = MD5Helper.GetMD5File(info.SaveFullUrl);
                // Uses exact string equality, so the hex digest's letter case must match the
                // manifest.
                if (md5.Equals(info.m_Md5))
                {
                    progress.m_Txt = "正在解压文件...";
                    // Unzip progress is measured against the compressed archive's length.
                    progress.m_MaxValue = new FileInfo(info.SaveFullUrl).Length;
                    progress.m_Value = 0;
                    ZipCompress.UnZip(info.SaveFullUrl, info.m_SavePath, ref progress.m_Value);
                    CompassApi.SendLauncher(LauncherType.UnZip, OperateStatusType.Suc, null, null);
                    // The archive is removed before copying so that only extracted files are
                    // copied from the temp folder.
                    FileHelper.DeleteFile(info.SaveFullUrl);
                    String fileName = FileHelper.GetFileName(Application.ExecutablePath, false);
                    // Extracted files go into the working directory, and the running executable's
                    // name from GetFileName is handed to CopyFiles. The temp folder is emptied
                    // afterwards.
                    FileHelper.CopyFiles(info.m_SavePath, "./", fileName);
                    FileHelper.DeleteFiles(info.m_SavePath);
                }
                else
                {
                    result.CodeMsg = "解压launcher失败，下载的文件md5码不对，wrongmd5=" + md5;
                    result.Code = ErrorCode.LAUNCHER_UPDATE_ZIP_WRONG_MD5;
                    CompassApi.SendLauncher(LauncherType.UnZip, OperateStatusType.Fail, null, result.Code.ToString());
                }
                // Runs after either MD5 branch, so a mismatch result carries both the error code
                // and the new version.
                result.Obj = info.m_Version;
            }
            catch (Exception ex)
            {
                result.CodeMsg = "解压失败，" + ex;
                result.Code = ErrorCode.LAUNCHER_UPDATE_UNZIP_FAILED;
                CompassApi.SendLauncher(LauncherType.UnZip, OperateStatusType.Fail, null, result.Code.ToString());
            }
            return result;
        }
    }
}
