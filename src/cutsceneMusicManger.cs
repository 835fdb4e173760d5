/*
 * Plays one FMOD cutscene music event at a time, stopping the previous instance with a fade-out
 * before creating and starting the next.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
public class cutsceneMusicManger : MonoBehaviour {
    private FMOD.Studio.EventInstance musicaAmbienteEvent;



    public void MainStoryMusic() {
        // The stop must come before the field is replaced, or the old instance would keep playing
        // with no handle left to stop it.
        musicaAmbienteEvent.stop(STOP_MODE.ALLOWFADEOUT);
        musicaAmbienteEvent = FMODUnity.RuntimeManager.CreateInstance("event:/Ambient/StoryBeginCin (2)");
        musicaAmbienteEvent.start();
    }

    public void EndOfStoryMusic()
    {
        musicaAmbienteEvent.stop(STOP_MODE.ALLOWFADEOUT);
        musicaAmbienteEvent = FMODUnity.RuntimeManager.CreateInstance("event:/Ambient/StoryEndScene");
        musicaAmbienteEvent.start();
    }

    public void StopCutsceneMusic() {
        musicaAmbienteEvent.stop(STOP_MODE.ALLOWFADEOUT);
    }

}
