/*
 * Static getters and setters read and write single PlayerPrefs entries under fixed keys, so the
 * class holds no state and each value lasts as long as PlayerPrefs keeps it; each getter returns a
 * fixed default when its key was never set.
 */
using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs.
/// </summary>
public class GameConstants
{
    public static bool isEveryPlayVideoSupported
    {
        // The flag is stored as 1 or 0; any other stored int reads as false, and an unset key also
        // reads as false.
        get { return PlayerPrefs.GetInt("isEveryPlayVideoSupported", 0) == 1; }
        set { PlayerPrefs.SetInt("isEveryPlayVideoSupported", value ? 1 : 0); }
    }

    public static int MapLevelNo
    {
        // An unset level reads as 1, as does the rank level below.
        get { return PlayerPrefs.GetInt("MapLevelNo", 1); }
        set { PlayerPrefs.SetInt("MapLevelNo", value); }
    }

    public static int RankMapLevelNo
    {
        get { return PlayerPrefs.GetInt("RankMapLevelNo", 1); }
        set { PlayerPrefs.SetInt("RankMapLevelNo", value); }
    }

    public static int LostMatchTutorial
    {
        get { return PlayerPrefs.GetInt("LostMatchTutorial", 0); }
        set { PlayerPrefs.SetInt("LostMatchTutorial", value); }
    }

    public static int getCoins()
    {
        return PlayerPrefs.GetInt("Coins", 0);
    }

    public static void updateCoins(int coins)
    {
        // This replaces the total rather than adding to it, so callers pass the new balance: 50
        // coins plus 10 is updateCoins(60).
        PlayerPrefs.SetInt("Coins", coins);
    }

    /// <summary>
    /// The newest unlocked map level; level 1 is open at first.
    /// </summary>
    public static int getUnlockedItems()
    {
        return PlayerPrefs.GetInt("UnlockedItems", 1);
    }

    public static void setUnlockedItems(int level)
    {
        PlayerPrefs.SetInt("UnlockedItems", level);
    }

    public static int getUnlockedRankLevel()
    {
        return PlayerPrefs.GetInt("UnlockedRankLevel", 1);
    }

    public static void setUnlockedRankLevel(int level)
    {
        PlayerPrefs.SetInt("UnlockedRankLevel", level);
    }

    /// <summary>
    /// Character ids start at 27, so getCurrentPlayer() - 26 is 1 for the first character.
    /// </summary>
    public static int getCurrentPlayer()
    {
        return PlayerPrefs.GetInt("CurrentPlayer", 27);
    }

    public static string getTempPlayerName()
    {
        return PlayerPrefs.GetString("TempPlayerName", "Player");
    }

    /// <summary>
    /// Example: SetStarsCount("Stars", 5, 3) stores 3 under "Stars5".
    /// </summary>
    public static void SetStarsCount(string key, int level, int stars)
    {
        PlayerPrefs.SetInt(key + level, stars);
    }
}
