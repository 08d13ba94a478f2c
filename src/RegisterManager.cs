using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Field names become the JSON keys posted to the register endpoint.
/// </summary>
[System.Serializable]
public class RegisterRequest
{
    public string username;
    public string email;
    public string password;
}

/// <summary>
/// error is read only when success is false.
/// </summary>
[System.Serializable]
public class RegisterResponse
{
    public bool success;
    public RegisterResponseData data;
    public string error;
}

[System.Serializable]
public class RegisterResponseData
{
    public string message;
    public int userId;
    public string token; // Agregamos el token
}


/// <summary>
/// Checks the form locally, registers the user, then stores the returned token and opens
/// OptionsMenu.
/// </summary>
public class RegisterManager : MonoBehaviour
{
    public TMP_InputField usernameInput;
    public TMP_InputField emailInput;
    public TMP_InputField passwordInput;
    public TMP_InputField confirmPasswordInput;

    // URL de la API para la registración
    private string registerUrl = "http://localhost:3000/api/users/register"; // Cambiar con tu URL de backend

    /// <summary>
    /// Hooked up from the button in the editor; nothing is sent unless every field is filled and
    /// both passwords match.
    /// </summary>
    public void OnRegisterButtonClick()
    {
        // Validar que todos los campos estén llenos
        if (string.IsNullOrEmpty(usernameInput.text) || string.IsNullOrEmpty(emailInput.text) ||
            string.IsNullOrEmpty(passwordInput.text) || string.IsNullOrEmpty(confirmPasswordInput.text))
        {
            Debug.LogError("Todos los campos son obligatorios.");
            return;
        }

        // Validar contraseña
        if (passwordInput.text != confirmPasswordInput.text)
        {
            Debug.LogError("Las contraseñas no coinciden.");
            return;
        }

        // Crear el objeto de solicitud
        RegisterRequest registerRequest = new RegisterRequest
        {
            username = usernameInput.text,
            email = emailInput.text,
            password = passwordInput.text
        };

        // Enviar solicitud de registro
        StartCoroutine(RegisterUser(registerRequest));
    }

    /// <summary>
    /// Only connection and protocol errors are treated as failures; any other result is parsed as a
    /// response body.
    /// </summary>
    IEnumerator RegisterUser(RegisterRequest registerRequest)
    {
        // Convertir el objeto a JSON
        string jsonData = JsonUtility.ToJson(registerRequest);

        // Crear la solicitud HTTP
        using UnityWebRequest request = new UnityWebRequest(registerUrl, "POST");
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonData);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        // Enviar solicitud
        yield return request.SendWebRequest();

        // Manejar respuesta
        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.LogError("Error al registrar el usuario: " + request.error);
        }
        else
        {
            // Procesar respuesta
            RegisterResponse response = JsonUtility.FromJson<RegisterResponse>(request.downloadHandler.text);
            // An unparseable body makes FromJson throw; an empty one, or one without data, is a failure.
            if (response != null && response.success && response.data != null)
            {
                Debug.Log("Usuario registrado exitosamente.");
                Debug.Log("Token JWT recibido.");

                // Guardar el token JWT
                AuthManager.Instance.SetJwtToken(response.data.token);

                // Cambiar a la escena OptionsMenu
                SceneManager.LoadScene("OptionsMenu");
            }
            else
            {
                Debug.LogError("Error en el registro: " + response?.error);
            }
        }
    }
}
