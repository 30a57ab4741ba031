// Stand-in for the Unity engine, which is not available here; no part of the game.
// Android's Java objects as Unity scripts reach them. The device is not to be had here, so they answer from
// one current activity whose resources hold one configuration, which the host sets.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		private readonly Dictionary<string, object> _members = new Dictionary<string, object>();

		// the device's configuration; its navigationHidden is 1 (NAVIGATIONHIDDEN_NO) while an Xperia PLAY's gamepad is out, 2 while it is in
		public static readonly AndroidJavaObject configuration = new AndroidJavaObject();
		internal static readonly AndroidJavaObject currentActivity = new AndroidJavaObject();

		static AndroidJavaObject() {
			configuration.Set("navigationHidden", 2);
			var resources = new AndroidJavaObject();
			resources._members["getConfiguration"] = configuration;
			currentActivity._members["getResources"] = resources;
		}

		/// <summary>
		/// The arguments are ignored and a stored value is returned; Unity calls the Java method
		/// with them.
		/// </summary>
		public T Call<T>(string methodName, params object[] args) => (T)_members[methodName];
		public T Get<T>(string fieldName) => (T)_members[fieldName];
		public void Set<T>(string fieldName, T value) { _members[fieldName] = value; }
		public T GetStatic<T>(string fieldName) => (T)_members[fieldName];
		// on a device this releases the Java reference that the wrapper holds; these objects hold none
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) {
			if (className == "com.unity3d.player.UnityPlayer") Set("currentActivity", currentActivity);
		}
	}
}
