/*
 * Checks what bullets and damage do in a DemoScene. This covers pushing an unowned rigid body and
 * marking it, the lifetime of a bullet that misses, hit-box damage multipliers, the target board's
 * damage-per-second readout, and a single death followed by the character's removal.
 */
using UnityEngine;
using Xunit;

public class HitTests
{
    [Fact]
    public void BulletPushesABodyWithoutTargetAndLeavesADecalOrIsGoneAfterFiveSeconds()
    {
        var scene = new DemoScene();
        var crate = new GameObject("Crate");
        crate.transform.position = new Vector3(0, 1, -5);
        crate.AddComponent<BoxCollider>();
        var body = crate.AddComponent<Rigidbody>();
        // This bullet is spawned 1 unit before the crate, flying toward it, so it hits on the next
        // frame.
        Play.Shoot(scene, new Vector3(0, 1, -6), Vector3.forward);
        // This bullet is fired away from everything, so only its lifetime can remove it.
        var missed = Play.Shoot(scene, new Vector3(0, 1, -20), Vector3.back);

        EngineHost.RunFrames(1);
        Assert.True(body.velocity.z > 0);
        // The single child is the decal the hit left on the crate.
        Assert.Equal(1, crate.transform.childCount);
        // The missed bullet survives 241 frames but is gone by 261, which brackets its five-second
        // lifetime.
        EngineHost.RunFrames(240);
        Assert.False(missed == null);
        EngineHost.RunFrames(20);
        Assert.True(missed == null);
    }

    [Fact]
    public void HitBoxMultipliesTheDamageAndAColliderWithoutOneTakesNone()
    {
        var scene = new DemoScene();
        var backpack = new GameObject("Backpack");
        backpack.transform.parent = scene.Enemy.transform;
        backpack.transform.localPosition = new Vector3(0, 1, -0.7f);
        // The backpack gets a collider but no hit box, and it sits just behind the enemy's body at
        // waist height.
        backpack.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.2f);

        // The shot at height 1.8 reaches a hit box with a multiplier. The shot at height 1 is
        // stopped by the backpack first and deals nothing.
        Play.Shoot(scene, new Vector3(24, 1.8f, -3), Vector3.forward);
        Play.Shoot(scene, new Vector3(24, 1, -3), Vector3.forward);
        EngineHost.RunFrames(3);
        // All 20 lost points come from the one multiplied hit.
        Assert.Equal(80, scene.EnemyHealth.Health);
    }

    [Fact]
    public void BulletFiredAtTheTargetBoardShowsItsDamagePerSecond()
    {
        var scene = new DemoScene();
        scene.PlayerModel.Weapon.TryAttack();
        // After 45 frames the board has shown nothing yet.
        EngineHost.RunFrames(45);
        Assert.Null(scene.BoardText.text);
        EngineHost.RunFrames(10);
        // Ten frames later the board reads about 10 damage per second.
        Assert.InRange(float.Parse(scene.BoardText.text), 9.5f, 10.5f);
    }

    [Fact]
    public void DeathComesOnceDisablesTheCharacterAndRemovesItAfterTenSeconds()
    {
        var scene = new DemoScene();
        var deaths = 0;
        scene.EnemyHealth.OnDeath.AddListener(() => deaths++);
        for (var shot = 0; shot < 6; shot++)
        {
            // The six shots, 0.06 apart along x, all land within the same few frames, more than
            // enough to kill.
            Play.Shoot(scene, new Vector3(23.9f + shot * 0.06f, 1.8f, -3), Vector3.forward);
        }
        EngineHost.RunFrames(3);

        // OnDeath fires once, even though shots keep arriving after the death.
        Assert.Equal(1, deaths);
        Assert.False(scene.Enemy.enabled);
        Assert.True(scene.Enemy.GetComponent<Animator>().GetBool("Dead"));
        // A raycast against layer mask 1 through where the body stood finds nothing, so the dead
        // character no longer blocks shots.
        Assert.False(Physics.Raycast(new Vector3(24, 1, -3), Vector3.forward, out _, 10, 1));
        // The character is still present 496 frames after the shots and gone by 506, matching its
        // ten-second removal.
        EngineHost.RunFrames(493);
        Assert.False(scene.Enemy == null);
        EngineHost.RunFrames(10);
        Assert.True(scene.Enemy == null);
    }
}
