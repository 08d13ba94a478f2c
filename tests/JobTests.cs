// One test a job of shared/DESIGN.md, run as a player would, through the start's scene table.
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class JobTests : GameTest
{
    [Fact]
    public void StartMenu_Iniciar_OpensLoginWithoutTokenAndOptionsMenuWithOne()
    {
        Assert.Equal("Iniciar", Text("Iniciar"));
        Click("Iniciar");
        Assert.Equal("Login", Scene);

        // With a token held, the same button leads to OptionsMenu instead. MainMenu is loaded
        // again first because the click above left the game in Login.
        AuthManager.Instance.SetJwtToken("token");
        Load("MainMenu");
        Click("Iniciar");
        Assert.Equal("OptionsMenu", Scene);
    }

    [Fact]
    public void Register_CreatesAccountAndOpensOptionsMenu_InvalidFormsSendNothing()
    {
        string email = NewEmail();
        // The username is left empty, so the form is incomplete.
        Load("Register");
        Fill("emailInput", email);
        Fill("passwordInput", "clave");
        Fill("confirmPasswordInput", "clave");
        Click("Registrar");
        Assert.True(Logged("Todos los campos son obligatorios."));

        // The form is now complete, but the confirmation no longer matches the password.
        Fill("usernameInput", "ana");
        Fill("confirmPasswordInput", "otra");
        Click("Registrar");
        Assert.True(Logged("Las contraseñas no coinciden."));
        // 0.5 seconds is 25 frames of 0.02 s. The scene staying on Register and no token being set
        // show that neither invalid form led anywhere.
        Wait(0.5f);
        Assert.Equal("Register", Scene);
        Assert.Null(AuthManager.Instance.GetJwtToken());

        // Had either form been sent, this email would be taken now.
        SignUp(email);
        Assert.False(string.IsNullOrEmpty(AuthManager.Instance.GetJwtToken()));

        // The same email with a new username must be refused by the backend, so the scene stays on
        // Register.
        Register("otra", email);
        Until(() => Logged("Error al registrar el usuario"));
        Assert.Equal("Register", Scene);
    }

    [Fact]
    public void Login_RightPasswordOpensOptionsMenu_WrongOneStaysWithoutToken()
    {
        string email = NewEmail();
        SignUp(email);
        // The token is cleared so that only a successful login can set it again.
        AuthManager.Instance.SetJwtToken(null);

        Load("Login");
        Fill("EmailInput", email);
        // SignUp registered the password "clave", so this one is wrong.
        Fill("PasswordInput", "mala");
        Click("Entrar");
        Until(() => Logged("Error al iniciar sesión"));
        Assert.Equal("Login", Scene);
        Assert.Null(AuthManager.Instance.GetJwtToken());

        // The email field still holds its value, so only the password is changed.
        Fill("PasswordInput", "clave");
        Click("Entrar");
        Until(() => Scene == "OptionsMenu");
        Assert.False(string.IsNullOrEmpty(AuthManager.Instance.GetJwtToken()));
    }

    [Fact]
    public void OptionsMenu_ShowsBackendUserAndProgressSignedIn_AndLocalOnesAsGuest()
    {
        string username = SignUp();
        // Level 6 with 2 badges is posted, and the test waits until the backend has stored it,
        // before the menu fetches it.
        ProgressManager.Instance.UpdateUserProgress(6, 2, 40f);
        Until(() => (int)BackendProgress()["currentLevel"] == 6);
        LoadSignedInMenu();
        // The username can arrive after the progress line that LoadSignedInMenu waits for, so it
        // is polled separately.
        Until(() => Text("usernameText") == username);
        Assert.True(Button("Continuar").interactable);
        Assert.Equal(new[] { true, true, false, false }, Badges());

        // Without a token the menu reads level and badges from PlayerPrefs: here level 4 and one
        // badge.
        AuthManager.Instance.SetJwtToken(null);
        AuthManager.Instance.SetLastCompletedLevel(4);
        AuthManager.Instance.SetBadgesEarned(1);
        Load("OptionsMenu");
        Assert.Equal("corredor", Text("usernameText"));
        Assert.Equal(new[] { true, false, false, false }, Badges());
        Assert.True(Button("Continuar").interactable);
    }

    [Fact]
    public void OptionsMenu_ContinuarLoadsNextScene_NuevaPartidaLoadsReynaFirst()
    {
        // Last completed level 3 continues to the first boss scene, JefeUno.
        AuthManager.Instance.SetLastCompletedLevel(3);
        Load("OptionsMenu");
        Click("Continuar");
        Assert.Equal("JefeUno", Scene);

        Load("OptionsMenu");
        Click("Nueva partida");
        Assert.Equal("Reyna_first", Scene);
        Click("Jugar");
        Assert.Equal("Level_one", Scene);
    }

    /// <summary>
    /// Each row gives the level scene, its number, its first word, the scene reached on a win and
    /// the badge count saved. The boss levels 4, 8, 12 and 13 give their own victory scenes and
    /// badges 1 to 4.
    /// </summary>
    [Theory]
    [InlineData("Level_one", 1, "el", "WinScene", 0)]
    [InlineData("Level_two", 2, "son", "WinScene", 0)]
    [InlineData("Level_three", 3, "cual", "WinScene", 0)]
    [InlineData("Level_fourth", 4, "sus", "JefeUnoVictoria", 1)]
    [InlineData("Level_five", 5, "acta", "WinScene", 0)]
    [InlineData("Level_six", 6, "gato", "WinScene", 0)]
    [InlineData("Level_seven", 7, "campo", "WinScene", 0)]
    [InlineData("Level_eight", 8, "sabios", "JefeDosVictoria", 2)]
    [InlineData("Level_nine", 9, "libros", "WinScene", 0)]
    [InlineData("Level_ten", 10, "escuela", "WinScene", 0)]
    [InlineData("Level_eleven", 11, "claro", "WinScene", 0)]
    [InlineData("Level_twelve", 12, "arbusto", "JefeTresVictoria", 3)]
    [InlineData("Level_thirteen", 13, "calculadora", "JefeCuatroVictoria", 4)]
    public void Level_PlayedFast_ShowsFirstWordFirst_WinsSavesAndPostsProgress(string level, int number, string firstWord, string winScene, int badges)
    {
        SignUp();
        Load(level);
        Assert.Equal(firstWord, Shown());
        while (Scene == level) Type(Shown());

        Assert.Equal(winScene, Scene);
        Assert.Equal(number, PlayerPrefs.GetInt("LastCompletedLevel"));
        Assert.Equal(badges, PlayerPrefs.GetInt("BadgesEarned"));
        Until(() => (int)BackendProgress()["currentLevel"] == number);
    }

    [Fact]
    public void Level_RunnerMovesRightFastLeftSlow_RivalAheadOfSlowPlayer_SlowPlayLoses()
    {
        Load("Level_one");
        // Only the first word is typed quickly. One second later the runner stands exactly at x =
        // 2.
        Type(Shown());
        Wait(1f);
        Assert.Equal(2f, X("corredor"));
        Assert.StartsWith("Velocidad Promedio: 0.", Text("typingSpeedDisplay"));

        // Thirteen more words, each typed after a 2.5 s pause of 125 frames, move the runner back
        // to x = -10 and leave the rival ahead.
        for (int word = 1; word < 14; word++)
        {
            Wait(2.5f);
            Type(Shown());
        }
        Wait(1f);
        Assert.Equal(-10f, X("corredor"));
        Assert.True(X("rival") > X("corredor"));

        // The fifteenth word, also typed slowly, ends the level on LoseScene. The level number is
        // still saved even though the level was lost.
        Wait(2.5f);
        Type(Shown());
        Assert.Equal("LoseScene", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("LastCompletedLevel"));
    }

    [Theory]
    [InlineData("Level_fourth", 4)]
    [InlineData("Level_eight", 8)]
    [InlineData("Level_twelve", 12)]
    [InlineData("Level_thirteen", 13)]
    public void BossLevel_PlayedSlow_LosesWithoutBadges_KeepsTheLevelForRepetir(string level, int number)
    {
        Load(level);
        while (Scene == level)
        {
            // A one-second pause before each word is slow enough to lose every boss level listed.
            // The level number is still saved, so Repetir replays it, while the badge count stays
            // 0.
            Wait(1f);
            Type(Shown());
        }

        Assert.Equal("LoseScene", Scene);
        Assert.Equal(number, PlayerPrefs.GetInt("LastCompletedLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("BadgesEarned"));
    }

    [Fact]
    public void AfterALevel_ContinuarAndRepetirFollowTheLastLevel_NothingForZero()
    {
        // Both tables are indexed by the last completed level, from 0 to 13. A null entry means
        // the click leaves the player on WinScene. For example, level 13 has nothing to continue
        // to, but can be repeated.
        string[] next = { null, "Level_two", "Level_three", "JefeUno", "Level_five", "Level_six", "Level_seven", "JefeDos",
            "Level_nine", "Level_ten", "Level_eleven", "JefeTres", "JefeCuatro", null };
        string[] repeat = { null, "Level_one", "Level_two", "Level_three", "Level_fourth", "Level_five", "Level_six", "Level_seven",
            "Level_eight", "Level_nine", "Level_ten", "Level_eleven", "Level_twelve", "Level_thirteen" };
        for (int level = 0; level <= 13; level++)
        {
            AuthManager.Instance.SetLastCompletedLevel(level);
            Load("WinScene");
            Click("Continuar");
            Assert.Equal(next[level] ?? "WinScene", Scene);
            Load("WinScene");
            Click("Repetir");
            Assert.Equal(repeat[level] ?? "WinScene", Scene);
        }
    }

    [Fact]
    public void SceneChanger_OpensNamedScene_ExitQuits()
    {
        // The constructor resets QuitRequested to false, so only the Salir click can set it.
        Click("Invitado");
        Assert.Equal("OptionsMenu", Scene);
        Click("Salir");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Progress_IsReadBackByAFreshAuthManagerAfterRestart()
    {
        AuthManager.Instance.SetLastCompletedLevel(8);
        AuthManager.Instance.SetBadgesEarned(2);
        // Destroying the AuthManager and loading MainMenu again stands for a restart. The new
        // AuthManager must read level 8 and 2 badges back from the same PlayerPrefs file.
        Object.Destroy(AuthManager.Instance.gameObject);
        Step();
        PlayerPrefs.FilePath = prefsFile;
        Load("MainMenu");

        Assert.Equal(8, AuthManager.Instance.GetLastCompletedLevel());
        Assert.Equal(2, AuthManager.Instance.GetBadgesEarned());
        // No token was ever set in this test, so none is read back.
        Assert.Null(AuthManager.Instance.GetJwtToken());
    }
}
