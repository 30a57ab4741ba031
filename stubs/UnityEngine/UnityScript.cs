// Stand-in for the Unity engine, which is not available here; no part of the game.
// The runtime helpers of UnityScript that the scripts kept when they were turned into C#.
using System.Collections.Generic;

namespace UnityScript.Lang {
	public class Array {
		private readonly List<object> _items = new List<object>();
		public int length => _items.Count;
		public object this[int index] { get { return _items[index]; } set { _items[index] = value; } }
		public void Push(object value) { _items.Add(value); }
		public void RemoveAt(int index) { _items.RemoveAt(index); }
		public void Clear() { _items.Clear(); }
	}
}
