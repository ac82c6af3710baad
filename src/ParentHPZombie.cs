/*
 * Draws a zombie health bar on the canvas tagged CanvasBarName and moves it to ObjectPositions
 * every frame. The owning client copies Hp from HPAndDamageZOMBIE and streams it; other clients
 * receive HP and only draw it. The bar is 6.493 units wide per HP point, so HP 10 gives 64.93.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParentHPZombie : Photon.MonoBehaviour
{
    public Transform ObjectPositions;

    public HPAndDamageZOMBIE hPAndDamageZOMBIE;
    public int HP;

    public Image ImageBarHP;

	void Start ()
    {
        // Detaches from the zombie so the bar can live under the canvas while it follows by
        // position.
        transform.parent = null;
        transform.SetParent(GameObject.FindWithTag("CanvasBarName").transform);
    }
	
	void Update ()
    {
        // Once the followed transform is gone, the owner removes the bar for everyone with
        // PhotonNetwork.Destroy, and other clients destroy only their local copy.
        if (ObjectPositions != null)
        {
            transform.position = ObjectPositions.position;
            transform.localRotation = Quaternion.Euler(-180, 0, 0);
        }
        else
        {
            if (photonView.isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }


        if (photonView.isMine)
        {
            //Строго получение HP
            HP = hPAndDamageZOMBIE.Hp;
        }

        //Отображение HP
        ImageBarHP.rectTransform.sizeDelta = new Vector2(6.493f * HP, ImageBarHP.rectTransform.sizeDelta.y);
    }


    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // We own this player: send the others our data
            stream.SendNext(HP);
        }
        else
        {
            // Network player, receive data
            this.HP = (int)stream.ReceiveNext();
        }
    }
}
