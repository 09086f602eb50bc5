// A stand-in for the ad service, which is not rebuilt here: refresh asks no ad network and
// only says that it was called.
using UnityEngine;

public class AdMobManager {
	public static readonly AdMobManager instance = new AdMobManager();

	public void refresh() {
		Debug.Log("ad: refreshed (ad stand-in, no ad network)");
	}
}
