using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Level 4, a boss level. Saves the level and one badge, then loads the first boss victory scene on
/// a win.
/// </summary>
public class Level_fourth : MonoBehaviour
{
    private string typedText = "";
    /// <summary>
    /// Words must be lowercase a to z, since typed text is built from KeyCode names.
    /// </summary>
    private List<string> words = new List<string> { "sus", "gusta", "menos", "tres", "estar", "todos", "esta", "han", "dijo", "hacer", "debe", "tener", "son", "poder", "antes", "forma", "hace", "tema", "era", "tiene", "puede", "parir", "uno", "haber", "para", "parte", "entre", "como", "sobre" };
    private int currentWordIndex = -1;
    private float startTime;
    private List<float> typingTimes = new List<float>();
    public float typingSpeedThreshold = 2.0f; // Umbral de velocidad de escritura en segundos por palabra
    /// <summary>
    /// The strictest average of the levels shown, at 0.30 s per word.
    /// </summary>
    public float desiredSpeed = 0.30f; // Velocidad deseada en segundos por palabra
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
    /// Polls every KeyCode each frame, and simultaneous keys are appended in enum order.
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
                if ((keyCode >= KeyCode.A && keyCode <= KeyCode.Z) || keyCode == KeyCode.Space)
                {
                    // Añadir carácter al texto escrito
                    typedText += keyCode == KeyCode.Space ? " " : keyCode.ToString().ToLower();
                    UpdateTypingDisplay();

                    // Verificar si la palabra se ha completado
                    if (typedText == words[currentWordIndex])
                    {
                        // Includes correction time, since it is measured from when the word was
                        // shown.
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
    /// Increments before use, so from -1 index 0 is shown first.
    /// </summary>
    void SetNewWord()
    {
        typedText = "";
        currentWordIndex = (currentWordIndex + 1) % words.Count; // Asegurarse de que el índice se mantenga dentro de los límites
        startTime = Time.time;

        if (palabra != null)
        {
            palabra.text = "Escribe: " + words[currentWordIndex];
        }

        UpdateTypingDisplay(); // Actualizar el texto mostrado
        UpdateTypingSpeed(); // Actualizar la velocidad promedio mostrada
    }

    /// <summary>
    /// Steps 2 units over 0.5 s, with x clamped to the range limits.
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
    /// The final assignment places the sprite exactly at the end point.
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
    /// The level is saved before the result check, so it is stored on a loss too; the badge only on
    /// a win.
    /// </summary>
    void CalculateGameResult()
    {
        float averageTime = AverageTypingSpeed;
        float averageWPM = CalculateWPM();

        // Guardar el último nivel completado
        SaveLastCompletedLevel(4);

        // float.MaxValue when no words were typed, which always fails.
        if (averageTime <= desiredSpeed)
        {
            SaveBadgesEarned(1);
            ProgressManager.Instance.UpdateUserProgress(4, 1, averageWPM);
            LoadScene("JefeUnoVictoria");
        }
        else
        {
            LoadScene("LoseScene");
        }

        // Marcar el juego como terminado para evitar múltiples cargas de escena
        isGameOver = true;
    }
    private void SaveLastCompletedLevel(int level)
    {
        if (AuthManager.Instance != null)
        {
            AuthManager.Instance.SetLastCompletedLevel(level);
        }
    }
    /// <summary>
    /// Sets the total badge count to the value passed, replacing any stored count.
    /// </summary>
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
    /// Seconds per word. For example, 8.7 s over 29 words gives 0.30.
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
    /// Words per minute. For example, 29 words in 58 s gives 30.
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
