/*
 * Switches on one of three pet objects, chosen at random at start, and mirrors that choice on
 * other clients through Photon serialization. While a resource controller is assigned, it also
 * adds 2 food every 10 seconds.
 */
using UnityEngine;

public class PETS : Photon.MonoBehaviour
{
    public GameObject Pet1;
    public GameObject Pet2;
    public GameObject Pet3;

    public ControllerResourse _ControllerResourse;

    public float tm = 0;

    void Start ()
    {
        // Integer Range excludes 3, so pet is 0, 1 or 2.
        int pet = UnityEngine.Random.Range(0, 3);

        if (pet == 0)
        {
            Pet1.SetActive(true);
        }
        if (pet == 1)
        {
            Pet2.SetActive(true);
        }
        if (pet == 2)
        {
            Pet3.SetActive(true);
        }
    }

    void FixedUpdate()
    {

    }
	
	void Update ()
    {
        if (_ControllerResourse != null)
        {
            tm += Time.deltaTime;

            // tm is zeroed rather than reduced, so any time past 10 seconds is dropped.
            if (tm >= 10)
            {
                _ControllerResourse.food += 2;
                tm = 0;
            }
        }
    }

    /// <summary>
    /// Reads must follow the write order exactly: Pet1, Pet2, then Pet3.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // We own this player: send the others our data

            stream.SendNext(Pet1.activeSelf);
            stream.SendNext(Pet2.activeSelf);
            stream.SendNext(Pet3.activeSelf);
        }
        else
        {
            // Network player, receive data
            Pet1.SetActive((bool)stream.ReceiveNext());
            Pet2.SetActive((bool)stream.ReceiveNext());
            Pet3.SetActive((bool)stream.ReceiveNext());
        }
    }
}
