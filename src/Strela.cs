/*
 * Moves a networked projectile along its up axis every physics step and decides what happens to
 * what it touches. On the owner's client, it spawns a hit effect through PhotonNetwork.Instantiate
 * and removes itself with PhotonNetwork.Destroy, either on impact or when its lifetime runs out.
 * Resource, block, zombie, player and bot hits each follow their own rule. Blocks and bots are
 * damaged by RPC, and zombies directly on the shooter's client. Players are damaged on the
 * victim's own client, armour first, with a roll chosen by this projectile's tag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using CodeStage.AntiCheat.ObscuredTypes;

//Движения пули
public class Strela : MonoBehaviour
{
    /// <summary>
    /// World units moved per FixedUpdate. Example: Speed 0.2 at 50 physics steps a second covers 10
    /// units a second, about 15 before the timeout.
    /// </summary>
    public float Speed = 0;

    public float tm = 0;

    /// <summary>
    /// Compared with a player's PhotonView owner id, so a player projectile skips the hero with
    /// that id.
    /// </summary>
    public int IDowner;

    /// <summary>
    /// Spawned by name through Photon, so a prefab with this name must be loadable by
    /// PhotonNetwork.Instantiate.
    /// </summary>
    public GameObject PrefabParticle;

    public ControllerHero _ControllerHero;

    /// <summary>
    /// Marks a bot's projectile. It passes through resources and blocks, earns no zombie gold, and
    /// hurts any player with the 5–8 roll without the IDowner test.
    /// </summary>
    public bool IsBotStrela;

    /// <summary>
    /// Only the owner caches the controller here; Update fills it in on other clients.
    /// </summary>
    void Start()
    {
        if (gameObject.GetComponent<PhotonView>().isMine)
        {
            _ControllerHero = GameObject.FindGameObjectWithTag("NewCam").GetComponent<ControllerHero>();
        }
    }

    void FixedUpdate()
    {
        transform.position += transform.up * (Speed);
    }

    void Update ()
    {
        // Looked up every frame while null, so the NewCam object must exist for as long as the
        // projectile lives.
        if (_ControllerHero == null)
        {
            _ControllerHero = GameObject.FindGameObjectWithTag("NewCam").GetComponent<ControllerHero>();
        }

        // The lifetime counts on every client, but only the owner acts on it; the others see the
        // network destroy.
        tm += Time.deltaTime;

        // After 1.5 seconds the owner spawns an effect over the network and destroys the arrow.
        if(tm > 1.5f)
        {
            if (gameObject.GetComponent<PhotonView>().isMine)
            {
                PhotonNetwork.Instantiate(PrefabParticle.name, transform.position, (PrefabParticle.transform.rotation), 0);
                PhotonNetwork.Destroy(gameObject);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other2D)
    { 
        // A player's projectile ends on a resource, and the effect and removal happen only on its
        // owner's client.
        if (other2D.gameObject.tag == "Wood" || other2D.gameObject.tag == "Stone" || other2D.gameObject.tag == "Food")
        {
            if (IsBotStrela == false)
            {
               if (gameObject.GetComponent<PhotonView>().isMine == true)
                {
                    PhotonNetwork.Instantiate(PrefabParticle.name, transform.position, (PrefabParticle.transform.rotation), 0);
                    PhotonNetwork.Destroy(gameObject);
                }
            }
        }

        if (other2D.gameObject.tag == "BlockItems")
        {
            // Block hits need BackPosition and a PhotonView on the block; the block's owner
            // receives OnDamageMe with 2.
            if (IsBotStrela == false && gameObject.GetComponent<PhotonView>().isMine == true)
            {
                //Убираем отдачу
                other2D.gameObject.GetComponent<BackPosition>().OnUdarBack();

                other2D.gameObject.GetComponent<PhotonView>().RPC("OnDamageMe", other2D.gameObject.GetComponent<PhotonView>().owner, 2);

                PhotonNetwork.Instantiate(PrefabParticle.name, transform.position, (PrefabParticle.transform.rotation), 0);
                PhotonNetwork.Destroy(gameObject);
            }
        }

        // Only the arrow owner's client hurts the zombie, as only the swinger's does for the axe.
        if (other2D.gameObject.tag == "Zombie" && gameObject.GetComponent<PhotonView>().isMine)
        {
            // Integer Range excludes its maximum, so Dmg is always 2.
            int Dmg = UnityEngine.Random.Range(2, 3);

            // Gold is predicted from the local HP copy, and goes to the player who shot, not for a
            // bot's arrow.
            if (IsBotStrela == false && other2D.gameObject.GetComponent<HPAndDamageZOMBIE>().Hp - Dmg <= 0)
            {
                _ControllerHero.Player.GetComponent<PhotonView>().RPC("OnRPCGold",
                    _ControllerHero.Player.GetComponent<PhotonView>().owner, 2);
            }

            // Example: Hp 2 and Dmg 2 give 0 in the check above, so gold is requested before Hp
            // drops to 0 here.
            other2D.gameObject.GetComponent<HPAndDamageZOMBIE>().Hp -= Dmg;


            if (gameObject.GetComponent<PhotonView>().isMine == true)
            {
                PhotonNetwork.Instantiate(PrefabParticle.name, transform.position, (PrefabParticle.transform.rotation), 0);
                PhotonNetwork.Destroy(gameObject);
            }
        }

        if (other2D.gameObject.tag == "PlayerGame")
        {
            if (IsBotStrela == false)
            {              
                // When the hit player's owner id equals IDowner, nothing happens and the
                // projectile flies on. A tag other than Strela1, Strela2 or bullet1 also neither
                // damages nor ends it.
                if (other2D.gameObject.GetComponent<PhotonView>().ownerId != IDowner)
                {
                    if (gameObject.tag == "Strela1")
                    {
                        // While armor is above 0 it absorbs the whole hit, even when the roll
                        // exceeds the remaining armor. HP is hit only once armor is 0 or below.
                        // Integer Range excludes the maximum, so Strela1 rolls 5–8. Only the hit
                        // player's own client rolls and applies it; his sync carries it to the others.
                        if (other2D.gameObject.GetComponent<PhotonView>().isMine)
                        {
                            // Example: Armor 3 and a roll of 7 leave Armor at -4; the next hit
                            // sets it to 0 and takes its roll from _HP.
                            if (other2D.gameObject.GetComponent<HP>().Armor > 0)
                            {
                                other2D.gameObject.GetComponent<HP>().Armor -= UnityEngine.Random.Range(5, 9);
                            }
                            else
                            {
                                other2D.gameObject.GetComponent<HP>().Armor = 0;
                                other2D.gameObject.GetComponent<HP>()._HP -= UnityEngine.Random.Range(5, 9);
                            }
                        }

                        if (gameObject.GetComponent<PhotonView>().isMine == true)
                        {
                            PhotonNetwork.Instantiate(PrefabParticle.name, transform.position, (PrefabParticle.transform.rotation), 0);
                            PhotonNetwork.Destroy(gameObject);
                        }
                    }

                    // Same armour rule, with a roll of 9–14.
                    if (gameObject.tag == "Strela2")
                    {
                        if (other2D.gameObject.GetComponent<PhotonView>().isMine)
                        {
                            if (other2D.gameObject.GetComponent<HP>().Armor > 0)
                            {
                                other2D.gameObject.GetComponent<HP>().Armor -= UnityEngine.Random.Range(9, 15);
                            }
                            else
                            {
                                other2D.gameObject.GetComponent<HP>().Armor = 0;
                                other2D.gameObject.GetComponent<HP>()._HP -= UnityEngine.Random.Range(9, 15);
                            }
                        }

                        if (gameObject.GetComponent<PhotonView>().isMine == true)
                        {
                            PhotonNetwork.Instantiate(PrefabParticle.name, transform.position, (PrefabParticle.transform.rotation), 0);
                            PhotonNetwork.Destroy(gameObject);
                        }
                    }

                    // Same armour rule, with a roll of 14–17.
                    if (gameObject.tag == "bullet1")
                    {
                        if (other2D.gameObject.GetComponent<PhotonView>().isMine)
                        {
                            if (other2D.gameObject.GetComponent<HP>().Armor > 0)
                            {
                                other2D.gameObject.GetComponent<HP>().Armor -= UnityEngine.Random.Range(14, 18);
                            }
                            else
                            {
                                other2D.gameObject.GetComponent<HP>().Armor = 0;
                                other2D.gameObject.GetComponent<HP>()._HP -= UnityEngine.Random.Range(14, 18);
                            }
                        }

                        if (gameObject.GetComponent<PhotonView>().isMine == true)
                        {
                            PhotonNetwork.Instantiate(PrefabParticle.name, transform.position, (PrefabParticle.transform.rotation), 0);
                            PhotonNetwork.Destroy(gameObject);
                        }
                    }
                }
            }

            // Bot projectiles skip the IDowner test and hurt every player with the Strela1 roll,
            // applied on the victim's client.
            if (IsBotStrela == true)
            {
                if (other2D.gameObject.GetComponent<PhotonView>().isMine)
                {
                    if (other2D.gameObject.GetComponent<HP>().Armor > 0)
                    {
                        other2D.gameObject.GetComponent<HP>().Armor -= UnityEngine.Random.Range(5, 9);
                    }
                    else
                    {
                        other2D.gameObject.GetComponent<HP>().Armor = 0;
                        other2D.gameObject.GetComponent<HP>()._HP -= UnityEngine.Random.Range(5, 9);
                    }
                }

                if (gameObject.GetComponent<PhotonView>().isMine == true)
                {
                    PhotonNetwork.Instantiate(PrefabParticle.name, transform.position, (PrefabParticle.transform.rotation), 0);
                    PhotonNetwork.Destroy(gameObject);
                }
            }
        }

        // On the owner's client only, bot hits follow the melee rule in OnTrigger. A local
        // prediction from _HP decides the 5 gold and the kill line, then all clients receive 10
        // damage.
        if (other2D.gameObject.tag == "PlayerBot")
        {
            if (gameObject.GetComponent<PhotonView>().isMine == true)
            {
                PhotonNetwork.Instantiate(PrefabParticle.name, transform.position, (PrefabParticle.transform.rotation), 0);

                if (other2D.gameObject.GetComponent<BotScript>()._HP - 10 <= 0)
                {

                    _ControllerHero.Player.GetComponent<PhotonView>().RPC("OnRPCGold",
                        _ControllerHero.Player.GetComponent<PhotonView>().owner, 5);

                    // The kill line follows the device language: Spanish and Portuguese share one
                    // word, and unlisted languages use English.
                    string NickBot = other2D.gameObject.GetComponent<BotScript>().NickName;
                    //Пишем кто убил
                    if (Application.systemLanguage == UnityEngine.SystemLanguage.Russian)
                    {
                        _ControllerHero.Player.GetComponent<HP>().OnRPCKill
                            ("'" + PhotonNetwork.playerName + "' УБИЛ '" + NickBot + "'");
                    }
                    else if (Application.systemLanguage == UnityEngine.SystemLanguage.Spanish)
                    {
                        _ControllerHero.Player.GetComponent<HP>().OnRPCKill
                            ("'" + PhotonNetwork.playerName + "' MATAR '" + NickBot + "'");
                    }
                    else if (Application.systemLanguage == UnityEngine.SystemLanguage.Ukrainian)
                    {
                        _ControllerHero.Player.GetComponent<HP>().OnRPCKill
                            ("'" + PhotonNetwork.playerName + "' ВБИВ '" + NickBot + "'");
                    }
                    else if (Application.systemLanguage == UnityEngine.SystemLanguage.Portuguese)
                    {
                        _ControllerHero.Player.GetComponent<HP>().OnRPCKill
                            ("'" + PhotonNetwork.playerName + "' MATAR '" + NickBot + "'");
                    }
                    else
                    {
                        _ControllerHero.Player.GetComponent<HP>().OnRPCKill
                            ("'" + PhotonNetwork.playerName + "' KILL '" + NickBot + "'");
                    }
                }

                other2D.gameObject.GetComponent<PhotonView>().RPC("OnDamageMePlayer", PhotonTargets.All, 10f);

                PhotonNetwork.Destroy(gameObject);
            }
        }
    }
}
