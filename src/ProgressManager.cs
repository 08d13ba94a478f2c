using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

/// <summary>
/// Lazily created singleton that posts level, badges and WPM with the stored bearer token.
/// </summary>
public class ProgressManager : MonoBehaviour
{
    /// <summary>
    /// The first access creates a hidden GameObject that survives scene loads, so no scene needs to
    /// contain one.
    /// </summary>
    public static ProgressManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("ProgressManager");
                instance = go.AddComponent<ProgressManager>();
                DontDestroyOnLoad(go); // Hace que no se destruya al cambiar de escena
            }
            return instance;
        }
    }

    private static ProgressManager instance;

    // Clase para almacenar el progreso del usuario
    [System.Serializable]
    public class ProgressData
    {
        public int currentLevel;
        public int badgesEarned;
        public float wpm;
    }

    // Método para actualizar el progreso del usuario en la base de datos
    public void UpdateUserProgress(int currentLevel, int badgesEarned, float wpm)
    {
        string jwtToken = AuthManager.Instance.GetJwtToken();

        // With no token nothing is sent and the call returns silently.
        if (jwtToken != "" && jwtToken != null)
        {
            Debug.Log("Entró a UpdateUserProgress");

            // URL de tu API para actualizar el progreso
            string progressUrl = "http://localhost:3000/api/users/userprogress"; // Cambia esta URL a la de tu servidor

            // Crear el objeto ProgressData con los datos actualizados
            ProgressData progressData = new ProgressData
            {
                currentLevel = currentLevel,
                badgesEarned = badgesEarned,
                wpm = wpm
            };

            // Convertir los datos a formato JSON
            string jsonData = JsonUtility.ToJson(progressData);
            Debug.Log(jsonData);  // Verifica que el JSON esté correcto en la consola

            Debug.Log("Token presente.");

            // Crear la solicitud POST
            UnityWebRequest request = new UnityWebRequest(progressUrl, "POST");
            // The JSON body is sent as UTF-8 bytes to match the Content-Type header.
            byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(jsonData);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            // Asegurarse de añadir el token JWT al encabezado de la solicitud
            request.SetRequestHeader("Authorization", "Bearer " + jwtToken);

            // Iniciar corutina para enviar los datos
            StartCoroutine(SendProgressData(request));
        }
    }

    // Método para enviar la solicitud y manejar la respuesta
    private IEnumerator SendProgressData(UnityWebRequest request)
    {
        // The request object is created by the caller and handed over here to be sent.
        Debug.Log("Entró al SendProgressData");

        // Enviar la solicitud
        yield return request.SendWebRequest();

        // Verificar si la escena sigue activa
        string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        // Results are only logged while the Level_one scene is active; in any other scene the
        // outcome is dropped, even on success.
        if (sceneName != "Level_one")
        {
            Debug.LogWarning("La escena cambió antes de completar la solicitud.");
            request.Dispose();
            yield break; // Interrumpe el método para evitar manipular objetos destruidos
        }

        // Verificar si la solicitud fue exitosa
        if (request.result == UnityWebRequest.Result.Success)
        {
            Debug.Log("Progreso actualizado correctamente");
        }
        else
        {
            Debug.LogError("Error al actualizar el progreso: " + request.error);
            // responseCode tells protocol errors such as 401 apart from connection failures, where
            // it is 0.
            Debug.LogError($"Código de estado HTTP: {request.responseCode}");
            Debug.LogError("Respuesta: " + request.downloadHandler.text); // Mostrar el cuerpo de la respuesta
        }
        request.Dispose();
    }
}
