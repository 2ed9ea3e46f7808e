using UnityEngine;
using System.Collections;

public enum SoundType
{
    uiSound,
    effectSound,
    backSound,
}

/// <summary>
/// Plays the clips set in the scene, one AudioSource per SoundType.
/// </summary>
public class SoundHelper : MonoBehaviour
{
    public AudioClip[] clips;
    public AudioSource[] sources;       // 按SoundType的顺序

    static SoundHelper self = null;

    public static SoundHelper Self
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

    public void PlaySound(string name, SoundType type)
    {
        foreach (AudioClip clip in clips)
        {
            if (clip.name == name)
            {
                sources[(int)type].clip = clip;
                sources[(int)type].Play();
                break;
            }
        }
    }

    // 在steps帧内把音量渐变到volume
    public void SetSmoothSound(SoundType type, float volume, int steps)
    {
        StartCoroutine(smoothSound(sources[(int)type], volume, steps));
    }

    IEnumerator smoothSound(AudioSource source, float volume, int steps)
    {
        float begin = source.volume;
        for (int i = 1; i <= steps; i++)
        {
            source.volume = Mathf.Lerp(begin, volume, (float)i / steps);
            yield return 1;
        }
    }
}
