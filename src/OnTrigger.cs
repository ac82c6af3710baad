/*
 * Runs the melee hit zone of a hero's weapon. While a collider stays inside and
 * _ControllerHero._ASI reports the tag UdarYes, OnTriggerStay2D turns the swing into one of
 * several effects: resources, Hp loss on blocks, towers, zombies and pets, or gold requests. The
 * OneUdar latch limits each swing to one such hit, and Update reopens it once _ASI reports UdarNo.
 * OnTriggerEnter2D separately damages other players and bots through RPCs on every entry. Both
 * controllers come from the object tagged NewCam and are looked up again in Update whenever they
 * are null.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class OnTrigger : Photon.MonoBehaviour
{
    /// <summary>
    /// Ресурсы
    /// </summary>

    public String TagFood;
    /// <summary>
    /// Compared with the touched object's tag; the food, wood and stone tags each pick the counter
    /// that a swing raises.
    /// </summary>
    public String TagWood;
    public String TagStone;
    /// <summary>
    /// Objects with this tag lose 1 Hp per swing, and are knocked back only when they carry
    /// BackPosition.
    /// </summary>
    public String TagBlockItems;

    /// <summary>
    /// If left empty, this is taken from the NewCam object in Start, and again in Update while it
    /// stays null.
    /// </summary>
    public ControllerResourse _ControllerResourse;
    public ControllerHero _ControllerHero;

    /// <summary>
    /// Для одного удара
    /// </summary>
    public int OneUdar = 0;

    //Урон
    public int Damage = 10;

    //Проверка владельца
    public int OwnerID;

    public float tm = 0;

    /// <summary>
    /// When true, each resource hit adds a flat 1 instead of the amount stored under CountItemsAdd
    /// in ObscuredPrefs.
    /// </summary>
    public bool Mech = false;
    public bool NoMy = false;

    //Наш объект
    public GameObject Player;

    //Вид атаки
    public int Attack;

    /// <summary>
    /// While this is 1, Update counts tmKill up and sets this back to 0 once 5 seconds have passed.
    /// </summary>
    public int onekill = 0;

    private float tmKill = 0;

    /// <summary>
    /// Player must be assigned before this runs. Its PhotonView owner id is kept so that
    /// OnTriggerEnter2D can tell its own hero from others.
    /// </summary>
    void Start()
    {
        if (_ControllerResourse == null)
        {
            _ControllerResourse = GameObject.FindWithTag("NewCam").GetComponent<ControllerResourse>();
        }

        if (_ControllerHero == null)
        {
            _ControllerHero = GameObject.FindWithTag("NewCam").GetComponent<ControllerHero>();
        }

        OwnerID = Player.GetComponent<PhotonView>().ownerId;
    }

    /// <summary>
    /// Keeps the controller lookups alive, runs the onekill timer and reopens the swing latch.
    /// </summary>
    void Update()
    {
        if (_ControllerResourse == null)
        {
            _ControllerResourse = GameObject.FindWithTag("NewCam").GetComponent<ControllerResourse>();
        }

        if (_ControllerHero == null)
        {
            _ControllerHero = GameObject.FindWithTag("NewCam").GetComponent<ControllerHero>();
        }

        // Example: at 60 frames per second, tmKill reaches 5 after about 300 frames, and both
        // values return to 0 together.
        if (onekill == 1)
        {
            tmKill += Time.deltaTime;

            if (tmKill >= 5)
            {
                onekill = 0;
                tmKill = 0;
            }
        }

        // Because OneUdar reopens only when UdarNo is reported, one UdarYes stretch scores one
        // hit, however many physics steps it overlaps targets.
        if (_ControllerHero._ASI.IsTag("UdarNo"))
        {
            OneUdar = 0;
        }
    }

    /// <summary>
    /// Called every physics step while a collider overlaps. Each tag branch below repeats the same
    /// gate: the controller is present, Use equals 1, the latch is open and UdarYes is reported. It
    /// then closes the latch, so the first qualifying target of a swing takes the hit.
    /// </summary>
    void OnTriggerStay2D(Collider2D other2D)
    {
        // Nothing happens unless the Player held by the NewCam ControllerHero carries a LeaveRoom
        // component; the tag search repeats on each call.
        if (GameObject.FindWithTag("NewCam").GetComponent<ControllerHero>().Player.GetComponent<LeaveRoom>())
        {

            //Добавляем еду
            if (other2D.gameObject.tag == TagFood)
            {
                if (_ControllerHero != null)
                {
                    if (_ControllerHero.Use == 1)
                    {
                        if (OneUdar == 0)
                        {
                            if (_ControllerHero._ASI.IsTag("UdarYes"))
                            {
                                // Food, wood and stone objects must carry BackPosition, because it
                                // is read here without a check.
                                other2D.gameObject.GetComponent<BackPosition>().OnUdarBack();

                                if (Mech == false)
                                {
                                    // Example: with CountItemsAdd stored as 3, one swing adds 3
                                    // food; with Mech set, it adds 1.
                                    _ControllerResourse.food += ObscuredPrefs.GetInt("CountItemsAdd"); ;
                                }

                                if (Mech == true)
                                {
                                    _ControllerResourse.food += 1;
                                }

                                // countAge rises by 1 per resource hit, whatever amount was added.
                                _ControllerResourse.countAge += 1;
                                OneUdar = 1;
                            }
                        }
                    }
                }
            }

            //Добавляем дерево
            if (other2D.gameObject.tag == TagWood)
            {
                if (_ControllerHero != null)
                {
                    if (_ControllerHero.Use == 1)
                    {
                        if (OneUdar == 0)
                        {
                            if (_ControllerHero._ASI.IsTag("UdarYes"))
                            {
                                // Same steps as the food branch, writing to wood.
                                other2D.gameObject.GetComponent<BackPosition>().OnUdarBack();

                                if (Mech == false)
                                {
                                    _ControllerResourse.wood += ObscuredPrefs.GetInt("CountItemsAdd"); ;
                                }

                                if (Mech == true)
                                {
                                    _ControllerResourse.wood += 1;
                                }

                                _ControllerResourse.countAge += 1;
                                OneUdar = 1;
                            }
                        }
                    }
                }
            }

            //Добавляем камень
            if (other2D.gameObject.tag == TagStone)
            {
                if (_ControllerHero != null)
                {
                    if (_ControllerHero.Use == 1)
                    {
                        if (OneUdar == 0)
                        {
                            if (_ControllerHero._ASI.IsTag("UdarYes"))
                            {
                                // Same steps again, writing to stone.
                                other2D.gameObject.GetComponent<BackPosition>().OnUdarBack();

                                if (Mech == false)
                                {
                                    _ControllerResourse.stone += ObscuredPrefs.GetInt("CountItemsAdd"); ;
                                }

                                if (Mech == true)
                                {
                                    _ControllerResourse.stone += 1;
                                }

                                _ControllerResourse.countAge += 1;
                                OneUdar = 1;
                            }
                        }
                    }
                }             
            }

            //Проверка удара по врагу
            if (other2D.gameObject.tag == "Enemy")
            {
                if (_ControllerHero != null)
                {
                    if (_ControllerHero.Use == 1)
                    {
                        if (OneUdar == 0)
                        {
                            if (_ControllerHero._ASI.IsTag("UdarYes"))
                            {
                                
                                // An Enemy hit only closes the latch; this branch applies no
                                // damage or reward.
                                OneUdar = 1;
                            }
                        }
                    }
                }
            }

            if (other2D.gameObject.tag == TagBlockItems)
            {
                if (_ControllerHero != null)
                {
                    if (_ControllerHero.Use == 1)
                    {
                        if (OneUdar == 0)
                        {
                            if (_ControllerHero._ASI.IsTag("UdarYes"))
                            {
                                if (other2D.gameObject.GetComponent<BackPosition>())
                                {
                                    other2D.gameObject.GetComponent<BackPosition>().OnUdarBack();
                                }
                                // Each swing removes exactly 1 Hp, independent of Damage;
                                // HPAndDamage must be present.
                                other2D.gameObject.GetComponent<HPAndDamage>().Hp -= 1;
                                OneUdar = 1;
                            }
                        }
                    }
                }
            }

            if (other2D.gameObject.tag == "Tower")
            {
                if (_ControllerHero != null)
                {
                    if (_ControllerHero.Use == 1)
                    {
                        if (OneUdar == 0)
                        {
                            if (_ControllerHero._ASI.IsTag("UdarYes"))
                            {
                                // Towers lose 1 Hp per swing, with no knockback call.
                                other2D.gameObject.GetComponent<HPAndDamage>().Hp -= 1;
                                OneUdar = 1;
                            }
                        }
                    }
                }
            }

            //Проверка Zombie
            if (other2D.gameObject.tag == "Zombie")
            {
                if (_ControllerHero != null)
                {
                    if (_ControllerHero.Use == 1)
                    {
                        if (OneUdar == 0)
                        {
                            if (_ControllerHero._ASI.IsTag("UdarYes"))
                            {

                                // The kill check uses the value before the subtraction. For
                                // example, Hp 1 gives 1 - 1 = 0, so 2 gold is requested through
                                // the hero's own PhotonView and the killing swing scores 10.
                                if (other2D.gameObject.GetComponent<HPAndDamageZOMBIE>().Hp - 1 <= 0)
                                {
                                    _ControllerHero.Player.GetComponent<PhotonView>().RPC("OnRPCGold",
                                        _ControllerHero.Player.GetComponent<PhotonView>().owner, 2);
                                    ObscuredPrefs.SetInt("ScoreP", ObscuredPrefs.GetInt("ScoreP") + 10);
                                }
                                OneUdar = 1;

                                // Example: Hp 3 takes three swings, each separated by an UdarNo
                                // state, and only the third pays gold and score.
                                other2D.gameObject.GetComponent<HPAndDamageZOMBIE>().Hp -= 1;
                            }
                        }
                    }
                }
            }

            if (other2D.gameObject.tag == "Pets")
            {
                if (_ControllerHero != null)
                {
                    if (_ControllerHero.Use == 1)
                    {
                        if (OneUdar == 0)
                        {
                            if (_ControllerHero._ASI.IsTag("UdarYes"))
                            {
                                other2D.gameObject.GetComponent<HPAndDamage>().Hp -= 1;

                                // Checked after the decrement, so the 90–100 food reward (Range
                                // max is exclusive) comes once, on the hit that takes Hp to 0.
                                if (other2D.gameObject.GetComponent<HPAndDamage>().Hp == 0)
                                {
                                    // Food is added to the controller found afresh on NewCam, not
                                    // through the cached _ControllerResourse.
                                    GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().food +=
                                        UnityEngine.Random.Range(90, 101);
                                }


                                OneUdar = 1;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs once per entry with no latch or UdarYes test, so every fresh overlap with a player or
    /// bot counts as a hit.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other2D)
    {
        //Проверка удара по Игроку

        if (other2D.gameObject.tag == "PlayerGame")
        {
            // Skips the hero that owns this weapon by comparing Photon owner ids.
            if (OwnerID != other2D.gameObject.GetComponent<PhotonView>().ownerId)
            {
                // Score is predicted from this client's copy of the target's HP before the damage
                // lands. Example: _HP 8 with Damage 10 gives -2, so ScoreP rises by 15.
                if (other2D.gameObject.GetComponent<HP>()._HP - Damage <= 0)
                {
                    int scoreP = ObscuredPrefs.GetInt("ScoreP");
                    scoreP += 15;
                    ObscuredPrefs.SetInt("ScoreP", scoreP);
                }

                // The target's owner applies the damage through OnDamageMe. It receives the
                // damage, the target id, the attacker id, the attacker name, the distance between
                // both heroes and the attacker's position.
                other2D.gameObject.GetComponent<PhotonView>().RPC("OnDamageMe", other2D.gameObject.GetComponent<PhotonView>().owner, Damage,
                    other2D.gameObject.GetComponent<PhotonView>().ownerId, GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId,
                    PhotonNetwork.playerName, Vector2.Distance(GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.transform.position, other2D.gameObject.transform.position),
                    GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.transform.position);
            }
        }

        //Проверка Bots
        if (other2D.gameObject.tag == "PlayerBot")
        {
            // Bots always take 10 here, matching the 10f sent below. Example: _HP 10 gives 0, so 5
            // gold is requested and a kill line is written.
            if (other2D.gameObject.GetComponent<BotScript>()._HP - 10 <= 0)
            {

                _ControllerHero.Player.GetComponent<PhotonView>().RPC("OnRPCGold",
                    _ControllerHero.Player.GetComponent<PhotonView>().owner, 5);

                // The kill line follows the device language: Spanish and Portuguese share one
                // word, and any language not listed gets the English line.
                string NickBot = other2D.gameObject.GetComponent<BotScript>().NickName;
                //Пишем кто убил
                if (Application.systemLanguage == UnityEngine.SystemLanguage.Russian)
                {
                    // OnRPCKill is called as a plain method on the local hero's HP component, not
                    // sent as an RPC from here.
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

            //Наносим урон по боту
            other2D.gameObject.GetComponent<PhotonView>().RPC("OnDamageMePlayer", PhotonTargets.All, 10f);
        }
    }

    /// <summary>
    /// Empty, so this component sends and receives nothing when a PhotonView observes it.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
