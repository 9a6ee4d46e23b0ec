/*
 * Plays keyboard and mouse input into a DemoScene and checks the player's response. The tests
 * cover walking relative to the camera yaw, clamping the camera pitch, raising the weapon and
 * aiming, firing, the ammo counter and reloading. Input is held only for the frames a Play call
 * runs and is cleared afterwards, so each call is one uninterrupted press.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void WalkingFollowsTheCameraYawAndTurnsTheBody()
    {
        var scene = new DemoScene();
        // Thirty frames of mouse X at 3 turn the camera yaw to face +x, so W then walks along +x.
        Play.Mouse(30, 3, 0);
        Play.Frames(50, KeyCode.W);

        var position = scene.Player.transform.position;
        // The walk stays on the x axis, with z kept within ±0.1.
        Assert.True(position.x > 2 && Mathf.Clamp(position.z, -0.1f, 0.1f) == position.z, position.ToString());
        Assert.True(scene.Player.transform.forward.x > 0.99f);
        var animator = scene.Player.GetComponent<Animator>();
        Assert.True(animator.GetBool("Moving"));
        Assert.True(animator.GetFloat("Speed") > 0.9f && animator.GetFloat("MoveY") > 0.99f);
    }

    [Fact]
    public void MouseTurnsTheRigWithinItsPitchAndRightMouseBringsTheCameraToTheAimingOffset()
    {
        var scene = new DemoScene();
        // Pushing the mouse down clamps the pitch at 80 degrees. Pushing it up clamps at 300,
        // which is -60, so the pitch stays within -60 to 80.
        Play.Mouse(40, 0, -3);
        Assert.Equal(80, scene.Camera.transform.rotation.eulerAngles.x, 1);
        Play.Mouse(60, 0, 3);
        Assert.Equal(300, scene.Camera.transform.rotation.eulerAngles.x, 1);
        Play.Mouse(20, 0, -3);

        // After 60 frames of holding Mouse1, the camera sits at its aiming offset and the weapon's
        // aim target has settled at these positions.
        Play.Frames(60, KeyCode.Mouse1);
        Assert.Equal(-1.5f, scene.Camera.RaycastFromCamera(0, 0).z, 1);
        var aimPoint = scene.PlayerModel.WeaponAimTarget.position;
        Assert.Equal(9.9f, aimPoint.z, 2);
        Assert.Equal(0.3f, aimPoint.x, 2);
    }

    [Fact]
    public void RightMouseRaisesTheWeaponAndLeftMouseFiresAtTheAimPoint()
    {
        var scene = new DemoScene();
        Play.Frames(10, KeyCode.Mouse1);
        // Ten frames of aiming take the rig weight past 0.8, the point from which firing is
        // allowed.
        Assert.True(scene.Player.GetComponent<Rig>().weight > 0.8f);

        Play.Frames(1, KeyCode.Mouse1, KeyCode.Mouse0);
        Assert.Equal("Rifle", scene.WeaponName.text);
        Assert.Equal("29/30", scene.Counter.text);
        // Firing leaves the weapon rotated -3 degrees about its local x axis, read here as 357.
        Assert.Equal(357, scene.PlayerModel.Weapon.transform.localRotation.eulerAngles.x, 0);
        Play.Frames(60);
        Assert.True(float.Parse(scene.BoardText.text) > 0);
    }

    [Fact]
    public void ReloadShowsDotsMovesTheMagazineToTheLeftHandAndRefillsAfterTheReloadingTime()
    {
        var scene = new DemoScene();
        var weapon = scene.PlayerModel.Weapon;
        Play.Frames(1, KeyCode.R);
        Assert.Equal("...", scene.Counter.text);
        Assert.Equal("LeftHand", weapon.Magazine.parent.name);

        // Seventy-one frames into the reload the counter still shows dots, and 81 frames in the
        // magazine is refilled and back in its point.
        Play.Frames(70);
        Assert.Equal("...", scene.Counter.text);
        Play.Frames(10);
        Assert.Equal("30/30", scene.Counter.text);
        Assert.Same(weapon.MagazinePoint, weapon.Magazine.parent);
    }

    [Fact]
    public void NoShotBeforeTheAimBlendPassesPointEightAndNoSecondReloadDuringOne()
    {
        var scene = new DemoScene();
        // Eight frames of aiming are not enough for the aim blend to pass 0.8, so holding fire
        // does nothing. The ninth frame fires one shot.
        Play.Frames(8, KeyCode.Mouse1, KeyCode.Mouse0);
        Assert.Equal("30/30", scene.Counter.text);
        Play.Frames(1, KeyCode.Mouse1, KeyCode.Mouse0);
        Assert.Equal("29/30", scene.Counter.text);

        // Holding R for 20 frames starts one reload and neither restarts it nor logs an exception.
        var errors = Play.Errors(() => Play.Frames(20, KeyCode.R));
        Assert.Equal("...", scene.Counter.text);
        Assert.Equal("", errors);
    }

    [Fact]
    public void ShotOnAnEmptyMagazineStartsAReloadThatRefillsIt()
    {
        var scene = new DemoScene();
        var weapon = scene.PlayerModel.Weapon;
        EngineHost.RunFrames(1);
        // TryAttack fires without aiming. Eleven frames between shots lets every one of the 30 go
        // off.
        for (var shot = 0; shot < 30; shot++)
        {
            Assert.True(weapon.TryAttack());
            EngineHost.RunFrames(11);
        }
        Assert.Equal("0/30", scene.Counter.text);

        // With the magazine empty, the attempt fails but starts a reload, which refills the
        // magazine within 80 frames.
        Assert.False(weapon.TryAttack());
        Assert.True(weapon.IsReloading);
        Assert.Equal("...", scene.Counter.text);
        EngineHost.RunFrames(80);
        Assert.Equal("30/30", scene.Counter.text);
    }
}
