/*
 * Defines shared types for the launcher: log levels, numeric error codes, a progress holder, and
 * ResObj. The updaters write the progress holder and the UI reads it. ResObj is the result type
 * and carries an error code, a message and an optional payload. Code 0 means success, so IsSuccess
 * is true for any ResObj whose code was never set.
 */
namespace Garvero.Toc.Launcher.Common.Common
{
	/// <summary>
	/// 日志类型
	/// </summary>
	public enum LogType
	{
		DEBUG = 0,		// 调试信息
		INFO,		// 普通信息
		WARN,		// 警告
		ERROR,		// 错误
		FATAL		// 致命错误
	}

    /// <summary>
    /// 错误码
    /// </summary>
    public class ErrorCode
    {
        /// <summary>
        /// Static fields rather than constants, so these codes cannot be used as case labels in a
        /// switch.
        /// </summary>
        public static int SUC = 0;
        public static int LAUNCHER_UPDATE_ERROR = 1;
        public static int LAUNCHER_UPDATE_CONFIG_EMPTY = 2;
        public static int LAUNCHER_UPDATE_ZIP_WRONG_MD5 = 4;
        public static int LAUNCHER_UPDATE_URL_EMPTY = 5;
        public static int LAUNCHER_UPDATE_UNZIP_FAILED = 6;
        public static int LAUNCHER_UPDATE_DOWNLOAD_FAILED = 7;
        public static int LAUNCHER_SETUP_FAILED = 8;

        public static int GAME_UPDATE_UNZIP_FAILED = 100;
        public static int GAME_UPDATE_URL_EMPTY = 101;
        public static int GAME_UPDATE_CONFIG_EMPTY = 102;
        public static int GAME_UPDATE_ZIP_WRONG_MD5 = 104;
        public static int GAME_UPDATE_CONFIG_ERROR = 105;
        public static int GAME_UPDATE_DOWNLOAD_FAILED = 106;

        public static int GAME_ENTER_PARAM_EMPTY = 107;
        public static int GAME_ENTER_FAILED = 108;
    }

    /// <summary>
    /// 文件进度
    /// </summary>
    public class ProgressInfo
    {
        /// <summary>
        /// Bytes done so far and total expected; DownloadHelper sets m_MaxValue from the response
        /// length and adds each chunk it reads to m_Value.
        /// </summary>
        public long m_Value;
        public long m_MaxValue;
        public string m_Txt = "";
    }

    /// <summary>
    /// 返回obj
    /// </summary>
    public struct ResObj
    {
        private int m_ErrorCode;
        private string m_ErrorStr;
        private object m_Obj;

        /// <summary>
        /// 是否返回成功
        /// </summary>
        /// <returns></returns>
        public bool IsSuccess()
        {
            // default(ResObj) also counts as success, because int fields start at 0, the value of
            // SUC.
            return m_ErrorCode == ErrorCode.SUC;
        }

        public int Code
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public object Obj
        {
            get { return m_Obj; }
            set { m_Obj = value; }
        }

        public string CodeMsg
        {
            get { return m_ErrorStr; }
            set { m_ErrorStr = value; }
        }

        /// <summary>
        /// Gives the same values as default(ResObj), with each field set explicitly.
        /// </summary>
        public static ResObj Get()
        {
            return new ResObj()
            {
                CodeMsg = null,
                Code = ErrorCode.SUC,
                Obj = null,
            };
        }
    }
}
