/*
 * Runs the menu and garage screen in Unity. On Start it sets the layout for the screen aspect and
 * fills the localized texts, then picks one way in from GameController flags and PlayerPrefs keys:
 * the outro, the map after a finished section, the map on a first tutorial run, a plain fade-in,
 * or the intro. Transitions tween the alpha of the black fadeSprite with LeanTween, so objects are
 * switched while the overlay is opaque. The shared uiBlocked flag is raised when those tweens
 * start and cleared when they complete, and most button handlers return early while it is set.
 * Tutorial progress is the presence of the tutorialStep1, tutorialStep2 and tutorialStep3 keys.
 */
using System;
using UnityEngine;
using TMPro;

public class MenuUIController : MonoBehaviour
{
    /// <summary>
    /// ShowUpdateWindow tweens playBtn and mapBtn up to y 9. HideUpdateWindow brings them back to
    /// mapPlayBtnShowY, and HideQuitWindow reactivates them.
    /// </summary>
    [Space(5), Header("Garage UI Elemets")]
    public GameObject playBtn;
    public GameObject mapBtn;
    [Space(5)]
    public GameObject carBody;

    [Space(15)]
    public tk2dUIItem toGameButton;

    [Space(15), Header("Update Window")]
    public GameObject updateInfoWindow;

    /// <summary>
    /// The quit window slides between updateWindowShowY * 0.7 and y 7.75. Its fader's alpha is
    /// tweened between 0 and 0.65 while its RGB is kept.
    /// </summary>
    [Space(15), Header("Quit Window")]
    public GameObject quitWindow;
    public tk2dTiledSprite quitWindowFader;

    /// <summary>
    /// The settings and instruction backgrounds keep the RGB cached in Start; only their alpha is
    /// animated.
    /// </summary>
    [Space(15), Header("Setting screen")]
    public GameObject settingsScreen;
    public tk2dTiledSprite settingsBackgroundSprite;
    public GameObject settingsWindow;
    public GameObject lang1;
    public GameObject lang2;

    [Space(15), Header("Instruction screen")]
    public GameObject instructionScreen;
    public tk2dTiledSprite instructionBackgroundSprite;
    public GameObject instructionWindow;
    public tk2dUIScrollableArea instructionTextScrollArea;

    [Space(15), Header("Map")]
    public GameObject map;
    public MapController mapController;
    /// <summary>
    /// Black overlay shared by every fade method. Each update writes Color.black with the tweened
    /// alpha, so 1 is opaque black and 0 is transparent.
    /// </summary>
    public tk2dSprite fadeSprite;

    [Space(15), Header("Texts")]
    public TextMeshPro playerMoneyText;
    public TextMeshPro stageText;
    public TextMeshPro playBtnText, mapBtnText, garageBtnText;
    public TextMeshPro updateWindowHeaderText, updateWindowInfoText;
    public TextMeshPro settingsWindowHeaderText, languageText;
    public TextMeshPro instructionBtnText, instructionWindowHeaderText, instructionsText;
    public TextMeshPro quitWindowHeaderText, quitText, quitBtnText, endInfoText;

    [Space(15), Header("Music Controller")]
    public MenuMusicController menuMusicController;
    public GarageController garageController;

    [Space(15)]
    public tk2dSprite musicBtnBg;
    public GameObject disabledMusicGO;
    public tk2dSprite soundBtnBg;
    public GameObject disabledSoundGO;

    /// <summary>
    /// True while a transition runs. BlockUI sets it, usually from a tween's start callback or at
    /// the top of a handler, and UnblockUI clears it on completion. Quit, the quit, update,
    /// settings and instruction window handlers, the language arrows and MoveCarDown all return
    /// without acting while it is true.
    /// </summary>
    [Space(15)]
    public bool uiBlocked;

    /// <summary>
    /// Each blocker is activated when its screen opens and deactivated at the start of hiding: the
    /// garage one for settings, the other for instructions.
    /// </summary>
    [Space(15)]
    public GameObject UiBlockerGarageSettings;
    public GameObject UiBlockerSettingsInstructions;

    [Space(15)]
    public GameObject introGO;
    public GameObject introSkipBtnGO;
    public TypeWriterEffect introTypeWriter;
    public TextMeshPro introText;

    public GameObject outroGO;
    public GameObject outroSkipBtnGO;
    public TypeWriterEffect outroTypeWriter;
    public TextMeshPro outroText;

    [Space(15)]
    public GameObject fuelTutorialLeftArrow;
    public GameObject fuelTutorialRightArrow;
    public GameObject buyBtnTutorialLeftArrow;
    public GameObject buyBtnTutorialRightArrow;
    public GameObject playBtnTutorialLeftArrow;
    public GameObject playBtnTutorialRightArrow;
    public GameObject bgGO;
    public GameObject sheetGO;
	
	/// <summary>
	/// Positioned only through SetCurrentCheckPoint.
	/// </summary>
	public GameObject currentCheckpoint;
	
	/// <summary>
	/// NotEnoughtMoneyAnim scales moneyTextGO and recolors moneyText.
	/// </summary>
	public GameObject moneyTextGO;
    public TextMeshPro moneyText;
	
    private GameController gameController;

    /// <summary>
    /// The map state that FadeOut applies once the overlay is opaque. ShowMap and HideMap set it
    /// before calling FadeMap.
    /// </summary>
    private bool showMap;
	/// <summary>
	/// Target local y for the play and map buttons when the update window closes. It is fixed at
	/// 2.72 in Start.
	/// </summary>
	private float mapPlayBtnShowY;
    /// <summary>
    /// Target local y for the update window. The quit window uses 0.7 of it. Start derives it from
    /// the aspect ratio.
    /// </summary>
    private float updateWindowShowY;

    /// <summary>
    /// Which of the two stacked language sprites is drawn above the other (sorting order 15 against
    /// 14). It flips after every completed slide.
    /// </summary>
    private bool isLang2OnTop = true;
    private tk2dSprite lang1Sprite;
    private tk2dSprite lang2Sprite;
    /// <summary>
    /// Cached in Start and then mutated by the fades, so the last alpha written carries over to the
    /// next open or close.
    /// </summary>
    private Color settingsBgColor;
    private Color instructionBgColor;

    /// <summary>
    /// GameController must be found before SetText, because SetText reads actualLevel,
    /// actualSection and gameFinished from it. The sprite and color caches must be filled before
    /// any fade or language method runs.
    /// </summary>
    private void Start()
    {
        mapPlayBtnShowY = 2.72f;
        updateWindowShowY = 2.4f;

        // When the aspect is wider than 16:9 the update window height scales with it. For example,
        // 2160x1080 gives an aspect of 2.0 and a height of about 2.7.
        float aspect = (float)Screen.width / Screen.height;
        if (aspect > 16f / 9f)
        {
            updateWindowShowY = 1.34999f * aspect;
        }

        // 37/18 (about 2.056) is also wider than 16:9, so the branch above runs first and is
        // overridden here. For example, 2340x1080 (about 2.17) gives a height of 1.8 and enlarges
        // the four root objects to 1.2.
        if (aspect >= 37f / 18f)
        {
            updateWindowShowY = 1.8f;
            bgGO.gameObject.transform.localScale = new Vector2(1.2f, 1.2f);
            sheetGO.gameObject.transform.localScale = new Vector2(1.2f, 1.2f);
            outroGO.gameObject.transform.localScale = new Vector2(1.2f, 1.2f);
            introGO.gameObject.transform.localScale = new Vector2(1.2f, 1.2f);
        }

        lang1Sprite = lang1.GetComponent<tk2dSprite>();
        lang2Sprite = lang2.GetComponent<tk2dSprite>();
        settingsBgColor = settingsBackgroundSprite.color;
        instructionBgColor = instructionBackgroundSprite.color;

        // InitText is called on the controller before SetText fills this screen's labels from
        // LocalizationManager.
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        gameController.InitText();
        SetText();
        InitLanguageSprite();

        // The balance is loaded first, so the label then shows the stored value.
        MoneyController.GetPlayerMoney();
        UpdatePlayersMoneyText();

        menuMusicController.InitMusic();
        SetMusicSoundButtonSprites();

        // The intro is shown by default until FadeFromIntroToMap stores the showIntro key as
        // false.
        bool showIntro = true;
        if (PlayerPrefs.HasKey("showIntro"))
        {
            showIntro = PlayerPrefsX.GetBool("showIntro");
        }

        if (mapController.gameController == null)
        {
            mapController.gameController = gameController;
        }

        // The first matching branch wins. Writing the gameFinished key here makes the outro play
        // once, and while that key exists the showMap branch is skipped as well. A player who has
        // seen the intro but lacks tutorialStep1 goes straight to the map with its tutorial
        // arrows. A player past that step gets a plain fade-in, and anyone else gets the intro.
        if (gameController.gameFinished && !PlayerPrefs.HasKey("gameFinished"))
        {
            PlayerPrefsX.SetBool("gameFinished", true);
            FadeOutMenuFaderForOutro();
        }
        else if (gameController.showMap && !PlayerPrefs.HasKey("gameFinished"))
        {
            FadeOutMenuFaderOnStart();
            mapController.MapSectionFinished();
        }
        else if (!showIntro && !PlayerPrefs.HasKey("tutorialStep1"))
        {
            FadeOutMenuFaderToMapOnStart();
            menuMusicController.InitMusic();
            SetMusicSoundButtonSprites();
        }
        else if (!showIntro)
        {
            FadeOutMenuFaderOnStart();
            menuMusicController.InitMusic();
            SetMusicSoundButtonSprites();
        }
        else
        {
            FadeOutMenuFaderForIntro();
        }
    }

    /// <summary>
    /// Unity calls OnEnable before Start on first activation and again on every re-enable. It
    /// refreshes the controller reference and the money label each time.
    /// </summary>
    private void OnEnable()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        playerMoneyText.text = MoneyController.playerMoney.ToString();
    }
	
	/// <summary>
	/// Returns while moneyTextGO is still tweening, so repeated presses do not stack scale tweens.
	/// One ping-pong loop takes the text to 1.45 times its size and back. The text is tinted red
	/// when the tween starts and set to the second color when it completes.
	/// </summary>
	public void NotEnoughtMoneyAnim()
	{
		if (LeanTween.isTweening(moneyTextGO))
        {
          return;
        }
		LeanTween.scale(moneyTextGO, Vector3.one * 1.45f, 0.25f).setRecursive(true).setLoopPingPong(1).setOnStart(() => 
		{
			moneyText.color = new Color32(193, 31, 20, 255); 
		}).setOnComplete(() => 
        {
              moneyText.color = new Color32(221, 188, 138, 255); 
		});
	}

    public void SetCurrentCheckPoint(Vector2 position)
    {
        currentCheckpoint.transform.position = position;
    }

	/// <summary>
	/// The click plays before the state check, so it sounds both when switching on and off. The
	/// GameProperties flag, the background music, the button sprite and disabledMusicGO are then
	/// flipped together.
	/// </summary>
	public void TurnOnOffMusic()
    {
        menuMusicController.PlayClickSound();
        if (GameProperties.isMusicEnabled)
        {
            GameProperties.TurnOnMusic(false);
            menuMusicController.StopBackgroundMusic();

            musicBtnBg.SetSprite(Utils.settingOffBtn);
            disabledMusicGO.SetActive(true);
        }
        else
        {
            GameProperties.TurnOnMusic(true);
            menuMusicController.PlayBackgroundMusic();

            musicBtnBg.SetSprite(Utils.settingOnBtn);
            disabledMusicGO.SetActive(false);
        }
    }

    /// <summary>
    /// Same as the music toggle, except no audio is started or stopped here; only the
    /// GameProperties sound flag and the button visuals change.
    /// </summary>
    public void TurnOnOffSounds()
    {
        menuMusicController.PlayClickSound();
        if (GameProperties.isSoundsEnabled)
        {
            GameProperties.TurnOnSounds(false);

            soundBtnBg.SetSprite(Utils.settingOffBtn);
            disabledSoundGO.SetActive(true);
        }
        else
        {
            GameProperties.TurnOnSounds(true);

            soundBtnBg.SetSprite(Utils.settingOnBtn);
            disabledSoundGO.SetActive(false);
        }
    }

    /// <summary>
    /// Brings both buttons in line with the current GameProperties flags without changing them.
    /// Start calls it after InitMusic.
    /// </summary>
    public void SetMusicSoundButtonSprites()
    {
        if (GameProperties.isMusicEnabled)
        {
            musicBtnBg.SetSprite(Utils.settingOnBtn);
            disabledMusicGO.SetActive(false);
        }
        else
        {
            musicBtnBg.SetSprite(Utils.settingOffBtn);
            disabledMusicGO.SetActive(true);
        }

        if (GameProperties.isSoundsEnabled)
        {
            soundBtnBg.SetSprite(Utils.settingOnBtn);
            disabledSoundGO.SetActive(false);
        }
        else
        {
            soundBtnBg.SetSprite(Utils.settingOffBtn);
            disabledSoundGO.SetActive(true);
        }
    }

    /// <summary>
    /// Converts a zero-based index into one-based localization keys. For example, windowID 0 reads
    /// "UPG_1" for the header and "UPG_1_DESC" for the body.
    /// </summary>
    public void SetUpdateWindowText(int windowID)
    {
        windowID++;
        string headerId = "UPG_" + windowID;
        updateWindowHeaderText.text = LocalizationManager.instance.GetText((headerId));
        string infoId = "UPG_" + windowID + "_DESC";
        updateWindowInfoText.text = LocalizationManager.instance.GetText((infoId));
    }

    /// <summary>
    /// Rebuilds the stage label from the controller's current level and section. For example, level
    /// 2, section 3 gives the STAGE text followed by " 2-3". The result is also printed to the
    /// console.
    /// </summary>
    public void ResetStageText()
    {
        stageText.text = LocalizationManager.instance.GetText(LString.STAGE) + " " + gameController.actualLevel + "-" + gameController.actualSection;
        print(stageText.text);
    }

    /// <summary>
    /// Rewrites every label from LocalizationManager. It runs in Start and again from
    /// ChangeLanguage after each language switch.
    /// </summary>
    private void SetText()
    {
        stageText.text = LocalizationManager.instance.GetText(LString.STAGE) + " " + gameController.actualLevel + "-" + gameController.actualSection;
        mapBtnText.text = LocalizationManager.instance.GetText(LString.MAP);
        playBtnText.text = LocalizationManager.instance.GetText(LString.PLAY1);
        garageBtnText.text = LocalizationManager.instance.GetText(LString.GARAGE);
        settingsWindowHeaderText.text = LocalizationManager.instance.GetText(LString.SETTINGS);
        languageText.text = LocalizationManager.instance.GetText(LString.LANGUAGE);
        instructionBtnText.text = LocalizationManager.instance.GetText(LString.INSTRUCTIONS);
        instructionWindowHeaderText.text = LocalizationManager.instance.GetText(LString.INSTRUCTIONS);
        // The instructions body is two localized blocks separated by one blank line (two
        // newlines).
        instructionsText.text = LocalizationManager.instance.GetText(LString.INSTRUCTIONSTEXT) + Environment.NewLine +
                                Environment.NewLine + LocalizationManager.instance.GetText(LString.CONTROLSTEXT);
        quitWindowHeaderText.text = LocalizationManager.instance.GetText(LString.QUIT);
        quitBtnText.text = LocalizationManager.instance.GetText(LString.QUIT);
        quitText.text = LocalizationManager.instance.GetText(LString.AREYOUSURE);
        endInfoText.text = LocalizationManager.instance.GetText(LString.ENDGAME);

        // The intro text is written only while the showIntro key is absent, that is, until the
        // intro has been left once. The outro text is written only once the game is finished.
        if (!PlayerPrefs.HasKey("showIntro")){
            introText.text = LocalizationManager.instance.GetText(LString.INTRO);
        }

        if (gameController.gameFinished)
        {
            outroText.text = LocalizationManager.instance.GetText(LString.OUTRO);
        }
    }

    /// <summary>
    /// Both stacked sprites start on the current language, so the carousel looks right whichever
    /// one is on top.
    /// </summary>
    private void InitLanguageSprite()
    {
        lang1Sprite.SetSprite(Utils.langSpriteNames[Utils.languageIdx]);
        lang2Sprite.SetSprite(Utils.langSpriteNames[Utils.languageIdx]);
    }

    public void UpdatePlayersMoneyText()
    {
        playerMoneyText.text = MoneyController.playerMoney.ToString();
    }

    /// <summary>
    /// Passed as a method group to LeanTween start callbacks as well as called directly.
    /// </summary>
    private void BlockUI()
    {
        uiBlocked = true;
    }

    private void UnblockUI()
    {
        uiBlocked = false;
    }

    public void SkipIntro()
    {
        introTypeWriter.SkipWriting();
        introSkipBtnGO.SetActive(false);
    }

    public void SkipOutro()
    {
        outroTypeWriter.SkipWriting();
        outroSkipBtnGO.SetActive(false);
    }

    /// <summary>
    /// Together the two guards let the map open only when both the tutorialStep2 and tutorialStep3
    /// keys exist. showMap is set before FadeMap because FadeOut reads it after the darkening
    /// tween.
    /// </summary>
    public void ShowMap()
    {
        if (PlayerPrefs.HasKey("tutorialStep2") && !PlayerPrefs.HasKey("tutorialStep3"))
        {
            return;
        }

        // Not show map before first fuel purchase
        if (!PlayerPrefs.HasKey("tutorialStep2"))
        {
            return;
        }

        menuMusicController.PlayClickSound();

        showMap = true;

        mapController.InitMap();
        mapController.SetCars();
        mapController.SetUnlockedCars();

        FadeMap();
    }

    /// <summary>
    /// On the first hide (no tutorialStep1 key) the map arrows are swapped for the fuel arrows and
    /// the key is created. It is stored as false, but the checks only test that the key is present.
    /// </summary>
    public void HideMap()
    {
        menuMusicController.PlayClickSound();
        showMap = false;

        if (!PlayerPrefs.HasKey("tutorialStep1"))
        {
            mapController.SetTutorialArrows(false);
            SetFuelTutorialArrows(true);
            PlayerPrefsX.SetBool("tutorialStep1", false);
        }

        FadeMap();
    }

    /// <summary>
    /// After a 0.5 s delay the overlay clears from 1 to 0 over 0.6 s. The start callback fires once
    /// the delay ends and shows the fuel arrows before tutorialStep2, or the play arrows between
    /// tutorialStep2 and tutorialStep3.
    /// </summary>
    public void FadeOutMenuFaderOnStart()
    {
        LeanTween.value(1, 0, 0.6f).
        setOnUpdate(delegate(float a)
        {
            Color c = Color.black;
            c.a = a;
            fadeSprite.color = c;
        }).setOnStart(() => {
            BlockUI();
                if (!PlayerPrefs.HasKey("tutorialStep2"))
                {
                    SetFuelTutorialArrows(true);
                }

                if (PlayerPrefs.HasKey("tutorialStep2") && !PlayerPrefs.HasKey("tutorialStep3"))
                {
                    SetPlayBtnTutorialArrows(true);
                }
        }).setOnComplete(UnblockUI).setEase(LeanTweenType.linear).setDelay(0.5f);
    }

    /// <summary>
    /// Each pair of tutorial arrows is switched on or off together.
    /// </summary>
    public void SetPlayBtnTutorialArrows(bool enabled)
    {
        playBtnTutorialLeftArrow.SetActive(enabled);
        playBtnTutorialRightArrow.SetActive(enabled);
    }

    public void SetBuyBtnTutorialArrows(bool enabled)
    {
        buyBtnTutorialLeftArrow.SetActive(enabled);
        buyBtnTutorialRightArrow.SetActive(enabled);
    }

    public void SetFuelTutorialArrows(bool enabled)
    {
        fuelTutorialLeftArrow.SetActive(enabled);
        fuelTutorialRightArrow.SetActive(enabled);
    }

    /// <summary>
    /// Same 0.5 s delay and 0.6 s fade as the plain start. The map is opened and filled in the
    /// start callback, with its tutorial arrows shown, and input is blocked until the overlay is
    /// clear.
    /// </summary>
    public void FadeOutMenuFaderToMapOnStart()
    {
        LeanTween.value(1, 0, 0.6f).
        setOnUpdate(delegate (float a) {
            Color c = Color.black;
            c.a = a;
            fadeSprite.color = c;
        }).setOnStart(() => {
            BlockUI();
            mapController.map.SetActive(true);
            mapController.InitMap();
            mapController.SetCars();
            mapController.SetUnlockedCars();
            mapController.SetTutorialArrows(true);
        }).setOnComplete(() => {
            UnblockUI();
        }).setEase(LeanTweenType.linear).setDelay(0.5f);
    }

    /// <summary>
    /// The intro and its skip button are activated when the fade starts, after a 0.4 s delay.
    /// Typing begins only once the overlay is fully clear.
    /// </summary>
    public void FadeOutMenuFaderForIntro()
    {
        LeanTween.value(1, 0, 0.6f).
            setOnUpdate(delegate (float a) {
            Color c = Color.black;
            c.a = a;
            fadeSprite.color = c;
        }).setOnStart(() => {
            BlockUI();
            introGO.SetActive(true);
            introSkipBtnGO.SetActive(true);
        }).setOnComplete(() => 
        {
            introTypeWriter.StartTyping();
        }).setEase(LeanTweenType.linear).setDelay(0.4f);            
    }

    /// <summary>
    /// Runs in two stages. The overlay darkens over 0.6 s, and after a further 0.15 s the second
    /// tween's start callback swaps the intro for the map while the screen is still black. The
    /// overlay is clear and input unblocked about 1.35 s after the call.
    /// </summary>
    public void FadeFromIntroToMap()
    {
        LeanTween.value(0, 1, 0.6f).
        setOnUpdate(delegate (float a) {
            Color c = Color.black;
            c.a = a;
            fadeSprite.color = c;
        }).setOnStart(() => {
            BlockUI();
        }).setOnComplete(() => 
        {
            LeanTween.value(1, 0, 0.6f).
            setOnUpdate(delegate (float a) {
                Color c = Color.black;
                c.a = a;
                fadeSprite.color = c;
            })
            .setDelay(0.15f).setOnStart(() => 
            {
                // Storing this key stops later Starts from choosing the intro and stops SetText
                // from writing the intro text.
                PlayerPrefsX.SetBool("showIntro", false);
                introGO.SetActive(false);
                introSkipBtnGO.SetActive(false);
                mapController.map.SetActive(true);
                mapController.InitMap();
                mapController.SetCars();
                mapController.SetUnlockedCars();
                mapController.SetTutorialArrows(true);
            }).setOnComplete(() => {
                UnblockUI();
            }).setEase(LeanTweenType.linear);
        }).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// The overlay is set to black at once, so nothing shows through during the 0.4 s delay before
    /// the first tween update.
    /// </summary>
    public void FadeOutMenuFaderForOutro()
    {
        fadeSprite.color = Color.black;
        LeanTween.value(1, 0, 0.6f).
            setOnUpdate(delegate (float a) {
                Color c = Color.black;
                c.a = a;
                fadeSprite.color = c;
            }).setOnStart(() => {
                BlockUI();
                outroGO.SetActive(true);
                outroSkipBtnGO.SetActive(true);
            }).setOnComplete(() => 
            {
                outroTypeWriter.StartTyping();
            }).setEase(LeanTweenType.linear).setDelay(0.4f);
    }

    /// <summary>
    /// Same two-stage timing as FadeFromIntroToMap. While black, the outro is hidden and the map is
    /// opened with its end info shown.
    /// </summary>
    public void FadeOutFromOutroToMap()
    {
        LeanTween.value(0, 1, 0.6f).
            setOnUpdate(delegate (float a) {
                Color c = Color.black;
                c.a = a;
                fadeSprite.color = c;
            }).setOnStart(() => {
                BlockUI();
            }).setOnComplete(() => 
            {
                LeanTween.value(1, 0, 0.6f).
                    setOnUpdate(delegate (float a) {
                        Color c = Color.black;
                        c.a = a;
                        fadeSprite.color = c;
                    })
                    .setDelay(0.15f).setOnStart(() => {
                        outroGO.SetActive(false);
                        outroSkipBtnGO.SetActive(false);
                        mapController.map.SetActive(true);
                        mapController.InitMap();
                        mapController.ShowEndInfo();
                        mapController.SetCars();
                        mapController.SetUnlockedCars();
                    }).setOnComplete(() => {
                        UnblockUI();
                    }).setEase(LeanTweenType.linear);
            }).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// Darkens over 0.6 s, waits 0.15 s, hides only the outro, and clears in 0.25 s, leaving the
    /// menu beneath as it was.
    /// </summary>
    public void FadeFromOutroToMenu()
    {
        LeanTween.value(0, 1, 0.6f).
            setOnUpdate(delegate (float a) {
                Color c = Color.black;
                c.a = a;
                fadeSprite.color = c;
            }).setOnStart(() => {
                BlockUI();
            }).setOnComplete(() => 
            {
                LeanTween.value(1, 0, 0.25f).
                    setOnUpdate(delegate (float a) {
                        Color c = Color.black;
                        c.a = a;
                        fadeSprite.color = c;
                    })
                    .setDelay(0.15f).setOnStart(() => {
                        outroGO.SetActive(false);
                    }).setOnComplete(() => {
                        UnblockUI();
                    }).setEase(LeanTweenType.linear);
            }).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// Darkens in 0.25 s with input blocked from the start. FadeOut then applies showMap and clears
    /// in another 0.25 s, about 0.5 s in total.
    /// </summary>
    public void FadeMap()
    {
        LeanTween.value(0, 1, 0.25f).
            setOnUpdate(delegate (float a) {
                Color c = Color.black;
                c.a = a;
                fadeSprite.color = c;
            }).setOnStart(BlockUI).setOnComplete(FadeOut).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// Runs only after FadeMap completes, so the map's activation changes while the overlay is
    /// opaque. Input is unblocked when the overlay reaches 0.
    /// </summary>
    public void FadeOut()
    {
        if (showMap)
        {
            map.SetActive(true);
        }
        else
        {
            map.SetActive(false);
        }
        LeanTween.value(1, 0, 0.25f).
            setOnUpdate(delegate (float a) {
                Color c = Color.black;
                c.a = a;
                fadeSprite.color = c;
            }).setOnComplete(UnblockUI).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// Application.Quit ends a built player and has no effect inside the editor.
    /// </summary>
    public void Quit()
    {
        if (uiBlocked)
        {
            return;
        }

        menuMusicController.PlayClickSound();
        Application.Quit();
    }

    /// <summary>
    /// The window is activated at once. It slides in from 0.25 s to 0.55 s, and the fader rises
    /// from 0 to 0.65 between 0.3 s and 0.7 s. Each tween calls UnblockUI when it finishes.
    /// </summary>
    public void ShowQuitWindow()
    {
        if (uiBlocked)
        {
            return;
        }
        menuMusicController.PlayClickSound();
        BlockUI();

        quitWindow.SetActive(true);

        // The struct copy is captured by the closure, so each update keeps the fader's RGB and
        // changes only the alpha.
        Color quitBgColor = quitWindowFader.color;
        LeanTween.value(0.0f, 0.65f, 0.4f).
            setOnUpdate(delegate (float a) {
                quitBgColor.a = a;
                quitWindowFader.color = quitBgColor;
            }).setOnStart(() => {
                BlockUI();
                quitWindowFader.gameObject.SetActive(true);
            }).setOnComplete(UnblockUI).setDelay(0.3f);

        // The target is 0.7 of the update window's height. For example, 2.4 gives 1.68, and the
        // 1.8 used on very wide screens gives 1.26.
        LeanTween.moveLocal(quitWindow,
            new Vector3(0, updateWindowShowY * 0.7f, 0), 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.25f).setOnComplete(UnblockUI);
    }

    /// <summary>
    /// The window slides up to y 7.75, the same height the update window leaves to. The fader falls
    /// from 0.65 to 0 over 0.4 s, and only on completion are the fader and window deactivated and
    /// input unblocked.
    /// </summary>
    public void HideQuitWindow()
    {
        if (uiBlocked)
        {
            return;
        }
        menuMusicController.PlayClickSound();
        BlockUI();

        LeanTween.moveLocal(quitWindow,
            new Vector3(0, 7.75f, 0), 0.3f).setEase(LeanTweenType.easeInBack);
        playBtn.SetActive(true);
        mapBtn.SetActive(true);
        Color quitBgColor = quitWindowFader.color;
        LeanTween.value(0.65f, 0.0f, 0.4f).
            setOnUpdate(delegate (float a) {
                quitBgColor.a = a;
                quitWindowFader.color = quitBgColor;
            }).setOnStart(BlockUI).setOnComplete(() => {
                UnblockUI();
                quitWindowFader.gameObject.SetActive(false);
                quitWindow.SetActive(false);
            });
    }

    /// <summary>
    /// Both buttons rise to y 9 over 0.3 s. The window is activated as the play button's tween
    /// starts, then slides down after 0.25 s and unblocks at about 0.55 s.
    /// </summary>
    public void ShowUpdateWindow()
    {
        if (uiBlocked)
        {
            return;
        }

        BlockUI();

        LeanTween.moveLocalY(playBtn, 9, 0.3f).setEase(LeanTweenType.easeInBack).
            setOnStart(() => updateInfoWindow.SetActive(true));

        LeanTween.moveLocalY(mapBtn, 9, 0.3f).setEase(LeanTweenType.easeInBack);

        LeanTween.moveLocal(updateInfoWindow,
            new Vector3(0, updateWindowShowY, 0), 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.25f).setOnComplete(UnblockUI);
    }

    /// <summary>
    /// Two tweens act on the same window. It leaves for y 7.75 by 0.3 s, and
    /// garageController.SwitchUpdate swaps its content at that moment. The return tween starts at
    /// 0.4 s, after the exit has finished, and unblocks at about 0.7 s.
    /// </summary>
    public void SwitchUpdate(int buttonIndex)
    {
        if (uiBlocked)
        {
            return;
        }

        BlockUI();

        LeanTween.moveLocal(updateInfoWindow,
            new Vector3(0, 7.75f, 0), 0.3f).setEase(LeanTweenType.easeInBack).setOnComplete(() => garageController.SwitchUpdate(buttonIndex));

        LeanTween.moveLocal(updateInfoWindow,
            new Vector3(0, updateWindowShowY, 0), 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.4f).setOnComplete(UnblockUI);
    }

    /// <summary>
    /// The window leaves at once while the buttons come back after 0.25 s. The map button's
    /// completion, at about 0.55 s, deactivates the window and clears the block, and shows the play
    /// arrows again between tutorialStep2 and tutorialStep3.
    /// </summary>
    public void HideUpdateWindow()
    {
        if (uiBlocked)
        {
            return;
        }

        BlockUI();
        LeanTween.moveLocal(updateInfoWindow,
            new Vector3(0, 7.75f, 0), 0.3f).setEase(LeanTweenType.easeInBack);

        playBtn.SetActive(true);
        mapBtn.SetActive(true);

        LeanTween.moveLocalY(playBtn, mapPlayBtnShowY, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.25f);
        LeanTween.moveLocalY(mapBtn, mapPlayBtnShowY, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.25f)
            .setOnComplete(() => {
                UpdateWindowSetFalse();
                if (PlayerPrefs.HasKey("tutorialStep2") && !PlayerPrefs.HasKey("tutorialStep3"))
                {
                    SetPlayBtnTutorialArrows(true);
                }
            });
        
    }

    /// <summary>
    /// Ends the hide sequence. After this the update window is inactive and input is accepted
    /// again.
    /// </summary>
    public void UpdateWindowSetFalse()
    {
        updateInfoWindow.SetActive(false);
        UnblockUI();
    }

    public void MapPlayButtonsSetFalse()
    {
        playBtn.SetActive(false);
        mapBtn.SetActive(false);
    }

    /// <summary>
    /// The offset is relative to the local y at call time: 0.15 up with an elastic ease over 0.7 s.
    /// MoveCarDown applies the opposite offset but is ignored while input is blocked.
    /// </summary>
    public void MoveCarUp(GameObject go)
    {
        float positionY = go.transform.localPosition.y + 0.15f;
        LeanTween.moveLocalY(go, positionY, 0.7f).setEase(LeanTweenType.easeOutElastic);
    }

    public void MoveCarDown(GameObject go)
    {
        if (uiBlocked)
        {
            return;
        }

        float positionY = go.transform.localPosition.y - 0.15f;
        LeanTween.moveLocalY(go, positionY, 0.7f).setEase(LeanTweenType.easeOutElastic);
    }

    /// <summary>
    /// The first press after tutorialStep2 removes the play arrows and writes tutorialStep3, which
    /// also lets ShowMap proceed from then on. Before tutorialStep2 exists, the press does nothing
    /// more.
    /// </summary>
    public void LoadGame()
    {
        if (PlayerPrefs.HasKey("tutorialStep2") && !PlayerPrefs.HasKey("tutorialStep3"))
        {
            SetPlayBtnTutorialArrows(false);
            PlayerPrefsX.SetBool("tutorialStep3", true);
        }

        // Not load game before first fuel purchase
        if (!PlayerPrefs.HasKey("tutorialStep2"))
        {
            return;
        }

        menuMusicController.PlayClickSound();
        menuMusicController.StopBackgroundMusic();

        // The level is started at normal speed whatever time scale was last set.
        Time.timeScale = 1;
        gameController.CallLevel();
    }

    /// <summary>
    /// The scroll length is measured when the fade starts, because SetText can replace the
    /// instructions after a language change. The background rises to 0.65 over 0.4 s and then
    /// unblocks, while the window moves to y 0 in 0.25 s.
    /// </summary>
    public void ShowInstructions()
    {
        if (uiBlocked)
        {
            return;
        }
        menuMusicController.PlayClickSound();
        BlockUI();
        UiBlockerSettingsInstructions.SetActive(true);
        instructionScreen.SetActive(true);
        LeanTween.value(0.0f, 0.65f, 0.4f).
            setOnUpdate(delegate (float a) {
                instructionBgColor.a = a;
                instructionBackgroundSprite.color = instructionBgColor;
            }).setOnStart(() => {
                instructionTextScrollArea.ContentLength = instructionTextScrollArea.MeasureContentLength();
            }).setOnComplete(UnblockUI);

        LeanTween.moveLocalY(instructionWindow, 0, 0.25f);
    }

    /// <summary>
    /// The blocker is removed at once. The background falls back to 0 over 0.4 s before unblocking,
    /// and the window returns to y -3.4.
    /// </summary>
    public void HideInstructions()
    {
        if (uiBlocked)
        {
            return;
        }
        menuMusicController.PlayClickSound();
        BlockUI();
        UiBlockerSettingsInstructions.SetActive(false);
        LeanTween.value(0.65f, 0.0f, 0.4f).
            setOnUpdate(delegate (float a) {
                instructionBgColor.a = a;
                instructionBackgroundSprite.color = instructionBgColor;
            }).setOnComplete(UnblockUI);

        LeanTween.moveLocalY(instructionWindow, -3.4f, 0.25f);
    }

    /// <summary>
    /// Same pattern as the instructions, with a stronger 0.85 background alpha.
    /// </summary>
    public void ShowSettings()
    {
        if (uiBlocked)
        {
            return;
        }
        menuMusicController.PlayClickSound();
        BlockUI();
        UiBlockerGarageSettings.SetActive(true);
        settingsScreen.SetActive(true);
        LeanTween.value(0.0f, 0.85f, 0.4f).
            setOnUpdate(delegate (float a) {
                settingsBgColor.a = a;
                settingsBackgroundSprite.color = settingsBgColor;
            }).setOnComplete(UnblockUI);

        LeanTween.moveLocalY(settingsWindow, 0, 0.25f);
    }

    /// <summary>
    /// Mirrors ShowSettings, returning the window to y -4.2.
    /// </summary>
    public void HideSettings()
    {
        if (uiBlocked)
        {
            return;
        }
        menuMusicController.PlayClickSound();
        BlockUI();
        UiBlockerGarageSettings.SetActive(false);
        LeanTween.value(0.85f, 0.0f, 0.4f).
            setOnUpdate(delegate (float a) {
                settingsBgColor.a = a;
                settingsBackgroundSprite.color = settingsBgColor;
            }).setOnComplete(UnblockUI);

        LeanTween.moveLocalY(settingsWindow, -4.2f, 0.25f);
    }

    /// <summary>
    /// The language sprites form a two-card carousel. The lower card receives the new language
    /// before the top card slides 2 units left. On completion the sorting orders swap and the slid
    /// card snaps back to 0 underneath. The language itself changes immediately, since
    /// GetLanguageIndex has already updated Utils.languageIdx.
    /// </summary>
    public void MoveLanguageLeft()
    {
        if (uiBlocked)
        {
            return;
        }

        menuMusicController.PlayClickSound();

        if (isLang2OnTop)
        {
            lang1Sprite.SetSprite(Utils.langSpriteNames[GetLanguageIndex(true)]);
            LeanTween.moveLocalX(lang2, -2, 0.25f).setOnStart(BlockUI).setOnComplete(() => 
            {   
                lang1Sprite.SortingOrder = 15;
                lang2Sprite.SortingOrder = 14;
                lang2.transform.localPosition = Vector3.zero;

                isLang2OnTop = false;
                UnblockUI();
            });
        }
        else
        {
            lang2Sprite.SetSprite(Utils.langSpriteNames[GetLanguageIndex(true)]);
            LeanTween.moveLocalX(lang1, -2, 0.25f).setOnStart(BlockUI).setOnComplete(() => 
            {   
                lang1Sprite.SortingOrder = 14;
                lang2Sprite.SortingOrder = 15;
                lang1.transform.localPosition = Vector3.zero;

                isLang2OnTop = true; 
                UnblockUI();
            });
        }
        ChangeLanguage(Utils.languageIdx);
    }

    /// <summary>
    /// Mirror of MoveLanguageLeft: the top card slides 2 units right, and the next index rather
    /// than the previous one is shown.
    /// </summary>
    public void MoveLanguageRight()
    {
        if (uiBlocked)
        {
            return;
        }
        menuMusicController.PlayClickSound();

        if (isLang2OnTop)
        {
            lang1Sprite.SetSprite(Utils.langSpriteNames[GetLanguageIndex(false)]);
            LeanTween.moveLocalX(lang2, 2, 0.25f).setOnStart(BlockUI).setOnComplete(() => 
            {   
                lang1Sprite.SortingOrder = 15;
                lang2Sprite.SortingOrder = 14;
                lang2.transform.localPosition = Vector3.zero;

                isLang2OnTop = false; 
                UnblockUI();
            });
        }
        else
        {
            lang2Sprite.SetSprite(Utils.langSpriteNames[GetLanguageIndex(false)]);
            LeanTween.moveLocalX(lang1, 2, 0.25f).setOnStart(BlockUI).setOnComplete(() => 
            {
                lang1Sprite.SortingOrder = 14;
                lang2Sprite.SortingOrder = 15;
                lang1.transform.localPosition = Vector3.zero;

                isLang2OnTop = true; 
                UnblockUI();
            });
        }
        ChangeLanguage(Utils.languageIdx);
    }

    /// <summary>
    /// Steps the shared Utils.languageIdx and wraps it within 0 to 5. For example, 0 moving left
    /// becomes 5, and 5 moving right becomes 0. The new index is saved under the languageIdx key
    /// before it is returned.
    /// </summary>
    private int GetLanguageIndex(bool movingLeft)
    {
        if (movingLeft)
        {
            Utils.languageIdx--;
        }
        else
        {
            Utils.languageIdx++;
        }
        if (Utils.languageIdx > 5)
        {
            Utils.languageIdx = 0;
        }
        else if (Utils.languageIdx < 0)
        {
            Utils.languageIdx = 5;
        }

        PlayerPrefs.SetInt("languageIdx", Utils.languageIdx);

        return Utils.languageIdx;
    }

    /// <summary>
    /// Maps an index to its Utils.languages entry and falls back to "English" outside 0 to 5.
    /// </summary>
    private string GetLanguageById(int id)
    {
        if (id >= 0 && id <= 5)
        {
            return Utils.languages[id];
        }
        return "English";
    }

    /// <summary>
    /// Passes the language name to LocalizationManager's init, then rewrites every label through
    /// SetText.
    /// </summary>
    public void ChangeLanguage(int id)
    {
        LocalizationManager.i.init(GetLanguageById(id));
        SetText();
    }
}
