/*
 * Sets the HealthManager on this object to the attribute asset's health in Start, after Awake has
 * cached the component.
 */
using UnityEngine;

public class EnemySpawnController : MonoBehaviour
{
    [SerializeField] private EnemyAttributes ea;
    private HealthManager hm;

    void Awake()
    {
        hm = GetComponent<HealthManager>();
    }

    void Start()
    {
        hm.SetHealth(ea.health);
    }
}
