/*
 * Starts the game from its first scene and checks the main menu, the intro, scene transitions,
 * continuing a saved run, the help pages, the debug menu and the one-time setup of the persistent
 * managers. Source finds the AudioSource for a cue as the AudioManager's child named cue +
 * "Source", or null if there is none. PlayerPrefs values are set before Host.Start or a scene load
 * so that the scene reads them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    static AudioSource Source(string cue)
    {
        return The<AudioManager>().transform.Find(cue + "Source")?.GetComponent<AudioSource>();
    }

    [Fact]
    public void MainMenuPlaysMusicShowsContinueAfterASinkAndStartsOrQuits()
    {
        Host.Start();
        Do("wait 0.5");
        Assert.True(Source("MusicMenu").isPlaying);
        // Continue stays hidden while desCount is 0; setting desCount to 1 shows the button within
        // 0.1 s.
        Assert.Null(Host.FindButton("Continue"));
        PlayerPrefs.SetInt("desCount", 1);
        Do("wait 0.1");
        Assert.NotNull(Host.FindButton("Continue"));

        // Exit logs a quit call and sets the engine's quit request.
        Assert.Contains("UQuitGame", Output(() => Do("tap Exit")));
        Assert.True(Engine.QuitRequested);

        // Start resets desCount to 0 and opens the Intro within a second.
        Host.Execute("tap Start");
        Assert.Equal(0, PlayerPrefs.GetInt("desCount"));
        WaitFor(() => The<Intro>() != null, 1f);
    }

    [Fact]
    public void IntroRunsFastWhileHeldAndLoadsTheGameAtItsEnd()
    {
        Host.Start();
        Do("tap Start", "wait 1");
        AudioSource narration = Source("Narration");
        Assert.True(narration.isPlaying && Source("MusicIntro").isPlaying);

        // Holding stops the narration and runs the intro animator at 15 times speed. On release
        // the narration resumes between 5 and 7 s into its clip.
        Do("hold 0 0", "wait 0.3");
        Assert.False(narration.isPlaying);
        Assert.Equal(15f, The<Animator>().speed);
        Do("release");
        Assert.True(narration.isPlaying);
        Assert.InRange(narration.time, 5f, 7f);
        Assert.Null(The<ShipBattle>());
        // The battle scene loads within 6 s more as the intro ends.
        WaitFor(() => The<ShipBattle>() != null, 6f);
    }

    [Fact]
    public void TransitionLoadsTheSceneBetweenItsInAndOutClips()
    {
        Host.Start();
        SceneManagerEx scenes = SceneManagerEx.Get;
        // Only the build's scenes (Splash, Intro, Game) can be loaded, so Credits is refused.
        Assert.True(scenes.CanLoadScene("Game"));
        Assert.False(scenes.CanLoadScene("Credits"));

        // The second request, made while the first transition runs, is not followed. Splash is
        // still there at 0.4 s, Intro has loaded by 0.6 s, the fade ends by 1.1 s, and Intro is
        // still loaded a second later.
        scenes.LoadScene("Intro", SceneManagerEx.Transition.Fade);
        scenes.LoadScene("Game");
        Assert.NotNull(scenes.transform.Find("Fade(Clone)"));
        Do("wait 0.4");
        Assert.NotNull(The<Splash>());
        Do("wait 0.2");
        Assert.NotNull(The<Intro>());
        Assert.True(scenes.IsTransitioning());
        Do("wait 0.5");
        Assert.False(scenes.IsTransitioning());
        Assert.Null(scenes.transform.Find("Fade(Clone)"));
        Do("wait 1");
        Assert.NotNull(The<Intro>());
    }

    [Fact]
    public void ContinueRebuildsTheSavedRun()
    {
        // A saved run of 3 kills, level 3 and half blood. Continuing shows 3 in the score, two
        // crew on each ship, and a life bar between 0.5 and 0.6 once the battle starts.
        PlayerPrefs.SetInt("desCount", 3);
        PlayerPrefs.SetInt("numLv", 3);
        PlayerPrefs.SetFloat("blood", 0.5f);
        Host.Start();
        Do("wait 0.1", "tap Continue", "wait 1.2");

        Assert.Equal("击沉敌舰 <size=200>3</size>", GameObject.Find("Score").GetComponent<TextMesh>().text);
        Assert.Equal(2, Ship("EnemyShip").GetComponentsInChildren<CrewMember>().Length);
        Assert.Equal(2, Ship("PlayerShip").GetComponentsInChildren<CrewMember>().Length);
        Assert.Equal(0, PlayerPrefs.GetInt("CC"));
        Do("tap HelpClose");
        WaitFor(() => ShipBattle.Get.m_state == ShipBattle.State.Battle, 10f);
        Do("wait 0.03");
        Assert.InRange(GameObject.Find("PlayerLife").transform.localScale.x, 0.5f, 0.6f);
    }

    [Fact]
    public void HelpPausesPagesAndHidesFromTheThirdGame()
    {
        ToGame();
        Image page = GameObject.Find("HelpImage").GetComponent<Image>();
        // Help pauses time. Three taps each way stop at the last page, Help2, and the first page,
        // Help0.
        WaitFor(() => Time.timeScale == 0f, 4f);
        Do("tap HelpRight", "tap HelpRight", "tap HelpRight");
        Assert.Equal("Help2", page.sprite.name);
        Do("tap HelpLeft", "tap HelpLeft", "tap HelpLeft");
        Assert.Equal("Help0", page.sprite.name);
        Do("tap HelpClose");
        Assert.Equal(1f, Time.timeScale);
        // Closing the help saves 1 in help. With help at 2, the next Game scene shows no help
        // object and time is not paused.
        Assert.Equal(1, PlayerPrefs.GetInt("help"));

        PlayerPrefs.SetInt("help", 2);
        SceneManagerEx.Get.LoadScene("Game");
        Do("wait 5");
        Assert.Null(GameObject.Find("help"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void DebugMenuListsSceneCommandsAndKeepsItsScroll()
    {
        Host.Start();
        // Three clicks at (0, 85) open the debug menu.
        Do("click 0 85", "click 0 85", "click 0 85");
        Assert.NotNull(The<DebugMenu>());
        Do("tap LoadScene", "tap Scenes");
        // Scenes lists the three build scenes in order, each with the prefix " -- ".
        Assert.Equal(new[] { " -- Splash", " -- Intro", " -- Game" }, The<DebugMenu>().transform.Find("ScrollView/List").GetComponentsInChildren<Text>().Select(t => t.text));
        Do("tap Path", "wait 0.1");
        // Tapping Path shows the current menu path, and two more taps close the menu.
        Assert.Equal(" / LoadScene / .", GameObject.Find("Path").GetComponentInChildren<Text>().text);
        Do("tap Path", "wait 0.1", "tap Path", "wait 0.1");
        Assert.Null(The<DebugMenu>());

        // Holding (0, 85) for 2.1 s also opens the menu, and a scroll position set before closing
        // is kept when it reopens.
        Do("hold 0 85", "wait 2.1", "release");
        The<DebugMenu>().GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 0.25f;
        Do("tap Close", "wait 0.1", "hold 0 85", "wait 2.1", "release");
        Assert.Equal(0.25f, The<DebugMenu>().GetComponentInChildren<ScrollRect>().verticalNormalizedPosition);
        // Picking Game closes the menu at once, and the battle appears within a second.
        Do("tap LoadScene", "tap Scenes", "tap Game", "wait 0.1");
        Assert.Null(The<DebugMenu>());
        Do("wait 1");
        Assert.NotNull(The<ShipBattle>());
    }

    [Fact]
    public void ApplicationManagerMakesTheSingletonsOnce()
    {
        Host.Start();
        // Returning to the main menu twice must leave exactly one of each persistent manager. The
        // font texture must use point filtering.
        SceneManagerEx.Get.BackMain();
        Do("wait 0.1");
        SceneManagerEx.Get.BackMain();
        Do("wait 0.1");
        Assert.NotNull(The<Splash>());
        Assert.Single(Object.FindObjectsOfType<ApplicationManager>());
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Single(Object.FindObjectsOfType<DebugManager>());
        Assert.Single(Object.FindObjectsOfType<SceneManagerEx>());
        Assert.Equal(FilterMode.Point, Assets.m_font.material.mainTexture.filterMode);
    }
}
