/*
 * Keeps the first instance across scene loads and destroys any later copy's object.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {
	static DontDestroy self;

	void Awake () {
		if (self == null) {
			self = this;
			DontDestroyOnLoad(this);
		} else if (self != this) {
			Destroy(gameObject);
		}
    }
}
