public enum MENU
{
    ABOUT = 0,
    LEADERBOARD = 1,
    ACHIEVEMENT = 2,
    SETTING = 3
}

public enum PUZZLE_MODE
{
    CLASSIC = 0,
    BRIDGE = 1,
    BRANCH = 2
}

public enum STRETCH_SIDE
{
    VIRTICAL = 0,
    HORIZONTAL = 1,
    BOTH = 2
}

public enum PAGE_ICON_ALIGN
{
    DISABLE = 0,
    TOP = 1,
    BOTTOM = 2
}

/// <summary>
/// These values differ from DotsAnimation.DIRECTION, where UP is 0, so never cast between the two.
/// </summary>
public enum DIRECTION
{
    NONE = 0,
    UP = 1,
    DOWN = 2,
    LEFT = 3,
    RIGHT = 4,
    RANDOM = 5
}

/// <summary>
/// Shares values 0 to 2 with PUZZLE_MODE and adds TIMEATTACK.
/// </summary>
public enum PLAY_MODE
{
    CLASSIC = 0,
    BRIDGE = 1,
    BRANCH = 2,
    TIMEATTACK = 3
}

/// <summary>
/// MAX_LOCALE is the locale count, not a locale. Add new locales before it.
/// </summary>
public enum LocaleType : int
{
    EN = 0,
    KR,
    CNS,
    CNT,
    JP,
    MAX_LOCALE
}

/// <summary>
/// Failure, or success with or without a change in data.
/// </summary>
public enum SYNC_MESSAGE
{
    FAIL,
    SUCCESS_CHANGED,
    SUCCESS_NOTCHANGED,
}

public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER,
}

public enum FacebookConnectState
{
    LOGIN_STEP1,
    LOGIN_STEP2,
    LOGOUT_STEP1,
    LOGOUT_STEP2
};
public enum LeaderboardScope { GlobalAllTime, GlobalWeek, GlobalDay, FriendsAllTime };
public enum GameCirclePopupLocation { BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT, TOP_LEFT, TOP_CENTER, TOP_RIGHT };

public enum TTSQueueMode
{
    /// <summary>
    /// When a new playback is requested, all previously queued playbacks
    /// are dropped in favor of the current one.
    /// </summary>
    Flush = 0,

    /// <summary>
    /// When a new playback is requested, it is to be queued after the
    /// currently running one to achieve sequential playback behavior.
    /// </summary>
    Add = 1,
}

/// <summary>
/// The flag bits sit in the high byte, so they can be OR-ed onto a value that uses the lower bits.
/// </summary>
[System.Flags]
public enum tk2dTileFlags
{
    None = 0x00000000,
    FlipX = 0x01000000,
    FlipY = 0x02000000,
    Rot90 = 0x04000000,
}
