/*
 * Builds the shared layout of build indices 2 and 3 in code. Level creates the floor and ceiling,
 * the player rig, world controllers, hiding places, doors, keycards, throwables, the radio and the
 * end-of-level objects, then hands on to Enemies and LevelUI. Every object comes from Make or Box,
 * and every component comes from Add. Add writes its name/value pairs by reflection through
 * Program.Set, so each name must match a member of that component. One echo prefab, made first, is
 * passed to every Echo call. The player and the keycards array are passed on, so both must exist
 * before Enemies and LevelUI run.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>
/// Levels 1 and 2. The floor's top is at y = -0.36 (the player stands at y 0.4), a ceiling at 2.5.
/// The player's stations lie along z = 3 at the x named below; the enemies' ground is around x = 100.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Each call builds a new Material on a new "Standard" shader, so no two objects share a
    /// material instance and changing one glow leaves the others alone.
    /// </summary>
    static Material Glow(string name) => new Material(new Shader("Standard")) { name = name };

    /// <summary>
    /// The collider is centred on the object with full extents sx, sy, sz, so (x, y, z) is the
    /// box's middle: a door at y 1.1 with height 3 spans y -0.4 to 2.6.
    /// </summary>
    static GameObject Box(string name, GameObject parent, float x, float y, float z, float sx, float sy, float sz, string tag = "Untagged", bool trigger = false, int layer = 0)
    {
        GameObject g = Make(name, parent, x, y, z, tag, layer);
        Add<BoxCollider>(g, "size", new Vector3(sx, sy, sz), "isTrigger", trigger);
        return g;
    }

    /// <summary>A Locatable lit by echoes, with the renderer its Start reads.</summary>
    static Locatable Lit(GameObject g, bool multi = false)
    {
        // With multi set, g itself gets no renderer; the locker, the only multi caller here,
        // carries its meshes on its Locker Door and Locker Body children instead.
        if (!multi) Add<MeshRenderer>(g, "sharedMaterial", Glow(g.name));
        return Add<Locatable>(g, "glow", Glow("Glow"), "color", new Color(0.2f, 0.6f, 1f), "multiGlow", multi);
    }

    static void Level()
    {
        // Built once per scene; Level, Enemies and the Echo helper all hand this same object to
        // EchoAttributes.echo.
        GameObject echo = EchoPrefab();
        Box("Floor", null, 0, -0.86f, 0, 400, 1, 400);
        Box("Ceiling", null, 0, 3, 0, 400, 1, 400);

        GameObject player = Make("Player", tag: "Player", layer: 8);
        var movement = Add<PlayerMovement>(player, "defaultSpeed", 2f, "echoAvailable", 1f, "taps", new[] { Clip("tap") }, "hurtSFX", Clip("hurt"),
            "sprintSFX", Clip("sprint"), "caughtSFX", Clip("caught"), "ringSFX", Clip("ring"), "footstepSFX", Clip("footstep"));
        Add<Rigidbody>(player);
        Add<CapsuleCollider>(player, "height", 1.5f, "radius", 0.3f);
        // Set directly rather than through Echo, so it uses the "Tap" glow material and leaves
        // destroyOnTimer, fadeSpeed and alertable at the component's own defaults.
        Add<EchoAttributes>(player, "echo", echo, "echoColour", Glow("Tap"), "echoSpeed", 10f, "echoRange", 10f, "destroyAfter", 3f, "destroyOnRange", true, "ignoreLayer", true);
        // Make sets the world position after parenting, so children here repeat absolute
        // coordinates; the camera is at y 1.4 because the player sits at the origin.
        GameObject cam = Make("Main Camera", player, 0, 1.4f, 0);
        Add<Camera>(cam);
        Add<Blur>(cam).enabled = false;
        GameObject grab = Make("Grab Cutscene", cam, 0, 1.4f, 1);
        Add<Animator>(Make("Grabber", grab, 0, 1.4f, 1));
        grab.SetActive(false);
        Add<MeshRenderer>(Make("Body", player, 0, 0.4f, 0));
        Echo(Make("Footsteps", player, 0, -0.3f, 0), echo, 3.35f, 3.1f).ignoreLayer = true;
        Make("Inventory", player);
        GameObject lean = Make("Lean", player);
        foreach (string side in new[] { "Lean Left", "Lean Right" })
        {
            GameObject leanCam = Make(side, lean, side == "Lean Left" ? -0.5f : 0.5f, 1.4f, 0);
            Add<Camera>(leanCam);
            leanCam.SetActive(false);
        }
        GameObject mic = Make("Player Microphone", player, 0, 1.4f, 0);
        Echo(mic, echo, 10, 1).ignoreLayer = true;
        Add<MicrophoneInput>(mic);

        GameObject world = Make("World");
        GameObject light = Make("Light");
        light.SetActive(false);
        Add<WorldManipulation>(world, "light", light);
        Add<AutoMobileShaderSwitch>(world);
        Add<Cleanup>(world);

        // Hiding places: a locker set at x = -10 and a table set at x = -20.
        GameObject lockerSet = Make("Locker Set");
        Make("Inside View", lockerSet, -10, 1.4f, 3).SetActive(false);
        Make("Exit Point", lockerSet, -10, 0.4f, 1.5f);
        GameObject locker = Box("Locker", lockerSet, -10, 0.6f, 3, 1, 2, 1, "Locker");
        Add<MeshRenderer>(Make("Locker Door", locker, -10, 0.6f, 2.5f), "sharedMaterial", Glow("Locker Door"));
        Add<MeshRenderer>(Make("Locker Body", locker, -10, 0.6f, 3), "sharedMaterial", Glow("Locker Body"));
        Add<Locker>(locker);
        Lit(locker, true);
        Echo(locker, echo, 5, 4, Clip("locker"));
        // A trigger 1.5 to the left of the locker, tagged "Check" on layer 2; the table's check
        // box keeps the same offset at x -21.5.
        Box("Check Locker", lockerSet, -11.5f, 0.4f, 3, 1, 1.5f, 1, "Check", true, 2);
        GameObject tableSet = Make("Table Set");
        Add<Table>(Box("Table", tableSet, -20, 0.6f, 3, 2, 0.2f, 2, "Table"));
        Box("Check Table", tableSet, -21.5f, 0.4f, 3, 1, 1.5f, 1, "Check", true, 2);

        // Doors at x = 10 (plain), 14 (keycard 1) and 18 (the Exit Door, keycard 2).
        foreach (var (name, x, card) in new[] { ("Door", 10f, -1), ("Keycard Door", 14f, 1), ("Exit Door", 18f, 2) })
        {
            GameObject door = Box(name, null, x, 1.1f, 3, 2, 3, 0.2f, "Door");
            Add<MeshRenderer>(Make("Door Mesh", door, x, 1.1f, 3), "sharedMaterial", Glow("Door"));
            // Half the door's width of 2 to its left: the door at x 10 gets its hinge at x 9.
            Make("Hinge", door, x - 1, 1.1f, 3);
            // card -1 gives keycard false and keycardNo Math.Max(-1, 0) = 0; cards 1 and 2 give
            // keycard true with that number.
            Add<Door>(door, "openSfx", Clip("door open"), "closeSfx", Clip("door close"), "denySfx", Clip("door deny"), "keycard", card > 0, "keycardNo", Math.Max(card, 0));
            Add<Locatable>(door, "glow", Glow("Glow"), "color", new Color(0.2f, 0.6f, 1f));
            Echo(door, echo, 5, 4);
        }

        // Keycards 0 (far), 1 at x = 22 and 2 at x = 24, at eye height.
        GameObject[] keycards = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Index i is also the Keycard number: i 0 goes to (5, 1.4, -20), i 1 to (22, 1.4, 2)
            // and i 2 to (24, 1.4, 2). The array keeps that order when LevelUI passes it to
            // LevelManager.
            keycards[i] = Box("Keycard " + i, null, i == 0 ? 5 : 20 + 2 * i, 1.4f, i == 0 ? -20 : 2, 0.3f, 0.3f, 0.3f, "Key", true);
            Add<Keycard>(keycards[i], "number", i, "clip", Clip("keycard"));
            Lit(keycards[i]);
        }
        Add<Checkpoint>(Box("Checkpoint", null, 30, 0.4f, 3, 2, 2, 1, trigger: true), "checkNumber", 2);
        // Objective 1 matches the second entry of the objectives array that LevelUI gives
        // TypeWriterText, which indexes that array with the PlayerPrefs value "CurrentObjective".
        Add<ObjectiveUpdate>(Box("Objective Pickup", null, 34, 0.4f, 3, 2, 2, 1, trigger: true), "objective", 1);

        // Things to grab at x = 38 and 42, on shelves; an obstacle at x = 35.5; the radio at x = 46.
        foreach (var (name, x) in new[] { ("Crate", 38f), ("Noisemaker", 42f) })
        {
            // The shelf is 1.5 tall and centred at 0.4, so its top is at 1.15; the 1-unit item
            // centred at 1.66 has its bottom at 1.16, just above it.
            Box(name + " Shelf", null, x, 0.4f, 2.5f, 1, 1.5f, 1);
            GameObject thing = Box(name, null, x, 1.66f, 2.5f, 1, 1, 1, name == "Crate" ? "Grabbable" : "Noisemaker");
            Add<Rigidbody>(thing);
            Add<Grabbable>(thing, "throwForce", 300f);
            Lit(thing);
            Echo(thing, echo, 8, 0, alertable: true);
            Add<ObjectEcho>(thing, "useDrop", name == "Crate", "clip", Clip("impact")).enabled = name == "Crate";
            // Only the Noisemaker goes on from here: it gets a disabled AudioSource, the
            // Noisemaker script and a child Speaker emitter with range 6. Its ObjectEcho above
            // stays disabled.
            if (name == "Crate") continue;
            Add<AudioSource>(thing).enabled = false;
            Add<Noisemaker>(thing);
            Echo(Make("Speaker", thing, x, 1.66f, 2.5f), echo, 8, 6, alertable: true);
        }
        Box("Obstacle", null, 35.5f, 1.4f, 1.5f, 1, 2, 1, "Obstacle", true);
        GameObject radio = Box("Radio", null, 46, 0.4f, 3, 1, 3, 1, "Radio", true);
        Add<AudioSource>(radio).enabled = false;
        Add<ObjectEcho>(radio, "spawnCont", true, "spawnTimer", 2f).enabled = false;
        Add<Radio>(radio);
        Lit(radio);
        Echo(radio, echo, 6, 6);

        // The end of the level: the elevator at x = 50, the goal at 54, a sign at 58 and a way out at 62.
        GameObject elevator = Box("Elevator", null, 50, 1.1f, 3, 2, 3, 0.2f, "Finish");
        Add<Elevator>(elevator, "clip", Clip("elevator", 3));
        Lit(elevator);
        GameObject sign = Box("Sign", null, 58, 1, 3, 1, 1, 0.2f, trigger: true);
        Add<MeshRenderer>(sign).enabled = false;
        Add<ShowText>(sign, "visibleTime", 2f, "spr", Add<SpriteRenderer>(Make("Sign Sprite", sign, 58, 1, 3), "enabled", false));
        Add<LoadScenes>(Box("Level Exit", null, 62, 0.4f, 3, 2, 2, 1, trigger: true), "loadScene", 0);

        // Scenery and switches.
        Add<MoveAndRotate>(Make("Mover", null, 0, 5, 40), "movementVector", new Vector3(0.01f, 0, 0), "rotationVector", new Vector3(0, 1, 0), "runTimer", 2f, "useScale", true, "scale", 2f);
        Add<RotateTest>(Make("Rotator", null, 0, 5, 45), "rotation", Quaternion.Euler(0, 90, 0));
        Add<FollowTarget>(Make("Map Camera"), "target", player.transform);
        Add<ForcedReset>(Make("Reset"));
        GameObject checkEcho = Make("Check Echo", null, 0, 0.4f, -10);
        Echo(checkEcho, echo, 5, 4);
        Add<CheckEcho>(checkEcho);
        GameObject awake = Make("Awake Echo", null, 0, 0.4f, -12);
        Echo(awake, echo, 5, 4);
        Add<AwakeEcho>(awake);

        Enemies(echo, player);
        LevelUI(player, keycards);
    }

    /// <summary>Two enemies on their own ground, one posted, and the AlertManager listing both. Each enemy's
    /// vision trigger (layer 10) and the Location markers (layer 11) never meet, as the project's physics settings keep them;
    /// the markers lie on the navmesh (y = 0), under the enemies' line of sight.</summary>
    static void Enemies(GameObject echo, GameObject player)
    {
        // Turns off contacts between the vision boxes on layer 10 and the Location markers on
        // layer 11 for the whole physics world, not only for these objects.
        Physics.IgnoreLayerCollision(10, 11, true);
        var distances = new PointDistance[2];
        for (int i = 0; i < 2; i++)
        {
            float x = 100 + 20 * i;
            GameObject enemy = Make("Enemy " + (i + 1), null, x, 0.4f, 0, layer: 2);
            GameObject feet = Make("Feet", enemy, x, -0.3f, 0);
            Echo(feet, echo, 3, 3, alertable: false);
            GameObject model = Make("Model", Make("Holder", feet, x, 0.4f, 0), x, 0.4f, 0);
            Add<Animator>(model);
            GameObject mesh = Box("Mesh", model, x, 0.4f, 0, 0.8f, 1.8f, 0.8f, "Enemy", true, 2);
            Add<SkinnedMeshRenderer>(mesh, "sharedMaterial", Glow("Enemy"), "enabled", false);
            Add<Locatable>(mesh, "glow", Glow("Glow"), "color", new Color(1f, 0.2f, 0.2f));
            // Made with no parent, so the marker stays put while the enemy moves; AIMovement
            // receives its transform as location.
            GameObject location = Box("Location " + (i + 1), null, x, 0, 0, 1, 0.2f, 1, trigger: true, layer: 11);
            Add<AIMovement>(enemy, "speed", 1.5f, "posted", i == 1, "location", location.transform, "alertSFX", Clip("alert", 1.5f));
            Add<AIVision>(enemy, "locatedSFX", new[] { Clip("located") }, "lostSFX", new[] { Clip("lost") });
            Add<EnemyEcho>(enemy, "moving", true, "walkSpeed", 0f, "model", model.transform);
            Echo(enemy, echo, 3, 3);
            distances[i] = Add<PointDistance>(enemy);
            Add<Rigidbody>(enemy, "isKinematic", true);
            Add<CapsuleCollider>(enemy, "height", 1.8f);
            Box("Vision", enemy, x, 0.4f, 0, 10, 2, 10, trigger: true, layer: 10);
        }
        Add<AlertManager>(Make("Alert Manager"), "enemies", distances);
    }

    /// <summary>The level's UI: panels, buttons wired, the objective with its TypeWriterText, the cutscene and the save notice.</summary>
    static void LevelUI(GameObject player, GameObject[] keycards)
    {
        GameObject es = Make("EventSystem");
        var eventSystem = Add<EventSystem>(es);
        Add<StandaloneInputModule>(es);
        GameObject cutScene = Make("Cutscene");
        cutScene.SetActive(false);

        GameObject ui = Make("UI");
        UIManager manager = ui.AddComponent<UIManager>();
        var level = Add<LevelManager>(ui, "keycards", keycards, "cutScene", cutScene);
        var tutorial = ui.AddComponent<Tutorial>();
        ui.AddComponent<GameOver>().hints = new[] { "Hide in a locker.", "Crouch under a table.", "Throw things to lure them away." };
        var victory = ui.AddComponent<Victory>();
        var pause = ui.AddComponent<Pause>();
        var options = ui.AddComponent<Options>();
        var fade = ui.AddComponent<SceneFade>();
        // The buttons below load through this component: Load(0) is the Main Menu and Load(1) the
        // Loading scene, so Retry passes through scene 1 rather than loading a level directly.
        var load = ui.AddComponent<LoadScenes>();

        GameObject pausePanel = Panel("Pause Menu", ui, "Paused");
        Button resume = Button("Resume", pausePanel, 960, 600, pause.UnPause);
        Button("Options", pausePanel, 960, 500, options.OpenOptions);
        Button("Menu", pausePanel, 960, 400, () => load.Load(0));
        Add<FirstSelected>(ui, "resume", resume, "es", eventSystem);

        GameObject gameOver = Panel("Game Over", ui, "Caught");
        Button("Retry", gameOver, 960, 600, () => load.Load(1));
        Button("Menu", gameOver, 960, 500, () => load.Load(0));
        Make("Spacer", gameOver);
        Add<Text>(Make("Hint Text", Make("Hint", gameOver)));

        GameObject finish = Panel("Level Finish", ui, "Level finished");
        // Build index 3 is "Level 2" in Scenes.Register. There, Next returns to the menu.
        // Elsewhere it calls victory.Save and then Load(1), in the order the listeners are added.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 3) Button("Next", finish, 960, 600, () => load.Load(0));
        else Button("Next", finish, 960, 600, victory.Save, () => load.Load(1));
        Button("Menu", finish, 960, 500, () => load.Load(0));

        GameObject objective = Make("Objective", ui);
        Add<Text>(Make("Objective Text", objective));
        Add<Image>(Make("Objective Notice", objective)).gameObject.SetActive(false);
        // Starts disabled. TypeWriterText types when it is enabled and disables itself once done,
        // finding its Text with GetComponentInChildren, here the Objective Text child. At a delay
        // of 0.05, "Find the keycards." takes 18 steps, about 0.9 seconds.
        Add<TypeWriterText>(objective, "objectives", new[] { "Find the keycards.", "Reach the elevator." }, "delay", 0.05f).enabled = false;

        GameObject tutorialPanel = Panel("Tutorial", ui, "Tutorial");
        Button("Play", tutorialPanel, 860, 400, tutorial.DontSkip);
        Button("Skip", tutorialPanel, 1060, 400, tutorial.Wrapper);
        tutorialPanel.SetActive(false);

        GameObject save = Make("Save Notice", ui);
        Add<Image>(Make("Save Icon", save));
        save.SetActive(false);
        level.saveCanvas = save;

        fade.img = Add<Image>(Make("Fade", ui));
        fade.player = player;
        fade.fadeOut = true;
        // A second Victory, on a trigger box at x 54 parented to UI; the Victory on UI itself is
        // the one whose Save the Next button calls.
        Add<Victory>(Box("Goal", ui, 54, 0.4f, 3, 2, 2, 1, trigger: true));

        manager.es = eventSystem;
        manager.options = OptionsPanel(ui, options, options.CloseOptions);
        manager.pause = pausePanel;
        manager.gameOver = gameOver;
        manager.levelFinish = finish;
        manager.objective = objective;
        manager.tutorial = tutorialPanel;
    }
}
