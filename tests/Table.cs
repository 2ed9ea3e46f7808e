using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Statics are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh table scene for each test, joined to the game server stand-in over loopback: this
/// player (site 0, "Me", 5000 coins) seated at a normal desk in room 0 (limit 1000), logged in.
/// </summary>
public class Table : IDisposable
{
    protected GameServer server = new GameServer();

    public Table()
    {
        Scene.Build(server.Port);
        Loop.Frame(0.1f);
        server.Accept();
        MessageLogic.m_LoginState = 3;
        string[] nicks = new string[] { "Me", "Li", "Wang", "Zhao" };
        for (int i = 0; i < 4; i++)
        {
            Desk.Players[i].State = 10;
            Desk.Players[i].Nick = nicks[i];
            Desk.Players[i].m_Coin0 = 5000;
        }
        Room.RoomTypes.Add(new Room.RoomType());
        Room.RoomTypes[0].RoomName = "Room0";
        Room.RoomTypes[0].LimitCoin[0].limitMin = 1000;
        Room.currRoomInfo = new Room.RoomInfo();
    }

    public void Dispose()
    {
        server.Stop();
        Screen.width = 1024;
        Screen.height = 768;
    }

    // The server sends a cmd-4 frame; one frame of the loop takes it in.
    protected void Send(byte scmd, string hex)
    {
        server.Write(GameServer.Frame(4, scmd, Bytes(hex)));
        Run(0.1f);
    }

    protected static byte[] Bytes(string hex)
    {
        List<byte> list = new List<byte>();
        foreach (string b in hex.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            list.Add(Convert.ToByte(b, 16));
        }
        return list.ToArray();
    }

    protected static void Run(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds / 0.1f); i++)
        {
            Loop.Frame(0.1f);
        }
    }

    // The next frame the server received, as "cmd_scmd:body", or null.
    protected string Received()
    {
        byte[] f = server.Next(200);
        if (f == null)
        {
            return null;
        }
        return f[2] + "_" + f[3] + ":" + BitConverter.ToString(f, 4).Replace("-", " ");
    }

    protected static T Get<T>(string name) where T : Component
    {
        return Scene.Find(name).GetComponent<T>();
    }

    protected static bool Shown(string name)
    {
        return Scene.Find(name).active;
    }

    protected static string Hand()
    {
        string s = string.Empty;
        foreach (Majiang mj in GameRun.Self.playerHandsPai.GetComponentsInChildren<Majiang>())
        {
            if (mj.Visible)
            {
                s += mj.PaiVal.ToString("X2") + (mj.Highlight ? "*" : "") + " ";
            }
        }
        return s.Trim();
    }

    // Thirteen tiles: 01 01 02 03 05 05 05 11 11 12 13 15 15.
    protected void DealHand()
    {
        Send(49, "01 00 0D 01 02 02 01 03 01 05 03 11 02 12 01 13 01 15 02 00 00");
    }
}
