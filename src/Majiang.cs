/*
 * Shows one tile through the UISprite on the same object and passes NGUI clicks and hovers on to
 * static events. Every setter stores its value and calls refresh, which rebuilds the sprite name
 * and tint from the whole state, so the setters can run in any order.
 */
using UnityEngine;

public delegate void paiEvents(Majiang mj);

/// <summary>
/// One tile drawn by the UISprite beside it: its face ("mj" + value in hex, "lz" added for a laizi) or,
/// turned round, its back ("back" + colour index). NGUI's OnClick and OnHover raise the static
/// tile events.
/// </summary>
public class Majiang : MonoBehaviour
{
    /// <summary>
    /// The events are static, so one handler serves every tile and gets the tile as its argument; a
    /// null event is skipped.
    /// </summary>
    public static event paiEvents uipaiClick;
    public static event paiEvents uipaiMouseIn;
    public static event paiEvents uipaiMouseOut;

    static readonly Color colNormal = new Color(1f, 1f, 1f, 1f);
    static readonly Color colHighlight = new Color(1f, 0.85f, 0.3f, 1f);    // 高亮

    public byte Owner = 0;
    byte paiVal = 0;
    bool turnRound = false;
    int backColorIndex = 0;
    bool isLaizi = false;
    bool highlight = false;

    public byte PaiVal
    {
        get { return paiVal; }
        set { paiVal = value; refresh(); }
    }

    public bool Visible
    {
        get { return gameObject.active; }
        set
        {
            // Showing a tile refreshes its sprite once more after it is reactivated.
            gameObject.SetActiveRecursively(value);
            if (value)
            {
                refresh();
            }
        }
    }

    public bool TurnRound
    {
        get { return turnRound; }
        set { turnRound = value; refresh(); }
    }

    public int BackColorIndex
    {
        get { return backColorIndex; }
        set { backColorIndex = value; refresh(); }
    }

    public bool IsLaizi
    {
        get { return isLaizi; }
        set { isLaizi = value; refresh(); }
    }

    public bool Highlight
    {
        get { return highlight; }
        set { highlight = value; refresh(); }
    }

    void refresh()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (turnRound)
        {
            // The back wins over laizi and face: BackColorIndex 1 gives "back1".
            sprite.spriteName = "back" + backColorIndex.ToString();
        }
        else if (isLaizi)
        {
            // The value is written as two hex digits: 0x25 as a laizi gives "mj25lz", and 0x05 as
            // a plain tile gives "mj05".
            sprite.spriteName = "mj" + paiVal.ToString("X2") + "lz";
        }
        else
        {
            sprite.spriteName = "mj" + paiVal.ToString("X2");
        }
        // The tint is separate from the face or back, so a turned tile can be highlighted too.
        sprite.color = highlight ? colHighlight : colNormal;
    }

    void OnClick()
    {
        if (uipaiClick != null)
        {
            uipaiClick(this);
        }
    }

    void OnHover(bool isOver)
    {
        if (isOver && uipaiMouseIn != null)
        {
            uipaiMouseIn(this);
        }
        else if (!isOver && uipaiMouseOut != null)
        {
            uipaiMouseOut(this);
        }
    }
}
