using UnityEngine;
using FMOD.Studio;

/// <summary>
/// Holds the music and SFX buses as statics shared by every instance.
/// </summary>
public class ChangeVolumeFmod : MonoBehaviour
{

    public static Bus MusicBus;
    public static Bus SFXBus;
    // Start is called before the first frame update
    void Start()
    {

    }
}
