using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The table scene, built in code as Unity would load it: each script on a GameObject named after
/// it, with the children it looks up and the fields the inspector would set. Prefabs, clips and
/// sprites are blank placeholders. The start and the tests both use it.
/// </summary>
public class Scene
{
    public static void Build(int serverPort)
    {
        Loop.Reset();
        // resetStatics must come before any script exists: it nulls every static field named self,
        // so running it after a Start had registered a singleton would wipe that singleton.
        resetStatics();

        Transform root = new GameObject("UIRoot").transform;
        MessageLogic logic = Add<MessageLogic>(root, "MessageLogic");
        // MessageLogic.Start connects to this host and port, so something must be listening there
        // by the first frame.
        logic.serverHost = "127.0.0.1";
        logic.serverPort = serverPort;
        Add<GameMsg>(root, "GameMsg");
        PlayerHandsPai hand = Add<PlayerHandsPai>(root, "PlayerHand");
        // Fourteen tile children, hand0 to hand13, each with a UISprite and a Majiang.
        Tiles(hand.transform, "hand", 14);
        Add<GameRun>(root, "GameRun").playerHandsPai = hand;

        SoundHelper sound = Add<SoundHelper>(root, "SoundHelper");
        // One AudioSource per SoundType value 0 to 2, each child named after its enum value.
        sound.sources = new AudioSource[3];
        for (int i = 0; i < 3; i++)
        {
            sound.sources[i] = Add<AudioSource>(sound.transform, ((SoundType)i).ToString());
        }
        // The clips are blank and carry only a name.
        string[] clipNames = new string[] { "second", "btnChi", "btnHu", "numAdd" };
        sound.clips = new AudioClip[clipNames.Length];
        for (int i = 0; i < clipNames.Length; i++)
        {
            sound.clips[i] = new AudioClip();
            sound.clips[i].name = clipNames[i];
        }
        Add<UIPad>(root, "UIPad");
        Add<JiabeiAni>(root, "JiabeiAni");

        Transform mainOper = Add<UIMainOper>(root, "UIMainOper").transform;
        foreach (string btn in new string[] { "btnBegin", "btnReady", "btnLeave", "btnUnAuto" })
        {
            // Each main button is a UIImageButton object with a child UILabel named Label.
            Add<UILabel>(Add<UIImageButton>(mainOper, btn).transform, "Label");
        }

        UIOperHelper oper = Add<UIOperHelper>(root, "UIOperHelper");
        // The order here fixes the OperBtns indexes, so OperSelect is index 5, which then gets six
        // tiles sel0 to sel5 and the sprites back1 and back2.
        string[] operBtns = new string[] { "btnChi", "btnPeng", "btnGang", "btnHu", "btnGuo", "OperSelect" };
        oper.OperBtns = new Transform[operBtns.Length];
        for (int i = 0; i < operBtns.Length; i++)
        {
            oper.OperBtns[i] = Node(oper.transform, operBtns[i]).transform;
        }
        Tiles(oper.OperBtns[5], "sel", 6);
        Add<UISprite>(oper.OperBtns[5], "back1");
        Add<UISprite>(oper.OperBtns[5], "back2");
        oper.zhaHuAni = Add<UILabel>(oper.transform, "zhaHuAni");

        UIDaojishi daojishi = Add<UIDaojishi>(root, "UIDaojishi");
        // cover is a UIFilledSprite, so its fillAmount is what Program's show prints as fill; zi
        // also gets an Animation.
        daojishi.cover = Add<UIFilledSprite>(daojishi.transform, "cover");
        daojishi.zi = Add<UILabel>(daojishi.transform, "zi");
        daojishi.zi.gameObject.AddComponent<Animation>();

        Add<UILabel>(Add<UIFrmTips>(root, "UIFrmTips").transform, "lbTip");

        Transform laizi = Add<UILaizi>(root, "UILaizi").transform;
        Add<UILabel>(laizi, "lbJiabei");
        // A count of 1 gives the single tile the bare name mjLaizi, with no number after it.
        Tiles(laizi, "mjLaizi", 1);
        Add<UILabel>(laizi, "lbRoomName");
        Node(laizi, "imgAni");

        EffectHelper effect = Add<EffectHelper>(root, "EffectHelper");
        // The prefab nodes sit under their own root, not under UIRoot.
        Transform prefabs = new GameObject("Prefabs").transform;
        // Indexes line up with EffectNameIndex: effDachu is 0, effChi 3, effPeng 4, effGang 5 and
        // effHu 6, while eff1 and eff2 take 1 and 2.
        string[] effects = new string[] { "effDachu", "eff1", "eff2", "effChi", "effPeng", "effGang", "effHu" };
        effect.prfEffect = new GameObject[effects.Length];
        for (int i = 0; i < effects.Length; i++)
        {
            effect.prfEffect[i] = Node(prefabs, effects[i]);
        }
        // One anchor per local player index: index 0, this player, is at (0,-300), then (400,0),
        // (0,300) and (-400,0).
        Vector3[] seats = new Vector3[] { new Vector3(0, -300, 0), new Vector3(400, 0, 0), new Vector3(0, 300, 0), new Vector3(-400, 0, 0) };
        effect.KeyPoint = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            effect.KeyPoint[i] = Node(effect.transform, "key" + i).transform;
            effect.KeyPoint[i].localPosition = seats[i];
        }

        GameObject suanfen = Node(root, "UISuanfen");
        suanfen.AddComponent<UIPanel>();
        suanfen.AddComponent<UITweener>();
        // The settlement panel is its own centre transform and carries both a UIPanel and a
        // UITweener.
        suanfen.AddComponent<UISuanfen>().Centertrans = suanfen.transform;
        // The slot counts 14, 16 and 8 match GameRun's cnHandSlots, cnCpgSlots and cnBuhuaSlots,
        // which pad the settlement lists to these sizes.
        Tiles(Node(suanfen.transform, "HandPai").transform, "pai", 14);
        Tiles(Node(suanfen.transform, "CpgPai").transform, "cpg", 16);
        Tiles(Node(suanfen.transform, "Buhuapai").transform, "hua", 8);
        Add<UILabel>(suanfen.transform, "huName");
        Add<UILabel>(suanfen.transform, "caifu");
        for (int i = 0; i < 4; i++)
        {
            // Each of the four user blocks gets four labels, a zhang sprite, a dafei sprite whose
            // name is set in advance, and eight uiFen animations holding Label0 and Label1.
            Transform user = Node(suanfen.transform, "user" + i).transform;
            foreach (string lb in new string[] { "lbname", "lbjifen", "lbchumen", "lbdefen" })
            {
                Add<UILabel>(user, lb);
            }
            Add<UISprite>(user, "zhang");
            Add<UISprite>(user, "dafei").spriteName = "dafei";
            for (int j = 0; j < 8; j++)
            {
                Transform fen = Add<Animation>(user, "uiFen" + j).transform;
                Add<UILabel>(fen, "Label0");
                Add<UILabel>(fen, "Label1");
            }
        }

        GameObject sysTime = Node(root, "UISysTime");
        // The UILabel and the UISysTime script share one object.
        sysTime.AddComponent<UILabel>();
        sysTime.AddComponent<UISysTime>();
    }

    public static GameObject Find(string name)
    {
        // A linear scan in list order that returns on the first equal name, or null when none
        // matches.
        foreach (GameObject go in Loop.objects)
        {
            if (go.name == name)
            {
                return go;
            }
        }
        return null;
    }

    static GameObject Node(Transform parent, string name)
    {
        // A bare GameObject with no component, parented at once so it sits in the hierarchy under
        // parent.
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    static T Add<T>(Transform parent, string name) where T : Component, new()
    {
        // The new() constraint admits only component types with a public parameterless
        // constructor; the object takes the name given, not the type's name.
        return Node(parent, name).AddComponent<T>();
    }

    static void Tiles(Transform parent, string name, int count)
    {
        // With count above 1, tiles are numbered from 0: name "cpg" and count 16 give cpg0 to
        // cpg15.
        for (int i = 0; i < count; i++)
        {
            GameObject go = Node(parent, count == 1 ? name : name + i);
            go.AddComponent<UISprite>();
            go.AddComponent<Majiang>();
        }
    }

    // Statics outlive a scene, as in Unity: singletons, events, flags and lists start empty, and
    // the lobby's desk and room are cleared.
    static void resetStatics()
    {
        // Every type in the assembly that holds GameRun is swept, including this helper's own.
        foreach (Type type in typeof(GameRun).Assembly.GetTypes())
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Constants and readonly fields, such as Majiang's colours, keep their values.
                if (f.IsLiteral || f.IsInitOnly)
                {
                    continue;
                }
                if (f.FieldType.IsValueType)
                {
                    // Value types go back to their default: ints become 0 and bools false, so
                    // m_LoginState returns to 0 and IsAskingHu to false.
                    f.SetValue(null, Activator.CreateInstance(f.FieldType));
                }
                else if (f.Name == "self" || typeof(Delegate).IsAssignableFrom(f.FieldType))
                {
                    // Delegate-typed fields, such as the handlers behind the static events, are
                    // nulled, so handlers added for an earlier scene stop firing.
                    f.SetValue(null, null);
                }
                else if (f.GetValue(null) is IList && !f.FieldType.IsArray)
                {
                    ((IList)f.GetValue(null)).Clear();
                }
            }
        }
        // Arrays are neither reset nor cleared by the sweep, so the desk gets four fresh players
        // here.
        Desk.Players = new Desk.Player[] { new Desk.Player(), new Desk.Player(), new Desk.Player(), new Desk.Player() };
        // currRoomInfo stays null until a room command sets it.
        Room.currRoomInfo = null;
    }
}
