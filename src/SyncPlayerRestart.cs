/*
 * Syncs three things in this order: whether the player object is active, whether this object's
 * CircleCollider2D is enabled, and whether the HP bar is shown. The owner writes them and remote
 * copies apply them.
 */
using UnityEngine;
public class SyncPlayerRestart : Photon.MonoBehaviour
{
	public GameObject Player; 
	public GameObject HpBar;
	void Start()
	{
	}
	void Update()
	{
	}
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(Player.activeSelf);
			stream.SendNext(gameObject.GetComponent<CircleCollider2D>().enabled);
			stream.SendNext(HpBar.activeSelf);
		}
		else
		{
			Player.SetActive((bool)stream.ReceiveNext());
			gameObject.GetComponent<CircleCollider2D>().enabled = (bool)stream.ReceiveNext();
			if(HpBar != null)
			{
				HpBar.SetActive((bool)stream.ReceiveNext());
			}
		}
	}
}
