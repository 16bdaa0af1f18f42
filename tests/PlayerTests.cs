/*
 * Tests player control in level 1 by setting input axes and buttons through Run and measuring
 * distance covered over fixed frame counts. Speeds are compared as ratios: walking covers about 2
 * units in 50 frames, which gives sprint, tired sprint and crouch their expected ranges. Other
 * tests check hiding, doors, keycards and checkpoints, objectives, carried objects and noise
 * sources. They read PlayerPrefs and statics such as PlayerMovement.hiding alongside scene
 * objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : Game
{

    [Fact]
    public void WalkLookSprintCrouchAndLean()
    {
        Level(0, 0);
        // Walking forward for 50 frames covers about 2 units along z and plays footsteps.
        string output = Run("axis Vertical 1\nframes 50");
        Assert.InRange(Pos("Player").z, 1.9f, 2.1f);
        Assert.Contains("audio: footstep", output);
        // Thirty frames of mouse input turn yaw to 90. Pitch stops at exactly 89, read from the
        // private camPitch field.
        Run("axis Vertical 0\naxis \"Mouse X\" 1\naxis \"Mouse Y\" -1\nframes 30\naxis \"Mouse X\" 0\naxis \"Mouse Y\" 0\nframes 1");
        Assert.Equal(90f, Find("Player").transform.eulerAngles.y, 1);
        Assert.Equal(89f, Field<float>(Get<PlayerMovement>("Player"), "camPitch"));
        float x = Pos("Player").x;
        // Sprinting covers about 4 units in 50 frames, twice walking pace, and widens the footstep
        // echo to 14.
        Run("axis Vertical 1\naxis Sprint 1\nframes 50");
        Assert.InRange(Pos("Player").x - x, 3.8f, 4.2f);
        Assert.Equal(14f, Get<EchoAttributes>("Footsteps").echoRange);
        x = Pos("Player").x;
        Run("frames 100");
        // The next 100 frames give about 8 units, keeping sprint pace, but the 100 after that give
        // only about 4, walking pace, so sprint runs out between them.
        Assert.InRange(Pos("Player").x - x, 7.7f, 8.3f);
        x = Pos("Player").x;
        Run("frames 100");
        Assert.InRange(Pos("Player").x - x, 3.8f, 4.2f);
        // Crouching with toggle crouch shrinks the footstep echo to 3.1, halves speed to about 1
        // unit per 50 frames and lowers the collider to 0.6.
        Run("axis Sprint 0\nframes 60\naxis Vertical 0\nframes 60\npress Crouch\naxis Vertical 1");
        Assert.Equal(3.1f, Get<EchoAttributes>("Footsteps").echoRange);
        x = Pos("Player").x;
        Run("frames 50");
        Assert.InRange(Pos("Player").x - x, 0.9f, 1.1f);
        Assert.Equal(0.6f, Get<CapsuleCollider>("Player").height);
        // A second Crouch press stands up. Holding LeanLeft swaps the Main Camera for Lean Left,
        // and releasing it swaps back.
        Run("axis Vertical 0\npress Crouch\ndown LeanLeft\nframes 1");
        Assert.NotNull(Find("Lean Left"));
        Assert.Null(Find("Main Camera"));
        Run("up LeanLeft\nframes 1");
        Assert.NotNull(Find("Main Camera"));
    }

    [Fact]
    public void HoldCrouchLastsWhileHeld()
    {
        // With ToggleCrouch set to 0, the crouch height lasts only while the key is down.
        PlayerPrefs.SetInt("ToggleCrouch", 0);
        Level(0, 0);
        Run("down Crouch\nframes 2");
        Assert.Equal(0.6f, Get<CapsuleCollider>("Player").height);
        Run("up Crouch\nframes 2");
        Assert.Equal(1.5f, Get<CapsuleCollider>("Player").height);
    }

    [Fact]
    public void EchoTapGrowsPingsAndCoolsDown()
    {
        // Next to Keycard 1, the first Echo press plays a tap and spawns one layer-9 echo. An
        // immediate second press plays no tap, which shows a cooldown.
        Level(22, 0);
        string output = Run("press Echo");
        Assert.Contains("audio: tap", output);
        SpawnEcho echo = Object.FindObjectsOfType<SpawnEcho>().Single(e => e.gameObject.layer == 9);
        Assert.Equal(0, Run("press Echo").Split("audio: tap").Length - 1);
        // The echo's projector size follows its sphere collider radius.
        Assert.Equal(echo.GetComponent<SphereCollider>().radius, echo.GetComponent<Projector>().orthographicSize);
        Run("frames 8");
        Material glow = Get<MeshRenderer>("Keycard 1").sharedMaterial;
        Vector4 lit = glow.GetVector("_EmissionColor");
        Assert.True(glow.IsKeywordEnabled("_EMISSION"));
        Assert.InRange(lit.y, 1.5f, 1.8f);
        Run("frames 80");
        // After 88 frames the echo is destroyed, so its Unity bool is false, and the keycard's
        // emission is back at or below 0. A new echo lights it again within 10 frames.
        Assert.False(echo);
        Assert.True(glow.GetVector("_EmissionColor").y <= 0);
        Run("press Echo\nframes 10");
        Assert.InRange(glow.GetVector("_EmissionColor").y, 1.2f, 1.8f);
    }

    [Fact]
    public void HidingInALockerAndLeavingIt()
    {
        var player = Level(-10, 0.5f);
        // Entering the locker plays its sound, sets hiding, stops movement, removes the camera and
        // body, disables the collider and shows the inside view.
        string output = Run("down Interact\nframes 1");
        Assert.Contains("audio: locker", output);
        Assert.True(PlayerMovement.hiding);
        Assert.False(PlayerMovement.playerMovementEnabled);
        Assert.Null(Find("Main Camera"));
        Assert.Null(Find("Body"));
        Assert.False(player.GetComponent<CapsuleCollider>().enabled);
        Assert.NotNull(Find("Inside View"));
        Run("frames 10\npress Echo\nframes 20");
        // An echo made inside the locker doesn't ping the locker; the private pinged field is read
        // by reflection.
        Assert.False(Get<Locker>("Locker").GetComponent<Locatable>().GetType().GetField("pinged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Get<Locatable>("Locker")) is true);
        // Releasing Interact leaves the locker one unit forward at (-10, 1.5), with the private
        // camYaw at 180.
        Run("up Interact\nframes 2");
        Assert.False(PlayerMovement.hiding);
        Assert.Equal(-10f, Pos("Player").x, 1);
        Assert.Equal(1.5f, Pos("Player").z, 1);
        Assert.Equal(180f, Field<float>(player, "camYaw"));
        Assert.Null(Find("Inside View"));
    }

    [Fact]
    public void HidingUnderATable()
    {
        Level(-20, 0.5f);
        // A crouched walk of 120 frames ends under the table, hidden. With forward input still
        // held, 150 more frames carry the player out and clear both flags.
        Run("press Crouch\naxis Vertical 1\nframes 120");
        Assert.True(Get<Table>("Table").underTable);
        Assert.True(PlayerMovement.hiding);
        Run("frames 150");
        Assert.False(Get<Table>("Table").underTable);
        Assert.False(PlayerMovement.hiding);
    }

    [Fact]
    public void PlainDoorOpensAndCloses()
    {
        Level(10, 1.5f);
        // Opening the plain door plays its sound, makes its collider a trigger and swings its
        // second child to a yaw of 270.
        string output = Run("press Interact");
        Assert.Contains("audio: door open", output);
        Assert.True(Get<BoxCollider>("Door").isTrigger);
        Assert.Equal(270f, Find("Door").transform.GetChild(1).eulerAngles.y, 1);
        // Interact after 30 frames closes it with its sound, and 50 frames of walking then keep
        // the player short of z = 3.
        Assert.Contains("audio: door close", Run("frames 30\npress Interact"));
        Assert.False(Get<BoxCollider>("Door").isTrigger);
        Run("axis Vertical 1\nframes 50");
        Assert.True(Pos("Player").z < 3);
    }

    [Theory]
    [InlineData(0, "audio: door deny", false)]
    [InlineData(1, "audio: door open", true)]
    public void KeycardDoorNeedsItsCard(int checkpoint, string sound, bool opens)
    {
        // Picking up a keycard saves checkpoint 1, so checkpoint 0 lacks the card: deny sound and
        // a solid door. Checkpoint 1 opens it.
        Level(14, 1.5f, checkpoint);
        Assert.Contains(sound, Run("press Interact"));
        Assert.Equal(opens, Get<BoxCollider>("Keycard Door").isTrigger);
    }

    [Fact]
    public void ExitDoorWithItsCardFinishesTheLevel()
    {
        // Checkpoint 2 holds the exit card, and the exit door finishes the level within 2 frames
        // with time stopped.
        Level(18, 1.5f, 2);
        Run("press Interact\nframes 2");
        Assert.True(Victory.levelFinished);
        Assert.NotNull(Find("Level Finish"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void KeycardSavesACheckpointAndCheckpointsGiveKeycardsBack()
    {
        var player = Level(22, 0.5f);
        // Taking the keycard saves checkpoint 1 and moves the card, inactive, under Inventory.
        Assert.Contains("audio: keycard", Run("press Interact"));
        Assert.Equal(1, PlayerPrefs.GetInt("Checkpoint"));
        Assert.Equal(Find("Inventory").transform, player.keycard[1].transform.parent);
        Assert.False(player.keycard[1].activeSelf);
        // The save notice's icon alpha is sampled at two times within set ranges; after 150 more
        // frames the notice is gone without an error.
        Run("frames 20");
        Assert.NotNull(Find("Save Notice"));
        Assert.InRange(Get<UnityEngine.UI.Image>("Save Icon").color.a, 0.3f, 0.8f);
        Run("frames 70");
        Assert.InRange(Get<UnityEngine.UI.Image>("Save Icon").color.a, 0.6f, 0.95f);
        Assert.DoesNotContain("error", Run("frames 150"));
        Assert.Null(Find("Save Notice"));

        player = Level(30, 1, 1);
        // Walking 50 frames from (30, 1) at checkpoint 1 passes a checkpoint trigger, which saves
        // checkpoint 2 and removes itself.
        Run("axis Vertical 1\nframes 50\naxis Vertical 0\nframes 1");
        Assert.Equal(2, PlayerPrefs.GetInt("Checkpoint"));
        Assert.Null(Find("Checkpoint"));
        float z = PlayerPrefs.GetFloat("PlayerZ");
        // Reloading the scene places the player at the saved z, hands back keycards 0 and 2, and
        // leaves the Keycard 2 pickup out.
        UnityEngine.SceneManagement.SceneManager.LoadNow(2);
        Run("frames 2");
        player = Get<PlayerMovement>("Player");
        Assert.Equal(z, Pos("Player").z, 1);
        Assert.NotNull(player.keycard[0]);
        Assert.NotNull(player.keycard[2]);
        Assert.Null(Find("Keycard 2"));
    }

    [Fact]
    public void ObjectivePickupAndTypedObjective()
    {
        Level(34, 1);
        // Walking into the pickup sets CurrentObjective to 1 and shows a fading notice. Both the
        // notice and the pickup are gone 150 frames later.
        Run("axis Vertical 1\nframes 40\naxis Vertical 0\nframes 10");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentObjective"));
        Assert.NotNull(Find("Objective Notice"));
        Assert.InRange(Get<UnityEngine.UI.Image>("Objective Notice").color.a, 0.3f, 0.85f);
        Run("frames 150");
        Assert.Null(Find("Objective Notice"));
        Assert.Null(Find("Objective Pickup"));
        // Pressing Info retypes the objective: after 5 frames only the start is shown, and after
        // 60 more it is complete and the typewriter is disabled. While paused, Info doesn't start
        // it again.
        Run("down Info\nframes 2\nup Info\nframes 5");
        Assert.StartsWith("Re", Get<UnityEngine.UI.Text>("Objective Text").text);
        Assert.NotEqual("Reach the elevator.", Get<UnityEngine.UI.Text>("Objective Text").text);
        Run("frames 60");
        Assert.Equal("Reach the elevator.", Get<UnityEngine.UI.Text>("Objective Text").text);
        Assert.False(Get<TypeWriterText>("Objective").enabled);
        Run("press Esc\ndown Info\nframes 5\nup Info");
        Assert.False(Get<TypeWriterText>("Objective").enabled);
    }

    [Fact]
    public void GrabThrowAndImpactEcho()
    {
        var player = Level(38, 1);
        // Grabbing the crate after 100 frames parents it to the camera and makes it kinematic.
        Run("frames 100\npress Interact");
        Assert.Equal("Crate", player.heldObject.name);
        Assert.Equal(Find("Main Camera").transform, Find("Crate").transform.parent);
        Assert.True(Get<Rigidbody>("Crate").isKinematic);
        string output = Run("press Interact\nframes 60");
        Assert.Null(player.heldObject);
        Assert.True(Pos("Crate").z > 4);
        Assert.Contains("audio: impact", output);
        // A throw carries it past z = 4 and gives an alert echo of range 5 to 12. DefaultIfEmpty
        // turns a missing echo into 0, which fails the range check instead of throwing.
        Assert.InRange(Object.FindObjectsOfType<SpawnEcho>().Where(e => e.alert).Select(e => e.maxRange).DefaultIfEmpty().Max(), 5f, 12f);
    }

    [Fact]
    public void ObstacleDropsTheHeldObject()
    {
        var player = Level(38, 1);
        // Strafing left for 75 frames while carrying the crate drops it, leaving it without a
        // parent.
        Run("press Interact\naxis Horizontal -1\nframes 75");
        Assert.Null(player.heldObject);
        Assert.Null(Find("Crate").transform.parent);
    }

    [Fact]
    public void NoisemakerIsGrabbedAndUsed()
    {
        var player = Level(42, 1);
        Run("press Interact");
        Assert.Equal("Noisemaker", player.heldObject.name);
        // Use switches the held noisemaker on: its name is printed, its audio plays and a range-6
        // echo appears. A second Use switches it off.
        Assert.Contains("Noisemaker", Run("press Use\nframes 60"));
        Assert.True(Get<Noisemaker>("Noisemaker").noiseMakerOn);
        Assert.True(Get<AudioSource>("Noisemaker").enabled);
        Assert.Contains(Object.FindObjectsOfType<SpawnEcho>(), e => e.maxRange == 6);
        Run("press Use");
        Assert.False(Get<Noisemaker>("Noisemaker").noiseMakerOn);
    }

    [Fact]
    public void RadioTurnsOnOnceAndToggles()
    {
        Level(46, 1);
        // Walking forward then back over 80 frames turns the radio on, and a range-6 echo appears
        // within 70 more frames.
        Run("axis Vertical 1\nframes 40\naxis Vertical -1\nframes 40\naxis Vertical 0\nframes 1");
        var radio = Get<Radio>("Radio");
        Assert.True(radio.radioOn);
        Run("frames 70");
        Assert.Contains(Object.FindObjectsOfType<SpawnEcho>(), e => e.maxRange == 6);
        // Interact turns the radio off, and crossing the same spot again leaves it off, so it
        // switches itself on only once.
        Run("press Interact");
        Assert.False(radio.radioOn);
        Run("axis Vertical 1\nframes 40\naxis Vertical 0\nframes 1");
        Assert.False(radio.radioOn);
    }
}
