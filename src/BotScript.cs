/*
 * Runs a networked bot as a state machine over Mode. On the owning client, LateUpdate runs the
 * branch for the current mode each frame: it turns and moves the transform in the 2D plane toward
 * TargetRes or Target, switches which held objects are shown, and spawns networked objects through
 * PhotonNetwork.Instantiate. Mode changes come from several places: Invoke timers call SetBuilds,
 * OnSmen and RestartBot, OnCollisionStay2D stops a walking bot at a resource, and the damage RPC
 * lowers _HP. FixedUpdate copies Use and Bow into the animator, and OnPhotonSerializeView streams
 * HP, score, name and visibility flags from the owner to remote copies.
 */
using UnityEngine;

public class BotScript : Photon.MonoBehaviour
{
    /// <summary>
    /// States read by the sequential if-blocks in LateUpdate, so a mode set by one block can be
    /// handled by a later block in the same frame.
    /// </summary>
    public enum Mode { GoResSelect, GoRotate, GoResWalk, GoResGet, GoBuild, GoAttack, GoChase , Builds}
    

       public Animator _AnimatorBot;
    /// <summary>
    /// Copied into the animator integers "Use" and "Bow" every FixedUpdate; LateUpdate sets them
    /// according to the current mode.
    /// </summary>
    public int Use, Bow;

    public PhotonView _photonView;
    public int Scores;

    /// <summary>
    /// Start alternates between this pool and alphavitGlas to build NickName.
    /// </summary>
    string alphavit = "bcdfghjklmnpqrstvxyz";
    string alphavitGlas = "aeiou";
    public string NickName;

    public Mode mode = Mode.GoResSelect;

    public GameObject Target;
    public GameObject TargetRes;

    public float tm = 0f;
    public float RandDob;

    /// <summary>
    /// Cooldown timer for StopCol, advanced only while in GoResWalk.
    /// </summary>
    public float tmk = 0f;

    /// <summary>
    /// Build tick timer for Mode.Builds; an object is placed once it exceeds 1.5 seconds.
    /// </summary>
    public float tmr = 0f;

    /// <summary>
    /// Arrow timer for GoChase; one arrow is fired per 0.8 seconds of accumulated time.
    /// </summary>
    public float tmb = 0f;


    public float SpeedRot, SpeedWalk;

    /// <summary>
    /// 0 lets a resource collision stop the walk; 1 blocks this until tmk passes 3 seconds in
    /// GoResWalk.
    /// </summary>
    public int StopCol = 0;

    /// <summary>
    /// Counts of non-null slots in Stones and Melnics, recomputed on each build tick.
    /// </summary>
    public int Countston, CountMelnic;

    /// <summary>
    /// Tag of the last chosen resource; RandomTrigger rerolls until it picks a different one.
    /// </summary>
    public string LastTag;

    public float _HP = 100;

    /// <summary>
    /// Used only for the angle check in GoRotate.
    /// </summary>
    public Quaternion targetRotaion;

    void Start()
    {
        // i alternates 0,1,0,1, so the name is built from a consonant followed by a vowel,
        // repeated.
        int i = 0;

       

        // Only the owner builds the name; remote copies receive it through OnPhotonSerializeView.
        if (_photonView.isMine)
        {
            alphavit = alphavit.ToLower();

       

            // With int arguments Random.Range excludes the upper bound, so the name is 5 to 10
            // characters long.
            for (int j = 0, max = Random.Range(5, 11); j < max; j++)
            {
                

                if (i == 0)
                {
                    NickName += alphavit[Random.Range(0, 19)];
                }
                else
                {
                    NickName += alphavitGlas[Random.Range(0, 5)];
                }

                i++;

                if (i > 1)
                {
                    i = 0;
                }

                if (j == 0)
                {
                    // Upper-casing after the first character gives a capital first letter; later
                    // characters are appended lower-case.
                    NickName = NickName.ToUpper();
                }
            }


            // IsBlockedMelnic starts true, so for the first 10 seconds a roll for "ML" in
            // SetBuilds falls back to stone.
            Invoke("RazblockMelnic", 10);
        }

        
    }

    /// <summary>
    /// When false, a build tick places nothing and only switches the bot back to the axe.
    /// </summary>
    public bool IsBuild = true;

    public void RazblockMelnic()
    {
        IsBlockedMelnic = false;
    }

    /// <summary>
    /// Called through Invoke after a delay; it does anything only if the bot is still in GoResWalk
    /// when the timer fires.
    /// </summary>
    public void SetBuilds()
    {

        // 0 or 1 with equal odds.
        int building = Random.Range(0, 2);

  
            if (mode == Mode.GoResWalk)
            {
                // Target rotation for the Builds pose: the current rotation turned 90 degrees
                // further about z.
                NewRot = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + 90);

                Axe1.SetActive(false);
                OB_Bow.SetActive(false);
                Hands.SetActive(true);

                if (building == 0)
                {
                    BlockStone.SetActive(true);

                    ThisSetBuilds = "ST";
           
                }

                if (building == 1)
                {
                    if (IsBlockedMelnic == false)
                    {
                        BlockMelnic.SetActive(true);

                        ThisSetBuilds = "ML";
                    }
                    else
                    {
                        BlockStone.SetActive(true);

                        ThisSetBuilds = "ST";
                    }
                }

              
                // From here the Builds branch of LateUpdate turns toward NewRot and places the
                // object on its next 1.5 second tick.
                mode = Mode.Builds;
                return;
            }

      
    }

    public string ThisSetBuilds;

    public Quaternion NewRot;

    public BoxCollider2D _boxCollider2D;

    public AnimatorStateInfo ASI;

    /// <summary>
    /// Invoked 15 seconds after a death is detected in LateUpdate; it restores HP and shows the
    /// head objects and hand collider again.
    /// </summary>
    public void RestartBot()
    {
        _HP = 100;


        TwoParentHead.SetActive(true);
        ParentNameHead.SetActive(true);
        circleCollider2DHand.enabled = true;
    }

    public GameObject TwoParentHead, ParentNameHead;

    public CircleCollider2D circleCollider2DHand;

    void LateUpdate()
    {
        if (_photonView.isMine)
        {
             

            // TwoParentHead.activeSelf acts as a one-shot flag, so RestartBot is scheduled only
            // once per death even though this check runs every frame.
            if (_HP <= 0)
            {
                if (TwoParentHead.activeSelf == true)
                {
                    Invoke("RestartBot", 15);
                    TwoParentHead.SetActive(false);
                    circleCollider2DHand.enabled = false;

                    ParentNameHead.SetActive(false);
                }
            }
            else
            {

                // Shows the hidden objects again whenever HP is positive, including after
                // RestartBot or after a stream update.
                if (TwoParentHead.activeSelf == false)
                {
                    TwoParentHead.SetActive(true);
                    circleCollider2DHand.enabled = true;

                    ParentNameHead.SetActive(true);
                }
                
            }

            // While dead the bot is held in GoResSelect, and none of the mode branches below run
            // until HP is above zero.
            if (_HP <= 0)
            {
                mode = Mode.GoResSelect;
               
            }
            else
            {
                // The hit collider is enabled only while the layer-0 animator state is tagged
                // "UdarYes"; every other state turns it off.
                ASI = _AnimatorBot.GetCurrentAnimatorStateInfo(0);

                if (ASI.IsTag("UdarYes"))
                {
                    _boxCollider2D.enabled = true;
                }
                else if (ASI.IsTag("UdarNo"))
                {
                    _boxCollider2D.enabled = false;
                }
                else
                {
                    _boxCollider2D.enabled = false;
                }

           


                if (mode == Mode.Builds)
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, NewRot, SpeedRot * Time.deltaTime);

               
                    // Time keeps adding up across frames; the tick below resets it to 0 once it
                    // passes 1.5 seconds.
                    tmr += Time.deltaTime;

                    if (tmr > 1.5f)
                    {
                        tmr = 0;


                        if (ThisSetBuilds == "ML")
                        {

                            // Destroyed Unity objects compare equal to null, so their slots count
                            // as free here.
                            int counts = 0;

                                for (int i = 0; i < Melnics.Length; i++)
                                {
                                    if (Melnics[i] != null)
                                    {
                                        counts++;
                                    }
                                }


                            CountMelnic = counts;

                            // At most 5 tracked "ML" objects; at the cap the bot just goes back to
                            // the axe.
                            if (CountMelnic < 5)
                            {
                                if (IsBuild == true)
                                {
                                    // Spawned over the network from the prefab name at the shown
                                    // block's pose, in interest group 0.
                                    GameObject Melnic =  PhotonNetwork.Instantiate(PrefabMelnic.name, BlockMelnic.transform.position, BlockMelnic.transform.rotation, 0);
                                    // Gives the spawned object's RotateAddPoint a reference to
                                    // this bot.
                                    Melnic.GetComponent<RotateAddPoint>().botScript = GetComponent<BotScript>();



                                    // Stored in the first free slot; if no slot is null the object
                                    // is created but not tracked.
                                    for (int i = 0; i < Melnics.Length; i++)
                                    {
                                        if (Melnics[i] == null)
                                        {
                                            Melnics[i] = Melnic;

                                            break;
                                        }
                                    }

                                }
                            else
                            {

                                Hands.SetActive(false);
                                BlockStone.SetActive(false);
                                BlockMelnic.SetActive(false);
                                OB_Bow.SetActive(false);

                                Axe1.SetActive(true);


                            }

                            }
                            else
                            {
                                Hands.SetActive(false);
                                BlockStone.SetActive(false);
                                BlockMelnic.SetActive(false);
                                OB_Bow.SetActive(false);

                                Axe1.SetActive(true);
                            }

                        }
                       



                        if (ThisSetBuilds == "ST")
                        {



                            int counts = 0;

                            for (int i = 0; i < Stones.Length; i++)
                            {
                                if (Stones[i] != null)
                                {
                                    counts++;
                                }
                            }


                            Countston = counts;

                            // At most 10 tracked stones.
                            if (Countston < 10)
                            {
                                if (IsBuild == true)
                                {
                                    GameObject Stone = PhotonNetwork.Instantiate(PrefabStone.name, BlockStone.transform.position, BlockStone.transform.rotation, 0);



                                    for (int i = 0; i < Stones.Length; i++)
                                    {
                                        if (Stones[i] == null)
                                        {
                                            Stones[i] = Stone;

                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    Hands.SetActive(false);
                                    BlockStone.SetActive(false);
                                    BlockMelnic.SetActive(false);
                                    OB_Bow.SetActive(false);

                                    Axe1.SetActive(true);
                                }
                            }
                        }

                        // Runs after either build attempt, so each Builds episode places at most
                        // one object and then walks again.
                        Hands.SetActive(false);
                        BlockStone.SetActive(false);
                        BlockMelnic.SetActive(false);
                        OB_Bow.SetActive(false);

                        Axe1.SetActive(true);
                        mode = Mode.GoResWalk;
                    }

                   
                }

                // Clears Target, Use and Bow and picks Wood, Stone or Food at random as the next
                // resource.
                if (mode == Mode.GoResSelect)
                {
                    BlockStone.SetActive(false);
                    BlockMelnic.SetActive(false);
                    OB_Bow.SetActive(false);
                    Hands.SetActive(false);
                    Axe1.SetActive(true);

                    Target = null;
                    Use = 0;
                    Bow = 0;

                    int resource = Random.Range(0, 3);

                   

                    if (resource == 0)
                    {
                        LastTag = "Wood";
                        // The first tagged object found is the starting guess; the loop replaces
                        // it with any closer one, leaving the nearest in TargetRes.
                        TargetRes = GameObject.FindGameObjectWithTag("Wood");
                        foreach (GameObject hp in GameObject.FindGameObjectsWithTag("Wood"))
                        {
                            if (Vector2.Distance(transform.position, hp.transform.position) < Vector2.Distance(transform.position, TargetRes.transform.position))
                            { TargetRes = hp; }

                        }
                    }
                    if (resource == 1)
                    {
                        LastTag = "Stone";
                        TargetRes = GameObject.FindGameObjectWithTag("Stone");
                        foreach (GameObject hp in GameObject.FindGameObjectsWithTag("Stone"))
                        {
                            if (Vector2.Distance(transform.position, hp.transform.position) < Vector2.Distance(transform.position, TargetRes.transform.position))
                            { TargetRes = hp; }

                        }
                    }

                    if (resource == 2)
                    {
                        LastTag = "Food";
                        TargetRes = GameObject.FindGameObjectWithTag("Food");
                        foreach (GameObject hp in GameObject.FindGameObjectsWithTag("Food"))
                        {
                            if (Vector2.Distance(transform.position, hp.transform.position) < Vector2.Distance(transform.position, TargetRes.transform.position))
                            { TargetRes = hp; }

                        }
                    }







                    // SetBuilds fires 0.5 to 5 seconds later and only acts if the bot is still
                    // walking then.
                    Invoke("SetBuilds", Random.Range(0.5f, 5));




                    // The GoResWalk block below also runs in this same frame.
                    mode = Mode.GoResWalk;
                }

                if (mode == Mode.GoResWalk)
                {
                    BlockStone.SetActive(false);
                    BlockMelnic.SetActive(false);
                    Hands.SetActive(false);
                    OB_Bow.SetActive(false);

                    Axe1.SetActive(true);
                    Target = null;



                    // After a resource collision, a new stop is allowed only after more than 3
                    // seconds of walking.
                    if (StopCol == 1)
                    {
                        tmk += Time.deltaTime;

                        if (tmk > 3)
                        {
                            StopCol = 0;
                            tmk = 0;
                        }
                    }


                    Use = 0;
                    Vector3 vectorToEnemy = TargetRes.transform.position - transform.position;
                    // LookRotation with Vector3.forward as forward and the direction as up points
                    // transform.up at the resource; the Euler line then keeps only the z angle.
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, vectorToEnemy), SpeedRot * Time.deltaTime);
                    transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z);

                    // Moves along transform.up at SpeedWalk units per second and pins z to 0.
                    transform.position = transform.position + transform.up * SpeedWalk * Time.deltaTime;
                    transform.position = new Vector3(transform.position.x, transform.position.y, 0);
                }

                // Stands still facing the resource with Use set to 1; OnSmen ends this state 5 to
                // 10 seconds after the collision.
                if (mode == Mode.GoResGet)
                {
                    BlockStone.SetActive(false);
                    BlockMelnic.SetActive(false);
                    Hands.SetActive(false);
                    OB_Bow.SetActive(false);

                    Axe1.SetActive(true);
                    Target = null;
                    Vector3 vectorToEnemy = TargetRes.transform.position - transform.position;
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, vectorToEnemy), SpeedRot * Time.deltaTime);


                    Use = 1;
                }

                if (mode == Mode.GoRotate)
                {
                    Target = null;
                    Use = 0;

                    Vector3 vectorToEnemy = TargetRes.transform.position - transform.position;



                    // Built with the direction as the forward axis; it is used only for the angle
                    // check below.
                    targetRotaion = Quaternion.LookRotation(TargetRes.transform.position - transform.position);
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, vectorToEnemy), SpeedRot * Time.deltaTime);
                    transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z);



                    // When the angle is under 125 degrees, the bot schedules SetBuilds 1 to 5
                    // seconds later and walks; the mode change stops any further Invoke from this
                    // block.
                    if (Quaternion.Angle(transform.rotation, targetRotaion) < 125f)
                    {
                        Invoke("SetBuilds", Random.Range(1f, 5f));

                        mode = Mode.GoResWalk;
                    }



                }

                // Needs Target to be set; it chases with the same turn-and-move step as GoResWalk.
                if (mode == Mode.GoChase)
                {
                    Vector3 vectorToEnemy2 = Target.transform.position - transform.position;
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, vectorToEnemy2), SpeedRot * Time.deltaTime);
                    transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z);

                    transform.position = transform.position + transform.up * SpeedWalk * Time.deltaTime;
                    transform.position = new Vector3(transform.position.x, transform.position.y, 0);



                    // Within 2 units it swings the axe. Between 2 and 6 units it shows the bow and
                    // fires, for example at 4 units it fires one arrow per 0.8 seconds.
                    if (Vector2.Distance(transform.position, Target.transform.position) < 2)
                    {
                        BlockStone.SetActive(false);
                        BlockMelnic.SetActive(false);
                        Hands.SetActive(false);
                        OB_Bow.SetActive(false);
                        Axe1.SetActive(true);
                        Bow = 0;
                        Use = 1;
                    }
                    else
                    {
                        BlockStone.SetActive(false);
                        BlockMelnic.SetActive(false);
                        Hands.SetActive(false);
                        Axe1.SetActive(false);
                        OB_Bow.SetActive(true);
                        Bow = 1;
                        Use = 1;

                        tmb += Time.deltaTime;

                        if (tmb >= 0.8f)
                        {
           
                                SpawnStrel(spawnstrel.transform.position, spawnstrel.transform.rotation);

                            tmb = 0;
                        }
                    }

                    // Beyond 6 units it gives up the target and picks a resource again.
                    if (Vector2.Distance(transform.position, Target.transform.position) > 6)
                    {
                        Target = null;
                        mode = Mode.GoResSelect;
                    }
                }

                // The target must carry an HP component; once that reaches 0 or below, the bot
                // goes back to resource selection.
                if (Target != null && Target.GetComponent<HP>()._HP <= 0)
                {
                    Target = null;
                    mode = Mode.GoResSelect;
                }
            }
        }
    }

    public GameObject Axe1, Axe2;

    public GameObject BlockWood, BlockStone, BlockMelnic,Tower, Hands, OB_Bow;

    public GameObject PrefabStone, PrefabMelnic;

    public bool IsBlockedMelnic = true;

    public GameObject[] Melnics, Stones;


    public GameObject spawnstrel;
    public GameObject PrefabStrela;

    /// <summary>
    /// Spawns an arrow over the network and sets IsBotStrela on its Strela component.
    /// </summary>
    void SpawnStrel(Vector3 _position, Quaternion _rotation)
    {

       


        GameObject Melnic = PhotonNetwork.Instantiate(PrefabStrela.name, _position, _rotation, 0);

        Melnic.GetComponent<Strela>().IsBotStrela = true;

    }

    /// <summary>
    /// Only the owner drives the animator parameters; remote animators are left to whatever syncs
    /// them elsewhere.
    /// </summary>
    void FixedUpdate()
    {
        if (_photonView.isMine)
        {

            _AnimatorBot.SetInteger("Use", Use);

            _AnimatorBot.SetInteger("Bow", Bow);

        }
    }

    #region PhotonMethod

    //Отправляем или получаем данные по сети.

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The write order must match the reads below, as float, int, string, bool, bool, bool; the
        // casts depend on it.
        if (stream.isWriting)
        {
            stream.SendNext(_HP);
            stream.SendNext(Scores);
            stream.SendNext(NickName);
            stream.SendNext(TwoParentHead.activeSelf);
            stream.SendNext(ParentNameHead.activeSelf);
            stream.SendNext(circleCollider2DHand.enabled);
        }
        else
        {
            // Remote copies take the owner's values, so any HP change made locally on a non-owner
            // is overwritten by the next update.
            _HP = (float)stream.ReceiveNext();
            Scores = (int)stream.ReceiveNext();
            NickName = (string)stream.ReceiveNext();

            TwoParentHead.SetActive((bool)stream.ReceiveNext());
            ParentNameHead.SetActive((bool)stream.ReceiveNext());
            circleCollider2DHand.enabled = (bool)stream.ReceiveNext();

        }
    }
    #endregion

    public void OnCollisionStay2D(Collision2D collision)
    {
        // Only the owner reacts to contact.
        if (_photonView.isMine)
        { 

        if (collision.gameObject.tag == "Wood" || collision.gameObject.tag == "Food" || collision.gameObject.tag == "Stone")
        {

            // Only a walking bot with the cooldown clear stops, and the touched object becomes
            // TargetRes in place of the searched one.
            if (mode == Mode.GoResWalk && StopCol == 0)
            {
                TargetRes = collision.gameObject;
                mode = Mode.GoResGet;

                // OnSmen later moves the bot to GoRotate with a different resource type.
                Invoke("OnSmen", Random.Range(5f, 10f));
                // Stops repeated Invoke calls while the contact lasts over many frames.
                StopCol = 1;
            }
        }
        }
    }

    /// <summary>
    /// Picks a resource type different from LastTag, then turns toward it in GoRotate.
    /// </summary>
    public void OnSmen()
    {
        RandomTrigger();

        mode = Mode.GoRotate;
    }

    [PunRPC]
    public void OnDamageMePlayer(float damage)
    {
        // Rejects NaN, infinite and negative damage so that HP can only go down by a finite
        // amount.
        if (float.IsNaN(damage) || float.IsInfinity(damage) || damage < 0f)
        {
            return;
        }

        // HP may go below zero; the owner's LateUpdate handles the death on its next frame.
        _HP -= damage;

       
    }

    public void RandomTrigger()
    {
        // Snapshot of the current tag that the reroll loop compares against.
        string LastTags = LastTag;

        int resource = -1;

       // The loop always runs at least once, because LastTags starts equal to LastTag. It exits on
       // the first roll that changes the tag, which leaves resource at 0 to 2.
       while ( LastTags == LastTag)
        {
            resource = Random.Range(0, 3);

            if (resource == 0)
            {
                LastTag = "Wood";
               
            }
            if (resource == 1)
            {
                LastTag = "Stone";
              
            }

            if (resource == 2)
            {
                LastTag = "Food";
               
            }
        }
        

        // The same nearest-object search as in GoResSelect, run for the newly chosen tag.
        if (resource == 0)
        {
            LastTag = "Wood";
            TargetRes = GameObject.FindGameObjectWithTag("Wood");
            foreach (GameObject hp in GameObject.FindGameObjectsWithTag("Wood"))
            {
                if (Vector2.Distance(transform.position, hp.transform.position) < Vector2.Distance(transform.position, TargetRes.transform.position))
                { TargetRes = hp; }

            }
        }
        if (resource == 1)
        {
            LastTag = "Stone";
            TargetRes = GameObject.FindGameObjectWithTag("Stone");
            foreach (GameObject hp in GameObject.FindGameObjectsWithTag("Stone"))
            {
                if (Vector2.Distance(transform.position, hp.transform.position) < Vector2.Distance(transform.position, TargetRes.transform.position))
                { TargetRes = hp; }

            }
        }

        if (resource == 2)
        {
            LastTag = "Food";
            TargetRes = GameObject.FindGameObjectWithTag("Food");
            foreach (GameObject hp in GameObject.FindGameObjectsWithTag("Food"))
            {
                if (Vector2.Distance(transform.position, hp.transform.position) < Vector2.Distance(transform.position, TargetRes.transform.position))
                { TargetRes = hp; }

            }
        }
    }
}
