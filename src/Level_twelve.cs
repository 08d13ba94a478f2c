using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Level whose win records 3 badges and loads JefeTresVictoria. Words are shown in list order.
/// </summary>
public class Level_twelve : MonoBehaviour
{
    private string typedText = "";
    private List<string> words = new List<string>
    {
        "arbusto", "hierba", "rojo", "azul", "verde", "amarillo", "naranja", "morado", "blanco",
        "negro", "gris", "rosa", "dorado", "plateado", "grande", "alto", "bajo", "largo", "corto",
        "ancho", "estrecho", "redondo", "cuadrado", "triangular", "ovalado", "ciudad", "pueblo", "calle"
    };
    private int currentWordIndex = -1;
    private float startTime;
    private List<float> typingTimes = new List<float>();
    public float typingSpeedThreshold = 2f; // Velocidad de escritura necesaria por palabra (en segundos)
    /// <summary>
    /// The average seconds per word needed to win. Rival scripts read this too.
    /// </summary>
    public float desiredSpeed = 0.6f; // Velocidad promedio que se pide
    private bool isGameOver = false;

    public TextMeshProUGUI palabra; // UI Text para mostrar la palabra a escribir
    public TextMeshProUGUI typedTextDisplay; // UI Text para mostrar el texto que se está escribiendo
    public TextMeshProUGUI typingSpeedDisplay; // UI Text para mostrar la velocidad de escritura promedio

    private Coroutine currentMovementCoroutine; // Almacenar la coroutine de movimiento actual

    public float minX = -10f; // Posición mínima en X
    public float maxX = 10f; // Posición máxima en X

    private float totalTypingTime = 0f;
    private int totalWordsTyped = 0;

    void Start()
    {
        // SetNewWord advances the index first, so from -1 the first word shown is index 0.
        SetNewWord();
    }

    void Update()
    {
        if (isGameOver) return;

        // Every KeyCode is polled each frame, so keys pressed in one frame are handled in enum
        // order.
        foreach (KeyCode vKey in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(vKey))
            {
                // A to Z are consecutive KeyCodes. Letters are added lowercase.
                if (vKey >= KeyCode.A && vKey <= KeyCode.Z || vKey == KeyCode.Space)
                {
                    typedText += vKey == KeyCode.Space ? " " : vKey.ToString().ToLower();
                    UpdateTypingDisplay();

                    // Only an exact match finishes a word. Wrong letters remain until Backspace or
                    // Enter removes them.
                    if (typedText == words[currentWordIndex])
                    {
                        // This is measured from when the word was shown, so correction time
                        // counts.
                        float wordTime = Time.time - startTime;
                        totalTypingTime += wordTime;
                        totalWordsTyped++;
                        // This runs before SetNewWord so the display includes this word.
                        UpdateTypingSpeed();

                        // Mover el sprite en X dependiendo de si se cumple la velocidad
                        if (wordTime <= typingSpeedThreshold)
                        {
                            MoveSprite(Vector3.right);
                        }
                        else
                        {
                            MoveSprite(Vector3.left);
                        }

                        // The level ends when the word at the last index is completed.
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
                else if (vKey == KeyCode.Backspace && typedText.Length > 0)
                {
                    typedText = typedText.Substring(0, typedText.Length - 1);
                    UpdateTypingDisplay();
                }
                else if (vKey == KeyCode.Return || vKey == KeyCode.KeypadEnter)
                {
                    // Enter clears the buffer but keeps the word timer running.
                    typedText = "";
                    UpdateTypingDisplay();
                }
            }
        }
    }

    private void SetNewWord()
    {
        typedText = "";
        // The modulo keeps the index inside the list.
        currentWordIndex = (currentWordIndex + 1) % words.Count;
        startTime = Time.time;

        if (palabra != null)
        {
            palabra.text = "Escribe: " + words[currentWordIndex];
        }

        UpdateTypingDisplay();
        UpdateTypingSpeed();
    }

    private void MoveSprite(Vector3 direction)
    {
        float moveDistance = 2f;  // Puedes ajustar este valor para cambiar la distancia fija de movimiento
        float moveDuration = 0.5f;  // También puedes fijar la duración del movimiento

        // Calcular la nueva posición objetivo
        Vector3 targetPosition = transform.position + direction * moveDistance;

        // Limitar la posición X dentro de los límites establecidos
        targetPosition.x = Mathf.Clamp(targetPosition.x, minX, maxX);

        // Si ya existe una coroutine en movimiento, Stop para evitar solapamientos
        if (currentMovementCoroutine != null)
        {
            // A single running move prevents two coroutines from fighting over the position.
            StopCoroutine(currentMovementCoroutine);
        }

        // The move starts from the current, possibly mid-move, position.
        currentMovementCoroutine = StartCoroutine(SmoothMove(transform.position, targetPosition, moveDuration));
    }

    private IEnumerator SmoothMove(Vector3 start, Vector3 end, float duration)
    {
        float elapsed = 0f;

        while (elapsed < duration)
        {
            // For example, 0.25 s into 0.5 s puts the figure halfway.
            transform.position = Vector3.Lerp(start, end, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // The loop never reaches t = 1, so the end point is set exactly here.
        transform.position = end;
    }

    private void CalculateGameResult()
    {
        float averageSpeed = AverageTypingSpeed;
        float wpm = CalculateWPM();

        // Guarda el último nivel completado
        // The level number is saved before the result is known, so it is kept even on a loss.
        SaveLastCompletedLevel(12);

        if (averageSpeed <= desiredSpeed)
        {
            // Badges and progress with WPM are recorded only on a win.
            SaveBadgesEarned(3);
            ProgressManager.Instance.UpdateUserProgress(12, 3, wpm);
            LoadScene("JefeTresVictoria");
        }
        else
        {
            LoadScene("LoseScene");
        }

        // This blocks further input while the next scene loads.
        isGameOver = true;
    }

    private void SaveLastCompletedLevel(int level)
    {
        // The save is skipped without error when no AuthManager exists.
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

    private void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public float AverageTypingSpeed
    {
        get
        {
            if (totalWordsTyped == 0)
            {
                // With no words typed, the player counts as slower than any target.
                return float.MaxValue;
            }
            return totalTypingTime / totalWordsTyped;
        }
    }
    private void UpdateTypingDisplay()
    {
        if (typedTextDisplay != null)
        {
            typedTextDisplay.text = "Escribiendo: " + typedText;
        }
    }

    private void UpdateTypingSpeed()
    {
        if (typingSpeedDisplay != null)
        {
            float avgSpeed = AverageTypingSpeed;
            // This shows seconds per word with 2 decimals, and a huge value before the first word.
            typingSpeedDisplay.text = "Velocidad Promedio: " + avgSpeed.ToString("F2") + " s/word";
        }
    }

    public float CalculateWPM()
    {
        // Returning 0 avoids dividing by zero.
        if (totalTypingTime == 0 || totalWordsTyped == 0)
        {
            return 0;
        }

        // WPM = (Número de palabras escritas / Tiempo total en minutos)
        return (totalWordsTyped / totalTypingTime) * 60f;
    }
}
