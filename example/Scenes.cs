// The start's scene table (shared/DESIGN.md): the objects of each scene whose scripts are in src/,
// with the fields and button clicks that Unity's inspector would set. Engine scenes are not rebuilt.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Build is installed as Engine.SceneBuilder, which calls it at the end of a frame, right after
/// every object not kept on load has been destroyed, so each load builds its objects anew. The
/// checks run in order: level table, boss intros, result scenes, then the named menus; any other
/// name throws.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Build adds both scripts by Type, so a level scene needs only a row here; for example,
    /// "Level_fourth" puts Level_fourth on "corredor" and Rival_fourth on "rival".
    /// </summary>
    static readonly Dictionary<string, (Type runner, Type rival)> levels = new Dictionary<string, (Type, Type)>
    {
        ["Level_one"] = (typeof(Level_one), typeof(First_rival)),
        ["Level_two"] = (typeof(Level_two), typeof(Second_rival)),
        ["Level_three"] = (typeof(Level_three), typeof(Third_rival)),
        ["Level_fourth"] = (typeof(Level_fourth), typeof(Rival_fourth)),
        ["Level_five"] = (typeof(Level_five), typeof(Rival_five)),
        ["Level_six"] = (typeof(Level_six), typeof(Rival_six)),
        ["Level_seven"] = (typeof(Level_seven), typeof(Rival_seven)),
        ["Level_eight"] = (typeof(Level_eight), typeof(Rival_eight)),
        ["Level_nine"] = (typeof(Level_nine), typeof(Rival_nine)),
        ["Level_ten"] = (typeof(Level_ten), typeof(Rival_ten)),
        ["Level_eleven"] = (typeof(Level_eleven), typeof(Rival_eleven)),
        ["Level_twelve"] = (typeof(Level_twelve), typeof(Rival_twelve)),
        ["Level_thirteen"] = (typeof(Level_thirteen), typeof(Rival_thirteen)),
    };

    /// <summary>
    /// Each of these scenes gets a single "Jugar" button that loads the level named here; for
    /// example, "JefeDos" leads to "Level_eight".
    /// </summary>
    static readonly Dictionary<string, string> bossIntros = new Dictionary<string, string>
    {
        ["Reyna_first"] = "Level_one",
        ["JefeUno"] = "Level_fourth",
        ["JefeDos"] = "Level_eight",
        ["JefeTres"] = "Level_twelve",
        ["JefeCuatro"] = "Level_thirteen",
    };

    /// <summary>
    /// These scenes share the same three buttons, and Build only tests membership, so the order
    /// here does not matter.
    /// </summary>
    static readonly string[] resultScenes = { "WinScene", "LoseScene", "JefeUnoVictoria", "JefeDosVictoria", "JefeTresVictoria", "JefeCuatroVictoria" };

    /// <summary>Engine.SceneBuilder: builds the objects of the scene being loaded.</summary>
    public static void Build(string scene)
    {
        if (levels.TryGetValue(scene, out var level))
        {
            // The start looks up "corredor" and "rival" by these exact names to print their x
            // positions, so renaming either drops that line.
            GameObject runner = new GameObject("corredor");
            Inspector(runner.AddComponent(level.runner), ("palabra", Text("palabra")), ("typedTextDisplay", Text("typedTextDisplay")),
                ("typingSpeedDisplay", Text("typingSpeedDisplay")));
            // The rival's player field takes the runner's Transform, which is why the runner is
            // built first.
            Inspector(new GameObject("rival").AddComponent(level.rival), ("player", runner.transform));
            Background();
        }
        else if (bossIntros.TryGetValue(scene, out string firstLevel))
        {
            // GoTo makes its SceneChanger while the scene is being built, so that object is
            // destroyed with the scene.
            Button("Jugar", GoTo(firstLevel));
        }
        else if (Array.IndexOf(resultScenes, scene) >= 0)
        {
            // Continuar and Repetir both call the same Level_Changer instance.
            Level_Changer changer = new GameObject("Level_Changer").AddComponent<Level_Changer>();
            Button("Continuar", changer.ChangeScene);
            Button("Repetir", changer.RepeatLevel);
            Button("Menu", GoTo("OptionsMenu"));
        }
        else if (scene == "MainMenu")
        {
            // AddComponent runs AuthManager's Awake at once, before any button of this scene
            // exists.
            new GameObject("AuthManager").AddComponent<AuthManager>();
            // The label starts empty; its TMP_Text is handed to the ConditionalSceneChanger as
            // ButtonText, and the click goes to that component's method.
            Button start = Button("Iniciar", null, "");
            ConditionalSceneChanger changer = start.gameObject.AddComponent<ConditionalSceneChanger>();
            changer.TargetSceneIfAuthenticated = "OptionsMenu";
            changer.LoginScene = "Login";
            changer.ButtonText = start.GetComponent<TMP_Text>();
            start.onClick.AddListener(changer.ChangeSceneBasedOnAuth);
            Button("Invitado", GoTo("OptionsMenu"));
            Button("Salir", new GameObject("Exit").AddComponent<Exit>().ExitGame);
            Background();
        }
        else if (scene == "Login")
        {
            Login login = new GameObject("Login").AddComponent<Login>();
            login.EmailInput = Field("EmailInput");
            login.PasswordInput = Field("PasswordInput");
            // No listener is passed, so clicking Entrar does nothing unless the Login script adds
            // one to LoginButton.
            login.LoginButton = Button("Entrar", null);
            Button("Registrarse", GoTo("Register"));
        }
        else if (scene == "Register")
        {
            RegisterManager register = new GameObject("RegisterManager").AddComponent<RegisterManager>();
            // The start prints the field object's name as the prompt when a digit picks the field,
            // so these names are what the player sees.
            register.usernameInput = Field("usernameInput");
            register.emailInput = Field("emailInput");
            register.passwordInput = Field("passwordInput");
            register.confirmPasswordInput = Field("confirmPasswordInput");
            Button("Registrar", register.OnRegisterButtonClick);
        }
        else if (scene == "OptionsMenu")
        {
            // The fetcher's Awake runs here, before its text, buttons and badges are assigned; its
            // Start runs on the next frame, when all of them are set.
            UserDataFetcher fetcher = new GameObject("UserDataFetcher").AddComponent<UserDataFetcher>();
            fetcher.usernameText = Text("usernameText");
            fetcher.myButton = Button("Continuar", fetcher.LoadSceneBasedOnCurrentLevel);
            Button("Nueva partida", fetcher.LoadLevelOne);
            // Badges start inactive, and the start prints a badge as [*] only once its activeSelf
            // is true.
            fetcher.badge1Image = Badge("badge1Image");
            fetcher.badge2Image = Badge("badge2Image");
            fetcher.badge3Image = Badge("badge3Image");
            fetcher.badge4Image = Badge("badge4Image");
            Button("Salir", new GameObject("Exit").AddComponent<Exit>().ExitGame);
        }
        else
        {
            // Nothing in Engine.Step catches this, so the exception leaves Step and ends the
            // start's loop.
            throw new ArgumentException("Scene not in the start's table: " + scene);
        }
    }

    /// <summary>Sets public fields by name, as a scene file does.</summary>
    static void Inspector(Component script, params (string field, object value)[] fields)
    {
        // A name with no public instance field makes GetField return null, so the SetValue call
        // throws; a value of the wrong type makes SetValue throw ArgumentException.
        foreach (var (field, value) in fields) script.GetType().GetField(field).SetValue(script, value);
    }

    static TextMeshProUGUI Text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();

    static TMP_InputField Field(string name) => new GameObject(name).AddComponent<TMP_InputField>();

    static GameObject Badge(string name)
    {
        GameObject badge = new GameObject(name);
        badge.SetActive(false);
        return badge;
    }

    /// <summary>A button whose label is a text on the same object; onClick may be wired by a script instead.</summary>
    static Button Button(string name, UnityAction onClick, string label = null)
    {
        GameObject go = new GameObject(name);
        Button button = go.AddComponent<Button>();
        // With label ?? name, passing "" gives an empty text, while null falls back to the
        // object's name; the start lists buttons by this text.
        go.AddComponent<TextMeshProUGUI>().text = label ?? name;
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static UnityAction GoTo(string scene)
    {
        // Each call makes its own SceneChanger; the lambda captures it together with the scene
        // name.
        SceneChanger changer = new GameObject("SceneChanger").AddComponent<SceneChanger>();
        return () => changer.ChangeScene(scene);
    }

    static void Background()
    {
        GameObject background = new GameObject("fondo");
        // The Renderer goes on first, so it is already on the object when FondoMovimiento's Awake
        // runs inside AddComponent.
        background.AddComponent<Renderer>();
        background.AddComponent<FondoMovimiento>();
    }
}
