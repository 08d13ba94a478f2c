/*
 * Handles a typing level of short words. SetNewWord, first called from Start, picks the next word
 * and restarts its clock. Update builds typedText from key presses and, on an exact match, records
 * the time, slides this object right for a fast word or left for a slow one, and moves on. After
 * the last word, CalculateGameResult weighs the average seconds per word against desiredSpeed to
 * choose the scene. MoveSprite and SmoothMove keep one movement coroutine at a time in
 * currentMovementCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement; // Necesario para cambiar de escena

public class Level_six : MonoBehaviour
{
    private string typedText = "";
    /// <summary>
    /// 22 words asked for once each in list order; input is lowercase a-z and spaces only.
    /// </summary>
    private List<string> words = new List<string> { "gato", "casa", "ropa", "sopa", "vino", "mente", "lente", "fresa", "pared", "panal", "borrar", "soltar", "llover", "buscar" ,"lentes", "coche", "lados", "ratas", "lobos", "bocas", "plaza", "rival" };
    /// <summary>
    /// -1 so the first advance selects index 0.
    /// </summary>
    private int currentWordIndex = -1;
    private float startTime;
    private List<float> typingTimes = new List<float>();
    public float typingSpeedThreshold = 2f; // Tiempo máximo para incrementar la velocidad del sprite
    /// <summary>
    /// Win when the mean time per word is at or under 0.4 s.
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
    /// Incremented together when a word is completed, so the average always uses matching counts.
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

        // Every key code is scanned per frame; only letters, Space, Backspace and both Enter keys
        // are acted on.
        foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(key))
            {
                if ((key >= KeyCode.A && key <= KeyCode.Z) || key == KeyCode.Space)
                {
                    // For example, pressing S appends "s"; Shift or accents have no effect on the
                    // text.
                    typedText += key == KeyCode.Space ? " " : key.ToString().ToLower();
                    UpdateTypingDisplay();

                    // An exact whole-word comparison; extra or wrong letters block completion
                    // until they are removed.
                    if (typedText == words[currentWordIndex])
                    {
                        // Elapsed since this word appeared on screen, including time spent
                        // correcting it.
                        float wordTypingTime = Time.time - startTime;
                        totalTypingTime += wordTypingTime;
                        totalWordsTyped++;

                        UpdateTypingSpeed();

                        // A word typed within 2 s moves right, and a slower one moves left; the 2
                        // s limit itself counts as fast.
                        if (wordTypingTime <= typingSpeedThreshold)
                        {
                            MoveSprite(Vector3.right);
                        }
                        else
                        {
                            MoveSprite(Vector3.left);
                        }

                        // Index 21 is the last of 22 words, and finishing it ends the level.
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
                    // Clears the attempt without restarting the word's timer.
                    typedText = "";
                    UpdateTypingDisplay();
                }

            }
        }
    }

    void SetNewWord()
    {
        typedText = "";
        // Advances to the next word; the modulo bounds the index to the list.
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
        // Moves the target 2 units along x from the current spot, then limits it to minX..maxX.
        Vector3 targetPosition = transform.position + direction * moveDistance;
        targetPosition.x = Mathf.Clamp(targetPosition.x, minX, maxX);
        if (currentMovementCoroutine != null)
        {
            // Cancels an unfinished move so only one coroutine drives the position.
            StopCoroutine(currentMovementCoroutine);
        }

        currentMovementCoroutine = StartCoroutine(SmoothMove(transform.position, targetPosition, duration));
    }

    IEnumerator SmoothMove(Vector3 start, Vector3 end, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            // Interpolates by elapsed / duration, reaching the target over about 0.5 s.
            transform.position = Vector3.Lerp(start, end, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        // Final snap, since the loop exits before the fraction reaches exactly 1.
        transform.position = end;
    }

    void CalculateGameResult()
    {
        float averageTypingSpeed = AverageTypingSpeed;
        float wpm = CalculateWPM();

        // Saved for both outcomes.
        SaveLastCompletedLevel(6);

        if (averageTypingSpeed <= desiredSpeed)
        {
            ProgressManager.Instance.UpdateUserProgress(6, 1, wpm);
            LoadScene("WinScene");
        }
        else
        {
            LoadScene("LoseScene");
        }

        // Blocks any further input handling in Update.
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
                // Returned while no word is finished, so the average can never count as fast
                // enough.
                return float.MaxValue; // Para evitar división por cero al principio
            }
            // For example, 22 words in 11 s gives 0.5 s per word, which misses 0.4 and loses.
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
        // 22 words in 11 s gives 22 / 11 * 60 = 120 words per minute.
        return totalWordsTyped / totalTypingTime * 60f;
    }
}
