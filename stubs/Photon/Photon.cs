// Stand-in for Photon PUN classic's types the scripts use: Photon.MonoBehaviour, PhotonView (view id, owner,
// isMine, RPC), PhotonPlayer, rooms and their options, PhotonStream and PhotonMessageInfo. The network
// behind them is PhotonCloud.cs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

public class PunRPC : Attribute { }

public enum PhotonTargets { All }

public enum CloudRegionCode { eu = 0, us = 1, sa = 7 }

public class PhotonView : Photon.MonoBehaviour
{
    public int ownerId;

    public int viewID { get; set; }

    // Scene views (owner 0) belong to the master client.
    public PhotonPlayer owner { get { return PhotonCloud.PlayerById(ownerId == 0 ? PhotonCloud.MasterId : ownerId); } }

    public bool isMine { get { return ownerId == 0 ? PhotonNetwork.room == null || PhotonNetwork.isMasterClient : ownerId == PhotonCloud.Local.ID; } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters) { PhotonCloud.Send(this, methodName, null, parameters); }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) { PhotonCloud.Send(this, methodName, targetPlayer, parameters); }

    internal override void EngineAwake()
    {
        if (viewID == 0) viewID = PhotonCloud.NextSceneView();
    }
}

public class PhotonPlayer
{
    internal int lastView;

    internal PhotonPlayer(string nickName, bool isLocal)
    {
        NickName = nickName;
        IsLocal = isLocal;
        ID = -1;
    }

    public int ID { get; internal set; }
    public string NickName { get; set; }
    public bool IsLocal { get; }

    public override string ToString() { return NickName; }
}

public class RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    internal string level;
    internal bool visible;
    internal int nextActor = 1;

    internal RoomInfo(string name, byte maxPlayers, bool visible)
    {
        Name = name;
        MaxPlayers = maxPlayers;
        this.visible = visible;
    }

    public string Name { get; }
    public int PlayerCount { get { return players.Count; } }
    public byte MaxPlayers { get; }
}

public class Room : RoomInfo
{
    internal Room(string name, byte maxPlayers, bool visible) : base(name, maxPlayers, visible) { }
}

public class RoomOptions
{
    public bool IsVisible = true;
    public byte MaxPlayers;
}

public class TypedLobby { }

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;

    internal PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
}

// What the writing side sends, the reading side receives in order.
public class PhotonStream
{
    internal readonly List<object> data;
    int read;

    internal PhotonStream(bool write, object[] incoming)
    {
        isWriting = write;
        data = new List<object>(incoming ?? new object[0]);
    }

    public bool isWriting { get; }

    /// <summary>
    /// SendNext appends even when the stream is reading; PUN refuses that with a logged error.
    /// </summary>
    public void SendNext(object obj) { data.Add(obj); }

    public object ReceiveNext()
    {
        // A writing stream reads back what it was sent. Reading past the end logs and gives null.
        // PUN instead logs an error for a read on a writing stream, and its index runs out of
        // range past the end.
        if (read < data.Count) return data[read++];
        Debug.Log("PhotonStream: read past the end of what was sent");
        return null;
    }
}

// The PUN demo's chat component: AddLine keeps the line.
public class InRoomChat : Photon.MonoBehaviour
{
    public List<string> messages = new List<string>();

    public void AddLine(string newLine) { messages.Add(newLine); }
}
