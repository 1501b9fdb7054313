using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Audio;
using FMODUnity;

// This ensures the player GameObject has a Rigidbody2D component.
// If the component is removed, Unity will automatically add it back.
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private PlayerControllerData data;
    [SerializeField] private Animator animator;
    [SerializeField] private Transform weapon;

    [Header("Enemy Detection")]
    [SerializeField] private float enemyDetectionRadius = 300f;
    [SerializeField] private LayerMask Enemy;
    private bool enemyNearby;

    [SerializeField] private InputActionReference interactAction;

    private PlayerStatsController stats;
    public PlayerShooting ps;

    //Input Actions
    [Header("Input Actions")]
    [SerializeField] private InputActionReference moveAction;
    [SerializeField] private InputActionReference attackAction;

    //Components
    [Header("Components")]
    public Rigidbody2D rb { get; private set; }

    //Movement
    [Header("Movement")]
    public Vector2 moveInput { get; private set; }
    public Vector2 smoothedMovementInput;
    private Vector2 movementInputSmoothVelocity;

    private Vector2 aimDirection;
    void Awake()
    {
        //Grabs composints form the GameObject 
        rb = GetComponent<Rigidbody2D>();
        // MoveSpeed is read from stats; if this component is missing, Run returns early and the
        // player never moves.
        stats = GetComponent<PlayerStatsController>();
    }

    void OnEnable()
    {
        moveAction.action.Enable();
        attackAction.action.Enable();
        interactAction.action.Enable();
    }

    void OnDisable()
    {
        moveAction.action.Disable();
        attackAction.action.Disable();
        interactAction.action.Disable();
    }

    void Update()
    {
        moveInput = moveAction.action.ReadValue<Vector2>();

        // Aim comes from the mouse in world space; with an orthographic camera the z depth does
        // not affect x and y.
        Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Mouse.current.position.ReadValue());

        // Measured from the rigidbody position, not the fire point, so the aim angle is taken from
        // the player's center.
        aimDirection = mouseWorldPos - rb.position;

        //Rotate the weapon toward the mouse
        if (weapon != null)
        {
            float angle = Mathf.Atan2(aimDirection.y, aimDirection.x) * Mathf.Rad2Deg - 90f; // - 90 to match up with weapon sprite
            weapon.rotation = Quaternion.Euler(0f, 0f, angle);
        }

        // Shoot is called every frame while held; PlayerShooting itself limits the rate or ignores
        // calls during a chain.
        if (attackAction.action.IsPressed())
        {
            ps.Shoot(aimDirection.normalized);
        }

        CheckForEnemies();

        // Check for nearby chests
        if (interactAction.action.WasPressedThisFrame())
        {
            // Only colliders within one unit are checked, and the chest must also report
            // playerInRange.
            Collider2D[] nearbyChests = Physics2D.OverlapCircleAll(transform.position, 1f);
            foreach (Collider2D col in nearbyChests)
            {
                Chest chest = col.GetComponent<Chest>();
                if (chest != null && chest.playerInRange)
                {
                    chest.OpenChest();
                    // Opens at most one chest per press.
                    break;
                }
            }
        }
    }

    void FixedUpdate()
    {
        // Run reads the latest moveInput written in Update.
        Run();
        UpdateAnimator();
    }

    //It makes the player smoothlyh run to the stated dirrection and gradually decelerate when input stops
    private void Run()
    {
        // Without these references the velocity is left unchanged.
        if (rb == null || data == null || stats == null)
            return;

        //Lerps from the current moveMent to a new moveMent smothly
        smoothedMovementInput = Vector2.SmoothDamp
        (
            smoothedMovementInput,
            moveInput,
            ref movementInputSmoothVelocity,
            data.smoothTransitionTime
        );
        // Speed comes from stats rather than data.runMaxSpeed, so upgrades to MoveSpeed take
        // effect here.
        float currentMoveSpeed = stats.GetStats(StatType.MoveSpeed);
        //Calculates the total amount of velocity that the player will move to move in that direction
        Vector2 targetVelocity = smoothedMovementInput * currentMoveSpeed;

        //Change the player's velocity to (targeetVelocity) to give them some momentum from moveSmoothChangeRate
        Vector2 speedDif = targetVelocity - rb.linearVelocity;

        //if the player's input for the x diretion and the y direction is less than 0.01, the player will decelerate 
        float accelerationRateX =
        (Mathf.Abs(targetVelocity.x) > 0.01f) ? data.runAcceleration : data.runDecceleration;

        // Each axis picks its own rate: an axis with near-zero target speed uses deceleration,
        // even if the other axis is moving.
        float accelerationRateY =
            (Mathf.Abs(targetVelocity.y) > 0.01f) ? data.runAcceleration : data.runDecceleration;

        ////change the player's velocity to (targeetVelocity) to give them some momentum from  acceleration or decceleration
        speedDif.x = Mathf.Clamp(speedDif.x, -accelerationRateX * Time.fixedDeltaTime, accelerationRateX * Time.fixedDeltaTime);
        // The velocity change per step is capped at rate times fixedDeltaTime; with rate 10 and a
        // 0.02 s step, at most 0.2 units per second change per step on each axis.
        speedDif.y = Mathf.Clamp(speedDif.y, -accelerationRateY * Time.fixedDeltaTime, accelerationRateY * Time.fixedDeltaTime);

        //applies the momentume to the player
        rb.linearVelocity += speedDif;
    }

    private void UpdateAnimator()
    {
        if (animator == null) return;

        // Set animator forthe blend tree
        animator.SetFloat("MoveX", smoothedMovementInput.x);
        // These values follow the smoothed input, so the blend tree eases between directions
        // instead of snapping.
        animator.SetFloat("MoveY", smoothedMovementInput.y);

        // Set speed parameter for transitions
        animator.SetFloat("Speed", smoothedMovementInput.magnitude);


        // trigger attack anim while holding down attack input
        bool isAttacking = attackAction.action.IsPressed();
        //trigger attack anim when holding down attack input
        animator.SetBool("IsAttacking", enemyNearby || isAttacking);
    }

    private void CheckForEnemies()
    {
        // Overlap circle around player to detect enemies
        Collider2D hit = Physics2D.OverlapCircle(transform.position, enemyDetectionRadius, Enemy);
        // Only colliders on the Enemy mask count; any single hit is enough.
        enemyNearby = hit != null;
    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        // Shows the detection radius in the editor only when the object is selected.
        Gizmos.DrawWireSphere(transform.position, enemyDetectionRadius);
    }
}
