/*
 * Holds a flat set of static string keys, each of which has a value identical to its own field
 * name. The class has no methods and no instance state, so callers read the fields directly. The
 * fields are neither const nor readonly, so any code can reassign them at runtime, and every
 * reader after that sees the new value.
 */
using UnityEngine;

public class LString {

	public static string INTRO = "INTRO";

	public static string MAP = "MAP";

	public static string GARAGE = "GARAGE";

	public static string PLAY1 = "PLAY1";

	public static string PLAY2 = "PLAY2";

	public static string SETTINGS = "SETTINGS";

	public static string LANGUAGE = "LANGUAGE";

	public static string INSTRUCTIONS = "INSTRUCTIONS";

	public static string DESC = "DESC";

	/// <summary>
	/// The eight numbered UPG keys from 1 to 8 each pair with a matching UPG_n_DESC key further
	/// down.
	/// </summary>
	public static string UPG_1 = "UPG_1";

	public static string UPG_2 = "UPG_2";

	public static string UPG_3 = "UPG_3";

	public static string UPG_4 = "UPG_4";

	public static string UPG_5 = "UPG_5";

	public static string UPG_6 = "UPG_6";

	public static string UPG_7 = "UPG_7";

	public static string UPG_8 = "UPG_8";

	/// <summary>
	/// Each DESC key repeats its UPG number, so the two keys differ only by the suffix.
	/// </summary>
	public static string UPG_1_DESC = "UPG_1_DESC";

	public static string UPG_2_DESC = "UPG_2_DESC";

	public static string UPG_3_DESC = "UPG_3_DESC";

	public static string UPG_4_DESC = "UPG_4_DESC";

	public static string UPG_5_DESC = "UPG_5_DESC";

	public static string UPG_6_DESC = "UPG_6_DESC";

	public static string UPG_7_DESC = "UPG_7_DESC";

	public static string UPG_8_DESC = "UPG_8_DESC";

	public static string PAUSE = "PAUSE";

	public static string RESUME = "RESUME";

	public static string RESTART = "RESTART";

	/// <summary>
	/// There are four numbered FAIL keys, from 1 to 4.
	/// </summary>
	public static string FAIL_1 = "FAIL_1";

	public static string FAIL_2 = "FAIL_2";

	public static string FAIL_3 = "FAIL_3";

	public static string FAIL_4 = "FAIL_4";

	public static string STAGE = "STAGE";

	public static string CHECKPOINT = "CHECKPOINT";

	public static string STAGE_COMPLETED = "STAGE_COMPLETED";

	public static string LOCKED = "LOCKED";

	public static string TO_UNLOCK = "TO_UNLOCK";

	public static string UNLOCKED = "UNLOCKED";

	/// <summary>
	/// There are four numbered RESULT keys, from 1 to 4.
	/// </summary>
	public static string RESULT_1 = "RESULT_1";

	public static string RESULT_2 = "RESULT_2";

	public static string RESULT_3 = "RESULT_3";

	public static string RESULT_4 = "RESULT_4";

	/// <summary>
	/// There are three numbered TURBO_INSTR keys, from 1 to 3.
	/// </summary>
	public static string TURBO_INSTR_1 = "TURBO_INSTR_1";

	public static string TURBO_INSTR_2 = "TURBO_INSTR_2";

	public static string TURBO_INSTR_3 = "TURBO_INSTR_3";

	public static string OUTRO = "OUTRO";

	public static string ENDGAME = "ENDGAME";

	public static string INSTRUCTIONSTEXT = "INSTRUCTIONSTEXT";

	public static string CONTROLSTEXT = "CONTROLSTEXT";

	public static string QUIT = "QUIT";

	public static string AREYOUSURE = "AREYOUSURE";

}
