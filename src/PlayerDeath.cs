/*
 * Marks the player dead once and shows the game-over panel; ResetDeath clears the flag, hides the
 * panel and restores normal time scale.
 */
using UnityEngine;

public class PlayerDeath : MonoBehaviour
{
    [SerializeField] private GameObject gameOverPanel;
    public bool IsDead { get; private set; }

    void Die()
    {
        // Repeat calls do nothing until ResetDeath clears the flag.
        if (IsDead) return;
        IsDead = true;

        GameManager gm = FindFirstObjectByType<GameManager>();
        if (gm != null)
        {
            AudioSource playerAudio = gm.GetComponent<AudioSource>();

        }

        // Show Game Over panel
        if (gameOverPanel != null)
            gameOverPanel.SetActive(true);
    }

    public void ResetDeath()
    {
        IsDead = false;
        if (gameOverPanel != null) gameOverPanel.SetActive(false);
        Time.timeScale = 1f;
    }
}
