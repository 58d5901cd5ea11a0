/*
 * Runs the in-level HUD of a driving game. It turns on-screen button presses into calls on the car
 * controller, guarded by controlsBlocked and startTime and by a rule that gas and turbo cannot be
 * held together. It also shows short warnings in three shared text slots, fades pause and
 * instruction overlays in and out with LeanTween, and builds the end-of-section result screen with
 * rewards and records. The first AddGas sets startTime and sectionStartTime, and ShowResultScreen
 * reads them later. SetupDistanceLine must run before SetCarMarkerPosition, because it computes
 * unit and carMarkerX. SetText must run before the warning methods, because they compare slots
 * against the strings it caches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene component; every inspector reference below must be assigned, since no method checks for
/// null.
/// </summary>
public class LevelUIController : MonoBehaviour
{
    public CarControll carController;
    public TextMeshPro ammunationText;
    public GameController gameController;

    /// <summary>
    /// When true, the gas, turbo, rotation and key-up handlers do nothing, but the first AddGas
    /// still starts the section timer and unlocks the brakes.
    /// </summary>
    public bool controlsBlocked = false;


    [Space(15)]
    public GameObject ammunationCounter;
    public GameObject turboButton;

    [Space(15)]
    public LineRenderer lineRenderer;
    public LineRenderer redLineRenderer;

    [Space(15)]
    public Camera uiCamera;
    [Space(15)]
    public Transform pointA;
    public Transform pointB;
    [Space(15)]
    public GameObject checkpoint1;
    public GameObject checkpoint2;
    public GameObject checkpoint3;
    [Space(15)]
    public GameObject bestDistanceMarker;
    public GameObject carPositonMarker;
    public GameObject skullIcon;

    [Space(15)]
    public LevelMusicController levelMusicController;

    //ResultScreen
    [Space(5)]
    [Header("Result screen")]
    public GameObject resultScreen;
    [Space(5)]
    public GameObject resultScreenWindow;
    [Space(5)]
    public tk2dSprite resultScreenBgSprite;

    [Space(15)]
    //Distance
    public TextMeshPro distanceText;
    public TextMeshPro distanceValue;
    public TextMeshPro distancePriceText;

    [Space(5)]
    //Zombies hit
    public TextMeshPro zombiesHitText;
    public TextMeshPro zombiesHitValue;
    public TextMeshPro zombiesHitPriceText;

    [Space(5)]
    //Avarage speed
    public TextMeshPro avgSpeedText;
    public TextMeshPro avgSpeedValue;
    public TextMeshPro avgSpeedPriceText;

    [Space(5)]
    public TextMeshPro totalPriceText;
    public TextMeshPro totalPrice;

    [Space(5)]
    public tk2dClippedSprite progressBar;

    [Space(5)]
    public GameObject maxDistanceMarkerOnProgressBar;


    [Space(15)]
    [Header("Pause Menu")]
    //Pause screen
    public GameObject pauseScreen;
    public tk2dTiledSprite pauseBackgroundSprite;

    public GameObject pauseWindow;

    [Space(5)]
    public tk2dSprite musicBtnBg;
    public GameObject disabledMusicGO;

    public tk2dSprite soundBtnBg;
    public GameObject disabledSoundGO;

    [Space(15)]
    [Header("Instruction screen")]
    //Instructions screen
    public GameObject instructionScreen;
    public tk2dTiledSprite instructionBackgroundSprite;

    public GameObject instructionWindow;

    [Space(15)]
    [Header("Turbo tut. window")]
    public GameObject turboTutGO;

    [Space(15)]
    public GameObject UiBlockerGamePause;
    public GameObject UiBlockerPauseInstructions;


    // TEXTS
    [Space(15)]
    [Header("Texts")]
    public TextMeshPro resultScreenStageText;
    public TextMeshPro resultScreenDistanceText;
    public TextMeshPro resultScreenZombiesHitText;
    public TextMeshPro resultScreenAvarageSpeedText;
    public TextMeshPro resultScreenTotalCashText;
    public TextMeshPro resultScreenGarageBtnText;

    [Space(5)]
    public TextMeshPro pauseWindowHeaderText;
    public TextMeshPro pauseResumeBtnText;
    public TextMeshPro pauseInstructionBtnText;
    public TextMeshPro pauseGarageBtnText;

    [Space(5)]
    public TextMeshPro instructionWindowHeaderText;
    public TextMeshPro instructionText;
    public tk2dUIScrollableArea instructionTextScrollArea;

    [Space(5)]
    public TextMeshPro text1;
    public TextMeshPro text2;
    public TextMeshPro text3;

    [Space(5)]
    public TextMeshPro turboTut1Text;
    public TextMeshPro turboTut2Text;
    public TextMeshPro turboTut3Text;



    /// <summary>
    /// World length per game distance unit on the progress line, set by SetupDistanceLine; it stays
    /// 0 before that call, so SetCarMarkerPosition would leave the marker at carMarkerX.
    /// </summary>
    private float unit;

    /// <summary>
    /// Left end of the drawn progress line, cached so that checkpoint and marker positions can be
    /// measured from it.
    /// </summary>
    private Vector3 pointALine;

    /// <summary>
    /// World x where the current section starts on the line; SetCarMarkerPosition offsets the car
    /// marker from here.
    /// </summary>
    private float carMarkerX;

    [Space(5)]
    public bool startTime = true;

    /// <summary>
    /// Stamped with UtcNow on the first AddGas; ShowResultScreen subtracts it from the end time, so
    /// the measured span includes any time spent paused.
    /// </summary>
    public DateTime sectionStartTime;
    private DateTime sectionEndTime;

    /// <summary>
    /// Only the alpha of these colors is animated. resultScreenBgColor is copied from its sprite in
    /// ShowResultScreen, while the other two keep the struct default, so their RGB stays zero.
    /// </summary>
    private Color resultScreenBgColor;
    private Color pauseBgColor;
    private Color instructionBgColor;

    /// <summary>
    /// Localized warning strings cached by SetText; the Show*Text methods compare slot text against
    /// them to detect duplicates.
    /// </summary>
    private string outOfFuelText;
    private string outOfTurboText;
    private string tooSlowText;

    /// <summary>
    /// 0 means no too-slow warning is shown, and 1 to 3 names the slot holding it; the value is
    /// needed because that warning has no timer and HideTooSlowText must find it.
    /// </summary>
    int tooSlowTextGOId;

    /// <summary>
    /// These two flags keep gas and turbo exclusive: AddGas returns while turbo is held, and
    /// UseTurbo returns while gas is held.
    /// </summary>
    bool isGasDown = false;
    bool isTurboDown = false;

    /// <summary>
    /// Opens the pause menu, which also freezes time, when the application pause message arrives.
    /// </summary>
    void OnApplicationPause()
    {
        ShowPause();
    }

    public void HideTurboTutWindow()
    {
        turboTutGO.SetActive(false);
    }
    public void ShowTurboTutWindow()
    {
        turboTutGO.SetActive(true);
    }

    /// <summary>
    /// Fills every static label from LocalizationManager and caches the three warning strings. For
    /// example, level 2, section 3 gives the stage label "&lt;STAGE text&gt; 2-3". The instructions
    /// text joins two strings with a blank line between them.
    /// </summary>
    public void SetText()
    {
        //result screen
        resultScreenStageText.text = LocalizationManager.instance.GetText(LString.STAGE) + " " + gameController.actualLevel + "-" + gameController.actualSection;
        resultScreenDistanceText.text = LocalizationManager.instance.GetText(LString.RESULT_1);
        resultScreenZombiesHitText.text = LocalizationManager.instance.GetText(LString.RESULT_2);
        resultScreenAvarageSpeedText.text = LocalizationManager.instance.GetText(LString.RESULT_3);
        resultScreenTotalCashText.text = LocalizationManager.instance.GetText(LString.RESULT_4);
        resultScreenGarageBtnText.text = LocalizationManager.instance.GetText(LString.GARAGE);

        //pasuse window
        pauseWindowHeaderText.text = LocalizationManager.instance.GetText(LString.PAUSE);
        pauseResumeBtnText.text = LocalizationManager.instance.GetText(LString.RESUME);
        pauseInstructionBtnText.text = LocalizationManager.instance.GetText(LString.INSTRUCTIONS);
        pauseGarageBtnText.text = LocalizationManager.instance.GetText(LString.GARAGE);

        //instruction window
        instructionWindowHeaderText.text = LocalizationManager.instance.GetText(LString.INSTRUCTIONS);
        instructionText.text = LocalizationManager.instance.GetText(LString.INSTRUCTIONSTEXT) + Environment.NewLine + Environment.NewLine + LocalizationManager.instance.GetText(LString.CONTROLSTEXT);


        outOfFuelText = LocalizationManager.instance.GetText(LString.FAIL_1);
        outOfTurboText = LocalizationManager.instance.GetText(LString.FAIL_2);
        tooSlowText = LocalizationManager.instance.GetText(LString.FAIL_3);

        turboTut1Text.text = LocalizationManager.instance.GetText(LString.TURBO_INSTR_1);
        turboTut2Text.text = LocalizationManager.instance.GetText(LString.TURBO_INSTR_2);
        turboTut3Text.text = LocalizationManager.instance.GetText(LString.TURBO_INSTR_3);
    }
    /// <summary>
    /// Puts the warning into the first inactive slot and starts a 2-second timer on it; if slots 1
    /// and 2 are both active, it falls back to slot 3 without checking it.
    /// </summary>
    public void ShowOutOfFuelText()
    {
        //check if "no fuel!" text is already displayed,
        //if yes, do noting
        if (text1.text == outOfFuelText || text2.text == outOfFuelText || text3.text == outOfFuelText)
        {
            return;
        }

        //check if dipslay No. 1 is free
        if (!text1.gameObject.activeInHierarchy)
        {
            text1.text = outOfFuelText;
            StartCoroutine(OnScreenTextCourutine(text1));
        }
        //check if display No. 2 is free
        else if (!text2.gameObject.activeInHierarchy)
        {
            text2.text = outOfFuelText;
            StartCoroutine(OnScreenTextCourutine(text2));

        }
        //at least one of the displays must be free 
        else
        {
            text3.text = outOfFuelText;
            StartCoroutine(OnScreenTextCourutine(text3));

        }
    }

    /// <summary>
    /// Same slot logic as ShowOutOfFuelText, for the turbo warning.
    /// </summary>
    public void ShowOutOfTurboText()
    {
        //check if "Turbo empuity!" text is already displayed,
        //if yes, do noting
        if (text1.text == outOfTurboText || text2.text == outOfTurboText || text3.text == outOfTurboText)
        {
            return;
        }

        //check if dipslay No. 1 is free
        if (!text1.gameObject.activeInHierarchy)
        {
            text1.text = outOfTurboText;
            StartCoroutine(OnScreenTextCourutine(text1));
        }
        //check if display No. 2 is free
        else if (!text2.gameObject.activeInHierarchy)
        {
            text2.text = outOfTurboText;
            StartCoroutine(OnScreenTextCourutine(text2));

        }
        //at least one of the displays must be free 
        else
        {
            text3.text = outOfTurboText;
            StartCoroutine(OnScreenTextCourutine(text3));

        }
    }

    /// <summary>
    /// Unlike the other warnings, this one has no timer: it stays visible until HideTooSlowText,
    /// and the chosen slot is remembered for that call.
    /// </summary>
    public void ShowTooSlowText()
    {
        //check if "you are too slow!" text is already displayed,
        //if yes, do noting
        if (text1.text == tooSlowText || text2.text == tooSlowText || text3.text == tooSlowText)
        {
            return;
        }

        //check if dipslay No. 1 is free
        if (!text1.gameObject.activeInHierarchy)
        {
            text1.text = tooSlowText;
            text1.gameObject.SetActive(true);
            tooSlowTextGOId = 1;

        }
        //check if display No. 2 is free
        else if (!text2.gameObject.activeInHierarchy)
        {
            text2.text = tooSlowText;
            text2.gameObject.SetActive(true);
            tooSlowTextGOId = 2;

        }
        //at least one of the displays must be free 
        else
        {
            text3.text = tooSlowText;
            text3.gameObject.SetActive(true);
            tooSlowTextGOId = 3;

        }
    }

    /// <summary>
    /// Hides only the slot recorded by ShowTooSlowText. It clears the text so the duplicate checks
    /// and the slot search treat the slot as free. With an id of 0 it only resets the id.
    /// </summary>
    public void HideTooSlowText()
    {
        if (tooSlowTextGOId == 1)
        {
            text1.gameObject.SetActive(false);
            text1.text = string.Empty;
        }
        else if (tooSlowTextGOId == 2)
        {
            text2.gameObject.SetActive(false);
            text2.text = string.Empty;
        }
        else if (tooSlowTextGOId == 3)
        {
            text3.gameObject.SetActive(false);
            text3.text = string.Empty;
        }
        tooSlowTextGOId = 0;

    }

    /// <summary>
    /// WaitForSeconds runs on scaled time, so while Time.timeScale is 0 during pause, the message
    /// stays on screen until play resumes.
    /// </summary>
    public IEnumerator OnScreenTextCourutine(TextMeshPro text)
    {
        text.gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        text.gameObject.SetActive(false);
        // Clearing the text lets the duplicate check in the Show*Text methods accept the same
        // message again.
        text.text = string.Empty;
    }

    /// <summary>
    /// Shows the count as plain text; UpdateAmmunationText does exactly the same.
    /// </summary>
    public void InitAmmunationText(int ammunationCnt)
    {
        ammunationText.text = ammunationCnt.ToString();
    }

    public void UpdateAmmunationText(int ammunationCnt)
    {
        ammunationText.text = ammunationCnt.ToString();
    }

    public void ShowAmmunationCounter(bool show)
    {
        ammunationCounter.SetActive(show);
    }

    public void ShowTurboButton(bool show)
    {
        turboButton.SetActive(show);
    }

    /// <summary>
    /// The first press records the section start time and unlocks the brakes before any control
    /// check. After that it only accelerates, and only while controls are not blocked and turbo is
    /// not held.
    /// </summary>
    public void AddGas()
    {
        if (isTurboDown == true)
        {
            return;
        }

        if (startTime)
        {
            //zaczeto rozpedzac auto przez gracza
            sectionStartTime = DateTime.UtcNow;
            startTime = false;

            // Odblokowanie hamulcow po ruszeniu samochodem
            carController.UnlockBrakes();

            print("start " + sectionStartTime);

        }
        // The start-time block above runs even while controls are blocked, so the timer can start
        // before the car is allowed to move.
        if (controlsBlocked == false)
        {
            isGasDown = true;
            carController.MoveForward();
        }
    }

    /// <summary>
    /// Turbo needs the car to have been started by gas first (startTime false), and it is refused
    /// while gas is held.
    /// </summary>
    public void UseTurbo()
    {
        if(isGasDown == true)
        {
            return;
        }
        
        if (controlsBlocked == false && startTime == false)
        {
            isTurboDown = true;
            carController.TurboPressed();
        }
    }

    /// <summary>
    /// Both rotations are ignored until the first AddGas has cleared startTime.
    /// </summary>
    public void RotateBack()
    {
        if (controlsBlocked == false)
        {
            if (startTime == false)
                carController.RotateBackward();
        }
    }

    public void RotateFront()
    {
        if (controlsBlocked == false)
        {
            if (startTime == false)
                carController.RotateForward();
        }
    }

    /// <summary>
    /// The flag is cleared only when controls are not blocked, so a gas release during a block
    /// leaves UseTurbo refusing until a later GasUp.
    /// </summary>
    public void GasUp()
    {
        if (controlsBlocked == false)
        {
            isGasDown = false;
            carController.OnGasKeyUp();
        }
    }

    /// <summary>
    /// Same rule as GasUp: while controls are blocked, isTurboDown stays set, and AddGas keeps
    /// returning.
    /// </summary>
    public void TurboUp()
    {
        if (controlsBlocked == false)
        {
            isTurboDown = false;
            carController.OnTurboKeyUp();
        }
    }


    public void RotateKeysUp()
    {
        if (controlsBlocked == false)
        {
            carController.OnTorqueKeyUp();
        }
    }

    /// <summary>
    /// All running tweens are cancelled before the menu scene loads through ScreensFader.
    /// </summary>
    public void BackToGarage()
    {
        // scroll behind pause screen fix
        LeanTween.cancelAll();

        levelMusicController.PlayClickSound();
        ScreensFader.LoadScene("Menu");
    }

    /// <summary>
    /// Sets timeScale to 0 to freeze gameplay, enables the blocker so input does not reach the game
    /// behind, fades the background to alpha 0.7 and slides the window to local y 0.
    /// </summary>
    public void ShowPause()
    {
        levelMusicController.PlayClickSound();
        Time.timeScale = 0f;

        UiBlockerGamePause.SetActive(true);
        pauseScreen.SetActive(true);

        // Color is a struct, so the field is changed and then assigned back to the sprite as a
        // whole on each update.
        LeanTween.value(0f, 0.7f, 0.4f).setOnUpdate((float a) => { pauseBgColor.a = a; pauseBackgroundSprite.color = pauseBgColor; });
        LeanTween.moveLocalY(pauseWindow, 0f, 0.25f);
    }

    /// <summary>
    /// Time is restored only in the fade's completion callback, so the game stays frozen until the
    /// 0.4-second fade ends. The window slides back to -3.4, the hidden position also used for the
    /// instructions window.
    /// </summary>
    public void HidePause()
    {
        levelMusicController.PlayClickSound();

        LeanTween.value(0.7f, 0f, 0.4f).setOnUpdate((float a) => { pauseBgColor.a = a; pauseBackgroundSprite.color = pauseBgColor; }).setOnComplete(() =>
        {
            UiBlockerGamePause.SetActive(false);
            pauseScreen.SetActive(false);
            Time.timeScale = 1f;
        });
        LeanTween.moveLocalY(pauseWindow, -3.4f, 0.25f);
    }

    /// <summary>
    /// Opens over the pause menu with its own blocker and leaves timeScale alone. The scroll length
    /// is re-measured so the scroll range matches the text SetText put in.
    /// </summary>
    public void ShowInstructions()
    {
        levelMusicController.PlayClickSound();

        UiBlockerPauseInstructions.SetActive(true);
        instructionScreen.SetActive(true);
        instructionTextScrollArea.ContentLength = instructionTextScrollArea.MeasureContentLength();
        LeanTween.value(0f, 0.45f, 0.4f).setOnUpdate((float a) => { instructionBgColor.a = a; instructionBackgroundSprite.color = instructionBgColor; });
        LeanTween.moveLocalY(instructionWindow, 0f, 0.25f);
    }

    /// <summary>
    /// Fades the overlay from 0.45 to 0, and disables the blocker and screen only when the fade
    /// completes.
    /// </summary>
    public void HideInstructions()
    {
        levelMusicController.PlayClickSound();

        LeanTween.value(0.45f, 0f, 0.4f).setOnUpdate((float a) => { instructionBgColor.a = a; instructionBackgroundSprite.color = instructionBgColor; }).setOnComplete(() =>
        {
            UiBlockerPauseInstructions.SetActive(false);
            instructionScreen.SetActive(false);
        }
      );
        LeanTween.moveLocalY(instructionWindow, -3.4f, 0.25f);
    }

    /// <summary>
    /// Flips the stored music flag through GameProperties, stops or starts the background track to
    /// match, and swaps the button sprite and disabled overlay. The click plays before the flag
    /// changes.
    /// </summary>
    public void TurnOnOffMusic()
    {
        levelMusicController.PlayClickSound();
        if (GameProperties.isMusicEnabled)
        {
            GameProperties.TurnOnMusic(false);
            levelMusicController.StopBackgroundMusic();

            musicBtnBg.SetSprite(Utils.settingOffBtn);
            disabledMusicGO.SetActive(true);
        }
        else
        {
            GameProperties.TurnOnMusic(true);
            levelMusicController.PlayBackgroundMusic();

            musicBtnBg.SetSprite(Utils.settingOnBtn);
            disabledMusicGO.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the stored sound flag and updates the button. The click sound is played before the
    /// flag changes.
    /// </summary>
    public void TurnOnOffSounds()
    {
        levelMusicController.PlayClickSound();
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
    /// Syncs both buttons to the stored flags without changing them, for the first display of the
    /// pause menu.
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
    /// Stops the car's slow coroutine, stamps the end time and animates the result rows on a
    /// schedule: distance at 0.5 s, zombies at 1.3 s, speed at 2 s and total at 2.7 s. Records are
    /// updated and money is added right away, not after the animations.
    /// </summary>
    public void ShowResultScreen(float distance)
    {
        carController.StopSlowCor();

        sectionEndTime = DateTime.UtcNow;

        // The sprite's own color is copied so the tween keeps its RGB and changes only the alpha.
        resultScreenBgColor = resultScreenBgSprite.color;

        resultScreen.SetActive(true);

        LeanTween.value(0f, 0.85f, 0.3f).setOnUpdate((float a) => { resultScreenBgColor.a = a; resultScreenBgSprite.color = resultScreenBgColor; });
        LeanTween.moveLocalY(resultScreenWindow, -0.35f, 0.25f);

        //Distance       
        float difDistance = (distance - gameController.maxDistance);

        string firstTextDis = string.Empty;
        string secondTextDis = string.Empty;

        // Both distance and its difference from the best are converted to meters and rounded up.
        // For example, with a factor of 2, a distance of 10.2 and a best of 12 give 20.4→21 m and
        // -3.6→-3 m, so the red branch is taken.
        difDistance = difDistance * Utils.unitToMeterConst;

        float distanceMeters = distance * Utils.unitToMeterConst;
        distanceMeters = Mathf.CeilToInt(distanceMeters);
        difDistance = Mathf.CeilToInt(difDistance);

        // A negative difference is shown in red with no sign; zero or more is shown in green with
        // a "+", so tying the record shows "+0". In each branch both tweens share the same delay
        // and duration, and only the second writes the label, using the string the first one last
        // set.
        if (difDistance < 0)
        {
            LeanTween.value(0, distanceMeters, 0.5f).setOnUpdate((float a) =>
           {
               secondTextDis = Mathf.CeilToInt(a) + " M";

           }).setDelay(0.5f);
            LeanTween.value(0, difDistance, 0.5f).setOnUpdate((float a) =>
           {
               firstTextDis = " " + Mathf.CeilToInt(a) + " M";

               distanceValue.text = Utils.GetResultScreenText(Utils.fontName, Utils.redFontMaterial, secondTextDis, firstTextDis);

           }).setDelay(0.5f);
        }
        else
        {
            LeanTween.value(0, distanceMeters, 0.5f).setOnUpdate((float a) =>
            {
                secondTextDis = Mathf.CeilToInt(a) + " M";

            }).setDelay(0.5f);
            LeanTween.value(0, difDistance, 0.5f).setOnUpdate((float a) =>
           {
               firstTextDis = " +" + Mathf.CeilToInt(a) + " M";

               distanceValue.text = Utils.GetResultScreenText(Utils.fontName, Utils.greenFontMaterial, secondTextDis, firstTextDis);

           }).setDelay(0.5f);
        }

        // The reward is the rounded meters times the distance price, rounded up again.
        float moneyGainDistance = distanceMeters * Utils.distanceUnitPrice;
        moneyGainDistance = Mathf.CeilToInt(moneyGainDistance);

        LeanTween.value(0, moneyGainDistance, 0.5f).setOnUpdate((float a) =>
           {
               distancePriceText.text = Mathf.CeilToInt(a) + " $";

           }).setDelay(0.5f);

        //ZombiesHit
        int zhitSummary = carController.zombiesHit + carController.zombiesGunHit;

        // Body hits and gun hits are summed and compared with the stored zombie record.
        int difZombies = zhitSummary - gameController.maxZombiesKill;

        string firstTextZom = string.Empty;
        string secondTextZom = string.Empty;

        // Same red/green scheme as distance, but here the first string holds the total and the
        // second holds the difference.
        if (difZombies < 0)
        {
            LeanTween.value(0, zhitSummary, 0.5f).setOnUpdate((float a) =>
           {
               firstTextZom = "" + Mathf.CeilToInt(a);

           }).setDelay(1.3f);
            LeanTween.value(0, difZombies, 0.5f).setOnUpdate((float a) =>
           {
               secondTextZom = " " + Mathf.CeilToInt(a);

               zombiesHitValue.text = Utils.GetResultScreenText(Utils.fontName, Utils.redFontMaterial, firstTextZom, secondTextZom);

           }).setDelay(1.3f);
        }
        else
        {
            LeanTween.value(0, zhitSummary, 0.5f).setOnUpdate((float a) =>
            {
                firstTextZom = "" + Mathf.CeilToInt(a);

            }).setDelay(1.3f);
            LeanTween.value(0, difZombies, 0.5f).setOnUpdate((float a) =>
           {
               secondTextZom = " +" + Mathf.CeilToInt(a);

               zombiesHitValue.text = Utils.GetResultScreenText(Utils.fontName, Utils.greenFontMaterial, firstTextZom, secondTextZom);

           }).setDelay(1.3f);
        }

        // The zombie reward is rounded up before it is added to the total.
        float moneyGainZombies = zhitSummary * Utils.zombiesUnitPrice;
        moneyGainZombies = Mathf.CeilToInt(moneyGainZombies);

        LeanTween.value(0, moneyGainZombies, 0.5f).setOnUpdate((float a) =>
           {
               zombiesHitPriceText.text = Mathf.CeilToInt(a) + " $";

           }).setDelay(1.3f);

        //AvgSpeed
        var timeSpan = sectionEndTime - sectionStartTime;
        // Wall-clock seconds from the first gas press to now.
        var timeSec = (float)timeSpan.TotalSeconds;

        // The speed is taken in m/s, converted by msToKmhConst, then divided by 1.8 before it is
        // compared, shown with an "Mph" suffix and stored as a record.
        float avgSpeed = (distance * Utils.unitToMeterConst) / timeSec;
        float avgSpeedKmh = avgSpeed * Utils.msToKmhConst;

        avgSpeedKmh = avgSpeedKmh / 1.8f;

        float difAvgSpeedKmh = avgSpeedKmh - gameController.maxAvgSpeed;

        string firstTextAvgSpd = string.Empty;
        string secondTextAvgSpd = string.Empty;

        // The difference is computed before rounding and then each value is rounded up separately.
        // For example, a speed of 40.2 against a best of 41 gives a difference of -0.8→0, which
        // takes the green "+0" branch.
        avgSpeedKmh = Mathf.CeilToInt(avgSpeedKmh);
        difAvgSpeedKmh = Mathf.CeilToInt(difAvgSpeedKmh);

        print(avgSpeedKmh);


        if (difAvgSpeedKmh < 0)
        {
            LeanTween.value(0, avgSpeedKmh, 0.5f).setOnUpdate((float a) =>
           {
               firstTextAvgSpd = "" + Mathf.CeilToInt(a);

           }).setDelay(2f);
            LeanTween.value(0, difAvgSpeedKmh, 0.5f).setOnUpdate((float a) =>
           {
               secondTextAvgSpd = " " + Mathf.CeilToInt(a) + " Mph";

               avgSpeedValue.text = Utils.GetResultScreenText(Utils.fontName, Utils.redFontMaterial, firstTextAvgSpd, secondTextAvgSpd);

           }).setDelay(2f);
        }
        else
        {
            LeanTween.value(0, avgSpeedKmh, 0.5f).setOnUpdate((float a) =>
            {
                firstTextAvgSpd = "" + Mathf.CeilToInt(a);

            }).setDelay(2f);
            LeanTween.value(0, difAvgSpeedKmh, 0.5f).setOnUpdate((float a) =>
           {
               secondTextAvgSpd = " +" + Mathf.CeilToInt(a) + " Mph";

               avgSpeedValue.text = Utils.GetResultScreenText(Utils.fontName, Utils.greenFontMaterial, firstTextAvgSpd, secondTextAvgSpd);

           }).setDelay(2f);
        }

        // The speed reward is the rounded speed times Utils.zombiesUnitPrice, rounded up.
        float moneyGainAvgSpeed = avgSpeedKmh * Utils.zombiesUnitPrice;
        moneyGainAvgSpeed = Mathf.CeilToInt(moneyGainAvgSpeed);

        LeanTween.value(0, moneyGainAvgSpeed, 0.5f).setOnUpdate((float a) =>
           {
               avgSpeedPriceText.text = Mathf.CeilToInt(a) + " $";

           }).setDelay(2f);

        //RESULT
        float allMoneyGaining = moneyGainDistance + moneyGainZombies + moneyGainAvgSpeed;

        // The total is the sum of the three already-rounded rewards, counted up over 1.5 seconds.
        LeanTween.value(0, allMoneyGaining, 1.5f).setOnUpdate((float a) =>
           {
               totalPrice.text = Mathf.CeilToInt(a) + " $";

           }).setDelay(2.7f);

        //progressBar

        float disResult = Mathf.Clamp(distance / Utils.GetSectionDistance(gameController.actualLevel, gameController.actualSection), 0, 1);

        // The bar fill is the fraction of this section's distance covered, clamped to 0..1; for
        // example, 150 of 300 gives 0.5 for clipTopRight x.
        LeanTween.value(0, disResult, 0.5f).setOnUpdate((float a) =>
           {
               progressBar.clipTopRight = new Vector2(a, 1);

           }).setDelay(0.5f);

        // The marker's current x is taken as the bar's center, so the left edge is x - width/2.
        // The best distance's share of the width is added to that. For example, with width 4 and a
        // best of half the section, the marker stays at its current x.
        Vector2 size = progressBar.GetComponent<tk2dClippedSprite>().GetBounds().size;

        // This reads maxDistance before the record update below, so the marker shows the previous
        // best.
        float distanceFract = (gameController.maxDistance / Utils.GetSectionDistance(gameController.actualLevel, gameController.actualSection)) * size.x;

        float maxProgressMarkerX = maxDistanceMarkerOnProgressBar.transform.position.x - (size.x / 2) + distanceFract;

        maxDistanceMarkerOnProgressBar.transform.position = new Vector3(maxProgressMarkerX, maxDistanceMarkerOnProgressBar.transform.position.y, 0);

        // Each beaten record is saved on its own, so SaveResultScreenData can run up to three
        // times. The speed record stores the rounded value.
        if (gameController.maxDistance < distance)
        {
            gameController.maxDistance = distance;
            gameController.SaveResultScreenData();
        }
        if (gameController.maxZombiesKill < zhitSummary)
        {
            gameController.maxZombiesKill = zhitSummary;
            gameController.SaveResultScreenData();
        }
        if (gameController.maxAvgSpeed < avgSpeedKmh)
        {
            gameController.maxAvgSpeed = avgSpeedKmh;
            gameController.SaveResultScreenData();
        }

        // The total is already a whole number, so the cast to int only changes the type.
        MoneyController.AddMoney((int)allMoneyGaining);
    }

    /// <summary>
    /// Draws a horizontal line between the anchors, inset by a fifth on each side, so its middle
    /// three fifths stand for the whole level. For example, with anchors 10 apart, the line is 6
    /// world units long, and a level distance of 600 gives a unit of 0.01.
    /// </summary>
    public void SetupDistanceLine()
    {
        float distanceOnLine = Vector3.Distance(pointA.position, pointB.position);

        pointALine = pointA.position;

        pointALine.x += (distanceOnLine / 5); //(1 / 5) * 1peice; 1 peice = distanceOnLine;

        // Takes the world y of the point 95% of the way up the screen (height minus a twentieth);
        // only the y is used.
        pointALine.y = uiCamera.ScreenToWorldPoint(new Vector3(0, Screen.height - (Screen.height / 20f), 0)).y;

        Vector3 pointBLine = pointB.position;
        pointBLine.x -= (distanceOnLine / 5); //(1 / 5) * 1peice; 1 peice = distanceOnLine;
        pointBLine.y = uiCamera.ScreenToWorldPoint(new Vector3(0, Screen.height - (Screen.height / 20f), 0)).y;

        lineRenderer.SetPositions(new Vector3[] { pointALine, pointBLine });

        float distanceOnLineMid = distanceOnLine - (2 * distanceOnLine / 5);

        unit = distanceOnLineMid / Utils.GetLevelDistance(gameController.actualLevel - 1);

        Vector3 checkpointPos;

        float x;

        int section = gameController.actualSection;
        int level = gameController.actualLevel;

        // checkpoint1 marks the end of section 1, and checkpoint2 marks the end of sections 1 and
        // 2 combined, both measured from the line's left end.
        x = pointALine.x + unit * Utils.GetSectionDistance(level , 1);
        checkpointPos = checkpoint1.transform.position;
        checkpointPos.x = x;
        checkpointPos.y = pointBLine.y;
        checkpoint1.transform.position = checkpointPos;



        x = pointALine.x + unit * (Utils.GetSectionDistance(level, 1) + Utils.GetSectionDistance(level, 2));
        checkpointPos = checkpoint2.transform.position;
        checkpointPos.x = x;
        checkpointPos.y = pointBLine.y;
        checkpoint2.transform.position = checkpointPos;

        // The car marker starts at the summed length of the sections before the current one. The
        // red line collapses to a single point there, so SetCarMarkerPosition can stretch it.
        // Section numbers outside 1 to 3 leave the marker and carMarkerX unchanged.
        switch (section)
        {
            case 1:
                Vector3 carMarkerPos = pointALine;
                carMarkerPos.y = pointBLine.y;
                carPositonMarker.transform.position = carMarkerPos;
                carMarkerX = carPositonMarker.transform.position.x;
                redLineRenderer.SetPositions(new Vector3[] { carMarkerPos, carMarkerPos });
                break;

            case 2:
                carMarkerPos = pointALine;
                carMarkerPos.x += unit * Utils.GetSectionDistance(level, (section - 1));
                carMarkerPos.y = pointBLine.y;
                carPositonMarker.transform.position = carMarkerPos;
                carMarkerX = carPositonMarker.transform.position.x;
                redLineRenderer.SetPositions(new Vector3[] { carMarkerPos, carMarkerPos });
                break;

            case 3:
                carMarkerPos = pointALine;
                carMarkerPos.x += unit * (Utils.GetSectionDistance(level, (section - 1)) + Utils.GetSectionDistance(level, (section - 2)));
                carMarkerPos.y = pointBLine.y;
                carPositonMarker.transform.position = carMarkerPos;
                carMarkerX = carPositonMarker.transform.position.x;
                redLineRenderer.SetPositions(new Vector3[] { carMarkerPos, carMarkerPos });
                break;
        }

        Vector3 bestDistanceMarkerPos = new Vector3();
        // The best-distance marker sits at the section start plus the stored best, scaled by unit,
        // and is raised 0.2 above the car marker.
        bestDistanceMarkerPos.x = carMarkerX + (gameController.maxDistance * unit);
        bestDistanceMarkerPos.y = carPositonMarker.transform.position.y + 0.2f;
        bestDistanceMarker.transform.position = bestDistanceMarkerPos;

        Vector3 skullIconPos = pointBLine;
        // The skull is placed just past the line's right end, offset by 1.3 times the half-width
        // of its sprite.
        skullIconPos.x += skullIcon.GetComponent<tk2dSprite>().GetBounds().extents.x * 1.3f;
        skullIcon.transform.position = skullIconPos;

    }

    /// <summary>
    /// positionX is the distance within the current section, in the same units as maxDistance. For
    /// example, with a unit of 0.01, carMarkerX of 2 and a position of 150, the marker's x is 3.5.
    /// Only the red line's end point moves, so the line traces progress from the section start.
    /// </summary>
    public void SetCarMarkerPosition(float positionX)
    {
        Vector3 carMarkerPos = carPositonMarker.transform.position;
        carMarkerPos.x = (positionX * unit) + carMarkerX;

        carPositonMarker.transform.position = carMarkerPos;

        //plot
        redLineRenderer.SetPosition(1, carMarkerPos);
    }

}
