/*
 * Plays the shared damage FMOD event once at this object's position.
 */
using UnityEngine;
using FMODUnity;

public class PlayerDamageAudio : MonoBehaviour
{
    public void PlayDamage() {
        AudioManager.instance.PlayOneShot(FMODEvents.instance.damage, this.transform.position);
    }
}
