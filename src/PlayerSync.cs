/*
 * Sets firstTake to true each time it is enabled; its serialization callback and its Update body
 * do no work.
 */
using UnityEngine;


public class PlayerSync : Photon.MonoBehaviour
{
    private Quaternion rotation;

    //Включаем поворот
    private bool YesRot;

    private bool firstTake = false;

    void OnEnable()
    {
        this.firstTake = true;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        
    }

    void Update()
    {
        if (!photonView.isMine)
        {
            
        }
    }
}
