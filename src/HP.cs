/*
 * Tracks a player's health and armor, draws them on a floating name bar, and handles hits, kills
 * and gold rewards over Photon. Awake attaches the bar and, on the master client, may spawn two
 * bots. Start strips LeaveRoom from instances that start after the shared controller already holds
 * an axe, and the trigger handlers later treat a present LeaveRoom as the mark of the local
 * player. The owning client runs regeneration and drain in Update, hands its weapon and block
 * objects to the controllers on the NewCam object, and streams _HP, Armor and Scores to the
 * others. Hits arrive through OnDamageMe, and kills are announced through OnRPCKill and paid
 * through OnRPCGold and AddGold.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class HP : Photon.MonoBehaviour
{
	/// <summary>
	/// Health on a 0 to 100 scale: regeneration clamps it at 100, and the bar is drawn _HP times
	/// 1.09 wide, so full health is 109 units wide.
	/// </summary>
	public float _HP = 100;
    /// <summary>
    /// While above zero, armor absorbs whole hits in OnDamageMe; it regenerates only from level 14
    /// and is capped at 100.
    /// </summary>
    public int Armor = 0;
    /// <summary>
    /// On the owner it is copied from controllerResourse.points every frame, then streamed to the
    /// other clients.
    /// </summary>
    public int Scores = 0;
    public GameObject HpBar;
    /// <summary>
    /// After Awake this is the same object as HpBar, now parented under the bar canvas.
    /// </summary>
    public GameObject HpBarInst;
    public Image ImageBar;
    public Image ImageBarArmor;
    public GameObject Axe1;
    public GameObject Axe2;
    public GameObject Bow;
    public GameObject Bow2;
    public GameObject Gun;
    public GameObject BlockPechenko;
    public GameObject BlockApple;
    public GameObject BlockStar;
    public GameObject BlockWood;
    public GameObject BlockStone;
    public GameObject BlockMelnic;
    public GameObject BlockTower;
    public GameObject BlockFarm;
    public GameObject BlockZabor;
    public GameObject BlockBonFire;
    public GameObject SpawnStrela;
    public GameObject SpawnBullet;
    public GameObject Hands;
    /// <summary>
    /// Instance IDs of this player's own axes, refreshed every frame on the owner so the trigger
    /// handlers can ignore hits from them.
    /// </summary>
    public int IdAxe1 = 0;
    public int IdAxe2 = 0;
    /// <summary>
    /// Set in Start. AddGold shows gold through it, and an attacker's trigger handling adds
    /// countAge to the attacker's copy.
    /// </summary>
    public ControllerResourse _ControllerResourse;
    public int ThisIdVieW = 0;
    public int ThisIdVieWPrin = 0;
    /// <summary>
    /// Gate for the kill bonus in OnTriggerEnter2D: the bonus is given only while this is 0, and
    /// giving it sets it to 1.
    /// </summary>
    public int oneotpr = 0;
    public string ClanName;
	public string DeviceId;
    public GameObject Head;
    public int WaterStop = 0;
    public int ThisLevel = 0;
    /// <summary>
    /// Seconds accumulated toward the next 5-point armor gain.
    /// </summary>
    public float tmArmReg = 0;
    /// <summary>
    /// 1 while inside a BonFire trigger, which switches on regeneration in Update.
    /// </summary>
    int GoRegen = 0;
    public string Message;
    /// <summary>
    /// Found in Awake on the owner only; the owner's Update reads points from it.
    /// </summary>
    public ControllerResourse controllerResourse;
    public GameObject PrefabBot;
    /// <summary>
    /// Bots spawned by this component on the master client, removed one at a time by OnDestroyBot.
    /// </summary>
    public GameObject Bot1;
    public GameObject Bot2;

    void Awake()
	{
		// newBar refers to the assigned HpBar object itself rather than a copy, so reparenting
		// moves that very bar under the canvas tagged CanvasBarName.
		GameObject newBar = HpBar;
		newBar.transform.SetParent (GameObject.FindWithTag ("CanvasBarName").transform);
		// The bar follows this player's transform.
		newBar.GetComponent<HPBarPosition> ().ObjectPositions = transform;
        if (photonView.isMine)
        {
            // Only the owning client links the bar back to this HP component and looks up the
            // shared resource controller.
            newBar.GetComponent<HPBarPosition>()._hp = GetComponent<HP>();

            controllerResourse = GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>();

            {
                {
                    // Only the master client spawns bots, and only while at most 10 objects tagged
                    // PlayerGame exist; with 11, none are spawned.
                    if (PhotonNetwork.isMasterClient == true)
                    {
                        GameObject[] NumUser = GameObject.FindGameObjectsWithTag("PlayerGame");
                        int GoNext;
                        if (NumUser.Length <= 10)
                        {
                            GoNext = 1;
                        }
                        else
                        {
                            GoNext = 0;
                        }
                        if (GoNext == 1)
                        {
                            // The Tutorial scene never gets bots. Integer Random.Range excludes
                            // its maximum, so x runs from -67 to 37 and y from -47 to 13.
                            if (SceneManager.GetActiveScene().name != "Tutorial")
                            {
                                Bot1 = PhotonNetwork.Instantiate(PrefabBot.name, new Vector2(Random.Range(-67, 38), Random.Range(-47, 14)), PrefabBot.transform.rotation, 0);
                                Bot2 = PhotonNetwork.Instantiate(PrefabBot.name, new Vector2(Random.Range(-67, 38), Random.Range(-47, 14)), PrefabBot.transform.rotation, 0);
                            }
                        }
                    }
                }
            }
        }
        // In GoGame 0 the nickname comes from the Photon owner, in GoGame 1 from the locally saved
        // nickname; any other value leaves the text unchanged.
        if (PlayerPrefs.GetInt("GoGame") == 0)
        {
            newBar.GetComponent<HPBarPosition>().TextNickName.text = photonView.owner.NickName;
        }
        if (PlayerPrefs.GetInt("GoGame") == 1)
        {
            newBar.GetComponent<HPBarPosition>().TextNickName.text = PlayerPrefs.GetString("NickName");
        }
        ImageBar = newBar.GetComponent<HPBarPosition> ().ImageBar;
        ImageBarArmor = newBar.GetComponent<HPBarPosition>().ImageBarArmor;
        HpBarInst = newBar;
		// SyncActive receives the armor bar's parent from the bar that was just attached.
		GetComponent<SyncActive> ().ParentImageArmor = HpBarInst.GetComponent<HPBarPosition> ().ImageBarArmorParent;
        if (this.gameObject.GetComponent<SyncPlayerRestart>() != null)
        {
            // HpBar is filled only when it is empty, so an existing reference is kept.
            if (this.gameObject.GetComponent<SyncPlayerRestart>().HpBar == null)
            {
                this.gameObject.GetComponent<SyncPlayerRestart>().HpBar = newBar;
            }
        }
    }

    /// <summary>
    /// Removes at most one bot per call, Bot1 first. When Bot1 exists it is announced and
    /// destroyed, and Bot2 is left for a later call.
    /// </summary>
    public void OnDestroyBot()
    {
        int activ = 0;

        if (Bot1 != null)
        {
            // The disconnect notice goes to every client through OnRPCKill, in a language chosen
            // from the device's system language, with English as the fallback.
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                OnRPCKill(Bot1.GetComponent<BotScript>().NickName + " отключился!");
            }
            else if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                OnRPCKill(Bot1.GetComponent<BotScript>().NickName + " desconecto!");
            }
            else if (Application.systemLanguage == SystemLanguage.Ukrainian)
            {
                OnRPCKill(Bot1.GetComponent<BotScript>().NickName + " відключивши!");
            }
            else if (Application.systemLanguage == SystemLanguage.Polish)
            {
                OnRPCKill(Bot1.GetComponent<BotScript>().NickName + " desligado!");
            }
            else
            {
                OnRPCKill(Bot1.GetComponent<BotScript>().NickName + " disconnected!");
            }
            activ = 1;
            PhotonNetwork.Destroy(Bot1);
        }
        // Bot2 is handled only when Bot1 was absent in this call.
        if (activ == 0 && Bot2 != null)
        {
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                OnRPCKill(Bot2.GetComponent<BotScript>().NickName + " отключился!");
            }
            else if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                OnRPCKill(Bot2.GetComponent<BotScript>().NickName + " desconecto!");
            }
            else if (Application.systemLanguage == SystemLanguage.Ukrainian)
            {
                OnRPCKill(Bot2.GetComponent<BotScript>().NickName + " відключивши!");
            }
            else if (Application.systemLanguage == SystemLanguage.Polish)
            {
                OnRPCKill(Bot2.GetComponent<BotScript>().NickName + " desligado!");
            }
            else
            {
                OnRPCKill(Bot2.GetComponent<BotScript>().NickName + " disconnected!");
            }
            PhotonNetwork.Destroy(Bot2);
        }
    }

    void Start()
	{
        // The view ID is recorded only in GoGame 0.
        if (PlayerPrefs.GetInt("GoGame") == 0)
        {
            ThisIdVieW = photonView.viewID;
        }
        GameObject Cam = GameObject.FindWithTag("NewCam").gameObject;
        // An instance that starts after the shared ControllerResourse already holds an Axe1 loses
        // its LeaveRoom component in GoGame 0 and has its axes' OnTrigger scripts disabled. The
        // water and market handlers below then skip it, because they require LeaveRoom.
        if (Cam.GetComponent<ControllerResourse>().Axe1 != null)
        {
            if (PlayerPrefs.GetInt("GoGame") == 0)
            {
                Destroy(gameObject.GetComponent<LeaveRoom>());
                Axe1.GetComponent<OnTrigger>().enabled = false;
                Axe2.GetComponent<OnTrigger>().enabled = false;
            }
        }
        else if (_ControllerResourse == null)
        {
            _ControllerResourse = Cam.GetComponent<ControllerResourse> ();
        }
	}

    void Update()
    {
        {
            // Bar widths update on every instance, since remote instances receive synced _HP and
            // Armor; for example, 50 armor draws 54.5 units.
            ImageBar.rectTransform.sizeDelta = new Vector2(_HP * 1.09f, ImageBar.rectTransform.sizeDelta.y);
            ImageBarArmor.rectTransform.sizeDelta = new Vector2(Armor * 1.09f, ImageBarArmor.rectTransform.sizeDelta.y);
        }
        if (photonView.isMine)
        {
            Scores = controllerResourse.points;
            // Near a bonfire HP rises by 1.5 per second; once it reaches 100 it is set back to 100
            // before the drain below.
            if (GoRegen == 1)
            {
                if (_HP < 100)
                {
                    _HP += Time.deltaTime * 1.5f;
                }
                else
                {
                    _HP = 100;
                }
            }
            // The drain of one fifteenth of a point per second (4 HP a minute) runs every frame,
            // even beside a bonfire. Net regeneration there is about 1.43 per second, and HP
            // settles just under 100.
            _HP -= Time.deltaTime / 15;
            // From level 14, armor below 100 gains 5 every 10 seconds. For example, 98 becomes 103
            // and is clamped to 100 by the next check in the same frame.
            if (ThisLevel >= 14)
            {
                if (Armor < 100)
                {
                    tmArmReg += Time.deltaTime;
                    if (tmArmReg >= 10f)
                    {
                        Armor += 5;
                        tmArmReg = 0f;
                    }
                }
                if (Armor > 100)
                {
                    Armor = 100;
                }
            }
            // A clan shows as "[name]"; an empty clan clears the text.
            if (ClanName != string.Empty)
            {
                HpBarInst.GetComponent<HPBarPosition>().TextClan.text = "[" + ClanName + "]";
            }
            if (ClanName == string.Empty)
            {
                HpBarInst.GetComponent<HPBarPosition>().TextClan.text = ClanName;
            }

            // Own axe IDs are tracked so that OnTriggerEnter2D ignores this player's own swings.
            if (IdAxe1 != Axe1.GetInstanceID())
            {
                IdAxe1 = Axe1.GetInstanceID();
            }
            if (IdAxe2 != Axe2.GetInstanceID())
            {
                IdAxe2 = Axe2.GetInstanceID();
            }

            // Each frame, every empty slot on the NewCam controllers is filled with this player's
            // object. Filled slots are left alone, so whichever owner fills a slot first keeps it.
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().spawnstrel == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().spawnstrel = SpawnStrela;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().SpawnBullet == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().SpawnBullet = SpawnBullet;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Bow == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Bow = Bow;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Hands == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Hands = Hands;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Gun == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Gun = Gun;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Bow2 == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Bow2 = Bow2;
            }
            // Axes handed to the shared controller are marked NoMy on their OnTrigger.
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe1 == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe1 = Axe1;
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe1.GetComponent<OnTrigger>().NoMy = true;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe2 == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe2 = Axe2;
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe2.GetComponent<OnTrigger>().NoMy = true;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockPechenko == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockPechenko = BlockPechenko;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockTower == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockTower = BlockTower;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockFarm == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockFarm = BlockFarm;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockZabor == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockZabor = BlockZabor;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockApple == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockApple = BlockApple;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockStar == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockStar = BlockStar;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockWood == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockWood = BlockWood;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockStone == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockStone = BlockStone;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockBonFire == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockBonFire = BlockBonFire;
            }
            if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockMelnic == null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockMelnic = BlockMelnic;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other2D)
    {
        // Regeneration stays on until OnTriggerExit2D clears GoRegen.
        if (other2D.gameObject.tag == "BonFire")
        {
            GoRegen = 1;
        }
        // Water drops the hero's speed to 0.00055, and OnTriggerExit2D restores 0.001. Only the
        // instance that still has LeaveRoom changes it.
        if (other2D.gameObject.tag == "WaterStopping")
        {
            if (GetComponent<LeaveRoom>() != null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().speed = 0.00055f;
                WaterStop = 1;
            }
        }
        // The market button is shown only for the instance that has LeaveRoom and is hidden again
        // on exit.
        if (other2D.gameObject.tag == "Market")
        {
            if (GetComponent<LeaveRoom>() != null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().MarketButton.SetActive(true);
            }
        }
        // For another player's Axe1 with OneUdar 1, the attacker's controller is credited 20
        // countAge when a 15-point hit would take positive HP to zero or below. At 12 HP (12 - 15
        // = -3) it credits; at 20 HP it does not.
        if (other2D.gameObject.tag == "Axe1")
        {
            if (other2D.gameObject.GetInstanceID() != IdAxe1)
            {
                if (other2D.gameObject.GetComponent<OnTrigger>())
                {
                    if (other2D.gameObject.GetComponent<OnTrigger>().OneUdar == 1)
                    {
                        if (_HP > 0 && _HP - 15 <= 0)
                        {
                            if (oneotpr == 0)
                            {
                                // Every link from the axe to its owner's controller is checked
                                // first. If any link is missing, no credit is given, but oneotpr
                                // is still set.
                                if (other2D.gameObject.GetComponent<OnTrigger>() && other2D.gameObject.GetComponent<OnTrigger>().Player && other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>() && other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>()._ControllerResourse)
                                {
                                    other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>()._ControllerResourse.countAge += 20f;
                                }
                                oneotpr = 1;
                            }
                        }
                    }
                }
            }
        }
        // Axe2 follows the same rule with a 20-point threshold and no OneUdar check; for example,
        // 18 HP credits and 25 HP does not.
        if (other2D.gameObject.tag == "Axe2")
        {
            if (other2D.gameObject.GetInstanceID() != IdAxe2)
            {
                if (_HP > 0 && _HP - 20 <= 0)
                {
                    if (oneotpr == 0)
                    {
                        if (other2D.gameObject.GetComponent<OnTrigger>() && other2D.gameObject.GetComponent<OnTrigger>().Player && other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>() && other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>()._ControllerResourse)
                        {
                            other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>()._ControllerResourse.countAge += 20f;
                        }
                        oneotpr = 1;
                    }
                }
            }
        }
    }

    [PunRPC]
    public void checkN(int n)
    {
        // Forwards the night value to the local ControllerHero.
        GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().CheckNight(n);
    }

    [PunRPC]
	void OnDamageMe(int _damage, int ownerid, int owneridEnemy, string _namePlayer, float _distance, Vector3 _enemyPos)
    {
        // The kill test reads the HP of the player held by the NewCam ControllerHero, not this
        // component's _HP, and runs only while Armor is zero or below. Trace: Armor 0, HP 10,
        // damage 15 gives a kill notice and 2 to 4 gold to the enemy; HP becomes -5, and the owner
        // of ownerid is paid 5 gold.
        if (Armor <= 0 && GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP - _damage <= 0)
        {
            // KolGold is 2, 3 or 4, since integer Random.Range excludes its maximum. It goes by
            // RPC to the owner of each PlayerGame object whose ownerId equals owneridEnemy.
            int KolGold = Random.Range(2, 5);
            foreach (GameObject killer in GameObject.FindGameObjectsWithTag("PlayerGame"))
            {
                if (killer.GetComponent<PhotonView>().ownerId == owneridEnemy)
                {
                    killer.GetComponent<PhotonView>().RPC("OnRPCGold", killer.GetComponent<PhotonView>().owner, KolGold);
                }
            }
            // The kill line is broadcast through OnRPCKill in a language chosen from the system
            // language, with English as the fallback.
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                OnRPCKill("'" + _namePlayer + "' УБИЛ '" + PhotonNetwork.playerName + "'");
            }
            else if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                OnRPCKill("'" + _namePlayer + "' MATAR '" + PhotonNetwork.playerName + "'");
            }
            else if (Application.systemLanguage == SystemLanguage.Ukrainian)
            {
                OnRPCKill("'" + _namePlayer + "' ВБИВ '" + PhotonNetwork.playerName + "'");
            }
            else if (Application.systemLanguage == SystemLanguage.Polish)
            {
                OnRPCKill("'" + _namePlayer + "' MATAR '" + PhotonNetwork.playerName + "'");
            }
            else
            {
                OnRPCKill("'" + _namePlayer + "' KILL '" + PhotonNetwork.playerName + "'");
            }
        }
        // While Armor is above zero it takes the whole hit and HP is untouched; for example, Armor
        // 20 with damage 15 leaves Armor at 5.
        if (Armor > 0)
        {
            Armor -= _damage;
		}
        else
        {
			// Otherwise armor is pinned at 0 and HP takes the damage. Reaching zero pays 5 gold to
			// the first PlayerGame object owned by ownerid, and the loop stops there.
			Armor = 0;
			_HP -= _damage;
            if (_HP <= 0)
            {
                GameObject[] findPlayer = GameObject.FindGameObjectsWithTag("PlayerGame");
                foreach (GameObject lll in findPlayer)
                {
                    if (lll.GetComponent<PhotonView>().ownerId == ownerid)
                    {
                        lll.GetComponent<PhotonView>().RPC("OnRPCGold", lll.GetComponent<PhotonView>().owner, 5);
                        break;
                    }
                }
            }
        }
	}

    [PunRPC]
    public void OnRPCGold(int gold)
    {
        // The coroutine is started by its name string, so renaming AddGold breaks this call.
        // UpdateGoldBD on the shared controller starts in the same frame rather than after the
        // request finishes.
        StartCoroutine("AddGold", gold);
        GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().StartCoroutine("UpdateGoldBD");
    }

    /// <summary>
    /// Posts the operation type, this device's unique identifier and the amount to the game server.
    /// The integer the server replies with then replaces the locally stored gold.
    /// </summary>
    IEnumerator AddGold(int gold)
    {
        string url = "www.game.example/setget.php";
        string id_device = SystemInfo.deviceUniqueIdentifier;
        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "SelGold");
        form.AddField("IdDevice", id_device);
        form.AddField("NumGold", gold);
        WWW www = new WWW("https://" + url, form);
        // Suspends until the request completes.
        yield return www;
        // An empty reply leaves the stored gold as it is. A reply that is not an integer makes
        // Convert.ToInt32 throw, which ends the coroutine before anything is stored.
        if (www.text != string.Empty)
        {
            // The gold is stored in ObscuredPrefs and both gold labels are refreshed from it,
            // through _ControllerResourse as assigned in Start.
            ObscuredPrefs.SetInt("Gold", System.Convert.ToInt32(www.text));
            _ControllerResourse.TextGoldShop.text = string.Empty + ObscuredPrefs.GetInt("Gold");
            _ControllerResourse.TextGold.text = string.Empty + ObscuredPrefs.GetInt("Gold");
        }
    }

    void OnTriggerStay2D (Collider2D other2D)
	{
	}

	void OnTriggerExit2D(Collider2D other2D)
    {
        // Leaving the bonfire stops regeneration; the drain in Update continues.
        if (other2D.gameObject.tag == "BonFire")
        {
            GoRegen = 0;
        }
        if (other2D.gameObject.tag == "Market")
        {
            if (GetComponent<LeaveRoom>() != null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().MarketButton.SetActive(false);
            }
        }
        if (other2D.gameObject.tag == "WaterStopping")
        {
            if (GetComponent<LeaveRoom>() != null)
            {
                GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().speed = 0.001f;
                WaterStop = 0;
            }
        }
    }

	/// <summary>
	/// The owner writes _HP, Armor and Scores in that order, and readers cast them back in the same
	/// order as float, int and int. Any change must be made in both branches.
	/// </summary>
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
        if (stream.isWriting)
        {
            stream.SendNext(_HP);
            stream.SendNext(Armor);
            stream.SendNext(Scores);
        }
        else
        {
            _HP = (float)stream.ReceiveNext();
            Armor = (int)stream.ReceiveNext();
            Scores = (int)stream.ReceiveNext();
        }
    }

    public void OnRPCKill(string txt)
    {
        // Sends the text to OnKill on every client through this view, the sender included.
        photonView.RPC("OnKill", PhotonTargets.All, txt);
    }
}
