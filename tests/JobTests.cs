/*
 * Drives each game feature through the real scenes with the Game helpers and asserts what the
 * player would see. Game.Boot resets the engine, seeds the random source, points prefs at a new
 * folder unless one is passed, and runs the boot scene half a second into the menu. Play taps the
 * Play Button, and Climb grapples from hook to hook until a condition holds. Every Wait steps
 * frames and fails if the engine logged an error. Short moments are caught through Game.OnFrame,
 * which Boot clears, and private fields are read through Game.Get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using NordeVex.Social;
using NordeVex.Util;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>One test for each job the game offers, played through the scenes as the host plays them.</summary>
public class JobTests
{
    /// <summary>
    /// Returns the first live object of this type, or null when there is none; the boot test relies
    /// on the null to see that the loader has gone.
    /// </summary>
    private static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// True in any state but PLAYING, so as Climb's done test it keeps the climb going until the
    /// round ends.
    /// </summary>
    private static bool Dead { get { return GameManager.Instance.m_state != GameState.PLAYING; } }

    [Fact]
    public void Boot_ShowsLoadingSignsInAndSwitchesToTheMenuKeepingTheLogo()
    {
        // Repeats Game.Boot by hand but does not run the engine, so the loading screen can be
        // checked before its first frame.
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
        UnityEngine.Random.InitState(2);
        Scenes.Register();
        Engine.LoadScene(Scenes.BOOT);
        LoadSceneManager loader = Find<LoadSceneManager>();
        SpriteRenderer[] dots = loader.m_load_images;
        Assert.Contains(loader.m_cloud_parent.Cast<Transform>(), cloud => cloud.gameObject.activeSelf);

        // A single frame is enough for the loader to sign in, start Facebook and AppsFlyer and
        // switch scenes, while the logo carries over with its sprite.
        Engine.Step();

        // After one frame only the first of the four loading dots is lit.
        Assert.Equal(new[] { true, false, false, false }, dots.Select(d => d.enabled));
        Assert.True(Social.localUser.authenticated);
        Assert.True(FB.IsInitialized);
        Assert.Equal("AppsFlyerTrackerCallbacks", AppsFlyer.CallbackObject);
        Assert.Null(Find<LoadSceneManager>());
        Assert.NotNull(GameManager.Instance);
        LoadScreenLogo logo = Find<LoadScreenLogo>();
        Assert.NotNull(logo.GetComponent<SpriteRenderer>().sprite);
        Assert.True(logo.GetComponent<LogoScript>().enabled);

        Game.Wait(0.1f);
        PointHookScript first = Find<PointHookScript>();
        Assert.Equal(GameState.MAIN_MENU, GameManager.Instance.m_state);
        // In the menu the first hook waits above the top of the view, at a viewport y above 1.
        Assert.True(Camera.main.WorldToViewportPoint(first.transform.position).y > 1);
    }

    [Fact]
    public void MenuAndRoundStart_LogoGlidesInAndHides_PlayStartsWithTheHookAndTutorial()
    {
        GameManager manager = Game.Boot();
        Transform logo = Find<LogoScript>().transform;
        float high = logo.position.y;
        Game.Wait(2);
        // The logo starts above 5.6 and settles within 0.05 of 5.5 in two seconds, while the
        // player and camera keep their menu positions.
        Assert.True(high > 5.6f && Mathf.Abs(logo.position.y - 5.5f) < 0.05f);
        Assert.Equal(new Vector3(0, 0.17f, 0), Game.Player.transform.position);
        Assert.Equal(PlayerController.PlayerState.WAITING, Game.Player.m_state);
        Assert.Equal(new Vector3(0, 3, -10), Camera.main.transform.position);

        // Press already includes two frames, so the round has started with score 0 and combo 1
        // when it returns.
        Game.Press("Play Button");
        Assert.Equal(GameState.PLAYING, manager.m_state);
        Assert.Equal(0, manager.GetScore());
        Assert.Equal(1, manager.GetCombo());
        // The logo is still shown 1.1 s after the press and hidden by 1.3 s.
        Game.Wait(1.1f);
        Assert.True(logo.gameObject.activeSelf);
        Game.Wait(0.2f);
        Assert.False(logo.gameObject.activeSelf);

        Game.Wait(1);
        PointHookScript hook = Game.NextHook<PointHookScript>();
        // The third argument is a precision of one decimal place, so the hook must sit at about
        // nine tenths of the view's height once it has dropped in.
        Assert.Equal(0.9f, Camera.main.WorldToViewportPoint(hook.transform.position).y, 1);
        TutorialController tutorial = manager.m_tutorial;
        Assert.True(tutorial.started_play);
        Assert.Equal(hook.transform.position.y, tutorial.transform.position.y, 0.01f);
        // While the player waits, the tutorial sits level with the hook and its fade is held at
        // 0.5 s; a tap on the hook plays it back to 0.
        Assert.Equal(0.5f, tutorial.GetComponent<Animation>()["Tutorial Fade"].time);

        Game.Tap(hook.transform.position);
        Game.Wait(0.5f);
        Assert.True(tutorial.reverse_play);
        Assert.Equal(0, tutorial.GetComponent<Animation>()["Tutorial Fade"].time);
    }

    [Fact]
    public void GrappleAndScore_TapNearAHookReachesItScoresAndDropsTheHook()
    {
        GameManager manager = Game.Boot();
        Game.Play();
        PointHookScript hook = Game.NextHook<PointHookScript>();

        // A tap 2 right of and 3 below the hook does not start a grapple, so the player stays
        // WAITING.
        Game.Tap(hook.transform.position + new Vector3(2, -3, 0));
        Assert.Equal(PlayerController.PlayerState.WAITING, Game.Player.m_state);

        // Reaching the hook scores the combo of 1 and sets the player FALLING. The hook can no
        // longer be attached to, and within 0.3 s it has dropped and turned.
        Game.Grapple(hook);
        Assert.Equal(1, manager.GetScore());
        Assert.Equal(PlayerController.PlayerState.FALLING, Game.Player.m_state);
        Assert.False(hook.canBeAttachedTo());
        float y = hook.transform.position.y;
        Quaternion turn = hook.transform.rotation;
        Game.Wait(0.3f);
        Assert.True(hook.transform.position.y < y);
        Assert.NotEqual(turn.eulerAngles.z, hook.transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void Rows_SpawnAboveTheScreenWithABundleRowAndASpeedUpLine_AndSpeedRises()
    {
        GameManager manager = Game.Boot(8);
        SpawnScript spawner = manager.m_spawn_script;
        Game.Play();
        List<(int row, int count, bool above, float speed)> rows = new List<(int, int, bool, float)>();
        int last = spawner.m_speedup_counter;
        // Each time the speed-up counter moves during play, records the spawner's current list
        // under the counter's old value. It keeps the list's count, whether every spawn is above
        // the view, and the player's private speed.
        Game.OnFrame = () =>
        {
            if (spawner.m_speedup_counter != last && manager.m_state == GameState.PLAYING)
            {
                List<GameObject> spawns = Game.Get<List<GameObject>>(spawner, "Spawns");
                rows.Add((last, spawns.Count, spawns.All(s => Camera.main.WorldToViewportPoint(s.transform.position).y > 1),
                    Game.Get<float>(Game.Player, "m_speed")));
                last = spawner.m_speedup_counter;
            }
        };
        // Climb must see 14 rows before it runs out of 80 hooks or the player dies.
        Assert.True(Game.Climb(() => rows.Count == 14));

        Assert.All(rows, r => Assert.True(r.above));
        // The bundle row holds two or three bundles of a hook and a bomb each; the line holds five.
        Assert.InRange(rows.Single(r => r.row == 5).count, 4, 6);
        // Range(2, 14) gives i from 2 to 15, so the expected speeds run 5, 5.5, 6 and up to 10 at
        // i = 12, then stay 10 for the last three rows. Both sides are compared as joined text.
        Assert.Equal(5, rows.Single(r => r.row == 10).count);
        // From 4, each row adds 0.5 up to the maximum of 10; the first row came with the tap on play.
        Assert.Equal(string.Join(",", Enumerable.Range(2, 14).Select(i => Math.Min(4 + 0.5f * i, 10))), string.Join(",", rows.Select(r => r.speed)));
    }

    [Fact]
    public void BombDeath_DetonatesTheBombLogsItAndEndsTheRound()
    {
        GameManager manager = Game.Boot(1);
        Game.Play();
        // Drops the Facebook events logged so far, so that Single below sees only the one sent
        // when the round ends.
        FB.Events.Clear();
        // Careless climbing picks hooks whether or not their path passes a bomb, and Dead ends the
        // climb once the state leaves PLAYING.
        Assert.True(Game.Climb(() => Dead, careful: false));
        Assert.Equal(GameState.PLAYER_DIED, manager.m_state);
        Assert.Equal("RoundFinished {CauseOfDeath=Bomb}", FB.Events.Single());
        // The bomb that was hit is the only one whose Animator has Hit set, and its collider has
        // been turned off.
        SpikeScript bomb = UnityEngine.Object.FindObjectsOfType<SpikeScript>().Single(s => s.GetComponent<Animator>().GetBool("Hit"));
        Assert.False(bomb.GetComponent<Collider2D>().enabled);

        // The player is DEAD 2.6 s after the death. A second later the round is over and the
        // player is back to WAITING.
        Game.Wait(2.6f);
        Assert.Equal(PlayerController.PlayerState.DEAD, Game.Player.m_state);
        Game.Wait(1);
        Assert.Equal(GameState.GAME_OVER, manager.m_state);
        Assert.Equal(PlayerController.PlayerState.WAITING, Game.Player.m_state);
    }

    [Fact]
    public void FallingDeath_OffTheBottomForAQuarterSecondEndsTheRound()
    {
        GameManager manager = Game.Boot();
        Game.Play();
        FB.Events.Clear();
        Game.Grapple(Game.NextHook<PointHookScript>());
        float left = 0;
        // Keeps the Time.time of the first frame on which the player's body is no longer visible;
        // until then left stays 0.
        Game.OnFrame = () => left = left == 0 && !Game.Player.m_body_renderer.isVisible ? Time.time : left;
        // Steps one frame at a time, for at most 300 frames, and stops on the frame the round
        // ends.
        for (int i = 0; i < 300 && manager.m_state == GameState.PLAYING; i++)
        {
            Game.Wait(Engine.FrameTime);
        }
        Assert.Equal(GameState.PLAYER_DIED, manager.m_state);
        // Death must come 0.25 to 0.3 s after the body left the view. Had it never left, left
        // would still be 0 and the gap would be the whole time since boot.
        Assert.InRange(Time.time - left, 0.25f, 0.3f);
        Assert.Equal("RoundFinished {CauseOfDeath=OffScreen}", FB.Events.Single());
        // The round reaches GAME_OVER within 2.1 s more.
        Game.Wait(2.1f);
        Assert.Equal(GameState.GAME_OVER, manager.m_state);
    }

    [Fact]
    public void NearMiss_LeavingABombsZoneAliveRaisesTheComboOnceWithAPopup()
    {
        GameManager manager = Game.Boot(8);
        Game.Play();
        GameObject popup = null;
        float shown = 0;
        // On the first frame the combo reaches 2, notes the popup of the one NearMissScript
        // flagged as near-missed and the time it appeared. Single fails if none or several are
        // flagged.
        Game.OnFrame = () =>
        {
            if (popup == null && manager.GetCombo() == 2)
            {
                popup = UnityEngine.Object.FindObjectsOfType<NearMissScript>().Single(n => n.m_near_missed).NearMissText;
                shown = Time.time;
            }
        };
        Assert.True(Game.Climb(() => popup != null));
        Assert.True(popup.activeSelf);
        Assert.Equal("NEAR MISS!", popup.GetComponent<TextMesh>().text);
        // Waits out what is left of 0.7 s since the popup appeared; it is still shown then and
        // gone 0.1 s later. Wait rounds to whole frames, so these times hold only to about a
        // frame.
        Game.Wait(0.7f - (Time.time - shown));
        Assert.True(popup.activeSelf);
        Game.Wait(0.1f);
        Assert.False(popup.activeSelf);
    }

    /// <summary>Climbs until a special hook of this kind is on screen, then grapples it.</summary>
    private static T GrappleSpecial<T>(int seed) where T : HookScript
    {
        // Climb stops as soon as a careful NextHook of this kind is found, and no frame runs
        // before the next lookup, so the same hook is grappled.
        Game.Boot(seed);
        Game.Play();
        Assert.True(Game.Climb(() => Game.NextHook<T>() != null));
        T hook = Game.NextHook<T>();
        Game.Grapple(hook);
        return hook;
    }

    [Fact]
    public void ComboHook_ReachingItRaisesTheComboOnItsReadyEventAndItCannotBeGrabbedAgain()
    {
        ComboHookScript hook = GrappleSpecial<ComboHookScript>(1);
        int combo = GameManager.Instance.GetCombo();
        // The hook cannot be attached to right after it is reached. By 0.35 s later the combo has
        // risen by one, exactly one COMBO +1 text shows, and its soft body is no longer kinematic.
        Assert.False(hook.canBeAttachedTo());
        Game.Wait(0.35f);
        Assert.Equal(combo + 1, GameManager.Instance.GetCombo());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<TextMesh>(), t => t.text == "COMBO +1");
        Assert.False(hook.GetComponent<Assets.Scripts.SoftBody2D>().isKinematic);
    }

    [Fact]
    public void JetpackHook_GivesTheJetpackWithLighterGravityForItsTime()
    {
        JetpackHookScript hook = GrappleSpecial<JetpackHookScript>(103);
        PlayerController player = Game.Player;
        // While the jetpack lasts the player has half gravity, with the jetpack shown and the
        // Animator's Jetpack flag set.
        Assert.Equal(0.5f, player.m_physicsBody.gravityScale);
        Assert.True(player.m_jetpack_renderer.gameObject.activeSelf);
        Assert.True(player.GetComponent<Animator>().GetBool("Jetpack"));

        // Climbs until the private jetpack timer has run down, then lets two frames pass. By then
        // gravity is back to 1, the jetpack is hidden, and the round goes on.
        Game.Climb(() => Game.Get<float>(player, "m_jetpack_time") <= 0);
        Game.Wait(2 * Engine.FrameTime);
        Assert.Equal(GameState.PLAYING, GameManager.Instance.m_state);
        Assert.Equal(1, player.m_physicsBody.gravityScale);
        Assert.False(player.m_jetpack_renderer.gameObject.activeSelf);
    }

    [Fact]
    public void MissileHook_LaunchesAMissileAtEachLiveBombAndTheyDetonateThem()
    {
        Game.Boot(5);
        Game.Play();
        Assert.True(Game.Climb(() => Game.NextHook<MissileHookScript>() != null));
        SpikeScript[] bombs = null;
        MissileScript[] missiles = new MissileScript[0];
        // Until the first missile exists, each frame refreshes bombs with every bomb present. On
        // the frame the missiles appear, bombs keeps the previous frame's list, the bombs present
        // just before the launch.
        Game.OnFrame = () =>
        {
            if (missiles.Length == 0)
            {
                missiles = UnityEngine.Object.FindObjectsOfType<MissileScript>();
                bombs = missiles.Length > 0 ? bombs : UnityEngine.Object.FindObjectsOfType<SpikeScript>();
            }
        };
        // Grappling the missile hook launches the missiles, and the 0.6 s wait lets OnFrame catch
        // them.
        Game.Grapple(Game.NextHook<MissileHookScript>());
        Game.Wait(0.6f);

        Assert.NotEmpty(bombs);
        // One missile for each bomb, those live before the launch among them.
        Assert.Subset(missiles.Select(m => m.m_target).ToHashSet(), bombs.ToHashSet());
        // No two missiles share a target, each target is marked as tracked, and the spawner holds
        // back bombs. Three seconds later at least one of the earlier bombs shows Hit.
        Assert.Equal(missiles.Length, missiles.Select(m => m.m_target).Distinct().Count());
        Assert.All(missiles, m => Assert.True(m.m_target.m_tracked_by_missile));
        Assert.True(GameManager.Instance.m_spawn_script.BombDelayed);
        Game.Wait(3);
        Assert.Contains(bombs, b => b.GetComponent<Animator>().GetBool("Hit"));
    }

    [Fact]
    public void PullingHook_LiftsThePlayerScoringEveryQuarterSecondThenLetsGo()
    {
        GameManager manager = Game.Boot(10);
        Game.Play();
        Assert.True(Game.Climb(() => Game.NextHook<PullingHookScript>() != null));
        PullingHookScript hook = Game.NextHook<PullingHookScript>();
        SpringJoint2D spring = hook.GetComponent<SpringJoint2D>();
        // Grapple would keep waiting while the player grapples, so this taps and then steps frame
        // by frame, for up to 300 frames, until the hook's spring joint turns on.
        Game.Tap(hook.transform.position);
        for (int i = 0; i < 300 && !spring.enabled; i++)
        {
            Game.Wait(Engine.FrameTime);
        }
        int score = manager.GetScore();
        float y = Game.Player.transform.position.y;
        Game.Wait(1);
        Assert.True(Game.Player.transform.position.y > y + 2);
        // With the combo scored every quarter second, one second of pulling adds 4 or 5 times the
        // combo, e.g. 4 or 5 points at combo 1. After 2.05 s the spring is off, the player is
        // FALLING, and the total is 8 or 9 times the combo.
        Assert.InRange(manager.GetScore() - score, 4 * manager.GetCombo(), 5 * manager.GetCombo());
        Game.Wait(1.05f);
        Assert.False(spring.enabled);
        Assert.Equal(PlayerController.PlayerState.FALLING, Game.Player.m_state);
        Assert.InRange(manager.GetScore() - score, 8 * manager.GetCombo(), 9 * manager.GetCombo());
    }

    [Fact]
    public void SecondChanceHook_AShieldSavesThePlayerFromOneBomb()
    {
        SecondChanceHookScript hook = GrappleSpecial<SecondChanceHookScript>(5);
        PlayerController player = Game.Player;
        Assert.True(player.m_second_chance_renderer.gameObject.activeSelf);
        // Counts bombs whose Animator has Hit set, which is how a detonation shows in these tests.
        Func<int> blown = () => UnityEngine.Object.FindObjectsOfType<SpikeScript>().Count(s => s.GetComponent<Animator>().GetBool("Hit"));

        // After a careless climb until a bomb goes off, the round goes on and the shield is gone.
        Assert.True(Game.Climb(() => blown() > 0, careful: false));
        Assert.Equal(GameState.PLAYING, GameManager.Instance.m_state);
        Assert.False(player.m_second_chance_renderer.gameObject.activeSelf);
    }

    [Fact]
    public void ScoreDisplay_DigitsComboFromTwo_AndBeatingTheBestFlashesWithOneFireworkBurst()
    {
        // The first round, one grapple and then waiting, reaches GAME_OVER within 4 s and sets the
        // best that the second round must beat.
        string saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
        GameManager manager = Game.Boot(8, saves);
        Game.Play();
        Game.Grapple(Game.NextHook<PointHookScript>());
        Game.Wait(4);
        Assert.Equal(GameState.GAME_OVER, manager.m_state);

        Game.Play();
        HashSet<FireworkController> fireworks = new HashSet<FireworkController>();
        Game.OnFrame = () => fireworks.UnionWith(UnityEngine.Object.FindObjectsOfType<FireworkController>());
        // Passing the best makes the score flash and brings one burst of 5 to 7 fireworks,
        // gathered into the set on every frame.
        Assert.True(Game.Climb(() => manager.GetScore() >= 2));
        Assert.True(manager.m_score_text.m_is_flashing);
        Assert.InRange(fireworks.Count, 5, 7);
        int burst = fireworks.Count;
        ComboTrackerScript combo = Find<ComboTrackerScript>();
        // The combo text stays hidden at combo 1. The later climb to combo 2 and score 10 must add
        // no second burst.
        Assert.False(combo.ComboText.enabled);
        Assert.True(Game.Climb(() => manager.GetCombo() >= 2 && manager.GetScore() >= 10));
        Assert.Equal(burst, fireworks.Count);

        TextNumber score = manager.m_score_text;
        string digits = manager.GetScore().ToString();
        // Each digit of the score is one child sprite, picked from m_text_sprites by the digit's
        // value; a score of 12 needs two children showing sprites 1 and 2.
        Assert.Equal(digits.Length, score.transform.childCount);
        Assert.Equal(digits.Select(d => score.m_text_sprites[d - '0']), score.transform.Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>().sprite));
        Assert.True(combo.ComboText.enabled);
        // The combo's first child shows the m_text_sprites entry indexed by the combo itself.
        Assert.Equal(combo.GetComponent<TextNumber>().m_text_sprites[manager.GetCombo()], combo.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void ScoreCard_ShowsTheRoundAgainstTheBestWithNewBadges_AndTheBestIsReadByTheNextRun()
    {
        string saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
        GameManager manager = Game.Boot(8, saves);
        Game.Play();
        Assert.True(Game.Climb(() => manager.GetCombo() >= 2));
        // Six seconds after the climb stops are enough for the round to reach GAME_OVER.
        Game.Wait(6);
        Assert.Equal(GameState.GAME_OVER, manager.m_state);
        int score = manager.GetScore(), combo = manager.GetCombo();

        Transform card = Find<ScoreCardScript>().transform;
        // With empty saves this round is the best, so score and best match, combos are shown with
        // an X, and both new badges are on.
        Assert.Equal("" + score, card.Find("ScoreNumber").GetComponent<TextMesh>().text);
        Assert.Equal("" + score, card.Find("HighScoreNumber").GetComponent<TextMesh>().text);
        Assert.Equal(combo + "X", card.Find("ComboNumber").GetComponent<TextMesh>().text);
        Assert.Equal(combo + "X", card.Find("HighComboNumber").GetComponent<TextMesh>().text);
        Assert.True(card.Find("NewScore").GetComponent<Renderer>().enabled && card.Find("NewCombo/Badge").GetComponent<Renderer>().enabled);
        Assert.True(Game.onScreen(card.position));
        // The stored best is not the plain number but decrypts to it.
        Assert.NotEqual("" + score, PlayerPrefs.GetString(GameManager.HIGH_SCORE_KEY));
        Assert.Equal(score, NordeVex.Encryption.Encryption.ReadEncrypted(GameManager.HIGH_SCORE_KEY, 0));

        // Booting again on the same folder reads the best score and combo back. One grapple in the
        // next round scores 1, below the best, so the new badge stays off.
        manager = Game.Boot(8, saves);
        Assert.Equal(score, (int)manager.m_highscore);
        Assert.Equal(combo, (int)manager.m_highcombo);
        Game.Play();
        Game.Grapple(Game.NextHook<PointHookScript>());
        Game.Wait(4);
        card = Find<ScoreCardScript>().transform;
        Assert.Equal("1", card.Find("ScoreNumber").GetComponent<TextMesh>().text);
        Assert.Equal("" + score, card.Find("HighScoreNumber").GetComponent<TextMesh>().text);
        Assert.False(card.Find("NewScore").GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void Sky_FollowsAtParallaxChangesColourWithHeightWithDriftingCloudsThenStarsAndMoon()
    {
        GameManager manager = Game.Boot(18);
        Camera sky = Find<BackgroundScript>().GetComponent<Camera>();
        CloudScript cloud = Find<CloudScript>();
        // Positions taken in the menu, before play, to compare against later.
        float cloud_x = cloud.transform.position.x, sky_y = sky.transform.position.y, main_y = Camera.main.transform.position.y;
        Game.Play();
        Assert.NotEqual(cloud_x, cloud.transform.position.x);
        // The clouds above pass through the view one after another; once all have gone off the
        // bottom and back to the pool, the next batch comes above the view.
        List<GameObject> clouds = Game.Get<List<GameObject>>(Find<BackgroundScript>(), "CloudSpawns");
        Assert.True(clouds.Count > 1);
        // Walks a copy of the pooled clouds, since the list changes as they go back. Each cloud is
        // put in the middle of the sky camera's view for a frame, then below its bottom for a
        // frame.
        foreach (GameObject c in clouds.ToArray())
        {
            // The viewport z of 10 is the distance from the sky camera at which the point is
            // placed.
            c.transform.position = sky.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 10));
            Game.Wait(Engine.FrameTime);
            c.transform.position = sky.ViewportToWorldPoint(new Vector3(0.5f, -0.5f, 10));
            Game.Wait(Engine.FrameTime);
        }
        Game.Wait(0.1f);
        Assert.NotEmpty(clouds);
        Assert.All(clouds, c => Assert.True(c.activeSelf && sky.WorldToViewportPoint(c.transform.position).y > 1));

        // Climbing until stars appear puts the sky at colour index 10, away from the first colour;
        // the moon comes with index 12.
        Assert.True(Game.Climb(() => Find<StarScript>() != null));
        Assert.Equal(10, Game.Get<int>(Find<BackgroundScript>(), "CurrentColour"));
        Assert.NotEqual(Find<BackgroundScript>().BackgroundColours[0], sky.backgroundColor);
        float climbed = Camera.main.transform.position.y - main_y, parallax = sky.transform.position.y - sky_y;
        // The sky camera moves less than the main one: after a climb of 20, for example, it must
        // have moved between 10 and 18.
        Assert.InRange(parallax, climbed / 2, climbed * 0.9f);
        Assert.True(Game.Climb(() => Find<MoonScript>() != null));
        Assert.Equal(12, Game.Get<int>(Find<BackgroundScript>(), "CurrentColour"));
    }

    [Fact]
    public void Sound_TheButtonTogglesTheVolumeInTheMenuAndTheNextRunKeepsIt()
    {
        string saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
        Game.Boot(1, saves);
        // In the menu the button mutes the listener and shows the off sprite. A second boot on the
        // same folder starts muted, and pressing again restores volume 1 and saves it under
        // SOUND_KEY.
        Game.Press("Sound Button");
        Assert.Equal(0, AudioListener.volume);
        SoundButton button = Find<SoundButton>();
        Assert.Same(button.OffSpriteUp, button.GetComponent<SpriteRenderer>().sprite);

        Game.Boot(1, saves);
        Assert.Equal(0, AudioListener.volume);
        Game.Press("Sound Button");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetFloat(GameManager.SOUND_KEY));
    }

    [Fact]
    public void LeaderboardAndAchievements_TheRoundIsReportedInTheMenuAndTheButtonsShowThem()
    {
        GameManager manager = Game.Boot(8);
        // The stub's Local platform keeps what the game reports, so the test reads scores and
        // achievements from it.
        Local social = (Local)Social.Active;
        Game.Play();
        Assert.True(Game.Climb(() => manager.GetCombo() >= 5));
        int score = manager.GetScore(), combo = manager.GetCombo();
        // The combo achievement is reported at 100 during the round, and both leaderboards hold
        // the round's values once it has ended within 6 s.
        Assert.Equal(100, social.Achievements["YOUR_COMBO_ACHIEVEMENT_ID"]);
        Game.Wait(6);
        Assert.Equal(score, social.Scores["YOUR_HIGH_SCORE_LEADERBOARD_ID"]);
        Assert.Equal(combo, social.Scores["YOUR_SCORE_STREAK_LEADERBOARD_ID"]);

        // Coming back on screen after leaving it is a close call.
        Game.Play();
        // Grapples once and waits up to 300 frames for the player to leave the view, then grapples
        // again to come back.
        Game.Grapple(Game.NextHook<PointHookScript>());
        for (int i = 0; i < 300 && Game.Player.m_body_renderer.isVisible; i++)
        {
            Game.Wait(Engine.FrameTime);
        }
        Game.Grapple(Game.NextHook<PointHookScript>());
        Assert.True(social.Achievements.ContainsKey("YOUR_ACHIEVEMENT_ID_CLOSE_CALL"));

        // Plays up to 20 short rounds of one grapple each, waiting 6 s for each to end, until the
        // all-characters achievement is reported.
        for (int round = 0; round < 20 && !social.Achievements.ContainsKey("YOUR_ACHIEVEMENT_ID_ALL_CHARACTERS"); round++)
        {
            Game.Wait(6);
            Game.Play();
            Game.Grapple(Game.NextHook<PointHookScript>());
        }
        Assert.True(social.Achievements.ContainsKey("YOUR_ACHIEVEMENT_ID_ALL_CHARACTERS"));

        // The Local stub prints its UIs to the console, so output goes to a StringWriter, and the
        // console is restored before the checks.
        StringWriter shown = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(shown);
        Game.Wait(6);
        Game.Press("Leaderboard Button");
        Game.Press("Achievement Button");
        Console.SetOut(console);
        Assert.Contains("YOUR_HIGH_SCORE_LEADERBOARD_ID: " + score, shown.ToString());
        Assert.Contains("YOUR_ACHIEVEMENT_ID_CLOSE_CALL: 100%", shown.ToString());
    }

    [Fact]
    public void Share_TheFacebookButtonSharesTheScoreWithAScreenshot_AndTakeScreenShotSavesAPng()
    {
        GameManager manager = Game.Boot(1);
        Game.Play();
        Game.Grapple(Game.NextHook<PointHookScript>());
        Game.Wait(4);
        Game.Press("Facebook Button");
        // The share text carries the round's score of 1 and names the screenshot saved in the data
        // folder.
        string screenshot = Path.Combine(Application.persistentDataPath, "screenshot.png");
        Assert.Equal("share sheet \"Share via...\" subject \"This is my subject\": 1 is my new score! Check it out at mygame.example"
            + " (image attached: " + screenshot + ")", DockyardUtils.Last);

        // Deletes the screenshot first, so the file read below can only come from this
        // TakeScreenShot.
        File.Delete(screenshot);
        ShareSheetManager.TakeScreenShot();
        Game.Wait(2 * Engine.FrameTime);
        // The file must start with the PNG signature. Bytes 16 to 23 are the width and height from
        // the PNG header, four bytes each, big-endian.
        byte[] png = File.ReadAllBytes(screenshot);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        Assert.Equal(new byte[] { 0, 0, 2, 208, 0, 0, 5, 0 }, png.Skip(16).Take(8));
    }

    [Fact]
    public void Rate_ThePromptComesBackToTheMenuAfterItsIntervalAndRateOpensTheStore()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
        // Stores a last-prompt time one day and one tick before now, in the folder that Boot is
        // then given, so the menu opens the rate dialog.
        PlayerPrefs.SetString("LastRatePrompt", "" + (DateTime.Now.Ticks - TimeSpan.TicksPerDay - 1));
        Game.Boot(1, Application.persistentDataPath);
        Assert.StartsWith("rate dialog \"Rate Us!\"", DockyardUtils.Last);

        // The button message with "1" opens the store listing and is saved as RateSelection.
        Find<RateManager>().SendMessage("RateDialogButtonPress", "1");
        Assert.Equal("store listing market://details?id=com.example.grapple", DockyardUtils.Last);
        Assert.Equal(1, PlayerPrefs.GetInt("RateSelection"));
    }

    [Fact]
    public void Laser_NodesLensesAndBeamsTakeItsSprites()
    {
        Game.Boot();
        LaserController laser = Find<LaserController>();
        // Each node, lens and beam renderer must hold the very sprite object set on the
        // controller.
        Assert.All(laser.m_nodes, n => Assert.Same(laser.m_node_sprite, n.sprite));
        Assert.All(laser.m_lenses, n => Assert.Same(laser.m_lens_sprite, n.sprite));
        Assert.All(laser.m_beams, n => Assert.Same(laser.m_beam_sprite, n.sprite));
    }
}
