/*
 * Drives the naval battle with scripted input commands and checks ship movement, crew selection
 * and walking, cannon loading and aiming, repair, life bars, scoring, revive and the end-of-run
 * buttons. Sink and LoadPlayerCannon are the shared helpers that the tests build on. Each test
 * starts from ToGame or ToBattle. Tests read state through objects found by name, component fields
 * and PlayerPrefs values. Many assertions depend on how long the preceding waits run, so changing
 * a wait length can change what a later assertion sees.
 */
using System.Linq;
using PowerTools;
using UnityEngine;
using Xunit;

public class BattleTests : World
{
    /// <summary>
    /// Calls OnHit on every ShipTile in the ship's hierarchy, then lets 0.1 s run so the following
    /// assertions see the sinking take effect.
    /// </summary>
    static void Sink(Ship ship)
    {
        foreach (ShipTile tile in ship.GetComponentsInChildren<ShipTile>())
        {
            tile.OnHit();
        }
        Do("wait 0.1");
    }

    static CrewMember[] Crew(Ship ship)
    {
        return ship.GetComponentsInChildren<CrewMember>();
    }

    /// <summary>
    /// Gives a component's world x and y as the two numbers that a click or mouse command takes.
    /// </summary>
    static string Where(Component c)
    {
        return c.transform.position.x + " " + c.transform.position.y;
    }

    /// <summary>
    /// Selects the first crew member and sends them to the tile under a cannonball pickup, then
    /// waits up to 3 s until they carry the ball. It then sends them to cell (3, 2) of the ship at
    /// x -116 and waits up to 3 s for a PlayerShip/Fade object. The returned Cannon is the first
    /// one in the player's hierarchy.
    /// </summary>
    static Cannon LoadPlayerCannon(Ship player)
    {
        CrewMember crew = Crew(player)[0];
        CannonBallPickup pickup = player.GetComponentInChildren<CannonBallPickup>();
        Do("click " + Where(crew), "click " + Where(pickup.m_tileAgent.m_current));
        WaitFor(() => crew.m_carryingCannonball, 3f);
        Cannon cannon = player.GetComponentInChildren<Cannon>();
        Do("click " + Where(crew), "click " + At(-116f, 3, 2));
        WaitFor(() => GameObject.Find("PlayerShip/Fade") != null, 3f);
        return cannon;
    }

    [Fact]
    public void EnemySailsInShakesAndASunkShipSailsOffForARebuiltOne()
    {
        ToGame();
        Do("tap HelpClose");
        Ship enemy = Ship("EnemyShip");
        float x = enemy.transform.position.x;
        Do("wait 1");
        // The enemy sails 30 units left in the first second; a precision of 0 compares to the
        // nearest whole unit.
        Assert.Equal(30f, x - enemy.transform.position.x, 0);
        WaitFor(() => ShipBattle.Get.m_state == ShipBattle.State.Battle, 10f);
        // Once the battle starts, the enemy rests at exactly x 116, opposite the player's -116,
        // and its hull is offset, so it is shaking.
        Assert.Equal(116f, enemy.transform.position.x);
        Do("wait 0.1");
        Assert.NotEqual(Vector3.zero, enemy.transform.Find("Hull").localPosition);

        Sink(enemy);
        // After Next the sunk enemy sails right at 60 units per second.
        Do("tap Next");
        x = enemy.transform.position.x;
        Do("wait 1");
        Assert.Equal(60f, enemy.transform.position.x - x, 0);
        WaitFor(() => ShipBattle.Get.m_state == ShipBattle.State.ArriveAIShip, 5f);
        // It comes back at x 350, undamaged and no longer destroyed, and then sails in at 140
        // units per second, reaching 210 after one second.
        Assert.Equal(350f, enemy.transform.position.x);
        Assert.False(enemy.m_destroyed);
        Assert.Equal(0f, enemy.GetDamagedPercentage());
        Do("wait 1");
        Assert.Equal(350f - 140f, enemy.transform.position.x, 0);
    }

    [Fact]
    public void CrewAreSelectedPreviewedWalkedAndCancelled()
    {
        ToBattle();
        Ship player = Ship("PlayerShip");
        CrewMember crew = Crew(player)[0];
        Transform cursor = player.transform.Find("TileCursor");
        // Hovering cell (1, 1) moves the TileCursor onto that tile's position.
        Do("mouse " + At(-116f, 1, 1), "wait 0.1");
        Assert.True(cursor.gameObject.activeSelf);
        Assert.Equal(player.m_grid.GetTile(1, 1).transform.position, cursor.position);

        // Clicking the crew's cell (0, 0) selects them and hovering (2, 2) previews a path. From
        // (0, 0) to (2, 2) the path is five cells, one arrow piece per cell, from the start piece
        // to the end piece.
        Do("click " + At(-116f, 0, 0), "mouse " + At(-116f, 2, 2), "wait 0.1");
        // The AudioManager's CueBabySource child shows that the selection cue played.
        Assert.NotNull(The<AudioManager>().transform.Find("CueBabySource"));
        Transform arrow = GameObject.Find("TileArrow(Clone)").transform;
        Assert.Equal(5, arrow.childCount);
        Assert.Equal(new[] { "ArrowStart1", "ArrowStraight0", "ArrowCorner0", "ArrowStraight1", "ArrowEnd3" },
            arrow.GetComponentsInChildren<SpriteRenderer>().Select(x => x.sprite.name));

        // The right click cancels the selection. The arrow hides, and the left click that follows
        // on (2, 2) leaves the crew on (0, 0).
        Do("click " + At(-116f, 2, 2) + " right", "click " + At(-116f, 2, 2), "wait 1");
        Assert.False(arrow.gameObject.activeSelf);
        Assert.Equal(player.m_grid.GetTile(0, 0), crew.m_tileAgent.m_current);

        // After one second the crew is still walking. After two seconds they stand on (2, 2),
        // within 0.1 units of the tile's position.
        Do("click " + At(-116f, 0, 0), "click " + At(-116f, 2, 2), "wait 1");
        Assert.True(crew.m_tileAgent.IsPathing());
        Do("wait 1");
        Assert.Equal(player.m_grid.GetTile(2, 2), crew.m_tileAgent.m_current);
        Assert.True(Vector3.Distance(player.m_grid.GetTile(2, 2).transform.position, crew.transform.position) < 0.1f);
    }

    [Fact]
    public void CrewTakeACannonballAndLoadTheCannonForAiming()
    {
        ToBattle();
        Ship player = Ship("PlayerShip");
        LoadPlayerCannon(player);
        // After loading, the ship still has two pickups, the carry flag is cleared and the cursor
        // plays the aim animation.
        Assert.Equal(2, player.GetComponentsInChildren<CannonBallPickup>().Length);
        Assert.False(Crew(player)[0].m_carryingCannonball);
        Assert.True(GameObject.Find("Cursor").GetComponentInChildren<SpriteAnim>().IsPlaying(ShipBattle.Get.m_cursorAnimAim));
    }

    [Fact]
    public void AimedShotsDamageTheEnemyButNotItsCannonTile()
    {
        ToBattle();
        Ship player = Ship("PlayerShip");
        Ship enemy = Ship("EnemyShip");
        Cannon cannon = LoadPlayerCannon(player);
        // Hovering the player's own ship shows a single marker, TargetInvalid.
        Do("mouse " + At(-116f, 1, 1), "wait 0.1");
        SpriteRenderer[] markers = cannon.GetComponentsInChildren<SpriteRenderer>().Where(x => x.sprite && x.sprite.name.StartsWith("Target")).ToArray();
        Assert.Equal("TargetInvalid", markers.Single().sprite.name);

        Do("mouse " + At(116f, 1, 2), "wait 0.1");
        // Over enemy cell (1, 2) the aim covers 4 or 5 tiles, each marked by a sprite named
        // Target, and firing spawns one Effect per marked tile.
        Vector3[] targets = cannon.GetComponentsInChildren<SpriteRenderer>().Where(x => x.sprite && x.sprite.name == "Target").Select(x => x.transform.position).ToArray();
        Assert.InRange(targets.Length, 4, 5);
        Do("click " + At(116f, 1, 2));
        Assert.Equal(targets.Length, Object.FindObjectsOfType<Effect>().Length);
        Assert.NotEqual(Vector3.zero, enemy.transform.Find("Hull").localPosition);
        foreach (ObjectTile tile in enemy.m_grid.m_tiles)
        {
            bool targeted = targets.Contains(tile.transform.position);
            // The expression reduces to "targeted and not cell (1, 2)". Every marked tile is
            // damaged except the aimed cell (1, 2), which the next assertion checks on its own,
            // and no unmarked tile is.
            Assert.Equal(targeted && tile.m_x != 1 || tile.m_y != 2 && targeted, tile.GetComponent<ShipTile>().m_damaged);
        }
        Assert.False(enemy.m_grid.GetTile(1, 2).GetComponent<ShipTile>().m_damaged);
        // The fire cue source appears by 0.2 s and every Effect is gone by 0.6 s.
        Do("wait 0.2");
        Assert.NotNull(The<AudioManager>().transform.Find("CueFireSource"));
        Do("wait 0.4");
        Assert.Empty(Object.FindObjectsOfType<Effect>());
    }

    [Fact]
    public void EnemyCrewLoadTheirCannonAndFireAtThePlayer()
    {
        ToBattle();
        Ship player = Ship("PlayerShip");
        // Waits up to 20 s for the enemy AI to damage the player.
        WaitFor(() => player.GetDamagedPercentage() > 0f, 20f);

        Ship enemy = Ship("EnemyShip");
        // Difficulty 3 logs a decision time of 0.84 and stores 3 as numLv, and the enemy keeps two
        // crew.
        Assert.Contains("Difficulty 3, decision time is 0.84", Output(() => enemy.SetAIDifficultyLevel(3)));
        Do("wait 0.1");
        Assert.Equal(2, Crew(enemy).Length);
        Assert.Equal(3, PlayerPrefs.GetInt("numLv"));
    }

    [Fact]
    public void CrewStopToRepairADamagedTileOnTheirWay()
    {
        ToBattle();
        Ship player = Ship("PlayerShip");
        ShipTile damaged = player.m_grid.GetTile(1, 0).GetComponent<ShipTile>();
        // Tile (1, 0) lies between the crew at (0, 0) and the target (2, 0), so the walk passes
        // it.
        damaged.OnHit();
        CrewMember crew = Crew(player)[0];
        Do("click " + At(-116f, 0, 0), "click " + At(-116f, 2, 0), "wait 0.8");
        // Timeline: by 0.8 s the crew has taken the repair. At 2.3 s they still stand on (1, 0)
        // and the tile is still damaged. By 2.8 s the tile is fixed, and by 3.3 s they reach (2,
        // 0).
        Assert.Equal(damaged, crew.m_repairing);
        Do("wait 1.5");
        Assert.True(damaged.m_damaged);
        Assert.Equal(player.m_grid.GetTile(1, 0), crew.m_tileAgent.m_current);
        Do("wait 0.5");
        Assert.False(damaged.m_damaged);
        Do("wait 0.5");
        Assert.Equal(player.m_grid.GetTile(2, 0), crew.m_tileAgent.m_current);
    }

    [Fact]
    public void LifeBarsFollowDamageUntilTheShipSinks()
    {
        ToBattle();
        Ship player = Ship("PlayerShip");
        Transform life = GameObject.Find("PlayerLife").transform;
        // Damages the first five tiles of the grid.
        foreach (ObjectTile tile in player.m_grid.m_tiles.Take(5))
        {
            tile.GetComponent<ShipTile>().OnHit();
        }
        Do("wait 1");
        // The bar width is 1 minus the damaged fraction over 0.75, compared to two decimals. For
        // example, 30% damage gives 1 - 0.4 = 0.6, and by this formula the bar is empty at 75%.
        Assert.Equal(1f - player.GetDamagedPercentage() / 0.75f, life.localScale.x, 2);

        Sink(player);
        Assert.True(player.m_destroyed);
        // Once the ship sinks, the bar is exactly 0 and the first crew member plays the cry
        // animation.
        Assert.Equal(0f, life.localScale.x);
        CrewMember crew = Crew(player)[0];
        Assert.True(crew.m_sprite.IsPlaying(crew.m_cryAnimation));
    }

    [Fact]
    public void SinkingTheEnemyScoresPausesForTheWinPanelAndAddsCrew()
    {
        ShipBattle battle = ToBattle();
        Ship player = Ship("PlayerShip");
        string log = Output(() => Sink(Ship("EnemyShip")));
        // Winning shows a kill count of 1 at size 200 and saves desCount 1 and blood 1. It also
        // shows WinPanel, sets timeScale to 0 and logs an interstitial ad call.
        Assert.Equal("击沉敌舰 <size=200>1</size>", GameObject.Find("Score").GetComponent<TextMesh>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("desCount"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("blood"));
        Assert.NotNull(GameObject.Find("WinPanel"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("UShowMultipleNativeInterstitialAd", log);

        // Next restores timeScale to 1. Within 6 s the next enemy arrives and the player has a
        // second crew member.
        Do("tap Next");
        Assert.Equal(1f, Time.timeScale);
        WaitFor(() => battle.m_state == ShipBattle.State.ArriveAIShip, 6f);
        Assert.Equal(2, Crew(player).Length);
    }

    [Fact]
    public void SinkingThePlayerShowsTheResults()
    {
        ToBattle();
        string log = Output(() => Sink(Ship("PlayerShip")));
        // Losing shows a count of 0 at size 260, removes Pause and logs an interstitial ad. After
        // 1.5 s the defeat cue source exists.
        Assert.Equal("击沉敌舰 <size=260>0</size>", GameObject.Find("Results/ResultScore").GetComponent<TextMesh>().text);
        Assert.Null(GameObject.Find("Pause"));
        Assert.Contains("UShowMultipleNativeInterstitialAd", log);
        Do("wait 1.5");
        Assert.NotNull(The<AudioManager>().transform.Find("CaptainDefeatSource"));
    }

    [Fact]
    public void ReviveRepairsTheShipWithFreshCrewAndHidesAfterTenUses()
    {
        // numFuHuo starts at 9, so this revive is the tenth use, and the FuHuo button is gone
        // after the next sink.
        PlayerPrefs.SetInt("numFuHuo", 9);
        ToBattle();
        Ship player = Ship("PlayerShip");
        PlayerPrefs.SetInt("desCount", 1);
        // A path preview is opened before sinking so the test can check that revive removes it;
        // arrow == null uses Unity's destroyed-object equality.
        Do("click " + At(-116f, 0, 0), "mouse " + At(-116f, 2, 2), "wait 0.1");
        Transform arrow = GameObject.Find("TileArrow(Clone)").transform;
        Sink(player);

        // FuHuo logs a rewarded ad call and returns the battle to the Battle state. It hides
        // Results, restores Pause and a full life bar, and sets fuhuo to 0. Within 0.3 s the ship
        // is fully repaired and has two crew.
        Assert.Contains("UShowReward", Output(() => Do("tap FuHuo")));
        Assert.Equal(ShipBattle.State.Battle, ShipBattle.Get.m_state);
        Assert.Null(GameObject.Find("Results"));
        Assert.NotNull(GameObject.Find("Pause"));
        Assert.Equal(Vector3.one, GameObject.Find("PlayerLife").transform.localScale);
        Do("wait 0.3");
        Assert.Equal(0f, player.GetDamagedPercentage());
        Assert.Equal(2, Crew(player).Length);
        Assert.True(arrow == null);
        Assert.Equal(0, PlayerPrefs.GetInt("fuhuo"));

        // A second sink shows Results again, this time with no FuHuo button.
        Sink(player);
        Assert.NotNull(GameObject.Find("Results"));
        Assert.Null(Host.FindButton("FuHuo"));
    }

    /// <summary>
    /// Closes the help, waits up to 10 s for the Battle state and sinks the player. It returns the
    /// ShipBattle seen before sinking so the caller can tell when a scene load has replaced it.
    /// </summary>
    static ShipBattle SinkThePlayer()
    {
        ShipBattle battle = ShipBattle.Get;
        Do("tap HelpClose");
        WaitFor(() => battle.m_state == ShipBattle.State.Battle, 10f);
        Sink(Ship("PlayerShip"));
        return battle;
    }

    [Fact]
    public void RestartContinueAndHomeLoadTheirScenes()
    {
        ToGame();
        ShipBattle first = SinkThePlayer();
        AudioSource music = The<AudioManager>().transform.Find("MusicBattleSource").GetComponent<AudioSource>();
        // Restart logs an interstitial ad and stops the battle music, and after 1.2 s a different
        // ShipBattle exists.
        Assert.Contains("UShowMultipleNativeInterstitialAd", Output(() => Do("tap Restart")));
        Assert.False(music.isPlaying);
        Do("wait 1.2");
        Assert.NotEqual(first, ShipBattle.Get);

        ShipBattle second = SinkThePlayer();
        Do("tap Continue", "wait 1.2");
        Assert.NotEqual(second, ShipBattle.Get);

        SinkThePlayer();
        // Home returns to the Splash scene.
        Do("tap Home", "wait 0.1");
        Assert.NotNull(The<Splash>());

        // Runs from Splash through the Intro, holding the screen for a second, into a new battle
        // and opens Pause. Home from there also logs an interstitial ad.
        Do("tap Start", "wait 1", "hold 0 0", "wait 1", "release", "wait 1.5", "tap Pause");
        Assert.Contains("UShowMultipleNativeInterstitialAd", Output(() => Do("tap Home", "wait 0.1")));
        Assert.NotNull(The<Splash>());
    }
}
