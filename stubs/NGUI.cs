// Stand-in for the NGUI 2.x user-interface library (Tasharen): only the widgets and members the
// table scripts use. Nothing is drawn; the values a widget would show are kept for reading.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = new Color(1f, 1f, 1f, 1f);
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public Color bColor;
    public Color eColor;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

public class UIFilledSprite : UISprite
{
    public float fillAmount = 1f;
}

public class UIImageButton : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
}

public class UITweener : MonoBehaviour
{
    public bool playedForward;

    public void Play(bool forward)
    {
        playedForward = forward;
    }
}
