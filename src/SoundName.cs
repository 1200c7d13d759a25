/// <summary>
/// Every sound AudioManager plays, loaded from Resources/Sound/&lt;name&gt;. The eight comments from
/// CommentPerfect on must stay in a row: UI_Combo plays CommentPerfect + (combo - 10) / 5.
/// </summary>
public enum SoundName
{
    ButtonClick,
    BreakLock,
    BreakMoss,
    BreakVine,
    BreakBandage,
    PickKey,
    Pass,
    PassScore,
    PassStar1,
    PassStar2,
    PassStar3,
    Fail,
    GoldCollcet,
    LevelNext,
    UseTool,
    BonusGet,
    Knife,
    CommentPerfect,
    CommentExcellent,
    CommentAmazing,
    CommentWonderful,
    CommentFantastic,
    CommentBrilliant,
    CommentIncredible,
    CommentUnbelievable,
}
