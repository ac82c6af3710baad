/*
 * Handles a bot's axe hitting players. Each hit is sent to the struck player's owner as an
 * OnDamageMe RPC, and the bot earns score when the blow is a killing one.
 */
using UnityEngine;

public class AxeTrigetBot : MonoBehaviour
{
    public BotScript botScript;

    public int Damag = 10;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D other2D)
    {
        if (other2D.gameObject.tag == "PlayerGame")
        {
            // The bot scores 15 when the hit would take HP to zero or below. For example, 10 HP
            // minus a Damag of 10 gives 0.
            if(other2D.gameObject.GetComponent<HP>()._HP - Damag <= 0f)
            {
                botScript.Scores += 15;
            }
            // The RPC carries the damage, the target's owner ID, the owner ID and position of the
            // local ControllerHero player, the bot's nickname, and the distance between those two
            // players.
            other2D.gameObject.GetComponent<PhotonView>().RPC("OnDamageMe", other2D.gameObject.GetComponent<PhotonView>().owner, Damag, other2D.gameObject.GetComponent<PhotonView>().ownerId, GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId, botScript.NickName, Vector2.Distance(GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.transform.position, other2D.gameObject.transform.position), GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.transform.position);
        }
    }
}
