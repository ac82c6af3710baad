/*
 * Spins an object every physics step and, once a second, adds points either to a player's
 * ControllerResourse or to a bot's BotScript Scores. TypeMel picks both the sprite and the rate: 0
 * gives sprite1 and 1 point, and 1 gives sprite2 and 2 points. The owner streams TypeMel so other
 * clients show the same sprite.
 */
using UnityEngine;

public class RotateAddPoint : Photon.MonoBehaviour
{
    public float SpeedRotate = 0;
    public ControllerResourse _ControllerResourse;
    public BotScript botScript;

    public float tm = 0;

    public int TypeMel = 0;

    public GameObject RotateSPR;

    public Sprite sprite1;
    public Sprite sprite2;

    void Start ()
    {

    }

    void FixedUpdate()
    {
        // Turns SpeedRotate degrees per FixedUpdate around z; positive values turn clockwise
        // because of the negative sign.
        transform.Rotate(Vector3.forward * -SpeedRotate);
    }

    void Update()
    {
        if (TypeMel == 0)
        {
            if (RotateSPR.GetComponent<SpriteRenderer>().sprite != sprite1)
            {
                RotateSPR.GetComponent<SpriteRenderer>().sprite = sprite1;
            }
        }

        if (TypeMel == 1)
        {
            if (RotateSPR.GetComponent<SpriteRenderer>().sprite != sprite2)
            {
                RotateSPR.GetComponent<SpriteRenderer>().sprite = sprite2;
            }
        }

        if (_ControllerResourse != null)
        {
            tm += Time.deltaTime;

            // tm is zeroed on payout, so the leftover beyond 1 second is lost. Any TypeMel other
            // than 0 or 1 changes no sprite and pays nothing.
            if (tm >= 1)
            {

                if (TypeMel == 0)
                {
                    _ControllerResourse.points += 1;
                }
                if (TypeMel == 1)
                {
                    _ControllerResourse.points += 2;
                }

                tm = 0;
            }
        }
        if (botScript != null)
        {
            tm += Time.deltaTime;

            if (tm >= 1)
            {


                if (TypeMel == 0)
                {
                    botScript.Scores += 1;
                }
                if (TypeMel == 1)
                {
                    botScript.Scores += 2;
                }


                tm = 0;
            }
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // We own this player: send the others our data
            stream.SendNext(TypeMel);
        }

        else
        {
            // Network player, receive data
            this.TypeMel = (int)stream.ReceiveNext();
        }
    }
}
