using UnityEngine;

/// <summary>
/// Carries an owner id that is synced from the owning client.
/// </summary>
public class PetsSinhoFasa : Photon.MonoBehaviour
{
    public int OwnerID;

    void Start ()
    {
        
    }
	
	void Update ()
    {
        
	}

    /// <summary>
    /// Gets the same component through GetComponent, so it reads and writes this instance's
    /// OwnerID.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // We own this player: send the others our data
            stream.SendNext(gameObject.GetComponent<PetsSinhoFasa>().OwnerID);
        }
        else
        {
            // Network player, receive data
            this.gameObject.GetComponent<PetsSinhoFasa>().OwnerID = (int)stream.ReceiveNext();
        }
    }
}
