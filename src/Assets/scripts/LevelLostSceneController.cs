/*
 * Controls the level-lost screen. It dresses the displayed bunny as the player's bunny type, plays
 * the lost music when music is on, and handles the two buttons.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelLostSceneController : MonoBehaviour
{
	public BunnyMatController bunny;
	public FollowCamera targetCamera;
	public HUDButton backButton;
	public HUDButton nextButton;
	public AudioClip lostAudioClip;
	public AudioClip buttonSfx;

	public LevelLostSceneController()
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
		if (LevelController.SharedLevelController().IsMusicOn() && lostAudioClip != null)
		{
			AudioSource.PlayClipAtPoint(lostAudioClip, transform.position, 1f);
		}
	}

	public virtual void Update()
	{
		// Input is ignored for the first 0.2 seconds after the scene loads, and while another
		// level is loading, so no button fires twice.
		if (!(Time.timeSinceLevelLoad < 0.2f))
		{
			if (!Application.isLoadingLevel)
			{
				// Back retries by reloading the current level, while next returns to the main
				// menu. Back is checked first, so it wins if both are down.
				if (backButton.IsDown())
				{
					if (LevelController.SharedLevelController().IsSFXOn() && buttonSfx != null)
					{
						AudioSource.PlayClipAtPoint(buttonSfx, transform.position, 1f);
					}
					LevelController.SharedLevelController().LoadCurrentLevel();
				}
				else if (nextButton.IsDown())
				{
					if (LevelController.SharedLevelController().IsSFXOn() && buttonSfx != null)
					{
						AudioSource.PlayClipAtPoint(buttonSfx, transform.position, 1f);
					}
					Application.LoadLevel("MainMenuScene");
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
