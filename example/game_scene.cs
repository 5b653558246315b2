/*
 * Builds the Game scene object by object and plays one scripted session through the engine loop,
 * printing a status line after each stage. build creates every object through the GameObject
 * constructor, which adds it to Engine.objects, and Main registers build in the scene table so
 * that LoadScene clears the old objects and calls it. The game property finds the
 * tornado_controller by scanning those objects, so after a reload it returns the new controller.
 * Time moves only through Engine.step, here in 0.25 s steps, and frames repeats those steps to
 * cover whole seconds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part. Builds the Game scene as the editor's inspector wires it,
/// then plays one session with the first argument as the typed name, printing what the screen shows.
/// </summary>
public static class game_scene
{
    /// <summary>
    /// The new GameObject adds itself to Engine.objects, so the object is in the scene before the
    /// component is returned.
    /// </summary>
    static T add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Panels start inactive, so show lists one only after the game activates it; start_panel is
    /// made directly so that it starts active.
    /// </summary>
    static GameObject panel(string name)
    {
        var p = new GameObject(name);
        p.SetActive(false);
        return p;
    }

    public static void build()
    {
        // Each field below is set the way the editor's inspector would wire it, before the first
        // Engine.step runs any Start.
        var game = add<tornado_controller>("tornado");
        // Each spawn point is its own object holding only a position; the test home_screen expects
        // the rig to start over one of them in x and z.
        game.pos = new[] { new Vector3(-40, 0, 25), new Vector3(30, 0, 60), new Vector3(55, 0, -35) }
            .Select(at => { var t = new GameObject("spawn").transform; t.position = at; return t; }).ToArray();
        game.health_bar = add<Image>("health_bar");
        game.score_txt = add<Text>("score_txt");
        game.end_name_txt = add<Text>("end_name_txt");
        game.end_score_txt = add<Text>("end_score_txt");
        game.countdown_txt = add<Text>("countdown_txt");
        game.countdown_txt.gameObject.AddComponent<Animation>();
        game.power_txt = add<Text>("power_txt");
        game.player_name_txt = add<InputField>("player_name_txt");
        game.start_panel = new GameObject("start_panel");
        game.end_panel = panel("end_panel");
        game.loading_panel = panel("loading_panel");
        game.pause_panel = panel("pause_panel");
        game.player_panel = panel("player_panel");
        // The camera rig is the Main Camera, which the billboard faces.
        var rig = add<camera_controller>("Main Camera").gameObject;
        rig.tag = "MainCamera";
        rig.transform.position = new Vector3(0, 8, 0);
        // The steering script and the camera share one object, so moving controller_parent moves
        // the camera that show reports.
        game.controller_parent = game.camera = rig;
        game.home_ai_tornado = new GameObject("home_ai_tornado");
        game.AI_objects = new GameObject("AI_objects");
        game.tornado_sprite = new GameObject("tornado_sprite");
        game.toronda_particle = add<ParticleSystem>("toronda_particle").gameObject;
        game.toronda_particle.AddComponent<Renderer>();
        game.toronda_particle.AddComponent<tornado_script>();
        add<tornado_lookout>("billboard");
        add<check_rot>("check_rot").obj = game.gameObject;
        // The walls are found by tag, not by name, when contacts are handled; the test
        // contacts_with_other_tags_change_nothing sends an untagged left_x and nothing moves.
        foreach (var name in new[] { "left_x", "right_x", "up_z", "down_z" })
            add<Collider>(name).gameObject.tag = "wall";
        // Twelve pickups are made, so the ten that Main touches leave two in the scene.
        for (int i = 0; i < 12; i++)
            add<Collider>("pickup").gameObject.tag = "pickup";
    }

    /// <summary>
    /// First throws if no object holds a tornado_controller, for example before any scene has
    /// loaded.
    /// </summary>
    public static tornado_controller game => Engine.objects.Select(o => o.GetComponent<tornado_controller>()).First(g => g != null);

    public static void frames(float seconds)
    {
        // Steps 0.25 s while t is below seconds, so frames(1) runs four steps (t = 0, 0.25, 0.5,
        // 0.75) and frames(3) runs twelve.
        for (float t = 0; t < seconds; t += 0.25f)
            Engine.step(0.25f);
    }

    /// <summary>
    /// SendMessage calls OnTriggerEnter on every script of the controller's object, passing the
    /// other object's Collider, which is null if it has none.
    /// </summary>
    public static void touch(GameObject other) { game.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>()); }

    static void show(string step)
    {
        var g = game;
        // Only active objects whose names end in "panel" are listed, in creation order.
        var panels = Engine.objects.Where(o => o.activeSelf && o.name.EndsWith("panel")).Select(o => o.name);
        Console.WriteLine($"== {step}\n   panels: {string.Join(", ", panels)}; name field: '{g.player_name_txt.text}'; countdown: '{g.countdown_txt.text}'; " +
            $"score: {g.score_txt.text}; power: {g.power_txt.text}; health bar: {g.health_bar.fillAmount}; rig at {g.camera.transform.position}");
    }

    public static void Main(string[] args)
    {
        Engine.scenes["Game"] = build;
        Application.quitting += () => Console.WriteLine("== the game quits");
        // LoadScene empties Engine.objects and the coroutine list, then calls build.
        SceneManager.LoadScene("Game");
        // The first step runs every Start before any Update.
        Engine.step(0.25f);
        show("home screen");

        // With no argument the name field is empty; the test an_empty_name_is_saved_as_player
        // expects "Player" to be saved in that case.
        game.player_name_txt.text = args.FirstOrDefault() ?? "";
        game.start_game();
        show("name typed, start pressed");
        // Four one-second waits, during which the test start_game_counts_down_to_go expects the
        // ticks 3, 2, 1 and GO.
        for (int i = 0; i < 4; i++)
        {
            frames(1);
            show("countdown, a second later");
        }

        // At (810, 960) the touch is 270 px right of centre and level with it, so the steering
        // direction normalizes to +x.
        Input.mousePosition = new Vector3(Screen.width * 0.75f, Screen.height / 2f, 0);
        Input.touching = true;
        frames(1);
        Input.touching = false;
        show("screen held right of the centre for a second");

        // ToList takes a snapshot, so the list being walked is not the one that changes during the
        // touches.
        foreach (var pickup in Engine.objects.Where(o => o.tag == "pickup").Take(10).ToList())
            touch(pickup);
        Engine.step(0.25f);
        show("ten pickups touched");

        touch(Engine.objects.First(o => o.name == "left_x"));
        show("wall left_x touched, the rig pushed along +x");

        game.pause_game();
        Engine.step(0.25f);
        show("paused");
        frames(3);
        show("3 s later, still paused");
        game.resume_game();
        Engine.step(0.25f);
        show("resumed");

        // Loops until the end panel shows, one 0.25 s step at a time.
        while (!game.end_panel.activeSelf)
            Engine.step(0.25f);
        show("health drained to 0");
        // Each text ends in a newline, so Split gives five entries, the last empty; only the first
        // four are printed.
        var names = game.end_name_txt.text.Split('\n');
        var scores = game.end_score_txt.text.Split('\n');
        for (int i = 0; i < 4; i++)
            Console.WriteLine($"   {names[i],-8} {scores[i]}");

        // The fresh scene is built on the next step, which is why one step follows before show.
        game.show_home_panel();
        Engine.step(0.25f);
        show("home pressed, the scene loaded afresh");

        game.quit_game();
    }
}
