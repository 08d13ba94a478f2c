// Helpers for the tests: each test starts the game at MainMenu with a PlayerPrefs file of its own,
// loads scenes through the start's table, steps frames of a fixed length, types and clicks. The
// backend stand-in is started on http://localhost:3000 by the first test that needs it.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    const float FrameLength = 0.02f;
    static readonly TextWriter console = Console.Out;
    static readonly Lazy<bool> backend = new Lazy<bool>(() =>
    {
        Backend.Create("http://localhost:3000").StartAsync().Wait();
        return true;
    });
    static readonly HttpClient http = new HttpClient();
    static int accounts;

    protected readonly StringWriter log = new StringWriter();
    protected readonly string prefsFile = Path.GetTempFileName();

    protected GameTest()
    {
        File.Delete(prefsFile);
        PlayerPrefs.FilePath = prefsFile;
        Console.SetOut(log);
        Engine.SceneBuilder = Scenes.Build;
        Engine.QuitRequested = false;
        if (AuthManager.Instance != null) Object.Destroy(AuthManager.Instance.gameObject);
        Load("MainMenu");
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsFile);
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++) Engine.Step(FrameLength);
    }

    protected static void Wait(float seconds) => Step((int)(seconds / FrameLength));

    /// <summary>Loads the scene and runs one frame in it, so its scripts have started.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Step(2);
    }

    /// <summary>Steps frames until the condition holds, for work that waits on the backend.</summary>
    protected static void Until(Func<bool> condition)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out");
            Step();
            Thread.Sleep(2);
        }
    }

    protected static Button Button(string name) => GameObject.Find(name).GetComponent<Button>();

    /// <summary>Clicks the button as the start does, only while it is interactable, then runs the frame.</summary>
    protected static void Click(string name)
    {
        if (Button(name).interactable) Button(name).onClick.Invoke();
        Step(2);
    }

    protected static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

    protected static void Fill(string field, string text) => GameObject.Find(field).GetComponent<TMP_InputField>().text = text;

    /// <summary>Presses each letter, one frame a key.</summary>
    protected static void Type(string word)
    {
        foreach (char letter in word)
        {
            Engine.PressKey(KeyCode.A + (letter - 'a'));
            Step();
        }
    }

    protected static void Press(KeyCode key)
    {
        Engine.PressKey(key);
        Step();
    }

    /// <summary>The word the level shows.</summary>
    protected static string Shown() => Text("palabra").Substring("Escribe: ".Length);

    protected static float X(string name) => GameObject.Find(name).transform.position.x;

    protected bool Logged(string text) => log.ToString().Contains(text);

    protected static string NewEmail() => $"{Guid.NewGuid():N}@test.local";

    /// <summary>Registers a new account through the Register scene and returns its username.</summary>
    protected static string SignUp(string email = null)
    {
        _ = backend.Value;
        string username = "ana" + Interlocked.Increment(ref accounts);
        Register(username, email ?? NewEmail());
        Until(() => Scene == "OptionsMenu");
        return username;
    }

    /// <summary>Fills the Register scene's form with matching passwords and sends it.</summary>
    protected static void Register(string username, string email)
    {
        Load("Register");
        Fill("usernameInput", username);
        Fill("emailInput", email);
        Fill("passwordInput", "clave");
        Fill("confirmPasswordInput", "clave");
        Click("Registrar");
    }

    /// <summary>Loads OptionsMenu for a signed-in player and waits until it has shown the backend's progress.</summary>
    protected void LoadSignedInMenu()
    {
        int fetches = log.ToString().Split("Insignias: ").Length;
        Load("OptionsMenu");
        Until(() => log.ToString().Split("Insignias: ").Length > fetches);
    }

    /// <summary>Whether each of the options menu's four badge images is shown.</summary>
    protected static bool[] Badges()
    {
        UserDataFetcher menu = Object.FindObjectsOfType<UserDataFetcher>()[0];
        return new[] { menu.badge1Image.activeSelf, menu.badge2Image.activeSelf, menu.badge3Image.activeSelf, menu.badge4Image.activeSelf };
    }

    /// <summary>The progress that the backend holds for the signed-in player.</summary>
    protected static JObject BackendProgress()
    {
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, "http://localhost:3000/api/users/userprogress");
        request.Headers.Add("Authorization", "Bearer " + AuthManager.Instance.GetJwtToken());
        return (JObject)JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result)["data"];
    }
}
