using UnityEngine;

[System.Serializable]
public class TouchPad : MonoBehaviour {
	
	// Shared list of touchpads in the scene
    protected static TouchPad[] touchpads;
    protected static bool enumeratedTouchpads;

    protected int lastFingerId = -1;
    protected static float tapTimeDelta = 0.3f;
	
	// Check if finger ID is over pad
    public virtual bool IsFingerDown () {
        return lastFingerId != -1;
    }

	// Reset pad if finger is latched
	public virtual void LatchedFinger (int fingerId) {
        // NOTE: Check if last finger ID is stored (meaning the finger is pressed) and release it
        if (lastFingerId == fingerId)
            ResetTouchPad();
	}

	// Event made virtual to reset inherited Nav touchpad
	public virtual void ResetTouchPad () {
	}
}
