/*
 * Runs one typing level. Start calls SetNewWord to show the first word. Each frame, Update turns
 * letter, space, backspace and enter presses into a typed buffer. When the buffer matches the
 * current word, the word's time is added to running totals, this object slides right or left
 * depending on that time, and the next word is shown. After the last word, CalculateGameResult
 * compares the average seconds per word with desiredSpeed and loads the win or lose scene.
 * SetNewWord must run before Update indexes words, which is why Start calls it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement; // Necesario para cambiar de escena

public class Level_nine : MonoBehaviour
{
    private string typedText = "";
    /// <summary>
    /// Twenty words, asked for in list order; input only ever adds lowercase a-z and spaces, so
    /// each must be typed exactly that way.
    /// </summary>
    private List<string> words = new List<string> { "libros", "camisa", "correr", "gusto", "grados", "nubes","campo","votar","llorar","bajo","mudar","feliz","poder","lentes", "sillas", "traer","pagar","plante","velada","jugar" };
    /// <summary>
    /// Starts at -1 so the first SetNewWord call advances it to index 0.
    /// </summary>
    private int currentWordIndex = -1;
    private float startTime;
    private List<float> typingTimes = new List<float>();
    /// <summary>
    /// Compared with each word's own time: finishing within this many seconds moves the object
    /// right, and slower moves it left.
    /// </summary>
    public float typingSpeedThreshold = 2f; // Tiempo máximo para incrementar la velocidad del sprite
    /// <summary>
    /// Win threshold in seconds per word, checked against AverageTypingSpeed with &lt;=, so lower
    /// is stricter.
    /// </summary>
    public float desiredSpeed = 0.5f; // Velocidad deseada para ganar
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
    /// Both totals grow only when a word is completed; AverageTypingSpeed and CalculateWPM are
    /// derived from them.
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

        // Every KeyCode value is polled each frame, so several keys pressed in the same frame are
        // all handled, in the order GetValues returns them.
        foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(key))
            {
                if ((key >= KeyCode.A && key <= KeyCode.Z) || key == KeyCode.Space)
                {
                    // A letter key becomes its lowercase name, so KeyCode.B gives "b"; digits,
                    // punctuation and accented letters never reach the buffer.
                    typedText += key == KeyCode.Space ? " " : key.ToString().ToLower();
                    UpdateTypingDisplay();

                    // Only an exact full match completes the word; after a wrong letter nothing
                    // matches until Backspace or Enter clears it.
                    if (typedText == words[currentWordIndex])
                    {
                        // Measured from when SetNewWord showed the word, so a pause before the
                        // first key counts too.
                        float wordTypingTime = Time.time - startTime;
                        totalTypingTime += wordTypingTime;
                        totalWordsTyped++;

                        UpdateTypingSpeed();

                        if (wordTypingTime <= typingSpeedThreshold)
                        {
                            MoveSprite(Vector3.right);
                        }
                        else
                        {
                            MoveSprite(Vector3.left);
                        }

                        // Index 19 is the last of the twenty words, so finishing it ends the level
                        // instead of advancing.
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
                    typedText = typedText.Substring(0, typedText.Length - 1);
                    UpdateTypingDisplay();
                }
                else if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
                {
                    // Enter clears the attempt but leaves startTime alone, so the word's timer
                    // keeps running.
                    typedText = "";
                    UpdateTypingDisplay();
                }

            }
        }
    }

    void SetNewWord()
    {
        typedText = "";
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
        // Each move is 2 units; for example, from x = 9 a right move would reach 11 and is clamped
        // to maxX = 10.
        Vector3 targetPosition = transform.position + direction * moveDistance;
        targetPosition.x = Mathf.Clamp(targetPosition.x, minX, maxX);

        // Stopping the running move keeps two coroutines from writing the position at once; the
        // new move starts from wherever the old one stopped.
        if (currentMovementCoroutine != null)
        {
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
        // Snaps to the exact target, since the last Lerp step usually ends short of 1.
        transform.position = end;
    }

    void CalculateGameResult()
    {
        float averageTypingSpeed = AverageTypingSpeed;
        float wpm = CalculateWPM();

        // The level is recorded as completed whether it is won or lost.
        SaveLastCompletedLevel(9);

        if (averageTypingSpeed <= desiredSpeed)
        {
            ProgressManager.Instance.UpdateUserProgress(9, 2, wpm);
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
            // For example, 20 words in 9 s gives 0.45 s per word, which is within 0.5 and wins.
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
        // Uses the same totals: 20 words in 9 s gives 20 / 9 * 60 ≈ 133.3.
        return totalWordsTyped / totalTypingTime * 60f;
    }
}
