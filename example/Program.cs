using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: runs the loader scene, then shows the versus-mode screen, or with MODE and WINNER the after-battle
/// screen, and presses its buttons from standard input. See README.md.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        List<string> arguments = args.ToList();
        string configUrl = null;
        int option = arguments.IndexOf("--config");
        if (option >= 0)
        {
            configUrl = arguments[option + 1];
            arguments.RemoveRange(option, 2);
        }

        Scenes.RegisterPrefabs();
        Scenes.Load(configUrl);
        Console.WriteLine("admobAppID: " + AdConstants.admobAppID);
        Console.WriteLine("admobBanner: " + AdConstants.admobBanner);
        Console.WriteLine("unityAppID: " + AdConstants.unityAppID);
        Console.WriteLine("packageName: " + AdConstants.packageName);
        Console.WriteLine("gameovercount: " + AdConstants.gameovercount + ", onGameover: " + AdConstants.onGameoverValues);
        Console.WriteLine("onRewarded: " + AdConstants.onRewardedValues + ", moreGames: " + AdConstants.moreGamesPreferenceItem);
        GameObject controller = GameObject.FindGameObjectWithTag("UI");
        Console.WriteLine(controller ? "AdController: made, tagged UI" : "AdController: missing");

        UFEScreen screen;
        if (arguments.Count == 0)
        {
            screen = Scenes.ShowVersusScreen();
        }
        else
        {
            GameMode mode = (GameMode)Enum.Parse(typeof(GameMode), arguments[0]);
            int level = arguments.Count > 2 ? int.Parse(arguments[2]) : 1;
            int bar = arguments.Count > 3 ? int.Parse(arguments[3]) : 2;
            float life = arguments.Count > 4 ? float.Parse(arguments[4], CultureInfo.InvariantCulture) : 1;
            screen = Scenes.ShowAfterBattleScreen(mode, arguments[1], level, bar, life);
        }
        Engine.RunFor(6);
        Print(screen);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "Cancel")
            {
                UFE.PressCancel();
            }
            else if (line.Length > 0)
            {
                Press(screen, line);
            }
            Engine.RunFor(4);
            Print(screen);
        }
    }

    /// <summary>
    /// Calls the screen's public method as its button would: a sound parameter gets a placeholder clip, and a
    /// coroutine is started.
    /// </summary>
    static void Press(UFEScreen screen, string name)
    {
        MethodInfo method = screen.GetType().GetMethod(name);
        if (method == null)
        {
            Console.WriteLine("no such button: " + name);
            return;
        }
        object[] parameters = method.GetParameters().Select(p => (object)new AudioClip { name = "buttonSound" }).ToArray();
        if (method.Invoke(screen, parameters) is IEnumerator routine)
        {
            screen.StartCoroutine(routine);
        }
    }

    static void Print(UFEScreen screen)
    {
        Console.WriteLine("--");
        if (screen is DefaultVersusModeAfterBattleScreen after)
        {
            Console.WriteLine("instruction: " + after.instruction.text);
            Console.WriteLine("coin label: " + after.coinLabel.text);
            Console.WriteLine("congrats: " + after.Congrats.text);
            Console.WriteLine("stars: " + new[] { after.star1, after.star2, after.star3 }.Count(s => s.activeSelf));
            GameObject[] shown = { after.nextBattleButton, after.repeatBattleButton, after.mainMenuButton, after.replayButton, after.CollectButton, after.WatchWonDialogue, after.MainButtons, after.SliderBar.gameObject };
            Console.WriteLine("shown: " + string.Join(", ", shown.Where(o => o.activeSelf).Select(o => o.name)));
            if (UFE.gameMode == GameMode.KnockoutMode)
            {
                KnockoutSummaryManager summary = UnityEngine.Object.FindObjectOfType<KnockoutSummaryManager>();
                Console.WriteLine("knockout match: " + UFEGameConstants.getKnockoutMatchNumber() + ", summary: " + (summary ? summary.description.text : "none"));
            }
        }
        Console.WriteLine("coins: " + GameConstants.getCoins());
        Console.WriteLine("main menu: " + (UFE.mainMenuShown ? "shown" : "not shown") + ", rating dialog: " + (GameObject.FindGameObjectWithTag("RatingDialog") ? "shown" : "not shown"));
        Console.WriteLine("--");
    }
}
