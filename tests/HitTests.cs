using TMPro;
using UnityEngine;
using Xunit;

public class HitTests
{
    [Fact]
    public void BulletFiredAtTargetBoardShowsItsDamagePerSecond()
    {
        EngineHost.Reset();
        var board = new GameObject("Board");
        board.SetActive(false);
        board.transform.position = new Vector3(0, 0, 5);
        board.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.2f);
        var text = board.AddComponent<TMP_Text>();
        EngineHost.Load(board.AddComponent<TargetBoard>(), ("dpsText", text), ("hitPrefab", EngineHost.CreatePrefab("Hole")));
        board.SetActive(true);

        WeaponTests.Weapon(new Vector3(0, 0, 10)).TryAttack();
        EngineHost.RunFrames(45);
        Assert.Null(text.text);
        EngineHost.RunFrames(10);
        Assert.InRange(float.Parse(text.text), 9.5f, 10.5f);
    }

    [Fact]
    public void HitBoxMultipliesTheDamageAndAColliderWithoutOneTakesNone()
    {
        EngineHost.Reset();
        var body = new GameObject("Enemy");
        body.SetActive(false);
        body.AddComponent<Rigidbody>();
        var health = EngineHost.Load(body.AddComponent<HealthStats>(), ("maxHealth", 100f), ("hitPrefab", EngineHost.CreatePrefab("Blood")));
        var head = new GameObject("Head");
        head.transform.parent = body.transform;
        head.transform.localPosition = new Vector3(0, 0, 2);
        head.AddComponent<BoxCollider>();
        EngineHost.Load(head.AddComponent<HitBox>(), ("damageMultiplier", 2f));
        var shield = new GameObject("Shield");
        shield.transform.parent = body.transform;
        shield.transform.localPosition = new Vector3(3, 0, 2);
        shield.AddComponent<BoxCollider>();
        body.SetActive(true);
        var bullet = WeaponTests.BulletPrefab();

        Object.Instantiate(bullet, Vector3.zero, Quaternion.identity).GetComponent<Bullet>().Damage = 10;
        Object.Instantiate(bullet, new Vector3(3, 0, 0), Quaternion.identity).GetComponent<Bullet>().Damage = 10;
        EngineHost.RunFrames(20);
        Assert.Equal(80, health.Health);
    }
}
