/*
 * Keeps the static car upgrade tables (per-car values and prices), the music and sound switches,
 * and each car's unlocked upgrade state. The unlocked state is stored as JSON in the app's
 * persistent data folder. A single instance is built by a static initializer, and its constructor
 * loads the file at once, or writes a fresh one if the file is missing or unreadable. Changes to
 * unlockedUpdatesLevel reach disk only through SaveUnlockedUpdatesLevel, which
 * ClearUnlockedUpdatesLevel calls itself.
 */
using UnityEngine;
using System.IO;

public class GameProperties
{
	/// <summary>
	/// Static initializers run in textual order, so this constructor runs before the statics
	/// declared below are set. It must not read any of them.
	/// </summary>
	private static GameProperties _instance = new GameProperties();

	/// <summary>
	/// updateNames and maxUpdatesCount list the same eight types in this order.
	/// </summary>
	public static int TURBO_ID = 0;
	public static int WHEEL_ID = 1;
	public static int ARMOR_ID = 2;
	public static int WEAPON_ID = 3;
	public static int FUEL_ID = 4;
	public static int WEIGHT_ID = 5;
	public static int ENGINE_ID = 6;
	public static int TRANSMISSION_ID = 7;

	public static bool isMusicEnabled = true;
	public static bool isSoundsEnabled = true;

	public static string[] updateNames = {"TURBO", "WHEEL", "ARMOR", "WEAPON", "FUEL", "WEIGHT", "ENGINE", "TRANSMISSION"};

	public static int[] maxUpdatesCount = {8, 3, 3, 10, 8, 3, 6, 6};

	/// <summary>
	/// These index the ten rows of each carUpdateValues car block, which is a separate numbering
	/// from the *_ID constants above.
	/// </summary>
	public static int TURBO_ACC_UPID = 0;
	public static int TURBO_MAX_SPD_UPID = 1;
	public static int TURBO_MAX_VALUE_UPID = 2;
	public static int WHEEL_SLOPE_COEF_UPID = 3;
	public static int AMMUNATION_UPID = 4;
	public static int MAX_FUEL_UPID = 5;
	public static int WEIGHT_UPID = 6;
	public static int ACCELERATION_UPID = 7;
	public static int FUEL_BURN_RATE_UPID = 8;
	public static int TRANSMISSION_UPID = 9;

	public string unlockedUpdatesLevelFileName = "/unlockedUpdates.data";

	//** -1 not bouth 0 - can buy - 1 bouth already; update states for each car
	public int[][] unlockedUpdatesLevel = { new int[8], new int[8], new int[8], new int[8] };

	/// <summary>
	/// Indexed as [car][UPID][level], with cars in the same order as unlockedUpdatesLevel. Row
	/// lengths differ between upgrades: the turbo rows hold 9 values against a TURBO
	/// maxUpdatesCount of 8, so any level from 0 up to that count stays in range.
	/// </summary>
	public static float[][][] carUpdateValues = 
	{
		// miniCooper ===================================================================
		new float[][] //[carIndex][updateTypeIndex][updateLevelIndex]
		{ 
			new float[]{0,  20,  20,  21,  21,  22,  22,  23,  23},
			new float[]{0,  20,  21,  21,  22,  22,  23,  23,  24},
			new float[]{0,  2,   2.2f,  2.4f, 2.6f, 2.8f, 3,   3.2f, 3.4f},
			new float[]{5, 15,  25,  35},
			new float[]{0,  6,   8,   10,  12,  14,  16,   18,  20,   22,  24},
			new float[]{8,  9,   10,  11,  12,  13,  14,   15,  16},
			new float[]{0.45f, 0.65f, 0.85f, 1},
			new float[]{8,  8.4f, 8.8f,  9.2f,  9.6f,  10,  10.4f},
			new float[]{0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f,  0.32f},
			new float[]{11, 12,  13,  14,  15,  16,  17}
		},

		// porsche ===================================================================
		new float[][] //[carIndex][updateTypeIndex][updateLevelIndex]
		{ 
			new float[]{0,  20,  20,  21,  21,  22,  22,  23,  23},
			new float[]{0,  20,  21,  21,  22,  22,  23,  23,  24},
			new float[]{0,  2,   2.2f,  2.4f, 2.6f, 2.8f, 3,   3.2f, 3.4f},
			new float[]{10, 15,  25,  35},
			new float[]{0,  6,   8,   10,  12,  14,  16,   18,  20,   22,  24},
			new float[]{10,  11,  12,  13,  14,  15,  16,   17,  18},
			new float[]{0.45f, 0.65f, 0.85f, 1},
			new float[]{9.2f,  9.6f, 10, 10.4f,  10.8f,  11.2f,  11.6f},
			new float[]{0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f,  0.32f},
			new float[]{13, 14,  15,  16,  17,  18,  19}
		},

		// mercedes ===================================================================
		new float[][] //[carIndex][updateTypeIndex][updateLevelIndex]
		{ 
			new float[]{0,  20,  20,  21,  21,  22,  22,  23,  23},
			new float[]{0,  20,  21,  21,  22,  22,  23,  23,  24},
			new float[]{0,  2,   2.2f,  2.4f, 2.6f, 2.8f, 3,   3.2f, 3.4f},
			new float[]{10, 20,  30,  40},
			new float[]{0,  6,   8,   10,  12,  14,  16,   18,  20,   22,  24},
			new float[]{10,  11,  12,  13,  14,  15,  16,   17,  18},
			new float[]{0.7f, 0.8f, 0.9f, 1},
			new float[]{9.2f,  9.6f, 10, 10.4f,  10.8f,  11.2f,  11.6f},
			new float[]{0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f,  0.32f},
			new float[]{15, 16,  17,  18,  19,  20,  21}
		},

		// dodge ===================================================================
		new float[][] //[carIndex][updateTypeIndex][updateLevelIndex]
		{ 
			new float[]{0,  20,  20,  21,  21,  22,  22,  23,  23},
			new float[]{0,  20,  21,  21,  22,  22,  23,  23,  24},
			new float[]{0,  2,   2.2f,  2.4f, 2.6f, 2.8f, 3,   3.2f, 3.4f},
			new float[]{25, 35,  45,  55},
			new float[]{0,  6,   8,   10,  12,  14,  16,   18,  20,   22,  24},
			new float[]{10,  11,  12,  13,  14,  15,  16,   17,  18},
			new float[]{0.7f, 0.8f, 0.9f, 1},
			new float[]{10, 10.4f, 10.8f, 11.2f, 11.6f, 12, 12.4f},
			new float[]{0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f,  0.32f},
			new float[]{17, 18,  19,  20, 21,  22,  23}
		}
	};

	/// <summary>
	/// Indexed as [car][update type ID][level]. Each row's length equals maxUpdatesCount for its
	/// type; for example, WEAPON_ID 3 has 10 levels and 10 prices per car.
	/// </summary>
	public static int[][][] UpdatePrices =
	{
		// car mc ======================================================
		new int[][] 
		{
			new int[] {98, 65, 93, 121, 149, 177, 205, 233},
			new int[] {94, 188, 282},
			new int[] {120, 210, 300},
			new int[] {165, 95, 110, 125, 140, 155, 170, 195, 210, 225},
			new int[] {50,  100, 130, 160, 190, 220, 250, 280},
			new int[] {105, 198, 291},
			new int[] {74, 128, 182, 236, 290, 344},
			new int[] {83, 109, 135, 166, 192, 218},
		},

		// car p ======================================================
		new int[][] 
		{
			new int[] {123, 81, 116, 151, 186, 221, 256, 291},
			new int[] {118, 235, 353},
			new int[] {150, 263, 375},
			new int[] {206, 119, 138, 156, 175, 194, 213, 244, 263, 281},
			new int[] {63,  125, 163, 200, 238, 275, 313, 350},
			new int[] {131, 248, 364},
			new int[] {93,  160, 228, 295, 368, 430},
			new int[] {104, 136, 169, 208, 240, 273},
		},

		// car m ======================================================
		new int[][] 
		{
			new int[] {147, 98, 140, 182, 224, 266, 308, 350},
			new int[] {141, 282, 423},
			new int[] {180, 315, 450},
			new int[] {248, 143, 165, 188, 210, 233, 255, 293, 315, 338},
			new int[] {75,  150, 195, 240, 285, 330, 375, 420},
			new int[] {158, 297, 437},
			new int[] {111, 192, 273, 354, 435, 516},
			new int[] {125, 164, 203, 249, 288, 327},
		},

		// car d ======================================================
		new int[][] 
		{
			new int[] {172, 114, 163, 212, 261, 310, 359, 408},
			new int[] {165, 329, 494},
			new int[] {210, 368, 525},
			new int[] {289, 166, 193, 219, 245, 271, 298, 341, 368, 394},
			new int[] {88,  175, 228, 280, 333, 385, 438, 490},
			new int[] {184, 347, 509},
			new int[] {130, 224, 319, 413, 508, 602},
			new int[] {145, 191, 236, 291, 336, 382},
		},
	};

	/// <summary>
	/// Updates the static switch and persists it, so InitSoundMusicProperties restores it on the
	/// next launch.
	/// </summary>
	public static void TurnOnMusic(bool turnOn)
	{
		isMusicEnabled = turnOn;
		PlayerPrefsX.SetBool("isMusicEnabled", turnOn);
	}

	public static void TurnOnSounds(bool turnOn)
	{
		isSoundsEnabled = turnOn;
		PlayerPrefsX.SetBool("isSoundsEnabled", turnOn);
	}

	public static void InitSoundMusicProperties()
	{
		// Without saved keys, both switches keep their default of true.
		if (PlayerPrefs.HasKey("isMusicEnabled"))
		{
			isMusicEnabled = PlayerPrefsX.GetBool("isMusicEnabled");
		}

		if (PlayerPrefs.HasKey("isSoundsEnabled"))
		{
			isSoundsEnabled = PlayerPrefsX.GetBool("isSoundsEnabled");
		}
	}
		
	//==============================================================================
    public static GameProperties Instance
    {
        get
        {
            return _instance;
        }
    }
    
    /// <summary>
    /// The constructor is private, so only the static initializer creates the instance.
    /// </summary>
    private GameProperties() 
    {
        InitCarProperties();
    }

	public void InitCarProperties()
	{
		LoadUnlockedUpdatesLevel(unlockedUpdatesLevelFileName);
	}

	public void LoadUnlockedUpdatesLevel(string fileName)
	{
        // A missing file, malformed JSON or a null result all lead to writing the current
        // in-memory state. On first load that state is all zeros, and the file exists afterwards.
        if (File.Exists(Application.persistentDataPath + fileName))
        {
			UnlockedUpdateLevels temp = null;

            try
            {
                temp = JsonUtility.FromJson<UnlockedUpdateLevels>(File.ReadAllText(Application.persistentDataPath + fileName));
            }
            catch (System.ArgumentException)
            {
                temp = null;
            }

            if (temp == null)
            {
                SaveUnlockedUpdatesLevel(fileName);
                return;
            }

            // The loop length comes from the saved miniCooper array and is used to index the other
            // three arrays. All four saved arrays, and the in-memory rows, need at least that many
            // entries.
            for (int i = 0; i < temp.miniCooper.Length; i++)
			{
                unlockedUpdatesLevel[1][i] = temp.porshce[i];
                unlockedUpdatesLevel[0][i] = temp.miniCooper[i];
                unlockedUpdatesLevel[3][i] = temp.dodge[i];
                unlockedUpdatesLevel[2][i] = temp.mercedes[i];
			}
        }  
        else
        {
            SaveUnlockedUpdatesLevel(fileName);
        }
	}

	public void ClearUnlockedUpdatesLevel()
	{
		// All four rows are taken to share row 0's length of eight.
		for (int i = 0; i < unlockedUpdatesLevel[0].Length; i++)
		{
            unlockedUpdatesLevel[0][i] = 0;
            unlockedUpdatesLevel[1][i] = 0;
            unlockedUpdatesLevel[2][i] = 0;
            unlockedUpdatesLevel[3][i] = 0;
		}

		// Saved straight away so the reset survives a restart.
		SaveUnlockedUpdatesLevel(unlockedUpdatesLevelFileName);
	}

    public void SaveUnlockedUpdatesLevel(string fileName)
    {
        // Each call builds a fresh object and overwrites the whole file. The row-to-field mapping
        // must mirror LoadUnlockedUpdatesLevel.
        UnlockedUpdateLevels temp = new UnlockedUpdateLevels();

        for (int i = 0; i < unlockedUpdatesLevel[0].Length; i++)
        {
            temp.porshce[i] = unlockedUpdatesLevel[1][i];
            temp.miniCooper[i] = unlockedUpdatesLevel[0][i];
            temp.dodge[i] = unlockedUpdatesLevel[3][i];
            temp.mercedes[i] = unlockedUpdatesLevel[2][i];
        }

        File.WriteAllText(Application.persistentDataPath + fileName, JsonUtility.ToJson(temp));
    }
}


/// <summary>
/// Serializable with public arrays, so JsonUtility writes and reads all four fields. The field
/// names are the JSON keys in the saved file.
/// </summary>
[System.Serializable]
public class UnlockedUpdateLevels
{
	public int[] miniCooper = new int[8];
    public int[] porshce = new int[8];
    public int[] mercedes = new int[8];
    public int[] dodge = new int[8];

    /// <summary>
    /// Re-allocates the arrays already set by the field initializers, so every field starts as
    /// eight zeros.
    /// </summary>
    public UnlockedUpdateLevels()
	{
		this.miniCooper = new int[8];
        this.porshce = new int[8];
        this.mercedes = new int[8];
        this.dodge = new int[8];
	}
}
