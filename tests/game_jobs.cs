/*
 * Checks the tornado game's jobs by building the Game scene with game_scene.build and driving it
 * with Engine.step, direct calls on tornado_controller and trigger messages. xUnit makes a new
 * instance for each test, so the constructor loads a fresh scene every time, while statics such as
 * PlayerPrefs, Input, Time.timeScale and the Random seed carry over between tests. Most tests call
 * play to reach GO, set a field or send a contact, step frames, then assert on fields, texts,
 * panels and the rig's transform. printed captures console output to show which ad call ran.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// One short test a job, each through the start's Game scene and the engine's loop, then the rules
/// and branches those jobs rest on.
/// </summary>
public class game_jobs
{
    tornado_controller game;
    /// <summary>
    /// The camera object is also controller_parent, so this is the transform that steering and the
    /// power bands change.
    /// </summary>
    Transform rig => game.camera.transform;
    float speed => game.controller_parent.GetComponent<camera_controller>().speed;

    /// <summary>
    /// Runs before each test, giving each test its own Game scene.
    /// </summary>
    public game_jobs() { load(); }

    void load()
    {
        Engine.scenes["Game"] = game_scene.build;
        SceneManager.LoadScene("Game");
        // One step runs every Start, so the home screen is set up before any test acts.
        Engine.step(0.25f);
        // Read after LoadScene, since the scan returns the controller of the scene just built.
        game = game_scene.game;
    }

    // What runs prints, such as the ads the stand-in would show.
    static string printed(Action run)
    {
        var console = Console.Out;
        var log = new System.IO.StringWriter();
        Console.SetOut(log);
        // The finally restores the console even when run throws, so a failing call doesn't leave
        // later output captured.
        try { run(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    GameObject find(string name) => Engine.objects.First(o => o.name == name);

    // Starts a game and plays the countdown to GO.
    void play()
    {
        game.start_game();
        // Four seconds, that is sixteen steps, cover the ticks 3, 2, 1 and GO, after which
        // steering is enabled.
        game_scene.frames(4);
    }

    // Holds the screen at its top right corner.
    void hold(bool held)
    {
        // Holding at (1080, 1920) puts the touch 540 px right of and 960 px above the centre, so
        // the rig moves along (1080, 0, 1920).
        Input.mousePosition = new Vector3(Screen.width, Screen.height, 0);
        Input.touching = held;
    }

    [Fact]
    public void home_screen()
    {
        // Saved before the reload so that the new scene's Start can read it into the name field.
        PlayerPrefs.SetString("player_name", "Ada");
        // The banner request is printed during the load, so the load itself is captured.
        Assert.Contains("banner", printed(load));
        Assert.True(game.start_panel.activeSelf && game.home_ai_tornado.activeSelf);
        Assert.False(game.AI_objects.activeSelf);
        Assert.False(game.controller_parent.GetComponent<camera_controller>().enabled);
        Assert.Equal("Ada", game.player_name_txt.text);
        Assert.Contains(game.pos, p => p.position.x == rig.position.x && p.position.z == rig.position.z);
    }

    [Fact]
    public void start_game_counts_down_to_go()
    {
        game.score = 5;
        game.player_name_txt.text = "Ada";
        game.start_game();
        Assert.Equal("Ada", PlayerPrefs.GetString("player_name"));
        Assert.True(game.AI_objects.activeSelf && game.player_panel.activeSelf);
        Assert.False(game.start_panel.activeSelf);
        // The score set beforehand shows that start_game zeroes it.
        Assert.Equal(0, game.score);
        var played = game.countdown_txt.GetComponent<Animation>().played;
        foreach (var tick in new[] { "3", "2", "1", "GO" })
        {
            Assert.False(game.controller_parent.GetComponent<camera_controller>().enabled);
            game_scene.frames(1);
            Assert.Equal(tick, game.countdown_txt.text);
            Assert.Equal("countdown_anim", played.Last());
        }
        // One animation play per tick, four in all.
        Assert.Equal(4, played.Count);
        Assert.True(game.controller_parent.GetComponent<camera_controller>().enabled);
    }

    [Fact]
    public void an_empty_name_is_saved_as_player()
    {
        PlayerPrefs.SetString("player_name", "Ada");
        game.player_name_txt.text = "";
        game.start_game();
        Assert.Equal("Player", PlayerPrefs.GetString("player_name"));
    }

    [Fact]
    public void steering_moves_the_rig_toward_the_touch()
    {
        // Power 60 falls in the band with speed 19, so one second of holding moves the rig 19
        // units.
        game.toronado_power = 60;
        play();
        var start = rig.position;
        hold(true);
        game_scene.frames(1);
        hold(false);
        var moved = rig.position - start;
        Assert.Equal(19, moved.magnitude, 3);
        // Within 0.1 degree of the direction from the screen centre to the top-right corner.
        Assert.InRange(Vector3.Angle(moved, new Vector3(Screen.width, 0, Screen.height)), 0, 0.1f);
    }

    [Fact]
    public void steering_does_nothing_before_go_or_while_released()
    {
        var start = rig.position;
        hold(true);
        // The screen is held through the whole countdown; the rig must not move before GO.
        play();
        hold(false);
        Assert.Equal(start, rig.position);
        game_scene.frames(1);
        Assert.Equal(start, rig.position);
    }

    [Fact]
    public void health_drains_after_four_seconds()
    {
        play();
        Assert.Equal(100, game.toronado_health);
        game_scene.frames(1);
        Assert.Equal(96, game.toronado_health);
        Engine.step(0.25f);
        // The bar is checked one step after health changes, so it follows the health value from
        // the frame before.
        Assert.Equal(0.96f, game.health_bar.fillAmount, 4);
    }

    [Fact]
    public void pickups_raise_score_health_and_power()
    {
        game.toronado_health = 40;
        // Each of the ten pickups must raise health by 5 to reach 90 from 40.
        var pickups = Engine.objects.Where(o => o.tag == "pickup").Take(10).ToList();
        pickups.ForEach(game_scene.touch);
        Engine.step(0.25f);
        Assert.Equal("10", game.score_txt.text);
        Assert.Equal(90, game.toronado_health);
        Assert.Equal(15, game.toronado_power);
        // Every touched pickup is deactivated.
        Assert.All(pickups, p => Assert.False(p.activeSelf));
    }

    [Fact]
    public void health_and_power_are_capped_and_every_tenth_pickup_raises_power()
    {
        game.toronado_health = 98;
        for (int i = 0; i < 9; i++)
            game.update_health();
        Assert.Equal(100, game.toronado_health);
        Assert.Equal(10, game.toronado_power);
        // One more call from 248 stops at the cap of 250.
        game.toronado_power = 248;
        game.update_health();
        Assert.Equal(250, game.toronado_power);
    }

    [Theory]
    [InlineData(10, 8, 1f, 17, 0)]
    [InlineData(60, 10, 1.2f, 19, 0)]
    [InlineData(120, 12, 1.4f, 21, 0)]
    [InlineData(160, 14, 1.6f, 23, 24)]
    [InlineData(230, 16, 1.8f, 25, 24)]
    public void power_bands_set_height_scale_and_speed(float power, float height, float scale, float band_speed, float sprite_z)
    {
        game.toronado_power = power;
        // One step lets Update apply the band for the new power.
        Engine.step(0.25f);
        Assert.Equal(height, rig.position.y);
        Assert.Equal(new Vector3(scale, scale, 1), rig.localScale);
        Assert.Equal(band_speed, speed);
        Assert.Equal(sprite_z, game.tornado_sprite.transform.localPosition.z);
        // The power text is the number followed by "/NPS".
        Assert.Equal(power + "/NPS", game.power_txt.text);
    }

    [Fact]
    public void the_top_band_stays_once_applied()
    {
        game.toronado_power = 230;
        Engine.step(0.25f);
        // Dropping back to 10 after the top band leaves the top band's height and speed in place.
        game.toronado_power = 10;
        Engine.step(0.25f);
        Assert.Equal(16, rig.position.y);
        Assert.Equal(25, speed);
    }

    [Theory]
    [InlineData("left_x", 1, 0)]
    [InlineData("right_x", -1, 0)]
    [InlineData("up_z", 0, 1)]
    [InlineData("down_z", 0, -1)]
    public void walls_push_the_rig_back_on_enter_and_stay(string wall, float dx, float dz)
    {
        var start = rig.position;
        var other = find(wall).GetComponent<Collider>();
        // Enter and stay are both sent and together move the rig two units away from the wall.
        game.gameObject.SendMessage("OnTriggerEnter", other);
        game.gameObject.SendMessage("OnTriggerStay", other);
        Assert.Equal(start + new Vector3(dx, 0, dz) * 2, rig.position);
    }

    [Fact]
    public void contacts_with_other_tags_change_nothing()
    {
        var start = rig.position;
        // The object has a wall's name but the default tag, so only the tag decides what a contact
        // does.
        var other = new GameObject("left_x").AddComponent<Collider>();
        game.gameObject.SendMessage("OnTriggerEnter", other);
        game.gameObject.SendMessage("OnTriggerStay", other);
        Assert.Equal(start, rig.position);
        Assert.Equal(0, game.score);
    }

    [Fact]
    public void pause_halts_the_drain_until_resumed()
    {
        play();
        // Pausing prints the interstitial ad call.
        Assert.Contains("interstitial", printed(game.pause_game));
        Assert.True(game.pause_panel.activeSelf);
        // Three seconds of frames pass without any drain, then one second after resuming drains 4.
        game_scene.frames(3);
        Assert.Equal(100, game.toronado_health);
        game.resume_game();
        Assert.False(game.pause_panel.activeSelf);
        game_scene.frames(1);
        Assert.Equal(96, game.toronado_health);
    }

    [Fact]
    public void game_over_shows_the_score_board()
    {
        game.player_name_txt.text = "Ada";
        play();
        game.score = 150;
        game.toronado_health = 0;
        // Seeding Random fixes the rivals' scores, so the board is the same on every run.
        UnityEngine.Random.InitState(2);
        Assert.Contains("reward based video", printed(() => Engine.step(0.25f)));
        Assert.True(game.end_panel.activeSelf);
        Assert.False(game.player_panel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        // With that seed the board reads 190, 170, 150, 135, and the player's 150 is the third
        // row.
        Assert.Equal("190\n170\n150\n135\n", game.end_score_txt.text);
        Assert.Equal("Ada", game.end_name_txt.text.Split('\n')[2]);
    }

    [Fact]
    public void a_score_of_100_or_less_puts_all_three_rivals_above()
    {
        game.score = 100;
        game.toronado_health = 0;
        Engine.step(0.25f);
        // A score of 100 sits below rivals of 160, 140 and 120.
        Assert.Equal("160\n140\n120\n100\n", game.end_score_txt.text);
    }

    [Fact]
    public void home_loads_the_scene_afresh_with_the_saved_name()
    {
        game.player_name_txt.text = "Ada";
        play();
        var old = game;
        old.show_home_panel();
        // The loading panel shows at once; the new scene is built only on the next step.
        Assert.True(old.loading_panel.activeSelf);
        Engine.step(0.25f);
        // The field still holds the old controller, so it is fetched again after the reload.
        game = game_scene.game;
        Assert.NotSame(old, game);
        Assert.True(game.start_panel.activeSelf);
        Assert.Equal("Ada", game.player_name_txt.text);
    }

    [Fact]
    public void reset_zeroes_the_score_and_sets_power_30()
    {
        game.score = 7;
        game.reset_game();
        Assert.Equal(0, game.score);
        Assert.Equal(30, game.toronado_power);
    }

    [Fact]
    public void quit_quits_the_application()
    {
        bool quit = false;
        Action on_quit = () => quit = true;
        // The handler is removed after the call so later quits in other tests don't change this
        // test's local.
        Application.quitting += on_quit;
        Assert.Contains("interstitial", printed(game.quit_game));
        Application.quitting -= on_quit;
        Assert.True(quit);
    }

    [Fact]
    public void the_billboard_faces_the_main_camera()
    {
        var billboard = find("billboard").transform;
        // The rig moves off to one side and up, and one step must turn the billboard toward it.
        rig.position = new Vector3(30, 12, -5);
        Engine.step(0.25f);
        Assert.InRange(Vector3.Angle(billboard.forward, rig.position - billboard.position), 0, 0.5f);
    }
}
