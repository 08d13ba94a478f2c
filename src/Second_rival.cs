/*
 * Moves the second rival along x, using Level_two's AverageTypingSpeed and desiredSpeed to decide
 * its place. A random left or right drift is redrawn at most once per movementInterval. Each frame
 * the rival also eases toward a target, two units ahead of the player if typing is faster than
 * desired and two units behind otherwise.
 */
using UnityEngine;

public class Second_rival : MonoBehaviour
{
    public Transform player;
    public float rivalSpeed = 1.5f;
    public float movementInterval = 1f;

    private Level_two playerKeyboardScript; // Reference to Level_two script
    private float lastMovementTime;
    private bool moveForward;
    private Vector3 targetPosition;
    public float positionAdjustmentSpeed = 2f;

    void Start()
    {
        // Both Start and AdjustRivalPosition read from this Level_two component on the player
        // object.
        playerKeyboardScript = player.GetComponent<Level_two>();
        lastMovementTime = Time.time;
        targetPosition = transform.position;
        AdjustRivalPosition(playerKeyboardScript.AverageTypingSpeed);
    }

    void Update()
    {
        if (playerKeyboardScript != null)
        {
            float playerAverageSpeed = playerKeyboardScript.AverageTypingSpeed;

            if (Time.time - lastMovementTime >= movementInterval)
            {
                lastMovementTime = Time.time;
                // With int bounds the upper value is excluded, so there is a 50/50 chance of
                // moving right.
                moveForward = Random.Range(0, 2) == 0;
            }

            AdjustRivalPosition(playerAverageSpeed);

            if (moveForward)
            {
                transform.position = Vector3.Lerp(transform.position, transform.position + Vector3.right, rivalSpeed * Time.deltaTime);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, transform.position + Vector3.left, rivalSpeed * Time.deltaTime);
            }

            // This step closes positionAdjustmentSpeed * deltaTime of the distance to the target:
            // a 3-unit gap loses 0.1 at 60 fps.
            transform.position = Vector3.Lerp(transform.position, targetPosition, positionAdjustmentSpeed * Time.deltaTime);
        }
    }

    void AdjustRivalPosition(float playerAverageSpeed)
    {
        if (playerAverageSpeed > playerKeyboardScript.desiredSpeed)
        {
            if (transform.position.x < player.position.x)
            {
                targetPosition = new Vector3(player.position.x + 2f, transform.position.y, transform.position.z);
            }
        }
        else
        {
            if (transform.position.x > player.position.x)
            {
                // The target keeps the rival's own y and z. Player at 5, rival at 6: the target x
                // becomes 3.
                targetPosition = new Vector3(player.position.x - 2f, transform.position.y, transform.position.z);
            }
        }
    }
}
