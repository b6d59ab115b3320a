/*
 * Drives the shared Scene frame by frame and checks each job through what it exposes, such as
 * animator flags, layers, audio counts, positions and timer strings. Started and RunUntil give
 * each test a common start at the point where the player takes control, and Seconds turns the
 * tracker's time strings into numbers for range checks. Test parallelization is off because the
 * tests share static state, such as the physics' ignored layer pairs and touching set, the object
 * list the physics reads, and the level clock, so two scenes running at once would disturb each
 * other.
 */
using System;
using System.Linq;
using System.Reflection;
using NaughtyAttributes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, through the level that play/ builds and the stand-in's loop.</summary>
public class JobTests {
    /// <summary>
    /// One frame with jump held leaves the menu and starts the intro. The loop then runs until the
    /// tutorial shows, which is when control is handed over, and fails after 500 frames.
    /// </summary>
    internal static Scene Started() {
        var scene = new Scene();
        scene.Run(1, jump: true);
        RunUntil(scene, () => scene.tutorial.activeSelf, 500);
        return scene;
    }

    /// <summary>Runs frames until done, failing after the limit.</summary>
    internal static void RunUntil(Scene scene, Func<bool> done, int limit, float horizontal = 0) {
        // The condition is checked before every frame, so nothing runs when it already holds. The
        // assertion fails once the limit's worth of frames has run without success, and the
        // horizontal input is held on every frame.
        for (int i = 0; !done(); i++) {
            Assert.True(i < limit, "not reached in " + limit + " frames");
            scene.Run(1, horizontal: horizontal);
        }
    }

    /// <summary>
    /// Parses strings such as "00:00:00.500" into 0.5. The tracker's "N.A." cannot be parsed, so
    /// callers pass only real times.
    /// </summary>
    internal static float Seconds(string time) => (float)TimeSpan.Parse(time).TotalSeconds;

    [Fact]
    public void JumpAtTheMenuPlaysTheIntroAndHandsOverControl() {
        var scene = new Scene();
        scene.Run(1, jump: true);
        Assert.False(scene.mainMenu.activeSelf);
        Assert.True(scene.femaleAnimator.GetBool("FemaleIntro") && scene.meteoriteAnimator.GetBool("Meteorite"));
        // Jump stays held for 60 more frames, yet the pop sound is expected only once, so a held
        // key does not repeat it.
        scene.Run(60, jump: true);
        Assert.False(scene.music.isPlaying);
        Assert.Equal(1, scene.popSource.timesPlayed);
        // A falling PlayerAngle means the player has moved right, which is clockwise, so a drop of
        // more than 1 shows the intro moves the player without any input.
        float start = scene.PlayerAngle();
        scene.Run(100);
        Assert.True(scene.animator.GetBool("IntroLookUp"));
        Assert.InRange(scene.shake.shakeMagnitude, 0.01f, 1f);
        Assert.True(scene.PlayerAngle() < start - 1, "the player runs right on its own");
        Assert.False(scene.control.enableUserControl);
        Assert.False(scene.cameraHandler.enabled);
        RunUntil(scene, () => scene.tutorial.activeSelf, 500);
        Assert.InRange(Time.timeSinceLevelLoad, 9f, 9.3f);
        Assert.True(scene.control.enableUserControl && scene.cameraHandler.enabled);
        Assert.Equal(scene.intro.standardShakeMagnitude, scene.shake.shakeMagnitude);
        Assert.True(scene.music.isPlaying);
        Assert.InRange(scene.music.volume, scene.intro.musicVolume - 0.01f, scene.intro.musicVolume);
        // Stopping the timer at the moment of handover is expected to read about half a second.
        scene.tracker.StopEndGameTimer();
        Assert.InRange(Seconds(scene.tracker.GetCompleteTime()), 0.45f, 0.55f);
        Assert.Equal(1, scene.popSource.timesPlayed);
    }

    [Fact]
    public void HoldingRightRunsClockwiseAlongTheSurfaceAndLeftBack() {
        var scene = Started();
        float start = scene.PlayerAngle();
        scene.Run(60, horizontal: 1);
        float right = scene.PlayerAngle();
        Assert.True(right < start - 1);
        // A height within 0.02 of zero counts as standing on the surface. A dot product near 1
        // between the player's up and the outward direction from the origin shows the body is
        // turned to match the ground.
        Assert.InRange(scene.PlayerHeight(), -0.02f, 0.02f);
        var outward = scene.player.transform.position.normalized;
        Assert.InRange(Vector3.Dot(scene.player.transform.up, outward), 0.999f, 1.001f);
        Assert.True(scene.animator.GetBool("Running") && !scene.animator.GetBool("InAir"));
        // The mirror's x scale records facing: 1 for right, -1 for left.
        Assert.Equal(1, scene.playerAnim.mirrorTransform.localScale.x);
        scene.Run(120, horizontal: -1);
        Assert.True(scene.PlayerAngle() > right + 1);
        Assert.Equal(-1, scene.playerAnim.mirrorTransform.localScale.x);
        scene.Run(10);
        // Ten idle frames are enough to bring the speed below 0.05.
        Assert.True(scene.body.velocity.magnitude < 0.05f, "idle on the ground, the run is damped");
    }

    [Fact]
    public void AGroundedJumpLeavesTheSurfaceAndLandsAgain() {
        var scene = Started();
        // Jump is held for all 15 frames, but only one jump sound is expected.
        scene.Run(15, jump: true);
        Assert.True(scene.PlayerHeight() > 1.5f);
        Assert.True(scene.animator.GetBool("InAir") && scene.animator.GetBool("Jump"));
        Assert.Equal(1, scene.jumpSource.timesPlayed);
        scene.Run(75);
        Assert.InRange(scene.PlayerHeight(), -0.02f, 0.02f);
        Assert.False(scene.animator.GetBool("InAir"));
    }

    [Fact]
    public void ADashLeftCurvesAlongThePlanetThroughTheRockAndRefillsInTheAir() {
        var scene = Started();
        // During the dash the player is on the dashing layer and its border uses the bright
        // colour. After the dash it returns to the normal layer and the dark colour.
        scene.Run(4, dash: true, horizontal: -1);
        Assert.Equal(PlayerControl.PLAYER_DASHING_LAYER, scene.player.layer);
        Assert.True(scene.animator.GetBool("DashRight"));
        Assert.Equal(scene.colors.brightBorder, scene.colors.mat.GetColor("_ColorA"));
        var before = scene.player.transform.position;
        scene.Run(5, horizontal: -1);
        // Five frames of dash move the player between 1.9 and 2.0 units. RuleTests compares this
        // with the up dash.
        Assert.InRange(Vector3.Distance(before, scene.player.transform.position), 1.9f, 2.0f);
        Assert.InRange(scene.PlayerHeight(), 0.3f, 1f);
        Assert.True(Shader.GetGlobalFloat("_WobbleActive") > 0);
        scene.Run(20, horizontal: -1);
        Assert.True(scene.PlayerAngle() > 128, "past the rock, which stands at 120 degrees");
        Assert.InRange(scene.PlayerHeight(), 0.3f, 1.2f);
        Assert.Equal(PlayerControl.PLAYER_LAYER, scene.player.layer);
        Assert.False(scene.animator.GetBool("DashRight"));
        // The player keeps a speed of about 19 to 20.5 after the dash ends and is still in the
        // air.
        Assert.InRange(scene.body.velocity.magnitude, 19f, 20.5f);
        Assert.True(scene.animator.GetBool("InAir"));
        Assert.Equal(scene.colors.darkBorder, scene.colors.mat.GetColor("_ColorA"));
        Assert.Equal(1, scene.dashSource.timesPlayed);

        // A solid circle of radius 2.5 is placed 3.7 above the player, which leaves 1.2 units of
        // space overhead. The same dash must then stay between 0.1 and 0.3 high, below the 0.3 to
        // 1 that the open sky allows.
        var roofed = Started();
        var roof = new GameObject("Roof");
        roof.transform.position = roofed.player.transform.position + roofed.player.transform.up * 3.7f;
        roof.AddComponent<CircleCollider2D>().radius = 2.5f;
        roofed.Run(4, dash: true, horizontal: -1);
        Assert.InRange(roofed.PlayerHeight(), 0.1f, 0.3f);
    }

    [Fact]
    public void TheCameraRigStaysStillUntilTheIntroHandsOverThenClosesIn() {
        var scene = new Scene();
        var rest = scene.cameraRig.transform.position;
        // Jump is held through 300 intro frames, and the rig must not move at all, which the exact
        // equality checks.
        scene.Run(300, jump: true);
        Assert.Equal(rest, scene.cameraRig.transform.position);
        RunUntil(scene, () => scene.tutorial.activeSelf, 500);
        // Two hundred frames after handover, the rig must be within 0.1 of the player and turned
        // the same way.
        scene.Run(200);
        Assert.True(Vector3.Distance(scene.cameraRig.transform.position, scene.player.transform.position) < 0.1f);
        Assert.True(Vector3.Dot(scene.cameraRig.transform.up, scene.player.transform.up) > 0.999f);
    }

    [Fact]
    public void AShakeStaysWithinItsMagnitudeAndComesBackToRest() {
        var scene = new Scene();
        // One frame runs first, so the rest position is read after the scene has run once.
        scene.Run(1);
        var camera = scene.shake.transform;
        var rest = camera.localPosition;
        scene.shake.shakeMagnitude = 0.5f;
        // The 20 sampled frames fall inside the shake and the 10 after it end it. The final exact
        // equality needs the camera back on its rest position, not only near it.
        scene.shake.TriggerShake(0.5f);
        float largest = 0;
        for (int i = 0; i < 20; i++) {
            scene.Run(1);
            largest = Math.Max(largest, Vector3.Distance(rest, camera.localPosition));
        }
        Assert.InRange(largest, 0.05f, 0.5f);
        scene.Run(10);
        Assert.Equal(rest, camera.localPosition);
    }

    [Fact]
    public void TouchingAnItemCountsItOnceAndItShrinksTowardThePlayerAndIsGone() {
        var scene = Started();
        var item = scene.collectibles.Single(c => c.type == "Medium");
        // An item placed 0.9 to the player's right overlaps on the next frame. The physics sends
        // OnTriggerEnter2D only when a pair begins to overlap, so an item that stays in contact is
        // counted once, as the check after ten more frames confirms.
        item.transform.position = scene.player.transform.position + scene.player.transform.right * 0.9f;
        scene.Run(1);
        Assert.Equal(1, scene.tracker.foundMedium);
        Assert.Equal(0, scene.tracker.foundEasy + scene.tracker.foundHard);
        Assert.Single(scene.coinSource.oneShots);
        scene.Run(10);
        Assert.Equal(1, scene.tracker.foundMedium);
        Assert.InRange(item.transform.localScale.x, 0.1f, 0.9f);
        Assert.True(Vector3.Distance(item.transform.position, scene.player.transform.position) < 0.9f);
        scene.Run(20);
        // Thirty frames after the touch, the item's object has been removed from the loop's list.
        Assert.DoesNotContain(item.gameObject, Loop.Objects);
    }

    [Fact]
    public void ReachingTheGoalWalksThePlayerToTheMarkThenShowsTheScoreboard() {
        var scene = Started();
        // Holding right until control is taken away reaches the goal, and this must happen within
        // 300 frames.
        RunUntil(scene, () => !scene.control.enableUserControl, 300, 1);
        float reached = Time.timeSinceLevelLoad;
        // The third argument sets the precision to one decimal place.
        Assert.Equal(reached - 8.62f, Seconds(scene.tracker.GetCompleteTime()), 1);
        Assert.False(scene.cameraHandler.enabled);
        RunUntil(scene, () => scene.animator.GetBool("PlayEndGame"), 300);
        Assert.True(scene.femaleAnimator.GetBool("PlayEndGame"));
        // The walk ends within one unit of the outro's x position plus its targetPositionRight.
        float mark = scene.outro.transform.position.x + scene.outro.targetPositionRight;
        Assert.InRange(scene.player.transform.position.x, mark - 1, mark + 1);
        scene.Run(2);
        Assert.Equal(-1, scene.playerAnim.mirrorTransform.localScale.x);
        // The scoreboard first shows between 495 and 500 frames after the turn. Control comes back
        // between 245 and 250 frames after that.
        scene.Run(495);
        Assert.False(scene.scoreBoard.activeSelf);
        scene.Run(5);
        Assert.True(scene.scoreBoard.activeSelf);
        scene.Run(245);
        Assert.False(scene.control.enableUserControl);
        scene.Run(5);
        Assert.True(scene.control.enableUserControl && scene.cameraHandler.enabled);
    }

    [Fact]
    public void TheScoreboardShowsCountsTheFlooredPercentAndBothTimes() {
        var scene = Started();
        // The board then reads 1/1 for easy, so collectibles[0] is the easy item. One item of
        // three is 33.3%, which is floored to 33.
        scene.collectibles[0].transform.position = scene.player.transform.position;
        scene.Run(50);
        // Moving the outro onto the player reaches the goal without running there.
        scene.outro.transform.position = scene.player.transform.position;
        RunUntil(scene, () => scene.scoreBoard.activeSelf, 600);
        scene.Run(1);
        var board = scene.scoreboard;
        Assert.Equal("Total: 33%", board.displayPercent.text);
        Assert.Equal(new[] { "1/1", "0/1", "0/1" }, new[] { board.displayEasy.text, board.displayNormal.text, board.displayHard.text });
        string complete = scene.tracker.GetCompleteTime();
        // The exact text includes two spaces after "100%". "N.A." stands in until every item is
        // found.
        Assert.Equal("Time to first complete: " + complete + "\nTime to 100%  complete: N.A.", board.displayTimes.text);
        scene.collectibles[1].transform.position = scene.player.transform.position;
        scene.collectibles[2].transform.position = scene.player.transform.position;
        scene.Run(2);
        Assert.Equal("Total: 100%", board.displayPercent.text);
        string full = scene.tracker.GetFullCompleteTime();
        // The outro frames pass before the last two items are collected, so the full time ends
        // more than ten seconds after the first one.
        Assert.True(Seconds(full) > Seconds(complete) + 10);
        Assert.EndsWith("Time to 100%  complete: " + full, board.displayTimes.text);
    }

    [Fact]
    public void StopAndPlayReplaysItsSourceAndOneShotDoesNotInterruptIt() {
        var scene = new Scene();
        // Trigger on the pop sound restarts a source that is already playing, so its play count
        // reaches 2 and it keeps playing.
        scene.popSource.Play();
        scene.intro.soundPop.Trigger();
        Assert.Equal(2, scene.popSource.timesPlayed);
        Assert.True(scene.popSource.isPlaying);
        // The coin sound plays as a one-shot. The play count stays at 1, and the clip is added to
        // oneShots.
        scene.coinSource.Play();
        scene.tracker.soundCoin.Trigger();
        Assert.Equal(1, scene.coinSource.timesPlayed);
        Assert.Equal(new[] { scene.coinSource.clip }, scene.coinSource.oneShots);
        Assert.True(scene.coinSource.isPlaying);
    }

    [Fact]
    public void TheSetDarkAndSetLightMenuItemsSetThePlayerColours() {
        var scene = new Scene();
        // Finds the single public ColorMgr method whose ContextMenu attribute carries that item
        // name and calls it on the scene's ColorMgr. Single throws when no method or more than one
        // method matches.
        void Menu(string item) => typeof(ColorMgr).GetMethods()
            .Single(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == item).Invoke(scene.colors, null);
        Menu("Set Dark");
        Assert.Equal(scene.colors.darkBorder, scene.colors.mat.GetColor("_ColorA"));
        Assert.Equal(scene.colors.darkFill, scene.colors.mat.GetColor("_ColorB"));
        Menu("Set Light");
        Assert.Equal(scene.colors.brightBorder, scene.colors.mat.GetColor("_ColorA"));
        Assert.Equal(scene.colors.brightFill, scene.colors.mat.GetColor("_ColorB"));
    }

    [Fact]
    public void GizmosDrawTheGravityFieldAndTheDashPath() {
        var scene = new Scene();
        scene.Run(2);
        // The list is cleared so only what this one OnDrawGizmos send draws is counted.
        Gizmos.drawn.Clear();
        Loop.Send("OnDrawGizmos");
        var rays = Gizmos.drawn.Where(d => d.kind == "ray").ToList();
        Assert.Equal(36, rays.Count);
        Assert.All(rays, r => Assert.Equal(Color.magenta, r.color));
        // Each magenta ray starts at its sample point and ends at that point plus the gravity
        // sampled there.
        Assert.Equal((Vector2)rays[0].from + GravitySampler.Sample(rays[0].from), (Vector2)rays[0].to);
        var square = Gizmos.drawn.Where(d => d.color.Equals(Color.red)).ToList();
        Assert.Equal(4, square.Count);
        // The four red lines form a square whose corners lie at ±12.
        Assert.Contains(square, l => l.from.Equals(new Vector3(-12, -12, 0)) && l.to.Equals(new Vector3(12, -12, 0)));
        var path = Gizmos.drawn.Where(d => d.color.Equals(Color.green)).ToList();
        Assert.Equal(10, path.Count);
        Assert.InRange(path[9].to.magnitude, 10.5f, 11.5f);
    }

    [Fact]
    public void ADropdownListKeepsOrderAndDuplicatesThroughTheCast() {
        // The same key is added twice, and unlike a dictionary the list keeps both entries in
        // insertion order. The cast to DropdownList<object> must keep them as well.
        var list = new DropdownList<int> { { "Slow", 4 }, { "Fast", 50 }, { "Slow", 5 } };
        var expected = new[] { ("Slow", 4), ("Fast", 50), ("Slow", 5) };
        Assert.Equal(expected, list.Select(e => (e.Key, (int)e.Value)));
        Assert.Equal(expected, ((DropdownList<object>)list).Select(e => (e.Key, (int)e.Value)));
    }
}
