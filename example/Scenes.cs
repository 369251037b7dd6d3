using System;
using PowerTools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Assets;

/// <summary>
/// The three scenes, built as the saved scenes hold them: every object and field that the scripts
/// read, and buttons wired as the scenes' onClick lists would be.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Splash", Splash);
        Engine.RegisterScene("Intro", Intro);
        Engine.RegisterScene("Game", Game);
    }

    static void MainCamera()
    {
        GameObject go = new GameObject("Main Camera", typeof(Camera));
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0f, 0f, -10f);
        go.GetComponent<Camera>().orthographicSize = 90f;
    }

    static GameObject Button(Transform parent, string name, UnityAction onClick)
    {
        GameObject go = Child(parent, name, typeof(Image), typeof(Button), typeof(ButtonEffects));
        go.GetComponent<ButtonEffects>().Set("m_colorTarget", go.GetComponent<Image>());
        go.GetComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    static TextMesh Text(Transform parent, string name)
    {
        return Child(parent, name, typeof(TextMesh)).GetComponent<TextMesh>();
    }

    static void Splash()
    {
        MainCamera();
        GameObject app = new GameObject("ApplicationManager", typeof(ApplicationManager));
        app.GetComponent<ApplicationManager>()
            .Set("m_globalSingleton", true)
            .Set("m_singletons", new[] { m_debugManager, m_audioManager, m_sceneManager })
            .Set("m_fontsPointFilter", new[] { m_font });
        new GameObject("SDKManager", typeof(SDKManager)).GetComponent<SDKManager>().channel = "OPPO";

        Splash splash = new GameObject("Splash", typeof(Splash)).GetComponent<Splash>();
        Transform ui = new GameObject("Canvas").transform;
        Button(ui, "Start", splash.StartGame);
        GameObject continueButton = Button(ui, "Continue", splash.ContinueGame);
        continueButton.SetActive(false);
        Button(ui, "Exit", splash.ExitGame);
        splash.Set("m_music", Cue("MusicMenu", 30f, true)).conBtn = continueButton;
    }

    static void Intro()
    {
        MainCamera();
        GameObject go = new GameObject("Intro", typeof(Animator), typeof(Intro));
        Animator animator = go.GetComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { Clip("Play", 10f) } };
        go.GetComponent<Intro>()
            .Set("m_animator", animator)
            .Set("m_music", Cue("MusicIntro", 30f, true))
            .Set("m_intro", Cue("Narration", 10f));
    }

    static Ship Ship(string name, float x)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, -17f, 0f);
        GameObject hull = Child(go.transform, "Hull", typeof(SpriteRenderer), typeof(Shake));
        hull.GetComponent<SpriteRenderer>().sprite = Sprite("Hull");
        hull.GetComponent<Shake>().Set("m_target", hull.transform);
        GameObject cursor = Child(go.transform, "TileCursor", typeof(SpriteRenderer));
        cursor.GetComponent<SpriteRenderer>().sprite = Sprite("TileCursor");
        GameObject fade = Child(go.transform, "Fade", typeof(SpriteRenderer));
        fade.SetActive(false);

        go.AddComponent<ObjectGrid>()
            .Set("m_gridSize", new Vector2(5f, 5f))
            .Set("m_gridSpacing", new Vector2(16f, 16f))
            .Set("m_tilePrefab", m_tile.GetComponent<ObjectTile>());
        return go.AddComponent<Ship>()
            .Set("m_crewPrefab", m_crew)
            .Set("m_cannonPrefab", m_cannon)
            .Set("m_cannonBallSpawnPrefab", m_pickup)
            .Set("m_tileCursor", cursor)
            .Set("m_shake", hull.GetComponent<Shake>())
            .Set("m_babyBoom", Cue("CueBabyBoom"))
            .Set("m_babyGibberish", Cue("CueBabyGibberish"))
            .Set("m_playerHit", Cue("CuePlayerHit"))
            .Set("m_fade", fade);
    }

    static void Game()
    {
        MainCamera();
        ShipBattle battle = new GameObject("ShipBattle", typeof(ShipBattle)).GetComponent<ShipBattle>();
        Transform ui = new GameObject("Canvas").transform;

        GameObject help = Child(ui, "help");
        battle.HelpUI = help;
        battle.helpImg = Sprites("Help", 3);
        battle.helpMain = Child(help.transform, "HelpImage", typeof(Image)).GetComponent<Image>();
        battle.helpMain.sprite = battle.helpImg[0];
        Button(help.transform, "HelpLeft", battle.HelpLeft);
        Button(help.transform, "HelpRight", battle.HelpRight);
        Button(help.transform, "HelpClose", battle.HelpClose);

        battle.WinUI = Child(ui, "WinPanel");
        Button(battle.WinUI.transform, "Next", battle.WinGame);
        battle.WinUI.SetActive(false);

        GameObject result = Child(ui, "Results");
        battle.FuHuoBtn = Button(result.transform, "FuHuo", battle.Fuhuo);
        Button(result.transform, "Restart", battle.RestartGame);
        Button(result.transform, "Continue", battle.ContinueGame);
        Button(result.transform, "Home", battle.BackMain);

        GameObject pausePanel = Child(ui, "PausePanel");
        Button(pausePanel.transform, "Home", () => SceneManagerEx.Get.BackMain());
        Button(pausePanel.transform, "Resume", () => pausePanel.SetActive(false));
        pausePanel.SetActive(false);
        battle.PauseBtn = Button(ui, "Pause", () => pausePanel.SetActive(true));

        GameObject cursor = new GameObject("Cursor");
        SpriteAnim cursorAnim = Child(cursor.transform, "Sprite", typeof(SpriteAnim), typeof(SpriteRenderer)).GetComponent<SpriteAnim>();
        battle.m_cursorAnimNormal = Clip("cursorNormal", 1f, true);
        battle.m_cursorAnimAim = Clip("cursorAim", 1f, true);
        cursorAnim.Set("m_defaultAnim", battle.m_cursorAnimNormal);
        battle.m_cursor = cursor;

        battle.m_music = Cue("MusicBattle", 60f, true);
        battle.m_AIArrive = Cue("CaptainArrive", 2f);
        battle.m_captainPositive = Cue("CaptainPositive", 2f);
        battle.m_captainDefeat = Cue("CaptainDefeat", 2f);
        battle.m_captainVictory = Cue("CaptainVictory", 2f);
        battle.m_easterEggs = new[] { new GameObject("EasterEgg1"), new GameObject("EasterEgg2") };
        battle.m_escape = new GameObject("Escape");

        Ship player = Ship("PlayerShip", -116f);
        Ship enemy = Ship("EnemyShip", 116f);
        GameObject[] lifeBars = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            lifeBars[i] = new GameObject(i == 0 ? "PlayerLife" : "EnemyLife", typeof(SpriteRenderer));
            lifeBars[i].transform.position = new Vector3(i == 0 ? -116f : 116f, 80f, 0f);
        }
        battle.Set("m_ships", new[] { player, enemy })
            .Set("m_lifeBars", lifeBars)
            .Set("m_scoreText", Text(ui, "Score"))
            .Set("m_result", result)
            .Set("m_resultScoreText", Text(result.transform, "ResultScore"));

        for (int i = 0; i < 3; i++)
        {
            GameObject water = new GameObject("Water", typeof(SpriteAnim), typeof(SpriteRenderer), typeof(Water));
            water.transform.position = new Vector3(-160f + 160f * i, -70f, 0f);
            water.GetComponent<Water>().m_spriteAnim = water.GetComponent<SpriteAnim>();
            water.GetComponent<Water>().m_waveAnimation = Clip("wave", 1f);
        }
    }
}
