// Stand-in for PUN's PhotonNetwork and the Photon cloud behind it, in one process with one local client.
// Requests are answered at the end of a later frame, as from a server, and PUN's callbacks go by name to every
// script in the scene that has them. PhotonCloud is the host's side: it seeds rooms and other players, makes
// connecting fail, and delivers RPCs, instantiations and state as coming from another player's client.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
    public static string playerName { get { return PhotonCloud.Local.NickName; } set { PhotonCloud.Local.NickName = value; } }
    public static bool automaticallySyncScene { get; set; }
    public static bool autoJoinLobby { get; set; } = true;
    public static bool connected { get; internal set; }
    public static Room room { get; internal set; }
    public static bool isMasterClient { get { return room != null && room.master == PhotonCloud.Local; } }
    /// <summary>
    /// Counts the seeded online players, plus the local client while connected, as they stand right
    /// now. PUN reports a server statistic that the master server refreshes only every few seconds.
    /// </summary>
    public static int countOfPlayers { get { return PhotonCloud.online.Count + (connected ? 1 : 0); } }
    public static int countOfRooms { get { return PhotonCloud.rooms.Count; } }
    /// <summary>
    /// This is a made-up address built from the region. PUN gives the address of the server it is
    /// actually connected to.
    /// </summary>
    public static string ServerAddress { get { return connected ? "photon-cloud-stand-in/" + PhotonCloud.region : ""; } }
    public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        if (connected || PhotonCloud.busy) return PhotonCloud.Refuse("ConnectToRegion() failed: can only connect while disconnected");
        PhotonCloud.busy = true;
        PhotonCloud.region = region;
        PhotonCloud.Later(() =>
        {
            PhotonCloud.busy = false;
            if (PhotonCloud.FailConnect)
            {
                PhotonCloud.Callback("OnFailedToConnectToPhoton", "ExceptionOnConnect");
                return;
            }
            connected = true;
            // OnConnectedToMaster is sent here even when autoJoinLobby is true. PUN classic sends
            // it only when autoJoinLobby is false, and otherwise goes straight to OnJoinedLobby.
            PhotonCloud.Callback("OnConnectedToMaster");
            if (autoJoinLobby) PhotonCloud.Callback("OnJoinedLobby");
        });
        return true;
    }

    public static void Disconnect()
    {
        if (connected) PhotonCloud.Later(PhotonCloud.Disconnected);
    }

    /// <summary>
    /// The ping is a fixed number per region, taken from PhotonCloud.Ping and set in Reset. PUN
    /// measures the round-trip time to the server.
    /// </summary>
    public static int GetPing() { return connected ? PhotonCloud.Ping[PhotonCloud.region] : 0; }

    public static RoomInfo[] GetRoomList()
    {
        return connected && room == null ? PhotonCloud.rooms.Where(r => r.visible).ToArray() : new RoomInfo[0];
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || room != null || PhotonCloud.busy) return PhotonCloud.Refuse("CreateRoom failed: the client is not in the lobby");
        PhotonCloud.busy = true;
        PhotonCloud.Later(() =>
        {
            PhotonCloud.busy = false;
            if (PhotonCloud.rooms.Any(r => r.Name == roomName))
            {
                PhotonCloud.Callback("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
                return;
            }
            // The name and options are used as given. A null name makes a room named null, and
            // null options throw here. PUN lets the server choose a name and falls back to default
            // options.
            Room created = new Room(roomName, roomOptions.MaxPlayers, roomOptions.IsVisible);
            PhotonCloud.rooms.Add(created);
            PhotonCloud.Enter(created);
            PhotonCloud.Callback("OnCreatedRoom");
            PhotonCloud.Callback("OnJoinedRoom");
        }, 2); // the master server hands the client on to the game server, which makes or joins the room
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!connected || room != null || PhotonCloud.busy) return PhotonCloud.Refuse("JoinRoom failed: the client is not in the lobby");
        PhotonCloud.busy = true;
        PhotonCloud.Later(() =>
        {
            PhotonCloud.busy = false;
            Room target = PhotonCloud.rooms.FirstOrDefault(r => r.Name == roomName);
            if (target == null || target.MaxPlayers != 0 && target.PlayerCount >= target.MaxPlayers)
            {
                PhotonCloud.Callback("OnPhotonJoinRoomFailed", target == null ? new object[] { (short)32758, "Game does not exist" } : new object[] { (short)32765, "Game full" });
                return;
            }
            PhotonCloud.Enter(target);
            PhotonCloud.Callback("OnJoinedRoom");
            if (automaticallySyncScene && target.level != null) UnityEngine.SceneManagement.SceneManager.LoadScene(target.level);
        }, 2); // as CreateRoom: the master server, then the game server
        return true;
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (room == null) return PhotonCloud.Refuse("LeaveRoom failed: not in a room");
        PhotonCloud.Later(() =>
        {
            PhotonCloud.Leave(PhotonCloud.Local);
            room = null;
            // Only OnLeftRoom is sent, and the client is at once back where GetRoomList and
            // CreateRoom work. PUN classic first returns to the master server and then sends
            // OnJoinedLobby or OnConnectedToMaster again.
            PhotonCloud.Callback("OnLeftRoom");
        });
        return true;
    }

    public static void LoadLevel(string levelName)
    {
        if (automaticallySyncScene && isMasterClient) room.level = levelName;
        UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (room == null)
        {
            Debug.Log("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        return PhotonCloud.Spawn(PhotonCloud.Local, prefabName, position, rotation);
    }

    public static void Destroy(GameObject targetGo)
    {
        PhotonView view = targetGo.GetComponent<PhotonView>();
        if (view != null && (view.isMine || isMasterClient)) UnityEngine.Object.Destroy(targetGo);
        else Debug.Log("Failed to 'network-remove' GameObject " + targetGo.name + ": the client is neither owner nor master client");
    }
}

public static class PhotonCloud
{
    public class Rpc
    {
        public int ViewID;
        public string Method;
        public PhotonPlayer Target;
        public object[] Args;
    }

    internal static readonly List<Room> rooms = new List<Room>();
    internal static readonly List<PhotonPlayer> online = new List<PhotonPlayer>();
    static readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();
    internal static CloudRegionCode region;
    internal static bool busy;
    static int sceneViews;

    public static bool FailConnect;
    internal static readonly Dictionary<CloudRegionCode, int> Ping = new Dictionary<CloudRegionCode, int>();
    public static readonly List<Rpc> Sent = new List<Rpc>();
    public static PhotonPlayer Local { get; private set; }

    static PhotonCloud()
    {
        Engine.EndOfFrame += Pump;
        Engine.SceneChanging += () => sceneViews = 0;
        Engine.Resetting += Reset;
        Reset();
    }

    static void Reset()
    {
        rooms.Clear();
        online.Clear();
        queue.Clear();
        Sent.Clear();
        busy = FailConnect = false;
        PhotonNetwork.connected = false;
        PhotonNetwork.room = null;
        PhotonNetwork.automaticallySyncScene = false;
        PhotonNetwork.autoJoinLobby = true;
        Local = new PhotonPlayer("", true);
        Ping[CloudRegionCode.eu] = 38;
        Ping[CloudRegionCode.us] = 112;
        Ping[CloudRegionCode.sa] = 186;
    }

    // ---- the network ----

    // Answered at the end of the next frame, or of a later one for a request that takes more round trips.
    internal static void Later(Action answer, int frames = 1) { queue.Add(new KeyValuePair<int, Action>(Engine.FrameCount + frames - 1, answer)); }

    static void Pump()
    {
        KeyValuePair<int, Action>[] due = queue.Where(q => q.Key < Engine.FrameCount).ToArray();
        foreach (KeyValuePair<int, Action> q in due)
        {
            queue.Remove(q);
            q.Value();
        }
    }

    internal static bool Refuse(string why)
    {
        Debug.Log(why);
        return false;
    }

    internal static void Callback(string name, object arg = null)
    {
        foreach (UnityEngine.MonoBehaviour mb in Engine.Scripts())
        {
            MethodInfo m = arg == null ? null : Engine.Method(mb.GetType(), name, 1);
            if (m != null) Engine.Run(mb, m, new[] { arg });
            else if ((m = Engine.Method(mb.GetType(), name, 0)) != null) Engine.Run(mb, m, null);
        }
    }

    internal static int NextSceneView() { return ++sceneViews; }

    internal static int MasterId { get { return PhotonNetwork.room != null && PhotonNetwork.room.master != null ? PhotonNetwork.room.master.ID : 0; } }

    internal static PhotonPlayer PlayerById(int id)
    {
        if (PhotonNetwork.room != null) return PhotonNetwork.room.players.FirstOrDefault(p => p.ID == id);
        return id == Local.ID ? Local : null;
    }

    internal static void Enter(Room room)
    {
        Local.ID = room.nextActor++;
        room.players.Add(Local);
        if (room.master == null) room.master = Local;
        PhotonNetwork.room = room;
    }

    internal static void Leave(PhotonPlayer player)
    {
        Room room = PhotonNetwork.room;
        room.players.Remove(player);
        if (room.players.Count == 0) rooms.Remove(room);
        else if (room.master == player) room.master = room.players[0];
    }

    internal static void Disconnected()
    {
        if (PhotonNetwork.room != null) Leave(Local);
        PhotonNetwork.room = null;
        PhotonNetwork.connected = false;
        Callback("OnDisconnectedFromPhoton");
    }

    static IEnumerable<PhotonView> Views(GameObject g)
    {
        PhotonView own = g.GetComponent<PhotonView>();
        if (own != null) yield return own;
        for (int i = 0; i < g.transform.childCount; i++)
            foreach (PhotonView v in Views(g.transform.GetChild(i).gameObject)) yield return v;
    }

    internal static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        // Prefabs are looked up among those registered through Engine.Prefab, not loaded from a
        // Resources folder as in PUN.
        GameObject prefab = Engine.PrefabNamed(prefabName);
        if (prefab == null)
        {
            Debug.Log("Failed to Instantiate prefab: " + prefabName + ". It is not registered.");
            return null;
        }
        GameObject go = Engine.Instantiate(prefab, position, rotation, g =>
        {
            foreach (PhotonView v in Views(g))
            {
                v.ownerId = owner.ID;
                v.viewID = owner.ID * 1000 + ++owner.lastView;
            }
        });
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(owner));
        return go;
    }

    internal static void Send(PhotonView view, string method, PhotonPlayer target, object[] args)
    {
        if (PhotonNetwork.room == null)
        {
            Debug.Log("RPC " + method + " not sent: the client is not in a room");
            return;
        }
        Sent.Add(new Rpc { ViewID = view.viewID, Method = method, Target = target, Args = args });
        // An RPC meant only for another player runs nowhere. It is just recorded in Sent, where
        // the host can read it.
        if (target == null || target.IsLocal) Execute(view, method, args);
    }

    static void Execute(PhotonView view, string method, object[] args)
    {
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in view.gameObject.Scripts())
        {
            for (Type t = mb.GetType(); t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.IsDefined(typeof(PunRPC)) && Fits(x.GetParameters(), args));
                if (m == null) continue;
                found = true;
                Engine.Run(mb, m, args);
                break;
            }
        }
        if (!found)
            Debug.Log("PhotonView with ID " + view.viewID + " has no method \"" + method + "\" marked with [PunRPC] that takes "
                + args.Length + " argument(s): " + string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)));
    }

    static bool Fits(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length != args.Length) return false;
        for (int i = 0; i < ps.Length; i++)
            if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
        return true;
    }

    static void Serialize(PhotonView view, PhotonStream stream, PhotonPlayer sender)
    {
        foreach (UnityEngine.MonoBehaviour mb in view.gameObject.Scripts())
        {
            // Every script on the view's own object that has a two-argument OnPhotonSerializeView
            // takes part. PUN calls it only on the components the view observes.
            MethodInfo m = Engine.Method(mb.GetType(), "OnPhotonSerializeView", 2);
            if (m != null) Engine.Run(mb, m, new object[] { stream, new PhotonMessageInfo(sender) });
        }
    }

    // ---- the host's side ----

    // Another client online, in the lobby.
    static PhotonPlayer Player(string nickName)
    {
        PhotonPlayer p = new PhotonPlayer(nickName, false);
        online.Add(p);
        return p;
    }

    // A room another client made, with its players (the first is master) and the level it loaded.
    public static RoomInfo SeedRoom(string name, byte maxPlayers, string level, bool visible, params string[] nickNames)
    {
        Room room = new Room(name, maxPlayers, visible) { level = level };
        foreach (string nick in nickNames)
        {
            PhotonPlayer p = Player(nick);
            p.ID = room.nextActor++;
            room.players.Add(p);
        }
        room.master = room.players.FirstOrDefault();
        rooms.Add(room);
        return room;
    }

    // Another client joins the local client's room.
    public static PhotonPlayer JoinRoom(string nickName)
    {
        PhotonPlayer p = Player(nickName);
        p.ID = PhotonNetwork.room.nextActor++;
        PhotonNetwork.room.players.Add(p);
        Later(() => Callback("OnPhotonPlayerConnected", p));
        return p;
    }

    // Another client leaves the local client's room; its objects go with it.
    public static void LeaveRoom(PhotonPlayer player)
    {
        bool wasMaster = PhotonNetwork.room.master == player;
        Leave(player);
        online.Remove(player);
        foreach (PhotonView v in Engine.Scripts().OfType<PhotonView>().Where(v => v.ownerId == player.ID))
            UnityEngine.Object.Destroy(v.gameObject);
        Later(() =>
        {
            Callback("OnPhotonPlayerDisconnected", player);
            if (wasMaster) Callback("OnMasterClientSwitched", PhotonNetwork.room.master);
        });
    }

    // The connection is lost.
    public static void Drop() { Later(Disconnected); }

    public static GameObject InstantiateAs(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        return Spawn(owner, prefabName, position, rotation);
    }

    // An RPC that another client sent to this one.
    public static void Deliver(PhotonPlayer sender, PhotonView view, string method, params object[] args) { Execute(view, method, args); }

    // What the owner's scripts send of the view's state.
    public static object[] Serialize(PhotonView view)
    {
        PhotonStream stream = new PhotonStream(true, null);
        Serialize(view, stream, Local);
        return stream.data.ToArray();
    }

    // A remote copy reads the state its owner sent.
    public static void Deserialize(PhotonView view, object[] state) { Serialize(view, new PhotonStream(false, state), view.owner); }
}
