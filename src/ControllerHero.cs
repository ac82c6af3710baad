/*
 * Runs one player's controls and the shared day/night cycle in a Photon-networked 2D game, working
 * with the ControllerResourse component on the same object for weapons and wood/stone counts.
 * Start removes stray BlockItems objects; Update, on the owning client only, times day and night
 * and broadcasts timer and phase-change RPCs, while every client switches the axe colliders from
 * the animator state tag. FixedUpdate moves the player from the joystick knob, feeds the animator
 * and fires arrows on a 0.8 s timer paid for in resources. UI handlers cycle weapons, trigger use
 * and open the market and store tabs, and LateUpdate keeps both cameras on the player.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ControllerHero : Photon.MonoBehaviour
{

    /// <summary>
    /// Start replaces this with the object tagged "NewCam", and LateUpdate moves it each frame.
    /// </summary>
    public GameObject _Camera;
    public GameObject _CameraMap;
    /// <summary>
    /// Multiplies the joystick knob's anchored UI offset each physics step, so a larger drag gives
    /// a larger step.
    /// </summary>
    public float speed;
    public float speedRot;
    public Image MoveImageJoy;
    public Image UseBut;
    public EasyJoystick rotateJoy;
    public Transform Head;
    /// <summary>
    /// 1 while the axe use toggle is on; FixedUpdate copies it to the animator's "Use" parameter
    /// every step.
    /// </summary>
    public int Use;

    /// <summary>
    /// Read only by OnUse: 0 lets the axe use toggle work, 1 forces Use back to 0.
    /// </summary>
    public int TypeUse;
    public int TypeObjectUse;

    public Animator _Animator;
    public AnimatorStateInfo _ASI;

    public GameObject Player;

    /// <summary>
    /// Bow fire mode: 0 idle, 1 auto-fire paid in wood and stone, 2 auto-fire paid in stone only;
    /// FixedUpdate drops it to 0 once resources run short.
    /// </summary>
    public int BowInt;

    public int typeGun;
    public int GunInt;
    /// <summary>
    /// Seconds gathered toward the next arrow; reset after each 0.8 s check, whether or not an
    /// arrow was fired.
    /// </summary>
    public float tm;
    public GameObject StrelaPrefab;
    public GameObject StrelaPrefab2;
    public GameObject BulletPrefab;
    public GameObject spawnstrel;
    public GameObject SpawnBullet;


    public int TypAxeContrl;






    public GameObject ImageFoneLoad;

    public GameObject ShopMarket;

    public GameObject MarketButton;

    public Text TextFPS;
    float fps;

    float tm22;


    //magaizneChoose

    public Image ImageSkins;
    public Image ImageMarket;
    public Image ImageChoose;
    public Image ImageChooseSkinsWeapon;

    public Sprite SpriteSkinsOn;
    public Sprite SpriteSkinsOff;
    public Sprite SpriteMarketOn;
    public Sprite SpriteMarketOff;
    public Sprite SpriteChooseOn;
    public Sprite SpriteChooseOff;
    public Sprite SpriteChooseSkinsWeaponOn;
    public Sprite SpriteChooseSkinsWeaponOff;

    public GameObject ParentSkins;
    public GameObject ParentMarket;
    public GameObject ParentChoose;
    public GameObject ParentChooseSkroll;
    public GameObject ParentChooseWeapon;

    //mode Time
    public Text TextTime;
    /// <summary>
    /// Start sets this to 1; Update starts the GetTime coroutine only after it is 0 for 5 s, then
    /// sets it back to 1, so it runs once per reset.
    /// </summary>
    public int tmGet; 
    public float tmDate;
    public int TM_DATE;
    /// <summary>
    /// Seconds elapsed in the current phase, used for both day and night.
    /// </summary>
    public float TimeNight;
    /// <summary>
    /// Day length in seconds, picked in Start.
    /// </summary>
    public int RandomNight;
    public int ModeTime; //0-day 1-night
    public GameObject ImageNight;
    /// <summary>
    /// This client's network zombies from the last night start, destroyed again by OnStartDay.
    /// </summary>
    public GameObject Zombie1;
    public GameObject Zombie2;
    public GameObject Zombie3;
    public GameObject Zombie1Prefab;
    public GameObject Zombie2Prefab;
    public GameObject Zombie3Prefab;

    //countNin

    public float TimeCountNight;
    public int StartCount;
    /// <summary>
    /// Prompt shown by CheckNight when the phase is night and hidden again by CheckGo.
    /// </summary>
    public GameObject ObjectPredupred;


    /// <summary>
    /// 1 during the gun cooldown after a shot; FixedUpdate clears it after 0.8 s.
    /// </summary>
    public int fireGun;
    /// <summary>
    /// Any value other than 0 stops Update from running the day/night clock.
    /// </summary>
    public int nght;
    public float guntm;


    public BuyManager _BuyManager;

    public Image ImageDayT;
    public Image ImageNightT;
    public Text TextTimeDN;

    /// <summary>
    /// Throttles the timer RPCs to one every 2 s.
    /// </summary>
    float tmm;

    public bool IsEndGame;

    public Tutorials _tutorials;
    public GameObject ParentDisableAllTrees;

    /// <summary>
    /// True while the shop is open; FixedUpdate then skips joystick movement.
    /// </summary>
    bool IsMarket;




    // Use this for initialization
    void Start()
    {
        // The int overload of Random.Range excludes its maximum, so a day lasts 100 to 229
        // seconds.
        RandomNight = Random.Range(100, 230);

        ImageFoneLoad.SetActive(true);

        _Camera = GameObject.FindWithTag("NewCam");
        _CameraMap = GameObject.Find("CameraMap");


        // A BlockItems object survives only if its PhotonView's GameObject name equals that of
        // some PlayerGame object; the inner loop stops at the first match.
        foreach(GameObject Object in GameObject.FindGameObjectsWithTag("BlockItems"))
        {
            int owned = 0;
               
            foreach(GameObject PL in GameObject.FindGameObjectsWithTag("PlayerGame"))
            {
                if(Object.GetComponent<PhotonView>().name == PL.GetComponent<PhotonView>().name)
                {
                    owned = 1;
                    break;
                }
            }
            if(owned == 0)
            {
                Destroy(Object);
            }

        }

        ImageFoneLoad.SetActive(false);
        // Keeps the GetTime coroutine from starting until something sets this to 0.
        tmGet = 1;



        // The tutorial scene turns the day/night clock off.
        if (SceneManager.GetActiveScene().name == "Tutorial")
        { 
            nght = 1; ;

        }

    }



    /// <summary>
    /// Maps tutorial step numbers to Tutorials calls; steps 3 and 4 both call OnSetTutorial2, and
    /// numbers other than 1 to 6 and 10 do nothing.
    /// </summary>
    public void ControlHeroTutorial(int num)
    {
        if (num == 1)
        { 
            _tutorials.OnSetTutorial();   
        }

        if (num == 2)
        {
            // Step 2 hides ParentDisableAllTrees before moving the tutorial on.
            ParentDisableAllTrees.SetActive(false);
            _tutorials.OnSetTutorial1();

        }

        if (num == 3)
        {
            _tutorials.OnSetTutorial2();

        }

        if (num == 4)
        {
            _tutorials.OnSetTutorial2();

        }

        if (num == 5)
        {
            _tutorials.OnSetTutorial3();

        }

        if (num == 6)
        {
            _tutorials.OnSetTutorial4();

        }

        if(num == 10)
        {
            _tutorials.OnSetGold();
        }
    }






    /// <summary>
    /// Receives the day's remaining seconds and elapsed time from the owner and floors the
    /// remaining time for display, so 37.8 shows as "37".
    /// </summary>
    [PunRPC]
    public void OnGetTimeNight(float _time, float tmn)
    {
        TimeNight = tmn;
        TextTimeDN.text = "" + Mathf.FloorToInt(_time);
    }

    /// <summary>
    /// Night version of the timer update; the owner sends 150 - TimeNight as the remaining time.
    /// </summary>
    [PunRPC]
    public void OnGetTimeDay(float _time, float tmn)
    {
        TimeNight = tmn;
        TextTimeDN.text = "" + Mathf.FloorToInt(_time);
    }

    /// <summary>
    /// Sent to all clients, so each client that receives it switches to night and spawns its own
    /// three zombies with PhotonNetwork.Instantiate.
    /// </summary>
    [PunRPC]
    public void OnStartNight()
    {
        ImageDayT.enabled = false;
        ImageNightT.enabled = true;
        TextTimeDN.text = "0";

        ModeTime = 1;
        TimeNight = 0f;
        ImageNight.SetActive(true);
        // Integer Random.Range places each zombie at x from -67 to 37 and y from -47 to 13.
        Zombie1 = PhotonNetwork.Instantiate(Zombie1Prefab.name, new Vector2(Random.Range(-67, 38), Random.Range(-47, 14)), Zombie1Prefab.transform.rotation, 0);
        Zombie2 = PhotonNetwork.Instantiate(Zombie2Prefab.name, new Vector2(Random.Range(-67, 38), Random.Range(-47, 14)), Zombie2Prefab.transform.rotation, 0);
        Zombie3 = PhotonNetwork.Instantiate(Zombie3Prefab.name, new Vector2(Random.Range(-67, 38), Random.Range(-47, 14)), Zombie3Prefab.transform.rotation, 0);

    }

    [PunRPC]
    public void OnStartDay()
    {
        ImageDayT.enabled = true;
        ImageNightT.enabled = false;
        TextTimeDN.text = "0";

        // Only zombies this client spawned are removed; the null checks skip any that were never
        // spawned here or are already destroyed. The networkDestroy RPC goes to each zombie's
        // first child's PhotonView.
        if (Zombie1 != null)
        {
            Zombie1.transform.GetChild(0).gameObject.GetComponent<PhotonView>().RPC("networkDestroy", PhotonTargets.All, new object[0]);
        }
        if (Zombie2 != null)
        {
            Zombie2.transform.GetChild(0).gameObject.GetComponent<PhotonView>().RPC("networkDestroy", PhotonTargets.All, new object[0]); 
        }

        if (Zombie3 != null)
        {
            Zombie3.transform.GetChild(0).gameObject.GetComponent<PhotonView>().RPC("networkDestroy", PhotonTargets.All, new object[0]);
        }

        ModeTime = 0;
        TimeNight = 0f;
        ImageNight.SetActive(false);
    }


    /// <summary>
    /// Sets the phase from modeN; a night value also shows the night UI and the prompt, while a day
    /// value changes only ModeTime.
    /// </summary>
    public void CheckNight(int modeN)
    {

        ModeTime = modeN;

        if (ModeTime == 1)
        {
            ImageDayT.enabled = false;
            ImageNightT.enabled = true;

            ImageNight.SetActive(true);
            ObjectPredupred.SetActive(true);
        }
    }

    /// <summary>
    /// At night, spawns this client's zombies as OnStartNight does; the prompt is hidden in either
    /// phase.
    /// </summary>
    public void CheckGo()
    {
        if (ModeTime == 1)
        {
            ModeTime = 1;
            TimeNight = 0f;
            ImageNight.SetActive(true);
            Zombie1 = PhotonNetwork.Instantiate(Zombie1Prefab.name, new Vector2(Random.Range(-67, 38), Random.Range(-47, 14)), Zombie1Prefab.transform.rotation, 0);
            Zombie2 = PhotonNetwork.Instantiate(Zombie2Prefab.name, new Vector2(Random.Range(-67, 38), Random.Range(-47, 14)), Zombie2Prefab.transform.rotation, 0);
            Zombie3 = PhotonNetwork.Instantiate(Zombie3Prefab.name, new Vector2(Random.Range(-67, 38), Random.Range(-47, 14)), Zombie3Prefab.transform.rotation, 0);
        }



        ObjectPredupred.SetActive(false);

    }

    /// <summary>
    /// Passes leaving on to ControllerResourse.OnSelectMenuOver with 1.
    /// </summary>
    public void CheckLeave()
    {
        gameObject.GetComponent<ControllerResourse>().OnSelectMenuOver(1);
     
    }





    void Update()
    {
        // Only the owning client runs the clock, and every change reaches the others through RPCs.
        if (nght == 0 && photonView.isMine == true)
        {
            if (ModeTime == 0)
            {
                TimeNight += Time.deltaTime;
                tmm += Time.deltaTime;

                if (tmm >= 2f)
                {
                    // Every 2 s sends remaining and elapsed time; with RandomNight 150 and
                    // TimeNight 40.2, clients show "109".
                    photonView.RPC("OnGetTimeNight", PhotonTargets.All, RandomNight - TimeNight, TimeNight);

                    tmm = 0;
                }                


                // The night check below is a separate if, so it runs in this same frame right
                // after the switch and starts counting the night.
                if (TimeNight >= RandomNight)
                {
                    ModeTime = 1;
                    TimeNight = 0f;
                    photonView.RPC("OnStartNight", PhotonTargets.All);
                }
            }

            if (ModeTime == 1)
            {
                TimeNight += Time.deltaTime;
                tmm += Time.deltaTime;

                if (tmm >= 2f)
                {
                    photonView.RPC("OnGetTimeDay", PhotonTargets.All, 150 - TimeNight, TimeNight);

                    tmm = 0;
                }


                // Night always lasts 150 seconds, whatever the day length.
                if (TimeNight >= 150)
                {
                    ModeTime = 0;
                    TimeNight = 0f;
                    photonView.RPC("OnStartDay", PhotonTargets.All);
                }
            }









            // Counts 5 s while tmGet is 0, then starts GetTime by name.
            if (tmGet == 0)
            {
                tmDate += Time.deltaTime;

                if (tmDate >= 5)
                {
                    tmGet = 1;
                    tmDate = 0;

                    StartCoroutine("GetTime");
                }
            }
        }



        // Runs on every client: the axe hitboxes are on only while layer 0 plays a state tagged
        // "UdarYes". Both axes are set together, whichever one is visible.
        _ASI = _Animator.GetCurrentAnimatorStateInfo(0);

        if (_ASI.IsTag("UdarYes"))
        {
            gameObject.GetComponent<ControllerResourse>().Axe1.GetComponent<BoxCollider2D>().enabled = true;
            gameObject.GetComponent<ControllerResourse>().Axe2.GetComponent<BoxCollider2D>().enabled = true;
        }
        else if (_ASI.IsTag("UdarNo"))
        {
            gameObject.GetComponent<ControllerResourse>().Axe1.GetComponent<BoxCollider2D>().enabled = false;
            gameObject.GetComponent<ControllerResourse>().Axe2.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            gameObject.GetComponent<ControllerResourse>().Axe1.GetComponent<BoxCollider2D>().enabled = false;
            gameObject.GetComponent<ControllerResourse>().Axe2.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    void LateUpdate()
    {
        // LateUpdate runs after Update and FixedUpdate have moved the player, so the cameras
        // follow this frame's position; z = -10 keeps them in front of the 2D scene.
        if (Player != null)
        {
            _Camera.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, -10);
            _CameraMap.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, -10);
        }
    }


    void FixedUpdate()
    {

        if (IsMarket == false)
        {
            // Knob x moves along the player's right axis and knob y along its forward axis; there
            // is no delta-time factor, so the distance is per physics step.
            Player.transform.position += Player.transform.right * MoveImageJoy.rectTransform.anchoredPosition.x * speed;
            Player.transform.position += Player.transform.forward * MoveImageJoy.rectTransform.anchoredPosition.y * speed;
        }
        // Head rotation still applies while the market is open.
        rotateJoy.Rotate(Head, speedRot);

        _Animator.SetInteger("Use", Use);

        // The animator's "Bow" parameter is updated only for the first bow type.
        if (gameObject.GetComponent<ControllerResourse>().TypeBow == 0)
        {
            _Animator.SetInteger("Bow", BowInt);
        }

        // Bow mode 1 needs at least 1 wood and 1 stone. TypeBow 0 fires from spawnstrel for 1
        // each; TypeBow 1 needs more than 1 of each, fires from SpawnBullet and costs 2 each. With
        // TypeBow 1, 1 wood and 5 stone, nothing fires but BowInt stays 1.
        if (BowInt == 1)
        {
            tm += Time.deltaTime;

            if (tm >= 0.8f)
            {
                if (gameObject.GetComponent<ControllerResourse>().wood > 0 && gameObject.GetComponent<ControllerResourse>().stone > 0)
                {
                    if (gameObject.GetComponent<ControllerResourse>().TypeBow == 0)
                    {
                        SpawnStrel(Player.GetComponent<PhotonView>().ownerId, spawnstrel.transform.position, spawnstrel.transform.rotation);
                        gameObject.GetComponent<ControllerResourse>().wood -= 1;
                        gameObject.GetComponent<ControllerResourse>().stone -= 1;
                    }

                    if (gameObject.GetComponent<ControllerResourse>().TypeBow == 1)
                    {
                        if (gameObject.GetComponent<ControllerResourse>().wood > 1 && gameObject.GetComponent<ControllerResourse>().stone > 1)
                        {
                            SpawnStrel(Player.GetComponent<PhotonView>().ownerId, SpawnBullet.transform.position, SpawnBullet.transform.rotation);
                            gameObject.GetComponent<ControllerResourse>().wood -= 2;
                            gameObject.GetComponent<ControllerResourse>().stone -= 2;
                        }
                    }
                }
                else
                {
                    // Fails the outer resource check, so auto-fire stops and needs a new OnUse to
                    // start.
                    BowInt = 0;
                }

                tm = 0;
            }
        }

        // Bow mode 2 needs more than 1 stone and spends 2 stone per arrow from spawnstrel for
        // either bow type, with no wood cost.
        if (BowInt == 2)
        {
            tm += Time.deltaTime;

            if (tm >= 0.8f)
            {
                if (gameObject.GetComponent<ControllerResourse>().stone > 1)
                {
                    if (gameObject.GetComponent<ControllerResourse>().TypeBow == 0)
                    {
                        SpawnStrel(Player.GetComponent<PhotonView>().ownerId, spawnstrel.transform.position, spawnstrel.transform.rotation);
                        gameObject.GetComponent<ControllerResourse>().stone -= 2;
                    }

                    if (gameObject.GetComponent<ControllerResourse>().TypeBow == 1)
                    {
                        if (gameObject.GetComponent<ControllerResourse>().stone > 1)
                        {
                            SpawnStrel(Player.GetComponent<PhotonView>().ownerId, spawnstrel.transform.position, spawnstrel.transform.rotation);
                            gameObject.GetComponent<ControllerResourse>().stone -= 2;
                        }
                    }
                }
                else
                {
                    BowInt = 0;
                }

                tm = 0;
            }
        }


        // Gun cooldown: once OnUse fires, no second shot can follow until 0.8 s of physics time
        // pass.
        if (fireGun == 1)
        {
            guntm += Time.deltaTime;
            if (guntm >= 0.8f)
            {
                fireGun = 0;
                guntm = 0;
            }
        }
    }


    /// <summary>
    /// Picks the arrow prefab by TypeBow, instantiates it on the network by prefab name and writes
    /// the shooter's ownerId into its Strela component.
    /// </summary>
    void SpawnStrel(int ownerID, Vector3 _position, Quaternion _rotation)
    {
        GameObject _new_objStrel = null;

        if (GetComponent<ControllerResourse>().TypeBow == 0)
            _new_objStrel = PhotonNetwork.Instantiate(StrelaPrefab.name, _position, _rotation, 0);


        if (GetComponent<ControllerResourse>().TypeBow == 1)
            _new_objStrel = PhotonNetwork.Instantiate(StrelaPrefab2.name, _position, _rotation, 0);

        _new_objStrel.GetComponent<Strela>().IDowner = ownerID;
    }

    /// <summary>
    /// The shooter's client calls this, and PhotonNetwork.Instantiate shows the one bullet on every
    /// client.
    /// </summary>
    [PunRPC]
    void SpawnBullet1(int ownerID, Vector3 _position, Quaternion _rotation)
    {
        // Bullets reuse the Strela component to carry the shooter's ownerId.
        GameObject _new_objStrel = null;

        _new_objStrel = PhotonNetwork.Instantiate(BulletPrefab.name, _position, _rotation, 0);

        _new_objStrel.GetComponent<Strela>().IDowner = ownerID;
    }


    //enableHands
    //typeGun 0=Axe 1=Bow 2=Gun
    public void OnSmenWeapon()
    {
        // Hands are shown first; the gun branch hides them again.
        gameObject.GetComponent<ControllerResourse>().Hands.SetActive(true);


        // Does nothing unless a weapon is showing. It hides all weapons, stops use and bow fire
        // and dims the button, then shows the next weapon in the cycle.
        if (GetComponent<ControllerResourse>().Axe1.activeSelf || GetComponent<ControllerResourse>().Axe2.activeSelf || GetComponent<ControllerResourse>().Bow.activeSelf || GetComponent<ControllerResourse>().Bow2.activeSelf || GetComponent<ControllerResourse>().Gun.activeSelf)
        {
            UseBut.color = new Color(1, 1, 1, 0.5f);
            Use = 0;
            BowInt = 0;

            GetComponent<ControllerResourse>().Axe1.SetActive(false);
            GetComponent<ControllerResourse>().Axe2.SetActive(false);
            GetComponent<ControllerResourse>().Bow.SetActive(false);
            GetComponent<ControllerResourse>().Bow2.SetActive(false);
            GetComponent<ControllerResourse>().Gun.SetActive(false);

            // The doing flag stops a weapon chosen by one block from being changed again by the
            // next block in the same call. With typeGun 1 and GunYes 0, typeGun becomes 2 while
            // doing stays 0, so the axe block runs and the cycle skips straight to the axe.
            int doing = 0;

            if (typeGun == 0)
            {
                Use = 0;

                if (GetComponent<ControllerResourse>().TypeBow == 0)
                {
                    GetComponent<ControllerResourse>().Bow.SetActive(true);
                }
                if (GetComponent<ControllerResourse>().TypeBow == 1)
                {
                    GetComponent<ControllerResourse>().Bow2.SetActive(true);
                }


                typeGun = 1;
                doing = 1;
            }

            if (doing == 0)
            {
                if (typeGun == 1)
                {
                    if (GetComponent<ControllerResourse>().GunYes == 1)
                    {
                        gameObject.GetComponent<ControllerResourse>().Hands.SetActive(false);

                        GetComponent<ControllerResourse>().Gun.SetActive(true);
                        typeGun = 2;
                        doing = 1;
                    }
                    else
                    {
                        typeGun = 2;
                    }
                }
            }


            if (doing == 0)
            {
                if (typeGun == 2)
                {
                    if (GetComponent<ControllerResourse>().TypeAxe == 0)
                    {
                        GetComponent<ControllerResourse>().Axe1.SetActive(true);
                    }
                    if (GetComponent<ControllerResourse>().TypeAxe == 1)
                    {
                        GetComponent<ControllerResourse>().Axe2.SetActive(true);
                    }

                    typeGun = 0;
                    doing = 1;
                }
            }
        }
    }

    public void OnUse()
    {
        // Acts only while a weapon is showing; the button is full alpha when use is on and half
        // alpha when it is off.
        if (GetComponent<ControllerResourse>().Axe1.activeSelf || GetComponent<ControllerResourse>().Axe2.activeSelf || GetComponent<ControllerResourse>().Bow.activeSelf || GetComponent<ControllerResourse>().Bow2.activeSelf || GetComponent<ControllerResourse>().Gun.activeSelf)
        {
            if (typeGun == 0) //Axe
            {
                if (TypeUse == 0)
                {
                    // otmena stops a toggle that just turned on from being turned off again by the
                    // check below in the same call. Use turns on only when ModeItem is 0, but can
                    // turn off in any mode.
                    int otmena = 0;

                    if (Use == 0 && gameObject.GetComponent<ControllerResourse>().ModeItem == 0)
                    {
                        Use = 1;
                        UseBut.color = new Color(1, 1, 1, 1f);
                        otmena = 1;
                    }

                    if (otmena == 0)
                    {
                        if (Use == 1)
                        {
                            Use = 0;
                            UseBut.color = new Color(1, 1, 1, 0.5f);
                        }
                    }
                }
                if (TypeUse == 1)
                {
                    Use = 0;
                }

            }
            if (typeGun == 1) //Bow
            {
                // Switches bow mode between 0 and 1, and turns it on only with at least 1 wood and
                // 1 stone.
                int otmena = 0;

                if (BowInt == 0)
                {
                    if (gameObject.GetComponent<ControllerResourse>().wood > 0)
                    {
                        if (gameObject.GetComponent<ControllerResourse>().stone > 0)
                        {
                            UseBut.color = new Color(1, 1, 1, 1f);
                            BowInt = 1;
                            otmena = 1;
                        }
                    }
                }

                if (otmena == 0)
                {
                    if (BowInt == 1)
                    {
                        UseBut.color = new Color(1, 1, 1, 0.5f);
                        BowInt = 0;
                    }
                }
            }

            //Gun
            if (typeGun == 2)
            {
                // A shot needs the cooldown clear and more than 1 stone, and costs 2 stone.
                if (fireGun == 0)
                {
                    if (gameObject.GetComponent<ControllerResourse>().stone > 1)
                    {
                        SpawnBullet1(Player.GetComponent<PhotonView>().ownerId, SpawnBullet.transform.position, SpawnBullet.transform.rotation);
                        gameObject.GetComponent<ControllerResourse>().stone -= 2;

                        fireGun = 1;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Mode 0 opens the shop: movement stops, BuyManager's GetGold coroutine starts, and the
    /// player's visual, circle collider, HP component and HP bar are turned off. Mode 1 reverses
    /// this. ShopMarket is toggled on the ControllerHero found on the "NewCam" object, and
    /// MarketButton is hidden in both modes.
    /// </summary>
    public void OnMarket(int nm)
    {
        if (nm == 0)
        {
            IsMarket = true;


            _BuyManager.StartCoroutine("GetGold");

            Player.GetComponent<SyncPlayerRestart>().Player.SetActive(false);
            Player.GetComponent<SyncPlayerRestart>().gameObject.GetComponent<CircleCollider2D>().enabled = false;
            Player.GetComponent<SyncPlayerRestart>().gameObject.GetComponent<HP>().enabled = false;
            Player.GetComponent<SyncPlayerRestart>().HpBar.SetActive(false);

            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().ShopMarket.SetActive(true);
            MarketButton.SetActive(false);
        }

        if (nm == 1)
        {
            IsMarket = false;


            Player.GetComponent<SyncPlayerRestart>().Player.SetActive(true);
            Player.GetComponent<SyncPlayerRestart>().gameObject.GetComponent<CircleCollider2D>().enabled = true;
            Player.GetComponent<SyncPlayerRestart>().gameObject.GetComponent<HP>().enabled = true;
            Player.GetComponent<SyncPlayerRestart>().HpBar.SetActive(true);

            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().ShopMarket.SetActive(false);
            MarketButton.SetActive(false);
        }
    }


    /// <summary>
    /// Tab switcher: every tab is first set to its off sprite with its panel hidden, then only the
    /// tab for nm is turned on; a value outside 0 to 3 leaves all tabs off.
    /// </summary>
    public void OnSelectStore(int nm)
    {
        ImageSkins.sprite = SpriteSkinsOff;
        ImageMarket.sprite = SpriteMarketOff;
        ImageChoose.sprite = SpriteChooseOff;
        ImageChooseSkinsWeapon.sprite = SpriteChooseSkinsWeaponOff;

        ParentSkins.SetActive(false);
        ParentMarket.SetActive(false);
        ParentChoose.SetActive(false);
        ParentChooseWeapon.SetActive(false);

        if (nm == 0)
        {
            ImageSkins.sprite = SpriteSkinsOn;
            ParentSkins.SetActive(true);
        }

        if (nm == 1)
        {
            ImageMarket.sprite = SpriteMarketOn;
            ParentMarket.SetActive(true);
        }

        if (nm == 2)
        {
            ImageChoose.sprite = SpriteChooseOn;
            ParentChoose.SetActive(true);
        }
        if (nm == 3)
        {
            ImageChooseSkinsWeapon.sprite = SpriteChooseSkinsWeaponOn;
            ParentChooseWeapon.SetActive(true);
        }
    }



}
