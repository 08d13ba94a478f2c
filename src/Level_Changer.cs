/*
 * Loads either the scene after the player's last completed level or the scene of that level again,
 * using a level number read once from AuthManager when the component starts. ChangeScene and
 * RepeatLevel are public so UI events can call them, and each one logs a message and loads nothing
 * when the stored number has no scene mapped.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 

public class Level_Changer : MonoBehaviour
{
    /// <summary>
    /// Cached in Start and never refreshed, so a level completed after this component starts is not
    /// seen by ChangeScene or RepeatLevel until a new instance starts.
    /// </summary>
    private int lastLevelPlayed; 

    void Start()
    {
       
        lastLevelPlayed = AuthManager.Instance.GetLastCompletedLevel();
    }

    /// <summary>
    /// Maps the last completed level n to the scene for the following level, so 3 gives "JefeUno"
    /// and 12 gives "JefeCuatro". Values outside 1 to 12, including 0 and 13, reach the final else
    /// branch.
    /// </summary>
    public void ChangeScene()
    {
        string nextScene = "";

        if (lastLevelPlayed == 1)
        {
            nextScene = "Level_two";
        }
        else if (lastLevelPlayed == 2)
        {
            nextScene = "Level_three";
        }
        else if (lastLevelPlayed == 3)
        {
            nextScene = "JefeUno";
        }
        else if (lastLevelPlayed == 4)
        {
            nextScene = "Level_five";
        }
        else if (lastLevelPlayed == 5)
        {
            nextScene = "Level_six";
        }
        else if (lastLevelPlayed == 6)
        {
            nextScene = "Level_seven";
            
        } else if (lastLevelPlayed == 7)
        {
            nextScene = "JefeDos";
        }
        else if (lastLevelPlayed == 8)
        {
            nextScene = "Level_nine";

        }
        else if (lastLevelPlayed == 9)
        {
            nextScene = "Level_ten";

        }
        else if (lastLevelPlayed == 10)
        {
            nextScene = "Level_eleven";

        }
        else if (lastLevelPlayed == 11)
        {
            nextScene = "JefeTres";

        }
        else if (lastLevelPlayed == 12)
        {
            nextScene = "JefeCuatro";

        } else
        {
            // Returning here keeps SceneManager.LoadScene from being called with the empty
            // nextScene.
            Debug.Log("No hay más niveles.");
            return;
        }

        // Carga la escena correspondiente
        SceneManager.LoadScene(nextScene);
    }


    /// <summary>
    /// Unlike ChangeScene, maps n to the scene of level n itself and also accepts 13. For example,
    /// 4 reloads "Level_fourth", and 0 or any value above 13 logs a message and loads nothing.
    /// </summary>
    public void RepeatLevel()
    {
        string currentScene = "";

        if (lastLevelPlayed == 1)
        {
            currentScene = "Level_one";
        }
        else if (lastLevelPlayed == 2)
        {
            currentScene = "Level_two";
        }
        else if (lastLevelPlayed == 3)
        {
            currentScene = "Level_three";
        }
        else if (lastLevelPlayed == 4)
        {
            currentScene = "Level_fourth";
        }
        else if (lastLevelPlayed == 5)
        {
            currentScene = "Level_five";
        }
        else if (lastLevelPlayed == 6)
        {
            currentScene = "Level_six";

        }
        else if (lastLevelPlayed == 7)
        {
            currentScene = "Level_seven";

        }
        else if (lastLevelPlayed == 8)
        {
            currentScene = "Level_eight";

        }
        else if (lastLevelPlayed == 9)
        {
            currentScene = "Level_nine";

        }
        else if (lastLevelPlayed == 10)
        {
            currentScene = "Level_ten";

        }
        else if (lastLevelPlayed == 11)
        {
            currentScene = "Level_eleven";

        }
        else if (lastLevelPlayed == 12)
        {
            currentScene = "Level_twelve";


        }
        else if (lastLevelPlayed == 13)
        {
            currentScene = "Level_thirteen";
        }
        else
        {
            Debug.Log("No hay nivel para repetir.");
            return;
        }

        SceneManager.LoadScene(currentScene); // Vuelve a cargar la escena del último nivel
    }

}
