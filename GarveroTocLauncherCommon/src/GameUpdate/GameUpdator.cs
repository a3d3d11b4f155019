/*
 * Brings the local game resources in ./bin/ up to the newest version in a remote manifest, using
 * either one full archive or a set of per-version patch archives. CheckAndUpdate parses the
 * manifest and chooses between a full and a patch download. Patches are fetched in parallel
 * through SimpleThreadPool and DownloadTask; then all archives are sorted by version, MD5-checked
 * and unzipped in ascending order. Each stage is reported to Logger and CompassApi. Update and
 * Destroy manage the single static background thread that runs the caller's callback. The ref
 * ProgressInfo is written here and, during patch downloads, by every worker task.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using Garvero.Toc.Launcher.Common.Common;
using Garvero.Toc.Launcher.Common.Download;
using Garvero.Toc.Launcher.Common.Compress;

namespace Garvero.Toc.Launcher.Common.GameUpdate
{
    public class GameUpdator
    {
        private static Thread m_GameUpdateThread;

        public static void Update(ThreadStart callback)
        {
            m_GameUpdateThread = new Thread(callback);
            m_GameUpdateThread.Name = "toc_game_updator";
            m_GameUpdateThread.IsBackground = true;
            m_GameUpdateThread.Start();
        }

        public static void Destroy()
        {
            if (m_GameUpdateThread != null)
            {
                m_GameUpdateThread.Abort();
                m_GameUpdateThread = null;
            }
        }

        /// <summary>
        /// Returns the untouched ResObj.Get() result when the game is already current. Obj holds
        /// the new version only after a complete download and extraction.
        /// </summary>
        public static ResObj CheckAndUpdate(Int32 curVersion, String url, ref ProgressInfo progress)
        {
            ResObj result = ResObj.Get();
            progress.m_Txt = "正在检查游戏版本，请稍后...";
            Logger.Debug("[game update]正在检查游戏版本，请稍后。当前版本号：" + curVersion);
            if (String.IsNullOrEmpty(url))
            {
                result.Code = ErrorCode.GAME_UPDATE_URL_EMPTY;
                result.CodeMsg = "游戏url不能为空";
                Logger.Error("[game update]检查游戏版本失败，游戏url不能为空。当前版本号：" + curVersion);
                CompassApi.SendGameUpdate(GameUpdateType.CheckUpdate, OperateStatusType.Fail, null, result.Code.ToString());
                return result;
            }
            DownloadInfo latestInfo = new DownloadInfo();
            Dictionary<Int32, DownloadInfo> downloadInfos = new Dictionary<Int32, DownloadInfo>();
            String downloadUrl = null;
            String tempPath = "./gametemp/";
            try
            {
                HttpWebResponse response = HttpRequest.RequestGet(url);
                // During parsing, progress counts manifest bytes, including 2 per line for the
                // CRLF that ReadLine removes.
                progress.m_MaxValue = response.ContentLength;
                #region parse data
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    String line = null;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (String.IsNullOrEmpty(line))
                        {
                            continue;
                        }
                        progress.m_Value += sr.CurrentEncoding.GetBytes(line).Length + 2;
                        if (line.StartsWith("url="))
                        {
                            downloadUrl = line.Substring("url=".Length);
                        }
                        else if (line.StartsWith("resall"))
                        {
                            String[] version_md5 = line.Split('=');
                            // Example: "resall120=ab|5000" splits into "resall120" and "ab|5000",
                            // giving m_FileName "all120", m_Md5 "ab", m_Version 120 and m_FileSize
                            // 5000. A value without '|' makes Substring throw, which is caught as
                            // GAME_UPDATE_CONFIG_ERROR.
                            latestInfo.m_FileName = version_md5[0].Substring("res".Length);
                            latestInfo.m_Md5 = version_md5[1].Substring(0, version_md5[1].IndexOf('|'));
                            latestInfo.m_Version = Int32.Parse(latestInfo.m_FileName.Substring("all".Length));
                            latestInfo.m_FileSize = Int64.Parse(line.Split('|')[1]);
                            latestInfo.m_SavePath = tempPath;
                            latestInfo.m_Prefix = ".zip";
                        }
                        else if (line.StartsWith("res"))
                        {
                            DownloadInfo info = new DownloadInfo();
                            String[] version_md5 = line.Split('=');
                            // Example: "res118=cd|300" gives m_FileName "118", m_Version 118 and
                            // m_FileSize 300.
                            info.m_FileName = version_md5[0].Substring("res".Length);
                            info.m_Md5 = version_md5[1].Substring(0, version_md5[1].IndexOf('|'));
                            info.m_Version = Int32.Parse(info.m_FileName);
                            info.m_FileSize = Int64.Parse(line.Split('|')[1]);
                            info.m_SavePath = tempPath;
                            info.m_Prefix = ".zip";
                            // Dictionary.Add throws on a repeated version number, which also ends
                            // in GAME_UPDATE_CONFIG_ERROR.
                            downloadInfos.Add(info.m_Version, info);
                        }
                    }
                    sr.Close();
                }
                response.Close();
                #endregion
            }
            catch (Exception ex)
            {// set result to error
                result.Code = ErrorCode.GAME_UPDATE_CONFIG_ERROR;
                result.CodeMsg = "游戏url不能为空";
                Logger.Error("[game update]检查游戏版本失败，" + ex);
                CompassApi.SendGameUpdate(GameUpdateType.CheckUpdate, OperateStatusType.Fail, null, result.Code.ToString());
                return result;
            }
            Thread.Sleep(500);
            if(curVersion >= latestInfo.m_Version)
            {// 已经是最新的，不须要更新
                CompassApi.SendGameUpdate(GameUpdateType.CheckUpdate, OperateStatusType.Suc, null, null);
                progress.m_Txt = "检查完成，游戏版本已是最新。";
                Logger.Debug("[game update]检查完成，游戏版本已是最新。当前版本号：" + curVersion);
                return result;
            }
            // 有新的资源需要更新
            CompassApi.SendGameUpdate(GameUpdateType.BeginUpdate, OperateStatusType.Suc, null, null);
            Logger.Debug("[game update]开始更新游戏...");
            // start update...
            List<DownloadInfo> alldownloadInfos = new List<DownloadInfo>();
            String unzipPath = "./bin/";
            try
            {
                #region download file
                List<DownloadInfo> differDownloadInfos = new List<DownloadInfo>();
                // Starts at the full version so that with no patch lines it stays equal to
                // latestInfo.m_Version.
                Int32 minVersion = latestInfo.m_Version;
                foreach(var i in downloadInfos)
                {
                    Int32 version = i.Key;
                    DownloadInfo info = i.Value;
                    // Every patch shares the single url= base read from the manifest.
                    info.m_FileUrl = downloadUrl;
                    if (minVersion > version)
                    {
                        minVersion = version;
                    }
                    // Only patches newer than the installed version are downloaded.
                    if (version > curVersion)
                    {
                        differDownloadInfos.Add(info);
                    }
                }
                #region download
                latestInfo.m_FileUrl = downloadUrl;
                FileHelper.DeleteFiles(tempPath);
                // A full package is used when even the oldest patch is newer than the installed
                // version, or when no patch applies. Example: installed 100 with patches 102–105
                // gives minVersion 102 > 100, so the full archive is used. Installed 103 with the
                // same patches downloads 104 and 105.
                if(minVersion > curVersion || differDownloadInfos.Count == 0)
                {
                    // ./bin/ is wiped before a full install so files dropped from the game do not
                    // linger.
                    FileHelper.DeleteFiles(unzipPath);
                    progress.m_Txt = "正在更新游戏，请稍后...";
                    progress.m_MaxValue = latestInfo.m_FileSize;
                    DownloadHelper.DownloadFile(latestInfo.FileFullUrl, latestInfo.SaveFullUrl, ref progress.m_Value);
                    alldownloadInfos.Add(latestInfo);
                    Logger.Debug("[game update]结束下载全包，" + latestInfo.FileFullUrl);
                }
                else
                {
                    Logger.Debug("[game update]开始下载差异包，当前版本号：" + curVersion);
                    progress.m_Txt = "正在更新游戏，请稍后...";
                    // The maximum is the sum of all patch sizes, so the bar spans every parallel
                    // download.
                    progress.m_MaxValue = 0;
                    ManualResetEvent mre = new ManualResetEvent(false);
                    // The task counts finished downloads and sets mre when the count reaches the
                    // number of queued patches.
                    DownloadTask task = new DownloadTask(differDownloadInfos.Count);
                    task.m_FinishEvent = mre;
                    for (int i = 0; i < differDownloadInfos.Count; ++i)
                    {
                        DownloadInfo info = differDownloadInfos[i];
                        progress.m_MaxValue += info.m_FileSize;
                        DownloadTaskParam param = new DownloadTaskParam();
                        param.m_DownloadInfo = info;
                        param.m_ProgressInfo = progress;
                        SimpleThreadPool.AddTask(task.Download, param);
                        // Each patch is recorded for extraction and reporting before its download
                        // finishes.
                        alldownloadInfos.Add(info);
                        Logger.Debug("[game update]下载差异包，" + info.FileFullUrl);
                    }
                    // Waits with no timeout until the last worker signals; the second argument is
                    // exitContext.
                    mre.WaitOne(-1, true);
                    if (task.m_Error != null)
                    {
                        // Rethrows the one error the task kept, sending control to the
                        // download-failed handler.
                        throw task.m_Error;
                    }
                    Logger.Debug("[game update]结束下载差异包，当前版本号：" + curVersion);
                }
                CompassApi.SendGameUpdate(GameUpdateType.Download, OperateStatusType.Suc, alldownloadInfos, null);
                #endregion
                #endregion
            }
            catch (Exception ex)
            {// set result to error
                result.Code = ErrorCode.GAME_UPDATE_DOWNLOAD_FAILED;
                result.CodeMsg = "游戏下载失败";
                Logger.Error("[game update]下载失败" + ex);
                CompassApi.SendGameUpdate(GameUpdateType.Download, OperateStatusType.Fail, alldownloadInfos, result.Code.ToString());
                return result;
            }
            // unzip file
            try
            {
                Logger.Debug("[game update]开始解压文件，当前版本号：" + curVersion);
                progress.m_Txt = "正在解压文件，请稍后...";
                // Reset once, so m_Value keeps growing across all archives extracted below.
                progress.m_Value = 0;
                // Ascending order applies older patches first, so files from later versions
                // overwrite them.
                alldownloadInfos.Sort(OnSortDownloadList);
                for (int i = 0; i < alldownloadInfos.Count; ++i)
                {
                    #region unzip
                    DownloadInfo info = alldownloadInfos[i];
                    // Each archive is checked just before extraction. A mismatch returns at once,
                    // and archives already unzipped into ./bin/ stay there.
                    if(!info.m_Md5.Equals(MD5Helper.GetMD5File(info.SaveFullUrl)))
                    {
                        progress.m_Txt = "更新失败...";
                        result.Code = ErrorCode.GAME_UPDATE_ZIP_WRONG_MD5;
                        result.CodeMsg = "游戏更新失败，下载的资源有问题，请联系游戏开发人员";
                        Logger.Error("[game update]检查完成，游戏版本已是最新。code=" + result.Code + ",msg=" + result.CodeMsg);
                        CompassApi.SendGameUpdate(GameUpdateType.UnZip, OperateStatusType.Fail, null, result.Code.ToString());
                        return result;
                    }
                    ZipCompress.UnZip(info.SaveFullUrl, unzipPath, ref progress.m_Value);
                    // Each archive is deleted right after extraction; the temp folder is emptied
                    // once all are done.
                    FileHelper.DeleteFile(info.SaveFullUrl);
                    Logger.Debug("[game update]解压文件，" + info.FileFullUrl);
                    #endregion
                }
                Logger.Debug("[game update]结束解压文件，当前版本号：" + curVersion);
                FileHelper.DeleteFiles(tempPath);
                progress.m_Txt = "游戏更新完成。";
                result.Obj = latestInfo.m_Version;
                Logger.Debug("[game update]游戏更新完成，当前版本号：" + latestInfo.m_Version);
                CompassApi.SendGameUpdate(GameUpdateType.UnZip, OperateStatusType.Suc, null, null);
            }
            catch (Exception ex)
            {// set result to error
                result.Code = ErrorCode.GAME_UPDATE_UNZIP_FAILED;
                result.CodeMsg = "游戏更新失败，请重启客户端后再试试";
                Logger.Error("[game update]更新游戏失败，code=" + result.Code + ",msg=" + ex);
                CompassApi.SendGameUpdate(GameUpdateType.UnZip, OperateStatusType.Fail, null, result.Code.ToString());
            }
            return result;
        }

        /// <summary>
        /// Orders archives by ascending m_Version; equal versions compare as 0.
        /// </summary>
        private static Int32 OnSortDownloadList(DownloadInfo a, DownloadInfo b)
        {
            if(a.m_Version > b.m_Version)
            {
                return 1;
            }
            else if(a.m_Version < b.m_Version)
            {
                return -1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Bundles the per-download state, because the pool callback receives a single Object.
    /// </summary>
    class DownloadTaskParam
    {
        public DownloadInfo m_DownloadInfo;
        public ProgressInfo m_ProgressInfo;
    }

    class DownloadTask
    {
        public ManualResetEvent m_FinishEvent;
        /// <summary>
        /// These counters are static, so all DownloadTask instances share them, and every
        /// constructor call resets them.
        /// </summary>
        public static Int32 m_CurCount;
        public static Int32 m_MaxCount;
        /// <summary>
        /// Holds the exception from whichever failing worker wrote it last.
        /// </summary>
        public Exception m_Error;

        public DownloadTask(Int32 maxCount)
        {
            m_MaxCount = maxCount;
            m_CurCount = 0;
        }

        public void Download(Object obj)
        {
            DownloadTaskParam param = (DownloadTaskParam)obj;
            try
            {
                DownloadHelper.DownloadFile(param.m_DownloadInfo.FileFullUrl, param.m_DownloadInfo.SaveFullUrl, ref param.m_ProgressInfo.m_Value);
            }
            catch (Exception ex)
            {
                // Catching instead of throwing lets the counter still advance, so the waiting
                // thread is woken even after a failure.
                m_Error = ex;
            }
            // The increment is atomic across pool threads. Example: with 3 patches, the third
            // completion makes the count equal 3 and sets the event.
            Interlocked.Increment(ref m_CurCount);
            if (m_CurCount == m_MaxCount)
            {
                m_FinishEvent.Set();
            }
        }
    }
}
