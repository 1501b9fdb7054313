/*
 * Chooses background music from the active scene's name. Both the sceneLoaded handler registered
 * in Awake and the Start call pass a name to UpdateMusicForScene, which forwards the matching
 * track to AudioManager.instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicChangeTrigger : MonoBehaviour
{
   private static MusicChangeTrigger instance;

   private void Awake()
   {
      SceneManager.sceneLoaded += OnSceneLoaded;
   }
   
   private void Start()
   {
      // Also update music when this GameObject starts
      UpdateMusicForScene(SceneManager.GetActiveScene().name);
   }

   private void OnDestroy()
   {
      // Unsubscribing stops the static sceneLoaded event from calling this handler after the
      // object is destroyed.
      SceneManager.sceneLoaded -= OnSceneLoaded;
   }

   private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
   {
      UpdateMusicForScene(scene.name);
   }

   private void UpdateMusicForScene(string sceneName)
   {
      if (AudioManager.instance == null)
      {
         return;
      }

      Debug.Log($"[MusicChangeTrigger] Scene loaded: {sceneName}");

      // Scene names other than these two leave the current music unchanged.
      switch (sceneName)
      {
         case "MainMenu":
            Debug.Log("[MusicChangeTrigger] Setting music to MAIN_MENU");
            AudioManager.instance.SetSceneMusic(SceneMusic.MAIN_MENU);
            break;

         case "Level1":
            Debug.Log("[MusicChangeTrigger] Setting music to DUNGEON");
            AudioManager.instance.SetSceneMusic(SceneMusic.DUNGEON);
            break;
      }
   }
}
