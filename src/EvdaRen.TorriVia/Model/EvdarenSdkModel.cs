namespace EvdaRen.TorriVia.Model
{
    /// <summary>
    /// 响应码类型
    /// </summary>
    public enum ReplyCodeType : int
    {
        /// <summary>
        /// 未知错误
        /// </summary>
        ErrUnknown = 0,
        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,
        /// <summary>
        /// 未初始化
        /// 调用需要初始化的方法前需要先初始化
        /// </summary>
        ErrNotInit = 1001,
        /// <summary>
        /// 初始化失败
        /// </summary>
        ErrInit = 1002,
        /// <summary>
        /// 参数错误
        /// </summary>
        ErrParams = 1003,
        /// <summary>
        /// 获取版本错误
        /// </summary>
        ErrVersionInfo = 1004,
        /// <summary>
        /// 设置配置错误
        /// </summary>
        ErrSetConfig = 1005,
        /// <summary>
        /// 不支持
        /// </summary>
        ErrNotSupport = 1006,
        /// <summary>
        /// 序列号被篡改
        /// </summary>
        ErrReplaceSn = 2001,
        /// <summary>
        /// 未激活
        /// </summary>
        ErrNotActivate = 2002,
        /// <summary>
        /// 激活失败
        /// </summary>
        ErrActivate = 2003,
        /// <summary>
        /// 授权信息错误或超时
        /// </summary>
        ErrDeviceInfo = 2004,
        /// <summary>
        /// 激活过期
        /// </summary>
        ErrActivateExpired = 2005,
        /// <summary>
        /// SDK过期，请更新SDK到最新版本
        /// </summary>
        ErrSystemTime = 2006,
        /// <summary>
        /// 内核未加载
        /// </summary>
        ErrNotLoadSo = 3001,
        /// <summary>
        /// 内核加载失败
        /// </summary>
        ErrLoadSo = 3002,
        /// <summary>
        /// 内核未初始化
        /// </summary>
        ErrNotInitSo = 3003,
        /// <summary>
        /// 内核初始化失败
        /// </summary>
        ErrInitSo = 3004,
        /// <summary>
        /// 内核Ai执行失败
        /// </summary>
        ErrAi = 3005,
        /// <summary>
        /// 识别结果不正确
        /// </summary>
        ErrNotIdentify = 3006,
        /// <summary>
        /// 摄像头错误
        /// </summary>
        ErrCamera = 4001,
        /// <summary>
        /// 摄像头图像错误
        /// </summary>
        ErrImage = 4002,
        /// <summary>
        /// 商品数据错误
        /// </summary>
        ErrInitPluData = 5001,
        /// <summary>
        /// 初始化未完成
        /// </summary>
        ErrInitIconMatch = 5002,
        /// <summary>
        /// 图标匹配特征错误
        /// </summary>
        ErrIconMatch = 5003,
        /// <summary>
        /// 商品不存在
        /// </summary>
        ErrPluNotExist = 5004,
        /// <summary>
        /// 商品被锁定
        /// </summary>
        ErrPluLock = 5005,
        /// <summary>
        /// 商品设置错误
        /// </summary>
        ErrPluSetInfo = 5006,
        /// <summary>
        /// 网络错误
        /// </summary>
        ErrNetwork = 6001,

    }

    /// <summary>
    /// 价格类型</br>
    /// </summary>
    public enum PriceUnitType : int
    {
        /// <summary>
        /// 重量
        /// </summary>
        Weight = 0,
        /// <summary>
        /// 数量
        /// </summary>
        Number = 1,

        // Other names the service code (022) uses for the members above.
        JIN = Weight,
    }

    /// <summary>
    /// 性能模式类型</br>
    /// </summary>
    public enum PerformanceModeType : int
    {
        /// <summary>
        /// 标准模式
        /// </summary>
        BalancedMode = 0,
        /// <summary>
        /// 低配模式
        /// </summary>
        EfficientMode = 1,
    }

    /// <summary>
    /// 标记类型
    /// </summary>
    public enum MarkType : int
    {
        /// <summary>
        /// 无动作
        /// </summary>
        NoAction = 0,
        /// <summary>
        /// 出货匹配成功
        /// </summary>
        MatchOut = 2,
        /// <summary>
        /// 搜索匹配成功
        /// </summary>
        Search = 4,
        /// <summary>
        /// 学习模式
        /// </summary>
        StudyMode = 9,

        // Other names the service code (022) uses for the members above.
        Recognition = MatchOut,

        // Names the service code (022) uses that match no member above; next free values.
        Manual = 10,
    }

    /// <summary>
    /// 匹配方式类型
    /// </summary>
    public enum MatchingType:int
    {
        /// <summary>
        /// 自动识别
        /// </summary>
        Auto=0,
        /// <summary>
        /// 强制识别
        /// </summary>
        Forcibly=1,

        // Names the service code (022) uses that match no member above; next free values.
        Weigh = 2,
    }

    /// <summary>
    /// 设置学习模式类型
    /// </summary>
    public enum SetStudyModeType : int
    {
        /// <summary>
        /// 归并模式
        /// </summary>
        Merger = 0,
        /// <summary>
        /// 替换模式(会清空所有商品学习数据)
        /// </summary>
        Replace = 1,
    }

    /// <summary>
    /// 电子秤重量状态
    /// </summary>
    public enum WeightStatusType : int
    {
        /// <summary>
        /// 不稳定
        /// </summary>
        Unstable = 0,

        /// <summary>
        /// 稳定
        /// </summary>
        Stable = 1,

        /// <summary>
        /// 出错
        /// </summary>
        Error = 2,

        /// <summary>
        /// 超载
        /// </summary>
        Overload = 3,

        /// <summary>
        /// 负重
        /// </summary>
        Underload = 4,

        // Other names the service code (022) uses for the members above.
        Moving = Unstable,

        // Names the service code (022) uses that match no member above; next free values.
        None = 5,
        ZeroLoad = 6,
    }
}
