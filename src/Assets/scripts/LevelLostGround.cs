/*
 * On any collision it plays the hit sound, but only when SFX is enabled and a clip is set, then
 * activates the spill object and all its children.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelLostGround : MonoBehaviour
{
	public GameObject spillGO;
	public AudioClip hitSfx;

	public LevelLostGround()
	{
	}

	public virtual void Awake()
	{
	}

	public virtual void OnCollisionEnter(Collision collosion)
	{
		if (LevelController.SharedLevelController().IsSFXOn() && hitSfx != null)
		{
			AudioSource.PlayClipAtPoint(hitSfx, transform.position, 1f);
		}
		spillGO.SetActiveRecursively(true);
	}

	public virtual void Main()
	{
	}
}
