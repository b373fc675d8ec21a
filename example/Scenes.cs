/*
 * Builds the two scenes that Program plays, the boot scene and the game scene, by adding the
 * game's own components to new objects and filling the fields they read. Register hands both
 * builders to Engine under the names BOOT and GAME; they are not run there. Program calls Register
 * before it loads BOOT. The builders use shared helpers. make creates and places every ordinary
 * object, and prefab passes a new object through Engine.MakePrefab. pool wraps a template in an
 * ObjectPool, sprite and art make blank sprites at 100 pixels per world unit, and set writes
 * non-public fields by reflection.
 */
using System.Reflection;
using Assets.Scripts;
using NordeVex.Social;
using UnityEngine;

/// <summary>
/// Builds the boot scene and the game scene from the game's own classes, setting the fields the
/// editor would set. All art is blank placeholder sprites and every sound an empty clip.
/// </summary>
public static class Scenes
{
    public const string BOOT = "Boot";
    public const string GAME = "Game";

    public static void Register()
    {
        // Only the delegates are stored here; each builder runs later, when Engine loads a scene
        // by that name.
        Engine.AddScene(BOOT, buildBoot);
        Engine.AddScene(GAME, buildGame);
    }

    private static void buildBoot()
    {
        // The MainCamera tag is what Camera.main looks up, and Program.Status reads positions
        // through Camera.main.
        make("Main Camera", 0, 0, null, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

        LoadSceneManager loader = make("Loader", 0, 0).AddComponent<LoadSceneManager>();
        set(loader, "m_next_level", GAME);
        loader.m_load_images = new SpriteRenderer[4];
        for (int i = 0; i < 4; i++)
        {
            // The dots sit 0.4 apart at x -0.6, -0.2, 0.2 and 0.6, centred on the loader, at y -3.
            loader.m_load_images[i] = sprite(make("Loading Dot " + i, -0.6f + 0.4f * i, -3, loader.transform), 0.2f, 0.2f);
        }
        loader.m_cloud_parent = make("Clouds", 0, 0).transform;
        for (int i = 0; i < 4; i++)
        {
            // These four cloud renderers start inactive; the sprites in m_clouds are separate
            // objects made by art.
            sprite(make("Cloud " + i, 0, 0, loader.m_cloud_parent), 2, 1).gameObject.SetActive(false);
        }
        // These are three cloud sizes in world units: 2 x 1, 2.4 x 1.2 and 1.6 x 0.8.
        loader.m_clouds = new[] { art(2, 1), art(2.4f, 1.2f), art(1.6f, 0.8f) };

        GameObject logo = make("Logo", 0, 3.5f);
        LoadScreenLogo logo_script = logo.AddComponent<LoadScreenLogo>();
        logo_script.m_sprites = new[] { art(4, 1.5f), art(4, 1.5f) };
        set(logo_script, "m_renderer", logo.AddComponent<SpriteRenderer>());
        GameStatePosition glide = logo.AddComponent<GameStatePosition>();
        // One chained assignment gives all three state positions the same point, (0, 5.5, 0).
        glide.m_start_screen_pos = glide.m_running_pos = glide.m_end_screen_pos = new Vector3(0, 5.5f, 0);
        // No snap on Start: the logo glides down from where GameManager.Awake puts it.
        glide.m_starting_state = GameState.PLAYER_DIED;
        glide.m_smooth_time = 0.5f;
        // Both the glide and LogoScript are added disabled; nothing in this builder enables them.
        glide.enabled = false;
        logo.AddComponent<LogoScript>().enabled = false;
    }

    private static void buildGame()
    {
        GameObject main = make("Main Camera", 0, 3, null, "MainCamera");
        // make always places at z 0, so the camera is moved back to z -10 here, behind objects at
        // z 0.
        main.transform.position = new Vector3(0, 3, -10);
        main.AddComponent<Camera>();
        GameManager manager = main.AddComponent<GameManager>();
        main.AddComponent<InputScript>();
        main.AddComponent<CameraScript>().SmoothTime = 0.3f;
        main.AddComponent<AudioSource>();

        GameObject background = make("Background Camera", -10, 3);
        background.transform.position = new Vector3(-10, 3, -10);
        background.AddComponent<Camera>();
        BackgroundScript sky = background.AddComponent<BackgroundScript>();
        sky.BackgroundColours = new Color[13];
        for (int i = 0; i < 13; i++)
        {
            // The thirteen colours are spaced evenly from (0.5, 0.8, 1) at i = 0 to (0.02, 0.02,
            // 0.1) at i = 12. For example, i = 6 gives t = 0.5 and the colour (0.26, 0.41, 0.55).
            sky.BackgroundColours[i] = Color.Lerp(new Color(0.5f, 0.8f, 1f), new Color(0.02f, 0.02f, 0.1f), i / 12f);
        }
        sky.TransitionDistance = 3;
        sky.TransitionSpeed = 1;
        sky.Clouds = new[] { art(2, 1), art(2.4f, 1.2f), art(1.6f, 0.8f) };
        GameObject cloud = prefab("Cloud");
        cloud.AddComponent<CloudScript>();
        sprite(cloud, 2, 1);
        // Ten copies of the cloud template are pooled for the background.
        sky.m_cloud_pool = pool("Cloud Pool", cloud, 10);
        sky.Stars = prefab("Stars");
        sky.Stars.AddComponent<StarScript>();
        // The star sprite hangs on a child, so the Stars prefab itself carries only the script.
        sprite(make("Star Field", 0, 0, sky.Stars.transform), 4, 4);
        sky.Moon = prefab("Moon");
        sky.Moon.AddComponent<MoonScript>();
        sprite(sky.Moon, 1, 1);

        manager.m_player = buildPlayer();
        // Nothing here keeps a reference to this object, so it can be reached only through its
        // HookEnd tag. Its renderer starts disabled.
        sprite(make("Hook End", 0, 0, null, "HookEnd"), 0.2f, 0.2f).enabled = false;

        GameObject digit = prefab("Digit");
        sprite(digit, 0.3f, 0.5f);
        // The score and the combo numbers share this one pool of ten digit objects and the same
        // ten digit sprites.
        ObjectPool digits = pool("Digit Pool", digit, 10);
        Sprite[] digit_sprites = new Sprite[10];
        for (int i = 0; i < 10; i++)
        {
            digit_sprites[i] = art(0.3f, 0.5f);
        }
        manager.m_score_text = make("Score", 0, 4.2f, main.transform).AddComponent<TextNumber>();
        // make set z to 0, so z is reset to 10 here. Under the camera at (0, 3, -10), local (0,
        // 4.2, 10) lands at world (0, 7.2, 0), in the plane of the game objects.
        manager.m_score_text.transform.localPosition = new Vector3(0, 4.2f, 10);
        manager.m_score_text.m_pool = digits;
        manager.m_score_text.m_text_sprites = digit_sprites;
        GameObject combo = make("Combo", 0, 0, main.transform);
        combo.transform.localPosition = new Vector3(2, 4.2f, 10);
        TextNumber combo_text = combo.AddComponent<TextNumber>();
        combo_text.m_pool = digits;
        combo_text.m_text_sprites = digit_sprites;
        GameObject combo_x = make("Combo X", 0, 0, main.transform);
        // The combo "X" sits 0.4 units left of the combo number at local x 2.
        combo_x.transform.localPosition = new Vector3(1.6f, 4.2f, 10);
        // ComboText gets the X sign's renderer, not the number.
        combo.AddComponent<ComboTrackerScript>().ComboText = sprite(combo_x, 0.3f, 0.3f);

        manager.m_tutorial = make("Tutorial", 1.2f, 7).AddComponent<TutorialController>();
        // The clip is 0.5 s long; the stub Animation stops playing once the clip's time passes
        // either end.
        manager.m_tutorial.gameObject.AddComponent<Animation>().AddClip("Tutorial Fade", 0.5f);
        sprite(manager.m_tutorial.gameObject, 1.5f, 0.5f);

        manager.m_spawn_script = buildSpawner();
        // The near-miss and combo pools each hold five copies of a text template.
        manager.m_nearmiss_pool = pool("Near Miss Pool", text(prefab("Near Miss Text"), "NEAR MISS!"), 5);
        manager.m_combo_pool = pool("Combo Pool", text(prefab("Combo Text"), "COMBO +1"), 5);
        GameObject missile = prefab("Missile");
        MissileScript missile_script = missile.AddComponent<MissileScript>();
        missile.AddComponent<Rigidbody2D>();
        sprite(missile, 0.3f, 0.15f);
        missile.AddComponent<Animator>();
        missile_script.m_particles = missile.AddComponent<ParticleSystem>();
        missile_script.m_particles.loop = true;
        // The collider is a 0.3 square, while the sprite is 0.3 by 0.15.
        missile.AddComponent<Collider2D>().size = new Vector2(0.3f, 0.3f);
        missile_script.m_max_speed = 6;
        missile_script.m_turning_clamp = 6;
        // At most five missiles are pooled.
        manager.m_missile_pool = pool("Missile Pool", missile, 5);

        manager.m_firework = prefab("Firework");
        FireworkController firework = manager.m_firework.AddComponent<FireworkController>();
        firework.m_max_life = new Vector2(0.6f, 1);
        firework.m_vel_x_limit = new Vector2(-1, 1);
        firework.m_vel_y_limit = new Vector2(2, 4);
        firework.m_vel_lifetime = new Vector3(0, -1, 0);
        firework.m_animator = manager.m_firework.AddComponent<Animator>();
        firework.m_launch_clip = new AudioClip();
        firework.m_detonate_clip = new AudioClip();
        manager.m_firework.AddComponent<AudioSource>();
        sprite(manager.m_firework, 0.3f, 0.3f);

        manager.m_rate = make("Rate Manager", 0, 0).AddComponent<RateManager>();
        manager.m_rate.m_bundle_id = "com.example.grapple";
        make("Share Sheet Manager", 0, 0).AddComponent<ShareSheetManager>();

        button<PlayButton>("Play Button", main, 0, -0.5f, 1.6f, 0.8f);
        button<SoundButton>("Sound Button", main, -1.8f, -3.3f, 0.8f, 0.8f);
        button<LeaderboardButton>("Leaderboard Button", main, -0.6f, -3.3f, 0.8f, 0.8f);
        button<AchievementButton>("Achievement Button", main, 0.6f, -3.3f, 0.8f, 0.8f);
        button<FacebookButton>("Facebook Button", main, 1.8f, -3.3f, 0.8f, 0.8f);

        GameObject card = make("Score Card", 0, 0, main.transform);
        ScoreCardScript card_script = card.AddComponent<ScoreCardScript>();
        // Start and running share y 12, so the card sits high above the view until the end state
        // moves it to y 1.8.
        card_script.m_start_screen_pos = card_script.m_running_pos = new Vector3(0, 12, 10);
        card_script.m_end_screen_pos = new Vector3(0, 1.8f, 10);
        card_script.m_smooth_time = 0.3f;
        foreach (string number in new[] { "ScoreNumber", "HighScoreNumber", "ComboNumber", "HighComboNumber" })
        {
            // Four empty TextMesh objects, one for each number on the card, are left blank for the
            // game to fill.
            text(make(number, 0, 0, card.transform), "");
        }
        // The nesting builds NewScore as a card child showing "NEW", with a Badge sprite below it;
        // the next line does the same for NewCombo.
        sprite(make("Badge", 0, 0, text(make("NewScore", 0, 0, card.transform), "NEW").transform), 0.5f, 0.3f);
        sprite(make("Badge", 0, 0, text(make("NewCombo", 0, 0, card.transform), "NEW").transform), 0.5f, 0.3f);

        LaserController laser = make("Laser", 6, 0).AddComponent<LaserController>();
        laser.m_node_sprite = art(0.3f, 0.3f);
        laser.m_lens_sprite = art(0.2f, 0.2f);
        laser.m_beam_sprite = art(1, 0.1f);
        // With width 0, sprite leaves the renderer with no sprite. The laser gets its art from the
        // three sprite fields above. The nodes sit at local x 0 and 2.
        laser.m_nodes = new[] { sprite(make("Node", 0, 0, laser.transform), 0, 0), sprite(make("Node", 2, 0, laser.transform), 0, 0) };
        // Each lens sits 0.2 inside its node, at x 0.2 and 1.8.
        laser.m_lenses = new[] { sprite(make("Lens", 0.2f, 0, laser.transform), 0, 0), sprite(make("Lens", 1.8f, 0, laser.transform), 0, 0) };
        // The one beam sits midway between the nodes, at x 1.
        laser.m_beams = new[] { sprite(make("Beam", 1, 0, laser.transform), 0, 0) };
    }

    private static PlayerController buildPlayer()
    {
        GameObject player = make("Player", 0, 0.17f, null, "Player");
        // The scale shrinks the collider too. Collider2D.bounds multiplies size (1, 1.2) by the
        // scale's absolute values, giving a box of 0.4 by 0.48.
        player.transform.localScale = new Vector3(0.4f, 0.4f, 1);
        PlayerController controller = player.AddComponent<PlayerController>();
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        controller.m_physicsBody = player.AddComponent<SoftBody2D>();
        controller.m_physicsBody.gravityScale = 1;
        player.AddComponent<Rigidbody2D>().mass = 10;
        player.AddComponent<Collider2D>().size = new Vector2(1, 1.2f);

        controller.m_character = make("Character", 0, 0, player.transform).transform;
        controller.m_body_renderer = sprite(make("Body", 0, 0, controller.m_character), 1, 1.2f);
        controller.m_arm_renderer = sprite(make("Arm", 0.2f, 0.14f, controller.m_character), 0.6f, 0.2f);
        // HookLoc and HookParticles are both children of the arm, 0.3 along it, so they follow its
        // rotation.
        GameObject hook_loc = make("HookLoc", 0.3f, 0, controller.m_arm_renderer.transform);
        hook_loc.AddComponent<LineRenderer>();
        hook_loc.AddComponent<ParticleSystem>().loop = true;
        GameObject gun = make("HookParticles", 0.3f, 0, controller.m_arm_renderer.transform);
        // This system does not loop, so the stub reports it not playing 0.3 s after Play.
        gun.AddComponent<ParticleSystem>().duration = 0.3f;
        gun.AddComponent<Renderer>();
        controller.m_jetpack_renderer = sprite(make("Jetpack", -0.4f, 0, controller.m_character), 0.4f, 0.8f);
        // The jetpack renderer starts inactive, and the shield on the next lines does too.
        controller.m_jetpack_renderer.gameObject.SetActive(false);
        controller.m_second_chance_renderer = sprite(make("Shield", 0, 0, player.transform), 1.6f, 1.6f);
        controller.m_second_chance_renderer.gameObject.SetActive(false);
        controller.m_jetpack_source = make("Jetpack Sound", 0, 0, player.transform).AddComponent<AudioSource>();
        controller.m_arms = new[] { art(0.6f, 0.2f), art(0.6f, 0.2f), art(0.6f, 0.2f), art(0.6f, 0.2f) };
        controller.m_fall_sound = new AudioClip();
        return controller;
    }

    private static SpawnScript buildSpawner()
    {
        SpawnScript spawner = make("Spawner", 0, 0).AddComponent<SpawnScript>();
        // Fifteen plain point hooks are pooled.
        spawner.m_hook_pool = pool("Hook Pool", hook<PointHookScript>("Hook"), 15);

        GameObject combo = hook<ComboHookScript>("Combo Hook");
        // Under the stub Animator, setting Ready to true queues a SendMessage of increaseCombo 0.3
        // s later. It is sent only if the hook is still active and Ready is still true then.
        combo.GetComponent<Animator>().AddEvent("Ready", "increaseCombo", 0.3f);
        GameObject jetpack = hook<JetpackHookScript>("Jetpack Hook");
        jetpack.GetComponent<JetpackHookScript>().m_jetpack_time = 3;
        GameObject missile = hook<MissileHookScript>("Missile Hook");
        missile.GetComponent<Animator>().AddEvent("Ready", "launchMissiles", 0.5f);
        missile.GetComponent<MissileHookScript>().m_deploy_points = new[]
        {
            make("Deploy Left", -0.3f, 0, missile.transform).transform,
            make("Deploy Right", 0.3f, 0, missile.transform).transform,
        };
        // The right deploy point is turned 180 degrees, so it faces the opposite way from the left
        // one.
        missile.GetComponent<MissileHookScript>().m_deploy_points[1].localEulerAngles = new Vector3(0, 0, 180);
        GameObject pulling = hook<PullingHookScript>("Pulling Hook");
        pulling.AddComponent<Rigidbody2D>();
        // connectedBody is left null; the stub joint's hold does nothing until a body is
        // connected.
        pulling.AddComponent<SpringJoint2D>().distance = 0.3f;
        PullingHookScript pull = pulling.GetComponent<PullingHookScript>();
        pull.m_pulling_time = 2;
        pull.m_pulling_speed = new Vector2(3, 6);
        pull.m_jet_sound = new AudioClip();
        pull.m_point_sound = new AudioClip();
        GameObject second_chance = hook<SecondChanceHookScript>("Second Chance Hook");
        spawner.m_special_hooks = new[]
        {
            pool("Combo Hook Pool", combo, 3), pool("Jetpack Hook Pool", jetpack, 3), pool("Missile Hook Pool", missile, 3),
            pool("Pulling Hook Pool", pulling, 3), pool("Second Chance Hook Pool", second_chance, 3),
        };
        // There is one weight per pool, in the same order as m_special_hooks, summing to 10.
        spawner.m_special_hook_weights = new float[] { 3, 2, 2, 2, 1 };
        spawner.SpecialHookChance = 0.2f;

        GameObject bomb = prefab("Bomb");
        bomb.tag = "Spikes";
        bomb.AddComponent<SpikeScript>();
        sprite(bomb, 0.6f, 0.6f);
        bomb.AddComponent<Animator>();
        bomb.AddComponent<AudioSource>();
        bomb.AddComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
        GameObject near_miss = make("NearMiss", 0, 0, bomb.transform);
        near_miss.AddComponent<NearMissScript>();
        // The NearMiss child's 1.6 box encloses the bomb's own 0.5 box.
        near_miss.AddComponent<Collider2D>().size = new Vector2(1.6f, 1.6f);
        near_miss.AddComponent<AudioSource>();
        spawner.m_spike_pool = pool("Bomb Pool", bomb, 15);
        // Each movement kind gets its own template with a SpikeScript already set up by bombKind.
        spawner.m_static_bomb = bombKind(prefab("Static Bomb"), SpikeScript.MovementType.STATIC);
        spawner.m_linear_bomb = bombKind(prefab("Linear Bomb"), SpikeScript.MovementType.LINEAR);
        spawner.m_circular_bomb = bombKind(prefab("Circular Bomb"), SpikeScript.MovementType.CIRCULAR);

        spawner.bundles = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            spawner.bundles[i] = prefab("Bundle " + i);
            // Bundle i has its hook at local y 0.6 times i, giving 0, 0.6 and 1.2.
            make("Hook", 0, 0.6f * i, spawner.bundles[i].transform).tag = "Hook";
            // The loop index is cast to the enum, so the three bundles get members with the values
            // 0, 1 and 2.
            bombKind(make("Bomb", 0.9f, -0.6f, spawner.bundles[i].transform), (SpikeScript.MovementType)i).tag = "Spikes";
        }
        spawner.m_speedup_line = prefab("Speed Up Line");
        for (int i = 0; i < 5; i++)
        {
            // Five children sit at x -2 to 2. Even indices are hooks at -2, 0 and 2; odd ones are
            // bombs tagged Spikes at -1 and 1.
            make(i % 2 == 0 ? "Hook" : "Bomb", -2 + i, 0, spawner.m_speedup_line.transform).tag = i % 2 == 0 ? "Hook" : "Spikes";
        }
        foreach (Transform child in spawner.m_speedup_line.transform)
        {
            if (child.tag == "Spikes")
            {
                // A second pass gives the two Spikes children a static SpikeScript, since the
                // first loop only made and tagged them.
                bombKind(child.gameObject, SpikeScript.MovementType.STATIC);
            }
        }
        spawner.m_side_buffer = 0.1f;
        // Six lanes give three bundle lanes, enough for the two or three bundles of a bundle row.
        spawner.MaxSpawns = 6;
        return spawner;
    }

    private static GameObject hook<T>(string name) where T : HookScript
    {
        GameObject hook = prefab(name);
        hook.tag = "Hook";
        // A child object named Hook is created and assigned to the script's Hook field.
        hook.AddComponent<T>().Hook = make("Hook", 0, 0, hook.transform);
        hook.AddComponent<Animator>();
        hook.AddComponent<AudioSource>();
        hook.AddComponent<SoftBody2D>().gravityScale = 1;
        hook.AddComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
        sprite(hook, 0.5f, 0.5f);
        GameObject particle = make("Particle", 0, 0, hook.transform);
        particle.AddComponent<ParticleSystem>().duration = 0.5f;
        // The particle child's 1.2 box is wider than the hook's own 0.5 box.
        particle.AddComponent<Collider2D>().size = new Vector2(1.2f, 1.2f);
        return hook;
    }

    private static SpikeScript bombKind(GameObject template, SpikeScript.MovementType type)
    {
        SpikeScript bomb = template.AddComponent<SpikeScript>();
        bomb.m_move_type = type;
        // Circular bombs get radius 0.5 and the other kinds 1. Static bombs get move factor 0 and
        // the others 0.5.
        bomb.m_radius = type == SpikeScript.MovementType.CIRCULAR ? 0.5f : 1;
        bomb.m_move_factor = type == SpikeScript.MovementType.STATIC ? 0 : 0.5f;
        return bomb;
    }

    private static void button<T>(string name, GameObject main, float x, float y, float width, float height) where T : MenuButton
    {
        GameObject button = make(name, 0, 0, main.transform);
        T script = button.AddComponent<T>();
        // The pressed sprite is 90 percent as tall; a 0.8 tall button gets a 0.72 tall down
        // sprite.
        Sprite up = art(width, height), down = art(width, height * 0.9f);
        foreach (string field in new[] { "Up", "OnSpriteUp", "OffSpriteUp" })
        {
            // GetField finds only public instance fields here. Names a button type lacks return
            // null and are skipped, so each type gets only the fields it declares.
            typeof(T).GetField(field)?.SetValue(script, up);
        }
        foreach (string field in new[] { "Down", "OnSpriteDown", "OffSpriteDown" })
        {
            typeof(T).GetField(field)?.SetValue(script, down);
        }
        sprite(button, width, height).sprite = up;
        button.AddComponent<Collider2D>().size = new Vector2(width, height);
        GameStatePosition position = button.AddComponent<GameStatePosition>();
        position.m_start_screen_pos = position.m_end_screen_pos = new Vector3(x, y, 10);
        // The button shows at (x, y) at start and end and drops 8 units while running. For
        // example, the play button goes from (0, -0.5) to (0, -8.5).
        position.m_running_pos = new Vector3(x, y - 8, 10);
        position.m_smooth_time = 0.3f;
    }

    private static GameObject text(GameObject go, string value)
    {
        go.AddComponent<TextMesh>().text = value;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    private static ObjectPool pool(string name, GameObject template, int amount)
    {
        ObjectPool pool = make(name, 0, 0).AddComponent<ObjectPool>();
        pool.m_object = template;
        pool.m_pool_amount = amount;
        return pool;
    }

    private static GameObject prefab(string name)
    {
        // The object returned by Engine.MakePrefab is used, not the one passed in.
        return Engine.MakePrefab(new GameObject(name));
    }

    /// <summary>The one helper that makes an object: named, tagged, placed under a parent.</summary>
    private static GameObject make(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        // The parent is set before the local position, so x and y are relative to the parent; z is
        // always 0.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    private static SpriteRenderer sprite(GameObject go, float width, float height)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        // A width of zero or less leaves the renderer with no sprite.
        renderer.sprite = width > 0 ? art(width, height) : null;
        return renderer;
    }

    /// <summary>A blank placeholder sprite of this size in world units.</summary>
    private static Sprite art(float width, float height)
    {
        // The texture uses 100 pixels per world unit, and Sprite.Create below uses the same factor
        // with a centred pivot. A 2 by 1 request makes a 200 by 100 texture that covers 2 by 1
        // units.
        Texture2D texture = new Texture2D((int)(width * 100), (int)(height * 100));
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
    }

    private static void set(object target, string field, object value)
    {
        // Only non-public instance fields are searched, on the target's runtime type.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
