/*
 * Tests level objects, level flow and menus reached from a level. Each test either starts through
 * Level or writes PlayerPrefs and loads a scene with SceneManager.LoadNow, then drives frames and
 * input with Run. It checks both component state and printed lines such as "scene: 2 Level 1",
 * which name the scene index and scene name being loaded. Echo counts are read fresh at chosen
 * frames, so differences between two reads show which echoes were spawned or expired in between.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : Game
{
    /// <summary>
    /// Runs a new search on each access, so every read reflects the frame it is taken in.
    /// </summary>
    static SpawnEcho[] Echoes => UnityEngine.Object.FindObjectsOfType<SpawnEcho>();

    [Fact]
    public void DroppedObjectEchoesOnImpactOnceAndSpawnOnceEchoesOnce()
    {
        Level(38, 1);
        // The crate is dropped from height 2 only after 100 frames have passed. The same drop at
        // once, in the next test, plays no impact sound within 60 frames.
        string output = Run("frames 100\nset Crate Transform position 38,2,5\nframes 60");
        Assert.Contains("audio: impact", output);
        // Exactly one alert echo exists, and its range of 5.5 to 6.5 comes from the impact.
        Assert.InRange(Echoes.Where(e => e.alert).Select(e => e.maxRange).Single(), 5.5f, 6.5f);
        // spawnOnce adds one alert echo, and two more frames add none, so the flag fires a single
        // time rather than on every frame.
        Run("set Crate ObjectEcho spawnOnce true\nframes 2");
        Assert.Equal(2, Echoes.Count(e => e.alert));
        Run("frames 2");
        Assert.Equal(2, Echoes.Count(e => e.alert));
    }

    [Fact]
    public void NoImpactSoundInTheFirstTwoSeconds()
    {
        Level(38, 1);
        Assert.DoesNotContain("audio: impact", Run("set Crate Transform position 38,2,5\nframes 60"));
    }

    [Fact]
    public void IntroCutsceneThenTutorialSkip()
    {
        // Checkpoint -1 starts the intro: the cutscene is present, there is no player or objective
        // yet, and the fade is partly transparent.
        Level(0, 0, -1);
        Assert.NotNull(Find("Cutscene"));
        Assert.Null(Find("Player"));
        Assert.Null(Find("Objective"));
        Assert.True(Get<UnityEngine.UI.Image>("Fade").canvasRenderer.GetAlpha() < 1f);
        // Esc skips the cutscene to the tutorial screen, with Skip selected, movement off and
        // audio paused.
        Run("press Esc");
        Assert.Null(Find("Cutscene"));
        Assert.NotNull(Find("Tutorial"));
        Assert.Equal("Skip", EventSystem.current.currentSelectedGameObject.name);
        Assert.False(PlayerMovement.playerMovementEnabled);
        Assert.True(AudioListener.pause);
        // Skip places the player at (26, 0) and saves checkpoint 0. Movement stays off for at
        // least 10 frames and is back on 45 frames later.
        Run("click Skip\nframes 10");
        Assert.Equal((26f, 0f), (Pos("Player").x, Pos("Player").z));
        Assert.False(PlayerMovement.playerMovementEnabled);
        Run("frames 45");
        Assert.True(PlayerMovement.playerMovementEnabled);
        Assert.Equal(0, PlayerPrefs.GetInt("Checkpoint"));
        Assert.NotNull(Find("Objective"));
    }

    [Fact]
    public void TutorialPlayStartsAtTheBeginning()
    {
        Level(0, 0, -1);
        // Play instead starts at x ≈ -13 with movement enabled within one frame.
        Run("press Esc\nclick Play\nframes 1");
        Assert.Equal(-13f, Pos("Player").x, 2);
        Assert.True(PlayerMovement.playerMovementEnabled);
    }

    [Fact]
    public void PauseResumeAndOptionsFromPause()
    {
        Level(0, 0);
        // Pausing sets timeScale to 0, pauses audio and shows the cursor. Clearing the selection
        // makes the pause menu select Resume again within a frame.
        Run("press Esc");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause && Cursor.visible);
        Assert.NotNull(Find("Pause Menu"));
        Run("set EventSystem EventSystem SetSelectedGameObject null\nframes 1");
        Assert.Equal("Resume", EventSystem.current.currentSelectedGameObject.name);
        Run("press Esc");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Find("Pause Menu"));
        // Options opened from pause replace the pause menu, and Esc there leaves the game paused.
        // Close then restores the pause menu with Resume selected.
        Run("press Esc\nclick Options\nframes 1");
        Assert.Null(Find("Pause Menu"));
        Assert.Equal("Mouse X", EventSystem.current.currentSelectedGameObject.name);
        Run("press Esc");
        Assert.True(Pause.gamePaused);
        Run("click Close\nframes 1");
        Assert.NotNull(Find("Pause Menu"));
        Assert.Equal("Resume", EventSystem.current.currentSelectedGameObject.name);
        Run("click Resume\nframes 1");
        Assert.False(Pause.gamePaused);
    }

    [Fact]
    public void ElevatorAfterItsClipAndGoalFinishTheLevelAndNextSaves()
    {
        Level(50, 1.5f);
        // At the elevator, Interact after 5 frames doesn't finish the level; it only does so after
        // 150 more frames.
        Run("press Interact\nframes 5");
        Assert.False(Victory.levelFinished);
        Run("frames 150\npress Interact\nframes 2");
        Assert.True(Victory.levelFinished);
        Assert.NotNull(Find("Level Finish"));
        // LevelUnlocked is set to 2 so the test can see Next raise it to 3. Next also saves
        // CurrentLevel 3 and checkpoint -1, and goes through the Loading scene to Level 2 within
        // 101 frames.
        PlayerPrefs.SetInt("LevelUnlocked", 2);
        Assert.Contains("scene: 1 Loading", Run("click Next\nframes 1"));
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(3, PlayerPrefs.GetInt("LevelUnlocked"));
        Assert.Equal(-1, PlayerPrefs.GetInt("Checkpoint"));
        Assert.Contains("scene: 3 Level 2", Run("frames 101"));

        // In level 2, walking forward 40 frames from (54, 1) reaches the finish, which stops time.
        // Next then goes to the main menu without printing an error and keeps LevelUnlocked at 3.
        Run("frames 2\nset Player Transform position 54,0.4,1\naxis Vertical 1\nframes 40");
        Assert.NotNull(Find("Level Finish"));
        Assert.Equal(0f, Time.timeScale);
        string menu = Run("click Next\nframes 2");
        Assert.Contains("scene: 0 Main Menu", menu);
        Assert.DoesNotContain("error", menu);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelUnlocked"));
    }

    [Fact]
    public void CaptureShowsGameOverWithAHintAndRetryReloads()
    {
        Level(0, 0);
        // Setting DamageTaken to 2 directly plays the grab cutscene first; Game Over appears 20
        // frames later with one of GameOver.hints, and Retry reloads through Loading.
        Run("set Player PlayerMovement DamageTaken 2\nframes 90");
        Assert.Null(Find("Game Over"));
        Assert.NotNull(Find("Grab Cutscene"));
        Run("frames 20");
        Assert.NotNull(Find("Game Over"));
        Assert.Contains(Get<UnityEngine.UI.Text>("Hint Text").text, Get<GameOver>("UI").hints);
        Assert.Contains("scene: 1 Loading", Run("click Retry\nframes 1"));
    }

    [Fact]
    public void SignShowsWhileAnEchoTouchesItForItsTime()
    {
        Level(58, 1);
        // An echo reaching the sign shows its mesh and sprite; both are hidden again after 110
        // more frames.
        Run("press Echo\nframes 20");
        Assert.True(Get<MeshRenderer>("Sign").enabled);
        Assert.True(Get<SpriteRenderer>("Sign Sprite").enabled);
        Run("frames 110");
        Assert.False(Get<MeshRenderer>("Sign").enabled);
        Assert.False(Get<SpriteRenderer>("Sign Sprite").enabled);
    }

    /// <summary>
    /// Writes one second of 16-bit mono PCM at 44100 Hz as a WAV temp file for the microphone to
    /// read. Its header fields are RIFF size 36 + 88200, a 16-byte fmt chunk, format 1, 1 channel,
    /// byte rate 88200, block align 2 and 16 bits. The samples form a sine advancing 0.1 rad per
    /// sample, so amplitude 0.5 peaks near 16383.
    /// </summary>
    static string Wav(float amplitude)
    {
        string path = Path.GetTempFileName();
        using var w = new BinaryWriter(File.Create(path));
        int n = 44100;
        w.Write("RIFF"u8); w.Write(36 + n * 2); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
        w.Write(44100); w.Write(88200); w.Write((short)2); w.Write((short)16); w.Write("data"u8); w.Write(n * 2);
        for (int i = 0; i < n; i++) w.Write((short)(amplitude * 32767 * Math.Sin(i * 0.1)));
        return path;
    }

    [Theory]
    [InlineData(0.5f, 1)]
    [InlineData(0.0005f, 0)]
    public void MicrophoneEchoesLoudSoundsOnceASecond(float amplitude, int echoes)
    {
        PlayerPrefs.SetInt("UseMicrophone", 1);
        PlayerPrefs.SetFloat("MicSensitivity", 0.5f);
        Microphone.file = Wav(amplitude);
        Level(0, -30);
        Run("frames 110");
        Assert.Equal(echoes, Echoes.Count(e => e.gameObject.layer == 9 && e.maxRange == 5));
        var seen = new System.Collections.Generic.HashSet<SpawnEcho>();
        Run("frames 26");
        for (int i = 0; i < 100; i++, Run("frames 1")) seen.UnionWith(Echoes.Where(e => e.gameObject.layer == 9));
        Assert.Equal(2 * echoes, seen.Count);
        // Turning the microphone toggle off stops recording, so the position reads 0. After it is
        // turned back on, 100 paused frames spawn no microphone echo. Game.Dispose deletes the WAV
        // file.
        Get<Options>("UI").microphone.isOn = false;
        Run("frames 2");
        Assert.Equal(0, Microphone.GetPosition(null));
        Get<Options>("UI").microphone.isOn = true;
        Run("press Esc\nframes 100");
        Assert.DoesNotContain(Echoes, e => e.gameObject.layer == 9);
    }

    [Fact]
    public void DebugSwitches()
    {
        PlayerPrefs.SetInt("CurrentLevel", 2);
        // The scene is loaded without Level, so WorldManipulation's spawn override alone places
        // the player at (5, -5).
        SceneManager.LoadNow(2);
        Run("set World WorldManipulation spawnOverride true\nset World WorldManipulation spawn 5,0.4,-5\nframes 2");
        Assert.Equal((5f, -5f), (Pos("Player").x, Pos("Player").z));
        Run("set World WorldManipulation changeGravity true\nset World WorldManipulation gravity 0,-2,0\nset World WorldManipulation changeGameSpeed true\nset World WorldManipulation gameSpeed 0.5\nset World WorldManipulation lightsOn true\nframes 1");
        Assert.Equal(new Vector3(0, -2, 0), Physics.gravity);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.NotNull(Find("Light"));
        // resetCheckpoints writes checkpoint -1 and a PlayerY of 2.
        Run("set World WorldManipulation resetCheckpoints true\nframes 1");
        Assert.Equal(-1, PlayerPrefs.GetInt("Checkpoint"));
        Assert.Equal(2f, PlayerPrefs.GetFloat("PlayerY"));
        Run("set World WorldManipulation godMode true\nframes 1");
        Assert.True(Get<PlayerMovement>("Player").invulnerable);
    }

    [Fact]
    public void SceneryMovesUntilItsTimerAndFollows()
    {
        Level(0, 0);
        // Within 150 frames the rotator reaches a yaw of 90. Mover has stopped and disabled itself
        // at x 1.0 to 1.05 with scale 2, and the map camera sits 7.5 above the player.
        Run("set Rotator RotateTest rotate true\naxis Vertical 1\nframes 150");
        Assert.Equal(90f, Find("Rotator").transform.eulerAngles.y, 1);
        Assert.False(Get<MoveAndRotate>("Mover").enabled);
        Assert.InRange(Pos("Mover").x, 1.0f, 1.05f);
        Assert.Equal(2f, Find("Mover").transform.localScale.x);
        Assert.Equal(Pos("Player") + new Vector3(0, 7.5f, 0), Pos("Map Camera"));
    }

    [Fact]
    public void ResetObjectReloadsTheLevelAndTheExitTriggerLoadsItsScene()
    {
        Level(62, 1);
        Assert.Equal("Level 1", LoadScenes.sceneName);
        // ResetObject reloads scene 2 at once. Walking 40 frames from (62, 1) reaches the exit
        // trigger, and sceneName reads "Main Menu" one frame after the load.
        Assert.Contains("scene: 2 Level 1", Run("press ResetObject"));
        Run("frames 2");
        Assert.Contains("scene: 0 Main Menu", Run("axis Vertical 1\nframes 40"));
        Run("frames 1");
        Assert.Equal("Main Menu", LoadScenes.sceneName);
    }

    [Fact]
    public void OneShotEchoes()
    {
        Level(0, 0);
        int before = Echoes.Length;
        // CheckEcho spawns exactly one echo. Each AwakeEcho enable adds one more without any frame
        // passing, so two enables give before + 3.
        Run("set \"Check Echo\" CheckEcho checkEcho true\nframes 2");
        Assert.Equal(before + 1, Echoes.Length);
        Run("set \"Awake Echo\" AwakeEcho enabled false\nset \"Awake Echo\" AwakeEcho enabled true\nset \"Awake Echo\" AwakeEcho enabled false\nset \"Awake Echo\" AwakeEcho enabled true");
        Assert.Equal(before + 3, Echoes.Length);
    }
}
