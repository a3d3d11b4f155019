namespace Garvero.Toc.Launcher.Common.Compress
{
    /// <summary>
    /// 登录器罗盘操作
    /// </summary>
    public enum LauncherType
    {
        CheckUpdate = 1,    // 检查更新
        BeginUpdate,        // 开始更新
        Download,           // 下载
        UnZip,              // 解压
        Setup,              // 启动登录器
        CLIENT_ENTER        // 进入游戏
    }

    /// <summary>
    /// 游戏更新罗盘操作
    /// </summary>
    public enum GameUpdateType
    {
        CheckUpdate = 1,
        BeginUpdate,
        Download,
        UnZip
    }

    /// <summary>
    /// 操作结果
    /// </summary>
    public enum OperateStatusType
    {
        Suc = 0,
        Fail
    }
}
