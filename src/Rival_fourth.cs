using UnityEngine;

/// <summary>
/// Drifts the rival left or right at random and eases it toward a point 2 units ahead of the player
/// when their average speed beats desiredSpeed, or 2 units behind otherwise.
/// </summary>
public class Rival_fourth : MonoBehaviour
{
    public Transform player;            // The player's transform reference
    public float rivalSpeed = 1.5f;     // Speed of the rival
    public float movementInterval = 1f; // Time between forward and backward movement

    private Level_fourth playerKeyboardScript; // Reference to the player's Level_fourth script
    private float lastMovementTime;           // Time since last movement change
    private bool moveForward;                 // Direction of movement (forward/backward)
    private Vector3 targetPosition;           // Target position for adjustment

    public float positionAdjustmentSpeed = 2f; // Speed of position adjustment

    void Start()
    {
        // Start dereferences the result without a check, so the player object must carry a
        // Level_fourth component.
        playerKeyboardScript = player.GetComponent<Level_fourth>();
        lastMovementTime = Time.time;
        // Until AdjustRivalPosition picks a side, the rival is held where it was placed.
        targetPosition = transform.position;
        AdjustRivalPosition(playerKeyboardScript.AverageTypingSpeed); // Initial position adjustment
    }

    void Update()
    {
        if (playerKeyboardScript != null)
        {
            // Access the player's average typing speed directly from the Level_fourth script
            float playerAverageSpeed = playerKeyboardScript.AverageTypingSpeed;

            // Check time since last movement change
            if (Time.time - lastMovementTime >= movementInterval)
            {
                lastMovementTime = Time.time;
                // Random.Range with ints excludes the upper bound, so this is a fair coin between
                // 0 and 1.
                moveForward = Random.Range(0, 2) == 0; // Randomly decide direction
            }

            AdjustRivalPosition(playerAverageSpeed);

            // Move the rival forward or backward
            if (moveForward)
            {
                // Lerping toward a point one unit away moves rivalSpeed * deltaTime units per
                // frame, e.g. 1.5 * 0.016 ≈ 0.024 at 60 fps.
                transform.position = Vector3.Lerp(transform.position, transform.position + Vector3.right, rivalSpeed * Time.deltaTime);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, transform.position + Vector3.left, rivalSpeed * Time.deltaTime);
            }

            // Adjust position towards the target
            transform.position = Vector3.Lerp(transform.position, targetPosition, positionAdjustmentSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// The target only changes when the rival is on the wrong side of the player, so it stays fixed
    /// once the rival has crossed over.
    /// </summary>
    void AdjustRivalPosition(float playerAverageSpeed)
    {
        // Adjust the rival's target position based on the player's typing speed
        if (playerAverageSpeed > playerKeyboardScript.desiredSpeed)
        {
            // Player is typing faster than desired, position the rival slightly ahead of the player
            if (transform.position.x < player.position.x)
            {
                // Y and Z come from the rival so only the horizontal offset follows the player.
                targetPosition = new Vector3(player.position.x + 2f, transform.position.y, transform.position.z);
            }
        }
        else
        {
            // Player is typing slower than desired, position the rival slightly behind the player
            if (transform.position.x > player.position.x)
            {
                // A speed exactly equal to desiredSpeed lands here, keeping the rival behind.
                targetPosition = new Vector3(player.position.x - 2f, transform.position.y, transform.position.z);
            }
        }
    }
}
