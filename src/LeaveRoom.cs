using UnityEngine;
using UnityEngine.UI;

public class LeaveRoom : Photon.MonoBehaviour
{
    public HP _HP;

	// Use this for initialization
	void Start ()
    {
        // Taken from the same GameObject. It is null if there is no HP there.
        _HP = gameObject.GetComponent<HP>();
	}

    // Update is called once per frame
    void Update()
    {
       
    }

    /// <summary>
    /// Photon stream handler that sends and reads nothing.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {

        }
        else
        {

        }
    }
}
