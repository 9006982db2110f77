// Stands in for the Control Freak 2 input asset: a key is down in the frame in which the host pressed it.
using UnityEngine;

namespace ControlFreak2 {
	public static class CF2Input {
		public static bool GetKeyDown (KeyCode key) => Host.Pressed == key;
	}
}
