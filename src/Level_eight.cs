using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Level 8, a boss level. Times each word, steps the sprite right or left, and saves progress when
/// the last list entry is completed.
/// </summary>
public class Level_eight : MonoBehaviour
{
    private string typedText = "";
    /// <summary>
    /// Words are matched against lowercase KeyCode names, so entries must be lowercase a to z with
    /// no accents or ñ.
    /// </summary>
    private List<string> words = new List<string> { "sabios", "danzas", "mentira", "bajada", "nervio", "pelear", "cabros", "cama", "hombre", "actuar", "temor", "piedra", "luchar", "plaza", "tender", "ocupar", "correr", "hacer", "cambiar", "vender" };
    private int currentWordIndex = -1;
    private float startTime;
    private List<float> typingTimes = new List<float>();
    /// <summary>
    /// Per-word limit in seconds that decides the direction of each sprite step.
    /// </summary>
    public float typingSpeedThreshold = 2.0f; // Umbral de velocidad de escritura en segundos por palabra
    /// <summary>
    /// The level is won only if the mean time per word is at or below this.
    /// </summary>
    public float desiredSpeed = 0.5f; // Velocidad deseada en segundos por palabra
    private bool isGameOver = false; // Flag para indicar si el juego ha terminado

    public TextMeshProUGUI palabra; // Referencia al componente Text para mostrar la palabra
    public TextMeshProUGUI typedTextDisplay; // Referencia al componente Text para mostrar el texto escrito
    public TextMeshProUGUI typingSpeedDisplay; // Referencia al componente Text para mostrar la velocidad promedio
    private Coroutine currentMovementCoroutine; // Para controlar la coroutin actual que mueve el sprite

    // Límites de movimiento
    public float minX = -10f;
    public float maxX = 10f;

    // Nuevas variables para trackear el tiempo total
    private float totalTypingTime = 0f;
    private int totalWordsTyped = 0;

    void Start()
    {
        // Inicializar la primera palabra
        SetNewWord();
    }

    /// <summary>
    /// Polls every KeyCode each frame, so several keys pressed in the same frame are appended in
    /// enum order.
    /// </summary>
    void Update()
    {
        if (isGameOver)
            return; // No procesar input si el juego ha terminado

        // Detectar eventos del teclado
        foreach (KeyCode keyCode in Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(keyCode))
            {
                // KeyCode.A to KeyCode.Z are contiguous in the enum, which makes the range test
                // valid.
                if ((keyCode >= KeyCode.A && keyCode <= KeyCode.Z) || keyCode == KeyCode.Space)
                {
                    // Añadir carácter al texto escrito
                    typedText += keyCode == KeyCode.Space ? " " : keyCode.ToString().ToLower();
                    UpdateTypingDisplay();

                    // Verificar si la palabra se ha completado
                    if (typedText == words[currentWordIndex])
                    {
                        // Measured from when the word was shown, so time spent correcting mistakes
                        // is included.
                        float timeTaken = Time.time - startTime;
                        totalTypingTime += timeTaken; // Acumular el tiempo total
                        totalWordsTyped++; // Incrementar el contador de palabras escritas
                        UpdateTypingSpeed();

                        // Verificar si la velocidad de escritura actual supera el umbral
                        if (timeTaken <= typingSpeedThreshold)
                        {
                            MoveSprite(Vector3.right); // Si supera, mover hacia la derecha
                        }
                        else
                        {
                            MoveSprite(Vector3.left); // Si no, mover hacia la izquierda
                        }

                        // Avanzar a la siguiente palabra
                        if (currentWordIndex < words.Count - 1)
                        {
                            SetNewWord();
                        }
                        else
                        {
                            CalculateGameResult();
                        }
                    }
                }
                else if (keyCode == KeyCode.Backspace && typedText.Length > 0)
                {
                    // Eliminar caracteres del texto escrito al presionar retroceso
                    typedText = typedText.Substring(0, typedText.Length - 1);
                    UpdateTypingDisplay();
                }
                else if (keyCode == KeyCode.Return || keyCode == KeyCode.KeypadEnter)
                {
                    // Borrar el texto escrito al presionar Enter
                    typedText = "";
                    UpdateTypingDisplay();
                }
            }
        }
    }

    /// <summary>
    /// Increments before reading, so from -1 the first word shown at Start is index 0. The modulo keeps the
    /// index in range.
    /// </summary>
    void SetNewWord()
    {
        typedText = "";
        currentWordIndex = (currentWordIndex + 1) % words.Count; // Asegurarse de que el índice se mantenga dentro de los límites
        // Restarts the per-word timer. Any change to where this runs alters every measured time.
        startTime = Time.time;

        if (palabra != null)
        {
            palabra.text = "Escribe: " + words[currentWordIndex];
        }

        UpdateTypingDisplay(); // Actualizar el texto mostrado
        UpdateTypingSpeed(); // Actualizar la velocidad promedio mostrada
    }

    /// <summary>
    /// Steps 2 units, clamped to minX..maxX. At x = 9, a right step stops at 10.
    /// </summary>
    void MoveSprite(Vector3 direction)
    {
        float moveDistance = 2f; // Distancia que se moverá el sprite por movimiento
        float moveDuration = 0.5f; // Duración del movimiento en segundos

        // Calcula la posición objetivo aplicando la dirección del movimiento
        Vector3 targetPosition = transform.position + direction * moveDistance;

        // Asegúrate de que la nueva posición esté dentro de los límites
        targetPosition.x = Mathf.Clamp(targetPosition.x, minX, maxX);

        // Si hay una coroutin en marcha, la detenemos
        if (currentMovementCoroutine != null)
        {
            StopCoroutine(currentMovementCoroutine);
        }

        // Inicia la nueva coroutin para un movimiento suave
        currentMovementCoroutine = StartCoroutine(SmoothMove(transform.position, targetPosition, moveDuration));
    }

    /// <summary>
    /// Linear interpolation over the duration. The final assignment removes the overshoot left by
    /// the last frame's deltaTime.
    /// </summary>
    IEnumerator SmoothMove(Vector3 start, Vector3 end, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            transform.position = Vector3.Lerp(start, end, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        transform.position = end; // Asegura que el objeto se detenga exactamente en la posición final
    }

    /// <summary>
    /// The level is saved before the win check, so it is stored on a loss as well; badges only on a
    /// win.
    /// </summary>
    void CalculateGameResult()
    {
        float averageTime = AverageTypingSpeed;
        float averageWPM = CalculateWPM();

        // Guardar el último nivel completado
        SaveLastCompletedLevel(8);

        // With no words typed, the average is float.MaxValue, which always loses.
        if (averageTime <= desiredSpeed)
        {
            SaveBadgesEarned(2);
            ProgressManager.Instance.UpdateUserProgress(8, 2, averageWPM);
            LoadScene("JefeDosVictoria");
        }
        else
        {
            LoadScene("LoseScene");
        }

        // Marcar el juego como terminado para evitar múltiples cargas de escena
        isGameOver = true;
    }
    /// <summary>
    /// Skipped silently if no AuthManager exists in the running game.
    /// </summary>
    private void SaveLastCompletedLevel(int level)
    {
        if (AuthManager.Instance != null)
        {
            AuthManager.Instance.SetLastCompletedLevel(level);
        }
    }
    private void SaveBadgesEarned(int badges)
    {
        if (AuthManager.Instance != null)
        {
            AuthManager.Instance.SetBadgesEarned(badges);
        }
    }

    void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Seconds per word, so lower is faster. For example, 12 s over 20 words gives 0.6.
    /// </summary>
    public float AverageTypingSpeed
    {
        get
        {
            if (totalWordsTyped == 0)
            {
                return float.MaxValue; // Retorna max si no se han escrito palabras
            }
            return totalTypingTime / totalWordsTyped;
        }
    }

    void UpdateTypingDisplay()
    {
        if (typedTextDisplay != null)
        {
            typedTextDisplay.text = "Escribiendo: " + typedText;
        }
    }

    void UpdateTypingSpeed()
    {
        float averageTime = AverageTypingSpeed;
        if (typingSpeedDisplay != null)
        {
            typingSpeedDisplay.text = "Velocidad Promedio: " + averageTime.ToString("F2") + " s/word";
        }
    }

    /// <summary>
    /// Words per minute from the same totals. For example, 20 words in 40 s gives 30.
    /// </summary>
    public float CalculateWPM()
    {
        if (totalTypingTime == 0 || totalWordsTyped == 0)
        {
            return 0f; // Evitar división por cero
        }
        return (totalWordsTyped / totalTypingTime) * 60f;
    }
}
