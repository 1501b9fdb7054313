/*
 * Plays the shared footsteps FMOD event once at this object's position.
 */
using UnityEngine;
using FMODUnity;

public class PlayerFootstepsAudio : MonoBehaviour
{
    public void PlayFootsteps() {
        AudioManager.instance.PlayOneShot(FMODEvents.instance.footsteps, this.transform.position);
    }
}
