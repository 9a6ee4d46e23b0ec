using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WeaponTests
{
    public static GameObject BulletPrefab()
    {
        var prefab = EngineHost.CreatePrefab("Bullet");
        prefab.layer = LayerMask.NameToLayer("Ignore Raycast");
        var collider = prefab.AddComponent<BoxCollider>();
        collider.isTrigger = true;
        collider.size = new Vector3(0.1f, 0.1f, 0.5f);
        collider.center = new Vector3(0, 0, 0.25f);
        EngineHost.Load(prefab.AddComponent<Bullet>(), ("rigidbody", prefab.AddComponent<Rigidbody>()), ("collider", collider),
            ("speed", 20f), ("layerMask", (LayerMask)1), ("hitDecalPrefab", EngineHost.CreatePrefab("Decal")));
        return prefab;
    }

    public static Weapon Weapon(Vector3 aimPoint)
    {
        var data = EngineHost.Load(ScriptableObject.CreateInstance<WeaponData>(), ("MagazineCapacity", 3), ("ReloadingDuration", 1f), ("AttackRate", 10f), ("Damage", 10f));
        var weaponObject = new GameObject("Weapon");
        var weapon = EngineHost.Load(weaponObject.AddComponent<Weapon>(), ("bulletPrefab", BulletPrefab()), ("shootingPoint", weaponObject.transform),
            ("shellParticles", weaponObject.AddComponent<ParticleSystem>()), ("flashParticles", weaponObject.AddComponent<ParticleSystem>()),
            ("smokeParticles", weaponObject.AddComponent<ParticleSystem>()));
        var aim = new GameObject("Aim");
        aim.transform.position = aimPoint;
        weapon.Init(data, aim.transform);
        return weapon;
    }

    [Fact]
    public void WeaponFiresCountsDownItsMagazineAndIsFullAgainAfterTheReloadingTime()
    {
        EngineHost.Reset();
        var weapon = Weapon(Vector3.forward);
        var bullets = -1;
        weapon.BulletsAmountChanged += amount => bullets = amount;

        Assert.True(weapon.TryAttack());
        Assert.Equal(2, bullets);
        weapon.Reload();
        EngineHost.RunFrames(49);
        Assert.True(weapon.IsReloading);
        Assert.Equal(2, bullets);
        EngineHost.RunFrames(1);
        Assert.False(weapon.IsReloading);
        Assert.Equal(3, bullets);
    }
}
