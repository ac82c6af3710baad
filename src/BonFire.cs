using UnityEngine;

public class BonFire : Photon.MonoBehaviour {
	public int goTim;
	public float tim;
	// Use this for initialization
	void Start () {
	
	}
		[PunRPC]
		void networkDestroy(){
			Destroy(this.gameObject);
		}
	// Update is called once per frame
	void Update () {
		if(goTim==0){
			tim+=Time.deltaTime;
			
			// Counts only while goTim is 0; 60*3 is 180 seconds.
			if(tim>60*3){
					 photonView.RPC("networkDestroy", PhotonTargets.All);
				 
			}
		}
	
	}
}
