// A match scene (Mars, Moon, Neptun; Tutorial): the camera "NewCam" with the hero's and the resources'
// controllers, the canvases, the network worker, resources to gather, the market and water.
using UnityEngine;
using UnityEngine.UI;

public static partial class Game
{
    /// <summary>
    /// Ten slot counts, read by index when the ControllerResourse slot arrays are sized below: 0
    /// sizes MyStar (10), 1 MyBlock (20), 4 MyMelnic (5), 7 MyZabor (25), 9 MyBonFire (1).
    /// Reordering it changes which array gets which length.
    /// </summary>
    public static readonly int[] BuildLimits = { 10, 20, 20, 20, 5, 4, 3, 25, 2, 1 };

    /// <summary>
    /// Reads prefabs by name from the prefab dictionary, so Prefabs must already have run, as Boot
    /// does before it registers the scenes. The tutorial flag changes three things: the player
    /// prefab the worker spawns, the parent of the first three resources, and whether Tut3 starts
    /// active.
    /// </summary>
    static void Match(bool tutorial)
    {
        // Program finds this object by the "NewCam" tag and reads ControllerHero,
        // ControllerResourse and SavTutVar from it, so these components stay together here.
        GameObject cam = Obj("NewCam", null, "NewCam");
        cam.AddComponent<PhotonView>();
        ControllerHero hero = cam.AddComponent<ControllerHero>();
        ControllerResourse res = cam.AddComponent<ControllerResourse>();
        SavTutVar hints = cam.AddComponent<SavTutVar>();
        AddResCall video = cam.AddComponent<AddResCall>();
        Obj("CameraMap");
        Obj("CanvasBarName", null, "CanvasBarName");
        Transform ui = Obj("Canvas").transform;
        // One BuyManager is shared by the hero and the video component through the chained
        // assignment.
        hero._BuyManager = video._BuyManager = Obj("BuyManager").AddComponent<BuyManager>();

        hero.speed = 0.001f;
        hero.speedRot = 10;
        hero.MoveImageJoy = Ui<Image>("MoveJoystick", ui);
        hero.rotateJoy = Obj("RotateJoystick", ui).AddComponent<EasyJoystick>();
        hero.StrelaPrefab = prefab["Strela"];
        hero.StrelaPrefab2 = prefab["Strela2"];
        hero.BulletPrefab = prefab["Bullet"];
        hero.Zombie1Prefab = prefab["Zombie1"];
        hero.Zombie2Prefab = prefab["Zombie2"];
        hero.Zombie3Prefab = prefab["Zombie3"];
        hero.ParentDisableAllTrees = Obj("Trees");
        hero.ShopMarket = Obj("Shop", ui, active: false);
        // Comes after the hand wiring because Fill skips any field that is already set; the names
        // listed stay null for the scripts to fill in at run time.
        Fill(hero, "_Camera", "_CameraMap", "Head", "_Animator", "Player", "spawnstrel", "SpawnBullet", "Zombie1", "Zombie2", "Zombie3", "_tutorials");

        res.TextTable = Many(12, i => Label("LeaderName" + i, ui));
        res.TextTableScores = Many(12, i => Label("LeaderScore" + i, ui));
        res.ObjectEndFinished = Obj("EndOfMatch", ui, active: false);
        res.TextNickName = Many(12, i => Label("EndName" + i, res.ObjectEndFinished.transform));
        res.TextPoint = Many(12, i => Label("EndScore" + i, res.ObjectEndFinished.transform));
        // Four kill-feed lines, each with a DisableObject and each created inactive.
        res._TextsKill = Many(4, i =>
        {
            Text line = Label("KillFeed" + i, ui);
            line.gameObject.AddComponent<DisableObject>();
            line.gameObject.SetActive(false);
            return line;
        });
        res._TextChat = Many(5, i => Label("ChatLine" + i, ui));
        res.MyStar = new GameObject[BuildLimits[0]];
        res.MyBlock = new GameObject[BuildLimits[1]];
        res.MyStone = new GameObject[BuildLimits[2]];
        res.MyStoneMine = new GameObject[BuildLimits[3]];
        res.MyMelnic = new GameObject[BuildLimits[4]];
        res.MyTower = new GameObject[BuildLimits[5]];
        res.MyPets = new GameObject[BuildLimits[6]];
        res.MyZabor = new GameObject[BuildLimits[7]];
        res.MyDoor = new GameObject[BuildLimits[8]];
        res.MyBonFire = new GameObject[BuildLimits[9]];
        res.BlockStarPrefab = prefab["Star"];
        res.BlockWoodPrefab = prefab["WoodBlock"];
        res.BlockStonePrefab = prefab["StoneBlock"];
        res.BlockStoneMinePrefab = prefab["StoneMine"];
        res.BlockMelnicPrefab = prefab["Melnic"];
        res.BlockTowerPrefab = prefab["TowerBlock"];
        res.BlockFarmPrefab = prefab["Farm"];
        res.BlockZaborPrefab = prefab["Zabor"];
        res.BlockDoorPrefab = prefab["Door"];
        res.BlockBonFirePrefab = prefab["BonFire"];
        // The door preview hangs under the camera, not under a player's head like the other
        // previews.
        res.BlockDoor = Preview("DoorPrefab", cam.transform);

        // 10 + HeadSkins head sprites, so 34 with HeadSkins at 24; the shop markers below come as
        // closed and open pairs per skin, the open ones inactive.
        res.SpritesSkin = Many(10 + HeadSkins, i => Art("Head" + i));
        res.SpriteWeaponSkin = Many(WeaponSkins, i => Art("Axe" + i));
        res.SkinsMenu = Many(HeadSkins, i => Art("SkinIcon" + i));
        Transform shop = hero.ShopMarket.transform;
        res.CloseSkinHead = Many(HeadSkins, i => Obj("CloseSkin" + i, shop));
        res.OpenSkinsHead = Many(HeadSkins, i => Obj("OpenSkin" + i, shop, active: false));
        res.CloseSkinWeaponHead = Many(WeaponSkins, i => Obj("CloseWeaponSkin" + i, shop));
        res.OpenSkinsWeaponHead = Many(WeaponSkins, i => Obj("OpenWeaponSkin" + i, shop, active: false));

        // The panel that tells what an item costs, or how many of it stand.
        res.PanelInformItem = Obj("PanelInformItem", ui, active: false);
        res.PanelInformItem.AddComponent<DisablePanel>();
        Transform info = res.PanelInformItem.transform;
        res.Pirog = Obj("Pirog", info, active: false);
        res.Keks = Obj("Keks", info, active: false);
        res.Stone1 = Obj("Stone1", info, active: false);
        res.Stone2 = Obj("Stone2", info, active: false);
        res.Stone3 = Obj("Stone3", info, active: false);
        res.Melnic = Obj("Melnic", info, active: false);
        res.Tower = Obj("Tower", info, active: false);
        res.Wood = Obj("Wood", info, active: false);
        res.FireWod = Obj("FireWod", info, active: false);
        res.Animals = Obj("Animals", info, active: false);
        res.Egg = Obj("Egg", info, active: false);
        res.TextCol = Label("TextCol", info);

        res.TEAM_PARENT = Obj("Team", ui, active: false);
        res.ParentPanel = Obj("TeamRows", res.TEAM_PARENT.transform);
        res.PanelPrefab = Obj("TeamRow", ui, "PanelPlayer", false);
        PanelInfoPlayer row = res.PanelPrefab.AddComponent<PanelInfoPlayer>();
        row.TextName = Label("Name", res.PanelPrefab.transform);
        row.Number = Label("Number", res.PanelPrefab.transform);
        row.AddPlayerBut = Obj("Invite", res.PanelPrefab.transform, active: false);
        row.DeletePlayerBut = Obj("Remove", res.PanelPrefab.transform, active: false);
        // Runs after all the hand wiring above, so only fields still null get placeholders; the
        // listed names stay null for the scripts to set.
        Fill(res, "Axe1", "Axe2", "Bow", "Bow2", "Gun", "Hands", "BlockPechenko", "BlockApple", "BlockStar", "BlockWood", "BlockStone",
            "BlockMelnic", "BlockTower", "BlockFarm", "BlockZabor", "BlockBonFire", "Head", "hPBarPosition");
        // TextTapToClose is not wired by hand, so this line relies on Fill having given it a
        // component; it starts disabled.
        res.TextTapToClose.enabled = false;

        // Fill gives each unset GameObject field of SavTutVar an inactive placeholder, so a hint
        // such as Tut3 starts hidden and only the tutorial switches it on.
        Fill(hints);
        if (tutorial) hints.Tut3.SetActive(true);

        GameObject network = Obj("WorkerInGame");
        network.AddComponent<PhotonView>();
        network.AddComponent<InRoomChat>();
        WorkerInGame worker = network.AddComponent<WorkerInGame>();
        worker.playerPrefab = prefab[tutorial ? "PlayerTutorial" : "Player"].transform;
        worker._ControllerResourse = res;
        res._WorkerInGame = worker;
        worker.PosSpawnTut = Obj("SpawnTutorial", null, new Vector3(-10, -10, 0)).transform;

        // The map: x from -67 to 37, y from -47 to 13.
        string[] kinds = { "Wood", "Stone", "Food" };
        // Twelve resources cycle through the kinds by i % 3 and are tagged with the kind, the same
        // strings the player's weapons are given. x steps by 8 from -60 to 28; y is -30 for even i
        // and 0 for odd. Example: i = 4 gives "Stone4" at (-28, -30). In the tutorial Wood0,
        // Stone1 and Food2 go under Trees.
        for (int i = 0; i < 12; i++)
        {
            Transform parent = tutorial && i < 3 ? hero.ParentDisableAllTrees.transform : null;
            Resource(kinds[i % 3] + i, kinds[i % 3], new Vector3(-60 + 8 * i, i % 2 == 0 ? -30 : 0, 0), parent);
        }
        // Market and water are only tagged objects with a collider, at (30, 10) and (-40, 10).
        Obj("Market", null, new Vector3(30, 10, 0), "Market").AddComponent<CircleCollider2D>();
        Obj("Water", null, new Vector3(-40, 10, 0), "WaterStopping").AddComponent<CircleCollider2D>();
    }

    /// <summary>
    /// A resource gets a collider and a BackPosition with its own 0.3-second "Udar" clip, the same
    /// parts Block gives built blocks, but no PhotonView or HPAndDamage.
    /// </summary>
    static GameObject Resource(string name, string tag, Vector3 position, Transform parent)
    {
        GameObject r = Obj(name, parent, position, tag);
        r.AddComponent<CircleCollider2D>();
        BackPosition back = r.AddComponent<BackPosition>();
        back._Animation = r.AddComponent<Animation>();
        back.clipUdar = new AnimationClip { name = "Udar", length = 0.3f };
        return r;
    }
}
