using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the Unity editor's part: builds in code the prefabs and scenes that the game's scripts run in. Art and sound
/// are blank placeholders. Each object is built inactive, its fields set, then activated, as a scene load does.
/// </summary>
public static class Scenes
{
    public static void RegisterPrefabs()
    {
        Resources.Register("AdController", delegate
        {
            GameObject controller = new GameObject("AdController");
            controller.tag = "UI";
            controller.AddComponent<AdController>();
            controller.AddComponent<UnityAdListener>();
            controller.AddComponent<AdmobAdListener>();
            return controller;
        });
        Resources.Register("PushNotification", delegate { return new GameObject("PushNotification"); });
        Resources.Register("SubMenus/5StarRatingDialog", delegate
        {
            GameObject dialog = new GameObject("5StarRatingDialog");
            dialog.tag = "RatingDialog";
            return dialog;
        });
        Resources.Register("SubMenus/KnockoutEndSummary", delegate
        {
            GameObject summary = new GameObject("KnockoutEndSummary");
            summary.AddComponent<KnockoutSummaryManager>().description = summary.AddComponent<Text>();
            return summary;
        });
    }

    /// <summary>
    /// The loader scene, build index 0. With no configUrl it uses the bundled config.
    /// </summary>
    public static AdloadPlistJsonData BuildLoader(string configUrl)
    {
        GameObject loader = new GameObject("AdLoader");
        loader.SetActive(false);
        AdloadPlistJsonData data = loader.AddComponent<AdloadPlistJsonData>();
        data.loadingCanvas = Child(loader, "LoadingCanvas");
        data.jsonfile = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ads.json")));
        data.androidLinkJson = configUrl;
        data.isLocalJson = configUrl == null;
        loader.SetActive(true);
        return data;
    }

    /// <summary>
    /// Builds the loader scene and runs the engine until scene 1 is loaded, for 60 s at the most.
    /// </summary>
    public static void Load(string configUrl)
    {
        BuildLoader(configUrl);
        float end = Time.realtimeSinceStartup + 60;
        while (SceneManager.GetActiveScene().buildIndex == 0 && Time.realtimeSinceStartup < end)
        {
            Engine.RunFor(0.05f);
        }
    }

    public static DefaultVersusModeScreen ShowVersusScreen()
    {
        GameObject screenObject = new GameObject("VersusModeScreen");
        screenObject.SetActive(false);
        Child(screenObject, "StartButton");
        DefaultVersusModeScreen screen = screenObject.AddComponent<DefaultVersusModeScreen>();
        screen.onLoadSound = Clip("onLoadSound");
        screen.music = Clip("music");
        screen.selectSound = Clip("selectSound");
        screen.cancelSound = Clip("cancelSound");
        screen.moveCursorSound = Clip("moveCursorSound");
        screen.stopPreviousSoundEffectsOnLoad = true;
        screenObject.SetActive(true);
        screen.OnShow();
        return screen;
    }

    /// <summary>
    /// The battle scene as the fight leaves it, then the after-battle screen shown over it. winner is the
    /// UFEBridgeScript.Category that the fight leaves: "me" when the player won.
    /// </summary>
    public static DefaultVersusModeAfterBattleScreen ShowAfterBattleScreen(GameMode mode, string winner, int level, int bar, float life)
    {
        UFE.gameMode = mode;
        GameObject header = new GameObject("Header");
        header.SetActive(false);
        header.tag = "Header";
        header.AddComponent<HeaderMenuListener>().coinsText = header.AddComponent<Text>();

        string player = GameConstants.getTempPlayerName();
        GameObject bridgeObject = new GameObject("UFEBridge");
        bridgeObject.SetActive(false);
        UFEBridgeScript bridge = bridgeObject.AddComponent<UFEBridgeScript>();
        bridge.HeaderMenu = header;
        bridge.Category = winner;
        bridge.winnerName = winner == "me" ? player : "Enemy";
        bridge.looserName = winner == "me" ? "Enemy" : player;
        bridge.enemyIndex = mode == GameMode.KnockoutMode ? level : 0;
        bridgeObject.SetActive(true);

        new GameObject("LevelsMenu").AddComponent<LevelsMenuListener>().CurrentbuttonClicked = level;
        if (mode == GameMode.RankMode)
        {
            GameConstants.RankMapLevelNo = level;
        }
        else
        {
            GameConstants.MapLevelNo = level;
        }
        DefaultBattleGUI gui = new GameObject("BattleGUI").AddComponent<DefaultBattleGUI>();
        gui.bar = bar;
        gui.player1GUI.lifeBar = Child(gui.gameObject, "Player1LifeBar").AddComponent<Image>();
        gui.player1GUI.lifeBar.fillAmount = life;
        GameObject music = new GameObject("BackgroundMusic");
        music.AddComponent<AudioSource>();
        music.AddComponent<BackgroundMusicController>();
        new GameObject("HUD").tag = "HUD";
        new GameObject("GameController").tag = "GameController";

        GameObject screenObject = new GameObject("VersusModeAfterBattleScreen");
        screenObject.SetActive(false);
        DefaultVersusModeAfterBattleScreen screen = screenObject.AddComponent<DefaultVersusModeAfterBattleScreen>();
        screen.onLoadSound = Clip("onLoadSound");
        screen.music = Clip("music");
        screen.selectSound = Clip("selectSound");
        screen.cancelSound = Clip("cancelSound");
        screen.moveCursorSound = Clip("moveCursorSound");
        screen.SliderBar = Child(screenObject, "SliderBar").AddComponent<Slider>();
        screen.instruction = Child(screenObject, "Instruction").AddComponent<Text>();
        screen.coinLabel = Child(screenObject, "CoinLabel").AddComponent<Text>();
        screen.Congrats = Child(screenObject, "Congrats").AddComponent<Text>();
        screen.replayButton = Child(screenObject, "ReplayButton");
        screen.MainButtons = Child(screenObject, "MainButtons");
        screen.nextBattleButton = Child(screenObject, "NextBattleButton");
        screen.repeatBattleButton = Child(screenObject, "RepeatBattleButton");
        screen.mainMenuButton = Child(screenObject, "MainMenuButton");
        screen.WatchWonDialogue = Child(screenObject, "WatchWonDialogue");
        screen.star1 = Child(screenObject, "Star1");
        screen.star2 = Child(screenObject, "Star2");
        screen.star3 = Child(screenObject, "Star3");
        screen.StarEffects = Child(screenObject, "StarEffects");
        screen.CollectButton = Child(screenObject, "CollectButton");
        screen.CoinsImage = new[] { Child(screenObject, "Coins50"), Child(screenObject, "Coins100"), Child(screenObject, "Coins150") };
        screenObject.SetActive(true);
        screen.OnShow();
        return screen;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
