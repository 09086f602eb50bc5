using UnityEngine;

public class Screenshot : MonoBehaviour {
	// Saves what is on screen to screenshot.png through the engine's capture call.
	public void takeScreen() {
		ScreenCapture.CaptureScreenshot("screenshot.png");
	}
}
