/*
 * Plays and stops character sounds by name through the StudioEventEmitter components on the same
 * GameObject, choosing one by its position in the component list. EmitSFX and StopSFX share the
 * same name-to-index table, from Jump at 0 to Slide at 6.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class CharacterSFXEmitter : MonoBehaviour
{
    StudioEventEmitter[] SoundEmitters;

    EventInstance Jump;
    EventInstance Run;
    EventInstance DoubleJump;
    EventInstance Dash;
    EventInstance Landing;
    EventInstance SwipeDown;
    EventInstance Slide;


    // Start is called before the first frame update
    void Start()
    {
        // Component order on the GameObject fixes the indices, so at least seven emitters must be
        // attached in the order the switches expect.
        SoundEmitters = GetComponents<StudioEventEmitter>();

    }

    public void EmitSFX(string Path)
    {
        // Names not in the switch are ignored; the running sound is keyed "Steps".
        switch (Path)
        {
            case "Jump":

                SoundEmitters[0].Play();

                break;
            case "Steps":
                SoundEmitters[1].Play();

                break;
            case "DoubleJump":
                SoundEmitters[2].Play();

                break;
            case "Dash":

                SoundEmitters[3].Play();

                break;
            case "Landing":
                SoundEmitters[4].Play();

                break;
            case "SwipeDown":
                SoundEmitters[5].Play();

                break;
            case "Slide":
                SoundEmitters[6].Play();

                break;

        }
    }

    /// <summary>
    /// Uses the same mapping as EmitSFX, so an index changed in one needs the same change in the
    /// other.
    /// </summary>
    public void StopSFX(string path)
    {
        switch (path)
        {
            case "Jump":
                SoundEmitters[0].Stop();
                break;
            case "Steps":
                SoundEmitters[1].Stop();

                break;
            case "DoubleJump":
                SoundEmitters[2].Stop();

                break;
            case "Dash":

                SoundEmitters[3].Stop();
                break;
            case "Landing":
                SoundEmitters[4].Stop();

                break;
            case "SwipeDown":
                SoundEmitters[5].Stop();

                break;
            case "Slide":
                SoundEmitters[6].Stop();

                break;

        }
    }
}
