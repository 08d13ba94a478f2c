/*
 * Runs a typing level of longer words. Start calls SetNewWord, which sets the word, clears the
 * buffer and starts its clock. Update appends letter and space keys to typedText, and on an exact
 * match adds the elapsed time to the totals and slides this object right or left depending on
 * whether that word took at most typingSpeedThreshold seconds. After the final word,
 * CalculateGameResult records the level and loads the win or lose scene by comparing the average
 * seconds per word with desiredSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement; // Necesario para cambiar de escena

public class Level_ten : MonoBehaviour
{
    private string typedText = "";
    /// <summary>
    /// 22 words shown once each in this order; "bicicleta" and "hospital" are among the longest to
    /// type.
    /// </summary>
    private List<string> words = new List<string> { "escuela", "hospital", "tienda", "parque", "calle", "puerta", "ventana", "pared", "suelo", "techo", "silla",  "marcador", "cocina", "vaso", "blanco","negro","gris","planta","flor","bicicleta","escribir","leer"};
    /// <summary>
    /// Starts one before the list so the first SetNewWord shows index 0.
    /// </summary>
    private int currentWordIndex = -1;
    private float startTime;
    private List<float> typingTimes = new List<float>();
    public float typingSpeedThreshold = 2f; // Tiempo máximo para incrementar la velocidad del sprite
    /// <summary>
    /// Win when the average is 0.6 s per word or less.
    /// </summary>
    public float desiredSpeed = 0.6f; // Velocidad deseada para ganar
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
    /// Totals kept only for completed words, read by AverageTypingSpeed and CalculateWPM.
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

        // All KeyCode values are tested each frame, so simultaneous presses are each handled.
        foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(key))
            {
                if ((key >= KeyCode.A && key <= KeyCode.Z) || key == KeyCode.Space)
                {
                    // For example, KeyCode.T appends "t", and Space appends " ".
                    typedText += key == KeyCode.Space ? " " : key.ToString().ToLower();
                    UpdateTypingDisplay();

                    // The word completes on the key that makes the buffer exactly equal to it,
                    // with no need for Enter.
                    if (typedText == words[currentWordIndex])
                    {
                        // Includes every second since the word appeared, corrections included.
                        float wordTypingTime = Time.time - startTime;
                        totalTypingTime += wordTypingTime;
                        totalWordsTyped++;

                        UpdateTypingSpeed();

                        // For example, 1.4 s moves right and 3 s moves left.
                        if (wordTypingTime <= typingSpeedThreshold)
                        {
                            MoveSprite(Vector3.right);
                        }
                        else
                        {
                            MoveSprite(Vector3.left);
                        }

                        // The last index is 21, so the 22nd word goes to the result.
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
                    // Removes the last character; ignored when the buffer is empty.
                    typedText = typedText.Substring(0, typedText.Length - 1);
                    UpdateTypingDisplay();
                }
                else if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
                {
                    // Resets the buffer only; the word's clock keeps running.
                    typedText = "";
                    UpdateTypingDisplay();
                }

            }
        }
    }

    void SetNewWord()
    {
        typedText = "";
        // Next word in list order; the modulo keeps the index in bounds.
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
        // For example, from x = 0 a right move targets x = 2, well inside the -10..10 clamp.
        Vector3 targetPosition = transform.position + direction * moveDistance;
        targetPosition.x = Mathf.Clamp(targetPosition.x, minX, maxX);
        if (currentMovementCoroutine != null)
        {
            // Only one move runs at a time; the replacement continues from the current position.
            StopCoroutine(currentMovementCoroutine);
        }

        currentMovementCoroutine = StartCoroutine(SmoothMove(transform.position, targetPosition, duration));
    }

    IEnumerator SmoothMove(Vector3 start, Vector3 end, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            // The fraction elapsed / duration goes from 0 toward 1 over about 0.5 s.
            transform.position = Vector3.Lerp(start, end, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        // Lands exactly on the target after the last frame.
        transform.position = end;
    }

    void CalculateGameResult()
    {
        float averageTypingSpeed = AverageTypingSpeed;
        float wpm = CalculateWPM();

        // Level 10 is recorded before the outcome is known.
        SaveLastCompletedLevel(10);

        if (averageTypingSpeed <= desiredSpeed)
        {
            // Called only on a win, with the computed WPM.
            ProgressManager.Instance.UpdateUserProgress(10, 2, wpm);
            LoadScene("WinScene");
        }
        else
        {
            LoadScene("LoseScene");
        }

        // Stops key handling in Update from here on.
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
                // With no finished word, float.MaxValue makes a win impossible.
                return float.MaxValue; // Para evitar división por cero al principio
            }
            // For example, 22 words in 12.1 s gives 0.55 s per word, which is within 0.6 and wins.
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
        // 22 words in 12.1 s gives 22 / 12.1 * 60 ≈ 109.1 words per minute.
        return totalWordsTyped / totalTypingTime * 60f;
    }
}
