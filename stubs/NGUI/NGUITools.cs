// Stand-in for NGUI's NGUITools: the helpers the game calls.
using UnityEngine;

public static class NGUITools {
	// Detaches and destroys every child of t.
	public static void DestroyChildren(this Transform t) {
		for (int i = t.childCount - 1; i >= 0; i--) {
			Transform child = t.GetChild(i);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}
}
