/*
 * At start, registers this hero's Head, Animator and own GameObject on the ControllerHero of the
 * NewCam object. Each is set only if its slot is still empty, so the first hero to run Start keeps
 * all three.
 */
using UnityEngine;

public class SaveVariables : Photon.MonoBehaviour
{
    public Transform Head;

    public Animator _Animator;

    void Start()
    {
        // Each check repeats the tag search, so the NewCam object must exist when this Start runs.
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Head == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Head = Head;
        }

        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>()._Animator == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>()._Animator = _Animator;
        }

        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player = gameObject;
        }
    }

    void Update ()
    {

    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }
}
