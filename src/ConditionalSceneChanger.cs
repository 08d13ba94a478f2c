using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Start button that picks the game scene or the sign-in scene depending on whether a token is
/// stored.
/// </summary>
public class ConditionalSceneChanger : MonoBehaviour
{
    // Nombre de la escena a la que se redirigirá si el usuario está autenticado
    public string TargetSceneIfAuthenticated;

    // Nombre de la escena de login si el usuario no está autenticado
    public string LoginScene;

    // Texto del botón (opcional, para ajustar el mensaje del botón)
    public TMP_Text ButtonText;

    // Método para cambiar la escena
    public void ChangeSceneBasedOnAuth()
    {
        // Verificar si el token está almacenado en el AuthManager
        if (AuthManager.Instance != null && !string.IsNullOrEmpty(AuthManager.Instance.GetJwtToken()))
        {
            Debug.Log("Token encontrado. Redirigiendo a la escena: " + TargetSceneIfAuthenticated);
            SceneManager.LoadScene(TargetSceneIfAuthenticated); // Redirigir a la escena objetivo
        }
        else
        {
            Debug.Log("Token no encontrado. Redirigiendo a la escena de login: " + LoginScene);
            SceneManager.LoadScene(LoginScene); // Redirigir a la escena de login
        }
    }

    // Establecer el texto inicial del botón (opcional)
    private void Start()
    {
        // ButtonText is optional, so the label is only set when it is assigned.
        if (ButtonText != null)
        {
            ButtonText.text = "Iniciar";
        }
    }
}
