/*
 * Tests the main menu that the program opens in, where "New Game" is selected after the first
 * frame. Left and Right page a carousel that shows one entry button at a time. Each entry opens
 * one panel, and Options and key bindings are written to PlayerPrefs, which Restart reads back as
 * a new run would. The Loading scene is also loaded directly to check its fill bar and blinking
 * label.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
    static GameObject Selected => EventSystem.current.currentSelectedGameObject;

    [Fact]
    public void PanelsShowOneAtATimeAndBackReturns()
    {
        Run("frames 1");
        Assert.Equal("New Game", Selected.name);
        // Each tuple gives the entry clicked, the panel that must be the only one active and the
        // control that panel selects first.
        foreach (var (entry, panel, first) in new[] { ("Level Select", "Level Select", "Level 1"), ("Options", "Options", "Mouse X"), ("About", "About", "Back"), ("Quit", "Confirm", "Yes") })
        {
            Run("click Right\nclick \"" + entry + "\"\nframes 1");
            Assert.Equal(first, Selected.name);
            // Exactly one of the five objects is present, so the main menu itself is hidden while
            // any panel is open.
            foreach (string other in new[] { "Main Menu", "Level Select", "Options", "About", "Confirm" })
                Assert.Equal(other == panel, Find(other) != null);
            // Each panel closes with its own button: No for Confirm, Close for Options and Back
            // for the rest. The menu then returns with "New Game" selected, so every round starts
            // the same way.
            Run(panel == "Confirm" ? "click No\nframes 1" : panel == "Options" ? "click Close\nframes 1" : "click Back\nframes 1");
            Assert.NotNull(Find("Main Menu"));
            Assert.Equal("New Game", Selected.name);
        }
    }

    [Fact]
    public void CarouselShowsOneButtonAndStopsAtBothEnds()
    {
        // Left on the first entry keeps "New Game". Six Rights exceed the four steps to Quit and
        // stop there with every other entry hidden, and one Left brings back About.
        Run("frames 1\nclick Left\nframes 1");
        Assert.NotNull(Find("New Game"));
        Run("click Right\nclick Right\nclick Right\nclick Right\nclick Right\nclick Right\nframes 1");
        Assert.NotNull(Find("Quit"));
        foreach (string other in new[] { "New Game", "Level Select", "Options", "About" }) Assert.Null(Find(other));
        Run("click Left\nframes 1");
        Assert.NotNull(Find("About"));
        Assert.Null(Find("Quit"));
    }

    [Fact]
    public void NewGameStoresFreshProgressAndLoadsThroughLoading()
    {
        // A stale checkpoint of 3 shows that New Game overwrites the saved progress rather than
        // keeping it.
        PlayerPrefs.SetInt("Checkpoint", 3);
        string output = Run("frames 1\nclick \"New Game\"\nframes 1");
        Assert.Contains("scene: 1 Loading", output);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(-1, PlayerPrefs.GetInt("Checkpoint"));
        Assert.Equal(2, PlayerPrefs.GetInt("LevelUnlocked"));
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentObjective"));
        // New Game stores a start position of (0, 2, 0). Level 1 loads through Loading 101 frames
        // later.
        Assert.Equal(new Vector3(0, 2, 0), new Vector3(PlayerPrefs.GetFloat("PlayerX"), PlayerPrefs.GetFloat("PlayerY"), PlayerPrefs.GetFloat("PlayerZ")));
        Assert.Contains("scene: 2 Level 1", Run("frames 101"));
    }

    [Theory]
    [InlineData(2, 1)]
    [InlineData(3, 2)]
    public void LevelSelectShowsUnlockedLevels(int unlocked, int shown)
    {
        PlayerPrefs.SetInt("LevelUnlocked", unlocked);
        Run("frames 1\nclick Right\nclick \"Level Select\"\nframes 1");
        // Starts from 2 and subtracts one for each missing level button; an unlocked value of 2
        // shows only Level 1.
        Assert.Equal(shown, new[] { "Level 1", "Level 2" }.Length - (Find("Level 2") ? 0 : 1) - (Find("Level 1") ? 0 : 1));
        if (shown == 2)
        {
            Assert.Contains("scene: 1 Loading", Run("click \"Level 2\"\nframes 1"));
            Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.Equal(-1, PlayerPrefs.GetInt("Checkpoint"));
            Assert.Contains("scene: 3 Level 2", Run("frames 101"));
        }
    }

    [Fact]
    public void OptionsStartFromDefaultsStoreChangesAndLastBetweenRuns()
    {
        Run("frames 1\nclick Right\nclick Right\nclick Options\nframes 1");
        var options = Get<Options>("UI");
        // The defaults are: sensitivity 3 on both axes, volume 1, microphone sensitivity 0.5,
        // toggle crouch on, and microphone and Different Look off.
        Assert.Equal(new object[] { 3f, 3f, 1f, 0.5f, true, false, false },
            new object[] { options.xSlider.value, options.ySlider.value, options.volumeSlider.value, options.micSensitivity.value, options.crouch.isOn, options.microphone.isOn, options.differentLook.isOn });
        // The microphone sensitivity slider exists only after the microphone is turned on, so the
        // command setting it follows an extra frame.
        Assert.Null(Find("Mic Sensitivity"));
        Run("set Volume Slider value 0.756\nset Microphone Toggle isOn true\nset \"Different Look\" Toggle isOn true\nframes 1\nset \"Mic Sensitivity\" Slider value 0.5\nframes 1");
        // A volume of 0.756 shows as "76%", rounded to a whole percent, while AudioListener.volume
        // keeps the exact value.
        Assert.Equal("76%", Get<Text>("Volume Label").text);
        Assert.Equal("0.5", Get<Text>("Mic Sensitivity Label").text);
        Assert.Equal(0.756f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("UseMicrophone"));
        Assert.Equal(options.tex2, options.mat[0].GetTexture("_ShadowTex"));
        // After a simulated new run, the volume and Different Look are read back from the saved
        // prefs.
        Restart();
        Run("frames 1");
        Assert.Equal(0.756f, Get<Options>("UI").volumeSlider.value);
        Assert.True(Get<Options>("UI").differentLook.isOn);
    }

    [Fact]
    public void KeyBindingTakesTheNextKeyAndSaveLastsBetweenRuns()
    {
        Run("frames 1\nclick Right\nclick Right\nclick Options\nframes 1\nclick Forward");
        // Clicking a binding gives its button the waiting colour; the next key pressed becomes the
        // binding and Save restores the normal colour.
        Assert.Equal(new Color32(239, 116, 36, 255), (Color32)Get<Image>("Forward").color);
        Run("key UpArrow\nframes 1\nclick Save\nframes 1");
        Assert.Equal("UpArrow", Get<Text>("Forward Label").text);
        Assert.Equal(new Color32(39, 171, 249, 255), (Color32)Get<Image>("Forward").color);
        Restart();
        Run("frames 1");
        Assert.Equal("UpArrow", Get<KeyConfig>("UI").forward.text);
    }

    [Fact]
    public void LoadingFillFollowsProgressAndLabelBlinks()
    {
        // Loading is opened straight with CurrentLevel 3. After 30 frames the fill is 0.29, the
        // "Loading" label is hidden 25 frames later, and Level 2 loads within 45 more.
        PlayerPrefs.SetInt("CurrentLevel", 3);
        SceneManager.LoadNow(1);
        Run("frames 30");
        Assert.Equal(0.29f, Get<Image>("Fill").fillAmount, 2);
        Assert.NotNull(Find("EventSystem").GetComponent<EventSystem>());
        Assert.NotNull(Find("Loading"));
        Run("frames 25");
        Assert.Null(Find("Loading"));
        Assert.Contains("scene: 3 Level 2", Run("frames 45"));
    }

    [Fact]
    public void SelectedEntryEchoesAndPointerEntersOnlyOpaquePixels()
    {
        Run("frames 1");
        // At start there are two echoes, one of them "Echo New Game". Selecting Left removes it.
        Assert.Equal(2, Object.FindObjectsOfType<SpawnEcho>().Length);
        Assert.NotNull(Find("Echo New Game"));
        Run("set EventSystem EventSystem SetSelectedGameObject Left\nframes 1");
        Assert.Null(Find("Echo New Game"));
        // A pointer at x 1010 doesn't enter New Game, but at x 910 it does and brings the echo
        // back, so only some points on the button count.
        Run("pointer 1010 600");
        Assert.Null(Find("Echo New Game"));
        Run("pointer 910 600");
        Assert.NotNull(Find("Echo New Game"));
        // After 300 frames and reselecting New Game, there are again two echoes, so echoes don't
        // pile up.
        Run("frames 300\nset EventSystem EventSystem SetSelectedGameObject \"New Game\"\nframes 1");
        Assert.Equal(2, Object.FindObjectsOfType<SpawnEcho>().Length);
    }

    [Fact]
    public void NothingSelectedSelectsTheLastEntryAgain()
    {
        // With the selection cleared, the menu reselects its last entry within a frame.
        Run("frames 1\nset EventSystem EventSystem SetSelectedGameObject null\nframes 1");
        Assert.Equal("New Game", Selected.name);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        // Left then four Rights reach Quit. Removing "\r" lets "quit" be checked as the last
        // printed line whatever the line endings.
        string output = Run("frames 1\nclick Left\nclick Right\nclick Right\nclick Right\nclick Right\nclick Quit\nframes 1\nclick Yes\nframes 5");
        Assert.EndsWith("quit\n", output.Replace("\r", ""));
        Assert.True(Application.quit);
    }
}
