/*
 * Exercises the enemy of a freshly built DemoScene from the outside. Time advances only through
 * EngineHost.RunFrames or the Play helpers, so every asserted position and state depends on the
 * frame counts given. The tests cover patrolling the way, attacking a player in sight, searching
 * where he was last seen or where a shot came from, and turning toward shots. They also cover the
 * state machine's start, switch and stop, the reach of each vision area, and the order in which
 * Way hands out its points. EnemyState is read as a state name, and it is "none" before the first
 * frame and after Stop.
 */
using System.Collections.Generic;
using System.Linq;
using AI;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    [Fact]
    public void EnemyWalksItsOpenWayBackAndForth()
    {
        var scene = new DemoScene();
        // The enemy starts near x 25: after 400 frames it is near the far end at x 35, and after
        // another 400 it is back near x 25, so the open way is walked back and forth.
        EngineHost.RunFrames(400);
        Assert.InRange(scene.Enemy.transform.position.x, 34f, 36f);
        EngineHost.RunFrames(400);
        Assert.InRange(scene.Enemy.transform.position.x, 24f, 26f);

        // Followed to its end, with nothing to start the next move, the target is where it stops.
        scene.Enemy.GetComponent<AIStateMachine>().Stop();
        // The second argument is true, and the enemy is sent to waypoint 1, which lies between the
        // two ends checked above.
        scene.Enemy.Movement.StartMovement(scene.Waypoints[1], true);
        // Play.Errors captures everything written to the error output while the frames run, so an
        // empty string means no script logged an exception after reaching the target.
        Assert.Equal("", Play.Errors(() => EngineHost.RunFrames(300)));
        Assert.InRange(scene.Enemy.transform.position.x, 29f, 31f);
    }

    /// <summary>The player put 4 units to the side of the enemy walking its way, then the frames run.</summary>
    static DemoScene PlayerAtThePatrollingEnemysSide(int frames)
    {
        var scene = new DemoScene();
        // The 50 frames let the state machine enter its patrol state and start moving before the
        // player is placed.
        EngineHost.RunFrames(50);
        // The player is placed 4 units along +z, which is to the enemy's side while it walks along
        // x.
        scene.Player.transform.position = scene.Enemy.transform.position + new Vector3(0, 0, 4);
        EngineHost.RunFrames(frames);
        return scene;
    }

    [Fact]
    public void EnemySeeingThePlayerAtItsSideStopsTurnsWidensItsSightAndFiresAfterItsAimDelay()
    {
        // Forty frames are enough to see the player, switch state and turn toward him (+z), but,
        // as checked below, not enough to fire.
        var scene = PlayerAtThePatrollingEnemysSide(40);
        var enemy = scene.Enemy.transform;
        Assert.Equal("AttackState", scene.EnemyState);
        Assert.True(enemy.forward.z > 0.99f);
        // A point 12 units ahead counts as Front here, while the test below shows the resting
        // front reach ends between 7.5 and 8.5, so the attack widened the sight.
        Assert.Equal(VisionArea.Front, scene.Enemy.Vision.GetSideRelativeToAI(enemy.position + enemy.forward * 12));
        Assert.Equal(300, scene.PlayerHealth.Health);

        var stop = enemy.position;
        // Within the next 60 frames the player loses health while the enemy holds its position, so
        // it fires only while standing.
        EngineHost.RunFrames(60);
        Assert.True(scene.PlayerHealth.Health < 300);
        Assert.True(Vector3.Distance(stop, enemy.position) < 0.01f);
    }

    [Fact]
    public void EnemyThatLosesThePlayerWalksWhereItLastSawHimAndStandsIdleThere()
    {
        var scene = PlayerAtThePatrollingEnemysSide(10);
        var enemy = scene.Enemy.transform;
        // The point 8 units behind, along -z, is beyond the back reach of about 3 units, so the
        // enemy loses sight of the player there.
        var lost = enemy.position + new Vector3(0, 0, -8);
        scene.Player.transform.position = lost;
        // A single frame is enough for the state to change once the player is out of sight.
        EngineHost.RunFrames(1);
        Assert.Equal("TryFindEnemyState", scene.EnemyState);

        scene.Player.transform.position = new Vector3(-100, 0, 0);
        // The player is moved far away, so he cannot be found again, and the enemy must end its
        // search idle.
        EngineHost.RunFrames(450);
        Assert.Equal("IdleState", scene.EnemyState);
        Assert.True(Vector3.Distance(lost, enemy.position) < 1, enemy.position.ToString());
        // The point 10 ahead is back to none, so the widened sight was reset when the enemy went
        // idle.
        Assert.Equal(VisionArea.none, scene.Enemy.Vision.GetSideRelativeToAI(enemy.position + enemy.forward * 10));
    }

    [Fact]
    public void ShotsFromBeyondItsSightStopAndTurnTheEnemyThenSendItSearchingThere()
    {
        var scene = new DemoScene();
        var enemy = scene.Enemy.transform;
        // Thirty frames of mouse X at 3 turn the player's camera yaw. Holding Mouse1 then aims,
        // and the single frame with Mouse0 also held fires one shot.
        Play.Mouse(30, 3, 0);
        Play.Frames(10, KeyCode.Mouse1);
        Play.Frames(1, KeyCode.Mouse1, KeyCode.Mouse0);
        Play.Frames(30, KeyCode.Mouse1);
        // The shot comes from beyond the enemy's sight, yet it still switches the enemy to
        // UnderAttackState.
        Assert.Equal("UnderAttackState", scene.EnemyState);
        var hitAt = enemy.position.x;
        Play.Frames(40, KeyCode.Mouse1);
        // The enemy ends up facing -x, back along the shot, and moves at most 0.3 after the hit,
        // so it stops while turning.
        Assert.True(enemy.forward.x < -0.99f);
        Assert.InRange(enemy.position.x - hitAt, 0, 0.3f);

        // A second shot, fired while the enemy is already under attack, moves it on to searching.
        Play.Frames(1, KeyCode.Mouse1, KeyCode.Mouse0);
        Play.Frames(30);
        Assert.Equal("TryFindEnemyState", scene.EnemyState);
        var searching = enemy.position.x;
        // While searching, the enemy walks toward -x, more than 1 unit in 50 frames.
        EngineHost.RunFrames(50);
        Assert.True(enemy.position.x < searching - 1);

        // A shot from close by, hit as the bullet spawns, turns the enemy toward where it was fired.
        scene = new DemoScene();
        enemy = scene.Enemy.transform;
        EngineHost.RunFrames(1);
        // The shot starts 1 unit in front of the enemy (+z) and travels back toward it, so it hits
        // almost as soon as it spawns.
        Play.Shoot(scene, enemy.position + new Vector3(0, 1, 1), Vector3.back);
        EngineHost.RunFrames(40);
        Assert.True(enemy.forward.z > 0.5f, enemy.forward.ToString());
        // Then one from behind, beyond its sight: it searches where that shot came from, not where
        // the player is.
        var from = enemy.position + new Vector3(0, 1, -12);
        // This shot starts 12 units behind the enemy, well past its back reach of about 3 units,
        // so the enemy can only learn of it from the hit.
        Play.Shoot(scene, from, Vector3.forward);
        EngineHost.RunFrames(30);
        Assert.Equal("TryFindEnemyState", scene.EnemyState);
        // The search target is the exact point the bullet was spawned at.
        Assert.Equal(from, scene.Enemy.LastSeenEnemyPosition);
    }

    [Fact]
    public void StateMachineEntersItsFirstStateSwitchesOnATransitionAndStops()
    {
        var scene = new DemoScene();
        // No frame has run yet, so the state machine has not entered any state.
        Assert.Equal("none", scene.EnemyState);
        EngineHost.RunFrames(1);
        Assert.Equal("PatrolState", scene.EnemyState);

        // A shot 3 units behind the enemy flying forward reaches it within the 3 frames that
        // follow.
        Play.Shoot(scene, scene.Enemy.transform.position + new Vector3(0, 1, -3), Vector3.forward);
        EngineHost.RunFrames(3);
        Assert.Equal("UnderAttackState", scene.EnemyState);
        scene.Enemy.GetComponent<AIStateMachine>().Stop();
        Assert.Equal("none", scene.EnemyState);

        // This state is added by hand, outside any machine, to check its own lifecycle.
        var plain = scene.Enemy.gameObject.AddComponent<SuppressShootingState>();
        plain.Enter();
        Assert.True(plain.enabled);
        // GetNext gives null when no transition fires, which is what keeps a machine in its
        // current state.
        Assert.Null(plain.GetNext());
        plain.Exit();
        Assert.False(plain.enabled);
    }

    [Fact]
    public void FirstFiringTransitionInListOrderWins()
    {
        var scene = new DemoScene();
        EngineHost.RunFrames(1);
        var enemy = scene.Enemy.transform;
        // In the same frame the player stands 4 units ahead, in plain sight, and a shot lands from
        // behind. This makes the attack transition and the under-attack transition both fire at
        // once.
        scene.Player.transform.position = enemy.position + enemy.forward * 4;
        Play.Shoot(scene, enemy.position + new Vector3(0, 1, -1.75f), Vector3.forward);
        EngineHost.RunFrames(1);
        Assert.Equal(90, scene.EnemyHealth.Health);
        // The health shows that exactly one hit landed, and AttackState, the transition earlier in
        // the list, is the one taken.
        Assert.Equal("AttackState", scene.EnemyState);
    }

    [Fact]
    public void VisionSideIsFrontBackLeftOrRightWithinItsRangeAndNoneBeyond()
    {
        var scene = new DemoScene();
        EngineHost.RunFrames(1);
        // Identity rotation makes forward +z and right +x, so the offsets below read directly as
        // front, back and sides.
        scene.Enemy.transform.rotation = Quaternion.identity;
        var vision = scene.Enemy.Vision;
        var eyes = scene.Enemy.transform.position;

        // Front reach ends between 7.5 and 8.5 ahead. The height of 5 and the 1 sideways do not
        // move this point out of Front.
        Assert.Equal(VisionArea.Front, vision.GetSideRelativeToAI(eyes + new Vector3(1, 5, 7.5f)));
        Assert.Equal(VisionArea.none, vision.GetSideRelativeToAI(eyes + new Vector3(0, 0, 8.5f)));
        // Back reach ends between 2.5 and 3.5 behind.
        Assert.Equal(VisionArea.Back, vision.GetSideRelativeToAI(eyes + new Vector3(0, 0, -2.5f)));
        Assert.Equal(VisionArea.none, vision.GetSideRelativeToAI(eyes + new Vector3(0, 0, -3.5f)));
        // Each side reaches to between 4.5 and 5.5.
        Assert.Equal(VisionArea.Left, vision.GetSideRelativeToAI(eyes + new Vector3(-4.5f, 0, 0)));
        // At 4.5 to the right and 1 ahead, the point is still Right, not Front.
        Assert.Equal(VisionArea.Right, vision.GetSideRelativeToAI(eyes + new Vector3(4.5f, 0, 1)));
        Assert.Equal(VisionArea.none, vision.GetSideRelativeToAI(eyes + new Vector3(5.5f, 0, 0)));
    }

    [Fact]
    public void ClosedWayGoesRoundAndOpenWayGoesBackAndForth()
    {
        Transform a = new GameObject("A").transform, b = new GameObject("B").transform, c = new GameObject("C").transform;
        // EngineHost.Load fills the serialized wayPoints field. A closed way repeats its first
        // point at the end of the list.
        var closed = EngineHost.Load(new Way(), ("wayPoints", new List<Transform> { a, b, c, a }));
        var open = EngineHost.Load(new Way(), ("wayPoints", new List<Transform> { a, b, c }));

        // In the closed way the repeated a is not handed out twice in a row, so the points cycle
        // a, b, c.
        Assert.Equal(new[] { a, b, c, a, b, c, a }, Enumerable.Range(0, 7).Select(_ => closed.GetNextWayPoint()));
        // In the open way the order reverses at each end without repeating the end point: a, b, c,
        // b, a, b, c.
        Assert.Equal(new[] { a, b, c, b, a, b, c }, Enumerable.Range(0, 7).Select(_ => open.GetNextWayPoint()));
    }
}
