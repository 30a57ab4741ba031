/*
 * Controls the final screen. It plays the win music when music is on, and sends the player to the
 * main menu when next is pressed.
 */
using System;
using UnityEngine;

[Serializable]
public class TheEndSceneController : MonoBehaviour
{
	public HUDButton nextButton;
	public AudioClip wonAudioClip;
	public AudioClip buttonSfx;

	public TheEndSceneController()
	{
	}

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
		if (LevelController.SharedLevelController().IsMusicOn() && wonAudioClip != null)
		{
			AudioSource.PlayClipAtPoint(wonAudioClip, transform.position, 1f);
		}
	}

	public virtual void Update()
	{
		// This screen waits a full second, longer than the 0.2 seconds of the win and lost
		// screens, before accepting input.
		if (!(Time.timeSinceLevelLoad < 1f))
		{
			if (!Application.isLoadingLevel)
			{
				if (nextButton.IsDown())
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
