// The prefabs that PhotonNetwork.Instantiate and Instantiate make copies of, with the scripts that run on them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Game
{
    /// <summary>
    /// Prefab templates by name; later builders and the scene builders look their dependencies up
    /// here, and the indexer throws KeyNotFoundException if a name is missing when read.
    /// </summary>
    static readonly Dictionary<string, GameObject> prefab = new Dictionary<string, GameObject>();

    /// <summary>
    /// Stores and returns whatever Engine.Prefab gives back; registering a name twice overwrites
    /// the earlier entry.
    /// </summary>
    static GameObject Prefab(string name, System.Action<GameObject> build) { return prefab[name] = Engine.Prefab(name, build); }

    /// <summary>
    /// Order matters because builders read earlier entries: Effect comes first for arrows, blocks
    /// and pets; Strela before the tower and the bot; StoneBlock and Melnic before Bot; Bot and
    /// Alien before the two player prefabs.
    /// </summary>
    static void Prefabs()
    {
        Prefab("Effect", e => e.AddComponent<PhotonView>());
        Arrow("Strela", "Strela1");
        Arrow("Strela2", "Strela2");
        Arrow("Bullet", "bullet1");

        // The third argument sets HPAndDamage.Damage; here only Star and StoneMine pass true.
        Block("Star", "BlockItems", true);
        Block("WoodBlock", "BlockItems", false);
        Block("StoneBlock", "BlockItems", false);
        Block("StoneMine", "BlockItems", true);
        // The mill adds a RotateAddPoint with SpeedRotate 2, a Blades child that has a
        // SpriteRenderer, and two sprites.
        Block("Melnic", "BlockItems", false, m =>
        {
            RotateAddPoint mill = m.AddComponent<RotateAddPoint>();
            mill.SpeedRotate = 2;
            mill.RotateSPR = Obj("Blades", m.transform);
            mill.RotateSPR.AddComponent<SpriteRenderer>();
            mill.sprite1 = Art("Mill");
            mill.sprite2 = Art("StrongMill");
        });
        // Tagged "Tower" instead of "BlockItems". The Tower script sits on a TowerTop child with
        // its own PhotonView and collider, apart from the block's.
        Block("TowerBlock", "Tower", false, t =>
        {
            GameObject top = Obj("TowerTop", t.transform);
            top.AddComponent<PhotonView>();
            top.AddComponent<CircleCollider2D>();
            Tower tower = top.AddComponent<Tower>();
            tower.StrelaPrefab = prefab["Strela"];
            tower.Bshna = Obj("Top", top.transform);
            GameObject[] spawns = Many(4, i => Obj("Spawn" + i, tower.Bshna.transform));
            // The four spawn points face 0, 90, 180 and 270 degrees about z, one for each
            // spawnstrel field; for example i = 3 gives 270.
            for (int i = 0; i < 4; i++) spawns[i].transform.rotation = Quaternion.Euler(0, 0, 90 * i);
            tower.spawnstrel1 = spawns[0];
            tower.spawnstrel2 = spawns[1];
            tower.spawnstrel3 = spawns[2];
            tower.spawnstrel4 = spawns[3];
        });
        // The farm holds three pets, created inactive and tagged "Pets", each with its own
        // PhotonView, collider and HPAndDamage using the Effect prefab.
        Block("Farm", "BlockItems", false, f =>
        {
            PETS farm = f.AddComponent<PETS>();
            GameObject[] pets = Many(3, i => Obj("Pet" + i, f.transform, "Pets", false));
            foreach (GameObject pet in pets)
            {
                pet.AddComponent<PhotonView>();
                pet.AddComponent<CircleCollider2D>();
                pet.AddComponent<HPAndDamage>().prefabParticle = prefab["Effect"];
                pet.AddComponent<PetsSinhoFasa>();
                pet.AddComponent<IIPets>();
            }
            farm.Pet1 = pets[0];
            farm.Pet2 = pets[1];
            farm.Pet3 = pets[2];
        });
        // The Zabor script sits on a Joint child and is given its block root, its rotObj (the
        // joint itself) and an inactive Link child.
        Block("Zabor", "BlockItems", false, z =>
        {
            GameObject joint = Obj("Joint", z.transform);
            joint.AddComponent<CircleCollider2D>();
            Zabor wall = joint.AddComponent<Zabor>();
            wall.MyParentBlock = z;
            wall.rotObj = joint;
            wall.EnableBlock = Obj("Link", joint.transform, active: false);
        });
        // The door's DoorRot is a child of the block.
        Block("Door", "BlockItems", false, d => d.AddComponent<Door>().DoorRot = Obj("DoorRot", d.transform));
        // BonFire does not go through Block: it has its own tag and no HPAndDamage or
        // BackPosition.
        Prefab("BonFire", b =>
        {
            b.tag = "BonFire";
            b.AddComponent<PhotonView>();
            b.AddComponent<CircleCollider2D>();
            b.AddComponent<BonFire>();
        });

        // Alien is built like the zombies; the tutorial player takes it as PrefabAlien.
        foreach (string name in new[] { "Zombie1", "Zombie2", "Zombie3", "Alien" }) Zombie(name);
        Bot();
        Player("Player", false);
        Player("PlayerTutorial", true);
    }

    /// <summary>
    /// Arrows differ only by name and tag; each gets Speed 0.3 and the Effect prefab.
    /// </summary>
    static void Arrow(string name, string tag)
    {
        Prefab(name, a =>
        {
            a.tag = tag;
            a.AddComponent<PhotonView>();
            a.AddComponent<CircleCollider2D>();
            Strela strela = a.AddComponent<Strela>();
            strela.Speed = 0.3f;
            strela.PrefabParticle = prefab["Effect"];
        });
    }

    /// <summary>
    /// Common parts of the blocks made here: tag, PhotonView, collider, HPAndDamage with the Effect
    /// particle and a BackPosition with a 0.3-second Udar clip. The optional extra builder runs
    /// last, after these exist.
    /// </summary>
    static void Block(string name, string tag, bool spiked, System.Action<GameObject> more = null)
    {
        Prefab(name, b =>
        {
            b.tag = tag;
            b.AddComponent<PhotonView>();
            b.AddComponent<CircleCollider2D>();
            HPAndDamage hp = b.AddComponent<HPAndDamage>();
            hp.Damage = spiked;
            hp.prefabParticle = prefab["Effect"];
            BackPosition back = b.AddComponent<BackPosition>();
            back._Animation = b.AddComponent<Animation>();
            back.clipUdar = new AnimationClip { name = "Udar", length = 0.3f };
            if (more != null) more(b);
        });
    }

    /// <summary>
    /// A zombie carries three PhotonViews: the root's, which Zombie holds, one on the Body child
    /// tagged "Zombie", and one on the HpBar. HPAndDamageZOMBIE on the body points back to the
    /// root, and the bar is given the body's transform and that HP script.
    /// </summary>
    static void Zombie(string name)
    {
        Prefab(name, z =>
        {
            PhotonView view = z.AddComponent<PhotonView>();
            z.AddComponent<CircleCollider2D>();
            GameObject body = Obj("Body", z.transform, "Zombie");
            body.AddComponent<PhotonView>();
            body.AddComponent<CircleCollider2D>();
            HPAndDamageZOMBIE hp = body.AddComponent<HPAndDamageZOMBIE>();
            hp.ParentZombie = z;
            GameObject bar = Obj("HpBar", z.transform);
            bar.AddComponent<PhotonView>();
            ParentHPZombie barScript = bar.AddComponent<ParentHPZombie>();
            barScript.ObjectPositions = body.transform;
            barScript.hPAndDamageZOMBIE = hp;
            barScript.ImageBarHP = Ui<Image>("Bar", bar.transform);
            Zombie zombie = z.AddComponent<Zombie>();
            zombie.SpeedMoveZombie = 2;
            zombie.SpeedRotateZombie = 3;
            zombie._photonView = view;
        });
    }

    /// <summary>
    /// The bot holds its Animator, collider, weapon objects and build prefabs on one object; the
    /// axe's BoxCollider2D is stored as _boxCollider2D and its AxeTrigetBot points back at the bot.
    /// </summary>
    static void Bot()
    {
        Prefab("Bot", b =>
        {
            b.tag = "PlayerBot";
            BotScript bot = b.AddComponent<BotScript>();
            bot._photonView = b.AddComponent<PhotonView>();
            bot._AnimatorBot = b.AddComponent<Animator>();
            bot.circleCollider2DHand = b.AddComponent<CircleCollider2D>();
            bot.SpeedRot = 5;
            bot.SpeedWalk = 3;
            bot.TwoParentHead = Obj("Head", b.transform);
            bot.ParentNameHead = Obj("Name", b.transform);
            bot.Axe1 = Obj("Axe", b.transform);
            bot._boxCollider2D = bot.Axe1.AddComponent<BoxCollider2D>();
            bot.Axe1.AddComponent<AxeTrigetBot>().botScript = bot;
            bot.Axe2 = Obj("Hammer", b.transform, active: false);
            bot.BlockWood = Obj("BlockWood", b.transform, active: false);
            bot.BlockStone = Obj("BlockStone", b.transform, active: false);
            bot.BlockMelnic = Obj("BlockMelnic", b.transform, active: false);
            bot.Tower = Obj("Tower", b.transform, active: false);
            bot.Hands = Obj("Hands", b.transform, active: false);
            bot.OB_Bow = Obj("Bow", b.transform, active: false);
            bot.PrefabStone = prefab["StoneBlock"];
            bot.PrefabMelnic = prefab["Melnic"];
            // Fixed slots: five Melnics and ten Stones.
            bot.Melnics = new GameObject[5];
            bot.Stones = new GameObject[10];
            bot.spawnstrel = Obj("SpawnStrela", b.transform);
            bot.PrefabStrela = prefab["Strela"];
            // Two sensing children share one setup and differ by IsBox: SeeCircle gets false,
            // BuildBox gets true.
            foreach (bool box in new[] { false, true })
            {
                GameObject circle = Obj(box ? "BuildBox" : "SeeCircle", b.transform);
                circle.AddComponent<CircleCollider2D>();
                BotCircle sense = circle.AddComponent<BotCircle>();
                sense._botScript = bot;
                sense.IsBox = box;
            }
        });
    }

    /// <summary>
    /// Its OnTrigger is given the tag strings used by the match scene's resources ("Food", "Wood",
    /// "Stone") and by blocks ("BlockItems"), and Player points back at the player root.
    /// </summary>
    static GameObject Weapon(string name, string tag, Transform parent, GameObject player, bool active)
    {
        GameObject w = Obj(name, parent, tag, active);
        w.AddComponent<BoxCollider2D>();
        w.AddComponent<SpriteRenderer>();
        OnTrigger hit = w.AddComponent<OnTrigger>();
        hit.TagFood = "Food";
        hit.TagWood = "Wood";
        hit.TagStone = "Stone";
        hit.TagBlockItems = "BlockItems";
        hit.Player = player;
        return w;
    }

    // What the player holds before placing it; a spot it overlaps with something is blocked.
    static GameObject Preview(string name, Transform head)
    {
        // Starts inactive, 1.5 units along the parent's local y.
        GameObject g = Obj(name, head, active: false);
        g.transform.localPosition = new Vector3(0, 1.5f, 0);
        g.AddComponent<CircleCollider2D>();
        g.AddComponent<StayNoneTrigger>();
        return g;
    }

    /// <summary>
    /// The root holds HP and the sync scripts; Body holds the Animator and Head, and the weapons,
    /// previews, hats and spawn points hang under Head, so they move with it.
    /// </summary>
    static void Player(string name, bool tutorial)
    {
        Prefab(name, p =>
        {
            p.tag = "PlayerGame";
            // The move stick's y moves along the player's forward, which this turn points up the map.
            p.transform.rotation = Quaternion.Euler(-90, 0, 0);
            p.AddComponent<PhotonView>();
            p.AddComponent<CircleCollider2D>();
            GameObject body = Obj("Body", p.transform);
            Animator animator = body.AddComponent<Animator>();
            GameObject head = Obj("Head", body.transform);
            head.AddComponent<SpriteRenderer>();
            head.AddComponent<AddHeadResource>();

            // Only the axe starts active; the hammer, bows, gun, hands and all ten previews start
            // inactive.
            HP hp = p.AddComponent<HP>();
            hp.Head = head;
            hp.SpawnStrela = Obj("SpawnStrela", head.transform);
            hp.SpawnBullet = Obj("SpawnBullet", head.transform);
            hp.Axe1 = Weapon("HandAxe", "Axe1", head.transform, p, true);
            hp.Axe2 = Weapon("HandHammer", "Axe2", head.transform, p, false);
            hp.Bow = Obj("Bow", head.transform, active: false);
            hp.Bow2 = Obj("CrossBow", head.transform, active: false);
            hp.Gun = Obj("Gun", head.transform, active: false);
            hp.Hands = Obj("Hands", head.transform, active: false);
            hp.BlockPechenko = Preview("PechenPrefab", head.transform);
            hp.BlockApple = Preview("ApplePrefab", head.transform);
            hp.BlockStar = Preview("StarPrefab", head.transform);
            hp.BlockWood = Preview("BlockPrefab", head.transform);
            hp.BlockStone = Preview("RockPrefab", head.transform);
            hp.BlockMelnic = Preview("PointParentPrefab", head.transform);
            hp.BlockTower = Preview("Tower", head.transform);
            hp.BlockFarm = Preview("FarmPrefab", head.transform);
            hp.BlockZabor = Preview("ZaborPrefab", head.transform);
            hp.BlockBonFire = Preview("BonFirePrefab", head.transform);
            hp.PrefabBot = prefab["Bot"];

            // The HP bar is a child of the player with its own PhotonView; HP keeps it in HpBar
            // and SyncHP is given its ImageBar.
            GameObject bar = Obj("HpBar", p.transform);
            bar.AddComponent<PhotonView>();
            HPBarPosition barScript = bar.AddComponent<HPBarPosition>();
            barScript.TextNickName = Label("NickName", bar.transform);
            barScript.TextClan = Label("Clan", bar.transform);
            barScript.TextMessage = Label("Message", bar.transform);
            barScript.ImageBar = Ui<Image>("HpBar", bar.transform);
            barScript.ImageBarArmor = Ui<Image>("ArmorBar", bar.transform);
            barScript.ImageBarArmorParent = Obj("Armor", bar.transform, active: false);
            barScript.ImageBubble = Obj("Bubble", bar.transform, active: false);
            hp.HpBar = bar;

            SyncHP syncHp = p.AddComponent<SyncHP>();
            syncHp._HP = hp;
            syncHp.ImageHp = barScript.ImageBar;
            // SyncActive is handed the same objects as HP, so both scripts work on one set of
            // weapons and previews.
            SyncActive shown = p.AddComponent<SyncActive>();
            shown.Axe1 = hp.Axe1;
            shown.Axe2 = hp.Axe2;
            shown.Bow = hp.Bow;
            shown.Bow2 = hp.Bow2;
            shown.Gun = hp.Gun;
            shown.Hands = hp.Hands;
            shown.BlockPechenko = hp.BlockPechenko;
            shown.BlockApple = hp.BlockApple;
            shown.BlockStar = hp.BlockStar;
            shown.BlockWood = hp.BlockWood;
            shown.BlockStone = hp.BlockStone;
            shown.BlockMelnic = hp.BlockMelnic;
            shown.Tower = hp.BlockTower;
            shown.Farm = hp.BlockFarm;
            shown.Zabor = hp.BlockZabor;
            shown.HeadSprite = head;
            // Six inactive hats named Hat1 to Hat6 (i + 1), one per Heats field.
            GameObject[] hats = Many(6, i => Obj("Hat" + (i + 1), head.transform, active: false));
            shown.Heats1 = hats[0];
            shown.Heats2 = hats[1];
            shown.Heats3 = hats[2];
            shown.Heats4 = hats[3];
            shown.Heats5 = hats[4];
            shown.Heats6 = hats[5];
            p.AddComponent<SyncPlayerRestart>().Player = body;
            p.AddComponent<LeaveRoom>();
            // SaveVariables is given the head's transform and the body's Animator, not the root's.
            SaveVariables save = p.AddComponent<SaveVariables>();
            save.Head = head.transform;
            save._Animator = animator;
            p.AddComponent<TextKills>();
            p.AddComponent<PlayerSync>();
            // Only the tutorial variant adds Tutorials, with the Alien prefab and AddX and AddY of
            // 4.
            if (tutorial)
            {
                Tutorials tutor = p.AddComponent<Tutorials>();
                tutor.PrefabAlien = prefab["Alien"];
                tutor.AddX = 4;
                tutor.AddY = 4;
            }
        });
    }
}
