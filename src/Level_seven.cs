/*
 * Drives a typing level whose outcome depends on speed. Start shows the first word via SetNewWord.
 * Update appends pressed letters and spaces to typedText and checks it against the current word. A
 * match adds the word's time to totalTypingTime and totalWordsTyped, then slides this object by 2
 * units, right if the word was fast and left if it was slow. The last word triggers
 * CalculateGameResult, which records the level, picks the win or lose scene from the average
 * seconds per word, and then blocks further input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement; // Necesario para cambiar de escena

public class Level_seven : MonoBehaviour
{
    private string typedText = "";
    /// <summary>
    /// 28 words asked for in order; "largo" appears twice and is simply asked for twice.
    /// </summary>
    private List<string> words = new List<string> { "campo", "tabla", "piedra", "viento", "lucha", "banco", "grato", "silla", "salto", "madera", "canto", "mujer", "volar", "rojo", "largo", "perro", "donde" ,"fiesta","pulpo","lente","pisar","flota","tarde","manta","fuerte","largo","correr","brinco"};
    /// <summary>
    /// Begins before the list so that Start's SetNewWord shows index 0.
    /// </summary>
    private int currentWordIndex = -1;
    private float startTime;
    private List<float> typingTimes = new List<float>();
    public float typingSpeedThreshold = 2f; // Tiempo máximo para incrementar la velocidad del sprite
    /// <summary>
    /// Average seconds per word must be 0.4 or less to win.
    /// </summary>
    public float desiredSpeed = 0.4f; // Velocidad deseada para ganar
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
    /// Running totals read by AverageTypingSpeed and CalculateWPM; they reset only when the
    /// component is created.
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

        // Every KeyCode value is checked every frame, so keys pressed together in one frame are
        // all handled.
        foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(key))
            {
                if ((key >= KeyCode.A && key <= KeyCode.Z) || key == KeyCode.Space)
                {
                    // Letters come from the KeyCode name, lowercased, for example KeyCode.M gives
                    // "m".
                    typedText += key == KeyCode.Space ? " " : key.ToString().ToLower();
                    UpdateTypingDisplay();

                    // Compared after each added character, so the word completes on the very key
                    // that makes the buffer equal to it.
                    if (typedText == words[currentWordIndex])
                    {
                        // Counts from the moment the word was shown, not from the first keystroke.
                        float wordTypingTime = Time.time - startTime;
                        totalTypingTime += wordTypingTime;
                        totalWordsTyped++;

                        UpdateTypingSpeed();

                        // For example, 0.9 s moves right and 2.2 s moves left; exactly 2 s still
                        // counts as fast.
                        if (wordTypingTime <= typingSpeedThreshold)
                        {
                            MoveSprite(Vector3.right);
                        }
                        else
                        {
                            MoveSprite(Vector3.left);
                        }

                        // The last index is 27, so the 28th word leads to the result.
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
                    // Drops only the final character of the buffer.
                    typedText = typedText.Substring(0, typedText.Length - 1);
                    UpdateTypingDisplay();
                }
                else if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
                {
                    // Clears the buffer; the word and its start time stay the same.
                    typedText = "";
                    UpdateTypingDisplay();
                }

            }
        }
    }

    void SetNewWord()
    {
        typedText = "";
        // Step to the next word in list order, kept in range by the modulo.
        currentWordIndex = (currentWordIndex + 1) % words.Count;
        // Resets the per-word clock used at completion.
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
        // For example, at x = -9 a left move would give -11 and is clamped to minX = -10.
        targetPosition.x = Mathf.Clamp(targetPosition.x, minX, maxX);
        if (currentMovementCoroutine != null)
        {
            // Stops any move still running, so each new move replaces the previous one instead of
            // competing with it.
            StopCoroutine(currentMovementCoroutine);
        }

        currentMovementCoroutine = StartCoroutine(SmoothMove(transform.position, targetPosition, duration));
    }

    IEnumerator SmoothMove(Vector3 start, Vector3 end, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            transform.position = Vector3.Lerp(start, end, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        // Ensures the final position is exactly the target after the loop ends.
        transform.position = end;
    }

    void CalculateGameResult()
    {
        float averageTypingSpeed = AverageTypingSpeed;
        float wpm = CalculateWPM();

        // Recorded for both outcomes, before the threshold check.
        SaveLastCompletedLevel(7);

        if (averageTypingSpeed <= desiredSpeed)
        {
            // Progress and WPM are only reported on a win.
            ProgressManager.Instance.UpdateUserProgress(7, 1, wpm);
            LoadScene("WinScene");
        }
        else
        {
            LoadScene("LoseScene");
        }

        isGameOver = true;
    }

    void SaveLastCompletedLevel(int level)
    {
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
                return float.MaxValue; // Para evitar división por cero al principio
            }
            // For example, 28 words in 10.5 s gives 0.375 s per word, which beats 0.4.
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
        // 28 words in 10.5 s gives 28 / 10.5 * 60 = 160 words per minute.
        return totalWordsTyped / totalTypingTime * 60f;
    }
}
