// Stand-in for the Unity engine, which is not available here; no part of the game.
// Android's Java objects as Unity reaches them; the device itself is not to be had, so they answer from
// one configuration that the host sets.
using System.Collections.Generic;

namespace UnityEngine {
	public class AndroidJavaObject {
		internal readonly Dictionary<string, object> members = new Dictionary<string, object>();
	}
}
