namespace GalreLin.Class
{
    /// <summary>
    /// 0:表示还可升级
    /// 1:表示已是最新版本
    /// 2:表示没有固件可以升级
    /// </summary>
    public enum VersionStatus {
        /// <summary>
        /// Values are 0, 1 and 2 in declaration order, so reordering changes them.
        /// </summary>
        Renewable,
        Newest,
        Null
    }

    /// <summary>
    /// 0:等待升级
    /// 1:升级中
    /// 2:已升级
    /// </summary>
    public enum UpdateStatus {
        WaitUpdate,
        Updating,
        Updated
    }
}
