/*
 * Keeps a name and health bar on a shared canvas over a player and runs that player's chat bubble.
 * Start moves it under the CanvasBarName object and, on the owning client, gives it to
 * ControllerResourse. Update follows the player and deletes the bar once the player is gone.
 * OnPhotonSerializeView sends the owner's clan text, armor bar and bubble state to the other
 * clients.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBarPosition : Photon.MonoBehaviour
{
    [Header ("Объект игрока")]
    public Transform ObjectPositions;

    public Text TextNickName;
    public Text TextClan;

    public Text TextMessage;
    public Image ImageBar;
    public Image ImageBarArmor;
    public GameObject ImageBarArmorParent;
    public GameObject ImageBubble;

    [Space(10f)]

    [Header ("Система жизни")]

    public HP _hp;

    /// <summary>
    /// Seconds the bubble has been visible; OnMessage sets it back to 0, so each new message stays
    /// up for the full 3.5 s.
    /// </summary>
    public float tm;

	// Use this for initialization
	void Start ()
    {
        transform.SetParent (null);

        transform.SetParent (GameObject.FindWithTag ("CanvasBarName").transform);

        // Only the owning client registers its bar, so ControllerResourse.hPBarPosition gets the
        // local player's bar and not a remote one.
        if (ObjectPositions.GetComponent <PhotonView> ().isMine == true)
        {

            if (PlayerPrefs.GetString("MyNameClan") != string.Empty)
            {
            }


            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().hPBarPosition = gameObject.GetComponent<HPBarPosition>();
        }
    }

    void Update()
    {
        // Unity's null check is true once the player object is destroyed, so the bar deletes
        // itself; the return keeps the code below from using that transform.
        if (ObjectPositions != null)
            transform.position = ObjectPositions.position;
        else
        {
            Destroy(gameObject);
            return;
        }

        // Only the owner runs the timer; other clients get the bubble's visibility from the
        // stream.
        if (ObjectPositions.GetComponent<PhotonView>().isMine == true)
        {
            if (ImageBubble.activeSelf == true)
            {
                tm += Time.deltaTime;

                if (tm >= 3.5f)
                {
                    DisableBubble();

                    tm = 0f;
                }
            }
        }
    }

    public void OnMessage(string mes)
    {
        TextMessage.text = mes;

        ImageBubble.SetActive(true);

        tm = 0;
    }

    public void DisableBubble()
    {
        _hp.Message = string.Empty;

        TextMessage.text = string.Empty;

        ImageBubble.SetActive(false);
    }

    void FixedUpdate ()
    {

    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reads must match the writes in order and type: clan text, armor bar active, message
        // text, bubble active; a change on one side makes the casts read the wrong values.
        if (stream.isWriting) 
        {
            stream.SendNext(TextClan.text);

            stream.SendNext(ImageBarArmorParent.activeSelf);

            stream.SendNext(TextMessage.text);

            stream.SendNext(ImageBubble.activeSelf);

        }
        else
        {
            TextClan.text = (string)stream.ReceiveNext();

            ImageBarArmorParent.SetActive((bool)stream.ReceiveNext());

            TextMessage.text = (string)stream.ReceiveNext();

            ImageBubble.SetActive((bool)stream.ReceiveNext());
        }
    }
}
