/*
 * Sizes and positions the attached GUIText on Awake through InputController, before any Start
 * runs.
 */
using UnityEngine;

[RequireComponent (typeof(GUIText))]
[System.Serializable]
public class HUDText : MonoBehaviour {

	public virtual void Awake () {
		GUIText guiText = GetComponent(typeof(GUIText)) as GUIText;
		InputController.ResizeAndPositionGUIText(guiText);
	}
	
	// Use this for initialization
	public virtual void Start () {
	
	}
}
