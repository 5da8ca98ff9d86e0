/*
 * Central menu and input controller of the game, reached through the lazily found singleton
 * Instance and built on Logic's game-state calls. Each frame Update reads taps and Escape, finds
 * the tapped 2D collider and passes it through two coroutines. The press handler filters the tap
 * against modal panels and the active tutorial, records it in lastClicked, and handles in-round
 * buttons or hands the tap to the current page; the release handler acts only when the release
 * lands on that same object. Update also refills runes and energy from saved timestamps, fades
 * tutorial overlays and starts the next tutorial step. Restart, next-level and exit sequences
 * share the "Restarting" lock, which also blocks input, and progress is saved as one '#'-separated
 * encrypted string every five seconds once LoadSettings has run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Analytics;
using admob;
using VoxelBusters.NativePlugins;

using TapjoyUnity;

public class mGUI : Logic {
	/// <summary>
	/// Cached singleton; OnLevelWasLoaded clears it so the next Instance read finds the mGUI of the
	/// newly loaded scene.
	/// </summary>
	private static mGUI instance;

	private int souls;
	private int gems;
	public Blinker TapToContinue;

	/// <summary>
	/// Rune count below which a tap on a rune button in the menu opens the shop instead of doing
	/// nothing.
	/// </summary>
	public int MaxItems = 6;
	public string bindedAcc;

	public GameObject ConsumableSmoke;	
	public GameObject PlayHardObject;

    public ParticleBurst particlesOnBuy;
    public Font font;
    private GUIStyle menuStyle = new GUIStyle();
    public Color textColor;
    private GUIStyle optionsStyle = new GUIStyle();
	public Fade BossFade;
    public Page[] Pages;
	
	public GameObject TutorialScreen;

	public bool GameEnded = false;
	public TextMesh Play;
	public GameObject difficultyInfo;
	public TextMesh Upgrades;
	public string SpecialTutorial = "";
    public string TutorialButton = "";
	/// <summary>
	/// Index into Pages of the menu page on screen; -1 means no page, which is the state during a
	/// round after PlayGame.
	/// </summary>
	private int page = -1;
	/// <summary>
	/// True while a menu page is in front of the game; it blocks rune use and fades the level
	/// tutorial overlay out.
	/// </summary>
	private bool background = false;
	public bool rated = false;

    [NonSerialized]
    public AnimationCurve[] CurveTemplatesHigh;
    [NonSerialized]
    public AnimationCurve[] CurveTemplatesLow;
    
    /// <summary>
    /// Page to return to after the shop; ShowShop stores it only when leaving a non-shop page, so
    /// reopening the shop from inside the shop keeps the original return page.
    /// </summary>
    public int pageToBack = -1;
	public int subpageToBack = -1;
	/// <summary>
	/// Plays left; each non-first-level start costs one, refill adds one per energyRegenTime
	/// minutes and CheckRefill clamps it to 6.
	/// </summary>
	public int Energy = 4;
	public bool showTutorial;
	public bool showFinger;
	
	private bool cutscene;

    /// <summary>
    /// Rune stocks; the shared regeneration cap comes from upgrade [4, 0], but shop purchases can
    /// push a count above it and refills never lower it.
    /// </summary>
    public int ManaPotionsCount = 2;
    public int LifePotionsCount = 2;
    public int TimeStopCount = 2;

	/// <summary>
	/// Best result per challenge index 0 to 4, written by ProcessChallengeTimes and saved as a
	/// '*'-joined list.
	/// </summary>
	private float[] RecordSurvivalTimes = new float[5];
    public bool gamePaused = false;
	public int Score; 					//score of currect session
	public bool challengesShown = false;	
	public int LevelTries = 0;

	/// <summary>
	/// Next hard level to play; while it is still 10 and Level is above 11, Update shows
	/// PlayHardObject.
	/// </summary>
	private int hardcoreLevel = 10;
	private int level;
	public int CurrentLevel = 1;
	public List<string> TutorialUnits = new List<string>();
	/// <summary>
	/// Timestamps of the last regeneration tick for each rune and for energy; CheckRefill advances
	/// them one period at a time and a use restarts them only when it drops the stock below its
	/// cap.
	/// </summary>
	private DateTime lifePotionUsed = DateTime.Now;
	private DateTime manaPotionUsed = DateTime.Now;
	private DateTime timeStopUsed = DateTime.Now;
	private DateTime energyUsed = DateTime.Now;
	/// <summary>
	/// Base souls for clearing each level, indexed by level index 0 to 49; GetLevelReward scales an
	/// entry by the soul multiplier upgrade.
	/// </summary>
	private int[] levelReward = new int[] {25, 50, 75, 100, 125, 150, 175, 200, 225, 250, 300, 350, 400, 450, 500, 550, 600, 650, 700, 800, 900, 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1900, 2100, 2300, 2500, 2700, 2900, 3100, 3300, 3500, 3700, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500, 8000, 8500, 10000};
	public Color Gold;
    private bool bannerLoaded = false;
    /// <summary>
    /// Static so the offer wall placement and its event handlers exist once across scene reloads;
    /// OnDestroy clears it.
    /// </summary>
    private static TJPlacement offerWall;
    /// <summary>
    /// File-time stamp of this session's start, saved in the time field; the next load compares its
    /// date with today to award the Return achievement.
    /// </summary>
    private string GameStartedTime;
    /// <summary>
    /// Static so AdMob is initialised once per process even though a new mGUI is created with each
    /// scene.
    /// </summary>
    public static bool inited;
    /// <summary>
    /// Tapjoy points currently being converted to gems; nonzero means a spend request is in flight
    /// and blocks a second one.
    /// </summary>
    public int tapPointsToSpend;
    public mGUI()
    {
    }
    /// <summary>
    /// Round queued by a restart for the next Update: -1 none, 0 normal level, 100 hard level, any
    /// other value is the challenge index plus one.
    /// </summary>
    private static int refreshGame = -1;
	/// <summary>
	/// Finds the scene's mGUI on first use after a reset and reuses it until the next level load.
	/// </summary>
	public static mGUI Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(mGUI)) as mGUI;
			}
			return instance;
		}
	}
    /// <summary>
    /// Raising souls credits the difference to the GatherSouls achievement, e.g. 100 set to 150
    /// adds 50; lowering only updates the value. Every change also pushes the new total to currency
    /// display 0.
    /// </summary>
    public int Souls
    {
        get
        {
            return souls;
        }
        set
        {
            if (souls < value)
            {
                AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.GatherSouls, value - souls);
            }
            souls = value;
            MainPanel.Instance.currencies[0].finalValue = souls;
        }
    }
    /// <summary>
    /// Every change pushes to currency display 1 and saves at once; that save returns immediately
    /// until LoadSettings has marked the data loaded.
    /// </summary>
    public int Gems
    {
        get
        {
            return gems;
        }
        set
        {
            gems = value;
            MainPanel.Instance.currencies[1].finalValue = gems;
            SaveSettings();
        }
    }
    public void CheatsAddGems(int gems)
    {
        Gems += gems;
    }

    public void CheatsAddSouls(int souls, bool save = true)
    {
        Souls += souls;
    }
    // Use this for initialization
    public void Awake()
    {
        // The static flag keeps the banner and interstitial ids from being registered again when a
        // later scene creates another mGUI.
        if (!inited)
        {
            admob.Admob.Instance().initAdmob(AdvertismentPanel.GetBannerAdId(), AdvertismentPanel.GetInterstitialAdId());
            bannerLoaded = true;
            inited = true;
        }
    }
	
	public int HardcoreLevel
	{
		get
		{
			return hardcoreLevel;
		}
		set
		{
			hardcoreLevel = value;
		}
	}
	
	/// <summary>
	/// Setting the unlocked level also moves CurrentLevel, the level about to be played, and
	/// refreshes the progress bar when MainPanel exists.
	/// </summary>
	public int Level
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
			CurrentLevel = value;
            if (MainPanel.Instance)
            {
                MainPanel.Instance.SetGameProgess(level);
            }
        }
    }
    /// <summary>
    /// Target of the InvokeRepeating call in Start, so progress is written every five seconds.
    /// </summary>
    void AutoSaveSettings()
    {
        SaveSettings();
    }

    // Use this for initialization
    void Start()
	{
        
        MainPanel.Instance.showButtons(true);



        // The Tapjoy events are static; OnDestroy removes these handlers so a destroyed mGUI is
        // not called back after a scene change.
        Tapjoy.OnEarnedCurrency += Tapjoy_OnEarnedCurrency;
        Tapjoy.OnGetCurrencyBalanceResponse += Tapjoy_OnGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += Tapjoy_OnGetCurrencyBalanceResponseFailure;

        Tapjoy.OnSpendCurrencyResponse += Tapjoy_OnSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += Tapjoy_OnSpendCurrencyResponseFailure;

        // When Tapjoy is not ready yet, TapjoyLoaded performs the same two steps once it is.
        if (GamePreloader.TapjoyLoaded)
        {
            InitOfferWall();
		    Tapjoy.GetCurrencyBalance();
        }
        // First autosave five seconds in; saves before LoadSettings has run are dropped by
        // SaveSettingsInternal.
        InvokeRepeating("AutoSaveSettings", 5.0f, 5.0f);
        GameStartedTime = DateTime.Now.ToFileTime().ToString();
        TutorialUnits = new List<string>();
		
		// Must precede the banner check and CheckRefill, which read the loaded Level and rune
		// timestamps.
		LoadSettings();

        if (Level > 3)
        {
            ShowBanner();
        }
		// Applies rune and energy regeneration for the time the game was closed before the menu
		// first shows.
		CheckRefill();
		ShowGui(false);

        mAudioManager.Instance.SetMusicType(mAudioManager.MusicType.menu);

        menuStyle.normal.textColor = textColor;
        menuStyle.font = font;
        menuStyle.fontSize = 64;
        menuStyle.alignment = TextAnchor.MiddleCenter;
        menuStyle.wordWrap = false;

        optionsStyle.normal.textColor = textColor;
        optionsStyle.font = font;
        optionsStyle.fontSize = 48;
        optionsStyle.alignment = TextAnchor.MiddleCenter;
        optionsStyle.wordWrap = false;

        // SetValue shows the loaded totals at once, while the property setters only set the
        // animated target value.
        MainPanel.Instance.currencies[0].SetValue(souls);
        MainPanel.Instance.currencies[1].SetValue(gems);
        ResendLocalNotifications();

        base.Start();
    }
    /// <summary>
    /// Same setup Start runs when Tapjoy was already loaded; InitOfferWall's null check stops a
    /// second placement if both run.
    /// </summary>
    public void TapjoyLoaded()
    {
        InitOfferWall();
        Tapjoy.GetCurrencyBalance();
    }
    /// <summary>
    /// Re-reads the Tapjoy balance whenever focus changes, so points earned in another app are
    /// converted on return.
    /// </summary>
    public void OnApplicationFocus(bool focusStatus) 
    {
        if (GamePreloader.TapjoyLoaded )
        {
            Tapjoy.GetCurrencyBalance();
        }
    }
    private void InitOfferWall()
    {
        // The null check keeps the static content handlers from being added twice (TapjoyLoaded
        // calls this again); OnDestroy clears it, so the next mGUI instance adds its own.
        if (offerWall == null)
        {
            
            offerWall = TJPlacement.CreatePlacement("Offerwall");
            TJPlacement.OnContentDismiss += TJPlacement_OnContentDismiss;
            TJPlacement.OnContentShow += TJPlacement_OnContentShow;
            offerWall.RequestContent();
        }
    }

    /// <summary>
    /// Music and sound fade out while offer wall content covers the game.
    /// </summary>
    void TJPlacement_OnContentShow(TJPlacement placement)
    {
        Debug.Log("TJPlacement_OnContentShow");
        mAudioManager.Instance.FadeOutMusic();
        mAudioManager.Instance.FadeOutSound();
    }

    /// <summary>
    /// Closing the offer wall re-reads the balance to pick up points earned there and fades audio
    /// back in.
    /// </summary>
    void TJPlacement_OnContentDismiss(TJPlacement placement)
    {
        Debug.Log("TJPlacement_OnContentDismiss");
        Tapjoy.GetCurrencyBalance();
        mAudioManager.Instance.FadeInMusic();
        mAudioManager.Instance.FadeInSound();
    }
    /// <summary>
    /// Returns false when no content has loaded yet, which makes the FreeGemsButton handler show
    /// OkPanel instead.
    /// </summary>
    private bool ShowOfferWall()
    {
        Debug.Log("ShowOfferWall");
        if (offerWall.IsContentReady())
        {
            offerWall.ShowContent();
            // Requests the next content right after showing, so a later tap finds it ready.
            offerWall.RequestContent();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears the pending amount so the next balance response may start a new spend.
    /// </summary>
    void Tapjoy_OnSpendCurrencyResponseFailure(string errorMessage)
    {
        tapPointsToSpend = 0;
        // Currency spend request failed
    }

    /// <summary>
    /// Credits the points that were spent as gems one for one, then re-reads the balance; a balance
    /// of 0 then starts nothing. Example: balance 30 → spend 30 → +30 gems → balance 0.
    /// </summary>
    void Tapjoy_OnSpendCurrencyResponse(string currencyName, int balance)
    {
        CheatsAddGems(tapPointsToSpend);
        tapPointsToSpend = 0;
        Tapjoy.GetCurrencyBalance();
    }

    void Tapjoy_OnGetCurrencyBalanceResponseFailure(string errorMessage)
    // Get currency request failed
    {
        tapPointsToSpend = 0;
    }

    /// <summary>
    /// Starts a spend only when none is pending, so repeated balance responses cannot spend the
    /// same points twice.
    /// </summary>
    void Tapjoy_OnGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        if (tapPointsToSpend == 0 && balance > 0)
        {
            tapPointsToSpend = balance;
            Tapjoy.SpendCurrency(tapPointsToSpend);
        }
    }

    /// <summary>
    /// Earned points are not added directly; the balance request triggers the spend-and-credit
    /// chain above.
    /// </summary>
    void Tapjoy_OnEarnedCurrency(string currencyName, int amount)
    {
        Tapjoy.GetCurrencyBalance();
    }

    /// <summary>
    /// Shows a banner only when PromotionPanel allows and the screen is at least 1000 pixels wide,
    /// using the larger IAB size from 720 pixels of height.
    /// </summary>
    private void ShowBanner()
    {
        if (PromotionPanel.Instance.ShowFirst() && Screen.width >= 1000)
        {
            admob.Admob.Instance().showBannerRelative(Screen.height >= 720 ? AdSize.IABBanner : AdSize.Banner, admob.AdPosition.BOTTOM_CENTER, 0, "defaultBanner");
            Debug.Log("Advertisment Shown");
        }
        else
        {
            Debug.Log("Advertisment Not Shown");
        }
    }
	
	/// <summary>
	/// True only for the current hard level, and only when it is below the unlocked normal level.
	/// </summary>
	public bool HardcoreAvailable(int level)
	{
		return level == hardcoreLevel  && level < instance.level;
	}
	
	/// <summary>
	/// Challenges 0 and 1 show survival time as mm:ss:hh, 2 and 3 show whole seconds, and any other
	/// challenge shows the reward counter.
	/// </summary>
	public string GetScoreString()
	{
		int chal = Spawner.Instance.currentChallenge;
		
		return chal == 0 || chal == 1 ? instance.GetFullTime(Spawner.Instance.survivalTime, false) :
               chal == 2 ? ((int)Spawner.Instance.survivalTime).ToString() :
               chal == 3 ? ((int)Spawner.Instance.survivalTime).ToString() :                
               Spawner.Instance.previousReward.ToString();
	}
	
	/// <summary>
	/// Formats a stored record the same way GetScoreString formats a live score; challenge 4
	/// records hold reward counts, printed as integers.
	/// </summary>
	public string GetRecordString(int chal)
	{
		return chal == 0 || chal == 1 ? instance.GetFullTime(RecordSurvivalTimes[chal], false) : ((int)RecordSurvivalTimes[chal]).ToString();
	}
	
	/// <summary>
	/// Clears the cached singleton and pooled objects that belonged to the old scene.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		instance = null;
        PoolManager.Instance.Clear();
    }

    /// <summary>
    /// Replaces every pending local notification with at most two: a next-day reminder while
    /// achievement part 10 is incomplete, and one for when runes and energy are all full again.
    /// </summary>
    public void ResendLocalNotifications()
    {
        int maxResupplies = (int)UpgradesPage.Instance.upgrades[4, 0].GetCurrentValue();
        NPBinding.NotificationService.CancelAllLocalNotification();
        // Fires at the start of tomorrow in local time.
        if (!AchievementsPage.Instance.IsPartCompleted(10))
        {
            DateTime dt = DateTime.Now.Date;
            dt = dt.AddDays(1);
            isSet = true;
            CrossPlatformNotification notif = new CrossPlatformNotification();
            notif.FireDate = dt;
            notif.AlertBody = "Achievement and 1,000 souls are waiting for you!";
            notif.AndroidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
            notif.AndroidProperties.ContentTitle = "Mad Dragon Defense";
            NPBinding.NotificationService.ScheduleLocalNotification(notif);
        }
        // Hours per rune refill shrink with upgrade [4, 0]'s level, e.g. level 2 gives 4 hours.
        float timeToRegen = 6 - UpgradesPage.Instance.upgrades[4, 0].CurrentLevel;
        float longesttime = 0;
        if (LifePotionsCount < maxResupplies  || ManaPotionsCount < maxResupplies || TimeStopCount < maxResupplies)
        {
            // Time until each stock is full is its stamp plus missing runes times the period.
            // Example: cap 3, one life rune, 5-hour period, stamp 2 hours old → 10 hours after the
            // stamp, 8 hours from now; the largest of the three wins.
            longesttime = Mathf.Max((float)(lifePotionUsed.AddHours((maxResupplies-LifePotionsCount)*timeToRegen)-DateTime.Now).TotalSeconds, (float)(manaPotionUsed.AddHours((maxResupplies - ManaPotionsCount) * timeToRegen) - DateTime.Now).TotalSeconds);
            longesttime = Mathf.Max(longesttime, (float)(timeStopUsed.AddHours((maxResupplies - TimeStopCount) * timeToRegen) - DateTime.Now).TotalSeconds);
        }
        if (Energy < 6)
        {
            // Energy counts 6 minus current points times energyRegenTime minutes from its stamp;
            // Energy 2 gives 24 minutes after energyUsed.
            longesttime = Mathf.Max(longesttime, (float)(energyUsed.AddMinutes((6 - Energy) * energyRegenTime) - DateTime.Now).TotalSeconds);
        }
        if (longesttime>0)
        {
            // Never earlier than one hour from now, even when the stocks fill sooner.
            DateTime dt = DateTime.Now.AddSeconds(System.Math.Max((int)longesttime,3600));

            CrossPlatformNotification notif = new CrossPlatformNotification();
            notif.FireDate = dt;
            notif.AlertBody = notifs[UnityEngine.Random.Range(0, notifs.Length)];
            notif.AndroidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
            notif.AndroidProperties.ContentTitle = "Mad Dragon Defense";
            NPBinding.NotificationService.ScheduleLocalNotification(notif);
        }
    }
    /// <summary>
    /// Bodies for the refill notification, one picked at random each time.
    /// </summary>
    private string[] notifs = new string[]{
        "You are in full power, crash'em now!",
        "Your energy and runes regenerated!",
        "Are you ready to fight? They are!"
    };
    private bool isSet=false;
    private Collider2D tappedCollider;
    private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
    }

	/// <summary>
	/// Per frame: banner visibility, input dispatch, refills, tutorial pausing, queued restarts,
	/// then the fades of both tutorial overlays.
	/// </summary>
	void Update()
	{
		// The hard-mode prompt shows only before any hard level is cleared (hardcoreLevel still
		// 10) and once Level passes 11.
		PlayHardObject.SetActive(level > 11 && hardcoreLevel == 10);
        // bannerShown starts true, so the first frame that hides the banner also calls
        // removeBanner.
        if (bannerLoaded)
        {
            if (PromotionPanel.Instance.ShowFirst() && !BlackBackground.Instance.Fade)
            {
                // The banner belongs on the menu or end screen from Level 4 on and never over the
                // shop.
                if ((instance.Shown || EndScreenPanel.Instance.Shown) && Instance.Level > 3 && !ShopPage.Instance.IsShown())
                {
                    if (!bannerShown)
                    {
                        ShowBanner();
                    }
                    bannerShown = true;
                }
                else
                {
                    if (bannerShown)
                    {
                        admob.Admob.Instance().removeBanner("defaultBanner");
                    }
                    bannerShown = false;
                }
            }
            else
            {
                if (bannerShown)
                {
                    admob.Admob.Instance().removeBanner("defaultBanner");
                }
                bannerShown = false;
            }
        }

        // Reset each frame; the press coroutine sets it again when a Clickable or Selectable is
        // tapped.
        clicked = false;

        // Input, refills and tutorials all wait while a restart, next-level or exit routine holds
        // the lock.
        if (CheckLock("Restarting"))
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.F2))
        {
            Application.CaptureScreenshot("Screenshot" + DateTime.Now.ToFileTime().ToString() + ".png");
        }

        // Any release ends a held Clickable, even one off every collider.
        if (Input.GetMouseButtonUp(0))
        {
            Clickable.holded = false;
        }
        
        // Escape is handled in place of taps that frame: it acts on the pause button, resumes from
        // the pause screen, goes back in the menu, or quits from the main page.
        if (Input.GetKeyDown(KeyCode.Escape))
		{
            if (gameStarted && PauseButtonPanel.Instance.IsShown())
            {
                ProcesmGUI(PauseButtonPanel.Instance.transform);
            }
            else if (gameStarted && !PauseButtonPanel.Instance.IsShown())
            {
                // While paused the pause screen is up, so Escape counts as a press on its continue
                // button.
                ProcesmGUI(PauseScreen.Instance.transform.FindChild("BigPanel/PauseButtonPlayNext"));
            }
            else if (!gameStarted && MainPanel.Instance.panels[0].IsShown() && SpecialTutorial == "" && !showTutorial && !Cutscenes.Instance.working && (Spawner.Instance.madBomber == null || !Spawner.Instance.madBomber.firstCrush))
            {
                // Back is a release-only action; setting lastClicked first lets the release
                // coroutine's match check pass without a press.
                lastClicked = "BackButton";
                ProcesmGUIUp(MainPanel.Instance.buttons[0].transform);
            }
            else if (!gameStarted && page == (int)PAGE.Main && !BlackBackground.Instance.Fade && !RateUsPanel.Instance.IsShowing() && !SocialRewardPanel.Instance.IsShowing())
            {
                // Exit fades and quits; it is only reached with no round running, on the main page
                // and with no modal panel.
                Exit();
            }
		}
        else
        {
            // Press and release each query the collider under the pointer in that frame; the
            // release handler acts only if it is the one pressed, so dragging off a button cancels
            // it.
            if (Input.GetMouseButtonDown(0))
            {
                tappedCollider = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                if (tappedCollider != null)
                {
                    ProcesmGUI(tappedCollider.transform);
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                tappedCollider = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                if (tappedCollider != null)
                {
                    ProcesmGUIUp(tappedCollider.transform);
                }
            }
        }
		
		// Runs every frame so the counts and countdowns shown by ItemsPanel and MainPanel stay
		// current.
		CheckRefill();
		
		// A special tutorial shown mid-round holds the game: names starting "Min", "Inf" or
		// "Missl" only slow it, others pause it, and upgrade tutorials do neither.
		if (!GameEnded && Logic.gameStarted && SpecialTutorial.Length > 0 && !gamePaused && showTutorial && SpecialTutorial.Substring(0,3) != "Upg")
		{
			if(SpecialTutorial.Substring(0,3) == "Min" || SpecialTutorial.Substring(0,3) == "Inf" || (SpecialTutorial.Length > 5 && SpecialTutorial.Substring(0,5) == "Missl"))
			{
				Logic.ForceSlowDown(true);
			}
			else
			{
				Logic.GamePause();
			}
		}
		// Consumes the round queued by RestartRoutine or FadeAndRestart after Logic.GameRestart
		// has reset the scene.
		if (refreshGame >= 0)
		{
			if (refreshGame == 100)
			{
                // A hard restart keeps hard mode only while energy remains; with none left
                // PlayGame takes the out-of-energy path as a normal level.
                if (instance.Energy > 0)
                {
                    instance.hardcore = true;
                }
                PlayGame(false);
				refreshGame = -1;
			}
			else
			{
				// Decodes the challenge, e.g. 3 replays challenge 2 as a challenge, while 0 sets
				// -1 and plays a normal level.
				Spawner.Instance.currentChallenge = refreshGame - 1;
				PlayGame(refreshGame >= 1);
				refreshGame = -1;
			}
		}
        else
        {
            // New tutorial steps are considered only on frames with no queued restart.
            CheckForAvailableTutorial();
        }

		

		
		// Overlay for the current level's tutorial, used when no special tutorial is running; it
		// fades at two units per second toward visible while showTutorial is set and no menu page
		// is in front.
		if (SpecialTutorial.Length == 0 && this.TutorialScreen.transform.FindChild("TutorialScreen" + Level) != null)
		{
			// Deactivates only once fully faded, and drops the renderer caches so they are rebuilt
			// when the overlay comes back.
			if (tutoAlpha == 0 && !showTutorial)
			{
				this.TutorialScreen.transform.FindChild("TutorialScreen" + Level).gameObject.SetActive(false);
                spritesCache = null;
                textsCache = null;
			}
			else
			{
				this.TutorialScreen.transform.FindChild("TutorialScreen" + Level).gameObject.SetActive(true);
			}
			
			tutoAlpha += Timer.deltaTime * 2 * (!background && showTutorial ? 1 : -1);
			tutoAlpha = Mathf.Clamp(tutoAlpha, 0.0f, 1.0f);
            if (spritesCache == null && this.TutorialScreen.transform.FindChild("TutorialScreen" + Level).gameObject.activeSelf)
            {
                spritesCache = this.TutorialScreen.transform.FindChild("TutorialScreen" + Level).GetComponentsInChildren<SpriteRenderer>();
            }
			if(spritesCache != null)
			foreach(var sprite in spritesCache)
			{
				// While shown, Finger sprites keep the alpha their own component gives them.
				if(sprite.GetComponent<Finger>() != null && showTutorial)
					continue;
					
				tutorialColor = sprite.color;
				// Sprites named "Back" stop at 40% alpha so the game stays visible beneath;
				// everything else reaches full alpha.
				tutorialColor.a = Mathf.Clamp(tutoAlpha, 0f, sprite.name == "Back" ? 0.4f : 1f);
				sprite.color = tutorialColor;
			}
            if (textsCache == null && this.TutorialScreen.transform.FindChild("TutorialScreen" + Level).gameObject.activeSelf)
            {
                textsCache = this.TutorialScreen.transform.FindChild("TutorialScreen" + Level).GetComponentsInChildren<TextMesh>();
            }
			if(textsCache != null)
			foreach(var text in textsCache)
			{
				tutorialColor = text.color;
				tutorialColor.a = Mathf.Clamp(tutoAlpha, 0f, 1f);
				text.color = tutorialColor;
			}
			
			var finger = this.TutorialScreen.transform.FindChild("TutorialScreen" + Level).GetComponentInChildren<Finger>();
			
			if(finger != null)
			{
				finger.Work(showFinger);
			}
		}
        
		// Overlay for the named special tutorial; it fades twice as fast as the level overlay and
		// its fade-out is what finally ends the tutorial.
		if(this.TutorialScreen.transform.FindChild("TutorialScreen" + SpecialTutorial) != null)
		{
			if (showTutorial)
			{
				this.TutorialScreen.transform.FindChild("TutorialScreen" + SpecialTutorial).gameObject.SetActive(showTutorial);
			}
			else
			{
                // With TutorialButton cleared during the fade-out, the press filter lets through
                // only always-allowed buttons until SpecialTutorial is cleared.
                TutorialButton = "";
			}
            
			var sprites = this.TutorialScreen.transform.FindChild("TutorialScreen" + SpecialTutorial).GetComponentsInChildren<SpriteRenderer>();
			// Counts from 0 to 1 over a quarter second while shown and back down when hidden.
			tutorialTimer = Mathf.Clamp(tutorialTimer + Timer.deltaTime * (showTutorial ? 1 : -1) * 4, 0.0f, 1.0f);
			foreach(var sprite in sprites)
			{
				if(sprite.GetComponent<Finger>() != null)
					continue;
					
				tutorialColor = sprite.color;
			    tutorialColor.a = tutorialTimer;
				tutorialColor.a = Mathf.Clamp(tutorialColor.a, 0f, sprite.name == "Back" ?0.4f : 1f);
				sprite.color = tutorialColor;
			}
			
			var texts = this.TutorialScreen.transform.FindChild("TutorialScreen" + SpecialTutorial).GetComponentsInChildren<TextMesh>();
			foreach(var text in texts)
			{
                tutorialColor = text.color;
                tutorialColor.a = tutorialTimer;
				tutorialColor.a = Mathf.Clamp(tutorialColor.a, 0f, 1f);
				text.color = tutorialColor;
			}
			
			var fingers = this.TutorialScreen.transform.FindChild("TutorialScreen" + SpecialTutorial).GetComponentsInChildren<Finger>();
			
			foreach(var finger in fingers)
			{
				finger.Work(showFinger);
			}
			
			// Fully faded: hiding the overlay and clearing SpecialTutorial frees
			// CheckForAvailableTutorial to start the next step.
			if(tutorialTimer == 0)
			{
				this.TutorialScreen.transform.FindChild("TutorialScreen" + SpecialTutorial).gameObject.SetActive(false);
				SpecialTutorial = "";
			}
		}
	}

    /// <summary>
    /// Starts true so Update's first hide also removes any banner shown during Start.
    /// </summary>
    private bool bannerShown = true;
    private bool infoTutorialShown;
    /// <summary>
    /// Name of the tutorial chain under way ("Play", "Mission", "Upgrades", "UpgradesSecond");
    /// while set, steps of other chains are skipped. The last step of a chain clears it on release.
    /// </summary>
    public string tutorialInProgress = string.Empty;
    private float tutorialTimer;

    /// <summary>
    /// Checks each step in order and starts at most one per call, since each requires
    /// SpecialTutorial to be empty and starting one fills it. prevTuto stops the step just
    /// dismissed from starting again at once.
    /// </summary>
    private void CheckForAvailableTutorial()
    {
        // No tutorial starts over the rate-us offer.
        if (RateUsPanel.Instance.IsShowing())
        {
            return;
        }
        if (tutorialInProgress == string.Empty || tutorialInProgress == "Play")
        {
            // First "Play" step: at level 0 on the main page point at Play; the second points at
            // the level's play button on level selection.
            if (SpecialTutorial == string.Empty && prevTuto != "Play1" && Instance.Level == 0 && page == (int)PAGE.Main)
            {
                tutorialInProgress = "Play";
                mAudioManager.Instance.PlayGui(8);
                SpecialTutorial = "Play1";
                TutorialButton = "Play";
                showTutorial = true;
                showFinger = true;
            }
        }

        if (tutorialInProgress == string.Empty || tutorialInProgress == "Play")
        {
            if (SpecialTutorial == string.Empty && prevTuto != "Play2" && Instance.Level == 0 && page == (int)PAGE.LevelSelection)
            {
                tutorialInProgress = "Play";
                SpecialTutorial = "Play2";
                TutorialButton = "PlayButton";
                showTutorial = true;
                showFinger = true;
            }
        }
        // One-off in-game info overlay on the first level, guarded by infoTutorialShown for this session.
        if (SpecialTutorial == string.Empty && prevTuto != "Info" && Instance.Level == 0 && Logic.gameStarted && !infoTutorialShown)
        {
            infoTutorialShown = true;
            mAudioManager.Instance.PlayGui(8);
            SpecialTutorial = "Info";
            TutorialButton = string.Empty;
            showTutorial = true;
            showFinger = true;
        }

        if (tutorialInProgress == string.Empty || tutorialInProgress == "Mission")
        {
            // "Mission" chain: from the end screen to the main page's missions button, then the
            // achievements page, then the claim button, while a mission is ready and nothing has
            // been claimed.
            if (SpecialTutorial == string.Empty && prevTuto != "Mission1" && GameEnded && EndScreenPanel.Instance.finishedAnimate && !AchievementsPage.Instance.HasClaimed() && AchievementsPage.Instance.ShouldBlink())
            {
                tutorialInProgress = "Mission";
                mAudioManager.Instance.PlayGui(8);
                SpecialTutorial = "Mission1";
                TutorialButton = "EndButtonStop";
                showTutorial = true;
                showFinger = true;
            }
        }

        if (tutorialInProgress == string.Empty || tutorialInProgress == "Mission")
        {
            if (SpecialTutorial == string.Empty && prevTuto != "Mission2" && page == (int)PAGE.Main && AchievementsPage.Instance.ShouldBlink() && !AchievementsPage.Instance.HasClaimed())
            {
                tutorialInProgress = "Mission";
                mAudioManager.Instance.PlayGui(8);
                SpecialTutorial = "Mission2";
                TutorialButton = "Missions";
                showTutorial = true;
                showFinger = true;
            }
        }
        if (tutorialInProgress == string.Empty || tutorialInProgress == "Mission")
        {
            if (SpecialTutorial == string.Empty && prevTuto != "Mission3" && page == (int)PAGE.Achievements && AchievementsPage.Instance.ShouldBlink() && !MainPanel.Instance.panels[1].IsShowing() && !AchievementsPage.Instance.HasClaimed())
            {
                tutorialInProgress = "Mission";
                SpecialTutorial = "Mission3";
                TutorialButton = "Achi0";
                showTutorial = true;
                showFinger = true;
            }
        }

        if (tutorialInProgress == string.Empty || tutorialInProgress == "Mission")
        {
            if (SpecialTutorial == string.Empty && prevTuto != "Mission4" && page == (int)PAGE.Achievements && AchievementsPage.Instance.ShouldBlink() && MainPanel.Instance.panels[1].IsShowing() && MainPanel.Instance.buttons[1].name == "ClaimSouls" && !AchievementsPage.Instance.HasClaimed())
            {
                tutorialInProgress = "Mission";
                SpecialTutorial = "Mission4";
                TutorialButton = "ClaimSouls";
                showTutorial = true;
                showFinger = true;
            }
        }
        if (tutorialInProgress == string.Empty || tutorialInProgress == "Upgrades")
        {
            // "Upgrades" chain for upgrade [0, 1] while it is affordable and unbought: from the
            // end screen, to the main page's Upgrades button, to its entry, then the buy button.
            if (SpecialTutorial == string.Empty && prevTuto != "Upgrades1" && UpgradesPage.Instance.upgrades[0, 1].IsBuyable(true) && UpgradesPage.Instance.upgrades[0, 1].CurrentLevel == 0 && GameEnded && EndScreenPanel.Instance.finishedAnimate)
            {
                tutorialInProgress = "Upgrades";
                mAudioManager.Instance.PlayGui(8);
                SpecialTutorial = "Upgrades1";
                TutorialButton = "EndButtonStop";
                showTutorial = true;
                showFinger = true;
            }
        }
        if (tutorialInProgress == string.Empty || tutorialInProgress == "Upgrades")
        {
            if (SpecialTutorial == string.Empty && prevTuto != "Upgrades2" && UpgradesPage.Instance.upgrades[0, 1].IsBuyable(true) && UpgradesPage.Instance.upgrades[0, 1].CurrentLevel == 0 && page == (int)PAGE.Main && !showTutorial && Instance.Level > 0 && !GameEnded)
            {
                tutorialInProgress = "Upgrades";
                mAudioManager.Instance.PlayGui(8);
                SpecialTutorial = "Upgrades2";
                TutorialButton = "Upgrades";
                showTutorial = true;
                showFinger = true;
            }
        }
        if (tutorialInProgress == string.Empty || tutorialInProgress == "Upgrades")
        {
            if (SpecialTutorial == string.Empty && prevTuto != "Upgrades3" && UpgradesPage.Instance.upgrades[0, 1].IsBuyable(true) && UpgradesPage.Instance.upgrades[0, 1].CurrentLevel == 0 && UpgradesPage.Instance.IsShown())
            {
                // Switches the upgrades page to tab 0, where the highlighted entry is.
                UpgradesPage.Instance.ChangePage(0);
                tutorialInProgress = "Upgrades";
                SpecialTutorial = "Upgrades3";
                TutorialButton = "UpgSel";
                showTutorial = true;
                showFinger = true;
            }
        }
        if (tutorialInProgress == string.Empty || tutorialInProgress == "Upgrades")
        {
            // Final step appears once that exact upgrade is selected; releasing the buy button
            // ends the chain.
            if (SpecialTutorial == string.Empty && prevTuto != "Upgrades4" && UpgradesPage.Instance.upgrades[0, 1].IsBuyable(true) && UpgradesPage.Instance.upgrades[0, 1].CurrentLevel == 0 && UpgradesPage.Instance.upgradeSelected.x == 0 && UpgradesPage.Instance.upgradeSelected.y == 1)
            {
                tutorialInProgress = "Upgrades";
                SpecialTutorial = "Upgrades4";
                TutorialButton = "BuyButton";
                showTutorial = true;
                showFinger = true;
            }
        }
        if (tutorialInProgress == string.Empty || tutorialInProgress == "UpgradesSecond")
        {
            // "UpgradesSecond" chain does the same for upgrade [4, 3], adding a tab step.
            if (SpecialTutorial == string.Empty && prevTuto != "UpgradesSecond1" && UpgradesPage.Instance.upgrades[4, 3].IsBuyable(true) && UpgradesPage.Instance.upgrades[4, 3].CurrentLevel == 0 && GameEnded && EndScreenPanel.Instance.finishedAnimate)
            {
                tutorialInProgress = "UpgradesSecond";
                mAudioManager.Instance.PlayGui(8);
                SpecialTutorial = "UpgradesSecond1";
                TutorialButton = "EndButtonStop";
                showTutorial = true;
                showFinger = true;
            }
        }
        if (tutorialInProgress == string.Empty || tutorialInProgress == "UpgradesSecond")
        {
            if (SpecialTutorial == string.Empty && prevTuto != "UpgradesSecond2" && UpgradesPage.Instance.upgrades[4, 3].IsBuyable(true) && UpgradesPage.Instance.upgrades[4, 3].CurrentLevel == 0 && page == (int)PAGE.Main && !showTutorial && Instance.Level > 0 && !GameEnded)
            {
                tutorialInProgress = "UpgradesSecond";
                mAudioManager.Instance.PlayGui(8);
                SpecialTutorial = "UpgradesSecond2";
                TutorialButton = "Upgrades";
                showTutorial = true;
                showFinger = true;
            }
        }
        if (tutorialInProgress == string.Empty || tutorialInProgress == "UpgradesSecond")
        {
            if (SpecialTutorial == string.Empty && prevTuto != "UpgradesSecond3" && UpgradesPage.Instance.upgrades[4, 3].IsBuyable(true) && UpgradesPage.Instance.upgrades[4, 3].CurrentLevel == 0 && UpgradesPage.Instance.IsShown())
            {
                // The tab step is skipped when [4, 3] is already selected.
                if (UpgradesPage.Instance.upgradeSelected.x != 4 || UpgradesPage.Instance.upgradeSelected.y != 3)  
                { 
                    tutorialInProgress = "UpgradesSecond";
                    SpecialTutorial = "UpgradesSecond3";
                    TutorialButton = "Tab4";
                    showTutorial = true;
                    showFinger = true;
                }
            }
        }
        if (tutorialInProgress == string.Empty || tutorialInProgress == "UpgradesSecond")
        {
            if (SpecialTutorial == string.Empty && prevTuto != "UpgradesSecond4" && UpgradesPage.Instance.upgrades[4, 3].IsBuyable(true) && UpgradesPage.Instance.upgrades[4, 3].CurrentLevel == 0 && UpgradesPage.Instance.IsShown())
            {
                tutorialInProgress = "UpgradesSecond";
                SpecialTutorial = "UpgradesSecond4";
                TutorialButton = "UpgSel2";
                showTutorial = true;
                showFinger = true;
            }
        }
        if (tutorialInProgress == string.Empty || tutorialInProgress == "UpgradesSecond")
        {
            // Final step once [4, 3] is selected; its release clears tutorialInProgress.
            if (SpecialTutorial == string.Empty && prevTuto != "UpgradesSecond5" && UpgradesPage.Instance.upgrades[4, 3].IsBuyable(true) && UpgradesPage.Instance.upgrades[4, 3].CurrentLevel == 0 && UpgradesPage.Instance.upgradeSelected.x == 4 && UpgradesPage.Instance.upgradeSelected.y == 3)
            {
                tutorialInProgress = "UpgradesSecond";
                SpecialTutorial = "UpgradesSecond5";
                TutorialButton = "BuyButton";
                showTutorial = true;
                showFinger = true;
            }
        }
    }

    /// <summary>
    /// Applies whole regeneration periods that have passed since each stamp and publishes seconds
    /// to the next tick; safe to call every frame since an unfinished period changes nothing.
    /// </summary>
    public void CheckRefill()
    {
        // Same period formula as ResendLocalNotifications: 6 hours minus upgrade [4, 0]'s level.
        float timeToRegen = 6 - UpgradesPage.Instance.upgrades[4, 0].CurrentLevel;
        while (lifePotionUsed.AddHours(timeToRegen) < DateTime.Now)
        {
            // Each elapsed period adds one rune but never past max(cap, current), so a stock
            // bought above the cap stays as it is. Example: cap 3, count 1, stamp 11 hours old,
            // 5-hour period → two passes give 2 then 3, leaving the stamp 1 hour old.
            LifePotionsCount = Mathf.Min(Mathf.Max((int)UpgradesPage.Instance.upgrades[4, 0].GetCurrentValue(), LifePotionsCount), LifePotionsCount+1);
            lifePotionUsed = lifePotionUsed.AddHours(timeToRegen);
        }
        while (manaPotionUsed.AddHours(timeToRegen) < DateTime.Now)
        {
            ManaPotionsCount = Mathf.Min(Mathf.Max((int)UpgradesPage.Instance.upgrades[4, 0].GetCurrentValue(), ManaPotionsCount), ManaPotionsCount + 1);
            manaPotionUsed = manaPotionUsed.AddHours(timeToRegen);
        }
        while (timeStopUsed.AddHours(timeToRegen) < DateTime.Now)
        {
            TimeStopCount = Mathf.Min(Mathf.Max((int)UpgradesPage.Instance.upgrades[4, 0].GetCurrentValue(), TimeStopCount), TimeStopCount + 1);
            timeStopUsed = timeStopUsed.AddHours(timeToRegen);
        }
        // Energy gains one point per period and is clamped to 6; the stamp keeps advancing even
        // when full.
        while (energyUsed.AddMinutes(energyRegenTime) < DateTime.Now)
        {
            Energy = Mathf.Clamp(Energy + 1, 0, 6);
            energyUsed = energyUsed.AddMinutes(energyRegenTime);
        }
        // Remaining seconds of the current period, drawn as rune refill timers.
        ItemsPanel.Instance.refills[0] = (float)(lifePotionUsed.AddHours(timeToRegen) - DateTime.Now).TotalSeconds;
        ItemsPanel.Instance.refills[1] = (float)(manaPotionUsed.AddHours(timeToRegen) - DateTime.Now).TotalSeconds;
        ItemsPanel.Instance.refills[2] = (float)(timeStopUsed.AddHours(timeToRegen) - DateTime.Now).TotalSeconds;
        MainPanel.Instance.EnergyRefill = (float)(energyUsed.AddMinutes(energyRegenTime) - DateTime.Now).TotalSeconds;
    }

    /// <summary>
    /// Minutes per energy point.
    /// </summary>
    private float energyRegenTime = 6.0f;

    /// <summary>
    /// Unhooks the static Tapjoy and placement events and clears offerWall so the next instance
    /// sets them up again.
    /// </summary>
    public void OnDestroy()
    {
        Debug.Log("Destroy GUI");
        Tapjoy.OnEarnedCurrency -= Tapjoy_OnEarnedCurrency;
        Tapjoy.OnGetCurrencyBalanceResponse -= Tapjoy_OnGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure -= Tapjoy_OnGetCurrencyBalanceResponseFailure;
        Tapjoy.OnSpendCurrencyResponse -= Tapjoy_OnSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure -= Tapjoy_OnSpendCurrencyResponseFailure;
        TJPlacement.OnContentDismiss -= TJPlacement_OnContentDismiss;
        TJPlacement.OnContentShow -= TJPlacement_OnContentShow;
        offerWall = null;
    }

    /// <summary>
    /// Buttons still accepted while the black fade, rate-us or social-reward panel is up.
    /// </summary>
    private List<string> allowedButtons = new List<string>{"FacebookButton", "TwitterButton", "GoogleButton", "CrossSocialReward", "CrossRateUs", "ClaimEnergy", "NoButton", "YesButton", "CrossAd","CrossInfoPanel"};
    /// <summary>
    /// Buttons accepted even during a tutorial or modal panel.
    /// </summary>
    private List<string> alwaysAllowedButtons = new List<string>() { "OkButton", "ConflictLocal", "ConflictCloud", "MusicButton", "SoundButton", "CheatLevelsUp", "CheatLevelsDown","CheatAchi","CheatReset","CheatSignOut","CheatMax","CheatUpg"};
    /// <summary>
    /// Most recently dismissed tutorial step, used to keep it from restarting straight away.
    /// </summary>
    private string prevTuto = "";

    public bool isChallenge;
    public bool hardcore;

    public bool IsChallenge()
    {
        return isChallenge;
    }
    /// <summary>
    /// Ignores a request for the page already shown unless a shop subpage is waiting to be applied.
    /// </summary>
    public void ChangePage(int newPage)
    {
        if (newPage == page && showShopSubPage < 0)
        {
            return;
        }
        // StartCoroutine runs ChangingPage up to its first yield before the flag below is reset,
        // so the coroutine still sees the caller's changeUpgradeTab.
        StartCoroutine("ChangingPage", newPage);
        changeUpgradeTab = false;
    }
    private bool changing = false;
    public bool changeUpgradeTab = false;
    /// <summary>
    /// Hides the current page, waits 0.3 seconds, then shows the new one; a request arriving while
    /// one is running is dropped.
    /// </summary>
    private IEnumerator ChangingPage(int newPage)
    {
        bool changeTab = changeUpgradeTab;
        if (changing)
            yield break;
        changing = true;
        if (page >= 0)
        {
            Pages[page].Show(false);
        }
        yield return new WaitForSeconds(0.3f);
        page = newPage;
        // A subpage queued by ShowShop is applied before the shop page shows, then cleared.
        if (showShopSubPage >= 0)
        {
            ShopPage.Instance.SetPage(showShopSubPage, showShopItem);
            showShopSubPage = -1;
        }
        showShopItem = -1;
        Pages[page].Show(true);
        changing = false;
        if (changeTab)
        {
            // Opens upgrades tab 4 after the page appears when the caller asked for it.
            UpgradesPage.Instance.ChangePage(4);
        }
    }

    
    /// <summary>
    /// Press entry point used by Update and by Escape's fake taps.
    /// </summary>
    public void ProcesmGUI(Transform command)
    {
        StartCoroutine("ProcesmGUICoroutine", command);
    }
    public void ProcesmGUIUp(Transform command)
    {
        StartCoroutine("ProcesmGUIUpCoroutine", command);
    }
    /// <summary>
    /// Set by the press handler when a Clickable or Selectable is tapped; Update clears it at the
    /// start of each frame.
    /// </summary>
    public bool clicked = false;
    /// <summary>
    /// Name of the object the current press was accepted on; a release acts only when it names the
    /// same object, and every rejection clears it.
    /// </summary>
    public string lastClicked = "";
    /// <summary>
    /// Set while a Clickable's press time is being waited out, so other presses are dropped.
    /// </summary>
    private bool clickWait = false;
    /// <summary>
    /// Named busy flags; see GetLock.
    /// </summary>
    public Dictionary<string, bool> locks = new Dictionary<string, bool>();
    /// <summary>
    /// Press handler: runs a series of filters, each of which clears lastClicked and stops, then
    /// performs press-time actions. Its result is the lastClicked that the release handler checks.
    /// </summary>
    private IEnumerator ProcesmGUICoroutine(Transform command)
    {
        if (DragonContoller.Instance.madFlappy)
        {
            lastClicked = command.name;
        }
        // A press made while another button's hold is still running is discarded.
        if (clickWait)
        {
            lastClicked = "";
            yield break;
        }
        // The Info overlay is dismissed by tapping the game background and lifts its slow-down.
        if (SpecialTutorial == "Info" && command.name == "BackgroundSprite")
        {
            prevTuto = SpecialTutorial;
            Instance.showTutorial = false;
            Logic.ForceSlowDown(false);
        }
        var click = command.GetComponent<Clickable>();
        if (click != null)
        {
            clicked = true;
            // A button whose controlling panel is hidden or still animating ignores taps.
            if (click.ControllingPanel != null && !click.ControllingPanel.IsShowing())
            {
                lastClicked = "";
                yield break;
            }
        }
        var select = command.GetComponent<Selectable>();
        if (select != null)
        {
            clicked = true;
        }
        // With a modal panel or the black fade up, only its own buttons and the always-allowed
        // ones get through.
        if (BlackBackground.Instance.Fade || RateUsPanel.Instance.IsShowing() || SocialRewardPanel.Instance.IsShowing())
        {
            if (!allowedButtons.Contains(command.name) && !alwaysAllowedButtons.Contains(command.name))
            {
                lastClicked = "";
                yield break;
            }
        }
        // During a special tutorial only the highlighted button and the always-allowed ones
        // respond.
        if(SpecialTutorial.Length > 0)
        {
            if (command.name != TutorialButton && !alwaysAllowedButtons.Contains(command.name))
            {
                lastClicked = "";
                yield break;
            }
        }
        if (select != null || click != null)
        {
            mAudioManager.Instance.PlayGui(1);
        }
        // Stored before the hold wait so the matching release is accepted even if it comes during
        // the wait.
        lastClicked = command.name;
        if (command.GetComponent<Clickable>() != null && command.GetComponent<Clickable>().enabled)
        {
            clickWait = true;
            command.GetComponent<Clickable>().Hold();
            // Pages other than the shop wait out the button's press time before acting.
            if(page != (int)PAGE.Shop)
                yield return StartCoroutine(Timer.Instance.WaitForSeconds(command.GetComponent<Clickable>().time));
            clickWait = false;
        }
        // Pause and end-screen buttons act on press; the end-screen ones wait until its animation
        // has finished.
        if (command.name == "PauseButtonRestart")
        {
            RestartGame();
            PauseScreen.Instance.Show(false);
        }
        else if (command.name == "PauseButtonPlayNext")
        {
            PlayGame(isChallenge);
            PauseScreen.Instance.Show(false);
        }
        else if (command.name == "PauseButtonStop")
        {
            // Resumes first so the round can be ended cleanly: challenges go to the end screen,
            // normal levels back to the menu.
            PlayGame(isChallenge);
            PauseScreen.Instance.Show(false);
            if (isChallenge)
            {
                EndOfRound(false);
            }
            else
            {
                ExitToMenu();
            }
        }
        else if (command.name == "EndButtonRestart")
        {
            if (EndScreenPanel.Instance.finishedAnimate)
            {
                RestartGame();
            }
        }
        else if (command.name == "EndButtonPlayNext")
        {
            if (EndScreenPanel.Instance.finishedAnimate)
            {
                NextGame();
            }
        }
        else if (command.name == "EndButtonStop")
        {
            if (EndScreenPanel.Instance.finishedAnimate)
            {
                ExitToMenu();
            }
        }
        else if (page != -1)
        {
            // Any other press while a menu page is open goes to that page, and the rest of this
            // handler is skipped.
            Pages[page].Process(command);
            yield break;
        }
        else if (command.name == "PauseButton")
        {
            // In a round, where page is -1, the pause button opens the pause screen.
            instance.ShowGui(true);
        }
        else if (DragonContoller.Instance.madFlappy)
        {
            lastClicked = "";
        }
    }

	/// <summary>
	/// Quitting a round that has not ended yet logs the average FPS and an exit event; challenges
	/// report the level as minus the challenge index, e.g. challenge 2 reports "-2".
	/// </summary>
	public void ExitToMenu()
	{
		if(!GameEnded)
		{
            if (HUDFPS.Instance != null)
            {
                Analytics.CustomEvent("FPS",
                  new Dictionary<string, object>
                  {
			            { "level", (isChallenge ? -Spawner.Instance.currentChallenge : level).ToString()},
                        { "fps", (int)HUDFPS.Instance.GetAvgFps() }
                          
                  });
            }
            Analytics.CustomEvent("ExitToMenu",
              new Dictionary<string, object>
              {
			        { "level", (isChallenge ? -Spawner.Instance.currentChallenge : level).ToString()}
              });
		}
        // The actual return to the menu runs under the "Restarting" lock.
        StartCoroutine("ExitRoutine");
	}
	
	public void RestartGame()
	{
        StartCoroutine("RestartRoutine");
	}
	
	public void NextGame()
	{
        StartCoroutine("NextRoutine");
    }


    /// <summary>
    /// Shared reset after Logic.GameRestart in every restart path: clears hard mode, end and pause
    /// flags, and sets CurrentLevel back to the unlocked level.
    /// </summary>
    private void OnGameRestart()
    {
        hardcore = false;
        GameEnded = false;
        gamePaused = false;
        CurrentLevel = level;
        instance.BossFade.fade = true;
        MainPanel.Instance.showButtons(true);
        BlackBackground.Instance.SetDelay(0.5f);
        // A 0.5 cooldown on each rune button means the release handler's use branch, which needs
        // exactly zero, rejects a rune until the cooldown has run out.
        ItemsPanel.Instance.cooldownValues[0] = 0.5f;
        ItemsPanel.Instance.cooldownValues[1] = 0.5f;
        ItemsPanel.Instance.cooldownValues[2] = 0.5f;
    }

    /// <summary>
    /// Fades out, optionally shows an interstitial, resets the scene and returns to the main menu
    /// page.
    /// </summary>
    public IEnumerator ExitRoutine()
    {
        // Waits a frame at a time until no other restart, next-level or exit routine holds the
        // lock; Update ignores input while it is held.
        while (!GetLock("Restarting"))
        {
            yield return null;
        }

        BlackBackground.Instance.Fade = true;
        EndScreenPanel.Instance.Show(false);
        MainPanel.Instance.showButtons(false);
        Instance.showTutorial = false;
        mAudioManager.Instance.FadeOutSound();
        mAudioManager.Instance.FadeOutMusic();
        GameEnded = true;
        // Lets the one-second fade finish before the scene is reset underneath it.
        yield return new WaitForSeconds(1.0f);
        // Ads are skipped during tutorials and when PromotionPanel does not allow them.
        if (SpecialTutorial == "" && PromotionPanel.Instance.ShowFirst())
        {
            AdvertismentPanel.Instance.gameObject.SetActive(true);
            yield return StartCoroutine(AdvertismentPanel.Instance.ShowAd());
        }
        Logic.GameRestart();
        OnGameRestart();
        ShowGui(false);

        BlackBackground.Instance.Fade = false;
        // Releasing last keeps input blocked until the menu is back and visible.
        ReleaseLock("Restarting");
    }

    /// <summary>
    /// Takes the named lock if it is free and says whether it did; a missing entry is created as
    /// taken.
    /// </summary>
    public bool GetLock(string name)
    {
        if (locks.ContainsKey(name))
        {
            if (!locks[name])
            {
                locks[name] = true;
                return true;
            }
            return false;
        }
        // Creating the entry as taken lets the first caller win without a separate setup step.
        locks[name] = true;
        return locks[name];
    }

    /// <summary>
    /// Unknown names are ignored, leaving no entry behind.
    /// </summary>
    public void ReleaseLock(string name)
    {
        if (locks.ContainsKey(name))
        {
            locks[name] = false;
        }
    }

    /// <summary>
    /// Unknown names count as free.
    /// </summary>
    public bool CheckLock(string name)
    {
        if (locks.ContainsKey(name))
        {
            return locks[name];
        }
        return false;
    }

	/// <summary>
	/// Restarts the same round: queues it in refreshGame, fades, optionally shows an ad, resets the
	/// scene and lets Update start it again.
	/// </summary>
	private IEnumerator RestartRoutine()
	{
        while (!GetLock("Restarting"))
        {
            yield return null;
        }
        GameEnded = true;
		Instance.showTutorial = false;
		BlackBackground.Instance.Fade = true;
		EndScreenPanel.Instance.Show(false);
		MainPanel.Instance.showButtons(false);
		// Encodes the round for Update: challenge index plus one, 100 for hard mode, 0 for a
		// normal level.
		refreshGame = isChallenge ? Spawner.Instance.currentChallenge + 1 : (instance.hardcore ? 100 : 0);
		yield return new WaitForSeconds(1.0f);
        if (SpecialTutorial == "")
        {
            AdvertismentPanel.Instance.gameObject.SetActive(true);
            yield return StartCoroutine(AdvertismentPanel.Instance.ShowAd());
        }
		Logic.GameRestart();
        OnGameRestart();
		// Steps Timer's wait one frame at a time instead of handing it to Unity.
		IEnumerator wait = Timer.Instance.WaitForSeconds(1f);
		while (wait.MoveNext())
		{
			yield return null;
		}
		ShowGui(false);
		BlackBackground.Instance.Fade = false;
        ReleaseLock("Restarting");
	}
	
	/// <summary>
	/// Like RestartRoutine but queues no round, so after the reset the player lands on level
	/// selection.
	/// </summary>
	private IEnumerator NextRoutine()
	{
        while (!GetLock("Restarting"))
        {
            yield return null;
        }
        GameEnded = true;
		Instance.showTutorial = false;
		BlackBackground.Instance.Fade = true;
		EndScreenPanel.Instance.Show(false);
		MainPanel.Instance.showButtons(false);
		yield return new WaitForSeconds(1.0f);
        if (SpecialTutorial == "")
        {
            AdvertismentPanel.Instance.gameObject.SetActive(true);
            yield return StartCoroutine(AdvertismentPanel.Instance.ShowAd());
        }
		Logic.GameRestart();
        OnGameRestart();
		ShowGui(false);
		
		BlackBackground.Instance.Fade = false;
        // Level selection is skipped while the rate-us offer is showing so it stays on top.
        if (!RateUsPanel.Instance.IsShowing())
        {
            instance.ChangePage((int)PAGE.LevelSelection);
        }
        ReleaseLock("Restarting");
	}
	
	/// <summary>
	/// Asks for confirmation; YesButton quits when the panel's Command is still "Exit".
	/// </summary>
	public void TryToExit()
	{
		YesNoPanel.Instance.Command = "Exit";
		YesNoPanel.Instance.Show(true);
    }

    /// <summary>
    /// Clears the command and the fade whatever was confirmed.
    /// </summary>
    public void YesButton()
    {
        if (YesNoPanel.Instance.Command == "Exit")
        {
            Exit();
		}
        BlackBackground.Instance.Fade = false;
        YesNoPanel.Instance.Show(false);
        YesNoPanel.Instance.Command = "";
    }
	
	/// <summary>
	/// Fade and scene reset without the "Restarting" lock; with refresh set the same round is
	/// queued for Update, otherwise none is.
	/// </summary>
	IEnumerator FadeAndRestart(bool refresh)
	{
		BlackBackground.Instance.Fade = true;
		mAudioManager.Instance.FadeOutMusic();
		yield return new WaitForSeconds(1.0f);
        if (SpecialTutorial == "")
        {
            AdvertismentPanel.Instance.gameObject.SetActive(true);
            yield return StartCoroutine(AdvertismentPanel.Instance.ShowAd());
        }
		if(refresh)
			refreshGame = isChallenge ? Spawner.Instance.currentChallenge + 1 : 0;
		Logic.GameRestart();
	}
	
    /// <summary>
    /// Release handler: acts only on the object pressed. It finishes tutorial steps, then runs the
    /// matching button action; anything unmatched goes to the open page.
    /// </summary>
    IEnumerator ProcesmGUIUpCoroutine(Transform command)
    {
        // Also cancels releases that end a scroll of the scroll list, so dragging the list does
        // not press its buttons.
        if (lastClicked != command.name || (ScrollList.Instance.Shown && ScrollList.Instance.scrolledList))
        {
            lastClicked = "";
            yield break;
        }
        if (command.GetComponent<ScrollListButton>() != null)
        {
            // Scroll list buttons released below world y -3.8 are ignored.
            if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y < -3.8f)
            {
                lastClicked = "";
                yield break;
            }
        }
        // These four are the last steps of their chains; releasing their button ends the chain by
        // clearing tutorialInProgress.
        if (SpecialTutorial == "UpgradesSecond5")
        {
            if (command.name == TutorialButton)
            {
                tutorialInProgress = "";
                prevTuto = SpecialTutorial;
                Instance.showTutorial = false;
            }
        }
        else if (SpecialTutorial == "Upgrades4")
        {
            if (command.name == TutorialButton)
            {
                tutorialInProgress = "";
                prevTuto = SpecialTutorial;
                Instance.showTutorial = false;
            }
        }
        else if (SpecialTutorial == "Mission4")
        {
            if (command.name == TutorialButton)
            {
                tutorialInProgress = "";
                prevTuto = SpecialTutorial;
                Instance.showTutorial = false;

            }
        }
        else if (SpecialTutorial == "Play2")
        {
            if (command.name == TutorialButton)
            {
                tutorialInProgress = "";
                prevTuto = SpecialTutorial;
                Instance.showTutorial = false;

            }
        }
        else if (SpecialTutorial.Length > 0)
        {
            // Any other tutorial step blocks everything but its button and the always-allowed
            // ones, and hides itself when its button is released.
            if (command.name != TutorialButton && !alwaysAllowedButtons.Contains(command.name))
            {
                yield break;
            }

            if (command.name == TutorialButton)
            {
                prevTuto = SpecialTutorial;
                Instance.showTutorial = false;
            }
        }
        // Shows the offer wall when Tapjoy is ready and has content; otherwise OkPanel is shown.
        if (command.name == "FreeGemsButton" && GamePreloader.TapjoyLoaded)
        {
            if (!ShowOfferWall())
            {
                OkPanel.Instance.Show(true);
            }
            
        }
        else if (command.name == "FreeGemsButton" && !GamePreloader.TapjoyLoaded)
        {
            OkPanel.Instance.Show(true);
        }
        // A separate chain from the free-gems check above, so FreeGemsButton still reaches the
        // page fallback at the end.
        if (command.name == "OkButton")
        {
            OkPanel.Instance.Show(false);
        }
        else if (command.name == "GooglePlayButton")
        {
            // Signed in and synced: asks to sign out, which the YesButton branch performs;
            // otherwise starts sign-in when game services are available.
            if (GamePreloader.Instance.IsAuthed())
            {

                if (GamePreloader.Instance.synced)
                {
                    YesNoPanel.Instance.Show(true);
                    BlackBackground.Instance.Fade = true;
                }
            }
            else
            {
                if (NPBinding.GameServices.IsAvailable())
                {
                    GamePreloader.Instance.SignIn(true);
                }
            }
        }
        else if (command.name == "TwitterShareLevel")
        {
            mFacebook.Instance.FeedTwitter();
        }
        else if (command.name == "FacebookShareLevel")
        {
            mFacebook.Instance.FeedFacebook();
        }
        else if (command.name == "PromotionPanel")
        {
            PromotionPanel.Instance.ShowPromotion();
        }
        else if (!GameEnded && command.name == "ManaPotionButton" && !Cutscenes.Instance.working && (SpecialTutorial.Length == 0 || SpecialTutorial == "ManaPotion") && (!background || (showTutorial && gamePaused)) && ItemsPanel.Instance.cooldownValues[1] == 0)
        {
            // Reached only when a tap can use the rune: round running, no cutscene, no tutorial or
            // this rune's own step, no menu page in front unless a tutorial pause holds the game,
            // and cooldown zero. Other taps fall through to the shop branches further down.
            UseManaPotion();
        }
        else if (!GameEnded && command.name == "LifePotionButton" && !Cutscenes.Instance.working && (SpecialTutorial.Length == 0 || SpecialTutorial == "LifePotion") && ((!showTutorial || SpecialTutorial == "LifePotion") && (!background || (showTutorial && gamePaused) ) && ItemsPanel.Instance.cooldownValues[0] == 0))
        {
            UseLifePotion();
        }
        else if (!GameEnded && command.name == "TimeStopButton" && !Cutscenes.Instance.working && (SpecialTutorial.Length == 0 || SpecialTutorial == "TimeStop") && ((!showTutorial || SpecialTutorial == "TimeStop") && (!background || (showTutorial && gamePaused) ) && ItemsPanel.Instance.cooldownValues[2] == 0))
		{
            UseTimeStop();
		}
        else if (command.name == "RefreshButton")
        {
            // Replays the current round through FadeAndRestart.
            StartCoroutine("FadeAndRestart", true);
        }
        else if (command.name == "PreviewButton")
        {
            Application.OpenURL("https://www.youtube.com/watch?v=s9hCuV9-EP4");
        }
        else if (command.name == "FreeGems" && !GameEnded)
		{
		}
        else if (command.name == "MainPauseButton" && !GameEnded)
        {
            ShowGui(true);
        }
        else if (command.name == "EnergyButton")
        {
            // Opens shop subpage 0 at its default item.
            ShowShop(0);
        }
        else if (command.name == "YesButton")
        {
            
            // Confirms the sign-out offered by the GooglePlayButton branch.
            GamePreloader.Instance.SignOut();
            YesNoPanel.Instance.Show(false);
            BlackBackground.Instance.Fade = false;
        }
        else if (command.name == "NoButton")
        {
            YesNoPanel.Instance.Show(false);
            BlackBackground.Instance.Fade = false;
        }
        else if (command.name == "RateUsButton")
        {
            Application.OpenURL("market://details?id=com.BraneVik.MadDragonDefense");
        }
        else if (command.name == "ClaimEnergy")
        {
            // Rate-us reward: marks the game rated so neither ShowGui nor PlayGame offers it
            // again, fills energy to the cap of 6, reschedules notifications for the new state and
            // returns to the main page.
            rated = true;
            BlackBackground.Instance.Fade = false;
            RateUsPanel.Instance.Show(false);
            Energy = 6;
            ResendLocalNotifications();
            MainPanel.Instance.ShowClaimEnergyButton(false);

            mAudioManager.Instance.PlayGui(5);
            Instance.particlesOnBuy.transform.position = MainPanel.Instance.buttons[1].transform.position;
            Instance.particlesOnBuy.color = Color.yellow;
            Instance.particlesOnBuy.Burst();
            page = (int)PAGE.Main;
            Pages[page].Show(true);
            background = true;
        }
        else if (command.name == "CrossRateUs")
        {
            // Closing the offer leaves the player on the main page, with no reward.
            BlackBackground.Instance.Fade = false;
            RateUsPanel.Instance.Show(false);
            MainPanel.Instance.ShowClaimEnergyButton(false);
            page = (int)PAGE.Main;
            Pages[page].Show(true);
            background = true;
        }
        else if (command.name == "CrossSocialReward")
        {
            BlackBackground.Instance.Fade = false;
            SocialRewardPanel.Instance.Show(false);
            // If the social-reward panel opened over a paused round, closing it resumes play.
            if (gamePaused)
            {
                PlayGame(isChallenge);
            }
        }
        else if (command.name == "CrossAd")
        {
            AdvertismentPanel.Instance.Show(false);
        }
        else if (command.name == "CrossInfoPanel")
        {
            BlackBackground.Instance.Fade = false;
            InfoPanel.Instance.Show(false);
        }
        else if (command.name == "FakeFacebookButton")
        {
            Application.OpenURL("https://www.facebook.com/MadDragonDefense");
        }
        else if (command.name == "StopButton")
		{
			StartCoroutine("FadeAndRestart", false);
		}
        else if (command.name == "SoulsButton" && !GameEnded)
        {
            // Shop subpages 4 and 5, for souls and gems; both are refused mid-round or after it
            // ends.
            ShowShop(4);
        }
        else if (command.name == "GemsButton" && !GameEnded)
        {
            ShowShop(5);
        }
        else if (command.name == "ExitButton")
        {
            Exit();
        }
        else if (command.name == "MenuCogs" && !background)
        {
            ShowGui(true);
        }
        else if (command.name == "ManaPotionButton" && (SpecialTutorial.Length == 0 || SpecialTutorial == "ManaPotion") && (!showTutorial || SpecialTutorial == "ManaPotion") && !GameEnded && (ManaPotionsCount == 0 || (ManaPotionsCount < MaxItems && instance.Shown)))
        {
            // Taps that could not use the rune open the shop at subpage 0, item 2, when the stock
            // is empty or below MaxItems while the menu is shown.
            mAudioManager.Instance.PlayGui(10);
            ShowShop(0, 2);
        }
        else if (command.name == "LifePotionButton" && (SpecialTutorial.Length == 0 || SpecialTutorial == "LifePotion") && !GameEnded && (LifePotionsCount == 0 || (LifePotionsCount < MaxItems && instance.Shown)))
        {
            mAudioManager.Instance.PlayGui(10);
            ShowShop(0, 2);
        }
        else if (command.name == "TimeStopButton" && (SpecialTutorial.Length == 0 || SpecialTutorial == "TimeStop") && !GameEnded && (TimeStopCount == 0 || (TimeStopCount < MaxItems && instance.Shown)))
        {
            mAudioManager.Instance.PlayGui(10);
            ShowShop(0, 2);
        }
        else if (command.name == "MusicButton")
        {
            SettingsPanel.Instance.ToggleMusic();
        }
        else if (command.name == "SoundButton")
        {
            SettingsPanel.Instance.ToggleSound();
        }
        else if (command.name == "CheatLevelsUp")
        {
            // Level changes through the setter, so CurrentLevel and the progress bar follow; the
            // clamp keeps it within 0 to 50.
            Instance.Level = Mathf.Clamp(Instance.Level + 1, 0, 50);
        }
        else if (command.name == "CheatLevelsDown")
        {
            Instance.Level = Mathf.Clamp(Instance.Level - 1, 0, 50);
        }
        else if (command.name == "HardLevelUp")
        {
            Instance.HardcoreLevel = Mathf.Clamp(Instance.HardcoreLevel + 1, 0, 50);
        }
        else if (command.name == "HardLevelDown")
        {
            Instance.HardcoreLevel = Mathf.Clamp(Instance.HardcoreLevel - 1, 0, 50);
        }
        else if (command.name == "CheatAchi")
        {
            AchievementsPage.Instance.CheatAchi();
        }
        else if (command.name == "CheatReset")
        {
            // Signs out, wipes every stored preference, including the saved progress under "data",
            // and quits.
            GamePreloader.Instance.SignOut();
            PlayerPrefs.SetString("SettingsPanel", "");
            PlayerPrefs.SetString("BindedAcc", "");
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            Application.Quit();
        }
        else if (command.name == "CheatMax")
        {
            // Maximum values for testing; the setters update displays and the Gems setter saves.
            CheatsAddGems(100000);
            CheatsAddSouls(9999999, true);
            Instance.Level = 50;
            Instance.HardcoreLevel = 50;
        }

        else if (command.name == "CheatUpg")
        {
            UpgradesPage.Instance.Unlock();
        }
        else if (command.name == "CheatSignOut")
        {
            GamePreloader.Instance.SignOut();
        }
        else if (page != -1)
        {
            // Unmatched releases go to the open menu page.
            Pages[page].ProcessUp(command);
        }
        // Clearing it means a later release without a new press is ignored.
        lastClicked = "";
        yield break;
    }

    /// <summary>
    /// Shop subpage and item queued by ShowShop for ChangingPage to apply; -1 means none.
    /// </summary>
    int showShopItem = -1;
    int showShopSubPage = -1;

	/// <summary>
	/// Opens the shop on a subpage and optional item; refused after a round ends, during a round
	/// and during cutscenes.
	/// </summary>
	public void ShowShop(int subPage, int item = -1)
	{
		if(GameEnded)
			return;
        if(gameStarted)
        {
            return;
        }
        if (Cutscenes.Instance.working)
            return;
        if (page != (int)PAGE.Shop)
		{
			pageToBack = page;
		}
		// From the game view, ShowGui brings up the menu first.
		if (!paused)
		{
			ShowGui(true);
		}
        // Applied by ChangingPage after its 0.3 second wait; ChangePage runs even when the shop is
        // already open because a queued subpage is pending.
        showShopSubPage = subPage;
        showShopItem = item;
        ChangePage((int)PAGE.Shop);
	}

    /// <summary>
    /// Opens the social reward panel over a paused round; returns false when the dragon is dead,
    /// the round is slowed, ended or paused, or the panel is already up.
    /// </summary>
    public bool ShowSocialReward(string name)
    {
        if (!DragonContoller.Instance.alive || slowDown || GameEnded || gamePaused || SocialRewardPanel.Instance.IsShown() || SocialRewardPanel.Instance.IsShowing())
        {
            return false;
        }
        SocialRewardPanel.Instance.Show(true);
        // A held head is released so the dragon is not left holding one under the panel.
        if (DragonContoller.Instance.headHolded >= 0)
        {
            DragonContoller.Instance.ReleaseHead(DragonContoller.Instance.headHolded);
        }
        SocialRewardPanel.Instance.SetName(name);
        if (!paused)
        {
            ShowGui(true);
            
        }
        return true;
    }
    
    public void ShowRateUs()
    {
        RateUsPanel.Instance.Show(true);
        MainPanel.Instance.ShowClaimEnergyButton(true);
    }

    /// <summary>
    /// Renderers of the level tutorial overlay, gathered when it becomes active and cleared when it
    /// hides.
    /// </summary>
    private SpriteRenderer[] spritesCache;
    private TextMesh[] textsCache;
    private float tutoAlpha;
    private Color tutorialColor;

	/// <summary>
	/// Drops z to get a 2D point.
	/// </summary>
	public static Vector2 V2(Vector3 vec)
	{
		return new Vector2(vec.x, vec.y);
	}
	
	/// <summary>
	/// Uses a mana rune: needs stock, a zero cooldown and the dragon's acceptance, then starts a 30
	/// cooldown. Returns false while a level tutorial, not a special one, is on screen.
	/// </summary>
	private bool UseManaPotion()
	{
		if(showTutorial && SpecialTutorial == string.Empty)
			return false;
			
		if ((ManaPotionsCount > 0) && !GameEnded)
		{
			AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Consumables, 1);
			if (ItemsPanel.Instance.cooldownValues[1] == 0 && DragonContoller.Instance.UseManaPotion())
			{
				ItemsPanel.Instance.particles[1].Burst();
				mNotification.Instance.ShowError("Mana rune\nused", Color.yellow);
				ManaPotionsCount--;
				ItemsPanel.Instance.cooldownValues[1] = 30;
				mAudioManager.Instance.PlayGui(13);
				// Only a use that drops the stock below its cap restarts the refill clock; below
				// the cap the clock is already running. Example: cap 3, stock 3 → 2 stamps now;
				// stock 2 → 1 leaves the stamp.
				if(ManaPotionsCount + 1 == UpgradesPage.Instance.upgrades[4, 0].GetCurrentValue())
				{
					manaPotionUsed = DateTime.Now;
				}
                ResendLocalNotifications();
				// The mana rune tutorial step ends with its first use and the paused round
				// resumes.
				if(SpecialTutorial == "ManaPotion")
				{
					showTutorial = false;
					showFinger = false;
					Logic.GameResume();
					DragonContoller.Instance.manaPotionTutorial = true;
				}
				return true;
			}
		}
		else if (!GameEnded && !gameStarted)
		{
			// An empty stock outside a round sends the player to the shop.
			ShowShop(0);
		}
		return false;
	}

	/// <summary>
	/// Same flow as UseManaPotion, but refused while the dragon is in zombie mode, and the
	/// Consumables achievement counts only successful uses.
	/// </summary>
	private bool UseLifePotion()
	{
		if(showTutorial && SpecialTutorial == string.Empty)
			return false;
			
		if ((LifePotionsCount > 0) && !GameEnded && !DragonContoller.Instance.zombies)
		{
			if (ItemsPanel.Instance.cooldownValues[0] == 0 && DragonContoller.Instance.UseLifePotion())
			{
				mNotification.Instance.ShowError("Life rune\nused", Color.yellow);
				AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Consumables, 1);
				ItemsPanel.Instance.particles[0].Burst();
				LifePotionsCount--;
				ItemsPanel.Instance.cooldownValues[0] = 30;
				mAudioManager.Instance.PlayGui(13);
				if(LifePotionsCount + 1 == UpgradesPage.Instance.upgrades[4, 0].GetCurrentValue())
				{
					lifePotionUsed = DateTime.Now;
				}
                ResendLocalNotifications();
				if(SpecialTutorial == "LifePotion")
				{
					showTutorial = false;
					showFinger = false;
					Logic.GameResume();
					DragonContoller.Instance.lifePotionTutorial = true;
				}
				return true;
			}
		}
		else if (!GameEnded && !gameStarted)
		{
			ShowShop(0);
		}
		return false;
	}
	
	/// <summary>
	/// Same flow again; it also needs Logic.GameSlowDown to succeed before the stock drops.
	/// </summary>
	private bool UseTimeStop()
	{
		if(showTutorial && SpecialTutorial == string.Empty)
			return false;
		
		if ((TimeStopCount > 0) && !GameEnded)
		{
			AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Consumables, 1);
			if (ItemsPanel.Instance.cooldownValues[2] == 0 && DragonContoller.Instance.UseTimeStop() && Logic.GameSlowDown())
			{
				ItemsPanel.Instance.particles[2].Burst();
				DragonContoller.Instance.timeStopTutorial = true;
				TimeStopCount--;
				ItemsPanel.Instance.cooldownValues[2] = 30;
				mAudioManager.Instance.PlayGui(13);
				if(TimeStopCount + 1 == UpgradesPage.Instance.upgrades[4, 0].GetCurrentValue())
				{
					timeStopUsed = DateTime.Now;
				}
                ResendLocalNotifications();
				if(SpecialTutorial == "TimeStop")
				{
					showTutorial = false;
					showFinger = false;
					Logic.GameResume();
					DragonContoller.Instance.timeStopTutorial = true;
				}
				return true;
			}
		}
		else if (!GameEnded && !gameStarted)
		{
			ShowShop(0);
		}
		
		return false;
	}

	/// <summary>
	/// Loads progress from the cloud copy in GamePreloader when present, else from PlayerPrefs,
	/// then hands the fields to the parser for their save version.
	/// </summary>
	public void LoadSettings()
	{
		string result = string.Empty;

		if(GamePreloader.Instance != null && GamePreloader.Instance.Data != null && GamePreloader.Instance.Data.Length > 0)
		{
			result = RijndaelHelper.Instance.Decrypt(GamePreloader.Instance.Data);
		}
		// The local copy is tried only when the cloud copy was missing or decrypted to an empty
		// string.
		if (result == string.Empty && PlayerPrefs.HasKey("data"))
		{
            result = RijndaelHelper.Instance.Decrypt(PlayerPrefs.GetString("data"));
        }

        // Upgrades must exist before the parsers or the fresh-start path read them.
        UpgradesPage.Instance.CreateUpgradesIfNedded();
        // Anything shorter than ten characters counts as no save: defaults stay, and loaded is
        // still set so autosaving can start.
        if (result == null || result.Length < 10)
		{
			AchievementsPage.Instance.SetAchievements(string.Empty);
            AchievementsPage.Instance.RerollQuests(false);
            MainMenuPage.Instance.RefreshMissionCounter();
			Debug.Log("No save.");
			loaded = true;
			return;
		}
        // Fields are '#'-separated; the trailing separator written by SaveSettingsInternal leaves
        // an empty last element.
        string[] strings = result.Split(new[] { sep }, StringSplitOptions.None);

		string saveVersion = strings[0];

        // Version 1.3 is the current writer's layout; older layouts are read field by field and
        // written back as 1.3 on the next save.
        if (saveVersion == "1.3")
        {
            LoadSettingsString13(strings);
        }
        else if (saveVersion == "1.2")
        {
            LoadSettingsString12(strings);
        }
        else if (saveVersion == "1.1" && strings.Length > 27)
        {
            // A "1.1" save needs more than 27 fields; one with 27 or fewer goes to the 1.0 reader.
            LoadSettingsString11(strings);
        }
        else if (saveVersion == "1.0" || strings.Length <= 27)
        {
            // Any save with 27 or fewer fields uses the 1.0 reader; a longer save with an unknown
            // version matches no reader, so loaded stays false and saving stays off.
            LoadSettingsString10(strings);
        }
        AchievementsPage.Instance.RerollQuests(false);
        MainMenuPage.Instance.RefreshMissionCounter();
    }

    /// <summary>
    /// Reads the layout written by SaveSettingsInternal in the same order; moving or adding a field
    /// here needs the same change there.
    /// </summary>
    public void LoadSettingsString13(string[] strings)
    {
        int splitter = 0;
        // Skips the version field.
        splitter++;
        // Goes through the Souls and Gems properties so the displays update; the Gems setter's
        // save returns at once because loaded is still false.
        Souls = int.Parse(strings[splitter++]);
        Gems = int.Parse(strings[splitter++]);
        saveId = int.Parse(strings[splitter++]);
        string deviceId = strings[splitter++];
        UpgradesPage.Instance.LoadUpgrades(strings[splitter++]);
        AchievementsPage.Instance.loaded = false;
        AchievementsPage.Instance.SetAchievements(strings[splitter++]);
        AchievementsPage.Instance.loaded = true;
        bool dayPassed = false;
        // Start time of the session that wrote the save; a different calendar date from today
        // means the player came back on a new day.
        DateTime time = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        DateTime now = DateTime.Now;

        if (time.Date != now.Date)
        {
            dayPassed = true;
        }
        Level = int.Parse(strings[splitter++]);
        HardcoreLevel = int.Parse(strings[splitter++]);
        DragonContoller.Instance.SetItems(strings[splitter++]);

        ShopPage.Instance.SetItemsString(strings[splitter++]);
        lifePotionUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        manaPotionUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        timeStopUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        energyUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));

        LifePotionsCount = int.Parse(strings[splitter++]);
        ManaPotionsCount = int.Parse(strings[splitter++]);
        TimeStopCount = int.Parse(strings[splitter++]);
        Energy = int.Parse(strings[splitter++]);
        DragonContoller.Instance.manaPotionTutorial = (int.Parse(strings[splitter++]) == 1);
        DragonContoller.Instance.lifePotionTutorial = (int.Parse(strings[splitter++]) == 1);
        DragonContoller.Instance.timeStopTutorial = (int.Parse(strings[splitter++]) == 1);
        DragonContoller.Instance.mineTutorial = (int.Parse(strings[splitter++]) == 1);

        rated = (int.Parse(strings[splitter++]) == 1);
        // Skips the slot the writer always fills with "1".
        splitter++;
        challengesShown = (int.Parse(strings[splitter++]) == 1);

        TutorialUnits = new List<string>();
        // Tutorial units are stored as a '*'-joined list.
        string[] parts = strings[splitter++].Split(new[] { '*' });
        foreach (string str in parts)
        {
            TutorialUnits.Add(str);
        }
        parts = strings[splitter++].Split(new[] { '*' });
        // Reads at most as many records as the array holds and skips empty entries.
        for (int i = 0; i < Mathf.Min(RecordSurvivalTimes.Length, parts.Length); i++)
        {
            if (parts[i].Length > 0)
                RecordSurvivalTimes[i] = float.Parse(parts[i]);
        }
        parts = strings[splitter++].Split(new[] { '*' });
        // The writer puts '*' after every percent, so the split yields one extra empty element
        // that this loop does not reach.
        for (int i = 0; i < StatsPanel.Instance.percents.Length; i++)
        {
            StatsPanel.Instance.SetPercent(i, int.Parse(parts[i]));
        }
        LevelTries = int.Parse(strings[splitter++]);
        PromotionPanel.Instance.SetPromotionInfo(strings[splitter++]);
        loaded = true;
        // Awarded after loaded is set, once all fields are in place.
        if (dayPassed)
        {
            AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Return, 1);
        }
    }
    /// <summary>
    /// Layout 1.2: as 1.3 but with no hard level field; currencies are written straight to the
    /// fields, so the displays are not updated here.
    /// </summary>
    public void LoadSettingsString12(string[] strings)
    {
        int splitter = 0;
        // Skips the version field.
        splitter++;
        souls = int.Parse(strings[splitter++]);
        gems = int.Parse(strings[splitter++]);
        saveId = int.Parse(strings[splitter++]);
        string deviceId = strings[splitter++];
        UpgradesPage.Instance.LoadUpgrades(strings[splitter++]);
        AchievementsPage.Instance.loaded = false;
        AchievementsPage.Instance.SetAchievements(strings[splitter++]);
        AchievementsPage.Instance.loaded = true;
        bool dayPassed = false;
        DateTime time = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        DateTime now = DateTime.Now;

        if (time.Date != now.Date)
        {
            dayPassed = true;
        }
        Level = int.Parse(strings[splitter++]);
        DragonContoller.Instance.SetItems(strings[splitter++]);

        ShopPage.Instance.SetItemsString(strings[splitter++]);
        lifePotionUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        manaPotionUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        timeStopUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        energyUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));

        LifePotionsCount = int.Parse(strings[splitter++]);
        ManaPotionsCount = int.Parse(strings[splitter++]);
        TimeStopCount = int.Parse(strings[splitter++]);
        Energy = int.Parse(strings[splitter++]);
        DragonContoller.Instance.manaPotionTutorial = (int.Parse(strings[splitter++]) == 1);
        DragonContoller.Instance.lifePotionTutorial = (int.Parse(strings[splitter++]) == 1);
        DragonContoller.Instance.timeStopTutorial = (int.Parse(strings[splitter++]) == 1);
        DragonContoller.Instance.mineTutorial = (int.Parse(strings[splitter++]) == 1);
        rated = (int.Parse(strings[splitter++]) == 1);
        splitter++;
        challengesShown = (int.Parse(strings[splitter++]) == 1);

        TutorialUnits = new List<string>();
        string[] parts = strings[splitter++].Split(new[] { '*' });
        foreach (string str in parts)
        {
            TutorialUnits.Add(str);
        }
        parts = strings[splitter++].Split(new[] { '*' });
        for (int i = 0; i < Mathf.Min(RecordSurvivalTimes.Length, parts.Length); i++)
        {
            if (parts[i].Length > 0)
                RecordSurvivalTimes[i] = float.Parse(parts[i]);
        }
        parts = strings[splitter++].Split(new[] { '*' });
        for (int i = 0; i < StatsPanel.Instance.percents.Length; i++)
        {
            StatsPanel.Instance.SetPercent(i, int.Parse(parts[i]));
        }
        LevelTries = int.Parse(strings[splitter++]);
        PromotionPanel.Instance.SetPromotionInfo(strings[splitter++]);
        loaded = true;
        if (dayPassed)
        {
            AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Return, 1);
        }
    }
    /// <summary>
    /// Layout 1.1: as 1.2 but without the save id and device id fields.
    /// </summary>
    public void LoadSettingsString11(string[] strings)
	{
		int splitter = 0;
		// Skips the version field.
		splitter++;
		souls = int.Parse(strings[splitter++]);
		gems = int.Parse(strings[splitter++]);
		UpgradesPage.Instance.LoadUpgrades(strings[splitter++]);
		AchievementsPage.Instance.loaded = false;
		AchievementsPage.Instance.SetAchievements(strings[splitter++]);
		AchievementsPage.Instance.loaded = true;
        bool dayPassed = false;
        DateTime time = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        DateTime now = DateTime.Now;

        if (time.Date != now.Date)
        {
            dayPassed = true;
        }
		Level = int.Parse(strings[splitter++]);
		DragonContoller.Instance.SetItems(strings[splitter++]);

		ShopPage.Instance.SetItemsString(strings[splitter++]);
		lifePotionUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
		manaPotionUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        timeStopUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        energyUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));

        LifePotionsCount = int.Parse(strings[splitter++]);
		ManaPotionsCount = int.Parse(strings[splitter++]);
        TimeStopCount = int.Parse(strings[splitter++]);
        Energy = int.Parse(strings[splitter++]);
        DragonContoller.Instance.manaPotionTutorial = (int.Parse(strings[splitter++]) == 1);
        DragonContoller.Instance.lifePotionTutorial = (int.Parse(strings[splitter++]) == 1);
        DragonContoller.Instance.timeStopTutorial = (int.Parse(strings[splitter++]) == 1);
        DragonContoller.Instance.mineTutorial = (int.Parse(strings[splitter++]) == 1);
        rated = (int.Parse(strings[splitter++]) == 1);
		splitter++;
		challengesShown = (int.Parse(strings[splitter++]) == 1);

		TutorialUnits = new List<string>();
		string[] parts = strings[splitter++].Split(new[] { '*' });
		foreach (string str in parts)
		{
			TutorialUnits.Add(str);
		}
		parts = strings[splitter++].Split(new[] { '*' });
        for (int i = 0; i < Mathf.Min(RecordSurvivalTimes.Length,parts.Length); i++)
		{
            if (parts[i].Length > 0)
			    RecordSurvivalTimes[i] = float.Parse(parts[i]);
		}
		parts = strings[splitter++].Split(new[] { '*' });
		for (int i = 0; i < StatsPanel.Instance.percents.Length; i++)
		{
			StatsPanel.Instance.SetPercent(i, int.Parse(parts[i]));
		}
        LevelTries = int.Parse(strings[splitter++]);
        PromotionPanel.Instance.SetPromotionInfo(strings[splitter++]);
        loaded = true;
        if (dayPassed)
        {
            AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Return, 1);
        }
    }
	
	/// <summary>
	/// Layout 1.0: no mine tutorial flag, three records, an optional level-tries field and no
	/// promotion info.
	/// </summary>
	public void LoadSettingsString10(string[] strings)
	{
		// Marks that the progress came from the oldest layout.
		converter = true;
		int splitter = 0;
		// Skips the version field.
		splitter++;
		souls = int.Parse(strings[splitter++]);
		gems = int.Parse(strings[splitter++]);
		UpgradesPage.Instance.LoadUpgrades(strings[splitter++]);
		AchievementsPage.Instance.loaded = false;
		AchievementsPage.Instance.SetAchievements(strings[splitter++]);
		AchievementsPage.Instance.loaded = true;

        bool dayPassed = false;
        DateTime time = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        DateTime now = DateTime.Now;

        if (time.Date != now.Date)
        {
            dayPassed = true;
        }
        Level = int.Parse(strings[splitter++]);
		DragonContoller.Instance.SetItems(strings[splitter++]);

		ShopPage.Instance.SetItemsString(strings[splitter++]);
		lifePotionUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
		manaPotionUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        timeStopUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        energyUsed = DateTime.FromFileTime(long.Parse(strings[splitter++]));
        LifePotionsCount = int.Parse(strings[splitter++]);
		ManaPotionsCount = int.Parse(strings[splitter++]);
		TimeStopCount = int.Parse(strings[splitter++]);
        Energy = int.Parse(strings[splitter++]);
        DragonContoller.Instance.manaPotionTutorial = (int.Parse(strings[splitter++]) == 1);
		DragonContoller.Instance.lifePotionTutorial = (int.Parse(strings[splitter++]) == 1);
		DragonContoller.Instance.timeStopTutorial = (int.Parse(strings[splitter++]) == 1);
		rated = (int.Parse(strings[splitter++]) == 1);
		splitter++;
		challengesShown = (int.Parse(strings[splitter++]) == 1);

		TutorialUnits = new List<string>();
		string[] parts = strings[splitter++].Split(new[] { '*' });
		foreach (string str in parts)
		{
			TutorialUnits.Add(str);
		}
		parts = strings[splitter++].Split(new[] { '*' });
        // Reads exactly three records.
        for (int i = 0; i < 3; i++)
        {
            RecordSurvivalTimes[i] = float.Parse(parts[i]);
        }
        parts = strings[splitter++].Split(new[] { '*' });
		for (int i = 0; i < StatsPanel.Instance.percents.Length; i++)
		{
			StatsPanel.Instance.SetPercent(i, int.Parse(parts[i]));
		}
        // Level tries are read only when it is not the last element, which after the trailing '#'
        // is empty.
        if(splitter < strings.Length - 1)
			LevelTries = int.Parse(strings[splitter++]);
		loaded = true;
        if (dayPassed)
        {
            AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Return, 1);
        }
    }

    public void LateUpdate()
	{

    }

	/// <summary>
	/// Public save entry; the flag is passed through to SaveSettingsInternal.
	/// </summary>
	public void SaveSettings(bool saveToCloud = true)
	{
        SaveSettingsInternal(saveToCloud);
    }
	
	/// <summary>
	/// Set by the fresh-start path and by every reader; until then every save returns early so
	/// defaults never overwrite stored progress.
	/// </summary>
	private bool loaded;
	/// <summary>
	/// Counts saves; each save writes the next number.
	/// </summary>
	private int saveId = 0;
	public bool converter = false;
	/// <summary>
	/// Field separator for the whole save string; the nested lists use '*'.
	/// </summary>
	private string sep = "#";
	/// <summary>
	/// Written as the first field; LoadSettings dispatches on it and only "1.3" reaches
	/// LoadSettingsString13.
	/// </summary>
	private string version = "1.3";
	/// <summary>
	/// Reused buffer, emptied at the start of each save.
	/// </summary>
	private StringBuilder data = new StringBuilder();
    /// <summary>
    /// Builds the save string in the field order LoadSettingsString13 reads, encrypts it, and
    /// writes it to PlayerPrefs and to GamePreloader.SaveState.
    /// </summary>
    public void SaveSettingsInternal(bool saveToCloud = true)
    {
        if(!loaded)
        {
            return;
        }
        if (data.Length > 0)
        {
            data.Remove(0, data.Length);
        }
        data.Append(version);
        data.Append(sep);
        data.Append(souls.ToString());
        data.Append(sep);
        data.Append(gems.ToString());
        data.Append(sep);
        // Pre-increment, so the stored id is the number of this save.
        data.Append((++saveId).ToString());
        data.Append(sep);
        data.Append(SystemInfo.deviceUniqueIdentifier);
        data.Append(sep);
        data.Append(UpgradesPage.Instance.GetUpgradesString());
        data.Append(sep);
        data.Append(AchievementsPage.Instance.GetAchievementsString());
        data.Append(sep);
        // This session's start, not the save moment, is stored in the time field.
        data.Append(GameStartedTime);
        data.Append(sep);
        data.Append(Level.ToString());
        data.Append(sep);
        data.Append(HardcoreLevel.ToString());
        data.Append(sep);
        data.Append(DragonContoller.Instance.GetItemsString());
        data.Append(sep);
        data.Append(ShopPage.Instance.GetItemsString());
        data.Append(sep);
        data.Append(lifePotionUsed.ToFileTime().ToString());
        data.Append(sep);
        data.Append(manaPotionUsed.ToFileTime().ToString());
        data.Append(sep);
        data.Append(timeStopUsed.ToFileTime().ToString());
        data.Append(sep);
        data.Append(energyUsed.ToFileTime().ToString());
        data.Append(sep);
        data.Append(LifePotionsCount.ToString());
        data.Append(sep);
        data.Append(ManaPotionsCount.ToString());
        data.Append(sep);
        data.Append(TimeStopCount.ToString());
        data.Append(sep);
        data.Append(Energy.ToString());
        data.Append(sep);
        data.Append(DragonContoller.Instance.manaPotionTutorial ? "1" : "0");
        data.Append(sep);
        data.Append(DragonContoller.Instance.lifePotionTutorial ? "1" : "0");
        data.Append(sep);
        data.Append(DragonContoller.Instance.timeStopTutorial ? "1" : "0");
        data.Append(sep);
        data.Append(DragonContoller.Instance.mineTutorial ? "1" : "0");
        data.Append(sep);
        data.Append(rated ? "1" : "0");
        data.Append(sep);
        // Fixed placeholder in the slot the loaders skip.
        data.Append("1");
        data.Append(sep);
        data.Append(challengesShown ? "1" : "0");
        data.Append(sep);
        // '*' goes only between entries, so an empty list writes an empty field.
        for (int i = 0; i < TutorialUnits.Count; i++)
        {
            data.Append(((i == 0) ? "" : "*") + TutorialUnits[i]);
        }
        data.Append(sep);
        for (int i = 0; i < RecordSurvivalTimes.Length; i++)
        {
            data.Append(((i == 0) ? "" : "*") + RecordSurvivalTimes[i].ToString());
        }
        data.Append(sep);
        // Each percent gets a trailing '*', unlike the lists above.
        for (int i = 0; i < StatsPanel.Instance.percents.Length; i++)
        {
            data.Append(StatsPanel.Instance.percents[i].ToString() + "*");
        }
        data.Append(sep);
        data.Append(LevelTries);
        data.Append(sep);
        data.Append(PromotionPanel.Instance.GetPromotionInfo());
        data.Append(sep);
        // Both copies receive the same encrypted text.
        string encrypted = RijndaelHelper.Instance.Encrypt(data.ToString());
        PlayerPrefs.SetString("data", encrypted);
        PlayerPrefs.Save();
        GamePreloader.Instance.SaveState(encrypted);
    }

    /// <summary>
    /// Starts a round, or resumes one when gamePaused is set; resuming costs no energy.
    /// </summary>
    public void PlayGame(bool isChallenge)
    {
        Debug.Log("PlayGame" + gamePaused);
		if (!gamePaused)
		{
			// Out of energy: a rated player is sent to the shop's energy item with an error, while
			// an unrated player just returns; ShowGui offers rate-us instead of the main page in
			// that state.
			if (Energy <= 0)
			{
                Instance.hardcore = false;
                if (rated)
                {
                    Instance.ShowShop(0, 0);
                    mNotification.Instance.ShowError("No energy");
                    mAudioManager.Instance.PlayGui(10);
                    MainPanel.Instance.ShowBack(true);
                }
                
                return;
			}

            ChallengePage.Instance.triedToPlay = -10;
            // Only Level above 0 spends energy; level index 0 is free and shows no level banner.
            if (Instance.Level > 0)
			{
				// Challenges 1, 2 and 3 switch the dragon into their own modes before the round
				// starts.
				if (isChallenge && Spawner.Instance.currentChallenge == 2)
				{
					DragonContoller.Instance.PrepareForRush();
				}
                else if (isChallenge && Spawner.Instance.currentChallenge == 1)
                {
                    DragonContoller.Instance.PrepareForZombies();
                }
                else if (isChallenge && Spawner.Instance.currentChallenge == 3)
                {
                    DragonContoller.Instance.PrepareForMadFlappy();
                }
                else if (!isChallenge)
                {
                    if (hardcore)
                    {
                        // Every tenth level, where (index + 1) % 10 is 0, takes its title from
                        // LevelDetailsPanel; others show "Level n", 1-based. Example: index 9 is
                        // the tenth, so it gets the named title.
                        if((HardcoreLevel + 1) % 10 == 0)
                            mNotification.Instance.Show(LevelDetailsPanel.Instance.GetName(Instance.HardcoreLevel) + (Instance.hardcore  ? " - Hard" : ""));
                        else
                            mNotification.Instance.Show("Level " + (HardcoreLevel + 1) + " - Hard");
                    }
                    else
                    {
                        if((CurrentLevel + 1) % 10 == 0)
                        mNotification.Instance.Show(LevelDetailsPanel.Instance.GetName(Instance.Level));
                        else
                        mNotification.Instance.Show("Level " + (CurrentLevel + 1));
                    }
                }
                if (isChallenge)
                {
                    mNotification.Instance.Show(LevelDetailsPanel.Instance.GetChallengeName(-Spawner.Instance.currentChallengeUnmod - 1));
                }
				// Every start past the first level costs one energy, challenges included.
				Energy--;
				// Dropping from the full 6 to 5 starts the energy clock; below that CheckRefill is
				// already advancing it.
				if (Energy == 5)
				{
					energyUsed = DateTime.Now;
				}
                ResendLocalNotifications();
                // Bursts at the ball whose index is the new count, e.g. 4 → 3 bursts at
                // energyBalls[3].
                Instance.particlesOnBuy.transform.position = MainPanel.Instance.energyBalls[Energy].transform.position;
                Instance.particlesOnBuy.color = Color.yellow;
                Instance.particlesOnBuy.Burst();

                // Levels 2, 4 and 6 leave blockSubBars as it is.
                if (level != 2 && level != 4 && level != 6)
                    MainPanel.Instance.blockSubBars = 1.0f;
			}
            mAudioManager.Instance.PlayGui(7);
		}
        // Common to start and resume: animation back on, menu hidden and the pause button shown.
        DragonContoller.Instance.animator.enabled = true;
        Shown = false;
        PauseButtonPanel.Instance.Show(true);
        MainPanel.Instance.showButtons(false);
        
		this.isChallenge = isChallenge;
        // The mad flappy challenge, index 3, hides the rune buttons.
        ItemsPanel.Instance.Show(Spawner.Instance.currentChallenge != 3);
		MainPanel.Instance.ShowBack(true);
		// Resuming restores cutscene music when a cutscene was running and skips the start logic
		// below.
		if (gamePaused)
		{
            if (cutscene)
            {
                mAudioManager.Instance.SetMusicType(mAudioManager.MusicType.Cutscene);
            }
			Logic.GameResume();
			gamePaused = false;
		}
		else
		{
            if (!isChallenge)
            {
                // Only normal and hard levels count tries, which are reported and reset on a win.
                LevelTries++;
            }
            // A normal level with a cutscene lets the cutscene start the game, so GameStart is
            // called here only when none plays.
            if (isChallenge || hardcore || !Cutscenes.Instance.PlayCutscene(CurrentLevel))
            {
                
                DragonContoller.Instance.unblockLastHead = true;
                Logic.GameStart();
                DailyQuestInGame.Instance.Show();
            }
			if(page!= -1)
				Pages[page].Show(false);
			// page -1 sends presses to the in-round branches of the press handler.
			page = -1;
			background = false;
            MainPanel.Instance.SetGameProgess(level);
            gamePaused = false;
		}
    }

    public override void OnGameStart()
    {
        base.OnGameStart();
        SettingsPanel.Instance.Show(false);
    }
    public override void OnGameResume()
    {
        base.OnGameResume();
        SettingsPanel.Instance.Show(false);
    }

    /// <summary>
    /// True while the menu or pause screen is up; PlayGame clears it.
    /// </summary>
    public bool Shown;

    /// <summary>
    /// With fromGame set, pauses the round behind the pause screen; otherwise returns to the main
    /// menu page, or to the rate-us offer when energy is gone and the game is not rated.
    /// </summary>
    public void ShowGui(bool fromGame)
	{
        if (fromGame)
        {
            DragonContoller.Instance.animator.enabled = false;
        }
        SettingsPanel.Instance.Show(true);
        PauseButtonPanel.Instance.Show(false);
		// Menu return past the first level shows the rune buttons.
		if (level != 0 && !fromGame)
		{
			ItemsPanel.Instance.Show(true);
        }

        Shown = true;
		// gamePaused marks the round as suspended, which later makes PlayGame resume instead of
		// starting.
		gamePaused = fromGame;
		if(gamePaused)
			Logic.GamePause();

        mAudioManager.Instance.SetMusicType(mAudioManager.MusicType.menu);
		if (!fromGame)
		{
			// Out of energy and never rated: rate-us replaces the main page.
			if (Instance.Energy <= 0 && !Instance.rated)
			{
				MainPanel.Instance.ShowBack(false);
				Instance.ShowRateUs();
			}
			else
			{
				page = (int)PAGE.Main;
				Pages[page].Show(true);
				background = true;
			}
		}
		else
		{
			PauseScreen.Instance.Show(!SocialRewardPanel.Instance.IsShowing());
		}
	}
	
	/// <summary>
	/// Scales the table entry by upgrade [4, 1], truncating: index 2 with a 1.5 multiplier gives 75
	/// × 1.5 = 112.
	/// </summary>
	public int GetLevelReward(int level)
	{
		return (int)(levelReward[level] * UpgradesPage.Instance.upgrades[4, 1].GetCurrentValue());
	}
	
	/// <summary>
	/// Ends a round once, ignoring later calls: records analytics, advances progress on a win, pays
	/// souls, saves, then shows the end screen a second later.
	/// </summary>
	public void EndOfRound(bool win)
	{
        if (GameEnded)
            return;
        MainPanel.Instance.SetLevelProgress(1);
        if (SpecialTutorial == "LifePotion" || SpecialTutorial == "ManaPotion" || SpecialTutorial == "TimeStop")
        {
            showTutorial = false;
        }
		Debug.Log("EndOfRound");
		// Each of the four holders gets ForceOff 100.
		DragonContoller.Instance.Holders[0].GetComponent<Holder>().ForceOff = 100;
		DragonContoller.Instance.Holders[1].GetComponent<Holder>().ForceOff = 100;
		DragonContoller.Instance.Holders[2].GetComponent<Holder>().ForceOff = 100;
		DragonContoller.Instance.Holders[3].GetComponent<Holder>().ForceOff = 100;
		GameEnded = true;
		DragonContoller.Instance.ReleaseCurrentHead();
		PauseButtonPanel.Instance.Show(false);

        // Tutorials whose names start with "Upgrades" survive into the end screen, where their
        // first step points at the stop button; all others are cleared.
        if (SpecialTutorial == null || SpecialTutorial.Length < 8 || SpecialTutorial.Substring(0, 8) != "Upgrades")
        {
            showTutorial = false;
            showFinger = false;
            SpecialTutorial = "";
        }

        if (GamePreloader.Instance != null && HUDFPS.Instance != null)
        {
            Analytics.CustomEvent("FPS",
              new Dictionary<string, object>
              {
			        { "level",  (isChallenge ? -Spawner.Instance.currentChallenge : level).ToString()},
                    { "fps", (int)HUDFPS.Instance.GetAvgFps() }
                      
              });
        }

        int reward = 0;
        string score = "";
        if (isChallenge)
        {
            // Challenges always count as won and pay their reward counter.
            win = true;
            mAudioManager.Instance.SetMusicType(mAudioManager.MusicType.endOfRound);
            if (Spawner.Instance.currentChallenge == 0)
            {
                reward = Spawner.Instance.previousReward;
            }
            else if (Spawner.Instance.currentChallenge == 1)
            {
                reward = Spawner.Instance.previousReward;
            }
            else if (Spawner.Instance.currentChallenge == 2)
            {
                reward = Spawner.Instance.previousReward;
            }
            else if (Spawner.Instance.currentChallenge == 3)
            {
                reward = Spawner.Instance.previousReward;
            }
            else if (Spawner.Instance.currentChallenge == 4)
            {
                reward = Spawner.Instance.previousReward;
            }
            // Keeps a new best before the score string is built.
            ProcessChallengeTimes();
            score = GetScoreString();
            Analytics.CustomEvent(LevelDetailsPanel.Instance.GetChallengeName(-Spawner.Instance.currentChallengeUnmod - 1),
              new Dictionary<string, object>
              {
			        { "level",  (level +1).ToString()},
			        { "score",  (long)(Spawner.Instance.survivalTime * 100)}
              });
        }
        else if (win)
        {
			Analytics.CustomEvent(hardcore ? "Hardcore" : "Level",
			  new Dictionary<string, object>
			  {
			  	{ "level",  (level +1).ToString()},
			  	{ "tries",  LevelTries},
			  });
			LevelTries = 0;
            mAudioManager.Instance.SetMusicType(mAudioManager.MusicType.endOfRound);
            // A hard win advances HardcoreLevel, a normal one advances Level, each clamped to 50.
            if (!isChallenge)
            {
                if (hardcore)
                {
                    HardcoreLevel = Mathf.Clamp(HardcoreLevel + 1, 0, 50);
                }
                else
                {
                    Level = Mathf.Clamp(Level + 1, 0, 50);
                    // First reaching Level 4 shows the banner now; later sessions show it from
                    // Start.
                    if (Level == 4)
                    {
                        ShowBanner();
                    }
                }
                
            }
            MainPanel.Instance.SetGameProgess(Level);
            // Pays for the level just cleared, whose index is the new value minus one. Example:
            // normal win at Level 4 makes Level 5 and pays GetLevelReward(4), 125 times the
            // multiplier; a hard win pays double.
            reward = GetLevelReward(hardcore ? HardcoreLevel - 1 : Level - 1) * (instance.hardcore ? 2 : 1);
            AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.Campaign, 1);
        }
        else
        {
            mAudioManager.Instance.SetMusicType(mAudioManager.MusicType.endOfRoundLost);
        }
        
		if(!isChallenge)
		{
			// Adds to the field directly, so the achievement credit is passed by hand on the next
			// line. The multikill bonus needs a highest kill count of at least 5: 7 kills with a
			// multiplier of 1 adds 70.
			souls += reward + (int)(MultikillPanel.Instance.highestKillCount >= 5 ? MultikillPanel.Instance.highestKillCount * 10 * UpgradesPage.Instance.upgrades[4, 1].GetCurrentValue() : 0);
            AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.GatherSouls, reward + (int)(MultikillPanel.Instance.highestKillCount >= 5 ? MultikillPanel.Instance.highestKillCount * 10 * UpgradesPage.Instance.upgrades[4, 1].GetCurrentValue() : 0));
        }
        else
        {
            // Challenges add only the multikill bonus here; their reward counter goes to the end
            // panel as part of the shown amount.
            souls += (int)(MultikillPanel.Instance.highestKillCount >= 5 ? MultikillPanel.Instance.highestKillCount * 10 * UpgradesPage.Instance.upgrades[4, 1].GetCurrentValue() : 0);
            AchievementsPage.Instance.AddAchievementState(AchievementsPage.ACH.GatherSouls, (int)(MultikillPanel.Instance.highestKillCount >= 5 ? MultikillPanel.Instance.highestKillCount * 10 * UpgradesPage.Instance.upgrades[4, 1].GetCurrentValue() : 0));
        }
        // Saves before the one-second delay, so the new progress is stored even if the end screen
        // never appears.
        SaveSettings();
        StartCoroutine(ShowPanelLate(true, win, reward + (int)(MultikillPanel.Instance.highestKillCount >= 5 ? MultikillPanel.Instance.highestKillCount * 10 * UpgradesPage.Instance.upgrades[4, 1].GetCurrentValue() : 0), score, 0));
    }
	
	/// <summary>
	/// Waits a second before showing the end screen; callers pass 0 as the record.
	/// </summary>
	IEnumerator ShowPanelLate(bool show, bool win, int reward, string score, int record)
	{
		yield return new WaitForSeconds(1.0f);
        EndScreenPanel.Instance.ShowWin(show, win, reward, score, record);
    }

    /// <summary>
    /// Keeps the best result per challenge; challenge 4 is measured by its reward counter rather
    /// than time, and a record is replaced only by a larger value.
    /// </summary>
    public void ProcessChallengeTimes()
    {
        int chal = Spawner.Instance.currentChallenge;
        float value = chal == 4 ? Spawner.Instance.previousReward : Spawner.Instance.survivalTime;
        if (value > RecordSurvivalTimes[chal])
        {
            RecordSurvivalTimes[chal] = value;
        }
    }
	/// <summary>
	/// Formats seconds as mm:ss:hh. With rich set, the colons get a blinking alpha tag. Example:
	/// 75.5 without rich gives "01:15:50".
	/// </summary>
	public string GetFullTime(float time, bool rich = true)
	{
        
        string mins, secs, hundredths;
		mins = ((int)time / 60).ToString();
		while (mins.Length < 2)
			mins = mins.Insert(0, "0");
		// Maps Timer.lTime from 0..1 to an alpha byte from 0 to 158 in two-digit hex; 1 gives 158,
		// "9E".
		string colonAlpha = ((int)(Mathf.Lerp(0, 0.62f, Timer.Instance.lTime) * 256)).ToString("X");
		if (colonAlpha.Length < 2)
			colonAlpha = colonAlpha.Insert(0, "0");
		if(rich)
			mins += "<color=#FFFFFF" + colonAlpha + ">:</color>";
		else
			mins += ":";
		// Seconds past the whole minute, zero-padded to two digits.
		secs = ((int)time - ((int)time / 60) * 60).ToString();
		if (secs.Length < 2)
			secs = secs.Insert(0, "0");
		mins += secs;
		if(rich)
			mins += "<color=#FFFFFF" + colonAlpha + ">:</color>";
		else
			mins += ":";
		// Fraction digits taken from the printed remainder, with a "0." or "0," prefix removed for
		// either decimal separator, then padded or cut to two. Example: 0.5 → "5" → "50".
		hundredths = (time - (int)time).ToString().Replace("0.", string.Empty).Replace("0,", string.Empty);
		while (hundredths.Length < 2)
			hundredths = hundredths.Insert(hundredths.Length, "0");
		hundredths = hundredths.Substring(0, 2);
		mins += hundredths;

        return mins;
    }

    /// <summary>
    /// Hours, then minutes padded to two digits, with a blinking colon: 3725 seconds gives "1:02".
    /// </summary>
    public string GetPartTime(float time)
    {
        string result = ((int)time / 3600).ToString();
        time -= (int)time / 3600 * 3600;
        string colonAlpha = ((int)(Mathf.Lerp(0, 0.62f, Timer.Instance.lTime) * 256)).ToString("X");
        if (colonAlpha.Length < 2)
            colonAlpha = colonAlpha.Insert(0, "0");
        result += "<color=#FFFFFF" + colonAlpha + ">:</color>";
        result += ((int)time / 60 > 9) ? "" : "0";
        result += ((int)time / 60);
        return result;
    }
    /// <summary>
    /// Minutes, then seconds padded to two digits, with a blinking colon: 125 seconds gives "2:05".
    /// </summary>
    public string GetPartTimeWithSecs(float time)
    {
        string result = ((int)time / 60).ToString();
        time -= (int)time / 60 * 60;
        string colonAlpha = ((int)(Mathf.Lerp(0, 0.62f, Timer.Instance.lTime) * 256)).ToString("X");
        if (colonAlpha.Length < 2)
            colonAlpha = colonAlpha.Insert(0, "0");
        result += "<color=#FFFFFF" + colonAlpha + ">:</color>";
        result += ((int)time > 9) ? "" : "0";
        result += ((int)time);
        return result;
    }
    /// <summary>
    /// Returns to menu music after 25 seconds for zero stars, otherwise after 10.
    /// </summary>
    IEnumerator DelayChangeMusic(int stars)
	{
		
        yield return new WaitForSeconds(stars == 0 ? 25f : 10f);
        mAudioManager.Instance.SetMusicType(mAudioManager.MusicType.menu);
    }
	
	private void Unlock()
	{
	}

	private void Reset()
	{
	}
	
	/// <summary>
	/// Fades and quits the application.
	/// </summary>
	public void Exit()
	{
		StartCoroutine("FadeAndExit");
	}
	
	/// <summary>
	/// Waits while paused with time still running, then restores timeScale so the scaled 1.5 second
	/// wait can finish before quitting.
	/// </summary>
	private IEnumerator FadeAndExit()
	{
		while(gamePaused && Time.timeScale > 0)
		{
			yield return null;
		}
        Time.timeScale = 1.0f;
        BlackBackground.Instance.Fade = true;
		yield return new WaitForSeconds(1.5f);
		Application.Quit();
	}

    public void PlayCutscene(string name)
    {
        
    }

    /// <summary>
    /// Values index the Pages array; page -1 stands for no page, during a round.
    /// </summary>
    public enum PAGE
    {
        Main = 0,
        LevelSelection,
        Shop,
        Upgrades,
        Achievements,
        Credits
    }
}
