/*
 * Holds a door's clan name and lets the door broadcast it through OnNameClan. Each client accepts
 * the name only when the sent owner id matches this door's view owner, and networkDestroy removes
 * only the local copy.
 */
using UnityEngine;

public class Door : Photon.MonoBehaviour {
    public bool Player = false;
    public bool Damage = false;
    public int IdOwner = 0;
    public string ClanName;
    public int Hp = 15;
    public int Open = 0;
    public float SpeedDoor = 5f;
    public GameObject DoorRot;

	void Start () 
	{
	}

    [PunRPC]
    void networkDestroy()
    {
        Destroy(gameObject);
    }

    [PunRPC]
    void OnRPCNameClan(string _nameClan, int _idowner)
    {
        if (GetComponent<PhotonView>().ownerId == _idowner)
        {
            ClanName = _nameClan;
        }
    }

	void Update () 
	{
	}

    public void OnNameClan()
    {
        photonView.RPC("OnRPCNameClan", PhotonTargets.All, ClanName, GetComponent<PhotonView>().ownerId);
    }
}
