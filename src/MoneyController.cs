/*
 * Keeps the player's balance in a static field mirrored to PlayerPrefs. GetPlayerMoney should run
 * first, because AddMoney only writes when the key already exists, while GetPlayerMoney either
 * loads the key or creates it with the starting 50.
 */
using UnityEngine;

public class MoneyController : MonoBehaviour {

	public static int playerMoney = 50;

    public static void GetPlayerMoney()
    {
        if (PlayerPrefs.HasKey("playerMoney"))
        {
            playerMoney = PlayerPrefs.GetInt("playerMoney");
        }
        else
        {
            PlayerPrefs.SetInt("playerMoney", playerMoney);
        }
    }

	public static void AddMoney(int amount)
	{
		if(amount == 0)
		{
			return;
		}

		playerMoney += amount;

        if (PlayerPrefs.HasKey("playerMoney"))
        {
            PlayerPrefs.SetInt("playerMoney", playerMoney);
        }
	}

	public static bool EnoughMoney(int amount)
	{
        if (playerMoney >= amount)
		{
			return true;
		}

		return false;
	}

	public static void BuySomething(int amount)
	{
		if(amount == 0)
		{
			return;
		}

		// If the balance is short, nothing is deducted, but the unchanged balance is still
		// written.
		if (EnoughMoney(amount))
		{
			playerMoney -= amount;
		}

        PlayerPrefs.SetInt("playerMoney", playerMoney);
    }


}
