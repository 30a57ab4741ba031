using System;
using UnityEngine;

// Tells the game when an Xperia PLAY's gamepad is slid out or in; GameController adds it on Android.
[Serializable]
public class XperiaController : MonoBehaviour {
	// android.content.res.Configuration.NAVIGATIONHIDDEN_NO: the gamepad is slid out
	private const int NAVIGATIONHIDDEN_NO = 1;

	private bool _isOpen;
	private GameController _gameController;
	private InputController _inputController;

	public void Start () {
		_gameController = GetComponent(typeof(GameController)) as GameController;
		_inputController = FindObjectOfType(typeof(InputController)) as InputController;
	}

	public void Update () {
		bool isOpen = IsGamepadOpen();
		// Only a change is passed on, so each slide reaches both controllers once rather than
		// every frame. _isOpen starts false, so a gamepad already slid out is reported on the
		// first Update.
		if (isOpen != _isOpen) {
			_isOpen = isOpen;
			_gameController.OnXperiaOpen(_isOpen);
			_inputController.OnXperiaOpen(_isOpen);
		}
	}

	private bool IsGamepadOpen () {
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
		using (AndroidJavaObject resources = activity.Call<AndroidJavaObject>("getResources"))
		using (AndroidJavaObject configuration = resources.Call<AndroidJavaObject>("getConfiguration")) {
			return configuration.Get<int>("navigationHidden") == NAVIGATIONHIDDEN_NO;
		}
	}
}
