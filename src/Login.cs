using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using System.Text;
using UnityEngine.SceneManagement;

/// <summary>
/// Sends the typed email and password as JSON, and on a valid token stores it and opens the
/// OptionsMenu scene.
/// </summary>
public class Login : MonoBehaviour
{
    // Clases para serializar los datos enviados y recibidos
    [System.Serializable]
    public class LoginRequestData
    {
        /// <summary>
        /// JsonUtility serializes public fields by name, so these field names become the JSON keys
        /// the server reads.
        /// </summary>
        public string email;  // Aquí mantenemos email para el formato del JSON
        public string password;
    }

    [System.Serializable]
    public class LoginResponseData
    {
        public bool success;
        public LoginResponseDataInner data;
    }

    [System.Serializable]
    public class LoginResponseDataInner
    {
        public string message;
        public string token;  // Aquí almacenamos el token
    }

    public TMP_InputField EmailInput;  // Campo de entrada para el correo electrónico
    public TMP_InputField PasswordInput;
    public Button LoginButton;

    private string loginUrl = "http://localhost:3000/api/users/login"; // La URL de tu endpoint de login

    void Start()
    {
        // Añadir listener al botón de login
        LoginButton.onClick.AddListener(OnLoginButtonClicked);
    }

    public void OnLoginButtonClicked()
    {
        // Llamada a la función que maneja la solicitud de inicio de sesión
        StartCoroutine(LoginRequest());
    }

    /// <summary>
    /// Each click starts a new coroutine, so repeated clicks send overlapping requests.
    /// </summary>
    IEnumerator LoginRequest()
    {
        // Obtener los datos de entrada del formulario (email y password)
        string email = EmailInput.text;
        string password = PasswordInput.text;

        // Crear un objeto con los datos de login
        LoginRequestData loginData = new LoginRequestData
        {
            email = email,  // Aquí seguimos utilizando "email" para el JSON
            password = password
        };

        string jsonData = JsonUtility.ToJson(loginData);

        // Crear la solicitud POST
        using (UnityWebRequest request = new UnityWebRequest(loginUrl, "POST"))
        {
            // A raw upload handler is needed because the plain constructor attaches no body to the
            // POST.
            byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonData);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            // Without a download handler, downloadHandler.text would not be available to parse the
            // response.
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            // Enviar la solicitud
            yield return request.SendWebRequest();

            // Manejar la respuesta
            if (request.result == UnityWebRequest.Result.Success)
            {
                Debug.Log("Inicio de sesión exitoso.");
                HandleLoginResponse(request.downloadHandler.text);
            }
            else
            {
                Debug.LogError("Error al iniciar sesión: " + request.error);
            }
        }
    }

    void HandleLoginResponse(string jsonResponse)
    {
        // JsonUtility maps only keys that match these field names, and missing keys keep their
        // defaults (false, null).
        LoginResponseData response = JsonUtility.FromJson<LoginResponseData>(jsonResponse);

        // A 2xx reply can still report failure, so success and a non-empty token are both required
        // before moving on.
        if (response != null && response.success && response.data != null && !string.IsNullOrEmpty(response.data.token))
        {
            Debug.Log("Token recibido.");

            // Guardar el token en el AuthManager (asegúrate de tener un objeto AuthManager en tu escena)
            AuthManager.Instance.SetJwtToken(response.data.token);

            Debug.Log("Redirigiendo al menú principal...");
            // The scene must be listed in the build settings or LoadScene fails.
            SceneManager.LoadScene("OptionsMenu"); // O el nombre de tu escena principal
        }
        else
        {
            // Null-conditional access keeps a bad or empty body from throwing while the error is
            // reported.
            Debug.LogError("Error: " + (response?.data?.message ?? "Respuesta inválida"));
        }
    }
}
