/*
 * Controls the level-won screen. Unlocking the next level happens in Start, so it runs on every
 * visit. It then plays the win music and routes the buttons.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelWonSceneController : MonoBehaviour
{
	public BunnyMatController bunny;
	public FollowCamera targetCamera;
	public HUDButton backButton;
	public HUDButton nextButton;
	public AudioClip wonAudioClip;
	public AudioClip buttonSfx;

	public LevelWonSceneController()
	{
	}

	public virtual void Awake()
	{
		if (bunny != null)
		{
			bunny.SetBunnyType(LevelController.SharedLevelController().localBunnyType);
		}
	}

	public virtual void Start()
	{
		LevelController.SharedLevelController().UnlockNextLevel();
		if (LevelController.SharedLevelController().IsMusicOn() && wonAudioClip != null)
		{
			AudioSource.PlayClipAtPoint(wonAudioClip, transform.position, 1f);
		}
	}

	public virtual void Update()
	{
		// The same 0.2-second and level-loading guard as the lost screen applies, to block stray
		// input.
		if (!(Time.timeSinceLevelLoad < 0.2f))
		{
			if (!Application.isLoadingLevel)
			{
				// The roles are the reverse of the lost screen: back goes to the main menu, and
				// next loads the next level. Back wins if both are down.
				if (backButton.IsDown())
				{
					if (LevelController.SharedLevelController().IsSFXOn() && buttonSfx != null)
					{
						AudioSource.PlayClipAtPoint(buttonSfx, transform.position, 1f);
					}
					Application.LoadLevel("MainMenuScene");
				}
				else if (nextButton.IsDown())
				{
					if (LevelController.SharedLevelController().IsSFXOn() && buttonSfx != null)
					{
						AudioSource.PlayClipAtPoint(buttonSfx, transform.position, 1f);
					}
					LevelController.SharedLevelController().LoadNextLevel();
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
