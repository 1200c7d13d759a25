/// <summary>
/// Values are implicit and follow declaration order from 0, so PiggyBankBonus is 0, PiggyBank is 1
/// and Pause is 2. Inserting, removing or reordering a member renumbers every member after it, and
/// any stored or compared number then names a different panel.
/// </summary>
public enum PanelType {
    /// <summary>
    /// Spin后的额外奖励
    /// </summary>
    PiggyBankBonus,
    /// <summary>
    /// 存钱罐
    /// </summary>
    PiggyBank,
    /// <summary>
    /// 暂停
    /// </summary>
    Pause,
    /// <summary>
    /// 安装工具解锁
    /// </summary>
    ToolUnLock,
    /// <summary>
    /// 过4关后的礼物（工具）
    /// </summary>
    ToolShop,
    /// <summary>
    /// 过4关后的礼物（通用）
    /// </summary>
    ToolShop2,
    /// <summary>
    /// 过4关后出现的
    /// </summary>
    Gift,
    /// <summary>
    /// 过4关弹出的礼物
    /// </summary>
    GiftBonus,
    /// <summary>
    /// 体力商店
    /// </summary>
    LivesShop,
    /// <summary>
    /// 帮助界面
    /// </summary>
    Help,
    /// <summary>
    /// 关卡界面
    /// </summary>
    Level,
    /// <summary>
    /// 困难关界面
    /// </summary>
    LevelHard,
    /// <summary>
    /// 评分
    /// </summary>
    Rate,
    /// <summary>
    /// 失败界面
    /// </summary>
    Fail,
    /// <summary>
    /// 皮肤界面
    /// </summary>
    Skin,
    /// <summary>
    /// 通关界面
    /// </summary>
    Pass,
    /// <summary>
    /// 退出关卡
    /// </summary>
    QuitLevel,
    /// <summary>
    /// 金币商店
    /// </summary>
    GoldShop,
    /// <summary>
    /// 金币获取
    /// </summary>
    GoldGet,
    /// <summary>
    /// 限时飞碟折扣
    /// </summary>
    SaleOff,
    /// <summary>
    /// 使用工具提示
    /// </summary>
    ToolUseTip,
    /// <summary>
    /// 语言选择
    /// </summary>
    Language,
    /// <summary>
    /// Spin后所获道具
    /// BousPanel
    /// </summary>
    BonusGet,
    BoxBonus,
    BoxBonusPanel,
    Continue,
    /// <summary>
    /// 海厂面板
    /// </summary>
    Fish,
    /// <summary>
    /// 食物界面
    /// </summary>
    Food,
    /// <summary>
    /// 农厂容量
    /// </summary>
    FarmCapacity,

    /// <summary>
    /// 日常任务
    /// </summary>
    DailyTask,

    /// <summary>
    /// 成就 主页面
    /// </summary>
    Achievement,
    /// <summary>
    /// 免费Spin的界面
    /// </summary>
    Spin,

    /// <summary>
    /// 动物界面
    /// </summary>
    Animal,
    /// <summary>
    /// 解锁新的皮肤，如果要继续选择皮肤则重新展示
    /// </summary>
    Retry,
    /// <summary>
    /// 下载后的赠送
    /// </summary>
    Download,
    /// <summary>
    /// 下载后展示赠送的东西
    /// </summary>
    BigGiftBonusGet,
    /// <summary>
    /// 更多游戏面板
    /// </summary>
    MoreGame,
    /// <summary>
    /// This is the last member. Adding new panels after it leaves every existing number unchanged.
    /// </summary>
    SaleOffBonus,
}
