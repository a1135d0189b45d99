/*
 * Sets the audio flag IsDirectorModeActive, plays the named ambient speech line on the ped with
 * forced parameters, then clears the flag again.
 */
using GTA;
using GTA.Native;

namespace GrabThrowPeds
{
    public static class Utils
    {
        public static void PlayDialogue(this Ped ped, string dialogue)
        {
            Function.Call(Hash.SET_AUDIO_FLAG, "IsDirectorModeActive", 1);
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, ped, dialogue, "SPEECH_PARAMS_FORCE");
            Function.Call(Hash.SET_AUDIO_FLAG, "IsDirectorModeActive", 0);
        }
    }
}
