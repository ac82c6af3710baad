/*
 * Acts as a trigger zone that feeds a bot's state. A non-box circle gives the bot its first player
 * target and switches it to chase. A box circle clears IsBuild while a player, resource or block
 * overlaps it with no target set, and sets IsBuild again when any collider leaves.
 */
using UnityEngine;

public class BotCircle : MonoBehaviour
{
    public BotScript _botScript;

    public bool IsBox;

    void Start()
    {
        // Clients that do not own the bot remove this component, so only the owning client runs
        // these triggers.
        if(!_botScript.gameObject.GetComponent<PhotonView>().isMine)
        {
            Destroy(this.gameObject.GetComponent<BotCircle>());
        }
    }

    void Update()
    {
        
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "PlayerGame" && _botScript.Target == null && !IsBox)
        {
            _botScript.Target = other.gameObject;
            _botScript.mode = BotScript.Mode.GoChase;
        }
    }

    public void OnTriggerStay2D(Collider2D other)
    {
        if(other.gameObject.tag == "PlayerGame" || other.gameObject.tag == "Food" || other.gameObject.tag == "Wood" || other.gameObject.tag == "Stone" || other.gameObject.tag == "BlockItems")
        {
            if (_botScript.Target == null && IsBox)
            {
                _botScript.IsBuild = false;
            }
        }
    }

    public void OnTriggerExit2D (Collider2D other)
    {
        // Any exit sets IsBuild to true, even if another listed object still overlaps. The next
        // stay callback clears it again.
        if (IsBox)
        {
            _botScript.IsBuild = true;
        }
    }
}
