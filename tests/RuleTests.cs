// The rules that the jobs rest on, related cases grouped in one test each.
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RuleTests : GameTest
{
    /// <summary>
    /// The table is indexed by the last completed level. Index 0 is unused because the button is
    /// disabled at level 0, and both 13 and 14 lead to Level_thirteen.
    /// </summary>
    static readonly string[] continueScenes = { null, "Level_two", "Level_three", "JefeUno", "Level_five", "Level_six", "Level_seven",
        "JefeDos", "Level_nine", "Level_ten", "Level_eleven", "JefeTres", "JefeCuatro", "Level_thirteen", "Level_thirteen" };

    [Fact]
    public void OptionsMenu_ContinueTable_LocalAndFromBackend_LevelsOver12GoToLevelThirteen()
    {
        Load("OptionsMenu");
        Assert.False(Button("Continuar").interactable);
        // Calling the method directly goes around the disabled button. With level 0 it only logs
        // the level and stays on OptionsMenu.
        Object.FindObjectsOfType<UserDataFetcher>()[0].LoadSceneBasedOnCurrentLevel();
        Step();
        Assert.Equal("OptionsMenu", Scene);
        Assert.True(Logged("El nivel actual es 0"));

        for (int level = 1; level <= 14; level++)
        {
            AuthManager.Instance.SetLastCompletedLevel(level);
            Load("OptionsMenu");
            Click("Continuar");
            Assert.Equal(continueScenes[level], Scene);
        }

        // The local level is reset to 0 so that, once signed in, the Continuar state comes only
        // from the backend. The new account's level 0 disables the button.
        PlayerPrefs.SetInt("LastCompletedLevel", 0);
        SignUp();
        Until(() => !Button("Continuar").interactable);
        for (int level = 1; level <= 14; level++)
        {
            // Each level is posted and stored by the backend before the menu is loaded, so the
            // fetched level decides where Continuar goes.
            ProgressManager.Instance.UpdateUserProgress(level, 0, 30f);
            Until(() => (int)BackendProgress()["currentLevel"] == level);
            LoadSignedInMenu();
            Click("Continuar");
            Assert.Equal(continueScenes[level], Scene);
        }
    }

    [Fact]
    public void OptionsMenu_BadgeImages_ShowOneToFourCumulatively_LocalAndFromBackend()
    {
        // The level is held at 1 while only the badge count changes.
        AuthManager.Instance.SetLastCompletedLevel(1);
        for (int badges = 0; badges <= 4; badges++)
        {
            AuthManager.Instance.SetBadgesEarned(badges);
            Load("OptionsMenu");
            Assert.Equal(Expected(badges), Badges());
        }

        SignUp();
        for (int badges = 0; badges <= 4; badges++)
        {
            ProgressManager.Instance.UpdateUserProgress(1, badges, 30f);
            Until(() => (int)BackendProgress()["badgesEarned"] == badges);
            LoadSignedInMenu();
            Assert.Equal(Expected(badges), Badges());
        }
    }

    [Fact]
    public void Level_BackspaceRemovesALetter_EnterClearsTheTypedText()
    {
        Load("Level_one");
        Type("ex");
        Assert.Equal("Escribiendo: ex", Text("typedTextDisplay"));
        Press(KeyCode.Backspace);
        Assert.Equal("Escribiendo: e", Text("typedTextDisplay"));
        Press(KeyCode.Return);
        Assert.Equal("Escribiendo: ", Text("typedTextDisplay"));
        // Backspace on empty typed text leaves the shown word "el" unchanged.
        Press(KeyCode.Backspace);
        Assert.Equal("el", Shown());

        // Typing the word fully moves on to the next one, "la".
        Type("el");
        Assert.Equal("la", Shown());
    }

    [Fact]
    public void AuthManager_ASecondOneDestroysItself()
    {
        AuthManager first = AuthManager.Instance;
        // Loading MainMenu creates a second AuthManager. It must remove itself, leaving the first
        // one as Instance and the only one found.
        Load("MainMenu");
        Assert.Same(first, AuthManager.Instance);
        Assert.Single(Object.FindObjectsOfType<AuthManager>());
    }

    [Fact]
    public void ProgressManager_SendsNothingWithoutAToken_AGuestWinStillSavesLocally()
    {
        Load("Level_one");
        while (Scene == "Level_one") Type(Shown());
        Assert.Equal("WinScene", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("LastCompletedLevel"));
        // A guest win still saves level 1 locally. The missing log line shows that
        // UpdateUserProgress did nothing without a token.
        Assert.False(Logged("Entró a UpdateUserProgress"));
    }

    /// <summary>
    /// Image i counts as shown when i is at most the badge count. For example, 3 badges give true,
    /// true, true, false.
    /// </summary>
    static bool[] Expected(int badges) => Enumerable.Range(1, 4).Select(image => image <= badges).ToArray();
}
