using UnityEngine;

public class PassiveInventoryUI : MonoBehaviour
{
    /// <summary>
    /// Logs every frame.
    /// </summary>
    public void Update()
    {
        Debug.Log("PassiveInventoryUI Update");
    }

}
