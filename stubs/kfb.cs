// A stand-in for the Facebook sign-in, which is not rebuilt here: nobody is ever logged in.
using UnityEngine;

public class kfb : MonoBehaviour {
	public void checkFBLogin() {
		Debug.Log("Facebook: nobody is logged in (sign-in stand-in)");
	}
}
