/*
 * Checks the smaller rules behind the jobs: the tracker's counting and timing, how gravity is
 * summed and falls off, the angle helpers, and the limits on jumping, dashing and collecting. The
 * scene-based tests reuse JobTests.Started to begin with the player in control. The gravity test
 * instead empties the loop and builds its own fields, so only those fields count.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests {
    [Fact]
    public void TheTrackerCountsOnlyItsThreeTypesAndTimesFullCompletionAfterTheGoal() {
        var scene = new Scene();
        scene.Run(1);
        var tracker = scene.tracker;
        tracker.OnCollectibleAwakes("Bonus");
        tracker.OnCollectibleCollected("Bonus");
        // Totals of 1 for each type come from the scene's three items. The "Bonus" calls change no
        // count.
        Assert.Equal(new[] { 0, 1, 0, 1, 0, 1 }, new[] { tracker.foundEasy, tracker.totalEasy,
            tracker.foundMedium, tracker.totalMedium, tracker.foundHard, tracker.totalHard });
        tracker.StartGameTimer();
        tracker.OnCollectibleCollected("Easy");
        tracker.OnCollectibleCollected("Medium");
        // The complete time stays "N.A." until StopEndGameTimer is called.
        Assert.Equal("N.A.", tracker.GetCompleteTime());
        // Fifty frames are expected to make one second of timer time.
        scene.Run(50);
        tracker.StopEndGameTimer();
        Assert.Equal(1f, JobTests.Seconds(tracker.GetCompleteTime()), 2);
        Assert.Equal("N.A.", tracker.GetFullCompleteTime());
        scene.Run(50);
        // A second stop does not move the complete time. The full time runs from the start to the
        // later "Hard" collection, which is 100 frames or 2 seconds.
        tracker.StopEndGameTimer();
        tracker.OnCollectibleCollected("Hard");
        Assert.Equal(1f, JobTests.Seconds(tracker.GetCompleteTime()), 2);
        Assert.Equal(2f, JobTests.Seconds(tracker.GetFullCompleteTime()), 2);

        // Here all three items are found before the goal. The full time stays unset until the stop
        // and then equals that stop's time, 25 frames or 0.5 seconds.
        var early = new Scene();
        early.Run(1);
        early.tracker.StartGameTimer();
        foreach (var type in new[] { "Easy", "Medium", "Hard" })
            early.tracker.OnCollectibleCollected(type);
        Assert.Equal("N.A.", early.tracker.GetFullCompleteTime());
        early.Run(25);
        early.tracker.StopEndGameTimer();
        Assert.Equal(0.5f, JobTests.Seconds(early.tracker.GetFullCompleteTime()), 2);

        // FormatTime is private and is reached by reflection. For example, 83.5 seconds formats as
        // hours:minutes:seconds.milliseconds, giving "00:01:23.500".
        var format = typeof(CollectiblesTracker).GetMethod("FormatTime", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal("00:01:23.500", format.Invoke(tracker, new object[] { 83.5f }));
    }

    [Fact]
    public void GravityFallsOffOverOneScaleAlongDownAndOnlyLayerThreeFieldsAddUp() {
        // Reset empties the object list, so only the fields built below are sampled.
        Loop.Reset();
        GameObject Field(int layer, Vector3 position) {
            var field = new GameObject("Field") { layer = layer };
            field.transform.position = position;
            field.transform.localScale = new Vector3(4, 4, 1);
            // The field's radius of 1 at a scale of 4 gives a world radius of 4. Turning it 90
            // degrees makes its down direction point along +x.
            field.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
            field.AddComponent<CircleCollider2D>().radius = 1;
            return field;
        }
        Field(3, Vector3.zero);
        Field(0, Vector3.zero);
        // Only the layer 3 field counts, so the centre gets strength 1 along +x. At distance 2 the
        // strength falls to 0.5, and at distance 4 it reaches 0.
        Assert.Equal(1f, GravitySampler.Sample(Vector2.zero).magnitude, 4);
        Assert.Equal(1f, GravitySampler.Sample(Vector2.zero).x, 4);
        Assert.Equal(0.5f, GravitySampler.Sample(new Vector2(0, 2)).x, 4);
        Assert.Equal(0f, GravitySampler.Sample(new Vector2(4, 0)).magnitude, 4);
        Field(3, new Vector3(0, 2, 0));
        // The point (0,1) lies 1 unit from each layer 3 field, so it gets 0.75 from each, which
        // adds up to 1.5.
        Assert.Equal(1.5f, GravitySampler.Sample(new Vector2(0, 1)).x, 4);
    }

    [Fact]
    public void NormalizeAngleWrapsBothWaysAndRotateRightTurnsClockwise() {
        // 3π/2 wraps to -π/2 and -3π/2 wraps to π/2, while 0.5 is already in range and stays.
        // RotateRight turns up into right, a clockwise quarter turn.
        Assert.Equal(-Mathf.PI / 2, ExtraMath.NormalizeAngle(3 * Mathf.PI / 2), 4);
        Assert.Equal(Mathf.PI / 2, ExtraMath.NormalizeAngle(-3 * Mathf.PI / 2), 4);
        Assert.Equal(0.5f, ExtraMath.NormalizeAngle(0.5f), 4);
        Assert.Equal(new Vector2(1, 0), ExtraMath.RotateRight(new Vector2(0, 1)));
    }

    [Fact]
    public void AJumpIsRefusedTooSoonAfterTheLastOneAndInTheAirAfterTheGraceWindow() {
        var scene = JobTests.Started();
        scene.Run(10, jump: true);
        // Pressing again 10 frames after the jump is refused. So is a press once the player has
        // been in the air past the grace window, which leaves one jump sound and the player still
        // above height 1.
        scene.Run(5, jump: true);
        Assert.Equal(1, scene.jumpSource.timesPlayed);
        scene.Run(10);
        scene.Run(2, jump: true);
        Assert.Equal(1, scene.jumpSource.timesPlayed);
        Assert.True(scene.PlayerHeight() > 1);
    }

    [Fact]
    public void AnUpDashIsSlowerAndASecondDashWaitsForTheGround() {
        var scene = JobTests.Started();
        scene.Run(4, dash: true, vertical: 1);
        Assert.True(scene.animator.GetBool("DashUpRight"));
        var before = scene.player.transform.position;
        scene.Run(5, vertical: 1);
        // The up dash covers 1.35 to 1.45 units in five frames, against 1.9 to 2.0 for a side
        // dash.
        Assert.InRange(Vector3.Distance(before, scene.player.transform.position), 1.35f, 1.45f);
        scene.Run(25);
        // A second dash tried in the air after the first has ended is refused: there is one dash
        // sound and the normal layer.
        scene.Run(5, dash: true);
        Assert.Equal(1, scene.dashSource.timesPlayed);
        Assert.Equal(PlayerControl.PLAYER_LAYER, scene.player.layer);

        var grounded = JobTests.Started();
        // A down dash that reaches the ground brings back the dark border, so the next dash plays
        // its sound a second time.
        grounded.Run(30, dash: true, vertical: -1);
        Assert.Equal(grounded.colors.darkBorder, grounded.colors.mat.GetColor("_ColorA"));
        grounded.Run(5, dash: true);
        Assert.Equal(2, grounded.dashSource.timesPlayed);
    }

    [Fact]
    public void AnItemIgnoresATouchByAnythingNotTaggedPlayer() {
        var scene = new Scene();
        scene.Run(1);
        var item = scene.collectibles[0];
        // A body with a solid collider placed on the item, on an object not tagged as the player,
        // leaves the item uncounted, its collider enabled and its object still in the loop.
        var stone = new GameObject("Stone");
        stone.transform.position = item.transform.position;
        stone.AddComponent<Rigidbody2D>();
        stone.AddComponent<CircleCollider2D>();
        scene.Run(5);
        Assert.Equal(0, scene.tracker.foundEasy);
        Assert.True(item.myCollider.enabled);
        Assert.Contains(item.gameObject, Loop.Objects);
    }
}
