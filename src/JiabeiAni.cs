/*
 * Registers the first instance as Self in Start; Hide deactivates its object and every child.
 */
using UnityEngine;

public class JiabeiAni : MonoBehaviour
{
    static JiabeiAni self = null;

    public static JiabeiAni Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
    }

    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }
}
