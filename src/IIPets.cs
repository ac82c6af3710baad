/*
 * Moves a pet around a fixed area. Once its owner is known, clients that don't own it remove this
 * component. The owner's client moves it forward and aims it at a random point every few seconds,
 * and also on any 2D collision.
 */
using System;
using UnityEngine;

public class IIPets : Photon.MonoBehaviour
{
    public int gog;

    public float speed;

    public float tm;

    public float tmnew;

    public Vector3 target;

	void Start ()
    {
        speed = 1f;
        tmnew = 5f;
    }
	
    void Update ()
    {
        // Runs only once, because gog becomes 1 whether or not the component is removed; Destroy
        // takes effect after this frame, so the movement below still runs for one frame.
        if ((gameObject.GetComponent<PetsSinhoFasa>().OwnerID != 0) && (gog == 0))
        {
            if ((GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId != gameObject.GetComponent<PetsSinhoFasa>().OwnerID) )
            {
                Destroy(GetComponent<IIPets>());
            }

            gog = 1;
        }

        if (gog == 1)
        {
            transform.position += transform.forward * speed * Time.deltaTime;

            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(transform.position - target), 1f * Time.deltaTime);

            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, 90, -180);

            tm += Time.deltaTime;

            if (tm >= tmnew)
            {
                // Integer Range leaves out the max, so targets fall in x -67..37 and y -47..13;
                // the first new target comes after the 5 s set in Start, later ones every 2–3 s.
                target = new Vector3( UnityEngine.Random.Range(-67, 38), UnityEngine.Random.Range(-47, 14), 0 );

                tmnew = UnityEngine.Random.Range(2f, 3f);

                tm = 0;
            }
        }

    }

    public void OnCollisionEnter2D()
    {
        target = new Vector3(UnityEngine.Random.Range(-67, 38), UnityEngine.Random.Range(-47, 14), 0);

        tm = 0;
    }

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
