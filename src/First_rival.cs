using UnityEngine;

/// <summary>
/// Rival sprite that wanders randomly and is pulled ahead of or behind the player based on the
/// player's average seconds per word.
/// </summary>
public class First_rival : MonoBehaviour
{
    public float rivalSpeed = 1.5f; // Velocidad del rival
    public Transform player; // Referencia al jugador
    private Level_one playerKeyboardScript; // Referencia al script de Level_one
    public float movementInterval = 1.0f; // Intervalo para movimiento aleatorio
    public float positionAdjustmentSpeed = 2.0f; // Velocidad de ajuste de posición

    private float lastMovementTime = 0;
    private bool moveForward;
    private Vector3 targetPosition;

    /// <summary>
    /// The player object must carry a Level_one component. If it does not, AdjustRivalPosition
    /// dereferences null here.
    /// </summary>
    void Start()
    {
        playerKeyboardScript = player.GetComponent<Level_one>();
        lastMovementTime = Time.time;
        targetPosition = transform.position;
        AdjustRivalPosition(playerKeyboardScript.AverageTypingSpeed);
    }

    void Update()
    {
        // Obtener la velocidad de escritura del jugador
        if (playerKeyboardScript != null)
        {
            float playerAverageSpeed = playerKeyboardScript.AverageTypingSpeed;

            // Movimiento aleatorio hacia adelante o hacia atrás
            if (Time.time - lastMovementTime >= movementInterval)
            {
                lastMovementTime = Time.time;
                // Random.Range with ints excludes the upper bound, so this yields 0 or 1 at equal
                // odds.
                moveForward = Random.Range(0, 2) == 0; // Alternar dirección aleatoriamente
            }

            // Ajustar la posición del rival según la velocidad de escritura
            AdjustRivalPosition(playerAverageSpeed);

            // Aplicar movimiento hacia adelante o hacia atrás
            if (moveForward)
            {
                // Lerping toward position plus one unit moves by rivalSpeed times deltaTime per
                // frame. For example, 1.5 times 0.02 gives 0.03 units.
                transform.position = Vector3.Lerp(transform.position, transform.position + Vector3.right, rivalSpeed * Time.deltaTime);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, transform.position + Vector3.left, rivalSpeed * Time.deltaTime);
            }

            // Asegurarse de que el rival se mueva suavemente hacia la posición objetivo
            transform.position = Vector3.Lerp(transform.position, targetPosition, positionAdjustmentSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Larger average time means slower typing. A slower player puts the target 2 units ahead of
    /// the player, otherwise 2 units behind. The target only changes when the rival is on the wrong
    /// side, so it otherwise keeps its last value.
    /// </summary>
    void AdjustRivalPosition(float playerAverageSpeed)
    {
        if (playerAverageSpeed > playerKeyboardScript.desiredSpeed)
        {
            // Si el jugador está perdiendo, mover al rival por delante del jugador
            if (transform.position.x < player.position.x)
            {
                targetPosition = new Vector3(player.position.x + 2f, transform.position.y, transform.position.z);
            }
        }
        else
        {
            // Si el rival está perdiendo, mover al rival por detrás del jugador
            if (transform.position.x > player.position.x)
            {
                targetPosition = new Vector3(player.position.x - 2f, transform.position.y, transform.position.z);
            }
        }
    }
}
