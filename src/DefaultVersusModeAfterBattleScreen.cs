/*
 * After a battle ends, this screen picks a result by game mode and by whether
 * UFEBridgeScript.instance.Category equals "me". It then writes the instruction and coin texts,
 * saves progress through GameConstants and UFEGameConstants, toggles buttons and drives the ad
 * controller on the "UI"-tagged object. Awake hides the stars, coin images and collect button.
 * Start does the mode branching and starts Show5starMenu, and it starts StarShow only on a cleared
 * map or rank level. StarShow waits three seconds, awards stars and coins, then reveals the
 * collect button. OnCollectButtonClicked refreshes the header, and three seconds later it returns
 * the ads to the game-over state and closes the won dialogue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

/// <summary>
/// Scene references are assigned in the inspector, and Awake and Start dereference most of them
/// without null checks, so a missing reference throws when the screen loads.
/// </summary>
public class DefaultVersusModeAfterBattleScreen : VersusModeAfterBattleScreen {
	
	public AudioClip onLoadSound;
	public AudioClip music;
	public AudioClip selectSound;
	public AudioClip cancelSound;
	public AudioClip moveCursorSound;
	public float delayBeforePlayingMusic = 0.1f;
	public Slider SliderBar;
	int stars;
    public Text instruction;
    public Text coinLabel;
    public Text Congrats;
    public GameObject replayButton;
    public GameObject MainButtons;
    public bool stopPreviousSoundEffectsOnLoad = false;
    public GameObject nextBattleButton;
    public GameObject repeatBattleButton;
    public GameObject mainMenuButton;
    public GameObject WatchWonDialogue;
    public GameObject star1,star2,star3;
    public GameObject StarEffects;
    public GameObject CollectButton;
    /// <summary>
    /// Set by StarShow to 50, 100 or 150 from the star tier. If no tier matches, it keeps its
    /// earlier or inspector value, and that value is still added to the saved coins.
    /// </summary>
    public int randomCoins;
    /// <summary>
    /// Indices 0, 1 and 2 are the coin images for one, two and three stars. Awake and StarShow need
    /// at least three entries.
    /// </summary>
    public GameObject [] CoinsImage;

    /// <summary>
    /// Runs the base fixed update first, then the shared menu navigation, where cancel leads to
    /// GoToMainMenu.
    /// </summary>
    public override void DoFixedUpdate () {
		base.DoFixedUpdate ();
		
		DefaultNavigationSystem (moveCursorSound, selectSound, cancelSound, GoToMainMenu);
	}
    void Awake()
    {

      // The replay button is only available when GameConstants reports video recording support.
      if (GameConstants.isEveryPlayVideoSupported)
       {
        replayButton.SetActive(true);
        }  else
        {
            replayButton.SetActive(false);

        }

        MainButtons.SetActive(true);
        WatchWonDialogue.SetActive(false);
        star1.SetActive(false);
        star2.SetActive(false);
        star3.SetActive(false);
        CollectButton.SetActive(false);
        // Hides the three tier coin images so that StarShow can later show just the one earned.
        for(int i=0;i<3;i++)
        {
            CoinsImage[i].SetActive(false);
        }
        
    }

    /// <summary>
    /// Steps the slider from 0 by 0.01 and waits 0.005 s per step. A wait that short still resumes
    /// no earlier than the next frame, so the fill takes about 100 frames. The bound of 1.01
    /// absorbs float drift from adding 0.01 repeatedly. With a maximum of 1 the slider clamps the
    /// last values to 1.
    /// </summary>
    public IEnumerator INITSliders()
    {
        yield return new WaitForSeconds(0.00f);
        for (float i = 0; i <= 1.01f; i+=0.01f)
        {
            SliderBar.value = i;
            yield return new WaitForSeconds(0.005f);
            // Checked after each wait. Once the value reaches 1, the main buttons appear and the
            // slider hides itself, possibly on more than one iteration.
            if (SliderBar.value >= 1)
            {
                MainButtons.SetActive(true);

                SliderBar.gameObject.SetActive(false);
            }
            
        }
       
    }

    void Start () {

        // The banner is only shown when ads are enabled, the in-match banner flag is 1 and a
        // "UI"-tagged object exists.
        if (AdConstants.shouldDisplayAds() && AdConstants.shouldBannerShowInMatch==1 && GameObject.FindGameObjectWithTag("UI"))
        {
            GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>().ShowBannerAd();
        }


        UFE.DisableCanvasScaler();
        UFEBridgeScript.instance.HeaderMenu.SetActive(true);
        // FindGameObjectWithTag only returns active objects, so each check finds nothing once the
        // object has been hidden.
        if (GameObject.FindGameObjectWithTag("HUD")!=null)
        {
            GameObject.FindGameObjectWithTag("HUD").SetActive(false);
        }
        if(GameObject.FindGameObjectWithTag("GameController")!=null)
        {
            GameObject.FindGameObjectWithTag("GameController").SetActive(false);
        }
       
        // Knockout mode has three outcomes: a loss, a win against an opponent whose enemyIndex is
        // not 8, and a win against enemyIndex 8, which ends the run.
        if  (UFE.gameMode == GameMode.KnockoutMode) {
            // Loss: the ad controller goes to game over, no coins are shown, the end summary
            // prefab is loaded from Resources with a "KNOCKED OUT" description, and the saved
            // match number resets to 0.
            if (UFEBridgeScript.instance.Category != "me")
            {
                GameObject UI = GameObject.FindGameObjectWithTag("UI");
                if (UI != null)
                {
                    AdConstants.currentState = AdConstants.States.OnGameOver;
                    GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>().ChangeState();
                }
                instruction.text = "you are knocked out !!! better luck next time";
                KnockoutSummaryManager.descriptionText = "KNOCKED OUT !!!";
                coinLabel.text = "0";
                Instantiate(Resources.Load("SubMenus/KnockoutEndSummary"));
                nextBattleButton.SetActive(false);
                repeatBattleButton.SetActive(false);
                mainMenuButton.SetActive(true);
                // Adds 270 to the button's current x each time this branch runs, after the next
                // and repeat buttons are hidden.
                mainMenuButton.transform.position =  new Vector2(mainMenuButton.transform.position.x +270, mainMenuButton.transform.position.y);
                UFEGameConstants.setKnockoutMatchNumber(0);

            } else
            {

                if (UFEBridgeScript.instance.enemyIndex != 8) {
                    GameObject UI = GameObject.FindGameObjectWithTag("UI");
                    if (UI != null)
                    {
                        AdConstants.currentState = AdConstants.States.OnGameOver;
                        GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>().ChangeState();
                    }
                    instruction.text = "Great !!! you kick out " + UFEBridgeScript.instance.looserName;
                    // Credits 20 coins to the saved total, for example 100 becomes 120. The match
                    // number then advances so the next battle continues the run.
                    GameConstants.updateCoins(GameConstants.getCoins() + 20);
                    coinLabel.text = "" + 20;
                    UFEGameConstants.setKnockoutMatchNumber(UFEGameConstants.getKnockoutMatchNumber() + 1);
                    nextBattleButton.SetActive(true);
                    mainMenuButton.SetActive(false);
                } else
                {
                    GameObject UI = GameObject.FindGameObjectWithTag("UI");
                    if (UI != null)
                    {
                        AdConstants.currentState = AdConstants.States.OnGameOver;
                        GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>().ChangeState();
                    }
                    instruction.text = "Congratulations, you knocked out all your enemies !!!";
                    KnockoutSummaryManager.descriptionText = "WINNER !!!";
                    // The final win shows the summary with a "WINNER" description and still
                    // advances the match number. No coins are credited in this branch.
                    Instantiate(Resources.Load("SubMenus/KnockoutEndSummary"));
                    UFEGameConstants.setKnockoutMatchNumber(UFEGameConstants.getKnockoutMatchNumber() + 1);
                    nextBattleButton.SetActive(false);


                }
            }
		} else if (UFE.gameMode == GameMode.MapMode){
            nextBattleButton.SetActive(true);
            // Levels above 20 are reported as high-level ends, all others as normal level ends.
            if(LevelsMenuListener.Share.CurrentbuttonClicked>20)
            {
                AnalyticsManager.Instance.LevelStatus(AnalyticsManager.levelState.HIGH_LEVEL_ENDED, LevelsMenuListener.Share.CurrentbuttonClicked);
            } else
            {
                AnalyticsManager.Instance.LevelStatus(AnalyticsManager.levelState.LEVEL_ENDED, LevelsMenuListener.Share.CurrentbuttonClicked);
            }

            if (UFEBridgeScript.instance.Category == "me")
            {
                // Unlocks the next level only when the level just played is the highest unlocked
                // one. With 5 unlocked, clearing 5 gives 6, while clearing 3 leaves 5.
                if (LevelsMenuListener.Share.CurrentbuttonClicked == GameConstants.getUnlockedItems())
                {
                   
                    GameConstants.setUnlockedItems(GameConstants.getUnlockedItems()+1);
                }
                if (UFE.config.currentRound == 3)
                {
                    // With integer arguments Random.Range excludes the maximum, so this yields 1
                    // or 2.
                    stars = Random.Range(1, 3);
                }else
                {
                    stars = 3;
                }


                instruction.text = "Level - " + GameConstants.MapLevelNo + " cleared";
                mainMenuButton.SetActive(false);
                WatchWonDialogue.SetActive(true);
                // Starts StarShow by name. The reward appears after its three-second delay, while
                // the won dialogue is already visible.
                StartCoroutine("StarShow",0);
            }else
            {
                GameObject UI = GameObject.FindGameObjectWithTag("UI");
                if (UI != null)
                {
                    AdConstants.currentState = AdConstants.States.OnGameOver;
                    GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>().ChangeState();
                }
                instruction.text = "Level-"+GameConstants.MapLevelNo+" failed";
                Debug.Log("level is failedddddddddddddd.....");
                // Counts map losses in the shared LostMatchTutorial field.
                GameConstants.LostMatchTutorial++;
                mainMenuButton.SetActive(true);
                AnalyticsManager.Instance.characterDeath(GameConstants.MapLevelNo, GameConstants.getCurrentPlayer()-26);

                coinLabel.text = "0";
            }

        }else if (UFE.gameMode == GameMode.RankMode)
        {
            Debug.Log(GameConstants.RankMapLevelNo+"....Rank Mode............... "+GameConstants.getUnlockedRankLevel());
            if (UFEBridgeScript.instance.Category == "me")
            {
                // Same rule as map mode: the saved rank unlock only advances when the cleared rank
                // level is the highest unlocked one.
                if (GameConstants.RankMapLevelNo == GameConstants.getUnlockedRankLevel())
                {
                    GameConstants.setUnlockedRankLevel(GameConstants.getUnlockedRankLevel() + 1);
                }
               
                instruction.text = "Level - " + GameConstants.RankMapLevelNo + " cleared";
                mainMenuButton.SetActive(false);
                WatchWonDialogue.SetActive(true);
                StartCoroutine("StarShow", 0);
            }
            else
            {
                GameObject UI = GameObject.FindGameObjectWithTag("UI");
                if (UI != null)
                {
                    AdConstants.currentState = AdConstants.States.OnGameOver;
                    GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>().ChangeState();
                }
                instruction.text = "Level-" + GameConstants.RankMapLevelNo + " failed";
                Debug.Log("level is failedddddddddddddd.....");
                mainMenuButton.SetActive(true);
                AnalyticsManager.Instance.characterDeath(GameConstants.RankMapLevelNo, GameConstants.getCurrentPlayer() - 26);

                coinLabel.text = "0";
            }

        }
        else {
            // Every other mode always puts the ads in the game-over state, offers repeat instead
            // of a next battle, and chooses the message by comparing winnerName with the temporary
            // player name.
            GameObject UI = GameObject.FindGameObjectWithTag("UI");
            if (UI != null)
            {
                AdConstants.currentState = AdConstants.States.OnGameOver;
                GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>().ChangeState();
            }
            nextBattleButton.SetActive(false);
            repeatBattleButton.SetActive(true);
            Debug.Log("button is falseeeeeeee.....");
            if (UFEBridgeScript.instance.winnerName == GameConstants.getTempPlayerName())
            {
                instruction.text = "Weldone" + UFEBridgeScript.instance.looserName;
            } else
            {
                instruction.text = "Better luck next time";
            }
           

        }

        // The rating prompt check runs in every mode and fires five seconds after the screen
        // starts.
        StartCoroutine("Show5starMenu",0);


	}

    /// <summary>
    /// After five seconds, if the user has not rated the app and Category is "me", this shows the
    /// rating dialog. When getCurrentPlayer() minus 26 equals 1, it waits until MapLevelNo or
    /// RankMapLevelNo is above 2. The else-if test is the exact opposite of the first, so one
    /// branch always runs.
    /// </summary>
    public IEnumerator Show5starMenu()
    {
        Debug.Log("GameConstants.RankMapLevelNo   "+ GameConstants.RankMapLevelNo);
        yield return new WaitForSeconds(5);
       
            if (!ControllerScript.hasUserRatedApp())
            {
            if (UFEBridgeScript.instance.Category == "me")
            {
                if (GameConstants.getCurrentPlayer() - 26 != 1)
                {
                    Instantiate(Resources.Load("SubMenus/5StarRatingDialog"));
                }
                else if (GameConstants.getCurrentPlayer() - 26 == 1)
                {
                    if (GameConstants.MapLevelNo > 2 || GameConstants.RankMapLevelNo > 2)
                    {
                        Instantiate(Resources.Load("SubMenus/5StarRatingDialog"));
                    }
                }
            }
            }
        
    }

    /// <summary>
    /// After three seconds, this awards the result. Map levels 1 and 2 always give three stars and
    /// 150 coins. Otherwise the tier comes from DefaultBattleGUI.Share.bar and player 1's life bar
    /// fill: bar 1 gives one star and 50 coins, bar 2 with fill below 0.5 gives two stars and 100,
    /// and bar 2 with fill of 0.5 or more gives three stars and 150. Map stars are saved under
    /// "Stars" keyed by the clicked level button, rank stars under "RankStars" keyed by
    /// RankMapLevelNo.
    /// </summary>
    public IEnumerator StarShow()
    {
        yield return new WaitForSeconds(3f);

        if (UFE.gameMode == GameMode.MapMode) {
            if (GameConstants.MapLevelNo == 1)
            {
                star1.SetActive(true);
                star2.SetActive(true);
                star3.SetActive(true);
                CoinsImage[2].SetActive(true);
                randomCoins = 150;
                GameConstants.SetStarsCount("Stars", LevelsMenuListener.Share.CurrentbuttonClicked, 3);
            }
            else if (GameConstants.MapLevelNo == 2)
            {
                star1.SetActive(true);
                star2.SetActive(true);
                star3.SetActive(true);

                CoinsImage[2].SetActive(true);
                randomCoins = 150;
                GameConstants.SetStarsCount("Stars", LevelsMenuListener.Share.CurrentbuttonClicked, 3);
            }
            else {
                if (DefaultBattleGUI.Share.bar == 1) {
                     star1.SetActive(true);
                    CoinsImage[0].SetActive(true);
                    randomCoins = 50;
                    GameConstants.SetStarsCount("Stars",LevelsMenuListener.Share.CurrentbuttonClicked, 1);
                }
                if (DefaultBattleGUI.Share.bar == 2 && DefaultBattleGUI.Share.player1GUI.lifeBar.fillAmount < 0.5f) {

                    star1.SetActive(true);
                    star2.SetActive(true);
                    CoinsImage[1].SetActive(true);
                    randomCoins = 100;
                    GameConstants.SetStarsCount("Stars", LevelsMenuListener.Share.CurrentbuttonClicked, 2);
                }
                if (DefaultBattleGUI.Share.bar == 2 && DefaultBattleGUI.Share.player1GUI.lifeBar.fillAmount >= 0.5f) {

                    star1.SetActive(true);
                    star2.SetActive(true);
                    star3.SetActive(true);

                    CoinsImage[2].SetActive(true);
                    randomCoins = 150;
                    GameConstants.SetStarsCount("Stars", LevelsMenuListener.Share.CurrentbuttonClicked, 3);
                }
            }
            Debug.Log("level unlocked is " + GameConstants.getUnlockedItems());

            // Reads the unlock count after Start has already advanced it. The counts 8, 15, 22, 29
            // and 31 get the completion messages, and any other count shows "Cash earned".
            if (GameConstants.getUnlockedItems() == 8)
            {
                Debug.Log("level unlocked is " + GameConstants.getUnlockedItems());
                Congrats.text = "Congratulations! You have completed the North America.";
                
               
            }
            else if (GameConstants.getUnlockedItems() == 15)
            {
                Debug.Log("level unlocked is " + GameConstants.getUnlockedItems());
                Congrats.text = "Congratulations! You have completed the Europe.";
                
            }
            else if (GameConstants.getUnlockedItems() == 22)
            {
                Debug.Log("level unlocked is " + GameConstants.getUnlockedItems());
                Congrats.text = "Congratulations! You have completed the Asia.";
                
               
            }
            else if (GameConstants.getUnlockedItems() == 29)
            {
                Debug.Log("level unlocked is " + GameConstants.getUnlockedItems());
                Congrats.text = "Congratulations! You have completed the Australia.";
                
            }
            else if (GameConstants.getUnlockedItems() == 31)
            {
                Debug.Log("level unlocked is " + GameConstants.getUnlockedItems());
                Congrats.text = "Congratulations! You have completed the All Continents.";
                

            }
            else
            {
                Congrats.text = "Cash earned";
             
            }
            // Adds the tier reward to the saved coins, for example 200 plus 150 gives 350, while
            // the label shows just the 150 earned.
            GameConstants.updateCoins(GameConstants.getCoins() + randomCoins);
            coinLabel.text = "" + randomCoins;

        }

        // Rank mode uses the same tiers without the level 1 and 2 shortcut. It credits the coins
        // but leaves coinLabel unchanged.
        if (UFE.gameMode == GameMode.RankMode)
        {

            if (DefaultBattleGUI.Share.bar == 1)
            {
                star1.SetActive(true);
                CoinsImage[0].SetActive(true);
                randomCoins = 50;
                GameConstants.SetStarsCount("RankStars", GameConstants.RankMapLevelNo, 1);
            }
            if (DefaultBattleGUI.Share.bar == 2 && DefaultBattleGUI.Share.player1GUI.lifeBar.fillAmount < 0.5f)
            {

                star1.SetActive(true);
                star2.SetActive(true);
                CoinsImage[1].SetActive(true);
                randomCoins = 100;
                GameConstants.SetStarsCount("RankStars", GameConstants.RankMapLevelNo, 2);
            }
            if (DefaultBattleGUI.Share.bar == 2 && DefaultBattleGUI.Share.player1GUI.lifeBar.fillAmount >= 0.5f)
            {

                star1.SetActive(true);
                star2.SetActive(true);
                star3.SetActive(true);

                CoinsImage[2].SetActive(true);
                randomCoins = 150;
                GameConstants.SetStarsCount("RankStars", GameConstants.RankMapLevelNo, 3);
            }
            GameConstants.updateCoins(GameConstants.getCoins() + randomCoins);


        }
        // Shown only after the stars and coins have been applied, so collecting cannot come before
        // the reward is saved.
        CollectButton.SetActive(true);
    }


    /// <summary>
    /// Music and the load sound are both scheduled after delayBeforePlayingMusic. StopSounds runs
    /// immediately, so it only silences effects from before this screen and not the delayed ones.
    /// </summary>
    public override void OnShow () {
		base.OnShow ();
		
		// Plays the music if it is set.
		if (music != null) {
			UFE.DelayLocalAction(delegate() {
				UFE.PlayMusic(music);
			}, delayBeforePlayingMusic);
		}

		// Stops all previous sound effects if it is set to do so.
		if (stopPreviousSoundEffectsOnLoad) {
			UFE.StopSounds();
		}
		
		// Plays a sound effect when this screen loads.
		if (onLoadSound != null) {
			UFE.DelayLocalAction(delegate() {
				UFE.PlaySound(onLoadSound);
			}, delayBeforePlayingMusic);
		}
	}

    /// <summary>
    /// Logs a free-coins rewarded view, then sets AdConstants.currentState to OnRewarded before
    /// calling ChangeState, the same order used for every ad change in this class.
    /// </summary>
    public void WatchVideoAdsClicked()
    {
        AnalyticsManager.Instance.rewarded_watch(AnalyticsManager.rewardedstate.FREE_COINS);
        Debug.Log("Watch Video Ad");

       
        GameObject UI = GameObject.FindGameObjectWithTag("UI");
        if (UI != null)
        {
            AdConstants.currentState = AdConstants.States.OnRewarded;
            GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>().ChangeState();
        }
    }
    public void viewLastRecording()
    {
    }
    /// <summary>
    /// The header refresh runs at once. The coins were already saved in StarShow, so this only
    /// updates their display, while the ad change and dialogue close follow three seconds later.
    /// </summary>
    public void OnCollectButtonClicked()
    {
        StartCoroutine("waitForSometime");
        if(GameObject.FindGameObjectWithTag("Header")!=null)
        {
            GameObject.FindGameObjectWithTag("Header").GetComponent<HeaderMenuListener>().updateCoins();
        }

    }

    /// <summary>
    /// Returns the ad controller to the game-over state, if the "UI" object exists, before hiding
    /// the won dialogue.
    /// </summary>
    IEnumerator waitForSometime()
    {
        yield return new WaitForSeconds(3f);
        GameObject UI = GameObject.FindGameObjectWithTag("UI");
        if (UI != null)
        {
            AdConstants.currentState = AdConstants.States.OnGameOver;
            GameObject.FindGameObjectWithTag("UI").GetComponent<AdController>().ChangeState();
        }
        WatchWonDialogue.SetActive(false);
    }

    /// <summary>
    /// Lets inspector button events play a clip through the BackgroundMusicController singleton.
    /// </summary>
    public void ButtonSound(AudioClip ButtonSound)
    {
        BackgroundMusicController.instance.playButtonSound(ButtonSound);
    }

    /// <summary>
    /// Logs the rate-us event and opens the Play Store listing built from AdConstants.packageName.
    /// </summary>
    public void RateUsButtonClicked()
    {
        AnalyticsManager.Instance.rateus();
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + AdConstants.packageName);
    }
}
