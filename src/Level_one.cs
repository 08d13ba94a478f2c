/*
 * Plays a typing level of short words. Start shows the first word through SetNewWord. Update
 * collects keystrokes into typedText, and on an exact match it records the word's time, nudges
 * this object right when the word was fast or left when it was slow, then either shows the next
 * word or calls CalculateGameResult. That method decides win or loss from the mean seconds per
 * word against desiredSpeed. The shared fields are typedText, currentWordIndex, startTime and the
 * two running totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement; // Necesario para cambiar de escena

public class Level_one : MonoBehaviour
{
    private string typedText = "";
    /// <summary>
    /// Fifteen words shown once each in this order; matching is exact and case-sensitive against
    /// lowercase input.
    /// </summary>
    private List<string> words = new List<string> { "el", "la", "que", "una", "las", "dos","fue","era","sus","ser","uno","tal","por","con", "del" }; // Lista de palabras a escribir
    /// <summary>
    /// -1 makes the first SetNewWord land on index 0.
    /// </summary>
    private int currentWordIndex = -1;
    private float startTime;
    private List<float> typingTimes = new List<float>();
    public float typingSpeedThreshold = 2f; // Tiempo máximo para incrementar la velocidad del sprite
    /// <summary>
    /// Seconds per word the average must not exceed, so 2 allows a fairly slow pace.
    /// </summary>
    public float desiredSpeed = 2f; // Velocidad deseada para ganar
    private bool isGameOver = false;
    public TextMeshProUGUI palabra;
    public TextMeshProUGUI typedTextDisplay;
    public TextMeshProUGUI typingSpeedDisplay; // UI para mostrar la velocidad promedio calculada
    private Coroutine currentMovementCoroutine;
    public float minX = -10f; // Límite inferior del movimiento del sprite
    public float maxX = 10f;  // Límite superior del movimiento del sprite

    // Variables para calcular la velocidad de escritura
    private float totalTypingTime = 0f;
    /// <summary>
    /// Updated only when a word is finished, never on partial input or on Backspace.
    /// </summary>
    private int totalWordsTyped = 0;

    // Start is called before the first frame update
    void Start()
    {
        SetNewWord(); // Establecer la primera palabra
    }

    // Update is called once per frame
    void Update()
    {
        if (isGameOver)
            return;

        // Polls every KeyCode value each frame instead of reading a text stream, so only the keys
        // tested below have any effect.
        foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(key))
            {
                if ((key >= KeyCode.A && key <= KeyCode.Z) || key == KeyCode.Space)
                {
                    // Space adds a literal space, and any letter key adds its lowercase name, for
                    // example KeyCode.Q gives "q".
                    typedText += key == KeyCode.Space ? " " : key.ToString().ToLower();
                    UpdateTypingDisplay();

                    // The whole buffer must equal the word; typing past a mistake never matches,
                    // so the player has to erase it.
                    if (typedText == words[currentWordIndex])
                    {
                        // Time since the word appeared, including any time spent correcting it.
                        float wordTypingTime = Time.time - startTime;
                        totalTypingTime += wordTypingTime;
                        totalWordsTyped++;

                        UpdateTypingSpeed();

                        // For example, a word done in 1.5 s moves right, while one that takes 2.5
                        // s moves left.
                        if (wordTypingTime <= typingSpeedThreshold)
                        {
                            MoveSprite(Vector3.right);
                        }
                        else
                        {
                            MoveSprite(Vector3.left);
                        }

                        // With 15 words the last index is 14; completing it goes to the result
                        // instead of another word.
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
                else if (key == KeyCode.Backspace && typedText.Length > 0)
                {
                    // Guarded by Length > 0, so Backspace on an empty buffer does nothing.
                    typedText = typedText.Substring(0, typedText.Length - 1);
                    UpdateTypingDisplay();
                }
                else if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
                {
                    typedText = "";
                    UpdateTypingDisplay();
                }

            }
        }
    }

    void SetNewWord()
    {
        typedText = "";
        // Advances in list order; the modulo keeps the index within the list bounds.
        currentWordIndex = (currentWordIndex + 1) % words.Count;
        startTime = Time.time;

        if (palabra != null)
        {
            palabra.text = "Escribe: " + words[currentWordIndex];
        }

        UpdateTypingDisplay();
        UpdateTypingSpeed(); // Actualizar el promedio de velocidad al establecer una nueva palabra
    }

    void MoveSprite(Vector3 direction)
    {
        float moveDistance = 2f;
        float duration = 0.5f;
        Vector3 targetPosition = transform.position + direction * moveDistance;
        // Only x is limited to minX..maxX; y and z keep the sum of current position and offset.
        targetPosition.x = Mathf.Clamp(targetPosition.x, minX, maxX);
        if (currentMovementCoroutine != null)
        {
            StopCoroutine(currentMovementCoroutine);
        }

        // Starts from the live position, so an interrupted move continues smoothly rather than
        // jumping.
        currentMovementCoroutine = StartCoroutine(SmoothMove(transform.position, targetPosition, duration));
    }

    IEnumerator SmoothMove(Vector3 start, Vector3 end, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            // The fraction runs from 0 toward 1 over roughly 0.5 s of frames.
            transform.position = Vector3.Lerp(start, end, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        transform.position = end;
    }

    void CalculateGameResult()
    {
        float averageTypingSpeed = AverageTypingSpeed;
        float wpm = CalculateWPM();

        // Saved before the win check, so a loss also records level 1.
        SaveLastCompletedLevel(1);

        if (averageTypingSpeed <= desiredSpeed)
        {
            // Actualizar el progreso del usuario basado en WPM
            ProgressManager.Instance.UpdateUserProgress(1, 0, wpm);
            LoadScene("WinScene");
        }
        else
        {
            LoadScene("LoseScene");
        }

        // Stops Update from reading keys for the rest of this scene.
        isGameOver = true;
    }

    /// <summary>
    /// Guarda el último nivel completado
    /// </summary>
    void SaveLastCompletedLevel(int level)
    {
        // Skipped when there is no AuthManager instance.
        if (AuthManager.Instance != null)
        {
            AuthManager.Instance.SetLastCompletedLevel(level);
        }
    }
    public float AverageTypingSpeed
    {
        get
        {
            if (totalWordsTyped == 0)
            {
                // With no finished word the value is float.MaxValue, so the win check cannot pass.
                return float.MaxValue; // Para evitar división por cero al principio
            }
            // For example, 15 words in 24 s gives 1.6 s per word, which is within 2 and wins.
            return totalTypingTime / totalWordsTyped;
        }
    }
    void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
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
        float averageSpeed = AverageTypingSpeed;
        if (typingSpeedDisplay != null)
        {
            typingSpeedDisplay.text = "Velocidad Promedio: " + averageSpeed.ToString("F2") + " s/word";
        }
    }

    public float CalculateWPM()
    {
        if (totalTypingTime == 0f || totalWordsTyped == 0)
        {
            return 0f;
        }
        // 15 words in 24 s gives 15 / 24 * 60 = 37.5 words per minute.
        return totalWordsTyped / totalTypingTime * 60f;
    }

}
