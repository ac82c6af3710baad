/*
 * Keeps this object across scene loads and publishes its transform statically.
 */
using UnityEngine;

public class Dontdestroy : MonoBehaviour {

	public static Transform playerTransform;

	void Awake(){
		playerTransform = null;

		DontDestroyOnLoad(transform.gameObject);
		playerTransform = transform;
	}
}
