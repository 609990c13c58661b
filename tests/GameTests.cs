/*
 * Drives the example's Level through xUnit facts. Each fact starts from Fresh, which builds a
 * Level and runs half a second of frames. It then sets the throttle slider, the stick and the
 * buttons, and sends collisions and trigger entries. Finally it checks HeliController's mode text,
 * speed, UI objects and sounds, the checkpoints and GameManager.GameOver. Throttle and
 * AssertRunEndsTwoSecondsLater wrap the two step patterns the facts share. Because the Level
 * constructor resets the static scene, GameOver and the stick, a fact can start over midway by
 * building another level.
 */
using System;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// GameOver, the checkpoint counter and the stand-in's scene are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test for each thing the game does, in the example's level, then the rule cases those rest on.
public class GameTests
{
    /// <summary>
    /// Half a second is 30 frames, enough for every active behaviour's Start to have run; Fly
    /// checks that the engine sound is playing by then.
    /// </summary>
    static Level Fresh()
    {
        var level = new Level();
        level.Run(0.5f);
        return level;
    }

    static void Throttle(Level level, float throttle, float seconds)
    {
        level.heli.Throttle.value = throttle;
        level.Run(seconds);
    }

    /// <summary>
    /// Brackets a two-second delay: the run must still be on after 1.9 s and over after 2.1 s.
    /// </summary>
    static void AssertRunEndsTwoSecondsLater(Level level)
    {
        level.Run(1.9f);
        Assert.False(GameManager.GameOver);
        level.Run(0.2f);
        Assert.True(GameManager.GameOver);
    }

    /// <summary>
    /// Level keeps the wreck prefab out of the scene, so this finds only a copy made by a crash.
    /// </summary>
    static bool Crashed() => GameObject.FindGameObjectWithTag("BlastPlane") != null;

    [Fact]
    public void Fly()
    {
        var level = Fresh();
        var text = level.heli.modeText;
        // The needle gets a tilt beforehand, to show that only its z angle is driven (checked
        // below).
        level.heli.uiNeedle.transform.eulerAngles = new Vector3(20, 0, 0);
        Assert.Equal(("Stop", Color.black), (text.text, text.color));
        Assert.True(level.heli.flyAudio.isPlaying && !level.heli.flyAudio.mute);
        Throttle(level, 0.3f, 0.1f);
        Assert.Equal(("Landing", Color.yellow), (text.text, text.color));
        Throttle(level, 1, 8);
        Assert.Equal(("Flying", Color.green), (text.text, text.color));
        // The test models speed as 0.7 × (1 − e^(−0.4 t)) with t = 8.1 s of throttle: 0.7 × (1 −
        // e^−3.24) ≈ 0.67.
        Assert.Equal(0.7f * (1 - MathF.Exp(-0.4f * 8.1f)), level.Speed, 2);
        Assert.True(level.plane.transform.position.z > 200);
        Assert.Equal((20f, 0f), (level.heli.uiNeedle.transform.eulerAngles.x, level.heli.uiNeedle.transform.eulerAngles.y));
        // At that speed the needle reads about −67°, and the engine pitch is 0.8 + 0.67 / 5 ≈
        // 0.93.
        Assert.Equal(-level.Speed * 100, level.heli.uiNeedle.transform.eulerAngles.z, 3);
        Assert.Equal(0.8f + level.Speed / 5, level.heli.flyAudio.pitch, 1);

        SimpleJoystick.Drag(0.5f, -1);
        level.Run(5);
        var angles = level.plane.transform.eulerAngles;
        Assert.True(level.plane.transform.position.y > 20 && angles.x < -5, "pulling the stick climbs");
        Assert.True(angles.y > 20 && angles.z < -5, "the stick to the right turns and banks");

        // Lifted to y 500, the plane is back near 200 within two frames, so 200 acts as the
        // ceiling.
        level.plane.transform.position = new Vector3(0, 500, 0);
        level.Run(0.02f);
        Assert.InRange(level.plane.transform.position.y, 199, 201);
    }

    [Fact]
    public void Boost()
    {
        var level = Fresh();
        level.heli.boostButton();
        // Boost multiplies by 1.4 and swaps which button shows; its full-throttle speed of 0.98 is
        // 0.7 × 1.4.
        Assert.Equal((false, true, 1.4f), (level.heli.x1Btn.activeInHierarchy, level.heli.xxBtn.activeInHierarchy, level.heli.speedBoost));
        Throttle(level, 1, 25);
        Assert.Equal(0.98f, level.Speed, 2);
        level.heli.boostButton();
        Assert.Equal((true, false, 1f), (level.heli.x1Btn.activeInHierarchy, level.heli.xxBtn.activeInHierarchy, level.heli.speedBoost));
    }

    [Fact]
    public void Brake()
    {
        var level = Fresh();
        Throttle(level, 1, 3);
        float cruising = level.Speed;
        Assert.True(level.heli.brakeObj.activeInHierarchy);
        level.heli.pressed(null);
        level.Run(1);
        // Holding the brake drops speedBoost to zero; after release it climbs back gradually, so
        // half a second later it lies between 0.2 and 0.99.
        Assert.Equal((0f, true), (level.heli.speedBoost, level.heli.btnHold.activeInHierarchy));
        Assert.True(level.Speed < cruising - 0.1f);
        level.heli.notpressed(null);
        level.Run(0.5f);
        Assert.False(level.heli.btnHold.activeInHierarchy);
        Assert.InRange(level.heli.speedBoost, 0.2f, 0.99f);

        // Height decides the brake button: it is hidden at y 50 even while pressed, and shown
        // again at y 1.5, the brakeAppearHeight the next test reads.
        level.heli.pressed(null);
        level.plane.transform.position = new Vector3(0, 50, 100);
        level.Run(0.2f);
        Assert.Equal((false, false), (level.heli.brakeObj.activeInHierarchy, level.heli.btnHold.activeInHierarchy));
        level.plane.transform.position = new Vector3(0, 1.5f, 100);
        level.Run(0.2f);
        Assert.True(level.heli.brakeObj.activeInHierarchy);
    }

    [Fact]
    public void StallAndFall()
    {
        var level = Fresh();
        Throttle(level, 1, 3);
        level.plane.transform.position = new Vector3(0, 150, 0);
        Throttle(level, 0, 6);
        var rig = level.plane.GetComponent<Rigidbody>();
        // Six seconds at zero throttle from y 150 hand the plane to gravity: constraints released,
        // mode Falling in red, nose down and rolled.
        Assert.Equal((true, RigidbodyConstraints.None), (rig.useGravity, rig.constraints));
        Assert.Equal(("Falling", Color.red), (level.heli.modeText.text, level.heli.modeText.color));
        var angles = level.plane.transform.eulerAngles;
        Assert.True(angles.x > 30 && angles.z < -200, "noses down and rolls");
        Assert.InRange(level.plane.transform.position.y, 5, 120);
        level.Collide(level.plane, level.runway, level.wheels);
        level.Run(0.02f);
        Assert.True(Crashed() && !level.plane, "wheels on the runway while falling crash");
        // Unlike LandAndCrash, which first sets the level name to Level4, this crash leaves the
        // canvas without a world camera.
        Assert.Null(level.heli.belverixCanvas.worldCamera);
    }

    [Fact]
    public void SlowFlightSinksAndTheFloorDropsOverWater()
    {
        var level = Fresh();
        level.plane.transform.position = new Vector3(0, 100, 0);
        Throttle(level, 0.5f, 3);
        Assert.InRange(level.Speed, 0.1f, 0.5f);
        Assert.True(level.plane.transform.position.y < 90);
        // Over the runway the floor is minHeight 1, with the brake button from 1.5; at z 1000,
        // over the water box (z 700 to 2300), both drop to -500.
        Assert.Equal((1f, 1.5f), (level.heli.minHeight, level.heli.brakeAppearHeight));
        level.plane.transform.position = new Vector3(0, 20, 1000);
        level.Run(0.02f);
        Assert.Equal((-500f, -500f), (level.heli.minHeight, level.heli.brakeAppearHeight));
    }

    [Fact]
    public void LandAndCrash()
    {
        var level = Fresh();
        level.Collide(level.plane, level.runway, level.wheels);
        // The first wheels contact plays no tire sound; the second does.
        Assert.Empty(level.heli.audioSFX.played);
        level.Collide(level.plane, level.runway, level.wheels);
        Assert.Equal(new[] { level.heli.tireCollide }, level.heli.audioSFX.played);

        Application.loadedLevelName = "Level4";
        Throttle(level, 1, 3);
        var at = level.plane.transform.position;
        level.Collide(level.plane, level.hill, level.body);
        // A second hit before the frame ends still gives one wreck, at the plane's last position.
        level.Collide(level.plane, level.hill, level.body);
        level.Run(0.02f);
        var wreck = SceneManager.objects.Single(g => g.tag == "BlastPlane");
        Assert.Equal(at, wreck.transform.position);
        Assert.False(level.plane);
        Assert.False(level.heli.planeCamera.activeInHierarchy);
        Assert.Same(wreck.GetComponent<Camera>(), level.heli.belverixCanvas.worldCamera);
        AssertRunEndsTwoSecondsLater(level);
    }

    [Fact]
    public void ABarrierOrASlowContactDoesNotCrash()
    {
        var level = Fresh();
        Throttle(level, 0.5f, 1);
        // At half throttle a hill contact is too slow to crash, and a barrier doesn't crash even
        // at full speed.
        level.Collide(level.plane, level.hill, level.body);
        Throttle(level, 1, 3);
        level.Collide(level.plane, level.barrier, level.body);
        level.Run(0.02f);
        Assert.True(level.plane && !Crashed());
    }

    [Fact]
    public void Ring()
    {
        var level = Fresh();
        level.Enter(level.plane, level.hill);
        Assert.Empty(level.heli.audioSFX.played);
        level.Enter(level.plane, level.ring);
        Assert.Equal(new[] { level.heli.hitRingSound }, level.heli.audioSFX.played);
    }

    [Fact]
    public void Checkpoints()
    {
        var level = Fresh();
        AssertShowsAndAimsAt(level, level.points[0]);
        // Only the plane moves the target on: a truck entering a checkpoint changes nothing.
        level.Enter(level.points[0], level.truck);
        level.Run(0.02f);
        AssertShowsAndAimsAt(level, level.points[0]);
        foreach (var next in level.points.Skip(1).Append(level.finish))
        {
            level.Enter(level.points.Single(p => p.activeInHierarchy), level.plane);
            level.Run(0.02f);
            AssertShowsAndAimsAt(level, next);
        }
    }

    static void AssertShowsAndAimsAt(Level level, GameObject target)
    {
        Assert.Equal(new[] { target }, level.points.Append(level.finish).Where(p => p.activeInHierarchy));
        var d = target.transform.position - level.arrow.transform.position;
        // The arrow's yaw must equal atan2 of the x and z offset, as the stub's LookAt computes
        // it.
        Assert.Equal(MathF.Atan2(d.x, d.z) * 180 / MathF.PI, level.arrow.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void WaterEndsTheRun()
    {
        var level = Fresh();
        // A package in the water doesn't end the run; the plane or the truck does, at once.
        level.Enter(level.water, level.package);
        Assert.False(GameManager.GameOver);
        level.Enter(level.water, level.plane);
        Assert.True(GameManager.GameOver);
        level = Fresh();
        level.Enter(level.water, level.truck);
        Assert.True(GameManager.GameOver);
    }

    [Fact]
    public void ADroppedPackageEndsTheRun()
    {
        var level = Fresh();
        // Contacts with the trailer, another package or the plane are harmless; the hill ends the
        // run two seconds later.
        level.Collide(level.package, level.trailer);
        level.Collide(level.package, level.package);
        level.Collide(level.package, level.plane);
        level.Run(3);
        Assert.False(GameManager.GameOver);
        level.Collide(level.package, level.hill);
        AssertRunEndsTwoSecondsLater(level);
    }

    [Fact]
    public void TapToContinue()
    {
        var level = Fresh();
        Assert.False(level.tap.LoadingScreen.isOpen);
        level.tap.LoadMenu();
        // Continuing loads build index 1 and opens the loading screen.
        Assert.Equal(1, TaptoContinue.async1.buildIndex);
        Assert.True(level.tap.LoadingScreen.gameObject.activeInHierarchy);
    }
}
