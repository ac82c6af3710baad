/*
 * Sets clipUdar as the referenced Animation's clip and plays it whenever OnUdarBack is called.
 */
using UnityEngine;

public class BackPosition : MonoBehaviour {
	public Animation _Animation;
		public AnimationClip clipUdar;
	void Start () {
	
	}
	

	void Update () {
		

	}
	public void OnUdarBack(){
			_Animation.clip = clipUdar;
            _Animation.Play();
	}
}
