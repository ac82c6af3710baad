/*
 * A networked object with hit points that loses them through an RPC and destroys itself, with a
 * particle effect, once they run out. While Damage is set, it also hurts touching players of other
 * clans.
 */
using UnityEngine;

public class HPAndDamage : Photon.MonoBehaviour {
    public bool Player = false;
    public bool Damage = false;
    public int IdOwner = 0;
    public GameObject prefabParticle;
    public string ClanName;
    public int Hp = 15;
	void Start () 
	{
		
	}

    [PunRPC]
    void networkDestroy()
    {
        // The owner removes the object for everyone with PhotonNetwork.Destroy; other clients
        // destroy only their local copy.
        if (photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    [PunRPC]
    void OnRPCNameClan(string _nameClan, int _idowner)
    {
        // The name is accepted only when the sent owner id matches this object's view owner.
        if (GetComponent<PhotonView>().ownerId == _idowner)
        {
            ClanName = _nameClan;
        }
    }

    [PunRPC]
    void OnDamageMe (int _damage)
	{
        Hp -= _damage;
	}

	void Update () 
	{
		if (Hp <= 0) 
		{
            PhotonNetwork.Instantiate(prefabParticle.name, transform.position, prefabParticle.transform.rotation, 0);
            // In GoGame 0 every client is told by RPC to destroy the object; in GoGame 1 it is
            // destroyed directly.
            if (PlayerPrefs.GetInt("GoGame") == 0)
            {
                photonView.RPC("networkDestroy", PhotonTargets.All);
            }
            if (PlayerPrefs.GetInt("GoGame") == 1)
            {
                networkDestroy();
            }
        }
	}

	void OnCollisionStay2D(Collision2D other2D)
	{
		if (other2D.gameObject.tag == "PlayerGame")
		{
			// Players owned by IdOwner and objects flagged Player never take contact damage.
			if (other2D.gameObject.GetComponent<PhotonView>().ownerId != IdOwner)
			{
				if (Player == false)
				{
					if (Damage)
					{
						// A touching player loses 2 HP per contact callback unless this object's
						// clan equals the locally saved clan. When both are empty, the else branch
						// still applies the damage.
						if (ClanName != PlayerPrefs.GetString("MyNameClan"))
						{
							other2D.gameObject.GetComponent<HP>()._HP -= 2;
						}
						else if (PlayerPrefs.GetString("MyNameClan") == string.Empty)
						{
							other2D.gameObject.GetComponent<HP>()._HP -= 2;
						}
					}
				}
			}
		}

	}

    public void OnNameClan()
    {
        photonView.RPC("OnRPCNameClan", PhotonTargets.All, ClanName, GetComponent<PhotonView>().ownerId);
    }
}
