/*
 * Turns on a blocking tilemap object when a collider with the player tag enters this trigger; with
 * triggerOnce set, later entries are ignored after the first activation.
 */
using UnityEngine;

public class ArenaLockTrigger : MonoBehaviour
{
    [SerializeField] private GameObject lockTilemap;
    [SerializeField] private string playerTag = "player";
    [SerializeField] private bool triggerOnce = true;

    private bool activated = false;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (activated && triggerOnce) return;

        if (collision.CompareTag(playerTag))
        {
            lockTilemap.SetActive(true);
            activated = true;
        }
    }
}
