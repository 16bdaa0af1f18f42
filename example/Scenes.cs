/*
 * Builds every scene in code and registers it with the SceneManager: build index 0 is the main
 * menu, 1 the loading screen, and 2 and 3 both run Level. Make and Add underlie all the builders,
 * with Add writing each name/value pair through Program.Set. Widget, Button and Panel lay out UI
 * at screen points, while EchoPrefab and Echo create the echo object and the emitters that
 * reference it. OptionsPanel is shared by the main menu and the levels, each passing its own close
 * action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PlayerLoop;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Builds the scenes in code, wired as the scripts expect (the engine's scene files are not written).</summary>
public static partial class Scenes
{
    public static void Register()
    {
        SceneManager.Register(0, "Main Menu", MainMenu);
        SceneManager.Register(1, "Loading", Loading);
        SceneManager.Register(2, "Level 1", Level);
        SceneManager.Register(3, "Level 2", Level);
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", int layer = 0)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        // The position is set after parenting, so x, y and z are world coordinates; a child given
        // its parent's numbers sits on the parent's point.
        if (parent) g.transform.parent = parent.transform;
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    /// <summary>Adds a component and sets its members, as the Inspector does: name, value, name, value...</summary>
    static T Add<T>(GameObject g, params object[] members) where T : Component
    {
        T c = g.AddComponent<T>();
        // Pairs are read in order. An odd count reads past the end and throws, and a name that is
        // not a string fails the cast.
        for (int i = 0; i < members.Length; i += 2) Program.Set(c, (string)members[i], members[i + 1]);
        return c;
    }

    /// <summary>
    /// Mono at 44100 Hz, so the default half second is 22050 samples and 3 seconds is 132300.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 0.5f) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>A UI object at a screen point: an Image with a Text label as child 0.</summary>
    static GameObject Widget(string name, GameObject parent, float x, float y, string label = null)
    {
        GameObject g = Make(name, parent, x, y);
        Add<RectTransform>(g, "sizeDelta", new Vector2(200, 40));
        Add<Image>(g);
        // Made right after g gets its Image, so this label is child 0 of g; with no label given it
        // shows the name.
        Add<Text>(Make(name + " Label", g, x, y), "text", label ?? name);
        return g;
    }

    static Button Button(string name, GameObject parent, float x, float y, params Action[] onClick)
    {
        GameObject g = Widget(name, parent, x, y);
        var b = Add<Button>(g);
        // Listeners run in the order given, so New Game calls menu.NewGame before load.Load(1).
        foreach (Action a in onClick) b.onClick.AddListener(a);
        return b;
    }

    static GameObject Panel(string name, GameObject parent, string title)
    {
        GameObject g = Make(name, parent);
        Add<Text>(Make("Title", g, 960, 900), "text", title);
        return g;
    }

    /// <summary>The echo an EchoAttributes instantiates: a growing trigger sphere with a projector.</summary>
    static GameObject EchoPrefab()
    {
        GameObject echo = Make("Echo", tag: "Echo", layer: 2);
        Add<SpawnEcho>(echo);
        Add<SphereCollider>(echo, "isTrigger", true, "radius", 0f);
        Add<Projector>(echo);
        return Engine.Prefab(echo);
    }

    /// <summary>
    /// Each emitter gets its own Material on an "Echo" shader. All of them share the prefab, a
    /// 5-second destroyAfter and a fade speed of 0.1.
    /// </summary>
    static EchoAttributes Echo(GameObject g, GameObject prefab, float speed, float range, AudioClip noise = null, bool alertable = false) =>
        Add<EchoAttributes>(g, "echo", prefab, "echoColour", new Material(new Shader("Echo")), "noise", noise, "echoSpeed", speed, "echoRange", range,
            "destroyAfter", 5f, "destroyOnRange", true, "destroyOnTimer", true, "fadeSpeed", 0.1f, "alertable", alertable);

    /// <summary>
    /// One opaque white pixel and one clear one. Used as the New Game sprite over Rect(0, 0, 2, 1),
    /// its left half is opaque, which the AlphaButtonClickMask on that button works with.
    /// </summary>
    static Texture2D HalfClear()
    {
        var tex = new Texture2D(2, 1) { name = "Half" };
        tex.SetPixel(0, 0, Color.white);
        tex.SetPixel(1, 0, Color.clear);
        return tex;
    }

    static void MainMenu()
    {
        GameObject es = Make("EventSystem");
        var eventSystem = Add<EventSystem>(es);
        Add<StandaloneInputModule>(es);
        GameObject echo = EchoPrefab();

        GameObject ui = Make("UI");
        UIManager manager = ui.AddComponent<UIManager>();
        var menu = ui.AddComponent<MainMenu>();
        var options = ui.AddComponent<Options>();
        var keys = ui.AddComponent<KeyConfig>();
        var select = ui.AddComponent<LevelSelect>();
        var load = ui.AddComponent<LoadScenes>();
        Add<GUIController>(ui, "es", eventSystem);

        GameObject main = Panel("Main Menu", ui, "Main Menu");
        // All five share the point (960, 600), and only the first is left active; the MainMenu
        // receives the list through its buttons member.
        var carousel = new List<Button>
        {
            Button("New Game", main, 960, 600, menu.NewGame, () => load.Load(1)),
            Button("Level Select", main, 960, 600, menu.LevelSelect),
            Button("Options", main, 960, 600, menu.Optionss),
            Button("About", main, 960, 600, menu.About),
            Button("Quit", main, 960, 600, menu.Confirm),
        };
        foreach (Button b in carousel)
        {
            GameObject glow = Make("Echo " + b.name, b.gameObject, 960, 600);
            foreach (float side in new[] { -1f, 1f })
            {
                // Two side emitters at x 810 and 1110, 150 to either side, inside an inactive
                // child that UIEcho receives.
                GameObject sideEcho = Make("Side", glow, 960 + side * 150, 600);
                Echo(sideEcho, echo, 5, 3);
                Add<AwakeEcho>(sideEcho);
            }
            glow.SetActive(false);
            Add<UIEcho>(b.gameObject, "echo", glow);
            b.gameObject.SetActive(b == carousel[0]);
        }
        carousel[0].GetComponent<Image>().sprite = Sprite.Create(HalfClear(), new Rect(0, 0, 2, 1), new Vector2(0.5f, 0.5f));
        Add<AlphaButtonClickMask>(carousel[0].gameObject);
        Button("Left", main, 700, 600, menu.LeftButton);
        Button("Right", main, 1220, 600, menu.RightButton);
        Program.Set(menu, "buttons", carousel);

        GameObject about = Panel("About", ui, "About");
        Button("Back", about, 960, 200, menu.CloseMenus);

        GameObject levels = Panel("Level Select", ui, "Level Select");
        // LevelSelect(2) and LevelSelect(3) use the build indices of Level 1 and Level 2; both
        // buttons start inactive and go to LevelSelect.levels.
        var levelButtons = new[] { Button("Level 1", levels, 960, 600, () => load.LevelSelect(2)).gameObject, Button("Level 2", levels, 960, 500, () => load.LevelSelect(3)).gameObject };
        foreach (GameObject b in levelButtons) b.SetActive(false);
        Button("Back", levels, 960, 200, menu.CloseMenus);
        select.levels = levelButtons;

        GameObject confirm = Panel("Confirm", ui, "Quit the game?");
        Button("Yes", confirm, 860, 400, load.ExitGame);
        Button("No", confirm, 1060, 400, menu.CloseMenus);

        GameObject panel = OptionsPanel(ui, options, menu.CloseMenus);
        foreach (string key in new[] { "Forward", "Back", "Left", "Right" })
        {
            // b is declared first so the lambda captures it; each pass has its own b, which holds
            // that button's object when it is clicked.
            GameObject b = null;
            // The options panel already has nine children (the title, four sliders, three toggles
            // and Close), so Forward is at y 800 - 60 × 9 = 260 and each later key is 60 lower.
            b = Button(key, panel, 1400, 800 - 60 * panel.transform.childCount, () => keys.Change(b)).gameObject;
            // The KeyConfig member named in lower case, such as forward, gets that button's label
            // Text.
            Program.Set(keys, key.ToLower(), b.transform.GetChild(0).GetComponent<Text>());
        }
        Button("Save", panel, 1400, 200, keys.Save);

        Add<EventSystemChecker>(Make("Checker"));
        manager.es = eventSystem;
        manager.mainMenu = main;
        manager.about = about;
        manager.options = panel;
        manager.confirm = confirm;
        manager.levelSelect = levels;
    }

    /// <summary>Sliders with their labels (child 0) and the mic level fill (child 2), toggles, look materials.</summary>
    static GameObject OptionsPanel(GameObject ui, Options options, Action close)
    {
        GameObject panel = Panel("Options", ui, "Options");
        // After Widget's label (child 0) come Background (child 1) and Fill (child 2).
        Slider Slider(string name, float y, float max)
        {
            GameObject g = Widget(name, panel, 960, y);
            Make("Background", g);
            Add<Image>(Make("Fill", g));
            return Add<Slider>(g, "maxValue", max);
        }
        Toggle Toggle(string name, float y) => Add<Toggle>(Widget(name, panel, 960, y));
        options.xSlider = Slider("Mouse X", 800, 10);
        options.ySlider = Slider("Mouse Y", 740, 10);
        options.volumeSlider = Slider("Volume", 680, 1);
        options.micSensitivity = Slider("Mic Sensitivity", 620, 1);
        options.crouch = Toggle("Toggle Crouch", 560);
        options.microphone = Toggle("Microphone", 500);
        options.differentLook = Toggle("Different Look", 440);
        options.mat = new[] { new Material(new Shader("Look")) { name = "Look A" }, new Material(new Shader("Look")) { name = "Look B" } };
        options.tex1 = new Texture2D(1, 1) { name = "Look 1" };
        options.tex2 = new Texture2D(1, 1) { name = "Look 2" };
        Button("Close", panel, 960, 200, close);
        return panel;
    }

    static void Loading()
    {
        GameObject screen = Make("Loading Screen");
        // The fill starts empty, with "Loading..." in the Text.
        Add<LoadingScreen>(screen, "image", Add<Image>(Make("Fill", screen), "fillAmount", 0f), "load", Add<Text>(Make("Loading", screen), "text", "Loading..."));
        Add<EventSystemChecker>(Make("Checker"));
    }
}
