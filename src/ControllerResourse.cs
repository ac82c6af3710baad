/*
 * Runs the local player's side of a Photon match: resource counters, build previews and placement,
 * age-based upgrades, skins and hats, gold, teams, chat and the scoreboard. Item buttons call
 * OnModeItem to open a placement preview, and OnUseItem confirms it by healing or by spawning a
 * building under a per-kind cap. Gold, skin ownership and team membership are kept in
 * ObscuredPrefs and PlayerPrefs and synced with a web backend through WWW form posts, while PunRPC
 * methods push skin, team, chat and end-of-match changes to every client. A 12-row scoreboard is
 * rebuilt either from tagged scene objects or through Lader calls and is sorted by points, and
 * reaching 10000 points ends the match. The GoGame pref chooses the Photon path (0) or a local
 * path (1) in most actions.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Needs a ControllerHero on the same GameObject: nearly every method reaches the player through
/// GetComponent&lt;ControllerHero&gt;().Player and that object's HP, PhotonView, SyncActive and
/// SyncPlayerRestart components.
/// </summary>
public class ControllerResourse : Photon.MonoBehaviour
{
    /// <summary>
    /// TextFood, TextWood, TextStone and TextPoints are rewritten every frame in Update. TextGold
    /// and TextGoldShop show the Gold value stored in ObscuredPrefs after each backend reply.
    /// </summary>
    public Text TextFood;
    public Text TextWood;
    public Text TextStone;
    public Text TextPoints;
    public Text TextAge;
    public Text TextCol;
    public Text TextGold;
    public Text TextScores;
    public Text TextGoldShop;
    /// <summary>
    /// Resource counters. OnModeItem checks them when a preview opens and OnUseItem subtracts the
    /// cost on placement. points drives the 5000 and 10000 thresholds in Update, and age counts the
    /// upgrade steps.
    /// </summary>
    public int food, wood, stone, points = 0, age = 0, gold;
    /// <summary>
    /// Per-kind counts of placed objects. Each is recomputed from its My* array right before a
    /// placement and compared with that kind's cap, which is 10 for StarOgran, 5 for MelnikOgran
    /// and 1 for BonFireOgran.
    /// </summary>
    public int StarOgran = 0, MelnikOgran = 0, BlockOgran = 0, StoneOgran = 0, StoneMineOgran = 0, TowerOgran = 0, PetsOgran = 0, ZaborOgran = 0, DoorOgran = 0, BonFireOgran = 0;
    /// <summary>
    /// Progress toward the next age. When it reaches 51, Update raises age by one and resets it to
    /// 0; it also sets the width of ImageAge.
    /// </summary>
    public float countAge = 0f;
    public Image ImageAge;
    /// <summary>
    /// Holds one hint child per item plus TextCol. OnModeItem and OnUseItem switch every child off
    /// before turning one on, and they set DisablePanel.tm before showing the panel.
    /// </summary>
    public GameObject PanelInformItem;
    /// <summary>
    /// Choice panels that Update opens at ages 2, 4, 6, 8 and 10. SelectPanel4 also serves as the
    /// skin panel and is closed once a skin is applied.
    /// </summary>
    public GameObject SelectPanel1;
    public GameObject SelectPanel2;
    public GameObject SelectPanel3;
    public GameObject SelectPanel4;
    public GameObject SelectPanel5;
    public GameObject _appleIcon;
    public GameObject _cookieIcon;
    public GameObject _startIcon;
    public GameObject _mineIcon;
    /// <summary>
    /// Upgrade notification icons. Update shows them at certain ages and hides them again after 3
    /// seconds, using the shared tmAr timer.
    /// </summary>
    public GameObject ImageIconAddArmor;
    public GameObject ImageIconAddNewMelBow;
    public GameObject ImageIconAddCrossBow;
    public GameObject ImageIconAddPets;
    public GameObject ImageIconAddZabDoor;
    public GameObject ImageIconAddGun;
    public GameObject _petsIcon;
    public GameObject _zaborIcon;
    public GameObject _doorIcon;
    /// <summary>
    /// Name of the item picked last in OnModeItem. OnUseItem reads it to decide what to eat or what
    /// to place.
    /// </summary>
    public string VibItem;
    /// <summary>
    /// 0 means Axe1 is the melee weapon and 1 means Axe2. OnSelectItem sets it, and both re-equip
    /// paths read it.
    /// </summary>
    public int TypeAxe = 0;
    /// <summary>
    /// Build-mode state. 0 means a weapon is in hand and 1 means a preview is showing. 2 is a
    /// short-lived value that OnModeItem uses while cancelling a preview back to 0.
    /// </summary>
    public int ModeItem = 0;
    /// <summary>
    /// 0 equips Bow and 1 equips Bow2. It switches to 1 at age 16.
    /// </summary>
    public int TypeBow = 0;
    public GameObject Axe1, Axe2, Bow, Bow2, Gun;
    /// <summary>
    /// Placement previews; Start finds the first seven by name. While ModeItem is 1 at most one of
    /// them is active, and its transform gives the spawn position and rotation for the placed
    /// object.
    /// </summary>
    public GameObject BlockPechenko, BlockApple, BlockStar, BlockWood, BlockStone, BlockMelnic, BlockTower, BlockFarm, BlockZabor, BlockDoor, BlockBonFire;
    /// <summary>
    /// Prefabs created on placement. In the Photon path only their names reach
    /// PhotonNetwork.Instantiate, so PUN must be able to load each prefab by that name from a
    /// Resources folder.
    /// </summary>
    public GameObject BlockStarPrefab, BlockWoodPrefab, BlockStonePrefab, BlockStoneMinePrefab, BlockMelnicPrefab, BlockTowerPrefab, BlockFarmPrefab, BlockZaborPrefab, BlockDoorPrefab, BlockBonFirePrefab;
    /// <summary>
    /// Allocated in Start with 1000 slots and written at the end of OnUseItem.
    /// </summary>
    GameObject[] MasPrefabs;
    /// <summary>
    /// Last points value seen by Update. When points differs from it, the local path pushes a fresh
    /// Lader row.
    /// </summary>
    public int SavePoints;
    public Text[] _TextsKill;
    public Text[] _TextChat;
    public int pat = 0;
    public WorkerInGame _WorkerInGame;
    public float tm = 0;
    public GameObject MenuLeave;
    /// <summary>
    /// Owned placed objects, one array per kind. A destroyed Unity object compares equal to null,
    /// so its slot counts as free in the cap count and is reused by the next placement.
    /// </summary>
    public GameObject[] MyStar;
    public GameObject[] MyMelnic;
    public GameObject[] MyBlock;
    public GameObject[] MyStone;
    public GameObject[] MyStoneMine;
    public GameObject[] MyTower;
    public GameObject[] MyPets;
    public GameObject[] MyZabor;
    public GameObject[] MyDoor;
    public GameObject[] MyBonFire;

    public GameObject ParentPanel, PanelPrefab, TEAM_PARENT;
    public Text LobbyNameText;
    public Image imageSearchTeam;
    public Image imageCreateTeam;
    public Sprite spriteSearchTeamOff, spriteSearchTeamOn, spriteCreateTeamOff, spriteCreateTeamOn;
    public Sprite spriteSearchTeamOffRUS, spriteSearchTeamOnRUS, spriteCreateTeamOffRUS, spriteCreateTeamOnRUS;
    public GameObject PanelCreateTeam, PanelSearchTeam;
    public GameObject PanelFoneTeamInfo;
    public GameObject PanelAcceptTeam;
    public GameObject PanelkaMyTeam;
    public GameObject MenuPause;
    public Text TextInfoCreateTeam;
    public Text TextTapToClose;
    public Text TextNameTeamIvite;
    public Text TextPanelkaMyTeam;
    /// <summary>
    /// Backend target read by AddUserClan, DeleteUserClan, LeaveTeam and Send. Those coroutines
    /// assign it themselves, except Send, which relies on OnCreateClan to set it.
    /// </summary>
    string url;
    /// <summary>
    /// Team name typed in OnCreateClan. It is kept in a field because Send is started by name with
    /// no arguments.
    /// </summary>
    string namteam;
    /// <summary>
    /// Team named in the last invite received through OnClanNewUser. AddUserClan joins this team.
    /// </summary>
    public string newclan;
    private int oneRpc = 0;

    /// <summary>
    /// Parallel scoreboard arrays: index k of names, point, ViewId and PlayerID together describe
    /// one row. A row with an empty name counts as free.
    /// </summary>
    public string[] names = new string[12];
    public int[] point = new int[12];
    public int[] ViewId = new int[12];
    public int[] PlayerID = new int[12];
    public Text[] TextTable = new Text[12];
    public Text[] TextTableScores = new Text[12];
    public GameObject[] MasPlayerConnected = new GameObject[12];

    public GameObject ParentCreateClan;
    public GameObject PanelDeleteClan;
    public GameObject Head;
    /// <summary>
    /// Head skin sprites. Indices 0 to 9 need no purchase; 10 and higher are bought for 50 gold.
    /// </summary>
    public Sprite[] SpritesSkin;
    /// <summary>
    /// Weapon skin sprites, applied to both hand axes. Every index is bought for 50 gold.
    /// </summary>
    public Sprite[] SpriteWeaponSkin;
    public Sprite[] SkinsMenu;

    float Ydob = 372.0001f;

    /// <summary>
    /// One timer shared by all six upgrade notification icons in Update.
    /// </summary>
    float tmAr = 0;

    /// <summary>
    /// Mill level handed to each mill's RotateAddPoint. It becomes 1 from age 18.
    /// </summary>
    public int TypeMelnic = 0;
    public Image _melnicIcon;
    public Sprite SpriteMelnic;

    public SpriteRenderer Topor1, Topor2;
    public int GunYes = 0;
    public GameObject Hands;
    public Sprite SpriteOpenSkin;
    /// <summary>
    /// Shop lock and unlock visuals. For head skins, slot k belongs to sprite k + 10; for weapon
    /// skins, slot k belongs to sprite k.
    /// </summary>
    public GameObject[] OpenSkinsHead;
    public GameObject[] CloseSkinHead;
    public GameObject[] OpenSkinsWeaponHead;
    public GameObject[] CloseSkinWeaponHead;

    /// <summary>
    /// Hint objects that OnModeItem shows when an item cannot be afforded.
    /// </summary>
    public GameObject Pirog, Keks, Stone1, Stone2, Stone3, Melnic, Tower, Wood, FireWod, Animals, Egg;

    /// <summary>
    /// Restores owned skins, the gold labels and the starting resources, then finds the hand and
    /// preview objects by name and chooses which team panel to show. It ends by announcing this
    /// player to every client's scoreboard through the Lader RPC.
    /// </summary>
    private void Start()
    {
        // Head skins from index 10 upward are the purchasable ones. Skin i maps to slot i - 10 of
        // CloseSkinHead and OpenSkinsHead, so those arrays need SpritesSkin.Length - 10 entries.
        for(int i = 10; i < SpritesSkin.Length; i++)
        {
            if(ObscuredPrefs.GetInt("Skin"+i)==1)
            {
                CloseSkinHead[i - 10].SetActive(false);
                OpenSkinsHead[i - 10].SetActive(true);
            }
        }

        // Weapon skins have no free range: every index is checked against its SkinWeapon key and
        // maps to the same slot in the lock arrays.
        for (int i = 0; i < SpriteWeaponSkin.Length; i++)
        {
            if (ObscuredPrefs.GetInt("SkinWeapon" + i) == 1)
            {
                CloseSkinWeaponHead[i].SetActive(false);
                OpenSkinsWeaponHead[i].SetActive(true);
            }
        }

        TextGold.text = "" + ObscuredPrefs.GetInt("Gold"); ;
        TextGoldShop.text = "" + ObscuredPrefs.GetInt("Gold");

        Ydob = 372.0001f;

        // AddItems is a bonus added to all three resources, while Wood, Stone and Food each add
        // only to their own counter. With AddItems 20 and Wood 5, wood starts 25 higher.
        food += ObscuredPrefs.GetInt("AddItems");
        wood += ObscuredPrefs.GetInt("AddItems");
        stone += ObscuredPrefs.GetInt("AddItems");

        wood += ObscuredPrefs.GetInt("Wood");
        stone += ObscuredPrefs.GetInt("Stone");
        food += ObscuredPrefs.GetInt("Food");

        // Resetting AddItems here stops the bonus from being granted again on the next Start.
        ObscuredPrefs.SetInt("AddItems", 0);

        // Matches SavePoints to points, so Update sees no change on its first frame.
        SavePoints = points;
        MasPrefabs = new GameObject[1000];
        // These lookups replace whatever the Inspector assigned, so the scene needs objects with
        // exactly these names. BlockFarm, BlockZabor, BlockDoor, BlockBonFire, Bow, Bow2 and Gun
        // are not looked up and keep their assigned values.
        Axe1 = GameObject.Find("HandAxe");
        Axe2 = GameObject.Find("HandHammer");

        BlockPechenko = GameObject.Find("PechenPrefab");
        BlockApple = GameObject.Find("ApplePrefab");
        BlockStar = GameObject.Find("StarPrefab");
        BlockWood = GameObject.Find("BlockPrefab");
        BlockTower = GameObject.Find("Tower");
        BlockStone = GameObject.Find("RockPrefab");
        BlockMelnic = GameObject.Find("PointParentPrefab");

        // ParentCreateClan is 1 once the player has reached 5000 points in Update. From then on, a
        // team admin or a player with a saved team sees the delete panel, and a player with no
        // team sees the create panel.
        if (ObscuredPrefs.GetInt("ParentCreateClan") == 1)
        {
            if (ObscuredPrefs.GetString("I_Admin_Clane") != "Admin")
            {
                if (ObscuredPrefs.GetString("MyNameClan") == "")
                {
                    ParentCreateClan.SetActive(true);
                }
                else
                {
                    ParentCreateClan.SetActive(false);
                    PanelDeleteClan.SetActive(true);
                }
            }
            else
            {
                ParentCreateClan.SetActive(false);
                PanelDeleteClan.SetActive(true);
            }
        }

        // Copies the saved team name onto the player's HP, so team checks elsewhere read the
        // stored value.
        GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName = ObscuredPrefs.GetString("MyNameClan");

        // -1 marks that no skin has been chosen yet in this session.
        PlayerPrefs.SetInt("numSkin", -1);
        PlayerPrefs.SetInt("numSkinWeapon", -1);

        // Sends the name, points, the ControllerHero view id and the player's owner id to all
        // clients, this one included, so each adds or updates this player's scoreboard row.
        photonView.RPC("Lader", PhotonTargets.All, PhotonNetwork.playerName, points, GetComponent<ControllerHero>().GetComponent<PhotonView>().viewID, GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID);
    }

    /// <summary>
    /// Equips head sprite num + 9, so button 1 picks sprite 10. The sprite is applied locally,
    /// broadcast with SmenSkin and remembered in numSkin.
    /// </summary>
    public void OnSetStartSkin(int num)
    {
        Head.GetComponent<SpriteRenderer>().sprite = SpritesSkin[num + 9];

        photonView.RPC("SmenSkin", PhotonTargets.All, GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID, num+9);
        PlayerPrefs.SetInt("numSkin", num + 9);
    }

    /// <summary>
    /// Puts weapon skin num on both hand axes, broadcasts it through SmenSkinWeapon and stores it
    /// in numSkinWeapon.
    /// </summary>
    public void OnSetStartSkinWeapon(int num)
    {
        Axe1.GetComponent<SpriteRenderer>().sprite = SpriteWeaponSkin[num];
        Axe2.GetComponent<SpriteRenderer>().sprite = SpriteWeaponSkin[num];

        photonView.RPC("SmenSkinWeapon", PhotonTargets.All, GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID, num);
        PlayerPrefs.SetInt("numSkinWeapon", num);
    }

    /// <summary>
    /// Indices 0 to 9 are applied at once. From 10 up, the Skin+num key decides: an owned skin is
    /// applied and an unowned one starts the gold check in GetGoldSkins. 1000 only closes the
    /// panel, and any other out-of-range value does nothing.
    /// </summary>
    public void OnSelectSkin(int num)
    {
        if (num < SpritesSkin.Length)
        {
            if (num > 9)
            {
                // Stored because GetGoldSkins is started by name with no arguments and reads the
                // chosen index back from intNM.
                PlayerPrefs.SetInt("intNM", num);

                if (ObscuredPrefs.GetInt("Skin" + num) == 0)
                {
                    StartCoroutine("GetGoldSkins");
                }
                else
                {
                    Head.GetComponent<SpriteRenderer>().sprite = SpritesSkin[num];
                    SelectPanel4.SetActive(false);

                    photonView.RPC("SmenSkin", PhotonTargets.All, GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID, num);
                    PlayerPrefs.SetInt("numSkin", num);
                }
            }
            else
            {
                Head.GetComponent<SpriteRenderer>().sprite = SpritesSkin[num];
                SelectPanel4.SetActive(false);

                photonView.RPC("SmenSkin", PhotonTargets.All, GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID, num);
                PlayerPrefs.SetInt("numSkin", num);
            }
        }

        if (num == 1000)
        {
            SelectPanel4.SetActive(false);
        }
    }

    /// <summary>
    /// Every weapon skin needs a purchase. An unowned one is parked in intNM2 for
    /// GetGoldWeaponSkin; an owned one is applied and broadcast right away.
    /// </summary>
    public void OnSelectSkinWeapon(int num)
    {
        print(num);

        if (num < SpriteWeaponSkin.Length)
        {
            if (ObscuredPrefs.GetInt("SkinWeapon" + num) == 0)
            {
                PlayerPrefs.SetInt("intNM2", num);

                StartCoroutine("GetGoldWeaponSkin");
            }
            else
            {
                Axe1.GetComponent<SpriteRenderer>().sprite = SpriteWeaponSkin[num];
                Axe2.GetComponent<SpriteRenderer>().sprite = SpriteWeaponSkin[num];

                photonView.RPC("SmenSkinWeapon", PhotonTargets.All, GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID, num);
                PlayerPrefs.SetInt("numSkinWeapon", num);
            }
        }
    }

    /// <summary>
    /// Asks the backend for this device's gold balance, which comes back as the reply text. With 50
    /// or more, the skin saved in intNM is applied, broadcast, marked owned under Skin+index and
    /// unlocked in the shop, and then SelGold2 charges 50. With less gold or an empty reply nothing
    /// changes and the panel stays open.
    /// </summary>
    private IEnumerator GetGoldSkins()
    {
        string url = "www.game-backend.example/setget.php";

        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "GetGold");
        form.AddField("IdDevice", id_device);

        WWW www = new WWW("https://" + url, form);

        yield return www;

        if (www.text != "")
        {
            // Convert.ToInt32 throws FormatException if the reply is not a number, which ends the
            // coroutine at this point.
            ObscuredPrefs.SetInt("Gold", Convert.ToInt32(www.text));

            if (ObscuredPrefs.GetInt("Gold") >= 50)
            {
                Head.GetComponent<SpriteRenderer>().sprite = SpritesSkin[PlayerPrefs.GetInt("intNM")];
                SelectPanel4.SetActive(false);

                photonView.RPC("SmenSkin", PhotonTargets.All, GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID, PlayerPrefs.GetInt("intNM"));
                PlayerPrefs.SetInt("numSkin", PlayerPrefs.GetInt("intNM"));

                ObscuredPrefs.SetInt("Skin" + PlayerPrefs.GetInt("intNM"), 1);
                // The - 10 offset matches the lock arrays, which start at the first purchasable
                // skin.
                CloseSkinHead[PlayerPrefs.GetInt("intNM") - 10].SetActive(false);
                OpenSkinsHead[PlayerPrefs.GetInt("intNM") - 10].SetActive(true);

                // The 50-gold charge is a separate request, started only after the skin has been
                // unlocked locally.
                StartCoroutine("SelGold2");
            }
        }
    }

    /// <summary>
    /// Same flow as GetGoldSkins, but for weapon skins. The index comes from intNM2 and is used
    /// directly as the lock-array slot.
    /// </summary>
    private IEnumerator GetGoldWeaponSkin()
    {
        string url = "www.game-backend.example/setget.php";

        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "GetGold");
        form.AddField("IdDevice", id_device);

        WWW www = new WWW("https://" + url, form);

        yield return www;

        if (www.text != "")
        {
            ObscuredPrefs.SetInt("Gold", Convert.ToInt32(www.text));

            if (ObscuredPrefs.GetInt("Gold") >= 50)
            {
                Axe1.GetComponent<SpriteRenderer>().sprite = SpriteWeaponSkin[PlayerPrefs.GetInt("intNM2")];
                Axe2.GetComponent<SpriteRenderer>().sprite = SpriteWeaponSkin[PlayerPrefs.GetInt("intNM2")];
                SelectPanel4.SetActive(false);

                photonView.RPC("SmenSkinWeapon", PhotonTargets.All, GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID, PlayerPrefs.GetInt("intNM2"));
                PlayerPrefs.SetInt("numSkinWeapon", PlayerPrefs.GetInt("intNM2"));

                ObscuredPrefs.SetInt("SkinWeapon" + PlayerPrefs.GetInt("intNM2"), 1);
                CloseSkinWeaponHead[PlayerPrefs.GetInt("intNM2")].SetActive(false);
                OpenSkinsWeaponHead[PlayerPrefs.GetInt("intNM2")].SetActive(true);

                StartCoroutine("SelGold2");
            }
        }
    }

    /// <summary>
    /// Posts a SelGold change of -50 and stores the balance the backend returns. If the reply is
    /// empty, the stored balance is kept and only the labels are refreshed.
    /// </summary>
    private IEnumerator SelGold2()
    {
        string url = "www.game-backend.example/setget.php";

        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "SelGold");
        form.AddField("IdDevice", id_device);
        form.AddField("NumGold", -50);

        WWW www = new WWW("https://" + url, form);

        yield return www;

        if (www.text != "")
            ObscuredPrefs.SetInt("Gold", Convert.ToInt32(www.text));

        TextGold.text = "" + ObscuredPrefs.GetInt("Gold");
        TextGoldShop.text = "" + ObscuredPrefs.GetInt("Gold");
        GetComponent<ControllerResourse>().TextGold.text = "" + ObscuredPrefs.GetInt("Gold");
    }

    /// <summary>
    /// Match-end flag. Update sets it before broadcasting OnEndGame so the 10000-point check fires
    /// once, and OnEndGame sets it on every receiving client.
    /// </summary>
    public bool IsEndGame;
    public GameObject ObjectEndFinished;
    public Text[] TextNickName;
    public Text[] TextPoint;

    /// <summary>
    /// Runs on every client. It collects human and bot scores into 12-slot arrays, sorts them,
    /// fills the results table, rewards the local player by rank and leaves the room 10 seconds
    /// later.
    /// </summary>
    [PunRPC]
    public void OnEndGame()
    {
        IsEndGame = true;
        ObjectEndFinished.SetActive(true);
        GameObject[] Players = GameObject.FindGameObjectsWithTag("PlayerGame");
        int[] ArrScore = new int[12];
        string[] ArrName = new string[12];
        int[] ArrView = new int[12];
        int MaxPlayers = 0;

        // Human rows take their score from SyncHP.Points and their name from the Photon owner's
        // NickName. MaxPlayers counts the rows filled so far.
        for (int i = 0; i< Players.Length; i++)
        {
            MaxPlayers += 1;
            ArrScore[i] = Players[i].GetComponent<SyncHP>().Points;
            ArrName[i] = Players[i].GetComponent<PhotonView>().owner.NickName;
            ArrView[i] = Players[i].GetComponent<PhotonView>().viewID;
        }

        GameObject[] Bots = GameObject.FindGameObjectsWithTag("PlayerBot");
        // Bots fill the slots after the humans and stop once all 12 are used. Their ArrView
        // entries stay 0.
        for (int i = 0; i < Bots.Length && MaxPlayers < ArrName.Length; i++)
        {
            print("zan");
            ArrName[MaxPlayers] = Bots[i].GetComponent<BotScript>().NickName;
            ArrScore[MaxPlayers] = Bots[i].GetComponent<BotScript>().Scores;
            MaxPlayers += 1;
        }

        // Exchange sort over all 12 slots: whenever slot j holds a lower score than slot i, the
        // two rows swap. When the passes finish, scores run from highest at index 0 downward, and
        // names and view ids move with their scores.
        for (int i = 0; i < point.Length; i++)
        {
            int pointNew = 0;
            string nameNew = "";
            int ViewNew = 0;
            for (int j = 0; j < ArrScore.Length; j++)
            {
                if (ArrScore[j] < ArrScore[i])
                {
                    pointNew = ArrScore[i];
                    nameNew = ArrName[i];
                    ViewNew = ArrView[i];
                    ArrScore[i] = ArrScore[j];
                    ArrName[i] = ArrName[j];
                    ArrView[i] = ArrView[j];
                    ArrScore[j] = pointNew;
                    ArrName[j] = nameNew;
                    ArrView[j] = ViewNew;
                }
            }
        }

        // Only the first MaxPlayers rows are written. The local player's row is found by view id,
        // coloured green, and its index becomes the reward rank.
        for(int j=0; j< MaxPlayers; j++)
        {
            print(ArrName[j]);
            TextNickName[j].text = ArrName[j];

            {
                if(ArrView[j] == GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().viewID)
                {
                    TextNickName[j].color = Color.green;
                    OnAddGoldEndGame(j);
                }
            }

            // Scores above 999 are shown in thousands, rounded to two places. 1234 becomes 1.234,
            // then 1.23, and is shown as 1.23k.
            if (ArrScore[j] <= 999)
                TextPoint[j].text = "" + ArrScore[j];
            if (ArrScore[j] > 999)
            {
                float _TextPoint = ArrScore[j] / 1000f;
                _TextPoint = (float)Math.Round(_TextPoint, 2);
                TextPoint[j].text = "" + (_TextPoint) + "k";
            }
        }

        // Leaving is delayed so the results stay visible for 10 seconds.
        Invoke("LeaveEndGame", 10);
    }

    public void LeaveEndGame()
    {
        PhotonNetwork.LeaveRoom(true);
    }

    /// <summary>
    /// Rank 0 earns 50 gold, rank 1 earns 25, rank 2 earns 15 and every lower rank earns 5. Each
    /// reward is granted through SelGoldPlus.
    /// </summary>
    public void OnAddGoldEndGame(int mesto)
    {
        if (mesto == 0)
        {
            StartCoroutine("SelGoldPlus", 50);
        }

        if (mesto == 1)
        {
            StartCoroutine("SelGoldPlus", 50/2);
        }

        if (mesto == 2)
        {
            StartCoroutine("SelGoldPlus", 15);
        }

        if (mesto > 2)
        {
            StartCoroutine("SelGoldPlus", 50 / 10);
        }
    }

    /// <summary>
    /// Posts a positive SelGold change for the end-of-match reward and shows the balance the
    /// backend returns; an empty reply leaves the stored balance unchanged.
    /// </summary>
    private IEnumerator SelGoldPlus(int golds)
    {
        string url = "www.game-backend.example/setget.php";

        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "SelGold");
        form.AddField("IdDevice", id_device);
        form.AddField("NumGold", golds);

        WWW www = new WWW("https://" + url, form);

        yield return www;

        if (www.text != "")
            ObscuredPrefs.SetInt("Gold", Convert.ToInt32(www.text));

        TextGold.text = "" + ObscuredPrefs.GetInt("Gold");
        TextGoldShop.text = "" + ObscuredPrefs.GetInt("Gold");
    }

    /// <summary>
    /// Hats 1 to 6 switch on the matching SyncActive hat object. Any value, 7 included, is saved as
    /// numHat and closes the panel. Hats already switched on are not switched off here.
    /// </summary>
    public void OnSelectHat(int num)
    {
        if (num == 1)
            GetComponent<ControllerHero>().Player.GetComponent<SyncActive>().Heats1.SetActive(true);

        if (num == 2)
            GetComponent<ControllerHero>().Player.GetComponent<SyncActive>().Heats2.SetActive(true);

        if (num == 3)
            GetComponent<ControllerHero>().Player.GetComponent<SyncActive>().Heats3.SetActive(true);

        if (num == 4)
            GetComponent<ControllerHero>().Player.GetComponent<SyncActive>().Heats4.SetActive(true);

        if (num == 5)
            GetComponent<ControllerHero>().Player.GetComponent<SyncActive>().Heats5.SetActive(true);

        if (num == 6)
            GetComponent<ControllerHero>().Player.GetComponent<SyncActive>().Heats6.SetActive(true);

        if (num == 7)
        {
            SelectPanel5.SetActive(false);
        }

        ObscuredPrefs.SetInt("numHat", num);
        SelectPanel5.SetActive(false);
    }

    /// <summary>
    /// Runs on every client: it finds the PlayerGame object owned by IDowner and swaps its head
    /// sprite. Indices outside SpritesSkin are dropped by the guard before any lookup.
    /// </summary>
    [PunRPC]
    public void SmenSkin(int IDowner, int NumSkin)
    {
        if (NumSkin < 0 || NumSkin >= SpritesSkin.Length)
            return;

        foreach (GameObject Pl in GameObject.FindGameObjectsWithTag("PlayerGame"))
        {
            if (Pl.GetComponent<PhotonView>().owner.ID == IDowner)
            {
                Pl.
                GetComponent<HP>().
                Head.GetComponent<SpriteRenderer>().sprite = SpritesSkin[NumSkin];
            }
        }
    }

    /// <summary>
    /// Weapon counterpart of SmenSkin. It guards the index against SpriteWeaponSkin and sets both
    /// axes on the owner's HP.
    /// </summary>
    [PunRPC]
    public void SmenSkinWeapon(int IDowner, int NumSkin)
    {
        if (NumSkin < 0 || NumSkin >= SpriteWeaponSkin.Length)
            return;

        foreach (GameObject Pl in GameObject.FindGameObjectsWithTag("PlayerGame"))
        {
            if (Pl.GetComponent<PhotonView>().owner.ID == IDowner)
            {
                Pl.GetComponent<HP>().Axe1.GetComponent<SpriteRenderer>().sprite = SpriteWeaponSkin[NumSkin];
                Pl.GetComponent<HP>().Axe2.GetComponent<SpriteRenderer>().sprite = SpriteWeaponSkin[NumSkin];
            }
        }
    }

    /// <summary>
    /// Every client receives the invite. Only the addressed owner keeps the team name and opens the
    /// accept panel, and only while they have no team.
    /// </summary>
    [PunRPC]
    public void OnClanNewUser(string clan, int ownerID)
    {
        if(GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName == "")
        {
            if(GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID == ownerID)
            {
                newclan = clan;
                TextNameTeamIvite.text = "\"[" + clan + "]\" invite you to team";
                PanelAcceptTeam.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Broadcast removal. Only the addressed player who has a team shows the removal message,
    /// clears the team on HP and in MyNameClan, and hides both team panels.
    /// </summary>
    [PunRPC]
    public void OnDeleteMyClan(int ownerID)
    {
        if (GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName != "")
        {
            if (GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID == ownerID)
            {
                PanelFoneTeamInfo.SetActive(true);
                TextInfoCreateTeam.text = "You were removed from team [\"" + GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName + "\"]";
                TextTapToClose.enabled = true;
                GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName = "";
                ObscuredPrefs.SetString("MyNameClan", "");

                PanelDeleteClan.SetActive(false);
                ParentCreateClan.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 0 accepts the pending invite in newclan and joins through AddUserClan. 1 declines and closes
    /// the invite panels.
    /// </summary>
    public void OnClanNewUserNew(int result)
    {
        if(result == 0)
        {
            TextInfoCreateTeam.text = "";
            PanelFoneTeamInfo.SetActive(true);
            StartCoroutine("AddUserClan");
            OnUpdateListPlayers();
        }

        if(result == 1)
        {
            PanelAcceptTeam.SetActive(false);
            PanelFoneTeamInfo.SetActive(false);
        }
    }

    /// <summary>
    /// Posts NUC with newclan and this device id and shows the backend reply. Afterwards it adopts
    /// newclan as the team whatever the reply says, and switches to the delete panel.
    /// </summary>
    private IEnumerator AddUserClan()
    {
        url = "www.game-backend.example/setget.php";

        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TeamName", newclan);
        form.AddField("IdDevice", id_device);
        form.AddField("TypeOper", "NUC");

        WWW www = new WWW("https://" + url, form);

        yield return www;

        print("Вот что я вывожу: " + www.text);
        TextInfoCreateTeam.text = www.text;
        TextTapToClose.enabled = true;

        GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName = newclan;
        ObscuredPrefs.SetString("MyNameClan", newclan);
        ParentCreateClan.SetActive(false);
        PanelDeleteClan.SetActive(true);
        OnUpdateListPlayers();
    }

    /// <summary>
    /// Broadcasts an invite to the player behind the clicked row, naming the sender's own team.
    /// </summary>
    public void OnNoticeClan(PanelInfoPlayer _PanelInfoPlayer)
    {
        photonView.RPC("OnClanNewUser", PhotonTargets.All, GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName, _PanelInfoPlayer.OwnerID);
    }

    /// <summary>
    /// Finds the game object of the clicked row's owner and parks its device id and owner id in IDV
    /// and OwnID, where DeleteUserClan reads them. The Photon path removes the member through the
    /// backend; the local path clears only the local player's team name and shows Done.
    /// </summary>
    public void OnDeleteUser(PanelInfoPlayer _PanelInfoPlayer)
    {
        foreach (GameObject PlayerTower in GameObject.FindGameObjectsWithTag("PlayerGame"))
        {
            if (PlayerTower.GetComponent<HP>().gameObject.GetComponent<PhotonView>().ownerId == _PanelInfoPlayer.OwnerID)
            {
                ObscuredPrefs.SetString("IDV", PlayerTower.GetComponent<HP>().DeviceId);
                ObscuredPrefs.SetInt("OwnID", PlayerTower.GetComponent<HP>().gameObject.GetComponent<PhotonView>().ownerId);

                PanelFoneTeamInfo.SetActive(true);
                if (ObscuredPrefs.GetInt("GoGame") == 0)
                {
                    StartCoroutine("DeleteUserClan");
                }

                if (ObscuredPrefs.GetInt("GoGame") == 1)
                {
                    PanelFoneTeamInfo.SetActive(true);
                    GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName = "";
                    TextInfoCreateTeam.text = "Done!";
                    TextTapToClose.enabled = true;
                }

                OnUpdateListPlayers();
            }
        }
    }

    /// <summary>
    /// Posts DeleteUser for the device stored in IDV, shows the reply, and broadcasts
    /// OnDeleteMyClan so the owner stored in OwnID drops the team on their side.
    /// </summary>
    private IEnumerator DeleteUserClan()
    {
        url = "www.game-backend.example/setget.php";

        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TeamName", " ");
        form.AddField("IdDevice", ObscuredPrefs.GetString("IDV"));
        form.AddField("TypeOper", "DeleteUser");

        WWW www = new WWW("https://" + url, form);

        yield return www;

        TextInfoCreateTeam.text = www.text;
        TextTapToClose.enabled = true;

        photonView.RPC("OnDeleteMyClan", PhotonTargets.All, ObscuredPrefs.GetInt("OwnID"));
        ObscuredPrefs.SetString("MyNameClan", "");
    }

    [PunRPC]
    void LeaveNam(int _ViewId, string _name)
    {
        
    }

    /// <summary>
    /// Rebuilds the scoreboard from scene objects. Humans come from PlayerGame objects that have an
    /// owner, then bots fill free rows, then one pass pulls rows up over empty ones, then a
    /// descending sort runs and the text rows are drawn.
    /// </summary>
    public void OnUpdateLeaderboard()
    {
        for (int i = 0; i < TextTable.Length; i++)
        {
            TextTable[i].text = "-";
            TextTableScores[i].text = "-";
        }

        // Resets rows 1 to 11. Row 0 keeps its old values until the first player overwrites it.
        for (int j = 0; j < names.Length - 1; j++)
        {
            point[j + 1] = 0;
            names[j + 1] = "";
            ViewId[j + 1] = 0;
            PlayerID[j + 1] = 0;
        }

        // Objects whose PhotonView has no owner are skipped.
        GameObject[] PlayerGame = Array.FindAll(GameObject.FindGameObjectsWithTag("PlayerGame"), p => p.GetComponent<PhotonView>().owner != null);
        for (int i = 0; i < PlayerGame.Length; i++)
        {
            PhotonView _PhotonView = PlayerGame[i].GetComponent<PhotonView>();

            names[i] = _PhotonView.owner.NickName;
            point[i] = PlayerGame[i].GetComponent<HP>().Scores;
            ViewId[i] = _PhotonView.viewID;
            PlayerID[i] = _PhotonView.owner.ID;
        }

        GameObject[] BotGame = GameObject.FindGameObjectsWithTag("PlayerBot");
        // Each bot takes the first row whose name is empty, and once all 12 rows are used any
        // remaining bots are left out. Bot rows get fixed ViewId and PlayerID values instead of
        // their own view's.
        for (int j = 0; j < BotGame.Length; j++)
        {
            for (int k = 0; k < names.Length; k++)
            {
                if (names[k] == "")
                {
                    PhotonView _PhotonView = BotGame[j].GetComponent<PhotonView>();

                    names[k] = BotGame[j].GetComponent<BotScript>().NickName;
                    point[k] = BotGame[j].GetComponent<BotScript>().Scores;
                    ViewId[k] = 13222222;
                    PlayerID[k] = 2354235;
                    break;
                }
            }
        }

        // Single pass: each row with an empty name takes the row below it and clears that row, so
        // an entry moves up at most one row per call. For example, [empty, A, B] becomes [A, B,
        // empty].
        for (int n = 0; n < names.Length - 1; n++)
        {
            if (names[n] == "")
            {
                point[n] = point[n + 1];
                names[n] = names[n + 1];
                ViewId[n] = ViewId[n + 1];
                PlayerID[n] = PlayerID[n + 1];

                point[n + 1] = 0;
                names[n + 1] = "";
                ViewId[n + 1] = 0;
                PlayerID[n + 1] = 0;
            }
        }

        // Same exchange sort as OnEndGame, leaving the highest point value in row 0 and carrying
        // names and ids along.
        for (int i = 0; i < point.Length; i++)
        {
            int pointNew = 0;
            string nameNew = "";
            int ViewNew = 0;
            int PlayerIDNew = 0;
            for (int j = 0; j < point.Length; j++)
            {
                if (point[j] < point[i])
                {
                    pointNew = point[i];
                    nameNew = names[i];
                    ViewNew = ViewId[i];
                    PlayerIDNew = PlayerID[i];

                    point[i] = point[j];
                    names[i] = names[j];
                    ViewId[i] = ViewId[j];
                    PlayerID[i] = PlayerID[j];

                    point[j] = pointNew;
                    names[j] = nameNew;
                    ViewId[j] = ViewNew;
                    PlayerID[j] = PlayerIDNew;
                }
            }
        }

        // Shows the top row's score against the 10000 points that end the match in Update.
        TextEndCounts.text = point[0] + "/10000";

        for (int j = 0; j < TextTable.Length; j++)
        {
            TextTable[j].color = new Color(1, 1, 1, 1);
            TextTableScores[j].color = new Color(1, 1, 1, 1);
            // Every row is first reset to white; the row whose PlayerID equals the local owner id
            // is then drawn green.
            if (PlayerID[j] == GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID)
            {
                TextTable[j].color = Color.green;
                TextTableScores[j].color = Color.green;
            }
            // Rows with no name keep the "-" placeholder. Scores over 999 use the same thousands
            // format as OnEndGame.
            if (point[j] <= 999 && names[j] != "")
            {
                TextTable[j].text = names[j];
                TextTableScores[j].text = "" + point[j];
            }

            if (point[j] > 999 && names[j] != "")
            {
                float _TextPoint = point[j] / 1000f;
                _TextPoint = (float)Math.Round(_TextPoint, 2);
                TextTable[j].text = names[j];
                TextTableScores[j].text = "" + _TextPoint + "k";
            }
        }
    }

    /// <summary>
    /// Adds or updates one scoreboard row and redraws the table. First, rows whose PlayerID no
    /// longer matches the owner of any PlayerGame object are cleared. Then a row with the same view
    /// id and name is updated, or else the first row with view id 0 and an empty name is filled; if
    /// no row is free, the entry is dropped.
    /// </summary>
    [PunRPC]
    void Lader(string _name, int _point, int _ViewId, int _ownerId)
    {
        for (int i = 0; i < PlayerID.Length; i++)
        {
            // A PlayerID of 0 marks an empty row, which is not checked.
            if (PlayerID[i] != 0)
            {
                int Exist = 0;
                GameObject[] Objects = GameObject.FindGameObjectsWithTag("PlayerGame");
                for (int r = 0; r < Objects.Length; r++)
                {
                    if (PlayerID[i] == Objects[r].GetComponent<PhotonView>().owner.ID)
                    {
                        Exist = 1;
                    }
                }

                if (Exist == 0)
                {
                    names[i] = "";
                    point[i] = 0;
                    ViewId[i] = 0;
                    PlayerID[i] = 0;
                }
            }
        }

        for (int i = 0; i < TextTable.Length; i++)
        {
            TextTable[i].text = "-";
            TextTableScores[i].text = "-";
        }

        int TrueOne = 0;

        // A match needs both the view id and the name, so the same view under a different name
        // fills a new row instead of updating the old one.
        for (int k = 0; k < ViewId.Length; k++)
        {
            if (ViewId[k] == _ViewId && names[k] == _name)
            {
                names[k] = _name;
                point[k] = _point;
                ViewId[k] = _ViewId;
                PlayerID[k] = _ownerId;
                TrueOne = 1;
                break;
            }
        }

        if (TrueOne == 0)
        {
            for (int k = 0; k < ViewId.Length; k++)
            {
                if (ViewId[k] == 0 && names[k] == "")
                {
                    names[k] = _name;
                    point[k] = _point;
                    ViewId[k] = _ViewId;
                    PlayerID[k] = _ownerId;
                    break;
                }
            }
        }

        // Same one-row pull-up as in OnUpdateLeaderboard, followed by the same descending sort and
        // drawing.
        for (int i = 0; i < names.Length - 1; i++)
        {
            if (names[i] == "")
            {
                point[i] = point[i + 1];
                names[i] = names[i + 1];
                ViewId[i] = ViewId[i + 1];
                PlayerID[i] = PlayerID[i + 1];

                point[i + 1] = 0;
                names[i + 1] = "";
                ViewId[i + 1] = 0;
                PlayerID[i + 1] = 0;
            }
        }

        for (int i = 0; i < point.Length; i++)
        {
            int pointNew = 0;
            string nameNew = "";
            int ViewNew = 0;
            int PlayerIDNew = 0;
            for (int j = 0; j < point.Length; j++)
            {
                if (point[j] < point[i])
                {
                    pointNew = point[i];
                    nameNew = names[i];
                    ViewNew = ViewId[i];
                    PlayerIDNew = PlayerID[i];

                    point[i] = point[j];
                    names[i] = names[j];
                    ViewId[i] = ViewId[j];
                    PlayerID[i] = PlayerID[j];

                    point[j] = pointNew;
                    names[j] = nameNew;
                    ViewId[j] = ViewNew;
                    PlayerID[j] = PlayerIDNew;
                }
            }
        }

        TextEndCounts.text = point[0] + "/10000";

        for (int j = 0; j < TextTable.Length; j++)
        {
            TextTable[j].color = new Color(1, 1, 1, 1);
            TextTableScores[j].color = new Color(1, 1, 1, 1);
            if (PlayerID[j] == GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID)
            {
                TextTable[j].color = Color.green;
                TextTableScores[j].color = Color.green;
            }
            if (point[j] <= 999 && names[j] != "")
            {
                TextTable[j].text = names[j];
                TextTableScores[j].text = "" + point[j];
            }

            if (point[j] > 999 && names[j] != "")
            {
                float _TextPoint = point[j] / 1000f;
                _TextPoint = (float)Math.Round(_TextPoint, 2);
                TextTable[j].text = names[j];
                TextTableScores[j].text = "" + (_TextPoint) + "k";
            }
        }
    }

    /// <summary>
    /// Per frame it refreshes the gold and score labels, hides upgrade notifications after 3
    /// seconds, applies the 5000 and 10000 point thresholds and handles death. It also refreshes
    /// the scoreboard every 1.5 seconds, advances age and applies its unlocks, and redraws the
    /// resource labels and the age bar.
    /// </summary>
    void Update()
    {
        TextGoldShop.text = "" + ObscuredPrefs.GetInt("Gold");

        // The label is reassigned only when it differs from ScoreP.
        if (TextScores.text != "" + ObscuredPrefs.GetInt("ScoreP"))
            TextScores.text = "" + ObscuredPrefs.GetInt("ScoreP");

        // All six notification checks add to the same tmAr. With two icons showing it grows twice
        // per frame, and the first icon to pass 3 seconds resets it for the rest.
        if(ImageIconAddArmor.activeSelf)
        {
            tmAr += Time.deltaTime;
            if(tmAr>=3)
            {
                ImageIconAddArmor.SetActive(false);
                tmAr = 0;
            }
        }

        if (ImageIconAddCrossBow.activeSelf)
        {
            tmAr += Time.deltaTime;
            if (tmAr >= 3)
            {
                ImageIconAddCrossBow.SetActive(false);
                tmAr = 0;
            }
        }

        if (ImageIconAddPets.activeSelf)
        {
            tmAr += Time.deltaTime;
            if (tmAr >= 3)
            {
                ImageIconAddPets.SetActive(false);
                tmAr = 0;
            }
        }

        if (ImageIconAddZabDoor.activeSelf)
        {
            tmAr += Time.deltaTime;
            if (tmAr >= 3)
            {
                ImageIconAddZabDoor.SetActive(false);
                tmAr = 0;
            }
        }

        if (ImageIconAddNewMelBow.activeSelf)
        {
            tmAr += Time.deltaTime;
            if (tmAr >= 3)
            {
                ImageIconAddNewMelBow.SetActive(false);
                tmAr = 0;
            }
        }

        if (ImageIconAddGun.activeSelf)
        {
            tmAr += Time.deltaTime;
            if (tmAr >= 3)
            {
                ImageIconAddGun.SetActive(false);
                tmAr = 0;
            }
        }

        // HasKey makes this a one-time unlock across sessions. The first time points reach 5000,
        // the create-team panel appears and the flag that Start and LeaveTeam read is saved.
        if (points >= 5000 && !ObscuredPrefs.HasKey("ParentCreateClan"))
        {
            ParentCreateClan.SetActive(true);
            ObscuredPrefs.SetInt("ParentCreateClan", 1);
        }

        // Local trigger for the end of the match. IsEndGame is set before the RPC, so later frames
        // do not send it again.
        if (points >= 10000 && IsEndGame == false)
        {
            IsEndGame = true;
            GetComponent<PhotonView>().RPC("OnEndGame", PhotonTargets.All);
        }

        if (oneRpc == 0)
        {
            oneRpc = 1;
        }

        tm += Time.deltaTime;
        if (tm >= 1)
        {
            tm = 0;
        }

        // At zero HP, the player's body, collider and HP bar are hidden and the leave menu opens.
        // This repeats every frame while HP stays at or below 0.
        if (GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP <= 0)
        {
            GetComponent<ControllerHero>().Player.GetComponent<SyncPlayerRestart>().Player.SetActive(false);
            GetComponent<ControllerHero>().Player.GetComponent<SyncPlayerRestart>().GetComponent<SyncPlayerRestart>().gameObject.GetComponent<CircleCollider2D>().enabled = false;
            GetComponent<ControllerHero>().Player.GetComponent<SyncPlayerRestart>().HpBar.SetActive(false);

            MenuLeave.SetActive(true);
        }

        // Every 1.5 seconds the scoreboard is rebuilt. The Photon path rebuilds it from scene
        // objects; the local path feeds this player's own row to Lader.
        tml += Time.deltaTime;
        if (tml > 1.5f)
        {
            if (ObscuredPrefs.GetInt("GoGame") == 0)
            {
                OnUpdateLeaderboard();
            }

            if (ObscuredPrefs.GetInt("GoGame") == 1)
            {
                Lader(ObscuredPrefs.GetString("NickName"), points, GetComponent<ControllerHero>().GetComponent<PhotonView>().viewID, GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID);
            }

            tml = 0;
        }

        // In the local path, a change in points updates the scoreboard at once instead of waiting
        // for the 1.5-second refresh.
        if (SavePoints != points)
        {
            if (ObscuredPrefs.GetInt("GoGame") == 1)
            {
                Lader(ObscuredPrefs.GetString("NickName"), points, GetComponent<ControllerHero>().GetComponent<PhotonView>().viewID, GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID);
            }
            SavePoints = points;
        }

        // Each time countAge reaches 51, age rises by one and countAge restarts at 0. Each even
        // age from 2 to 22 opens a choice panel or grants an upgrade.
        if (countAge >= 51f)
        {
            age += 1;
            if (age == 2)
            {
                SelectPanel1.SetActive(true);
            }

            if (age == 4)
            {
                SelectPanel2.SetActive(true);
            }

            if (age == 6)
            {
                SelectPanel3.SetActive(true);
            }

            if (age == 8)
            {
                SelectPanel4.SetActive(true);
            }

            if (age == 10)
            {
                SelectPanel5.SetActive(true);
            }

            // Age 12 unlocks the pets build icon and its notification.
            if (age == 12)
            {
                _petsIcon.SetActive(true);
                ImageIconAddPets.SetActive(true);
            }

            // Age 14 gives 100 armor, records level 14 on HP and shows the armor bar above the
            // player.
            if (age == 14)
            {
                ImageIconAddArmor.SetActive(true);
                GetComponent<ControllerHero>().Player.GetComponent<HP>().Armor = 100;
                GetComponent<ControllerHero>().Player.GetComponent<HP>().ThisLevel = 14;
                GetComponent<ControllerHero>().Player.GetComponent<HP>().HpBarInst.GetComponent<HPBarPosition>().ImageBarArmorParent.SetActive(true);
            }

            // Age 16 upgrades the bow: an equipped Bow is swapped for Bow2 at once, and TypeBow 1
            // makes later equips pick Bow2.
            if (age == 16)
            {
                ImageIconAddCrossBow.SetActive(true);
                if (Bow.activeSelf)
                {
                    GetComponent<ControllerHero>().BowInt = 0;
                    Bow.SetActive(false);
                    Bow2.SetActive(true);
                }
                TypeBow = 1;
            }

            // Age 18 upgrades mills: the icon changes, and every mill already placed gets TypeMel
            // 1, as will new ones placed in OnUseItem.
            if (age == 18)
            {
                ImageIconAddNewMelBow.SetActive(true);
                _melnicIcon.sprite = SpriteMelnic;
                TypeMelnic = 1;
                for(int i=0; i<MyMelnic.Length; i++)
                {
                    if (MyMelnic[i] != null)
                    {
                        MyMelnic[i].GetComponent<RotateAddPoint>().TypeMel = TypeMelnic;
                    }
                }
            }

            // Age 20 unlocks the _zaborIcon and _doorIcon build icons.
            if (age == 20)
            {
                _zaborIcon.SetActive(true);
                _doorIcon.SetActive(true);
                ImageIconAddZabDoor.SetActive(true);
            }

            // Age 22 sets GunYes and shows the gun notification.
            if(age == 22)
            {
                GunYes = 1;
                ImageIconAddGun.SetActive(true);
            }

            countAge = 0;
        }

        TextFood.text = "" + food;
        TextWood.text = "" + wood;
        TextStone.text = "" + stone;
        TextPoints.text = "" + points;

        // The age label uses Russian text when the device language is Russian.
        if(Application.systemLanguage == SystemLanguage.Russian)
            TextAge.text = "Уровень: " + age;
        else TextAge.text = "AGE: " + age;

        // The bar grows 16 units per step of countAge, reaching 816 at the 51 threshold.
        ImageAge.rectTransform.sizeDelta = new Vector2(countAge * 16, ImageAge.rectTransform.sizeDelta.y);
    }

    private IEnumerator SelGold()
    {
        string url = "www.game-backend.example/setget.php";

        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "SelGold");
        form.AddField("IdDevice", id_device);
        form.AddField("NumGold", 5000);

        WWW www = new WWW("https://" + url, form);

        yield return www;

        if (www.text != "")
            ObscuredPrefs.SetInt("Gold", Convert.ToInt32(www.text));

        TextGold.text = "" + ObscuredPrefs.GetInt("Gold");
    }

    public IEnumerator UpdateGoldBD()
    {
        print("Отправить в бд");
        yield return null;
    }

    /// <summary>
    /// Handles an item button, and does nothing while ControllerHero.BowInt is nonzero. An open
    /// preview is cancelled and the weapon re-equipped. Otherwise an affordable item hides the
    /// weapons and shows its preview, and an unaffordable one shows its cost hint.
    /// </summary>
    public void OnModeItem(string nameItem)
    {
        if(GetComponent<ControllerHero>().BowInt == 0)
        {
            // Pressing any item while a preview is up restores the weapon and sets ModeItem to 2.
            // None of the item branches below then match, and the block at the end returns
            // ModeItem to 0 with normal speed.
            if (ModeItem == 1)
            {
                // Weapon choice: typeGun 0 uses the axe picked by TypeAxe, 1 uses the bow picked
                // by TypeBow, and 2 uses the gun with the hands hidden.
                if (TypeAxe == 0 && gameObject.GetComponent<ControllerHero>().typeGun == 0)
                {
                    Axe1.SetActive(true);
                }

                if (TypeAxe == 1 && gameObject.GetComponent<ControllerHero>().typeGun == 0)
                {
                    Axe2.SetActive(true);
                }

                if (gameObject.GetComponent<ControllerHero>().typeGun == 1)
                {
                    if (TypeBow == 0)
                    {
                        Bow.SetActive(true);
                    }

                    if (TypeBow == 1)
                    {
                        Bow2.SetActive(true);
                    }
                }

                if(gameObject.GetComponent<ControllerHero>().typeGun == 2)
                {
                    Hands.SetActive(false);
                    Gun.SetActive(true);
                }

                ModeItem = 2;
            }

            // Every preview and hint child is cleared before at most one is shown again.
            BlockPechenko.SetActive(false);
            BlockApple.SetActive(false);
            BlockStar.SetActive(false);
            BlockWood.SetActive(false);
            BlockStone.SetActive(false);
            BlockMelnic.SetActive(false);
            BlockTower.SetActive(false);
            BlockFarm.SetActive(false);
            BlockZabor.SetActive(false);
            BlockDoor.SetActive(false);
            BlockBonFire.SetActive(false);

            int CountChild = PanelInformItem.gameObject.transform.childCount;
            for (int i = 0; i < CountChild; i++)
            {
                PanelInformItem.gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }

            // Cost is checked only here, when the preview opens; the amount is subtracted in
            // OnUseItem. Apple needs 10 food.
            if (nameItem == "Apple" && ModeItem == 0)
            {
                if (food >= 10)
                {
                    // While a preview is open, ControllerHero.Use is set to 0 and its button is
                    // dimmed to half alpha.
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockApple.SetActive(true);
                    ModeItem = 1;
                }
                else
                {
                    // Without enough food, this item's hint object is shown and DisablePanel.tm is
                    // set to 0 before the panel appears.
                    Keks.SetActive(true);
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // Cookies need 15 food. Like Apple, they leave movement speed unchanged.
            if (nameItem == "Cookies" && ModeItem == 0)
            {
                if (food >= 15)
                {
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockPechenko.SetActive(true);
                    ModeItem = 1;
                }
                else
                {
                    Pirog.SetActive(true);
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // Stone needs 15 stone. Unlike food, building previews also slow movement to 0.00055
            // and turning to 6 until placement or cancel.
            if (nameItem == "Stone" && ModeItem == 0)
            {
                if (stone >= 15)
                {
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockStone.SetActive(true);
                    ModeItem = 1;
                    GetComponent<ControllerHero>().speed = 0.00055f;
                    GetComponent<ControllerHero>().speedRot = 6f;
                }
                else
                {
                    Stone1.SetActive(true);
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // StoneMine needs 30 stone and reuses the BlockStone preview object.
            if (nameItem == "StoneMine" && ModeItem == 0)
            {
                if (stone >= 30)
                {
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockStone.SetActive(true);
                    ModeItem = 1;
                    GetComponent<ControllerHero>().speed = 0.00055f;
                    GetComponent<ControllerHero>().speedRot = 6f;
                }
                else
                {
                    Stone2.SetActive(true);
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // Star needs 10 stone and 30 wood.
            if (nameItem == "Star" && ModeItem == 0)
            {
                if (stone >= 10 && wood >= 30)
                {
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockStar.SetActive(true);
                    ModeItem = 1;
                    GetComponent<ControllerHero>().speed = 0.00055f;
                    GetComponent<ControllerHero>().speedRot = 6f;
                }
                else
                {
                    Stone3.SetActive(true);
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // Melnic needs 10 stone and 50 wood.
            if (nameItem == "Melnic" && ModeItem == 0)
            {
                if (stone >= 10 && wood >= 50)
                {
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockMelnic.SetActive(true);
                    ModeItem = 1;
                    GetComponent<ControllerHero>().speed = 0.00055f;
                    GetComponent<ControllerHero>().speedRot = 6f;
                }
                else
                {
                    Melnic.SetActive(true);
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // Wood needs 15 wood.
            if (nameItem == "Wood" && ModeItem == 0)
            {
                if (wood >= 15)
                {
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockWood.SetActive(true);
                    ModeItem = 1;
                    GetComponent<ControllerHero>().speed = 0.00055f;
                    GetComponent<ControllerHero>().speedRot = 6f;
                }
                else
                {
                    Wood.SetActive(true);
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // Tower needs 200 wood and 200 stone.
            if (nameItem == "Tower" && ModeItem == 0)
            {
                if (wood >= 200 && stone >= 200)
                {
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockTower.SetActive(true);
                    ModeItem = 1;
                    GetComponent<ControllerHero>().speed = 0.00055f;
                    GetComponent<ControllerHero>().speedRot = 6f;
                }
                else
                {
                    Tower.SetActive(true);
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // Pets need 200 wood, 200 stone and 100 food.
            if (nameItem == "Pets" && ModeItem == 0)
            {
                if (wood >= 200 && stone >= 200 && food >= 100)
                {
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockFarm.SetActive(true);
                    ModeItem = 1;
                    GetComponent<ControllerHero>().speed = 0.00055f;
                    GetComponent<ControllerHero>().speedRot = 6f;
                }
                else
                {
                    Animals.SetActive(true);
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // Zabor needs 100 wood and 100 stone.
            if (nameItem == "Zabor" && ModeItem == 0)
            {
                if (wood >= 100 && stone >= 100)
                {
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockZabor.SetActive(true);
                    ModeItem = 1;
                    GetComponent<ControllerHero>().speed = 0.00055f;
                    GetComponent<ControllerHero>().speedRot = 6f;
                }
                else
                {
                    Egg.SetActive(true);
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // Door needs 100 wood and 100 stone. Its hint is written into TextCol instead of a
            // separate hint object.
            if (nameItem == "Door" && ModeItem == 0)
            {
                if (wood >= 100 && stone >= 100)
                {
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockDoor.SetActive(true);
                    ModeItem = 1;
                    GetComponent<ControllerHero>().speed = 0.00055f;
                    GetComponent<ControllerHero>().speedRot = 6f;
                }
                else
                {
                    TextCol.gameObject.SetActive(true);
                    TextCol.text = "Door \n Wood x100 \n Stone x100";
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // BonFire needs 50 wood and 50 stone.
            if (nameItem == "BonFire" && ModeItem == 0)
            {
                if (wood >= 50 && stone >= 50)
                {
                    GetComponent<ControllerHero>().Use = 0;
                    GetComponent<ControllerHero>().UseBut.color = new Color(1, 1, 1, 0.5f);
                    Axe1.SetActive(false);
                    Axe2.SetActive(false);
                    Bow.SetActive(false);
                    Bow2.SetActive(false);
                    Hands.SetActive(true);
                    Gun.SetActive(false);
                    BlockBonFire.SetActive(true);
                    ModeItem = 1;
                    GetComponent<ControllerHero>().speed = 0.00055f;
                    GetComponent<ControllerHero>().speedRot = 6f;
                }
                else
                {
                    FireWod.SetActive(true);
                    PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                    PanelInformItem.SetActive(true);
                }
            }

            // Completes a cancel. Normal speed 0.001 comes back only while HP.WaterStop is 0, and
            // turn speed returns to 10.
            if (ModeItem == 2)
            {
                ModeItem = 0;
                if (GetComponent<ControllerHero>().Player.GetComponent<HP>().WaterStop == 0)
                {
                    GetComponent<ControllerHero>().speed = 0.001f;
                }
                GetComponent<ControllerHero>().speedRot = 10f;
            }

            // Saved even on a cancel or for an unaffordable item; OnUseItem acts on it only while
            // ModeItem is 1.
            VibItem = nameItem;
        }
    }

    /// <summary>
    /// Confirms the open preview: food heals, and a building is placed if the preview spot allows
    /// it and the kind's cap is not reached. Afterwards the preview closes and the weapon returns,
    /// except when a building other than Tower was not placed; then the preview stays for another
    /// try.
    /// </summary>
    public void OnUseItem()
    {
        int CountChild = PanelInformItem.gameObject.transform.childCount;
        for (int i = 0; i < CountChild; i++)
        {
            PanelInformItem.gameObject.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (GetComponent<ControllerHero>().BowInt == 0)
        {
            int keepPreview = 0;
            if (ModeItem == 1)
            {
                if (VibItem == "Apple")
                {
                    // Apple heals only below 100 HP, giving 20 HP for 10 food, capped at 100: 90
                    // HP becomes 100, not 110.
                    if (GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP < 100)
                    {
                        food -= 10;
                        GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP += 20;
                        if (GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP > 100)
                        {
                            GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP = 100;
                        }
                    }
                }
                else
                if (VibItem == "Cookies")
                {
                    // Cookies heal 40 HP for 15 food, under the same 100 cap.
                    if (GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP < 100)
                    {
                        food -= 15;
                        GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP += 40;
                        if (GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP > 100)
                        {
                            GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP = 100;
                        }
                    }
                }
                else
                {
                    GameObject BlockPrefabCreate = null;

                    // Every building needs its preview's StayNoneTrigger.GoStay to be true. The
                    // cap count is taken fresh from the live entries of the owned array.
                    if (VibItem == "Star" && BlockStar.GetComponent<StayNoneTrigger>().GoStay == true)
                    {
                        StarOgran = 0;

                        for (int i = 0; i < MyStar.Length; i++)
                        {
                            if (MyStar[i] != null)
                            {
                                StarOgran += 1;
                            }
                        }

                        if (StarOgran < 10)
                        {
                            // GoGame 0 spawns through PhotonNetwork.Instantiate so other clients
                            // get the object; GoGame 1 makes a local copy with Instantiate.
                            if (ObscuredPrefs.GetInt("GoGame") == 0)
                            {
                                BlockPrefabCreate = PhotonNetwork.Instantiate(BlockStarPrefab.name, BlockStar.transform.position, BlockStar.transform.rotation, 0);
                            }

                            if (ObscuredPrefs.GetInt("GoGame") == 1)
                            {
                                BlockPrefabCreate = Instantiate(BlockStarPrefab, BlockStar.transform.position, BlockStar.transform.rotation);
                            }
                            // The owner id and team name are copied onto the block's HPAndDamage,
                            // and OnNameClan is called only when a team name is set. The Star
                            // costs 10 stone and 30 wood.
                            BlockPrefabCreate.GetComponent<HPAndDamage>().IdOwner = GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID;
                            BlockPrefabCreate.GetComponent<HPAndDamage>().ClanName = ObscuredPrefs.GetString("MyNameClan");
                            if (ObscuredPrefs.GetString("MyNameClan") != "")
                            {
                                BlockPrefabCreate.GetComponent<HPAndDamage>().OnNameClan();
                            }
                            stone -= 10;
                            wood -= 30;

                            // Stores the new object in the first free slot. Setting i to Length
                            // ends the loop after one store.
                            for (int i = 0; i < MyStar.Length; i++)
                            {
                                if (MyStar[i] == null)
                                {
                                    MyStar[i] = BlockPrefabCreate;
                                    i = MyStar.Length;
                                }
                            }

                            StarOgran += 1;
                        }

                        // Shows the count against the cap, such as 3/10, with DisablePanel.tm at
                        // 1.5, whether or not a new object was made.
                        TextCol.gameObject.SetActive(true);
                        TextCol.text = StarOgran + "/" + "10";
                        PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                        PanelInformItem.SetActive(true);
                    }

                    // Wood blocks: cap 20, cost 15 wood.
                    if (VibItem == "Wood" && BlockWood.GetComponent<StayNoneTrigger>().GoStay == true)
                    {
                        BlockOgran = 0;

                        for (int i = 0; i < MyBlock.Length; i++)
                        {
                            if (MyBlock[i] != null)
                            {
                                BlockOgran += 1;
                            }
                        }

                        if (BlockOgran < 20)
                        {
                            if (ObscuredPrefs.GetInt("GoGame") == 0)
                            {
                                BlockPrefabCreate = PhotonNetwork.Instantiate(BlockWoodPrefab.name, BlockWood.transform.position, BlockWood.transform.rotation, 0);
                            }

                            if (ObscuredPrefs.GetInt("GoGame") == 1)
                            {
                                BlockPrefabCreate = Instantiate(BlockWoodPrefab, BlockWood.transform.position, BlockWood.transform.rotation);
                            }
                            wood -= 15;

                            for (int i = 0; i < MyBlock.Length; i++)
                            {
                                if (MyBlock[i] == null)
                                {
                                    MyBlock[i] = BlockPrefabCreate;
                                    i = MyBlock.Length;
                                }
                            }

                            BlockOgran += 1;
                        }

                        TextCol.gameObject.SetActive(true);
                        TextCol.text = BlockOgran + "/" + "20";
                        PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                        PanelInformItem.SetActive(true);
                    }

                    // Mills: cap 5, cost 10 stone and 50 wood. Each new mill gets a reference to
                    // this controller and the current TypeMelnic.
                    if (VibItem == "Melnic" && BlockMelnic.GetComponent<StayNoneTrigger>().GoStay == true)
                    {
                        MelnikOgran = 0;

                        for (int i = 0; i < MyMelnic.Length; i++)
                        {
                            if (MyMelnic[i] != null)
                            {
                                MelnikOgran += 1;
                            }
                        }

                        if (MelnikOgran < 5)
                        {
                            if (ObscuredPrefs.GetInt("GoGame") == 0)
                            {
                                BlockPrefabCreate = PhotonNetwork.Instantiate(BlockMelnicPrefab.name, BlockMelnic.transform.position, BlockMelnic.transform.rotation, 0);
                            }

                            if (ObscuredPrefs.GetInt("GoGame") == 1)
                            {
                                BlockPrefabCreate = Instantiate(BlockMelnicPrefab, BlockMelnic.transform.position, BlockMelnic.transform.rotation);
                            }

                            BlockPrefabCreate.GetComponent<RotateAddPoint>()._ControllerResourse = gameObject.GetComponent<ControllerResourse>();
                            BlockPrefabCreate.GetComponent<RotateAddPoint>().TypeMel = TypeMelnic;

                            stone -= 10;
                            wood -= 50;

                            for (int i = 0; i < MyMelnic.Length; i++)
                            {
                                if (MyMelnic[i] == null)
                                {
                                    MyMelnic[i] = BlockPrefabCreate;
                                    i = MyMelnic.Length;
                                }
                            }

                            MelnikOgran += 1;
                        }

                        TextCol.gameObject.SetActive(true);
                        TextCol.text = MelnikOgran + "/" + "5";
                        PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                        PanelInformItem.SetActive(true);
                    }

                    // Stone mines: cap 20, cost 30 stone, with owner and team set as for Star.
                    // They share the BlockStone preview with Stone, so VibItem alone decides which
                    // of the two branches runs.
                    if (VibItem == "StoneMine" && BlockStone.GetComponent<StayNoneTrigger>().GoStay == true)
                    {
                        StoneMineOgran = 0;

                        for (int i = 0; i < MyStoneMine.Length; i++)
                        {
                            if (MyStoneMine[i] != null)
                            {
                                StoneMineOgran += 1;
                            }
                        }

                        if (StoneMineOgran < 20)
                        {
                            if (ObscuredPrefs.GetInt("GoGame") == 0)
                            {
                                BlockPrefabCreate = PhotonNetwork.Instantiate(BlockStoneMinePrefab.name, BlockStone.transform.position, BlockStone.transform.rotation, 0);
                            }

                            if (ObscuredPrefs.GetInt("GoGame") == 1)
                            {
                                BlockPrefabCreate = Instantiate(BlockStoneMinePrefab, BlockStone.transform.position, BlockStone.transform.rotation);
                            }
                            BlockPrefabCreate.GetComponent<HPAndDamage>().IdOwner = GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID;
                            BlockPrefabCreate.GetComponent<HPAndDamage>().ClanName = ObscuredPrefs.GetString("MyNameClan");
                            if (ObscuredPrefs.GetString("MyNameClan") != "")
                            {
                                BlockPrefabCreate.GetComponent<HPAndDamage>().OnNameClan();
                            }
                            stone -= 30;

                            for (int i = 0; i < MyStoneMine.Length; i++)
                            {
                                if (MyStoneMine[i] == null)
                                {
                                    MyStoneMine[i] = BlockPrefabCreate;
                                    i = MyStoneMine.Length;
                                }
                            }

                            StoneMineOgran += 1;
                        }

                        TextCol.gameObject.SetActive(true);
                        TextCol.text = StoneMineOgran + "/" + "20";
                        PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                        PanelInformItem.SetActive(true);
                    }

                    // Stone blocks: cap 20, cost 15 stone.
                    if (VibItem == "Stone" && BlockStone.GetComponent<StayNoneTrigger>().GoStay == true)
                    {
                        StoneOgran = 0;

                        for (int i = 0; i < MyStone.Length; i++)
                        {
                            if (MyStone[i] != null)
                            {
                                StoneOgran += 1;
                            }
                        }

                        if (StoneOgran < 20)
                        {
                            if (ObscuredPrefs.GetInt("GoGame") == 0)
                            {
                                BlockPrefabCreate = PhotonNetwork.Instantiate(BlockStonePrefab.name, BlockStone.transform.position, BlockStone.transform.rotation, 0);
                            }

                            if (ObscuredPrefs.GetInt("GoGame") == 1)
                            {
                                BlockPrefabCreate = Instantiate(BlockStonePrefab, BlockStone.transform.position, BlockStone.transform.rotation);
                            }
                            stone -= 15;

                            for (int i = 0; i < MyStone.Length; i++)
                            {
                                if (MyStone[i] == null)
                                {
                                    MyStone[i] = BlockPrefabCreate;
                                    i = MyStone.Length;
                                }
                            }

                            StoneOgran += 1;
                        }

                        TextCol.gameObject.SetActive(true);
                        TextCol.text = StoneOgran + "/" + "20";
                        PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                        PanelInformItem.SetActive(true);
                    }

                    // Towers: cap 4, cost 200 stone and 200 wood. Only the Photon path sets the
                    // owner on the first child's Tower component and the team name on HPAndDamage.
                    if (VibItem == "Tower" && BlockTower.GetComponent<StayNoneTrigger>().GoStay == true)
                    {
                        TowerOgran = 0;

                        for (int i = 0; i < MyTower.Length; i++)
                        {
                            if (MyTower[i] != null)
                            {
                                TowerOgran += 1;
                            }
                        }

                        if (TowerOgran < 4)
                        {
                            if (ObscuredPrefs.GetInt("GoGame") == 0)
                            {
                                BlockPrefabCreate = PhotonNetwork.Instantiate(BlockTowerPrefab.name, BlockTower.transform.position, BlockTower.transform.rotation, 0);
                                BlockPrefabCreate.transform.GetChild(0).gameObject.GetComponent<Tower>().IDowner = gameObject.GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID;
                                BlockPrefabCreate.GetComponent<HPAndDamage>().ClanName = ObscuredPrefs.GetString("MyNameClan");
                                if (ObscuredPrefs.GetString("MyNameClan") != "")
                                {
                                    BlockPrefabCreate.GetComponent<HPAndDamage>().OnNameClan();
                                }
                            }

                            if (ObscuredPrefs.GetInt("GoGame") == 1)
                            {
                                BlockPrefabCreate = Instantiate(BlockTowerPrefab, BlockTower.transform.position, BlockTower.transform.rotation);
                            }

                            stone -= 200;
                            wood -= 200;

                            for (int i = 0; i < MyTower.Length; i++)
                            {
                                if (MyTower[i] == null)
                                {
                                    MyTower[i] = BlockPrefabCreate;
                                    i = MyTower.Length;
                                }
                            }

                            TowerOgran += 1;
                        }

                        TextCol.gameObject.SetActive(true);
                        TextCol.text = TowerOgran + "/" + "4";
                        PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                        PanelInformItem.SetActive(true);
                    }

                    // Pets: cap 3, cost 200 stone, 200 wood and 100 food. The PETS component gets
                    // a reference to this controller.
                    if (VibItem == "Pets" && BlockFarm.GetComponent<StayNoneTrigger>().GoStay == true)
                    {
                        PetsOgran = 0;

                        for (int i = 0; i < MyPets.Length; i++)
                        {
                            if (MyPets[i] != null)
                            {
                                PetsOgran += 1;
                            }
                        }

                        if (PetsOgran < 3)
                        {
                            if (ObscuredPrefs.GetInt("GoGame") == 0)
                            {
                                BlockPrefabCreate = PhotonNetwork.Instantiate(BlockFarmPrefab.name, BlockFarm.transform.position, BlockFarm.transform.rotation, 0);
                            }

                            if (ObscuredPrefs.GetInt("GoGame") == 1)
                            {
                                BlockPrefabCreate = Instantiate(BlockFarmPrefab, BlockFarm.transform.position, BlockFarm.transform.rotation);
                            }

                            BlockPrefabCreate.GetComponent<PETS>()._ControllerResourse = gameObject.GetComponent<ControllerResourse>();

                            stone -= 200;
                            wood -= 200;
                            food -= 100;

                            for (int i = 0; i < MyPets.Length; i++)
                            {
                                if (MyPets[i] == null)
                                {
                                    MyPets[i] = BlockPrefabCreate;
                                    i = MyPets.Length;
                                }
                            }

                            PetsOgran += 1;
                        }

                        TextCol.gameObject.SetActive(true);
                        TextCol.text = PetsOgran + "/" + "3";
                        PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                        PanelInformItem.SetActive(true);
                    }

                    // Zabor: cap 25, cost 100 stone and 100 wood.
                    if (VibItem == "Zabor" && BlockZabor.GetComponent<StayNoneTrigger>().GoStay == true)
                    {
                        ZaborOgran = 0;

                        for (int i = 0; i < MyZabor.Length; i++)
                        {
                            if (MyZabor[i] != null)
                            {
                                ZaborOgran += 1;
                            }
                        }

                        if (ZaborOgran < 25)
                        {
                            if (ObscuredPrefs.GetInt("GoGame") == 0)
                            {
                                BlockPrefabCreate = PhotonNetwork.Instantiate(BlockZaborPrefab.name, BlockZabor.transform.position, BlockZabor.transform.rotation, 0);
                            }

                            if (ObscuredPrefs.GetInt("GoGame") == 1)
                            {
                                BlockPrefabCreate = Instantiate(BlockZaborPrefab, BlockZabor.transform.position, BlockZabor.transform.rotation);
                            }
                            stone -= 100;
                            wood -= 100;

                            for (int i = 0; i < MyZabor.Length; i++)
                            {
                                if (MyZabor[i] == null)
                                {
                                    MyZabor[i] = BlockPrefabCreate;
                                    i = MyZabor.Length;
                                }
                            }

                            ZaborOgran += 1;
                        }

                        TextCol.gameObject.SetActive(true);
                        TextCol.text = ZaborOgran + "/" + "25";
                        PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                        PanelInformItem.SetActive(true);
                    }

                    // Doors: cap 2, cost 100 stone and 100 wood. The owner id and team name go
                    // onto the Door component.
                    if (VibItem == "Door" && BlockDoor.GetComponent<StayNoneTrigger>().GoStay == true)
                    {
                        DoorOgran = 0;

                        for (int i = 0; i < MyDoor.Length; i++)
                        {
                            if (MyDoor[i] != null)
                            {
                                DoorOgran += 1;
                            }
                        }

                        if (DoorOgran < 2)
                        {
                            if (ObscuredPrefs.GetInt("GoGame") == 0)
                            {
                                BlockPrefabCreate = PhotonNetwork.Instantiate(BlockDoorPrefab.name, BlockDoor.transform.position, BlockDoor.transform.rotation, 0);
                            }

                            if (ObscuredPrefs.GetInt("GoGame") == 1)
                            {
                                BlockPrefabCreate = Instantiate(BlockDoorPrefab, BlockDoor.transform.position, BlockDoor.transform.rotation);
                            }

                            BlockPrefabCreate.GetComponent<Door>().IdOwner = GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID;
                            BlockPrefabCreate.GetComponent<Door>().ClanName = ObscuredPrefs.GetString("MyNameClan");
                            if (ObscuredPrefs.GetString("MyNameClan") != "")
                            {
                                BlockPrefabCreate.GetComponent<Door>().OnNameClan();
                            }

                            stone -= 100;
                            wood -= 100;

                            for (int i = 0; i < MyDoor.Length; i++)
                            {
                                if (MyDoor[i] == null)
                                {
                                    MyDoor[i] = BlockPrefabCreate;
                                    i = MyDoor.Length;
                                }
                            }

                            DoorOgran += 1;
                        }

                        TextCol.gameObject.SetActive(true);
                        TextCol.text = DoorOgran + "/" + "2";
                        PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                        PanelInformItem.SetActive(true);
                    }

                    // BonFire: cap 1, cost 50 stone and 50 wood.
                    if (VibItem == "BonFire" && BlockBonFire.GetComponent<StayNoneTrigger>().GoStay == true)
                    {
                        BonFireOgran = 0;

                        for (int i = 0; i < MyBonFire.Length; i++)
                        {
                            if (MyBonFire[i] != null)
                            {
                                BonFireOgran += 1;
                            }
                        }

                        if (BonFireOgran < 1)
                        {
                            if (ObscuredPrefs.GetInt("GoGame") == 0)
                            {
                                BlockPrefabCreate = PhotonNetwork.Instantiate(BlockBonFirePrefab.name, BlockBonFire.transform.position, BlockBonFire.transform.rotation, 0);
                            }

                            if (ObscuredPrefs.GetInt("GoGame") == 1)
                            {
                                BlockPrefabCreate = Instantiate(BlockBonFirePrefab, BlockBonFire.transform.position, BlockBonFire.transform.rotation);
                            }

                            stone -= 50;
                            wood -= 50;

                            for (int i = 0; i < MyBonFire.Length; i++)
                            {
                                if (MyBonFire[i] == null)
                                {
                                    MyBonFire[i] = BlockPrefabCreate;
                                    i = MyBonFire.Length;
                                }
                            }

                            BonFireOgran += 1;
                        }

                        TextCol.gameObject.SetActive(true);
                        TextCol.text = BonFireOgran + "/" + "1";
                        PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                        PanelInformItem.SetActive(true);
                    }

                    if (BlockPrefabCreate != null)
                    {
                        for (int i = 0; i < MasPrefabs.Length; i++)
                        {
                            if (MasPrefabs[i] == null)
                            {
                                MasPrefabs[i] = BlockPrefabCreate;
                            }
                        }

                        // After a successful placement, turn speed returns to 10 and movement
                        // speed to 0.001, the latter only while HP.WaterStop is 0.
                        if (GetComponent<ControllerHero>().Player.GetComponent<HP>().WaterStop == 0)
                        {
                            GetComponent<ControllerHero>().speed = 0.001f;
                        }
                        GetComponent<ControllerHero>().speedRot = 10f;
                    }
                    else if (BlockPrefabCreate == null)
                    {
                        // Nothing was created. A Tower still closes its preview and restores
                        // speed; any other building, blocked or at its cap, sets keepPreview so
                        // the slow preview stays up.
                        if (VibItem == "Tower")
                        {
                            for (int i = 0; i < MasPrefabs.Length; i++)
                            {
                                if (MasPrefabs[i] == null)
                                {
                                    MasPrefabs[i] = BlockPrefabCreate;
                                }
                            }

                            if (GetComponent<ControllerHero>().Player.GetComponent<HP>().WaterStop == 0)
                            {
                                GetComponent<ControllerHero>().speed = 0.001f;
                            }
                            GetComponent<ControllerHero>().speedRot = 10f;
                        }
                        else
                        {
                            keepPreview = 1;
                        }
                    }
                }
            }

            // Closing the preview hides every preview object, re-equips the weapon from typeGun,
            // TypeAxe and TypeBow as OnModeItem does, and returns ModeItem to 0.
            if (keepPreview == 0)
            {
                BlockPechenko.SetActive(false);
                BlockApple.SetActive(false);
                BlockStar.SetActive(false);
                BlockWood.SetActive(false);
                BlockStone.SetActive(false);
                BlockMelnic.SetActive(false);
                BlockTower.SetActive(false);
                BlockFarm.SetActive(false);
                BlockZabor.SetActive(false);
                BlockDoor.SetActive(false);
                BlockBonFire.SetActive(false);

                if (TypeAxe == 0 && gameObject.GetComponent<ControllerHero>().typeGun == 0)
                {
                    Axe1.SetActive(true);
                }

                if (TypeAxe == 1 && gameObject.GetComponent<ControllerHero>().typeGun == 0)
                {
                    Axe2.SetActive(true);
                }

                if (gameObject.GetComponent<ControllerHero>().typeGun == 1)
                {
                    if (TypeBow == 0)
                    {
                        Bow.SetActive(true);
                    }

                    if (TypeBow == 1)
                    {
                        Bow2.SetActive(true);
                    }
                }

                if (gameObject.GetComponent<ControllerHero>().typeGun == 2)
                {
                    Hands.SetActive(false);
                    Gun.SetActive(true);
                }

                ModeItem = 0;
            }
        }
    }

    [PunRPC]
    void OnCreateTower(int _IDowner, Vector3 _position, Quaternion _rotation, PhotonPlayer owner)
    {
    }

    /// <summary>
    /// Applies choices from the age panels. "Axe2" keeps TypeAxe 0 with CountItemsAdd 2. "Axe1"
    /// equips the Axe2 object and sets TypeAxe 1 to match the re-equip rule, storing DamageEnemyAdd
    /// 35 and CountItemsAdd 1. The other names switch which food or building icon is offered and
    /// close their panel.
    /// </summary>
    public void OnSelectItem(string nameIcon)
    {
        if (nameIcon == "Axe2")
        {
            ObscuredPrefs.SetInt("CountItemsAdd", 2);
            SelectPanel1.SetActive(false);
            TypeAxe = 0;
        }

        if (nameIcon == "Axe1")
        {
            ObscuredPrefs.SetInt("CountItemsAdd", 1);
            ObscuredPrefs.SetInt("DamageEnemyAdd", 35);
            SelectPanel1.SetActive(false);
            Axe1.SetActive(false);
            Axe2.SetActive(true);
            TypeAxe = 1;
        }

        if (nameIcon == "Apple")
        {
            _cookieIcon.SetActive(false);
            _appleIcon.SetActive(true);
            SelectPanel2.SetActive(false);
        }

        if (nameIcon == "Cookie")
        {
            _appleIcon.SetActive(false);
            _cookieIcon.SetActive(true);
            SelectPanel2.SetActive(false);
        }

        if (nameIcon == "Star")
        {
            _mineIcon.SetActive(false);
            _startIcon.SetActive(true);
            SelectPanel3.SetActive(false);
        }

        if (nameIcon == "StoneMine")
        {
            _startIcon.SetActive(false);
            _mineIcon.SetActive(true);
            SelectPanel3.SetActive(false);
        }
    }

    /// <summary>
    /// Pause menu actions: 0 shows an Appodeal ad, 1 leaves the match, 2 closes the pause menu and
    /// 3 opens it.
    /// </summary>
    public void OnSelectMenuOver(int nm)
    {
        if (nm == 0)
        {
            AppodealAds.Unity.Api.Appodeal.show(128);
        }

        // Leaving destroys the background audio object, then broadcasts LeaveNam in the Photon
        // path or loads scene 0 in the local path. If the player has a LeaveRoom component, an
        // interstitial is shown while ADS is 0, and the Photon room is left.
        if (nm == 1)
        {
            Destroy(GameObject.FindWithTag("AudioFone"));

            if (ObscuredPrefs.GetInt("GoGame") == 0)
            {
                photonView.RPC("LeaveNam", PhotonTargets.All, GameObject.FindWithTag("NewCam").GetComponent<ControllerHero>().GetComponent<PhotonView>().viewID, PhotonNetwork.playerName);
            }

            if (ObscuredPrefs.GetInt("GoGame") == 1)
            {
                SceneManager.LoadScene(0);
            }

            if (GameObject.FindWithTag("NewCam").GetComponent<ControllerHero>().Player.GetComponent<LeaveRoom>())
            {
                if(ObscuredPrefs.GetInt("ADS")==0)
                    AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);

                PhotonNetwork.LeaveRoom(true);
            }
        }

        if (nm == 2)
        {
            MenuPause.SetActive(false);
        }

        if (nm == 3)
        {
            MenuPause.SetActive(true);
        }
    }

    /// <summary>
    /// Team window tabs, using Russian or default sprites by device language. Every call first
    /// selects the create tab; then 0 switches to search and 1 keeps create. 2 toggles the team
    /// window and rebuilds its player list when it opens.
    /// </summary>
    public void OnTeam(int nm)
    {
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            imageSearchTeam.sprite = spriteSearchTeamOffRUS;
            imageCreateTeam.sprite = spriteCreateTeamOnRUS;

            PanelSearchTeam.SetActive(false);
            PanelCreateTeam.SetActive(true);

            if (nm == 0)
            {
                imageCreateTeam.sprite = spriteCreateTeamOffRUS;
                imageSearchTeam.sprite = spriteSearchTeamOnRUS;

                PanelCreateTeam.SetActive(false);
                PanelSearchTeam.SetActive(true);
            }

            if (nm == 1)
            {
                imageSearchTeam.sprite = spriteSearchTeamOffRUS;
                imageCreateTeam.sprite = spriteCreateTeamOnRUS;
                PanelSearchTeam.SetActive(false);
                PanelCreateTeam.SetActive(true);
            }
        }
        else
        {
            imageSearchTeam.sprite = spriteSearchTeamOff;
            imageCreateTeam.sprite = spriteCreateTeamOn;

            PanelSearchTeam.SetActive(false);
            PanelCreateTeam.SetActive(true);

            if (nm == 0)
            {
                imageCreateTeam.sprite = spriteCreateTeamOff;
                imageSearchTeam.sprite = spriteSearchTeamOn;

                PanelCreateTeam.SetActive(false);
                PanelSearchTeam.SetActive(true);
            }

            if (nm == 1)
            {
                imageSearchTeam.sprite = spriteSearchTeamOff;
                imageCreateTeam.sprite = spriteCreateTeamOn;
                PanelSearchTeam.SetActive(false);
                PanelCreateTeam.SetActive(true);
            }
        }

        if (nm == 2)
        {
            // ActiveT stops one call from opening the window and then closing it again straight
            // away.
            int ActiveT = 0;
            if (TEAM_PARENT.activeSelf == false)
            {
                TEAM_PARENT.SetActive(true);
                OnUpdateListPlayers();
                ActiveT = 1;
            }

            if (ActiveT == 0)
            {
                if (TEAM_PARENT.activeSelf == true)
                {
                    TEAM_PARENT.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// In the Photon path a non-empty name goes to the backend through Send. In the local path the
    /// name is applied at once, even if it is empty.
    /// </summary>
    public void OnCreateClan(InputField textField)
    {
        TextInfoCreateTeam.text = "";
        PanelFoneTeamInfo.SetActive(true);

        if (ObscuredPrefs.GetInt("GoGame") == 0)
        {
            if (textField.text != "")
            {
                url = "www.game-backend.example/setget.php";
                namteam = textField.text;
                StartCoroutine("Send");
                OnUpdateListPlayers();
            }
        }

        if(ObscuredPrefs.GetInt("GoGame") == 1)
        {
            GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName = textField.text;
            TextInfoCreateTeam.text = "Done!";
            TextTapToClose.enabled = true;
        }
    }

    /// <summary>
    /// Posts CreateTeam. Only the exact reply "The team created!" makes this player admin of the
    /// new team, stores it in MyNameClan and swaps the team panels; any other reply is just shown.
    /// </summary>
    private IEnumerator Send()
    {
        print("Погнали");
        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TeamName", namteam);
        form.AddField("IdDevice", id_device);
        form.AddField("TypeOper", "CreateTeam");

        WWW www = new WWW("https://" + url, form);

        yield return www;

        TextInfoCreateTeam.text = www.text;
        TextTapToClose.enabled = true;

        if (TextInfoCreateTeam.text == "The team created!")
        {
            PanelDeleteClan.SetActive(true);
            ParentCreateClan.SetActive(false);

            GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName = namteam;
            ObscuredPrefs.SetString("I_Admin_Clane", "Admin");
            ObscuredPrefs.SetString("MyNameClan", namteam);

            OnUpdateListPlayers();
        }
    }

    /// <summary>
    /// Shows the my-team badge with the current team name, or hides it when there is no team.
    /// </summary>
    public void OnUpdateTeam()
    {
        if (GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName != "")
        {
            PanelkaMyTeam.SetActive(true);
            TextPanelkaMyTeam.text = "MY TEAM: " + GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName;
        }
        else
        {
            PanelkaMyTeam.SetActive(false);
        }
    }

    /// <summary>
    /// Only type 0 (leave) is handled: it shows a wait message and starts LeaveTeam.
    /// </summary>
    public void OnLeaveJoinTeam(int type)
    {
        if (type == 0)
        {
            PanelFoneTeamInfo.SetActive(true);
            TextInfoCreateTeam.text = "Please, wait...";
            StartCoroutine("LeaveTeam");
        }
    }

    /// <summary>
    /// Broadcast by LeaveTeam: every client whose player is in the named team clears that team
    /// locally.
    /// </summary>
    [PunRPC]
    void RemovedTeam(string name_team)
    {
        if (GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName == name_team)
        {
            GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName = "";
            ObscuredPrefs.SetString("MyNameClan", "");
        }
    }

    /// <summary>
    /// Posts LeaveTeam with the current team name. On the exact reply "The team removed!", the
    /// create and delete panels are chosen from prefs as in Start and RemovedTeam is broadcast. Any
    /// other reply clears only the local team name. Both cases hide the badge, allow closing the
    /// info panel and clear MyNameClan.
    /// </summary>
    private IEnumerator LeaveTeam()
    {
        string id_device = ObscuredPrefs.GetString("MyID");
        url = "www.game-backend.example/setget.php";

        WWWForm form = new WWWForm();
        form.AddField("TeamName", GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName);
        form.AddField("IdDevice", id_device);
        form.AddField("TypeOper", "LeaveTeam");

        WWW www = new WWW("https://" + url, form);

        yield return www;

        TextInfoCreateTeam.text = www.text;

        if (TextInfoCreateTeam.text == "The team removed!")
        {
            if (ObscuredPrefs.GetInt("ParentCreateClan") == 1)
            {
                if (ObscuredPrefs.GetString("I_Admin_Clane") != "Admin")
                {
                    if (ObscuredPrefs.GetString("MyNameClan") == "")
                    {
                        ParentCreateClan.SetActive(true);
                    }
                    else
                    {
                        ParentCreateClan.SetActive(false);
                        PanelDeleteClan.SetActive(true);
                    }
                }
                else
                {
                    ParentCreateClan.SetActive(false);
                    PanelDeleteClan.SetActive(true);
                }
            }

            photonView.RPC("RemovedTeam", PhotonTargets.All, GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName);
        }
        else
        {
            GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName = "";
        }

        PanelkaMyTeam.SetActive(false);
        TextTapToClose.enabled = true;
        ObscuredPrefs.SetString("MyNameClan", "");
    }

    /// <summary>
    /// Rebuilds the team window's player list. Old active rows are destroyed, the lobby name is
    /// shown, and rows are added for the local player alone or for every Photon player. Add and
    /// remove buttons are set per row, according to whether the player is the local one and, for an
    /// admin, whether their team matches.
    /// </summary>
    public void OnUpdateListPlayers()
    {
        // The window is switched off and on again only if it is already open; a closed window
        // stays closed.
        if (TEAM_PARENT.activeSelf == true)
        {
            TEAM_PARENT.SetActive(false);
            TEAM_PARENT.SetActive(true);
        }

        GameObject[] panelObj = GameObject.FindGameObjectsWithTag("PanelPlayer");
        foreach (GameObject KillPanel in panelObj)
        {
            // Only active PanelPlayer objects are destroyed; inactive ones are kept.
            if (KillPanel.activeSelf == true)
            {
                Destroy(KillPanel);
            }
        }

        if (ObscuredPrefs.GetInt("GoGame") == 0)
        {
            LobbyNameText.text = "LOBBY: " + PhotonNetwork.room.Name;
        }

        if (ObscuredPrefs.GetInt("GoGame") == 1)
        {
            LobbyNameText.text = "LOBBY: " + ObscuredPrefs.GetString("RMN");

            GameObject PanelClone = Instantiate(PanelPrefab, new Vector2(0f, 0f), Quaternion.identity);
            PanelClone.SetActive(true);
            PanelClone.transform.SetParent(ParentPanel.transform);
            PanelClone.transform.localScale = new Vector3(1.838217f, 1.838217f, 1.838217f);
            PanelClone.GetComponent<PanelInfoPlayer>().OnTextName(ObscuredPrefs.GetString("NickName"), 1);
        }

        if (ObscuredPrefs.GetInt("GoGame") == 0)
        {
            // Rows are numbered from 1 in player-list order. Each carries the owner id that
            // OnNoticeClan and OnDeleteUser read.
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                GameObject PanelClone = Instantiate(PanelPrefab, new Vector2(0f, 0f), Quaternion.identity);
                PanelClone.SetActive(true);
                PanelClone.transform.SetParent(ParentPanel.transform);
                PanelClone.transform.localScale = new Vector3(1.838217f, 1.838217f, 1.838217f);
                PanelClone.GetComponent<PanelInfoPlayer>().OnTextName(PhotonNetwork.playerList[i].NickName, i + 1);
                PanelClone.GetComponent<PanelInfoPlayer>().OwnerID = PhotonNetwork.playerList[i].ID;

                if (GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().owner.ID == PhotonNetwork.playerList[i].ID)
                {
                    PanelClone.GetComponent<PanelInfoPlayer>().AddPlayerBut.SetActive(false);
                    PanelClone.GetComponent<PanelInfoPlayer>().DeletePlayerBut.SetActive(false);
                }

                print("Игроков: " + GameObject.FindGameObjectsWithTag("PlayerGame").Length);
                foreach (GameObject PlayerTower in GameObject.FindGameObjectsWithTag("PlayerGame"))
                {
                    if (PlayerTower.GetComponent<HP>().gameObject.GetComponent<PhotonView>().ownerId == PhotonNetwork.playerList[i].ID)
                    {
                        // Only an admin gets button changes here. A teammate's row hides add and,
                        // unless it is the admin's own, shows remove; a row in another team hides
                        // both; a row with no team shows add. For non-admins the buttons keep
                        // their earlier state.
                        if (ObscuredPrefs.GetString("I_Admin_Clane") == "Admin")
                        {
                            if (PlayerTower.GetComponent<HP>().ClanName != "")
                            {
                                print(PlayerTower.GetComponent<HP>().ClanName + " &&&  " + GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName);

                                print("1111");
                                if (PlayerTower.GetComponent<HP>().ClanName == GetComponent<ControllerHero>().Player.GetComponent<HP>().ClanName)
                                {
                                    PanelClone.GetComponent<PanelInfoPlayer>().AddPlayerBut.SetActive(false);
                                    if (PlayerTower.GetComponent<HP>().gameObject.GetComponent<PhotonView>().owner.ID != GetComponent<ControllerHero>().Player.GetComponent<HP>().GetComponent<PhotonView>().owner.ID)
                                    {
                                        PanelClone.GetComponent<PanelInfoPlayer>().DeletePlayerBut.SetActive(true);
                                    }
                                }
                                else
                                {
                                    PanelClone.GetComponent<PanelInfoPlayer>().AddPlayerBut.SetActive(false);
                                    PanelClone.GetComponent<PanelInfoPlayer>().DeletePlayerBut.SetActive(false);
                                }

                            }
                            else if (PlayerTower.GetComponent<HP>().ClanName == "")
                            {
                                PanelClone.GetComponent<PanelInfoPlayer>().AddPlayerBut.SetActive(true);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends a non-empty message, prefixed with the sender's name. It goes to
    /// HPBarPosition.OnMessage, then to every client's chat through the OnTextChat RPC, or straight
    /// to OnTextChat in the local path. The field is then cleared.
    /// </summary>
    public void OnMessageSend(InputField _IputFieldMes)
    {
        if (_IputFieldMes.text != "")
        {
            hPBarPosition.OnMessage(_IputFieldMes.text);

            if (ObscuredPrefs.GetInt("GoGame") == 0)
            {
                photonView.RPC("OnTextChat", PhotonTargets.All, PhotonNetwork.playerName + ": " + _IputFieldMes.text);
            }

            if (ObscuredPrefs.GetInt("GoGame") == 1)
            {
                OnTextChat(ObscuredPrefs.GetString("NickName") + ": " + _IputFieldMes.text);
            }

            _IputFieldMes.text = "";
        }
    }

    /// <summary>
    /// Scrolls the chat like OnTextChat but leaves the new-message marker alone.
    /// </summary>
    void OnTextChat2(string textMessage)
    {
        // With lines [a, b, c] and message d, the lines become [b, c, d]. The oldest line in slot
        // 0 is dropped, and the newest always goes in the last slot.
        for (int i = 0; i < _TextChat.Length - 1; i++)
        {
            _TextChat[i].text = _TextChat[i + 1].text;
        }
        _TextChat[_TextChat.Length - 1].text = textMessage;
    }

    /// <summary>
    /// Set by the chat UI; OnTextChat shows MesObject only while the chat is closed.
    /// </summary>
    public bool IsChatOpen;
    public void OnModeChat(bool mod)
    {
        IsChatOpen = mod;
    }

    public GameObject MesObject;
    /// <summary>
    /// Every client receives this in the Photon path. MesObject is shown while the chat is closed
    /// and hidden while it is open, and then the lines scroll as in OnTextChat2.
    /// </summary>
    [PunRPC]
    void OnTextChat(string textMessage)
    {
        if(IsChatOpen==false)
        {
            MesObject.SetActive(true);
        }

        if (IsChatOpen == true)
        {
            MesObject.SetActive(false);
        }

        for (int i = 0; i < _TextChat.Length - 1; i++)
        {
            _TextChat[i].text = _TextChat[i + 1].text;
        }
        _TextChat[_TextChat.Length - 1].text = textMessage;
    }

    /// <summary>
    /// The info panel can be dismissed only once TextTapToClose is enabled, which the team
    /// coroutines do after the backend replies; until then taps are ignored.
    /// </summary>
    public void OnTapToClose()
    {
        if (TextTapToClose.enabled == true)
        {
            TextInfoCreateTeam.text = "";
            TextTapToClose.enabled = false;
            PanelAcceptTeam.SetActive(false);
            PanelFoneTeamInfo.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the top scoreboard score out of 10000; OnUpdateLeaderboard and Lader write it.
    /// </summary>
    public Text TextEndCounts;
    public HPBarPosition hPBarPosition;
    /// <summary>
    /// Scoreboard refresh timer; Update resets it after 1.5 seconds.
    /// </summary>
    public float tml;

    /// <summary>
    /// Has an empty body, so nothing is written to or read from the stream.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) { }
}
