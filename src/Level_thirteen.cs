using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// One level: words are shown one at a time, and each completed word moves this object 2 units
/// right if it took at most typingSpeedThreshold seconds, otherwise 2 units left. After the last
/// list entry the level is scored on the average seconds per word.
/// </summary>
public class Level_thirteen : MonoBehaviour
{
    private string typedText = "";
    /// <summary>
    /// The order of the list is the order the words are shown. "fruta" appears twice; that is
    /// harmless, because matching compares against the current index, not against the word's value.
    /// </summary>
    private List<string> words = new List<string>
    {
        "calculadora", "ordenador", "radio", "baile", "deporte", "futbol", "baloncesto", "tenis",
        "atletismo", "gimnasia", "comida", "cena", "desayuno", "almuerzo", "pan", "arroz", "pasta",
        "carne", "pescado", "verdura", "fruta", "leche", "huevo", "queso", "sal", "aceite", "agua",
        "vino", "cerveza", "te", "chocolate", "pastel", "tarta", "galleta", "helado", "fruta"
    };
    private int currentWordIndex = -1;
    private float startTime;
    private List<float> typingTimes = new List<float>();
    /// <summary>
    /// This is a per-word limit in seconds and only decides the direction of the figure. Pass or
    /// fail depends on desiredSpeed.
    /// </summary>
    public float typingSpeedThreshold = 2f; // Velocidad de escritura necesaria por palabra (en segundos)
    /// <summary>
    /// The average seconds per word needed to win. Lower is harder. Rival scripts read this value
    /// too.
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
        // SetNewWord advances the index before showing a word, so from -1 the first word shown is
        // the one at index 0.
        SetNewWord();
    }

    void Update()
    {
        if (isGameOver) return;

        // Every KeyCode is polled each frame, so several keys pressed in the same frame are
        // handled in enum order.
        foreach (KeyCode vKey in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(vKey))
            {
                // A to Z are consecutive in the KeyCode enum, so a range check accepts letters
                // only. Letters are added lowercase to match the list.
                if (vKey >= KeyCode.A && vKey <= KeyCode.Z || vKey == KeyCode.Space)
                {
                    typedText += vKey == KeyCode.Space ? " " : vKey.ToString().ToLower();
                    UpdateTypingDisplay();

                    // Only an exact match finishes a word. Wrong letters stay in the buffer until
                    // Backspace or Enter removes them.
                    if (typedText == words[currentWordIndex])
                    {
                        // The time runs from when the word was shown, so time spent correcting
                        // mistakes counts too.
                        float wordTime = Time.time - startTime;
                        totalTypingTime += wordTime;
                        totalWordsTyped++;
                        // This runs before SetNewWord so the display includes the word just
                        // finished.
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
                    // Enter clears the whole buffer but does not restart the word timer.
                    typedText = "";
                    UpdateTypingDisplay();
                }
            }
        }
    }

    private void SetNewWord()
    {
        typedText = "";
        // The modulo keeps the index inside the list; this is the only place the index moves
        // forward.
        currentWordIndex = (currentWordIndex + 1) % words.Count;
        // This resets the timer for the new word.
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
            // Only one movement may run at a time. Otherwise two coroutines would both set the
            // position, and the later target would be fought over.
            StopCoroutine(currentMovementCoroutine);
        }

        // The move starts from the current position, which may be partway through an interrupted
        // move, so steps are measured from where the figure actually is.
        currentMovementCoroutine = StartCoroutine(SmoothMove(transform.position, targetPosition, moveDuration));
    }

    private IEnumerator SmoothMove(Vector3 start, Vector3 end, float duration)
    {
        float elapsed = 0f;

        while (elapsed < duration)
        {
            // elapsed / duration goes from 0 toward 1. For example, after 0.25 s of 0.5 s the
            // figure is halfway.
            transform.position = Vector3.Lerp(start, end, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // The last frame inside the loop has t < 1, so the end point is set exactly here.
        transform.position = end;
    }

     private void CalculateGameResult()
    {
        // This is seconds per word, where a smaller number is faster. It is compared with
        // desiredSpeed below.
        float averageSpeed = AverageTypingSpeed;
        float wpm = CalculateWPM();

        // Guarda el último nivel completado
        // The level number is saved before the result is known, so it is stored even on a loss.
        SaveLastCompletedLevel(13);

        if (averageSpeed <= desiredSpeed)
        {
            // Badges and progress with WPM are recorded only on a win.
            SaveBadgesEarned(4);
            ProgressManager.Instance.UpdateUserProgress(13, 4, wpm);
            LoadScene("JefeCuatroVictoria");
        }
        else
        {
            LoadScene("LoseScene");
        }

        // This stops any further input from being handled while the next scene loads.
        isGameOver = true;
    }
    
    public float CalculateWPM()
    {
        // Returning 0 here avoids dividing by zero before any word is timed.
        if (totalTypingTime == 0 || totalWordsTyped == 0)
        {
            return 0;
        }

        // WPM = (Número de palabras escritas / Tiempo total en minutos)
        return (totalWordsTyped / totalTypingTime) * 60f;
    }

    private void SaveLastCompletedLevel(int level)
    {
        // The save is skipped without error when no AuthManager exists, for example when the scene
        // is run on its own.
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
                // With no words typed, this returns the maximum value so the player counts as
                // slower than any desiredSpeed.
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
            // This shows seconds per word with 2 decimals. Before the first word it shows the huge
            // value from float.MaxValue.
            typingSpeedDisplay.text = "Velocidad Promedio: " + avgSpeed.ToString("F2") + " s/word";
        }
    }
}
