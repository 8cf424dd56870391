/*
 * Moves the player from direction and jump flags that UIControl sets. FixedUpdate moves, consumes
 * a pending jump and probes the brick below. Update handles wall clinging and tints the body by
 * jumps left. Jump counts live on GameManager: Monitoring refills them and clinging forces them to
 * 1. Die scatters debris, shrinks the player and hands off to GameManager for respawn.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : MonoBehaviour
{
    // 地面检查
    [SerializeField] private LayerMask groundLayerMask;
    [Space]
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float ladderMoveSpeed = 4f;
    public float jumpForce = 17f;
    [SerializeField] private float gravityScale = 5f;

    [Space]
    [SerializeField] private float groundCheckRadius = 0.3f;

    [Space]
    [SerializeField] private float coyoteTime = 0.15f;
    [SerializeField] private float preJumpTime = 0.075f;

    [Space]
    [SerializeField] private float knockbackTime = 0.25f;
    [SerializeField] private Vector2 knockbackForce;
    [SerializeField] private float groundedKnockbackHeight = 200f;

    public Rigidbody2D rb;
    public Transform groundCheckOrigin;
    public GameObject body;

    private Vector2 direction;
    private Vector3 scale;
    [SerializeField] private float raycastLength = 0.5f;
    [Space]
    [SerializeField] private Transform u;
    [SerializeField] private MeshRenderer mr;
    private bool isClimbing;
    private bool isJump;

    private bool isGround = true;
    [HideInInspector]
    public bool isMotionless;
    bool isSole;

    bool coerceJump;

    [Space]
    public List<Rigidbody2D> dieRigi;

    public Vector2 Direction => direction;
    /// <summary>
    /// Threshold that Move uses when comparing the rigidbody's gravity scale with the configured
    /// one.
    /// </summary>
    const double Tolerance = 1.0E-09;

    const string HorizontalAxis = "Horizontal";
    const string JumpButton = "Jump";

    public bool isGod=false;

    Color oldColor;

    private void Start()
    {
        oldColor = mr.material.color;
        scale = transform.localScale;
    }

    public void SetDirection(Vector2 vector)
    {
        direction = vector;
    }

    public void SetJump()
    {
        isJump = true;
    }

    private void FixedUpdate()
    {
        Move();
        Jump();
        Step();
    }
    private void Update()
    {
        SlowDescent();
        // The body colour shows the jumps left: red for 0, yellow for 1, the start colour for 2;
        // inside a checkpoint it keeps the cyan tint.
        if (isGod) return;
        switch (GameManager.gm.nowPlayerJumpCount)
        {
            case 0:
                mr.material.color = Color.red;
                break;
            case 1:
                mr.material.color = Color.yellow;
                break;
            case 2:
                mr.material.color = oldColor;
                break;
            default:
                break;
        }
    }

    public void SetColor(Color color, bool set)
    {
        if (set)
        {
            mr.material.color = color;
        }
        else
        {
            mr.material.color = oldColor;
        }
    }

    /// <summary>
    /// While airborne and pushing into a wall that a ray from u reaches within raycastLength, the
    /// player clings. Move then slides the player down at 1 unit per second, and Jump ignores
    /// presses. Landing or letting go ends the cling.
    /// </summary>
    private void SlowDescent()
    {
        if (isGround)
        {
            isMotionless = false;
            isClimbing = false;
            return;
        }
        var right = Physics2D.Raycast(u.position, Vector2.right, raycastLength, groundLayerMask);
        if (right.collider && direction.x == 1)
        {
            isMotionless = true;
            // Pinned to 1 on each frame of clinging, so one jump is available after letting go.
            GameManager.gm.nowPlayerJumpCount = 1;
            isClimbing = true;
            return;
        }
        var left = Physics2D.Raycast(u.position, Vector2.left, raycastLength, groundLayerMask);
        if (left.collider && direction.x == -1)
        {
            isMotionless = true;
            GameManager.gm.nowPlayerJumpCount = 1;
            isClimbing = true;
            return;
        }

        isMotionless = false;
        isClimbing = false;
    }


    RaycastHit2D hit2D;
    private void Step()
    {
        // Casts a ray down from the player's pivot. Only a Brick sets isGround here; Monitoring is
        // what clears it.
        hit2D = Physics2D.Raycast(transform.position, Vector2.down, raycastLength, groundLayerMask);
        isSole = hit2D.collider;
        if (hit2D.collider)
        {
            var b = hit2D.collider.GetComponent<Brick>();
            if (b)
            {
                isGround = true;
                // True only for a Normal brick's first landing, so each such brick costs points
                // once.
                if (b.Step(this))
                {
                    GameManager.gm.SetStepCount();
                }
            }
        }
    }

    public void SetGround(bool value)
    {
        isGround = value;
    }

    private void Move()
    {
        FacingDirection();
        if (isMotionless)
        {
            // Keeps the input's horizontal value as the speed and moves down at 1 per second,
            // ignoring gravity.
            rb.velocity = new Vector2(direction.x, -1);
            return;
        }

        // Restores the configured gravity scale whenever it differs.
        if (Mathf.Abs(rb.gravityScale - gravityScale) > Tolerance)
        {
            rb.gravityScale = gravityScale;
        }
        rb.velocity = new Vector2(direction.x * moveSpeed, rb.velocity.y);
    }

    private void Jump()
    {
        if (isJump)
        {
            isJump = false;
            // A press with no jumps left or while clinging is dropped, not queued, because isJump
            // was already cleared.
            if (GameManager.gm.nowPlayerJumpCount == 0) return;
            if (isClimbing) return;
            GameManager.gm.nowPlayerJumpCount--;
            mr.material.color = Color.yellow;
            rb.velocity = new Vector2(rb.velocity.x, jumpForce);

            GameManager.gm.am.Play(1);
            // From the default two jumps, the second one leaves zero, so the body flips 90 degrees
            // and the second clip replaces the first on the shared source.
            if (GameManager.gm.nowPlayerJumpCount == 0)
            {
                body.transform.DORotate(new Vector3(0, 0, -90), 0.2f, RotateMode.FastBeyond360);
                GameManager.gm.am.Play(2);
            }
        }
    }

    private void FacingDirection()
    {
        // Only exact ±1 input flips the model; zero keeps the last facing.
        if (direction.x == 1)
        {
            transform.localScale = scale;
        }
        else if (direction.x == -1)
        {
            transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
        }
    }

    public void Die()
    {
        // Checkpoint invulnerability skips the whole death.
        if (isGod) return;
        GameManager.gm.am.Play(3);
        rb.simulated = false;
        isMotionless = true;
        foreach (var item in dieRigi)
        {
            item.gameObject.SetActive(true);
        }
        foreach (var item in dieRigi)
        {
            // Integer Random.Range excludes the maximum, so each axis gets an impulse from -10 to
            // 9.
            item.AddForce(new Vector2(Random.Range(-10, 10), Random.Range(-10, 10)), ForceMode2D.Impulse);
        }
        transform.DOScale(Vector3.zero, 0.7f).onComplete = () =>
            {
                gameObject.SetActive(false);
            };
        GameManager.gm.Resurrection();
    }
}
