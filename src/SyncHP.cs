/*
 * Shares a player's health, armor, clan name, device id and points. The owning client copies
 * points from the scene's ControllerResourse each frame and sends all five values, while remote
 * copies overwrite their HP component with what arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
public class SyncHP : Photon.MonoBehaviour
{
	public Image ImageHp;
	public HP _HP;
	public int Points;

	public ControllerResourse _ControllerResourse;
	// Use this for initialization
	void Start()
	{
		// Runs on every copy, remote ones included; on those copies the device id read here is
		// replaced by the streamed value once data arrives.
		_HP.DeviceId = ObscuredPrefs.GetString("MyID");
		_ControllerResourse = GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>();
	}
	// Update is called once per frame
	void Update()
	{
		if (photonView.isMine)
		{
			Points = _ControllerResourse.points;
		}
	}
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{

			stream.SendNext(_HP._HP);
			stream.SendNext(_HP.Armor);
			stream.SendNext(_HP.ClanName);
			stream.SendNext(_HP.DeviceId);
			stream.SendNext(Points);
		}
		else
		{
			_HP._HP = (float)stream.ReceiveNext();
			_HP.Armor = (int)stream.ReceiveNext();
			_HP.ClanName = (string)stream.ReceiveNext();
			_HP.DeviceId = (string)stream.ReceiveNext();
			Points = (int)stream.ReceiveNext();
		}
	}
}
