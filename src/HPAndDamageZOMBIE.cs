/*
 * Gives a zombie hit points and removes its parent object once they run out. Outside the Tutorial
 * scene it drains 2 HP from a touching player on every contact callback; inside Tutorial the
 * zombie starts with only 4 HP and deals no contact damage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HPAndDamageZOMBIE : Photon.MonoBehaviour {
    public bool Player = false;
    public bool Damage = false;
    public int IdOwner = 0;
    public string ClanName;
    public GameObject ParentZombie;
    public int Hp = 15;
    public string thisNameScene;
	void Start () 
	{
        thisNameScene = SceneManager.GetActiveScene().name;
        if (thisNameScene == "Tutorial")
        {
            Hp = 4;
        }
	}

    [PunRPC]
    void networkDestroy()
    {
        // Destroys only the local copy of the parent zombie object.
        Destroy(ParentZombie);
    }

	void Update () 
	{
		if (Hp <= 0) 
		{
            // In Tutorial, each kill is reported to the Tutorials component on the first object
            // tagged PlayerGame.
            if (thisNameScene == "Tutorial")
            {
                GameObject.FindGameObjectWithTag("PlayerGame").GetComponent<Tutorials>().OnSetAlien();
            }
            // Online, the owner destroys the parent for everyone; other clients ask all clients by
            // RPC to destroy ParentZombie locally. Offline (GoGame 1), it is destroyed directly.
            if (PlayerPrefs.GetInt("GoGame") == 0)
            {
                if (photonView.isMine)
                {
                    PhotonNetwork.Destroy(gameObject.transform.parent.gameObject);
                }
                else
                {
                    photonView.RPC("networkDestroy", PhotonTargets.All);
                }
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
            if (thisNameScene != "Tutorial")
            {
                other2D.gameObject.GetComponent<HP>()._HP -= 2;
            }
        }

    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
