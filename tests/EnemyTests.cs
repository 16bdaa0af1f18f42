/*
 * Tests enemy behaviour in level 1. Each test places the player with Level, moves objects and sets
 * fields through "set" commands, and steps frames through Run. It then checks enemy state
 * (NavMeshAgent destination and speed, AIMovement and AIVision flags) and the lines Run returns
 * for only the commands it was given. Because Game's constructor rebuilds statics and PlayerPrefs,
 * no test sees another's alerts, chases or saved checkpoint.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class EnemyTests : Game
{
    /// <summary>
    /// Builds the argument of a "set … Transform position" command with y fixed at 0.4, the height
    /// Level uses. Invariant culture stops a decimal comma from splitting the comma-separated
    /// triple; for example (8.5, 0.4, 2) becomes "8.5,0.4,2".
    /// </summary>
    static string At(Vector3 p) => p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",0.4," + p.z.ToString(System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void WandererPatrolsPostedReturnsAndFootstepsEcho()
    {
        Level(0, 0);
        var nav = Get<NavMeshAgent>("Enemy 1");
        Vector3 first = nav.destination;
        Assert.Equal(Get<AIMovement>("Enemy 1").goingTo, Pos("Location 1"));
        // The first wander point lies within 10.5 units of the enemy, while goingTo still names
        // Location 1.
        Assert.True(Vector3.Distance(first, Pos("Enemy 1")) <= 10.5f);
        // Steps one frame at a time until the destination changes, capped at 500 frames so a stuck
        // agent fails the next assertion instead of looping.
        for (int i = 0; i < 500 && nav.destination == first; i++) Run("frames 1");
        Assert.NotEqual(first, nav.destination);
        // The first destination, flattened to the enemy's height of 0.4, is within 1 unit of the
        // enemy, so it reached that point before picking the next.
        Assert.True(Vector3.Distance(new Vector3(first.x, 0.4f, first.z), Pos("Enemy 1")) < 1);
        Assert.Equal(Get<AIMovement>("Enemy 1").goingTo, Pos("Location 1"));
        Assert.True(Vector3.Distance(nav.destination, Pos("Enemy 1")) <= 10.5f);

        // Enemy 2 is pushed 5 units off to x = 125; 300 frames later it must stand exactly at
        // (120, 0), its post.
        Run("set \"Enemy 2\" Transform position 125,0.4,5\nframes 300");
        Assert.Equal((120f, 0f), (Pos("Enemy 2").x, Pos("Enemy 2").z));
        // A set counts each SpawnEcho once however many of the 100 frames it lives, so 4 to 6
        // means that many distinct footstep echoes within 1 unit of the enemy.
        var seen = new HashSet<SpawnEcho>();
        for (int i = 0; i < 100; i++, Run("frames 1"))
            seen.UnionWith(Object.FindObjectsOfType<SpawnEcho>().Where(e => Vector3.Distance(e.transform.position, Pos("Enemy 2")) < 1));
        Assert.InRange(seen.Count, 4, 6);
    }

    [Fact]
    public void SeeingThePlayerStartsAChaseThatPingsTheEnemy()
    {
        // The player starts 4 units short of Enemy 2's post at x = 120, close enough to be seen
        // within 3 frames.
        Level(116, 0);
        string output = Run("frames 3");
        Assert.Contains("audio: located", output);
        Assert.True(Get<AIMovement>("Enemy 2").chasing);
        Assert.Equal(3.3f, Get<NavMeshAgent>("Enemy 2").speed, 3);
        // While the enemy is echoed, its model is unparented, its animator is frozen at speed 0
        // and its mesh is shown. Disabling EnemyEcho returns it under "Holder", hidden and
        // animating at speed 1 again, within at most 100 frames.
        Transform model = Get<EnemyEcho>("Enemy 2").model;
        Assert.Null(model.parent);
        Assert.Equal(0f, model.GetComponent<Animator>().speed);
        Assert.True(model.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        Run("set \"Enemy 2\" EnemyEcho enabled false");
        for (int i = 0; i < 100 && model.parent == null; i++) Run("frames 1");
        Assert.Equal("Holder", model.parent.name);
        Assert.False(model.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        Assert.Equal(1f, model.GetComponent<Animator>().speed);
    }

    [Fact]
    public void LeavingTheRangeStartsASearchThatEndsWithTheLostSound()
    {
        Level(116, 0);
        // After 60 frames of chase, 150 frames walking backwards carry the player out of range,
        // turning the chase into a search.
        Run("frames 60\naxis Vertical -1\nframes 150");
        var vision = Get<AIVision>("Enemy 2");
        Assert.True(vision.searching);
        Assert.False(Get<AIMovement>("Enemy 2").chasing);
        // The lost sound is absent for 250 frames and present within the next 200, which brackets
        // when the search ends. After that the destination is back at the post (120, 0).
        Assert.DoesNotContain("audio: lost", Run("frames 250"));
        Assert.Contains("audio: lost", Run("frames 200"));
        Assert.False(vision.searching);
        Assert.Equal((120f, 0f), (Get<NavMeshAgent>("Enemy 2").destination.x, Get<NavMeshAgent>("Enemy 2").destination.z));
    }

    [Fact]
    public void SearchingEnemySeesThePlayerStepBackInFrontOfIt()
    {
        Level(124, 0);
        // Jumping to x = 127 puts the player out of view long enough to start a search; returning
        // to x = 124 within 20 frames turns it into a chase.
        Run("frames 5\nset Player Transform position 127,0.4,0\nframes 10");
        Assert.True(Get<AIVision>("Enemy 2").searching);
        Run("set Player Transform position 124,0.4,0\nframes 20");
        Assert.False(Get<AIVision>("Enemy 2").searching);
        Assert.True(Get<AIMovement>("Enemy 2").chasing);
    }

    [Fact]
    public void TouchHurtsThenPausesAndASecondTouchCaptures()
    {
        // Within 60 frames the enemy reaches the player. The first touch plays hurt and ring,
        // blurs the camera, makes the player invulnerable and pauses the enemy.
        var player = Level(116, 0);
        string output = Run("frames 60");
        Assert.Contains("audio: hurt", output);
        Assert.Contains("audio: ring", output);
        Assert.True(Find("Main Camera").GetComponent<Blur>().enabled);
        Assert.True(player.invulnerable);
        Assert.True(Get<AIMovement>("Enemy 2").pause);
        // An exact equality after 50 frames of the player backing away shows the pause holds the
        // enemy completely still.
        Vector3 stood = Pos("Enemy 2");
        Run("axis Vertical -1\nframes 50\naxis Vertical 0");
        Assert.Equal(stood, Pos("Enemy 2"));
        // Once the pause has passed, a second touch within 300 frames ends in Game Over.
        Run("frames 300");
        Assert.NotNull(Find("Game Over"));
    }

    [Fact]
    public void SearchingEnemyFindsThePlayerInALocker()
    {
        // The player stands at the locker position used by the locker test, and the enemy is
        // placed 5 units away along x so it starts a chase. Hiding while chased removes the enemy
        // and the locker set within 5 frames, and Game Over follows within 110.
        Level(-10, 0.5f);
        Run("set \"Enemy 1\" Transform position -15,0.4,0.5\nframes 3");
        Assert.True(Get<AIMovement>("Enemy 1").chasing);
        Run("down Interact\nframes 5");
        Assert.Null(Find("Enemy 1"));
        Assert.Null(Find("Locker Set"));
        Run("frames 110");
        Assert.NotNull(Find("Game Over"));
    }

    [Fact]
    public void SearchingEnemyFindsThePlayerUnderATable()
    {
        Level(-20, 1.3f);
        // Crouch is toggled on and the enemy is placed 4.8 units away. Crawling forward for 40
        // frames puts the player under the table, where the enemy is removed and the Grabber
        // animator shows the crawl.
        Run("press Crouch\nset \"Enemy 1\" Transform position -20,0.4,-3.5\nframes 3");
        Assert.True(Get<AIMovement>("Enemy 1").chasing);
        Run("axis Vertical 1\nframes 40\naxis Vertical 0\nframes 5");
        Assert.Null(Find("Enemy 1"));
        Assert.Equal("Crawling", Get<Animator>("Grabber").state);
        Run("frames 110");
        Assert.NotNull(Find("Game Over"));
    }

    [Fact]
    public void AlertingEchoSendsTheNearestEnemyWithOneAlertSound()
    {
        Level(0, 0);
        // At level start with the player at (0, 0), Enemy 1 is the nearest enemy.
        Assert.Equal("Enemy 1", AlertManager.nearestEnemy);
        Vector3 enemy = Pos("Enemy 1");
        // An echo range of 9 with the crate 8 units from the enemy puts the enemy inside it. Three
        // echoes 20 frames apart yield one "ENEMY ALERTED" path but exactly one alert sound. The
        // destination then matches the crate's x to one decimal place.
        string output = Run("set Crate EchoAttributes echoRange 9\nset Crate Transform position " + At(enemy + new Vector3(8, 0, 0)) + "\nframes 30\nset Crate ObjectEcho spawnOnce true\nframes 20\nset Crate ObjectEcho spawnOnce true\nframes 20");
        Assert.Contains("Enemy 1 ALERTED", output);
        Assert.Single(output.Split('\n'), l => l.StartsWith("audio: alert"));
        Assert.Equal(Pos("Crate").x, Get<NavMeshAgent>("Enemy 1").destination.x, 1);
        // After another 60 frames, a fresh echo plays the alert sound again, so the silence after
        // an alert is shorter than that gap.
        Assert.Contains("audio: alert", Run("frames 60\nset Crate ObjectEcho spawnOnce true\nframes 20"));

        // Two frames after the player moves to x = 118, Enemy 2 becomes nearest.
        Run("set Player Transform position 118,0.4,0\nframes 2");
        Assert.Equal("Enemy 2", AlertManager.nearestEnemy);
        // disableEnemies removes both enemies within one frame.
        Run("set \"Alert Manager\" AlertManager disableEnemies true\nframes 1");
        Assert.Null(Find("Enemy 1"));
        Assert.Null(Find("Enemy 2"));
    }

    [Fact]
    public void EnemyOpensDoorsThatCloseAgain()
    {
        Level(42, 1);
        // Placing the enemy at (10, 0.4, 3) beside the door opens it at once, and the door's
        // collider becomes a trigger.
        Assert.Contains("audio: door open", Run("set \"Enemy 1\" Transform position 10,0.4,3\nframes 2"));
        Assert.True(Get<BoxCollider>("Door").isTrigger);
        Run("frames 110");
        // Within 110 frames the door closes by itself and its collider is solid again.
        Assert.False(Get<BoxCollider>("Door").isTrigger);
    }

    [Fact]
    public void PostedEnemyLuredByANoisemakerSilencesItAndGoesBackToItsPost()
    {
        Level(140, 20);
        // A running noisemaker dropped near Enemy 2's post at (120, 0.14, 9.5) is switched off
        // within 500 frames. Within 300 more, the enemy is back at (120, 0).
        Run("set Noisemaker Noisemaker noiseMakerOn true\nset Noisemaker Transform position 120,0.14,9.5\nframes 500");
        Assert.False(Get<Noisemaker>("Noisemaker").noiseMakerOn);
        Run("frames 300");
        Assert.Equal((120f, 0f), (Pos("Enemy 2").x, Pos("Enemy 2").z));
    }
}
