/*
 * Drives the garage screen, where the current car's upgrades are shown, previewed and bought. On
 * enable it caches sprites and texts from the update windows and the car hierarchy. It then paints
 * bars, prices and installed parts from gameProperties.unlockedUpdatesLevel for
 * gameController.actualCarIndex. Pressing an update window opens an info window with the next
 * level's price and shows the next part half transparent; closing it restores the bought state
 * through SetActiveUpgrades. BuyUpdate spends money, raises the level, saves it and repaints
 * everything, with clickedButtonIndex and updateToBuyPrice carrying the open slot and its price
 * from the opening call to the purchase.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class GarageController : MonoBehaviour
{

    /// <summary>
    /// Indexed by upgrade slot, the same index used as the second subscript of
    /// unlockedUpdatesLevel. GetUpdateWindowsBackgrounds reads exactly eight entries, so at least
    /// eight windows must be assigned.
    /// </summary>
    public GameObject[] updateWindows;

    [Space(15)]
    public Color canBuyUpgradeColor;
    public Color cantBuyUpgradeColor;
    public Color disabledBuyBtnColor;

    [Space(15)]
    public GameObject infoWindow;
    public TextMeshPro infoWindowPrice;

    [Space(15)]
    public GameObject carsGO;

    [Space(15)]
    public GameController gameController;
    public MenuUIController menuUIController;

    [Space(15)]
    public tk2dSlicedSprite buyButtonSprite;
    public tk2dUITweenItem buyButtonTween;
    public TextMeshPro buyButtonText;

    /// <summary>
    /// One price label per slot, found by name in GetPriceTexts. A slot whose window has no child
    /// named "price" is left null.
    /// </summary>
    TextMeshPro[] priceTexts;

    /// <summary>
    /// updateBars[slot][j] is the fill sprite under the j-th "updateBar" object of that window, in
    /// hierarchy order. Row lengths follow how many bars each window holds.
    /// </summary>
    tk2dSprite[][] updateBars;
    tk2dSprite[] updateWindowsBackground;

    GameProperties gameProperties;

    /// <summary>
    /// Slot of the info window currently or last opened. CloseUpdateWindow and BuyUpdate read it,
    /// so it must be set before either runs.
    /// </summary>
    int clickedButtonIndex;
    /// <summary>
    /// carInGarageGraphics is the body (child 0) of the active car and is the object raised or
    /// lowered; actualCar is the whole car object.
    /// </summary>
    GameObject carInGarageGraphics, actualCar;

    GameObject turbo;
    GameObject update1, update2, update3;
    GameObject weapon;

    tk2dSprite turboSprite;
    tk2dSprite update1Sprite, update2Sprite, update3Sprite;
    tk2dSprite weaponSprite;


    // Wheels:
    tk2dSprite frontWheelSprite, backWheelSprite, middleWheelSprite;


    /// <summary>
    /// Half-transparent tint used to preview a part that is not bought yet.
    /// </summary>
    Color showColor;
    /// <summary>
    /// Opaque tint that restores a bought part after a preview.
    /// </summary>
    Color boughtColor;

    float carOriginalPositionY;

    /// <summary>
    /// Price of the next level of the open slot, set whenever the info window is filled and read by
    /// BuyUpdate. It is 0 once the slot is at its maximum.
    /// </summary>
    int updateToBuyPrice;

    /// <summary>
    /// Resting height of the body, read once the car is set up. SetCarHeight offsets from it, and
    /// SetGarageLevelsAndCar puts the old body back to it before switching cars.
    /// </summary>
    float carPosY;

    // Use this for initialization
    void OnEnable()
    {
        float gameRatio = 4f / 3f;
        // A 1024x768 screen gives 1.333 - 0.05 = 1.283, not above 4/3, so the cars are enlarged by
        // 1.4 and offset by 700 pixels. A 16:9 screen gives 1.778 - 0.05 = 1.728 and keeps the
        // scene defaults. The 0.05 margin lets ratios slightly wider than 4:3, up to about 1.383,
        // take the same branch.
        if ((float)Screen.width / (float)Screen.height - 0.05f <= gameRatio)
        {
            carsGO.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            tk2dCameraAnchor carsAnchor = carsGO.GetComponent<tk2dCameraAnchor>();
            carsAnchor.AnchorOffsetPixels = new Vector2(0f, 700f);

        }

        gameProperties = GameProperties.Instance;
        GameProperties.InitSoundMusicProperties();

        showColor = new Color(1f, 1f, 1f, 0.5f);
        boughtColor = new Color(1f, 1f, 1f, 1f);

        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        // LoadAll runs before anything below reads actualCarIndex or the unlocked levels, so every
        // call that follows sees the loaded state.
        gameController.LoadAll();

        // Each Get call fills the cache that its Set partner reads, so the pairs must stay in this
        // order.
        GetUpdateBars();
        SetUpdateBars();
        GetPriceTexts();
        SetUpdatePrices();
        GetUpdateWindowsBackgrounds();

        // The car must be selected before its parts are looked up, and the parts must be cached
        // before SetActiveUpgrades touches them.
        SetActualCar();
        GetCarParts();
        SetActiveUpgrades();

        // Captured from the body before SetCarHeight offsets it, so later offsets are measured
        // from the resting height.
        carPosY = carInGarageGraphics.transform.localPosition.y;
        SetCarHeight();
    }

    /// <summary>
    /// Switches the garage to another level, section and car, but only once the "gameFinished" key
    /// exists; otherwise the call does nothing. It repeats the car-dependent part of OnEnable. The
    /// cached windows, bars and labels do not depend on the car and are reused.
    /// </summary>
    public void SetGarageLevelsAndCar(int level, int section, int car, Vector2 position)
    {

        if (!PlayerPrefs.HasKey("gameFinished")) return;
        // carInGarageGraphics still points at the previous car's body here, so this drops that
        // body back to its resting height before it is hidden.
        carInGarageGraphics.transform.localPosition = new Vector3(carInGarageGraphics.transform.localPosition.x, carPosY, 0f);
		gameController.SetLevelCaR(level, section, car);
        menuUIController.ResetStageText();
        SetUpdateBars();
        SetUpdatePrices();

        SetActualCar();
        GetCarParts();
        SetActiveUpgrades();

        // Read from the new car's body, which has not been offset yet.
        carPosY = carInGarageGraphics.transform.localPosition.y;
        SetCarHeight();

        menuUIController.SetCurrentCheckPoint(position);
    }

    /// <summary>
    /// Raises the body for bigger wheels. Wheel level 0 or 1 keeps carPosY, cars 1 and 3 sit 0.1
    /// higher, and the other cars sit 0.15 higher. Example: car 2 at wheel level 2 sits at carPosY
    /// + 0.15, and car 3 at level 3 sits at carPosY + 0.1.
    /// </summary>
    void SetCarHeight()
    {
        if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] <= 1)
        {
            carInGarageGraphics.transform.localPosition = new Vector3(carInGarageGraphics.transform.localPosition.x, carPosY, 0f);
        }else if (gameController.actualCarIndex == 1 || gameController.actualCarIndex == 3)
        {
            carInGarageGraphics.transform.localPosition = new Vector3(carInGarageGraphics.transform.localPosition.x, carPosY + 0.1f, 0f);
        }else
        {
            carInGarageGraphics.transform.localPosition = new Vector3(carInGarageGraphics.transform.localPosition.x, carPosY + 0.15f, 0f);
        }
    }

    /// <summary>
    /// Hides the first four children of carsGO and shows the one at actualCarIndex. The index must
    /// therefore be 0 to 3, and carsGO needs at least four children.
    /// </summary>
    void SetActualCar()
    {
        carsGO.transform.GetChild(0).gameObject.SetActive(false);
        carsGO.transform.GetChild(1).gameObject.SetActive(false);
        carsGO.transform.GetChild(2).gameObject.SetActive(false);
        carsGO.transform.GetChild(3).gameObject.SetActive(false);

        actualCar = carsGO.transform.GetChild(gameController.actualCarIndex).gameObject;

        actualCar.SetActive(true);
    }

    /// <summary>
    /// Caches the active car's body, wheels and optional parts. Parts are matched by exact name
    /// among the body's direct children only. A name that is not found leaves its field holding the
    /// previous car's object, and middleWheelSprite is only refreshed for car 3.
    /// </summary>
    void GetCarParts()
    {
        carInGarageGraphics = carsGO.transform.GetChild(gameController.actualCarIndex).GetChild(0).gameObject;

        frontWheelSprite = carsGO.transform.GetChild(gameController.actualCarIndex).GetChild(1).GetComponent<tk2dSprite>();
        backWheelSprite = carsGO.transform.GetChild(gameController.actualCarIndex).GetChild(2).GetComponent<tk2dSprite>();

        if (gameController.actualCarIndex == 3)
        {
            middleWheelSprite = carsGO.transform.GetChild(gameController.actualCarIndex).GetChild(3).GetComponent<tk2dSprite>();
        }

        foreach (Transform child in carInGarageGraphics.transform)
        {
            if (child.name == "update1")
            {
                update1 = child.gameObject;
                update1Sprite = update1.GetComponent<tk2dSprite>();
            }
            else if (child.name == "update2")
            {
                update2 = child.gameObject;
                update2Sprite = update2.GetComponent<tk2dSprite>();
            }
            else if (child.name == "update3")
            {
                update3 = child.gameObject;
                update3Sprite = update3.GetComponent<tk2dSprite>();
            } else if (child.name == "turbo")
            {
                turbo = child.gameObject;
                turboSprite = turbo.GetComponent<tk2dSprite>();
            }else if (child.name == "weapon")
            {
                weapon = child.gameObject;
                weaponSprite = weapon.GetComponent<tk2dSprite>();
            }
        }
    }

    /// <summary>
    /// Shows the bought state. Turbo and weapon appear when their level is nonzero, and armor level
    /// N shows the first N of update1 to update3, so level 2 shows update1 and update2. Wheel level
    /// 0 to 3 selects tier1 to tier4. Each part that is shown is reset to boughtColor, which undoes
    /// a preview tint. A wheel level outside 0 to 3 leaves the wheel sprites as they were.
    /// </summary>
    void SetActiveUpgrades()
    {
        if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.TURBO_ID] != 0)
        {
            turboSprite.color = boughtColor;
            turbo.SetActive(true);
        }else
        {
            turbo.SetActive(false);
        }

        if(gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 0)
        {
            backWheelSprite.SetSprite(Utils.tier1);
            frontWheelSprite.SetSprite(Utils.tier1);
            if(gameController.actualCarIndex == 3)
            {
                // Car 3's wheels use scale 2.2 for the first two tiers and 1.69 for the last two;
                // the same pairs appear in every wheel preview below.
                SetMercedesWheelsScale(new Vector3(2.2f, 2.2f, 1f));
                middleWheelSprite.SetSprite(Utils.tier1);
            }
        }

        if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 1)
        {
            backWheelSprite.SetSprite(Utils.tier2);
            frontWheelSprite.SetSprite(Utils.tier2);
            if (gameController.actualCarIndex == 3)
            {
                SetMercedesWheelsScale(new Vector3(2.2f, 2.2f, 1f));
                middleWheelSprite.SetSprite(Utils.tier2);
            }
        }

        if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 2)
        {
            backWheelSprite.SetSprite(Utils.tier3);
            frontWheelSprite.SetSprite(Utils.tier3);
            if (gameController.actualCarIndex == 3)
            {
                SetMercedesWheelsScale(new Vector3(1.69f, 1.69f, 1f));
                middleWheelSprite.SetSprite(Utils.tier3);
            }
        }

        if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 3)
        {
            backWheelSprite.SetSprite(Utils.tier4);
            frontWheelSprite.SetSprite(Utils.tier4);
            if (gameController.actualCarIndex == 3)
            {
                SetMercedesWheelsScale(new Vector3(1.69f, 1.69f, 1f));
                middleWheelSprite.SetSprite(Utils.tier4);
            }

        }

        if(gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] >= 1)
        {
            update1Sprite.color = boughtColor;
            update1.SetActive(true);

        }else
        {
            update1.SetActive(false);
        }

        if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] >= 2)
        {
            update2Sprite.color = boughtColor;
            update2.SetActive(true);

        }else
        {
            update2.SetActive(false);
        }

        if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] >= 3)
        {
            update3Sprite.color = boughtColor;
            update3.SetActive(true);

        }else
        {
            update3.SetActive(false);
        }

        if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WEAPON_ID] != 0)
        {
            weaponSprite.color = boughtColor;
            weapon.SetActive(true);
        }else
        {
            weapon.SetActive(false);
        }
    }


    /// <summary>
    /// Caches child 0 of each of the first eight windows. The window handlers swap this sprite
    /// between updateBackgroundOn and updateBackgroundOff to mark the selected slot.
    /// </summary>
    void GetUpdateWindowsBackgrounds()
    {
        updateWindowsBackground = new tk2dSprite[8];
        for (int i = 0; i < updateWindowsBackground.Length; i++)
        {
            updateWindowsBackground[i] = updateWindows[i].transform.GetChild(0).GetComponent<tk2dSprite>();
        }
    }

    /// <summary>
    /// Searches each window's subtree for an object named "price". If several match, the last one
    /// in traversal order wins.
    /// </summary>
    void GetPriceTexts()
    {
        priceTexts = new TextMeshPro[8];
        for (int i = 0; i < updateWindows.Length; i++)
        {
            // GetComponentsInChildren also returns the window's own transform, so the window
            // itself could match by name.
            Transform[] transforms = updateWindows[i].GetComponentsInChildren<Transform>();
            foreach (Transform t in transforms)
            {
                if (t.name == "price")
                {
                    priceTexts[i] = t.GetComponent<TextMeshPro>();
                }
            }
        }
    }

    /// <summary>
    /// For each slot below its maximum, the label shows the price of the next level,
    /// UpdatePrices[car][slot][level]; a slot at level 2 shows the third entry. The colour tells
    /// whether the player can afford it. At the maximum the text becomes "MAX" and the colour keeps
    /// its last value.
    /// </summary>
    void SetUpdatePrices()
    {
        for (int i = 0; i < priceTexts.Length; i++)
        {
            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][i] < GameProperties.maxUpdatesCount[i])
            {
                int updatePrice = GameProperties.UpdatePrices[gameController.actualCarIndex][i][gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][i]];
                priceTexts[i].text = updatePrice.ToString() + " $";
                // GetPlayerMoney is called before every EnoughMoney check in this loop.
                MoneyController.GetPlayerMoney();
                if (MoneyController.EnoughMoney(updatePrice))
                {
                    priceTexts[i].color = canBuyUpgradeColor;
                }
                else
                {
                    priceTexts[i].color = cantBuyUpgradeColor;
                }

            }
            else
            {
                priceTexts[i].text = "MAX";
            }
        }
    }

    /// <summary>
    /// Makes two passes over the same transform list. The first counts objects named "updateBar" so
    /// the row can be allocated at the right length. The second stores each one's first-child
    /// sprite in the same order, so bar j matches the j-th bar in the hierarchy.
    /// </summary>
    void GetUpdateBars()
    {
        updateBars = new tk2dSprite[8][];
        for (int i = 0; i < updateWindows.Length; i++)
        {
            Transform[] transforms = updateWindows[i].GetComponentsInChildren<Transform>();
            int updateBarsCount = 0;
            foreach (Transform t in transforms)
            {
                if (t.name == "updateBar")
                {
                    updateBarsCount++;
                }
            }

            updateBars[i] = new tk2dSprite[updateBarsCount];

            int j = 0;
            foreach (Transform t in transforms)
            {

                if (t.name == "updateBar")
                {
                    updateBars[i][j] = t.GetChild(0).GetComponent<tk2dSprite>();
                    j++;
                }
            }

        }
    }

    /// <summary>
    /// Bars whose index is below the slot's level get the unlocked sprite, and the rest get the
    /// closed one. Example: level 2 with four bars unlocks bars 0 and 1 and closes bars 2 and 3.
    /// </summary>
    void SetUpdateBars()
    {
        for (int i = 0; i < updateBars.Length; i++)
        {
            for (int j = 0; j < updateBars[i].Length; j++)
            {

                if (j < gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][i])
                {

                    updateBars[i][j].SetSprite(Utils.unlockedUpdateBarSpriteName);
                }
                else
                {

                    updateBars[i][j].SetSprite(Utils.closedUpdateBarSpriteName);
                }
            }
        }
    }

    /// <summary>
    /// Ignored while the UI is blocked and until the "tutorialStep2" key exists, so during the
    /// first tutorial purchase the window cannot be closed this way. SetActiveUpgrades clears any
    /// half-transparent preview and restores the bought parts.
    /// </summary>
    public void CloseUpdateWindow()
    {
        if (menuUIController.uiBlocked) return;
        if (!PlayerPrefs.HasKey("tutorialStep2")) return;

        menuUIController.menuMusicController.PlayClickSound();
        updateWindowsBackground[clickedButtonIndex].SetSprite(Utils.updateBackgroundOff);
        SetActiveUpgrades();
        // level + 1 == 2 holds only when slot 1's stored level is 1. Together with
        // clickedButtonIndex == 1, that case lowers the body with MoveCarDown as the window
        // closes.
        if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][1] + 1 == 2 && clickedButtonIndex == 1)
        {
            menuUIController.MoveCarDown(carInGarageGraphics);
        }
        menuUIController.HideUpdateWindow();
    }

    /// <summary>
    /// Fills the info window for buttonIndex, with no tutorial check. It marks the slot's
    /// background, sets the next-level price and the buy button's look, and previews the next part
    /// with showColor. When the player cannot afford it the button is greyed but its tween stays
    /// enabled. At the maximum the tween is disabled and updateToBuyPrice becomes 0.
    /// </summary>
    public void SwitchUpdate(int buttonIndex)
    {
        menuUIController.menuMusicController.PlaySwooshSound();
        clickedButtonIndex = buttonIndex;
        updateWindowsBackground[clickedButtonIndex].SetSprite(Utils.updateBackgroundOn);
        menuUIController.SetUpdateWindowText(buttonIndex);

        if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][clickedButtonIndex] < GameProperties.maxUpdatesCount[clickedButtonIndex])
        {
            // The price index is the current level, which is the level about to be bought; the
            // guard above keeps it below maxUpdatesCount for that slot.
            updateToBuyPrice = GameProperties.UpdatePrices[gameController.actualCarIndex][clickedButtonIndex][gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][clickedButtonIndex]];
            infoWindowPrice.text = updateToBuyPrice.ToString() + " $";
            if (MoneyController.EnoughMoney(updateToBuyPrice))
            {
                buyButtonSprite.SetSprite(Utils.activeButton);
                buyButtonText.color = Color.white;
                buyButtonTween.enabled = true;
            }
            else
            {
                buyButtonSprite.SetSprite(Utils.disabledButton);
                buyButtonText.color = disabledBuyBtnColor;
                buyButtonTween.enabled = true;
            }
        }
        else
        {
            buyButtonSprite.SetSprite(Utils.disabledButton);
            buyButtonTween.enabled = false;
            buyButtonText.color = Color.white;
            infoWindowPrice.text = "MAX";
            updateToBuyPrice = 0;
        }

        // Turbo is previewed only while it is not bought; once bought, SetActiveUpgrades already
        // shows it opaque.
        if (buttonIndex == GameProperties.TURBO_ID && gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.TURBO_ID] == 0)
        {
            turboSprite.color = showColor;
            turbo.SetActive(true);
        }
        // The wheel preview shows the tier one above the current level. Level 0 shows tier2; level
        // 1 shows tier3 and also raises the body with MoveCarUp; level 2 shows tier4. Level 3
        // leaves the wheels unchanged.
        if (buttonIndex == GameProperties.WHEEL_ID)
        {
            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 0)
            {
                backWheelSprite.SetSprite(Utils.tier2);
                frontWheelSprite.SetSprite(Utils.tier2);
                if(gameController.actualCarIndex == 3)
                {
                    SetMercedesWheelsScale(new Vector3(2.2f, 2.2f, 1f));
                    middleWheelSprite.SetSprite(Utils.tier2);
                }
            }

            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 1)
            {
                backWheelSprite.SetSprite(Utils.tier3);
                frontWheelSprite.SetSprite(Utils.tier3);
                if (gameController.actualCarIndex == 3)
                {
                    SetMercedesWheelsScale(new Vector3(1.69f, 1.69f, 1f));
                    middleWheelSprite.SetSprite(Utils.tier3);
                }
                menuUIController.MoveCarUp(carInGarageGraphics);
            }

            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 2)
            {
                backWheelSprite.SetSprite(Utils.tier4);
                frontWheelSprite.SetSprite(Utils.tier4);
                if (gameController.actualCarIndex == 3)
                {
                    SetMercedesWheelsScale(new Vector3(1.69f, 1.69f, 1f));
                    middleWheelSprite.SetSprite(Utils.tier4);
                }
            }

        }

        // Armor previews the next of the three pieces: level 0 shows update1, level 1 shows
        // update2, and level 2 shows update3.
        if(clickedButtonIndex == GameProperties.ARMOR_ID)
        {
            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] == 0)
            {
                update1Sprite.color = showColor;
                update1.SetActive(true);
            }
            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] == 1)
            {
                update2Sprite.color = showColor;
                update2.SetActive(true);
            }
            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] == 2)
            {
                update3Sprite.color = showColor;
                update3.SetActive(true);
            }
        }

        if(clickedButtonIndex == GameProperties.WEAPON_ID)
        {
            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WEAPON_ID] == 0)
            {
                weaponSprite.color = showColor;
                weapon.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Handles a press on an update window, ignored while the UI is blocked. The slot index is the
    /// digits in the object's name minus one, so a window named "window5" gives slot 4. All digits
    /// in the name are joined together, and a name with no digits makes int.Parse throw.
    /// </summary>
    public void UpdateWindowPressed(tk2dUIItem window)
    {
        if (menuUIController.uiBlocked) return;

        string tmp = window.name;
        string onlyGoodChars = new string(tmp.Where(char.IsDigit).ToArray());
        int windowIndex = int.Parse(onlyGoodChars) - 1;

        // After "tutorialStep2" but before "tutorialStep3" every press is ignored. Before
        // "tutorialStep2", only slot 4 is accepted.
        if (PlayerPrefs.HasKey("tutorialStep2") && !PlayerPrefs.HasKey("tutorialStep3")) return;
        if (!PlayerPrefs.HasKey("tutorialStep2") && windowIndex != 4) return;

        // The first tutorial step opens slot 4 with the same price and button setup as the normal
        // path but without a part preview. It also moves the tutorial arrows from the window to
        // the buy button.
        if (!PlayerPrefs.HasKey("tutorialStep2") && windowIndex == 4)
        {
            menuUIController.menuMusicController.PlaySwooshSound();
            clickedButtonIndex = windowIndex;
            updateWindowsBackground[clickedButtonIndex].SetSprite(Utils.updateBackgroundOn);
            menuUIController.SetUpdateWindowText(windowIndex);

            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][clickedButtonIndex] < GameProperties.maxUpdatesCount[clickedButtonIndex])
            {
                updateToBuyPrice = GameProperties.UpdatePrices[gameController.actualCarIndex][clickedButtonIndex][gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][clickedButtonIndex]];
                infoWindowPrice.text = updateToBuyPrice.ToString() + " $";
                if (MoneyController.EnoughMoney(updateToBuyPrice))
                {
                    buyButtonSprite.SetSprite(Utils.activeButton);
                    buyButtonText.color = Color.white;
                    buyButtonTween.enabled = true;
                }
                else
                {
                    buyButtonSprite.SetSprite(Utils.disabledButton);
                    buyButtonText.color = disabledBuyBtnColor;
                    buyButtonTween.enabled = true;
                }
            }
            else
            {
                buyButtonSprite.SetSprite(Utils.disabledButton);
                buyButtonText.color = Color.white;
                buyButtonTween.enabled = false;
                infoWindowPrice.text = "MAX";
                updateToBuyPrice = 0;
            }

            menuUIController.SetFuelTutorialArrows(false);
            menuUIController.SetBuyBtnTutorialArrows(true);
            menuUIController.ShowUpdateWindow();
            return;
        }

        // Pressing the slot that is already open closes its window.
        if (clickedButtonIndex == windowIndex && infoWindow.activeInHierarchy)
        {
            CloseUpdateWindow();
        }
        else if (infoWindow.activeInHierarchy)
        {
            // Another slot is open, so its selection mark and preview are cleared the same way
            // CloseUpdateWindow clears them, minus that method's guards. The new index is then
            // passed to menuUIController.SwitchUpdate; clickedButtonIndex is not changed here.
            updateWindowsBackground[clickedButtonIndex].SetSprite(Utils.updateBackgroundOff);
            SetActiveUpgrades();
            menuUIController.menuMusicController.PlayClickSound();
            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][1] + 1 == 2 && clickedButtonIndex == 1)
            {
                menuUIController.MoveCarDown(carInGarageGraphics);
            }
            menuUIController.SwitchUpdate(windowIndex);
        }
        else if (!infoWindow.activeInHierarchy)
        {
            menuUIController.menuMusicController.PlaySwooshSound();
            // The window is closed, so the pressed slot becomes clickedButtonIndex and the window
            // is filled and previewed the same way SwitchUpdate does it before being shown.
            clickedButtonIndex = windowIndex;
            updateWindowsBackground[clickedButtonIndex].SetSprite(Utils.updateBackgroundOn);
            menuUIController.SetUpdateWindowText(windowIndex);

            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][clickedButtonIndex] < GameProperties.maxUpdatesCount[clickedButtonIndex])
            {
                updateToBuyPrice = GameProperties.UpdatePrices[gameController.actualCarIndex][clickedButtonIndex][gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][clickedButtonIndex]];
                infoWindowPrice.text = updateToBuyPrice.ToString() + " $";
                if (MoneyController.EnoughMoney(updateToBuyPrice))
                {
                    buyButtonSprite.SetSprite(Utils.activeButton);
                    buyButtonText.color = Color.white;
                    buyButtonTween.enabled = true;
                }
                else
                {
                    buyButtonSprite.SetSprite(Utils.disabledButton);
                    buyButtonText.color = disabledBuyBtnColor;
                    buyButtonTween.enabled = true;
                }
            }
            else
            {
                buyButtonSprite.SetSprite(Utils.disabledButton);
                buyButtonText.color = Color.white;
                buyButtonTween.enabled = false;
                infoWindowPrice.text = "MAX";
                updateToBuyPrice = 0;
            }


            if (clickedButtonIndex == GameProperties.TURBO_ID && gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.TURBO_ID] == 0)
            {
                turboSprite.color = showColor;
                turbo.SetActive(true);
            }
            if (clickedButtonIndex == GameProperties.WHEEL_ID)
            {
                if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 0)
                {
                    backWheelSprite.SetSprite(Utils.tier2);
                    frontWheelSprite.SetSprite(Utils.tier2);
                    if (gameController.actualCarIndex == 3)
                    {
                        SetMercedesWheelsScale(new Vector3(2.2f, 2.2f, 1f));
                        middleWheelSprite.SetSprite(Utils.tier2);
                    }
                }

                if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 1)
                {
                    backWheelSprite.SetSprite(Utils.tier3);
                    frontWheelSprite.SetSprite(Utils.tier3);
                    if (gameController.actualCarIndex == 3)
                    {
                        SetMercedesWheelsScale(new Vector3(1.69f, 1.69f, 1f));
                        middleWheelSprite.SetSprite(Utils.tier3);
                    }

                    menuUIController.MoveCarUp(carInGarageGraphics);
                }

                if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 2)
                {
                    backWheelSprite.SetSprite(Utils.tier4);
                    frontWheelSprite.SetSprite(Utils.tier4);
                    if (gameController.actualCarIndex == 3)
                    {
                        SetMercedesWheelsScale(new Vector3(1.69f, 1.69f, 1f));
                        middleWheelSprite.SetSprite(Utils.tier4);
                    }
                }

            }

            if (clickedButtonIndex == GameProperties.ARMOR_ID)
            {
                if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] == 0)
                {
                    update1Sprite.color = showColor;
                    update1.SetActive(true);
                }
                if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] == 1)
                {
                    update2Sprite.color = showColor;
                    update2.SetActive(true);
                }
                if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] == 2)
                {
                    update3Sprite.color = showColor;
                    update3.SetActive(true);
                }
            }

            if (clickedButtonIndex == GameProperties.WEAPON_ID)
            {
                if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WEAPON_ID] == 0)
                {
                    weaponSprite.color = showColor;
                    weapon.SetActive(true);
                }
            }
            menuUIController.ShowUpdateWindow();
        }
    }

    /// <summary>
    /// Sets all three wheel scales, including middleWheelSprite, which GetCarParts only assigns for
    /// car 3. Every call in this class checks actualCarIndex == 3 first.
    /// </summary>
    public void SetMercedesWheelsScale(Vector3 scale)
    {
        backWheelSprite.scale = scale;
        frontWheelSprite.scale = scale;
        middleWheelSprite.scale = scale;
    }


    /// <summary>
    /// Buys the next level of clickedButtonIndex at updateToBuyPrice. If the player has too little
    /// money, it plays a click and the not-enough-money animation instead.
    /// </summary>
    public void BuyUpdate()
    {
        if (MoneyController.EnoughMoney(updateToBuyPrice))
        {
            if (!PlayerPrefs.HasKey("tutorialStep2"))
            {
                // The key is set before CloseUpdateWindow runs because that method returns early
                // while the key is missing. The purchase block below still runs in the same call,
                // so the first purchase completes here too.
                PlayerPrefsX.SetBool("tutorialStep2", true);
                menuUIController.SetFuelTutorialArrows(false);
                menuUIController.SetBuyBtnTutorialArrows(false);
                CloseUpdateWindow();
                menuUIController.menuMusicController.PlayDrillSound();
                menuUIController.UpdatePlayersMoneyText();
            }

            // This check is what stops a purchase when the slot is at its maximum, where
            // updateToBuyPrice has been set to 0.
            if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][clickedButtonIndex] < GameProperties.maxUpdatesCount[clickedButtonIndex])
            {
                MoneyController.BuySomething(updateToBuyPrice);
                menuUIController.menuMusicController.PlayDrillSound();
                menuUIController.UpdatePlayersMoneyText();
                // The level rises by one and is saved, then loaded back from the same file before
                // the bars, prices and parts are repainted from it.
                gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][clickedButtonIndex]++;
                gameProperties.SaveUnlockedUpdatesLevel(gameProperties.unlockedUpdatesLevelFileName);
                gameProperties.LoadUnlockedUpdatesLevel(gameProperties.unlockedUpdatesLevelFileName);
                SetUpdateBars();
                SetUpdatePrices();
                SetActiveUpgrades();

                // After repainting, the next level is previewed again the same way SwitchUpdate
                // does it, so the open window shows the following part. Example: buying wheel
                // level 1 leaves the stored level at 1, which previews tier3 and raises the body.
                if (clickedButtonIndex == GameProperties.TURBO_ID && gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.TURBO_ID] == 0)
                {
                    turboSprite.color = showColor;
                    turbo.SetActive(true);
                }
                if (clickedButtonIndex == GameProperties.WHEEL_ID)
                {
                    if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 0)
                    {
                        backWheelSprite.SetSprite(Utils.tier2);
                        frontWheelSprite.SetSprite(Utils.tier2);
                        if (gameController.actualCarIndex == 3)
                        {
                            SetMercedesWheelsScale(new Vector3(2.2f, 2.2f, 1f));
                            middleWheelSprite.SetSprite(Utils.tier2);
                        }
                    }

                    if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 1)
                    {
                        backWheelSprite.SetSprite(Utils.tier3);
                        frontWheelSprite.SetSprite(Utils.tier3);
                        if (gameController.actualCarIndex == 3)
                        {
                            SetMercedesWheelsScale(new Vector3(1.69f, 1.69f, 1f));
                            middleWheelSprite.SetSprite(Utils.tier3);
                        }
                        menuUIController.MoveCarUp(carInGarageGraphics);
                    }

                    if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WHEEL_ID] == 2)
                    {
                        backWheelSprite.SetSprite(Utils.tier4);
                        frontWheelSprite.SetSprite(Utils.tier4);
                        if (gameController.actualCarIndex == 3)
                        {
                            SetMercedesWheelsScale(new Vector3(1.69f, 1.69f, 1f));
                            middleWheelSprite.SetSprite(Utils.tier4);
                        }
                    }

                }
                if (clickedButtonIndex == GameProperties.ARMOR_ID)
                {
                    if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] == 0)
                    {
                        update1Sprite.color = showColor;
                        update1.SetActive(true);
                    }
                    if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] == 1)
                    {
                        update2Sprite.color = showColor;
                        update2.SetActive(true);
                    }
                    if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.ARMOR_ID] == 2)
                    {
                        update3Sprite.color = showColor;
                        update3.SetActive(true);
                    }
                }

                if (clickedButtonIndex == GameProperties.WEAPON_ID)
                {
                    if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][GameProperties.WEAPON_ID] == 0)
                    {
                        weaponSprite.color = showColor;
                        weapon.SetActive(true);
                    }
                }

                // The price and button are recomputed for the new level. With a maximum of 3,
                // buying from level 1 to 2 shows UpdatePrices[car][slot][2]. Reaching level 3
                // shows "MAX" and sets updateToBuyPrice to 0.
                if (gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][clickedButtonIndex] < GameProperties.maxUpdatesCount[clickedButtonIndex])
                {
                    updateToBuyPrice = GameProperties.UpdatePrices[gameController.actualCarIndex][clickedButtonIndex][gameProperties.unlockedUpdatesLevel[gameController.actualCarIndex][clickedButtonIndex]];
                    infoWindowPrice.text = updateToBuyPrice.ToString() + " $";
                    if (MoneyController.EnoughMoney(updateToBuyPrice))
                    {
                        buyButtonSprite.SetSprite(Utils.activeButton);
                        buyButtonText.color = Color.white;
                        buyButtonTween.enabled = true;
                    }
                    else
                    {
                        buyButtonSprite.SetSprite(Utils.disabledButton);
                        buyButtonText.color = disabledBuyBtnColor;
                        buyButtonTween.enabled = true;
                    }
                }
                else
                {
                    buyButtonSprite.SetSprite(Utils.disabledButton);
                    buyButtonText.color = Color.white;
                    buyButtonTween.enabled = false;
                    updateToBuyPrice = 0;
                    infoWindowPrice.text = "MAX";
                }
            }
        }
        else
        {
            menuUIController.menuMusicController.PlayClickSound();
            menuUIController.NotEnoughtMoneyAnim();
        }
    }

}
