/*
 * Holds, in one lazily created shared instance, the chosen level, the bunny type and the audio
 * switches. The constructor fills 17 scene names and reads the sound and music flags from
 * PlayerPrefs, seeding both with 1 when they are missing. The StartGame overloads load
 * levels[currentLevelIndex] only while no level load is in progress. Unlock progress is stored as
 * PlayerPrefs keys "_level_" plus the index, with the value 1.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelController
{
	public static int LEVEL1;
	/// <summary>
	/// Created on the first SharedLevelController call and reused after that.
	/// </summary>
	private static LevelController instance;
	public bool returningFromGame;
	public BunnyType localBunnyType;
	public int currentLevelIndex;
	public String[] levels;
	private bool _sfxOn;
	private bool _musicOn;

	public LevelController()
	{
		localBunnyType = BunnyType.Blue;
		_sfxOn = true;
		_musicOn = true;
		// Indices 0 to 15 are the numbered scenes and 16 is the AR scene; every index-based method
		// here indexes this array.
		levels = new String[17];
		levels[0] = "Level1Scene";
		levels[1] = "Level2Scene";
		levels[2] = "Level3Scene";
		levels[3] = "Level4Scene";
		levels[4] = "Level5Scene";
		levels[5] = "Level6Scene";
		levels[6] = "Level7Scene";
		levels[7] = "Level8Scene";
		levels[8] = "Level9Scene";
		levels[9] = "Level10Scene";
		levels[10] = "Level11Scene";
		levels[11] = "Level12Scene";
		levels[12] = "Level13Scene";
		levels[13] = "Level14Scene";
		levels[14] = "Level15Scene";
		levels[15] = "Level16Scene";
		levels[16] = "ARLevel1";
		// A stored 1 means on and any other value means off. A missing key is written as 1, so the
		// default is on.
		if (PlayerPrefs.HasKey("_sound_on"))
		{
			Int32 _sound = PlayerPrefs.GetInt("_sound_on");
			if (_sound == 1)
			{
				_sfxOn = true;
			}
			else
			{
				_sfxOn = false;
			}
		}
		else
		{
			PlayerPrefs.SetInt("_sound_on", 1);
		}
		if (PlayerPrefs.HasKey("_music_on"))
		{
			Int32 _music = PlayerPrefs.GetInt("_music_on");
			if (_music == 1)
			{
				_musicOn = true;
			}
			else
			{
				_musicOn = false;
			}
		}
		else
		{
			PlayerPrefs.SetInt("_music_on", 1);
		}
	}

	public static LevelController SharedLevelController()
	{
		if (instance == null)
		{
			instance = new LevelController();
		}
		return instance;
	}

	public virtual bool IsLevelSelected()
	{
		// Always returns false, as GetSelectedLevel always returns null.
		return false;
	}

	public virtual Level GetSelectedLevel()
	{
		return null;
	}

	public virtual void SetBunnyType(BunnyType selectedBunny)
	{
		localBunnyType = selectedBunny;
	}

	public virtual BunnyType GetBunnyType()
	{
		return localBunnyType;
	}

	public virtual void SetLevelIndex(Int32 levelIndex)
	{
		currentLevelIndex = levelIndex;
	}

	public virtual void StartGame()
	{
		// Skips the call while a level is loading. This means returningFromGame and the index only
		// change when a load actually starts.
		if (!Application.isLoadingLevel)
		{
			returningFromGame = true;
			Application.LoadLevel(levels[currentLevelIndex]);
		}
	}

	public virtual void StartGame(Int32 levelIndex)
	{
		if (!Application.isLoadingLevel)
		{
			returningFromGame = true;
			currentLevelIndex = levelIndex;
			Application.LoadLevel(levels[currentLevelIndex]);
		}
	}

	public virtual void StartGame(BunnyType selectedBunny, Int32 levelIndex)
	{
		if (!Application.isLoadingLevel)
		{
			returningFromGame = true;
			localBunnyType = selectedBunny;
			currentLevelIndex = levelIndex;
			Application.LoadLevel(levels[currentLevelIndex]);
		}
	}

	public virtual void LoadCurrentLevel()
	{
		// Unlike StartGame, this has no loading check and leaves returningFromGame unchanged.
		Application.LoadLevel(levels[currentLevelIndex]);
	}

	public virtual void LoadNextLevel()
	{
		// Example: from 15 the index becomes 16, which is unlocked and loads ARLevel1. From 16 it
		// becomes 17, writes "_level_17" and loads TheEndScene, since 17 >= 17.
		currentLevelIndex = currentLevelIndex + 1;
		UnlockLevel(currentLevelIndex);
		if (currentLevelIndex >= levels.Length)
		{
			Application.LoadLevel("TheEndScene");
		}
		else
		{
			Application.LoadLevel(levels[currentLevelIndex]);
		}
	}

	public virtual Boolean IsMusicOn()
	{
		return _musicOn;
	}

	public virtual void SetMusicOn(Boolean on)
	{
		_musicOn = on;
		if (_musicOn)
		{
			PlayerPrefs.SetInt("_music_on", 1);
		}
		else
		{
			PlayerPrefs.SetInt("_music_on", 0);
		}
	}

	public virtual Boolean IsSFXOn()
	{
		return _sfxOn;
	}

	public virtual void SetSFXOn(Boolean on)
	{
		_sfxOn = on;
		if (_sfxOn)
		{
			PlayerPrefs.SetInt("_sound_on", 1);
		}
		else
		{
			PlayerPrefs.SetInt("_sound_on", 0);
		}
	}

	public virtual Boolean IsLevelUnlocked(Int32 levelIndex)
	{
		Boolean unlocked;
		// Index 16, the AR scene, counts as unlocked without any key. Other levels need their key
		// to be present with the value 1, for example "_level_3".
		if (levelIndex == 16)
		{
			unlocked = true;
		}
		else
		{
			String _levelKey = "_level_" + levelIndex;
			unlocked = PlayerPrefs.HasKey(_levelKey) && PlayerPrefs.GetInt(_levelKey) == 1;
		}
		return unlocked;
	}

	public virtual void UnlockNextLevel()
	{
		// Works relative to currentLevelIndex but does not change it.
		UnlockLevel(currentLevelIndex + 1);
	}

	public virtual void UnlockLevel(Int32 levelIndex)
	{
		String _levelKey = "_level_" + levelIndex;
		PlayerPrefs.SetInt(_levelKey, 1);
	}

	public virtual void Main()
	{
	}
}
