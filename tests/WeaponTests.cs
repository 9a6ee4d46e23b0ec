using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WeaponTests
{
    [Fact]
    public void WeaponFiresCountsDownItsMagazineAndIsFullAgainAfterTheReloadingTime()
    {
        EngineHost.Reset();
        var bulletPrefab = EngineHost.CreatePrefab("Bullet");
        EngineHost.Load(bulletPrefab.AddComponent<Bullet>(), ("rigidbody", bulletPrefab.AddComponent<Rigidbody>()), ("collider", bulletPrefab.AddComponent<BoxCollider>()));
        var data = EngineHost.Load(ScriptableObject.CreateInstance<WeaponData>(), ("MagazineCapacity", 3), ("ReloadingDuration", 1f), ("AttackRate", 10f));
        var weaponObject = new GameObject("Weapon");
        var weapon = EngineHost.Load(weaponObject.AddComponent<Weapon>(), ("bulletPrefab", bulletPrefab), ("shootingPoint", weaponObject.transform),
            ("shellParticles", weaponObject.AddComponent<ParticleSystem>()), ("flashParticles", weaponObject.AddComponent<ParticleSystem>()),
            ("smokeParticles", weaponObject.AddComponent<ParticleSystem>()));
        weapon.Init(data, new GameObject("Aim").transform);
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
