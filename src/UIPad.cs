using UnityEngine;

public enum ScreenType
{
    Ratio_4x3,
    Ratio_3x2,
    Ratio_16x10,
    Ratio_5x3,
    Ratio_16x9,
}

public delegate void InitScreen(ScreenType stype);

/// <summary>
/// Tells the UI, once, which screen shape is nearest to the screen's width and height.
/// </summary>
public class UIPad : MonoBehaviour
{
    public static event InitScreen initScreenEvents;
    static readonly float[] ratios = new float[] { 4f / 3f, 3f / 2f, 16f / 10f, 5f / 3f, 16f / 9f };
    bool flgInit = false;

    void Update()
    {
        if (!flgInit)
        {
            flgInit = true;
            float ratio = (float)Screen.width / Screen.height;
            int nearest = 0;
            for (int i = 1; i < ratios.Length; i++)
            {
                if (Mathf.Abs(ratios[i] - ratio) < Mathf.Abs(ratios[nearest] - ratio))
                {
                    nearest = i;
                }
            }
            if (initScreenEvents != null)
            {
                initScreenEvents((ScreenType)nearest);
            }
        }
    }
}
