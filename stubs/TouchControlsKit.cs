// Stand-in for the touch-controls kit's input, not the kit itself: a button is down in the one frame after the host's
// Press.
using System.Collections.Generic;
using UnityEngine;

namespace TouchControlsKit {
	public static class InputManager {
		internal static readonly Dictionary<string, int> pressed = new Dictionary<string, int>();
		public static void Press(string buttonName) => pressed[buttonName] = Time.frameCount + 1;
		public static bool GetButtonDown(string buttonName) => pressed.TryGetValue(buttonName, out int frame) && frame == Time.frameCount;
	}
}
