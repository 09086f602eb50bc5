using UnityEngine;

/// <summary>
/// The one T of the scene, made on first use as a GameObject with a T on it, and made again once
/// that one is destroyed.
/// </summary>
public class Singleton<T> where T : Component, new() {
	static T instance;

	public static T Instance {
		get {
			if (!instance) {
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}
}
