/*
 * Describes one downloadable file; FileFullUrl and SaveFullUrl join a base with m_FileName and
 * then m_Prefix, e.g. "base/" + "a" + ".zip" gives "base/a.zip".
 */
namespace Garvero.Toc.Launcher.Common.Download
{
    public class DownloadInfo
    {
        public int m_Version;
        public string m_FileName;
        public string m_Md5;
        public long m_FileSize;
        public string m_FileUrl;
        public string m_SavePath;
        public string m_Prefix;

        public string FileFullUrl
        {
            get { return m_FileUrl + m_FileName + m_Prefix; }
        }

        public string SaveFullUrl
        {
            get { return m_SavePath + m_FileName + m_Prefix; }
        }
    }
}
