/*
 * Sizes a bunny's two on-screen meters through InputController, tints both, and fades the
 * background meter with health.
 */
using UnityEngine;

[System.Serializable]
public class BunnyStatus : MonoBehaviour {

	public GUITexture bgMeter;
	public GUITexture fgMeter;
	public float maxHealthAlpha = 0.7f;
	public float minHealthAlpha = 0.1f;

	// Use this for initialization
	public void Awake () {
		InputController.ResizeAndPositionGUITexture (bgMeter);
		InputController.ResizeAndPositionGUITexture (fgMeter);
	}

	public void SetColour(Color colour) {
		bgMeter.color = colour;
		fgMeter.color = colour;
	}

	/// <summary>
	/// Alpha is linear in health between the two limits: 5 of 10 gives 0.1 + 0.5 times 0.6 = 0.4;
	/// only bgMeter changes.
	/// </summary>
	public void SetHealth(int health, int maxHealth) {
		float alphaRange = maxHealthAlpha - minHealthAlpha;
		float healthRatio = (float)health / maxHealth;
		float alpha = minHealthAlpha + (healthRatio * alphaRange);
		Color colour = bgMeter.color;
		colour.a = alpha;
		bgMeter.color = colour;
	}

	public void Main () {		
	}
}
