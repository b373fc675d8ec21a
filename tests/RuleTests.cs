/*
 * Checks the game's rules by driving a booted game through xUnit facts. Every fact begins with
 * Game.Boot and most then call Game.Play before stepping time with Wait, Climb, Tap or Grapple.
 * Game.Get reads members by their string names so the facts can check values the classes do not
 * expose. Game.OnFrame is one shared per-frame callback, set by the bomb and spawning facts to
 * sample state. The rate and share facts read DockyardUtils.Last to see which outward call was
 * made most recently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NordeVex.Encryption;
using NordeVex.Social;
using NordeVex.Util;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, through the game's own classes in a booted game.</summary>
public class RuleTests
{
    /// <summary>
    /// Returns the first loaded active object of type T, or null if there is none, as Unity's
    /// FindObjectOfType does.
    /// </summary>
    private static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    [Fact]
    public void ObjectPool_HandsOutInactiveCopiesRoundRobin_GrowsOrGivesNull_AndReuseRunsSetupAgain()
    {
        GameManager manager = Game.Boot();
        ObjectPool pool = manager.m_combo_pool;
        // A handout is not activated, so the same inactive object comes back until the caller
        // activates it.
        GameObject first = pool.getObject();
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.getObject());
        List<GameObject> handed = new List<GameObject>();
        // Each copy is activated as soon as it is handed out, so the next call has to skip it,
        // which is why all five are distinct.
        for (int i = 0; i < 5; i++)
        {
            handed.Add(pool.getObject());
            handed[i].SetActive(true);
        }
        Assert.Equal(5, handed.Distinct().Count());
        handed[1].SetActive(false);
        handed[3].SetActive(false);
        // Copies 1 and 3 are both free, and the scan meets 1 first.
        Assert.Same(handed[1], pool.getObject());
        handed[1].SetActive(true);
        handed[0].SetActive(false);
        // The scan goes on from the last handout, so 3 comes before 0.
        Assert.Same(handed[3], pool.getObject());
        handed[3].SetActive(true);
        Assert.Same(handed[0], pool.getObject());
        handed[0].SetActive(true);
        // With the five handed copies active, the pool has to create a new one.
        GameObject grown = pool.getObject();
        Assert.DoesNotContain(grown, handed);
        grown.SetActive(true);
        // When growth is off and every copy is busy, the pool returns null instead.
        pool.m_grows = false;
        Assert.Null(pool.getObject());

        Game.Play();
        PointHookScript hook = Game.NextHook<PointHookScript>();
        Game.Grapple(hook);
        Assert.False(hook.IsIdle);
        InputScript input = Camera.main.GetComponent<InputScript>();
        // Deactivating a hook removes it from the input's live list, and reactivating it resets it
        // to idle and attachable and registers it again.
        hook.gameObject.SetActive(false);
        Assert.DoesNotContain(hook, input.LiveHooks);
        hook.gameObject.SetActive(true);
        Assert.True(hook.IsIdle && hook.canBeAttachedTo());
        Assert.Contains(hook, input.LiveHooks);
    }

    [Fact]
    public void Input_TakesTheNearestAttachableHookWithinTouchDistanceAndNoneBeyond()
    {
        GameManager manager = Game.Boot(8);
        Game.Play();
        PointHookScript first = Game.NextHook<PointHookScript>();
        Vector3 screen = Camera.main.WorldToScreenPoint(first.transform.position);
        InputScript input = Camera.main.GetComponent<InputScript>();
        // A tap one pixel outside TouchDistance leaves the player WAITING, while one pixel inside
        // selects the hook. The two-frame wait gives the input time to handle the tap.
        Engine.Tap(screen.x + input.TouchDistance + 1, screen.y);
        Game.Wait(2 * Engine.FrameTime);
        Assert.Equal(PlayerController.PlayerState.WAITING, Game.Player.m_state);
        Engine.Tap(screen.x + input.TouchDistance - 1, screen.y);
        Game.Wait(2 * Engine.FrameTime);
        Assert.True(Game.Player.isDestination(first));
        Game.Grapple(first);

        // Climbs until at least two attachable hooks are on screen, so both candidates below are
        // reachable.
        Assert.True(Game.Climb(() => input.LiveHooks.Count(h => h.canBeAttachedTo() && Game.onScreen(h.transform.position)) >= 2));
        HookScript[] hooks = input.LiveHooks.Where(h => h.canBeAttachedTo() && Game.onScreen(h.transform.position)).ToArray();
        // At 2000 pixels every visible hook is within reach, so only nearness can pick hooks[1]
        // for a tap 30 pixels below it.
        input.TouchDistance = 2000;
        Vector3 near = Camera.main.WorldToScreenPoint(hooks[1].transform.position);
        Engine.Tap(near.x, near.y - 30);
        Game.Wait(2 * Engine.FrameTime);
        Assert.True(Game.Player.isDestination(hooks[1]));
    }

    [Fact]
    public void DetachHook_ReleasesAtTheAveragePullSpeedOverOneAndAHalf_CappedAtHalfTheSpeedWithAJetpack()
    {
        Game.Boot();
        Game.Play();
        PlayerController player = Game.Player;
        // A release in the frame of the attach has no pull time yet, so it starts from rest.
        player.setDestination(Game.NextHook<PointHookScript>());
        // Releasing straight after setDestination must give a zero velocity.
        player.detachHook();
        Assert.Equal(Vector3.zero, player.m_physicsBody.velocity);
        Game.Grapple(Game.NextHook<PointHookScript>());
        float speed = Game.Get<float>(player, "m_speed");
        // The pull ran at the speed before or after the row that came meanwhile, and its first
        // frame began before the player moved.
        Assert.InRange(player.m_physicsBody.velocity.magnitude, 0.9f * (speed - 0.5f) / 1.5f, speed / 1.5f);

        Game.Boot();
        Game.Play();
        // A jetpack pickup before the grapple caps the release at half of m_speed, so the same 6
        // would allow 2.9 to 3.
        Game.Player.pickupJetpack(3);
        Game.Grapple(Game.NextHook<PointHookScript>());
        // Less one frame of the jetpack's lighter gravity since the release.
        Assert.InRange(Game.Player.m_physicsBody.velocity.magnitude, speed / 2 - 0.1f, speed / 2);
    }

    [Fact]
    public void Bombs_LinearPingPongsAcrossTwiceItsRadius_CircularKeepsToItsCircle()
    {
        GameManager manager = Game.Boot();
        SpawnScript spawner = manager.m_spawn_script;
        foreach (SpikeScript template in new[] { spawner.m_linear_bomb, spawner.m_circular_bomb })
        {
            // Pool copies are rebuilt from each template, so the movement type comes from the
            // template and not the pooled object.
            SpikeScript bomb = spawner.m_spike_pool.getObject().GetComponent<SpikeScript>();
            bomb.buildFromAnother(template);
            Vector3 center = new Vector3(0, 4, 0);
            bomb.transform.position = center;
            bomb.gameObject.SetActive(true);
            List<Vector3> path = new List<Vector3>();
            HashSet<float> factors = new HashSet<float>();
            // Each frame records the position and move factor, giving four seconds of samples.
            Game.OnFrame = () =>
            {
                path.Add(bomb.transform.position);
                factors.Add(bomb.m_move_factor);
            };
            // The angle is read before the wait so the later check can measure how far it
            // advanced.
            float time = Game.Get<float>(bomb, "m_move_time");
            Game.Wait(4);
            if (template == spawner.m_linear_bomb)
            {
                // A linear bomb keeps its height, reaches center ± radius to two decimals, and its
                // factor only ever flips between -1 and 1.
                Assert.All(path, p => Assert.Equal(center.y, p.y));
                Assert.Equal(center.x - bomb.m_radius, path.Min(p => p.x), 2);
                Assert.Equal(center.x + bomb.m_radius, path.Max(p => p.x), 2);
                Assert.Subset(factors, new HashSet<float> { -1, 1 });
            }
            else
            {
                // A circular bomb stays exactly one radius from its centre. An x spread wider than
                // the radius shows it actually travels around the circle.
                Assert.All(path, p => Assert.Equal(bomb.m_radius, Vector3.Distance(p, center), 3));
                Assert.True(path.Max(p => p.x) - path.Min(p => p.x) > bomb.m_radius);
                // In four seconds its angle moves on by four times its factor, at any frame rate.
                Assert.Equal(time + 4 * bomb.m_move_factor, Game.Get<float>(bomb, "m_move_time"), 3);
            }
        }
    }

    [Fact]
    public void TextNumber_LaysOutCentredDigitsThenTheSuffix_AndGivesBackExtraDigits()
    {
        GameManager manager = Game.Boot();
        TextNumber text = manager.m_score_text;
        // Maps each child sprite to its index in m_text_sprites and joins the indices, so the
        // string reads back the digits shown.
        Func<string> shown = () => string.Concat(text.transform.Cast<Transform>()
            .Select(t => Array.IndexOf(text.m_text_sprites, t.GetComponent<SpriteRenderer>().sprite)));

        text.setValue(305);
        Assert.Equal("305", shown());
        // The three digits are centred: the outer ones mirror each other and the middle one sits
        // at zero.
        Assert.Equal(-text.transform.GetChild(0).localPosition.x, text.transform.GetChild(2).localPosition.x, 4);
        Assert.Equal(0, text.transform.GetChild(1).localPosition.x, 4);

        text.m_suffix = new[] { 0, 0 };
        text.setValue(7);
        // The suffix digits follow the value, so 7 with suffix {0, 0} shows "700". resetValue then
        // removes every digit child.
        Assert.Equal("700", shown());
        text.resetValue();
        Assert.Equal(0, text.transform.childCount);
    }

    [Fact]
    public void Spawning_LanesSpanTheSideBuffers_HookChanceFallsPerRowToItsMinimum_NoStaticBombOnAHook()
    {
        GameManager manager = Game.Boot(8);
        SpawnScript spawner = manager.m_spawn_script;
        // Six lanes evenly span 0.1 to 0.9, a step of 0.8 / 5 = 0.16, which leaves a 0.1 buffer on
        // each side.
        Assert.Equal(new[] { 0.1f, 0.26f, 0.42f, 0.58f, 0.74f, 0.9f }, Game.Get<float[]>(spawner, "m_spawn_points").Select(p => (float)Math.Round(p, 3)));
        // Bundle lanes sit at the odd sixths of the same span, for example 0.1 + 0.8 × 1/6 ≈
        // 0.233.
        Assert.Equal(new[] { 0.233f, 0.5f, 0.767f }, Game.Get<float[]>(spawner, "m_bundle_spawn_points").Select(p => (float)Math.Round(p, 3)));

        Game.Play();
        List<float> chances = new List<float>();
        int last = spawner.m_speedup_counter;
        // A change in m_speedup_counter marks a new row, so the callback records HookChance and
        // checks that row only once.
        Game.OnFrame = () =>
        {
            if (spawner.m_speedup_counter == last)
            {
                return;
            }
            last = spawner.m_speedup_counter;
            chances.Add(Game.Get<float>(spawner, "HookChance"));
            List<GameObject> row = Game.Get<List<GameObject>>(spawner, "Spawns");
            foreach (GameObject bomb in row.Where(s => s.activeSelf && s.tag == "Spikes" && s.GetComponent<SpikeScript>().m_move_type == SpikeScript.MovementType.STATIC))
            {
                // No hook's Particle collider may overlap the collider of a static bomb in the
                // same row.
                Assert.DoesNotContain(row, h => h.tag == "Hook" && h.transform.Find("Particle").GetComponent<Collider2D>().bounds.Intersects(bomb.GetComponent<Collider2D>().bounds));
            }
        };
        Assert.True(Game.Climb(() => chances.Count >= 4));
        // From the second recorded row onward, the chance stays at its 0.4 minimum.
        Assert.Equal(new[] { 0.4f, 0.4f, 0.4f }, chances.Skip(1).Take(3).Select(c => (float)Math.Round(c, 3)));
        Game.Wait(8);
        // Eight seconds later, HookChance reads StartHookChance again.
        Assert.Equal(spawner.StartHookChance, Game.Get<float>(spawner, "HookChance"));

        // The default five lanes give two bundle lanes, and a bundle row that rolls three bundles
        // fills those two.
        spawner.MaxSpawns = 5;
        // The private Start is run again by reflection so the lanes are rebuilt for MaxSpawns = 5.
        typeof(SpawnScript).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(spawner, null);
        List<GameObject> spawns = Game.Get<List<GameObject>>(spawner, "Spawns");
        // Eight tries cover the random rolls, and each try clears the list first so only that
        // call's spawns are counted.
        for (int i = 0; i < 8; i++)
        {
            spawns.Clear();
            typeof(SpawnScript).GetMethod("spawnBundles", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(spawner, null);
            Assert.Equal(4, spawns.Count);
        }
    }

    [Fact]
    public void Rate_IntervalsFromTheSetting_RateNeverAndLaterButtons()
    {
        Game.Boot();
        RateManager rate = Find<RateManager>();
        // The booted manager's interval is one day in ticks.
        Assert.Equal(TimeSpan.TicksPerDay, rate.m_rate_interval);
        Assert.False(rate.isRatePromptTime());
        foreach ((RateManager.RateInterval interval, long ticks) in new[] { (RateManager.RateInterval.HOURLY, TimeSpan.TicksPerHour),
            (RateManager.RateInterval.WEEKLY, 7 * TimeSpan.TicksPerDay), (RateManager.RateInterval.CUSTOM, 5L) })
        {
            // The object is kept inactive while its fields are set, so the component's setup runs
            // only on activation and sees the chosen interval. HOURLY and WEEKLY replace the
            // preset 5 ticks, and CUSTOM keeps them.
            GameObject go = new GameObject("Rate") { tag = "Untagged" };
            go.SetActive(false);
            RateManager other = go.AddComponent<RateManager>();
            other.m_interval = interval;
            other.m_rate_interval = 5;
            go.SetActive(true);
            Assert.Equal(ticks, other.m_rate_interval);
        }

        // A "2" press followed by "later" leaves the stored selection at 0, and a "0" press stores
        // -1.
        rate.RateDialogButtonPress("2");
        rate.RateDialogButtonPress("later");
        Assert.Equal(0, PlayerPrefs.GetInt("RateSelection"));
        rate.showRatePopup();
        Assert.StartsWith("rate dialog", DockyardUtils.Last);
        rate.RateDialogButtonPress("0");
        Assert.Equal(-1, PlayerPrefs.GetInt("RateSelection"));
        rate.showStoreListing();
        // After the store listing has been shown, a plain popup request opens the listing again,
        // while passing true forces the rate dialog.
        rate.showRatePopup();
        Assert.StartsWith("store listing", DockyardUtils.Last);
        rate.showRatePopup(true);
        Assert.StartsWith("rate dialog", DockyardUtils.Last);
    }

    [Fact]
    public void Share_FillsTheValueAndStoreIntoTheBody_EmptyWhenNoValue()
    {
        Game.Boot();
        ShareSheetManager share = ShareSheetManager.Instance;
        share.setValue("42");
        share.showShareSheet();
        // The shared value and the store text are written into the body.
        Assert.Contains(": 42 is my new score! Check it out at mygame.example (image missing", DockyardUtils.Last);
        share.setValue(null);
        share.showShareSheet();
        // A null value leaves an empty gap in the sentence, hence the two spaces.
        Assert.Contains(":  is my new score!", DockyardUtils.Last);
    }

    [Fact]
    public void ProtectedIntAndEncryption_EdgeCases()
    {
        Game.Boot();
        ProtectedInt big = new ProtectedInt(int.MaxValue - 1, 0);
        // Incrementing from one below int.MaxValue lands exactly on MaxValue.
        big++;
        Assert.Equal(int.MaxValue, (int)big);
        Assert.Equal(-5, (int)(ProtectedInt)(-5));
        // Negative values convert both ways, and a default struct reads as 0.
        Assert.Equal(0, (int)default(ProtectedInt));

        // Text that is not a number, stored under the high-score key, makes the int read fall back
        // to its default of 3, while the string read returns the text as stored.
        Encryption.WriteEncrypted(GameManager.HIGH_SCORE_KEY, "not a number");
        Assert.Equal(3, Encryption.ReadEncrypted(GameManager.HIGH_SCORE_KEY, 3));
        Assert.Equal("not a number", Encryption.ReadEncrypted(GameManager.HIGH_SCORE_KEY, ""));
    }
}
