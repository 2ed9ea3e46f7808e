using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: does the host's part. Starts the game server stand-in on 127.0.0.1, builds the table
/// scene pointed at it, runs Unity's frame loop and plays a script file, one command a line:
///   send CMD SCMD [hex bytes]        the server sends a frame
///   click OBJECT METHOD              a click as NGUI delivers it (SendMessage)
///   hover OBJECT true|false          NGUI's OnHover
///   call SCRIPT METHOD [args]        a public call on a scene script
///   login STATE                      MessageLogic.m_LoginState, as the login part sets it
///   desk MYSITE TYPE OWNER           the desk, as the lobby sets it
///   player INDEX STATE UID NICK COIN a player at the desk
///   room INDEX NAME LIMITMIN         the room type and the room this player is in
///   wait SECONDS                     game time passes
///   show OBJECT                      the active objects under it, with texts, sprites and tiles
/// Every frame the server receives is printed as it arrives.
/// </summary>
public class Program
{
    const float cnFrameTime = 0.1f;
    static GameServer server;

    static int Main(string[] args)
    {
        server = new GameServer();
        Scene.Build(server.Port);
        Loop.Frame(cnFrameTime);
        server.Accept();
        string[] lines = File.ReadAllLines(args[0]);
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                run(line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("line " + (i + 1) + " cannot be read, skipped: " + e.Message);
            }
            frame();
        }
        server.Stop();
        return 0;
    }

    static void run(string[] w)
    {
        switch (w[0])
        {
            case "send":
                List<byte> body = new List<byte>();
                for (int i = 3; i < w.Length; i++)
                {
                    body.Add(Convert.ToByte(w[i], 16));
                }
                server.Write(GameServer.Frame(byte.Parse(w[1]), byte.Parse(w[2]), body.ToArray()));
                break;
            case "click":
                find(w[1]).SendMessage(w[2]);
                break;
            case "hover":
                find(w[1]).SendMessage("OnHover", bool.Parse(w[2]));
                break;
            case "call":
                call(w);
                break;
            case "login":
                MessageLogic.m_LoginState = int.Parse(w[1]);
                break;
            case "desk":
                Desk.MySiteId = byte.Parse(w[1]);
                Desk.DeskType = int.Parse(w[2]);
                Desk.Owner = int.Parse(w[3]);
                break;
            case "player":
                Desk.Player p = Desk.Players[int.Parse(w[1])];
                p.State = byte.Parse(w[2]);
                p.Uid = int.Parse(w[3]);
                p.Nick = w[4];
                p.m_Coin0 = long.Parse(w[5]);
                break;
            case "room":
                int index = int.Parse(w[1]);
                while (Room.RoomTypes.Count <= index)
                {
                    Room.RoomTypes.Add(new Room.RoomType());
                }
                Room.RoomTypes[index].RoomName = w[2];
                Room.RoomTypes[index].LimitCoin[0].limitMin = long.Parse(w[3]);
                Room.currRoomInfo = new Room.RoomInfo();
                Room.currRoomInfo.roomIndex = (byte)index;
                break;
            case "wait":
                for (int i = 1; i < (int)Math.Round(float.Parse(w[1]) / cnFrameTime); i++)
                {
                    frame();
                }
                break;
            case "show":
                show(find(w[1]).transform, "  ");
                break;
            default:
                throw new Exception("no such command");
        }
    }

    static GameObject find(string name)
    {
        GameObject go = Scene.Find(name);
        if (go == null)
        {
            throw new Exception("no object " + name);
        }
        return go;
    }

    // Arguments are converted to the method's parameter types; a Transform is named by its object.
    static void call(string[] w)
    {
        Component script = null;
        foreach (MonoBehaviour mb in find(w[1]).transform.GetComponentsInChildren<MonoBehaviour>())
        {
            if (mb.GetType().Name == w[1])
            {
                script = mb;
                break;
            }
        }
        MethodInfo m = script.GetType().GetMethod(w[2]);
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            Type t = ps[i].ParameterType;
            if (t.IsEnum)
            {
                values[i] = Enum.Parse(t, w[3 + i]);
            }
            else if (t == typeof(Transform))
            {
                values[i] = find(w[3 + i]).transform;
            }
            else
            {
                values[i] = Convert.ChangeType(w[3 + i], t);
            }
        }
        m.Invoke(script, values);
    }

    // One frame of the loop, then every frame the server has received.
    static void frame()
    {
        Loop.Frame(cnFrameTime);
        byte[] f = server.Next(5);
        while (f != null)
        {
            Console.WriteLine("  server received " + f[2] + "_" + f[3] + ":" + BitConverter.ToString(f, 4).Replace("-", " "));
            f = server.Next(5);
        }
    }

    static void show(Transform t, string indent)
    {
        if (!t.gameObject.active)
        {
            return;
        }
        string line = indent + t.gameObject.name;
        if (t.localPosition.x != 0f || t.localPosition.y != 0f)
        {
            line += " pos=(" + t.localPosition.x + "," + t.localPosition.y + ")";
        }
        if (t.localScale.x != 1f)
        {
            line += " scale=" + t.localScale.x;
        }
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && label.text.Length > 0)
        {
            line += " \"" + label.text + "\"";
        }
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite != null && sprite.enabled && sprite.spriteName.Length > 0)
        {
            line += " sprite=" + sprite.spriteName;
        }
        if (sprite is UIFilledSprite)
        {
            line += " fill=" + ((UIFilledSprite)sprite).fillAmount.ToString("0.00");
        }
        Majiang mj = t.GetComponent<Majiang>();
        if (mj != null && mj.Highlight)
        {
            line += " highlighted";
        }
        UITweener tween = t.GetComponent<UITweener>();
        if (tween != null)
        {
            line += tween.playedForward ? " open" : " closed";
        }
        Console.WriteLine(line);
        foreach (Transform child in t)
        {
            show(child, indent + "  ");
        }
    }
}
