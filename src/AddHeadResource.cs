/*
 * Each frame, once the ControllerResourse on the object tagged NewCam has no Head, sets this
 * object as its Head, applies the saved skins, then removes itself.
 */
using UnityEngine;

public class AddHeadResource : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	if(GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Head == null)
				{
					GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Head = gameObject;
			 
			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("ThisSkin")!=0) GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().OnSetStartSkin(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("ThisSkin"));
			// Zero means no saved weapon skin, so a stored value is one above the index passed on.
			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("ThisSkinWeapon")!=0) GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().OnSetStartSkinWeapon(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("ThisSkinWeapon")-1);		 
			
			// Removing this component stops any further per-frame lookups.
			Destroy(gameObject.GetComponent<AddHeadResource>());	
				}
	}
}
