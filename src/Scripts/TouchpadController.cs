/*
 * Keeps a held flag that touchPadDown sets and touchPadUp clears, exposed read-only through
 * Touching.
 */
using UnityEngine;

public class TouchpadController : MonoBehaviour {
	private bool touching;

	public bool Touching {
		get { return touching; }
	}

	private void Start() {
		touching = false;
	}

	public void touchPadDown() {
		touching = true;
	}

	public void touchPadUp() {
		touching = false;
	}
}
