// Stand-in for the UFE fighting engine: the engine class, its screens' base and the battle GUI, with only what the
// project's two screens call; the sounds and menus it would play or show are printed, and a host presses Cancel.
using System;
using UnityEngine;
using UnityEngine.UI;

public enum GameMode
{
    VersusMode,
    KnockoutMode,
    MapMode,
    RankMode
}

public class GlobalInfo
{
    public int currentRound;
}

public class UFE
{
    public static GameMode gameMode;

    public static GlobalInfo config = new GlobalInfo();

    /// <summary>
    /// Recorded for the host: whether the main menu was shown, and the option last highlighted.
    /// </summary>
    public static bool mainMenuShown;

    public static GameObject highlightedOption;

    static int cancelFrame = -1;

    /// <summary>
    /// The stand-in's own: the Cancel button is down for the next frame.
    /// </summary>
    public static void PressCancel() { cancelFrame = Engine.frameCount + 1; }

    internal static bool cancelDown { get { return cancelFrame == Engine.frameCount; } }

    public static void DelayLocalAction(Action action, float seconds) { Engine.After(seconds, action); }

    public static void PlayMusic(AudioClip music) { Console.WriteLine("UFE: music " + music.name); }

    public static void PlaySound(AudioClip sound) { Console.WriteLine("UFE: sound " + sound.name); }

    public static void StopSounds() { Console.WriteLine("UFE: sounds stopped"); }

    public static void DisableCanvasScaler() { Console.WriteLine("UFE: canvas scaler disabled"); }

    internal static void Reset()
    {
        gameMode = GameMode.VersusMode;
        config = new GlobalInfo();
        mainMenuShown = false;
        highlightedOption = null;
        cancelFrame = -1;
    }
}

public class UFEScreen : MonoBehaviour
{
    void FixedUpdate() { DoFixedUpdate(); }

    public virtual void DoFixedUpdate() { }

    /// <summary>
    /// The host calls it when it shows the screen.
    /// </summary>
    public virtual void OnShow() { }

    public void DefaultNavigationSystem(AudioClip moveCursorSound, AudioClip selectSound, AudioClip cancelSound, Action cancelAction)
    {
        if (UFE.cancelDown)
        {
            if (cancelSound != null)
            {
                UFE.PlaySound(cancelSound);
            }
            cancelAction();
        }
    }

    public void GoToMainMenu()
    {
        Console.WriteLine("UFE: main menu");
        UFE.mainMenuShown = true;
    }

    public GameObject FindFirstSelectable()
    {
        return transform.children.Count > 0 ? transform.children[0].gameObject : null;
    }

    public void HighlightOption(GameObject option, object pointerData)
    {
        Console.WriteLine("UFE: highlight " + (option ? option.name : "nothing"));
        UFE.highlightedOption = option;
    }
}

public class VersusModeScreen : UFEScreen { }

public class VersusModeAfterBattleScreen : UFEScreen { }

public class PlayerGUI
{
    public Image lifeBar;
}

/// <summary>
/// The battle screen; the fight sets bar and the life bars.
/// </summary>
public class DefaultBattleGUI : MonoBehaviour
{
    public static DefaultBattleGUI Share;

    public int bar;

    public PlayerGUI player1GUI = new PlayerGUI();

    void Awake() { Share = this; }
}
