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
		if (isOpen != _isOpen) {
			_isOpen = isOpen;
			_gameController.OnXperiaOpen(_isOpen);
			_inputController.OnXperiaOpen(_isOpen);
		}
	}

	private bool IsGamepadOpen () {
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject configuration = activity.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration");
		return configuration.Get<int>("navigationHidden") == NAVIGATIONHIDDEN_NO;
	}
}
