using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The keyboard's and mouse's part, as the example's input lines play it.</summary>
static class Play
{
    public static void Frames(int count, params KeyCode[] keys)
    {
        EngineHost.HeldKeys.UnionWith(keys);
        EngineHost.RunFrames(count);
        EngineHost.HeldKeys.Clear();
    }

    public static void Mouse(int count, float x, float y)
    {
        EngineHost.Axes["Mouse X"] = x;
        EngineHost.Axes["Mouse Y"] = y;
        EngineHost.RunFrames(count);
        EngineHost.Axes.Clear();
    }

    /// <summary>What the frames that run write to the error output, where the stand-in logs the scripts' exceptions.</summary>
    public static string Errors(System.Action run)
    {
        var standardError = System.Console.Error;
        var errors = new System.IO.StringWriter();
        System.Console.SetError(errors);
        run();
        System.Console.SetError(standardError);
        return errors.ToString();
    }

    /// <summary>A bullet of the scene's prefab, spawned as a weapon spawns it.</summary>
    public static Bullet Shoot(DemoScene scene, Vector3 from, Vector3 direction)
    {
        var bullet = Object.Instantiate(scene.BulletPrefab, from, Quaternion.LookRotation(direction)).GetComponent<Bullet>();
        bullet.Damage = scene.Rifle.Damage;
        return bullet;
    }
}
