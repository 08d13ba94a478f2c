/*
 * Fills a profile screen with the player's name, earned badges and a continue button, taking the
 * data either from a server API or from progress stored through AuthManager. Start decides the
 * mode. A non-empty JWT launches two independent coroutines that GET the user and progress
 * endpoints with a Bearer header. Without a token, playingLocal is set and a fixed name and the
 * local badge count are shown. The response classes mirror the JSON bodies that Newtonsoft.Json
 * deserializes, and LoadSceneBasedOnCurrentLevel later reads playingLocal to decide whether the
 * local or the server level number picks the next scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using TMPro;
using UnityEngine.UI; // Para Button

/// <summary>
/// JsonConvert fills the public fields success and data from the body returned by the user
/// endpoint.
/// </summary>
[System.Serializable]
public class UserResponse
{
    public bool success;
    public UserData data;
}

[System.Serializable]
public class UserData
{
    public string username;
    public string email;
}

/// <summary>
/// Uses properties rather than fields, which Newtonsoft.Json also populates, so the JSON from the
/// progress endpoint lands in these members by name.
/// </summary>
public class UserProgressResponse
{
    public bool success { get; set; }
    public UserProgressData data { get; set; }
}

public class UserProgressData
{
    public int currentLevel { get; set; }
    public int badgesEarned { get; set; }
    public float wpm { get; set; }
    /// <summary>
    /// Kept as the raw string from the JSON; the shown code only logs and stores it and never
    /// parses it.
    /// </summary>
    public string lastUpdated { get; set; }
}

public class UserDataFetcher : MonoBehaviour
{
    /// <summary>
    /// Each request URL is this prefix plus an endpoint name, so the prefix must keep its trailing
    /// slash.
    /// </summary>
    private string baseUrl = "http://localhost:3000/api/users/";

    /// <summary>
    /// Read from AuthManager in Start and used only on the local path, in LocalBadges and the
    /// playingLocal branch of LoadSceneBasedOnCurrentLevel.
    /// </summary>
    private int localLastLevelPlayed; // Nivel local
    private int localBadgesEarned; // Insignias locales


    [Header("User Info")]
    public string username;
    public string email;

    [Header("User Progress")]
    public int currentLevel;
    public int badgesEarned;
    public float wpm;
    public string lastUpdated;

    [Header("UI Elements")]
    public TextMeshProUGUI usernameText; // Referencia al TextMeshProUGUI en Unity
    public Button myButton; // Referencia al Botón en la escena

    [Header("Badge Images")]
    public GameObject badge1Image; // Referencia al objeto de la imagen Badge1
    public GameObject badge2Image; // Referencia al objeto de la imagen Badge2
    public GameObject badge3Image; // Referencia al objeto de la imagen Badge3
    public GameObject badge4Image; // Referencia al objeto de la imagen Badge4
    private string token;

    /// <summary>
    /// Set once in Start. In server mode it stays false even if both requests fail, so
    /// LoadSceneBasedOnCurrentLevel still reads currentLevel.
    /// </summary>
    private bool playingLocal = false;

    void Start()
    {
        // Obtener el progreso local desde AuthManager
        localLastLevelPlayed = AuthManager.Instance.GetLastCompletedLevel();
        localBadgesEarned = AuthManager.Instance.GetBadgesEarned();


        token = AuthManager.Instance.GetJwtToken();

        // The two coroutines run concurrently and may finish in either order, and each one updates
        // only its own part of the UI.
        if (!string.IsNullOrEmpty(token))
        {
            // Si el token existe, obtener datos desde el servidor
            StartCoroutine(FetchUserData());
            StartCoroutine(FetchUserProgress());
        }
        else
        {
            // Si no hay token, manejar el caso de usuario local
            playingLocal = true;
            LocalUserData();
            LocalBadges();
        }
    }
    void LocalUserData()
    {
        // Mostrar el username desde el usuario local
        usernameText.text = "corredor"; // Mostrar el username
    }

    /// <summary>
    /// Shows the first min(n, 4) badge images for n local badges and enables myButton only when at
    /// least one level is completed. For example, n = 2 turns badges 1 and 2 on and badges 3 and 4
    /// off. A negative n matches no branch and leaves the images as they were, and with no
    /// completed level the badge images are not touched at all.
    /// </summary>
    void LocalBadges()
    {
        Debug.Log(localLastLevelPlayed);

        myButton.interactable =  localLastLevelPlayed != 0;

        if(localLastLevelPlayed != 0)
        {
            if (myButton != null)
            {
                myButton.interactable = true; // Habilitar el botón si el nivel es mayor o igual a 1
            }
            if (localBadgesEarned == 0)
            {
                badge1Image.SetActive(false);
                badge2Image.SetActive(false);
                badge3Image.SetActive(false);
                badge4Image.SetActive(false);
            }
            else if (localBadgesEarned == 1)
            {
                badge1Image.SetActive(true);
                badge2Image.SetActive(false);
                badge3Image.SetActive(false);
                badge4Image.SetActive(false);
            }
            else if (localBadgesEarned == 2)
            {

                badge1Image.SetActive(true);
                badge2Image.SetActive(true);
                badge3Image.SetActive(false);
                badge4Image.SetActive(false);

            } else if (localBadgesEarned == 3)
            {
                badge1Image.SetActive(true);
                badge2Image.SetActive(true);
                badge3Image.SetActive(true);
                badge4Image.SetActive(false);

            }else if(localBadgesEarned >= 4){
                badge1Image.SetActive(true);
                badge2Image.SetActive(true);
                badge3Image.SetActive(true);
                badge4Image.SetActive(true);

            }
            
            
        } else
        {
            if (myButton != null)
            {
                myButton.interactable = false; // Deshabilitar el botón si no hay nivel jugado
            }

        }
    }

    /// <summary>
    /// The using declaration disposes the request when the coroutine ends, after the response body
    /// has been read.
    /// </summary>
    IEnumerator FetchUserData()
    {
        string url = baseUrl + "user";
        using UnityWebRequest request = UnityWebRequest.Get(url);

        request.SetRequestHeader("Authorization", "Bearer " + token);


        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            UserResponse response = JsonConvert.DeserializeObject<UserResponse>(request.downloadHandler.text);

            // Only a body with success true and a non-null data object updates the fields. A body
            // that parses but fails this check leaves username, email and the label unchanged.
            if (response != null && response.success && response.data != null)
            {
                // Accediendo a los datos del usuario
                username = response.data.username;
                email = response.data.email;

                // Registrar los datos del usuario
                Debug.Log("Usuario: " + username + ", Email: " + email);

                // Si el componente de texto está asignado, actualizarlo
                if (usernameText != null)
                {
                    usernameText.text = username ?? ""; // Si username es nulo, mostrar vacío
                }
                else
                {
                    Debug.LogWarning("No se ha asignado un TextMeshProUGUI en el inspector.");
                }
            }
            else
            {
                Debug.LogError("Respuesta inválida o datos faltantes en la respuesta del servidor.");
            }
        }
        else
        {

            // A failed request leaves username and email at their previous values; only the label
            // is cleared.
            usernameText.text = ""; // Establecer el texto a una cadena vacía
            Debug.LogError("Error al obtener los datos del usuario: " + request.error);
        }
    }

    /// <summary>
    /// Copies the level, badge count, WPM and timestamp into the public fields, then sets the
    /// button and badge images from the server values using the same min(n, 4) rule as LocalBadges.
    /// For example, badgesEarned = 3 shows badges 1 to 3.
    /// </summary>
    IEnumerator FetchUserProgress()
    {
        string url = baseUrl + "userprogress"; // Endpoint para el progreso del usuario
        using UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + token); // Usar el JWT

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            UserProgressResponse response = JsonConvert.DeserializeObject<UserProgressResponse>(request.downloadHandler.text);

            currentLevel = response.data.currentLevel;
            badgesEarned = response.data.badgesEarned;
            wpm = response.data.wpm;
            lastUpdated = response.data.lastUpdated;

            Debug.Log($"Nivel: {currentLevel}, Insignias: {badgesEarned}, WPM: {wpm}, Última actualización: {lastUpdated}");


            if (myButton != null)
            {
                // Disabling the button at 0 matches the guard in LoadSceneBasedOnCurrentLevel,
                // which logs an error and loads nothing for level 0.
                myButton.interactable = currentLevel != 0; // Habilitar el botón si el nivel es mayor o igual a 1
            }
            // Mostrar imágenes de insignias según el número de insignias obtenidas
            if (badgesEarned == 0)
            {
                badge1Image.SetActive(false);
                badge2Image.SetActive(false);
                badge3Image.SetActive(false);
                badge4Image.SetActive(false);
            }
            else if (badgesEarned == 1)
            {
                badge1Image.SetActive(true);
                badge2Image.SetActive(false);
                badge3Image.SetActive(false);
                badge4Image.SetActive(false);
            }
            else if (badgesEarned == 2)
            {
                badge1Image.SetActive(true);
                badge2Image.SetActive(true);
                badge3Image.SetActive(false);
                badge4Image.SetActive(false);
            }
            else if (badgesEarned == 3)
            {
                badge1Image.SetActive(true);
                badge2Image.SetActive(true);
                badge3Image.SetActive(true);
                badge4Image.SetActive(false);
            }
            else if (badgesEarned >= 4)
            {
                badge1Image.SetActive(true);
                badge2Image.SetActive(true);
                badge3Image.SetActive(true);
                badge4Image.SetActive(true);
            }
        }
        else
        {
            Debug.LogError("Error al obtener el progreso del usuario: " + request.error);

            // Ocultar las insignias en caso de error
            badge1Image.SetActive(false);
            badge2Image.SetActive(false);
            badge3Image.SetActive(false);
            badge4Image.SetActive(false);

            if (myButton != null)
            {
                myButton.interactable = false; // Deshabilitar el botón en caso de error
            }
        }
    }

    // Método para cargar la escena "Reyna_first" cuando se hace clic en el botón.
    public void LoadLevelOne()
    {
        // Fixed start scene, loaded regardless of any stored progress.
        SceneManager.LoadScene("Reyna_first");
    }
    /// <summary>
    /// Picks the scene after the last completed level n, taking n from the local or the server
    /// count according to playingLocal; both branches use the same table. For example, n = 7 loads
    /// "JefeDos" and n = 11 loads "JefeTres". Any n outside 0 to 12, such as 13 or a negative
    /// value, falls through to "Level_thirteen".
    /// </summary>
    public void LoadSceneBasedOnCurrentLevel()
    {
       

        string sceneName;
        if (playingLocal)
        {
            // Level 0 has no entry in this table, so the method returns before sceneName is
            // assigned or LoadScene is called.
            if (localLastLevelPlayed == 0)
            {
                Debug.LogError("El nivel actual es 0, no se puede cargar una escena.");
                return;
            }
            // Usar el progreso local si no hay token
            if (localLastLevelPlayed == 1)
            {
                sceneName = "Level_two";
            }
            else if (localLastLevelPlayed == 2)
            {
                sceneName = "Level_three";
            }
            else if (localLastLevelPlayed == 3)
            {
                sceneName = "JefeUno";
            }
            else if (localLastLevelPlayed == 4)
            {
                sceneName = "Level_five";
            }
            else if (localLastLevelPlayed == 5)
            {
                sceneName = "Level_six";
            }
            else if (localLastLevelPlayed == 6)
            {
                sceneName = "Level_seven";
            }
            else if (localLastLevelPlayed == 7)
            {
                sceneName = "JefeDos";
            }
            else if (localLastLevelPlayed == 8)
            {
                sceneName = "Level_nine";
            }
            else if (localLastLevelPlayed == 9)
            {
                sceneName = "Level_ten";
            }
            else if (localLastLevelPlayed == 10)
            {
                sceneName = "Level_eleven";
            }
            else if (localLastLevelPlayed == 11)
            {
                sceneName = "JefeTres";
            }
            else if (localLastLevelPlayed == 12)
            {
                sceneName = "JefeCuatro";
            }
            else
            {
                sceneName = "Level_thirteen";
            }
        }
        else
        {
            // In server mode this also fires when the method runs before FetchUserProgress has
            // completed, while currentLevel still holds its Inspector value of 0.
            if (currentLevel == 0)
            {
                Debug.LogError("El nivel actual es 0, no se puede cargar una escena.");
                return;
            }
            // Usar el progreso desde el servidor si hay token
            if (currentLevel == 1)
            {
                sceneName = "Level_two";
            }
            else if (currentLevel == 2)
            {
                sceneName = "Level_three";
            }
            else if (currentLevel == 3)
            {
                sceneName = "JefeUno";
            }
            else if (currentLevel == 4)
            {
                sceneName = "Level_five";
            }
            else if (currentLevel == 5)
            {
                sceneName = "Level_six";
            }
            else if (currentLevel == 6)
            {
                sceneName = "Level_seven";
            }
            else if (currentLevel == 7)
            {
                sceneName = "JefeDos";
            }
            else if (currentLevel == 8)
            {
                sceneName = "Level_nine";
            }
            else if (currentLevel == 9)
            {
                sceneName = "Level_ten";
            }
            else if (currentLevel == 10)
            {
                sceneName = "Level_eleven";
            }
            else if (currentLevel == 11)
            {
                sceneName = "JefeTres";
            }
            else if (currentLevel == 12)
            {
                sceneName = "JefeCuatro";
            }
            else
            {
                sceneName = "Level_thirteen";
            }
        }

        Debug.Log("Cambiando a la escena: " + sceneName);
        

        // Carga la escena basada en el progreso
        SceneManager.LoadScene(sceneName);
    }



}
