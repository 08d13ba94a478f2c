/*
 * Moves a rival along X in response to the player's typing. Every movementInterval seconds it
 * picks a random drift direction, and every frame it also eases toward a target two units to the
 * right or left of the player. AdjustRivalPosition chooses that side by comparing the Level_eight
 * component's AverageTypingSpeed with its desiredSpeed.
 */
using UnityEngine;

public class Rival_eight : MonoBehaviour
{
    public Transform player;
    public float rivalSpeed = 1.5f;
    public float movementInterval = 1.0f;
    public float positionAdjustmentSpeed = 2.0f;

    private Level_eight playerKeyboardScript; // Referencia al script del jugador
    private float lastMovementTime;
    private bool moveForward;

    private Vector3 targetPosition;

    void Start()
    {
        // Obtenemos la referencia al script del jugador
        playerKeyboardScript = player.GetComponent<Level_eight>();
        lastMovementTime = Time.time;
        targetPosition = transform.position;

        AdjustRivalPosition(playerKeyboardScript.AverageTypingSpeed);
    }

    void Update()
    {
        if (playerKeyboardScript != null)
        {
            float playerAverageSpeed = playerKeyboardScript.AverageTypingSpeed; // Accedemos a la velocidad promedio

            if (Time.time - lastMovementTime >= movementInterval)
            {
                lastMovementTime = Time.time;
                moveForward = Random.Range(0, 2) == 0;
            }

            AdjustRivalPosition(playerAverageSpeed);

            if (moveForward)
            {
                // Lerping toward a point one unit away with t = rivalSpeed * deltaTime moves the
                // rival exactly t units, e.g. 1.5 * 0.02 = 0.03 units per frame.
                transform.position = Vector3.Lerp(transform.position, transform.position + Vector3.right, rivalSpeed * Time.deltaTime);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, transform.position + Vector3.left, rivalSpeed * Time.deltaTime);
            }

            // Closes a fraction of the remaining gap each frame, e.g. 2.0 * 0.02 = 4%, so the pull
            // weakens near targetPosition.
            transform.position = Vector3.Lerp(transform.position, targetPosition, positionAdjustmentSpeed * Time.deltaTime);
        }
    }

    private void AdjustRivalPosition(float playerAverageSpeed)
    {
        // targetPosition is reset only when the rival sits on the other side of the player;
        // otherwise the earlier target is kept, with y and z taken from the rival.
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
                targetPosition = new Vector3(player.position.x - 2f, transform.position.y, transform.position.z);
            }
        }
    }
}
