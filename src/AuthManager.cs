/*
 * Keeps a single instance across scene loads that holds a token in memory and two progress
 * counters mirrored to PlayerPrefs. Setters write through and save at once; getters reload from
 * PlayerPrefs and fall back to 0 when a key is absent.
 */
using UnityEngine;

public class AuthManager : MonoBehaviour
{
    public static AuthManager Instance { get; private set; }
    /// <summary>
    /// Held only in memory and never written to PlayerPrefs, so it does not outlast the process.
    /// </summary>
    public string JwtToken { get; private set; }
    public int LastCompletedLevel { get; private set; }
    public int BadgesEarned { get; private set; }

    void Awake()
    {
        // A copy created by a later scene load destroys itself, so Instance keeps pointing at the
        // first one.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetJwtToken(string token)
    {
        JwtToken = token;
    }

    public string GetJwtToken()
    {
        return JwtToken;
    }

    public void SetLastCompletedLevel(int level)
    {
        LastCompletedLevel = level;
        PlayerPrefs.SetInt("LastCompletedLevel", level); // Guardar en PlayerPrefs
        PlayerPrefs.Save();
    }

    public int GetLastCompletedLevel()
    {
        if (PlayerPrefs.HasKey("LastCompletedLevel"))
        {
            // Reading overwrites the cached property, so the stored value wins over whatever was
            // set in memory.
            LastCompletedLevel = PlayerPrefs.GetInt("LastCompletedLevel");
        }
        else
        {
            LastCompletedLevel = 0; // Valor por defecto
        }
        return LastCompletedLevel;
    }

    public void SetBadgesEarned(int badges)
    {
        BadgesEarned = badges;
        PlayerPrefs.SetInt("BadgesEarned", badges); // Guardar en PlayerPrefs
        PlayerPrefs.Save();
    }

    public int GetBadgesEarned()
    {
        if (PlayerPrefs.HasKey("BadgesEarned"))
        {
            BadgesEarned = PlayerPrefs.GetInt("BadgesEarned");
        }
        else
        {
            BadgesEarned = 0; // Valor por defecto
        }
        return BadgesEarned;
    }
}
