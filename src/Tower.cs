/*
 * Runs a tower that spins its Bshna child every physics step. While an enemy player or any bot
 * stays in its trigger, it fires four arrows from its spawn points each time more than 2.5 seconds
 * of contact have built up. IDowner, the owner id the tower belongs to, is streamed from the
 * tower's owner to other copies. Firing happens only on the client whose local player has that
 * owner id, and the arrows are created through the network.
 */
using UnityEngine;

public class Tower : Photon.MonoBehaviour {
    public int IDowner;
    public GameObject StrelaPrefab;
    public GameObject spawnstrel1;
    public GameObject spawnstrel2;
    public GameObject spawnstrel3;
    public GameObject spawnstrel4;
    public GameObject Bshna;
    public float tm;
	// Use this for initialization
	void Start () {
		
	}

    void FixedUpdate()
    {
        Bshna.transform.Rotate(Vector3.forward * -2);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// tm is one counter shared by every collider inside the trigger, and this callback runs once
    /// per collider per physics step, so two enemies in range fill it about twice as fast. Every
    /// client resets it after each threshold crossing, whether or not that client fired.
    /// </summary>
    void OnTriggerStay2D(Collider2D other2D)
    {
        if (other2D.gameObject.tag == "PlayerGame")
        {
            if (other2D.gameObject.GetComponent<PhotonView>().ownerId != IDowner)
                {
                tm += Time.deltaTime;
                if (tm > 2.5)
                {
                    // Only the tower owner's client fires, so each volley is shot once.
                    if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId == gameObject.GetComponent<Tower>().IDowner)
                    {
                        OnSpawnStrel(GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId);
                    }
                    tm = 0;
                }
            }
        }

        // Bots are not compared with IDowner, so any bot in range advances the same timer.
        if (other2D.gameObject.tag == "PlayerBot")
        {
           
                tm += Time.deltaTime;
                if (tm > 2.5)
                {
                    if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId == gameObject.GetComponent<Tower>().IDowner)
                    {
                        OnSpawnStrel(GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId);
                    }
                    tm = 0;
                }
            
        }
    }

    void OnSpawnStrel(int ownerID)
    {

        
            // Each arrow is created through the network, so it shows on all clients and is owned
            // by the client calling this. Each passes the player whose view owner is ownerID.
            GameObject Strela = PhotonNetwork.Instantiate(StrelaPrefab.name, spawnstrel1.transform.position, spawnstrel1.transform.rotation, 0);
            GameObject Strela2 = PhotonNetwork.Instantiate(StrelaPrefab.name, spawnstrel2.transform.position, spawnstrel2.transform.rotation, 0);
            GameObject Strela3 = PhotonNetwork.Instantiate(StrelaPrefab.name, spawnstrel3.transform.position, spawnstrel3.transform.rotation, 0);
            GameObject Strela4 = PhotonNetwork.Instantiate(StrelaPrefab.name, spawnstrel4.transform.position, spawnstrel4.transform.rotation, 0);
            // The caller only gets here when the local player's owner id equals IDowner, so each
            // arrow is tagged with the tower's owner id.
            Strela.GetComponent<Strela>().IDowner = ownerID;
            Strela2.GetComponent<Strela>().IDowner = ownerID;
            Strela3.GetComponent<Strela>().IDowner = ownerID;
            Strela4.GetComponent<Strela>().IDowner = ownerID;
    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(gameObject.GetComponent<Tower>().IDowner);
        }
        else
        {
            gameObject.GetComponent<Tower>().IDowner = (int)stream.ReceiveNext();
        }
    }
}
