using UnityEngine;

/// <summary>
/// Scene object whose AudioSource PlayerDeath looks up; it has no behaviour of its own.
/// </summary>
public class GameManager : MonoBehaviour
{
}
