/*
 * Holds the player's progress through levels and sections, the chosen car and the best-section
 * statistics, and persists them in PlayerPrefs. FinishSection advances the counters and saves
 * them, SetLevelCaR overwrites them, and LoadAll restores them. All three must keep using matching
 * key names. Start caches the physics layer numbers in static fields for other scripts to use;
 * these fields read zero until Start has run.
 */
using UnityEngine;

public class GameController : Singleton<GameController> {

    [Header ("Car prefabs")]
    public GameObject miniCoopperPrefab;
    public GameObject dodgePrefab;
    public GameObject porschePrefab;
    public GameObject mercedesPrefab;

    /// <summary>
    /// Levels and sections are 1-based. Starting from these defaults, FinishSection keeps the
    /// section in 1..3 and the level in 1..4.
    /// </summary>
    public int actualLevel = 1;
    public int actualSection = 1;
    public int actualCarIndex = 0;

    public static int groundLayerID;                //!< Az földet reprezentáló réteg környezeti ID-je
    public static int carAndCarPartsLayerID;        //!< Az autot reprezentáló réteg környezeti ID-je
    public static int fragACZombieLayerID;          //!< Az autoból kirepülő elemeket reprezentáló réteg környezeti ID-je
    public static int ragdollLayerID;               //!< A zombikat reprezentáló réteg környezeti ID-je
    public static int destObjLayerID;               //!< Az útban lévő elhelyezkedő objektmokat reprezentálő réteg környezeti ID-je
    public static int zombieLayerID;                //!< A Zombikat reprezentáló réteg környezeti ID-je
    public static int barelLayerID;                 //!< A robbanó hordókat reprezentáló réteg környezeti ID-je

    public float maxDistance = 0;                   //!< Egy szakaszban megtett legnagyobb távolság
    public int maxZombiesKill = 0;                  //!< Egy szakaszban elkapott zombik legnagyobb száma
    public float maxAvgSpeed = 0;                   //!< Egy szakaszban elért legnagyobb átlógsebesség
    public bool showMap = false;
    public bool levelUp = false;
    public bool gameFinished = false;

    public DeviceGraphicsController.QualityMode qualityMode = DeviceGraphicsController.QualityMode.LOW;

    public void Start()
    {
        // NameToLayer returns -1 for a layer name that is not defined in the project settings, so
        // a renamed layer shows up here as -1.
        groundLayerID = LayerMask.NameToLayer("Ground");
        carAndCarPartsLayerID = LayerMask.NameToLayer("CarAndCarParts");
        fragACZombieLayerID = LayerMask.NameToLayer("Fragments_AC_Zombies");
        ragdollLayerID = LayerMask.NameToLayer("Ragdoll");
        destObjLayerID = LayerMask.NameToLayer("Dest_Obj");
        zombieLayerID = LayerMask.NameToLayer("Zombie");
        barelLayerID = LayerMask.NameToLayer("Barel");
    }

	void OnApplicationFocus()
	{
		// to fix some resolution setting issues on Andorid
		int shortDimension = 0;
		int longDimension = 0;
		// The larger screen side is always passed as the width, which makes the resolution
		// landscape. For example, a 1080x1920 portrait screen becomes SetResolution(1920, 1080).
		if (Screen.height > Screen.width)
		{
			shortDimension = Screen.height;
			longDimension = Screen.width;
		}
		else
		{
			longDimension = Screen.height;
			shortDimension = Screen.width;
		}

		// to fix some resolution setting issues on Andorid
		Screen.SetResolution(shortDimension, longDimension, true);

		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
	}

    public void InitText()
    {
        // A saved language index wins. Otherwise the system language is used, and its index is
        // looked up and stored in Utils.languageIdx.
        if (PlayerPrefs.HasKey("languageIdx"))
        {
            Utils.languageIdx = PlayerPrefs.GetInt("languageIdx");
            LocalizationManager.i.init(Utils.languages[Utils.languageIdx]);
        }
        else
        {
            LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());
            Utils.languageIdx = Utils.GetLanguageIndex(LocalizationManager.GetApplicationSystemLanguage().ToString());
        }
    }

    public void CallLevel()
    {
        // Scene names follow the pattern lvl_<level>_<section>, so level 2, section 3 loads
        // lvl_2_3.
        string lvlName = "lvl_" + actualLevel + "_" + actualSection;

        LoadingScreenManager.LoadScene(lvlName);
    }

    /// <summary>
    /// Save maxDistance, maxZombiesKill, maxAvgSpeed for the result screen
    /// </summary>
    public void SaveResultScreenData()
    {
        PlayerPrefs.SetFloat("maxDistance", maxDistance);
        PlayerPrefs.SetInt("maxXombiesKill", maxZombiesKill);
        PlayerPrefs.SetFloat("maxAvgSpeed", maxAvgSpeed);
    }

    public void FinishSection()
	{
		actualSection++;
        maxDistance = 0;
        maxZombiesKill = 0;
        maxAvgSpeed = 0;
        showMap = true;
        SaveResultScreenData();

		// Worked case: finishing section 3 of level 2 gives section 4. That wraps to section 1 of
		// level 3, moves to the next car index and sets levelUp.
		if (actualSection >= 4)
		{
            Debug.Log("section finished");
			actualSection = 1;
			actualLevel++;
            actualCarIndex++;
            levelUp = true;

            // Finishing level 4, section 3 reaches level 5. The counters are then pinned back to
            // level 4, section 3 and car 3, so CallLevel loads lvl_4_3 again.
            if (actualLevel >= 5)
            {
                gameFinished = true;
                Debug.Log("game finished");
                actualSection = 3;
                actualLevel = 4;
                actualCarIndex = 3;
            }
        }

        // These are written after any wrap, so the saved values match the in-memory ones.
        PlayerPrefs.SetInt("actualLevel", actualLevel);
        PlayerPrefs.SetInt("actualSection", actualSection);
        PlayerPrefs.SetInt("actualCarIndex", actualCarIndex);
    }

    public void ResetGame()
    {
        // Returns to level 1, section 1 with the first car, and zeroes every car's unlocked
        // upgrades on disk as well.
        SetLevelCaR(1, 1, 0);
        GameProperties.Instance.ClearUnlockedUpdatesLevel();
    }

    public void SetLevelCaR(int level, int section, int carIndex)
    {
        actualLevel = level;
        actualSection = section;
        actualCarIndex = carIndex;

        PlayerPrefs.SetInt("actualLevel", actualLevel);
        PlayerPrefs.SetInt("actualSection", actualSection);
        PlayerPrefs.SetInt("actualCarIndex", actualCarIndex);

        maxDistance = 0;
        maxZombiesKill = 0;
        maxAvgSpeed = 0;

        PlayerPrefs.SetFloat("maxDistance", maxDistance);
        PlayerPrefs.SetFloat("maxXombiesKill", maxZombiesKill);
        PlayerPrefs.SetFloat("maxAvgSpeed", maxAvgSpeed);
    }

    public void LoadAll()
    {
        // Each value is replaced only when its key exists, so a fresh install keeps the field
        // defaults.
        if (PlayerPrefs.HasKey("actualLevel"))
        {
            actualLevel = PlayerPrefs.GetInt("actualLevel");
        }

        if (PlayerPrefs.HasKey("actualSection"))
        {
            actualSection = PlayerPrefs.GetInt("actualSection");
        }

        if (PlayerPrefs.HasKey("actualCarIndex"))
        {
            actualCarIndex = PlayerPrefs.GetInt("actualCarIndex");
        }

        if (PlayerPrefs.HasKey("maxDistance"))
        {
            maxDistance = PlayerPrefs.GetFloat("maxDistance");
        }

        if (PlayerPrefs.HasKey("maxXombiesKill"))
        {
            maxZombiesKill = PlayerPrefs.GetInt("maxXombiesKill");
        }

        if (PlayerPrefs.HasKey("maxAvgSpeed"))
        {
            maxAvgSpeed = PlayerPrefs.GetFloat("maxAvgSpeed");
        }
    }
}
