using UnityEngine;

/// <summary>
/// Tuning values shared through an asset; runMaxSpeed seeds the MoveSpeed stat, and the others
/// shape acceleration and smoothing.
/// </summary>
[CreateAssetMenu(menuName = "Player Controller Data")]
public class PlayerControllerData : ScriptableObject
{ 
    //The higher the maxSpeed, the faster our character will move in that direction
    [Header("Run")]
    public float runMaxSpeed = 5f;
    //SpeedUp Rate
    public float runAcceleration = 10f;
    // Coming to a stop after releasing the input
    public float runDecceleration = 10f;
    //how long it takes to transition from last to new changed moved 
    public float smoothTransitionTime = 0.01f;
}
