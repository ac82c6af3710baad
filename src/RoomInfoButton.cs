/*
 * Joins the Photon room named by TextName's current text when OnConnect runs; TextCount is only
 * held here.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomInfoButton : MonoBehaviour
{
    public Text TextName;
    public Text TextCount;

    void Start ()
    {

    }
	
	void Update ()
    {

    }

    public void OnConnect()
    {
        PhotonNetwork.JoinRoom(TextName.text);
    }
}
