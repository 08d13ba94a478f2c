using UnityEngine;

/// <summary>
/// Hook for a UI button.
/// </summary>
public class Exit : MonoBehaviour
{
    public void ExitGame()
    {
        // Solo funciona en una compilación, no en el editor de Unity
        Application.Quit();
    }
}
