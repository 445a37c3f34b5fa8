using UnityEngine;

/// <summary>
/// The player's profile, kept in PlayerPrefs so that it outlasts a restart.
/// </summary>
public class BaseProfile
{
	public float soundVolume = 1;

	public int score
	{
		get { return PlayerPrefs.GetInt("score"); }
		set { Save("score", value); }
	}

	public int rating
	{
		get { return PlayerPrefs.GetInt("rating"); }
		set { Save("rating", value); }
	}

	public int ThrowersBonus
	{
		get { return PlayerPrefs.GetInt("ThrowersBonus"); }
		set { Save("ThrowersBonus", value); }
	}

	public int HpBonus
	{
		get { return PlayerPrefs.GetInt("HpBonus"); }
		set { Save("HpBonus", value); }
	}

	public int RocketsBonus
	{
		get { return PlayerPrefs.GetInt("RocketsBonus"); }
		set { Save("RocketsBonus", value); }
	}

	public bool IsSound
	{
		get { return PlayerPrefs.GetInt("IsSound", 1) == 1; }
		set { Save("IsSound", value ? 1 : 0); }
	}

	// Music stays off after a restart when the player turned the sound off.
	public float musicVolume { get { return IsSound ? 1 : 0; } }

	private static void Save(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
