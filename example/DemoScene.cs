/*
 * Builds the whole example scene in one constructor call and exposes its parts to the host through
 * get-only properties. Each component gets its field values through EngineHost.Load by field name.
 * The five roots are switched on only at the end, so Awake and OnEnable meet fully wired
 * components. Order inside the constructor matters: Rifle must be assigned before Character reads
 * it, Player before the enemy's vision refers to it, and the states before the transitions that
 * point at them. Status and EnemyState read the live scene after frames have run.
 */
using System.Collections.Generic;
using AI;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using UnityEngine.UI;

/// <summary>
/// The example scene, built in code the way Unity loads one: objects built inactive, given their
/// serialized field values, then activated. Blank objects stand in for art such as decals and hit
/// effects. The player stands at the origin facing +z with a TargetBoard ahead; one enemy patrols
/// the x axis from x = 24 to 36, beyond its sight of the player.
/// </summary>
public class DemoScene
{
    /// <summary>
    /// The masks of 1 given below select layer 0 alone. The player's collider on this layer
    /// therefore falls outside both the bullets' mask and the player's own aim raycast mask. The
    /// board and the enemy's hit boxes stay on layer 0, inside both masks.
    /// </summary>
    public const int NonCombatLayer = 8;

    public DemoScene()
    {
        // Clears objects, coroutines, pending destroys, input and time, so a new DemoScene does
        // not run alongside an earlier one's objects.
        EngineHost.Reset();
        EngineHost.DeclareLayer(NonCombatLayer, "NonCombat");
        // A fixed seed makes random draws repeat from run to run.
        Random.InitState(1);

        var bullet = EngineHost.CreatePrefab("Bullet");
        bullet.layer = LayerMask.NameToLayer("Ignore Raycast");
        var bulletCollider = bullet.AddComponent<BoxCollider>();
        bulletCollider.isTrigger = true;
        // A center at z 0.6 with a length of 1.2 spans the trigger from z 0 to z 1.2 in the
        // bullet's own space, ahead of its origin.
        bulletCollider.center = new Vector3(0, 0, 0.6f);
        bulletCollider.size = new Vector3(0.05f, 0.05f, 1.2f);
        var bulletBody = bullet.AddComponent<Rigidbody>();
        bulletBody.isKinematic = true;
        Add<Bullet>(bullet, ("layerMask", (LayerMask)1), ("hitDecalPrefab", EngineHost.CreatePrefab("BulletHole")), ("speed", 50f),
            ("rigidbody", bulletBody), ("collider", bulletCollider));
        BulletPrefab = bullet;

        var rifle = EngineHost.CreatePrefab("Rifle");
        // These children have a parent, so Make leaves them active, and Instantiate copies them
        // along with the prefab's tree.
        var muzzle = Make("ShootingPoint", rifle.transform, new Vector3(0, 0, 0.6f));
        var magazinePoint = Make("MagazinePoint", rifle.transform, new Vector3(0, -0.1f, 0.1f));
        // The three particle systems sit on the muzzle object itself, 0.6 ahead of the rifle's
        // origin. The magazine starts at zero offset under MagazinePoint, at (0, -0.1, 0.1) in
        // rifle space.
        var weapon = Add<Weapon>(rifle, ("bulletPrefab", bullet), ("shootingPoint", muzzle.transform),
            ("shellParticles", muzzle.AddComponent<ParticleSystem>()), ("flashParticles", muzzle.AddComponent<ParticleSystem>()),
            ("smokeParticles", muzzle.AddComponent<ParticleSystem>()),
            ("leftArmTarget", Make("LeftArmTarget", rifle.transform, new Vector3(0, -0.05f, 0.35f)).transform),
            ("leftArmHint", Make("LeftArmHint", rifle.transform, new Vector3(-0.3f, -0.3f, 0.1f)).transform),
            ("modelBody", Make("Body", rifle.transform, Vector3.zero).transform),
            ("magazine", Make("Magazine", magazinePoint.transform, Vector3.zero).transform), ("magazinePoint", magazinePoint.transform));
        // Load also matches an auto-property's backing field, so these capitalised names can set
        // auto-properties. Prefab receives the Weapon component, not the rifle object.
        Rifle = EngineHost.Load(ScriptableObject.CreateInstance<WeaponData>(), ("Spread", new Vector2(0.3f, 0.3f)), ("MagazineCapacity", 30),
            ("ReloadingDuration", 1.5f), ("Damage", 10f), ("RecoilPositionOffset", new Vector3(0, 0, -0.05f)),
            ("RecoilRotationOffset", new Vector3(-3, 0, 0)), ("Prefab", weapon), ("AttackRate", 5f));
        Rifle.name = "Rifle";

        // The player is parentless, so Make creates it inactive, and it stays inactive until the
        // loop at the end.
        var player = Make("Player", null, Vector3.zero, NonCombatLayer);
        var playerCollider = player.AddComponent<BoxCollider>();
        // A center at y 1 with a height of 2 spans y 0 to 2 from the feet at the origin, on a 0.6
        // by 0.6 footprint.
        playerCollider.center = new Vector3(0, 1, 0);
        playerCollider.size = new Vector3(0.6f, 2, 0.6f);
        // The default multiplier of 1 passes damage to the player through unchanged.
        player.AddComponent<HitBox>();
        PlayerHealth = Add<HealthStats>(player, ("maxHealth", 300f), ("hitPrefab", EngineHost.CreatePrefab("Blood")));
        // The player gets speed 3 and aim target smoothing 50, against the enemy's 1.5 and 0.
        Player = Character<PlayerCharacter>(player, 3f, PlayerHealth, 50f, out var playerModel);
        PlayerModel = playerModel;
        // Character sets only the fields it passes for both character types, so this field is set
        // on the player alone, afterwards.
        EngineHost.Load(Player, ("aimRaycastLayerMask", (LayerMask)1));

        var rig = Make("CameraRig", null, Vector3.zero);
        // The camera starts at (0.3, 0, -3) under the rig, the same offset as defaultState.
        // aimingState halves the distance behind to -1.5.
        var camera = Make("Camera", rig.transform, new Vector3(0.3f, 0, -3));
        Camera = Add<CameraController>(rig, ("targetOffset", new Vector3(0, 1.2f, 0)), ("target", player.transform), ("center", rig.transform),
            ("cameraInnerTransform", camera.transform), ("stateTransitionSpeed", 10f), ("defaultState", new Vector3(0.3f, 0, -3)),
            ("aimingState", new Vector3(0.3f, 0, -1.5f)));

        var ui = Make("BattleUI", null, Vector3.zero);
        // Both texts sit on the BattleUI object and are kept so that Status can print them.
        Counter = ui.AddComponent<TMP_Text>();
        WeaponName = ui.AddComponent<TMP_Text>();
        Add<BattleUI>(ui, ("bulletsCounter", Counter), ("weaponNameField", WeaponName));

        // The board stands 10 ahead at height 1. Its 2 × 2 × 0.2 collider spans x -1 to 1, y 0 to
        // 2 and z 9.9 to 10.1. The player's aim target, at (0, 1.4, 10) in model space, therefore
        // lies inside it.
        var board = Make("Board", null, new Vector3(0, 1, 10));
        board.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.2f);
        BoardText = board.AddComponent<TMP_Text>();
        Board = Add<TargetBoard>(board, ("hitPrefab", EngineHost.CreatePrefab("Hole")), ("timeFraction", 1f), ("dpsText", BoardText));

        var enemy = Make("Enemy", null, new Vector3(24, 0, 0));
        // The body box spans y 0 to 1.6 at multiplier 1. The head box, centered at 1.8 and 0.4
        // tall, spans y 1.6 to 2.0 at multiplier 2, so a head hit deals double damage.
        BoxCollider(Make("Body", enemy.transform, Vector3.zero), new Vector3(0, 0.8f, 0), new Vector3(1, 1.6f, 1), 1);
        BoxCollider(Make("Head", enemy.transform, Vector3.zero), new Vector3(0, 1.8f, 0), new Vector3(0.4f, 0.4f, 0.4f), 2);
        var healthBar = Make("HealthBar", enemy.transform, new Vector3(0, 2.3f, 0));
        EnemyHealth = Add<HealthStats>(enemy, ("maxHealth", 100f), ("hitPrefab", EngineHost.CreatePrefab("Blood")),
            ("bar", Add<Bar>(healthBar, ("fillImage", healthBar.AddComponent<Image>()))));
        Enemy = Character<AICharacter>(enemy, 1.5f, EnemyHealth, 0f, out _);
        // The eyes, at height 1.6, sit level with the top of the body box.
        Add<AIVision>(enemy, ("defaultForwardVision", 8f), ("defaultSidewardVision", 5f), ("defaultBackwardVision", 3f),
            ("combatVisionMultiplier", 2f), ("visionPoint", Make("Eyes", enemy.transform, new Vector3(0, 1.6f, 0)).transform), ("player", Player));
        enemy.AddComponent<NavMeshAgent>();
        enemy.AddComponent<AIMovement>();
        var machine = enemy.AddComponent<AIStateMachine>();
        // Waypoints at x = 24, 30 and 36. The first is the enemy's own starting point.
        Waypoints = System.Array.ConvertAll(new[] { 24, 30, 36 }, x => Make("Waypoint", null, new Vector3(x, 0, 0)).transform);
        // Each state, and each transition below, is switched off while the enemy is still inactive
        // and not yet awoken, so no OnDisable is sent. On activation every component gets Awake,
        // but only enabled ones get OnEnable.
        Patrol = Disabled(Add<PatrolState>(enemy, ("patrolWay", EngineHost.Load(new Way(), ("wayPoints", new List<Transform>(Waypoints))))));
        Attack = Disabled(Add<AttackState>(enemy, ("aimDelay", 1f)));
        UnderAttack = Disabled(enemy.AddComponent<UnderAttackState>());
        TryFindEnemy = Disabled(enemy.AddComponent<TryFindEnemyState>());
        Idle = Disabled(enemy.AddComponent<IdleState>());
        // Each Transition call adds its own component, so the four EnemySeenTransition instances
        // are separate and belong to different states. Attack has a single exit, to TryFindEnemy
        // when the player is lost.
        Join(Patrol, Transition<EnemySeenTransition>(enemy, Attack), Transition<IsAttackedTransition>(enemy, UnderAttack));
        Join(Attack, Transition<EnemyLostTransition>(enemy, TryFindEnemy));
        Join(UnderAttack, Transition<EnemySeenTransition>(enemy, Attack), Transition<AttackerPositionDetectedTransition>(enemy, TryFindEnemy));
        Join(TryFindEnemy, Transition<EnemySeenTransition>(enemy, Attack), Transition<MovementTargetReachedTransition>(enemy, Idle));
        Join(Idle, Transition<EnemySeenTransition>(enemy, Attack), Transition<IsAttackedTransition>(enemy, UnderAttack));
        // The first state is set only after every state has its transitions.
        EngineHost.Load(machine, ("firstState", Patrol));

        // Children made under these roots become active along with them. The roots wake in this
        // order, player first.
        foreach (var root in new[] { player, rig, ui, board, enemy })
        {
            root.SetActive(true);
        }
    }

    /// <summary>
    /// Each property is set once, in the constructor.
    /// </summary>
    public GameObject BulletPrefab { get; }
    public WeaponData Rifle { get; }
    public PlayerCharacter Player { get; }
    public HealthStats PlayerHealth { get; }
    public CharacterModel PlayerModel { get; }
    public CameraController Camera { get; }
    public TMP_Text Counter { get; }
    public TMP_Text WeaponName { get; }
    public TargetBoard Board { get; }
    public TMP_Text BoardText { get; }
    public AICharacter Enemy { get; }
    public HealthStats EnemyHealth { get; }
    public Transform[] Waypoints { get; }
    public State Patrol { get; }
    public State Attack { get; }
    public State UnderAttack { get; }
    public State TryFindEnemy { get; }
    public State Idle { get; }

    /// <summary>The enemy's enabled state, as its name.</summary>
    public string EnemyState
    {
        get
        {
            // Find returns the first enabled state in this list order. If two states were enabled,
            // the earlier one is reported; if none is, Find gives null.
            var enabled = System.Array.Find(new[] { Patrol, Attack, UnderAttack, TryFindEnemy, Idle }, state => state.enabled);
            return enabled == null ? "none" : enabled.GetType().Name;
        }
    }

    /// <summary>What a player sees: time, player, BattleUI, board and enemy.</summary>
    public string Status()
    {
        // In Unity a destroyed object compares equal to null, so a destroyed enemy shows as gone.
        var enemy = Enemy == null ? "gone" : $"{Enemy.transform.position} health {EnemyHealth.Health} {EnemyState}";
        // A null board text prints as a dash.
        return $"t={Time.time:F2} player {Player.transform.position} health {PlayerHealth.Health} | {WeaponName.text} {Counter.text} | board {BoardText.text ?? "-"} | enemy {enemy}";
    }

    static GameObject Make(string name, Transform parent, Vector3 position, int layer = 0)
    {
        var gameObject = new GameObject(name) { layer = layer };
        // Only roots are deactivated. Children keep activeSelf true and follow their root's
        // activity.
        if (parent == null)
        {
            gameObject.SetActive(false);
        }
        gameObject.transform.parent = parent;
        // The position is set after the parent, so it is relative to that parent, or world space
        // when there is none.
        gameObject.transform.localPosition = position;
        return gameObject;
    }

    static T Add<T>(GameObject gameObject, params (string, object)[] fields) where T : Component
    {
        // Load throws ArgumentException for a name that matches no field of the component, so a
        // misspelled field name stops the constructor.
        return EngineHost.Load(gameObject.AddComponent<T>(), fields);
    }

    /// <summary>
    /// Each hit box gets its own object, collider and HitBox, so its multiplier applies only to
    /// hits on that collider.
    /// </summary>
    static void BoxCollider(GameObject gameObject, Vector3 center, Vector3 size, float damageMultiplier)
    {
        var collider = gameObject.AddComponent<BoxCollider>();
        collider.center = center;
        collider.size = size;
        Add<HitBox>(gameObject, ("damageMultiplier", damageMultiplier));
    }

    /// <summary>
    /// Reads Rifle, so it must run after the constructor assigns it. The animator is added to the
    /// body and shared with the model by reference.
    /// </summary>
    T Character<T>(GameObject body, float maxSpeed, HealthStats health, float aimTargetSmoothing, out CharacterModel characterModel) where T : Character
    {
        var animator = body.AddComponent<Animator>();
        var model = Make("Model", body.transform, Vector3.zero);
        // WeaponPoint is a child of this target at zero offset, so it starts at (0.25, 1.4, 0.3)
        // in model space.
        var rightArmTarget = Make("RightArmTarget", model.transform, new Vector3(0.25f, 1.4f, 0.3f));
        // The reload curve rises from 0 at time 0 to 1 at 0.2, holds 1 until 0.8, and falls back
        // to 0 at time 1.
        characterModel = Add<CharacterModel>(model, ("animator", animator), ("weaponPoint", Make("WeaponPoint", rightArmTarget.transform, Vector3.zero).transform),
            ("rightArmTarget", rightArmTarget.transform), ("rightArmConstraint", model.AddComponent<MultiAimConstraint>()),
            ("weaponAimTarget", Make("AimTarget", model.transform, new Vector3(0, 1.4f, 10)).transform),
            ("leftHand", Make("LeftHand", model.transform, new Vector3(-0.25f, 1.3f, 0.3f)).transform),
            ("leftArmTarget", Make("LeftArmTarget", model.transform, Vector3.zero).transform),
            ("leftArmHint", Make("LeftArmHint", model.transform, Vector3.zero).transform), ("rigBuilder", model.AddComponent<RigBuilder>()),
            ("leftArmReloadConstraint", model.AddComponent<TwoBoneIKConstraint>()),
            ("leftArmReloadCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1), new Keyframe(0.8f, 1), new Keyframe(1, 0))),
            ("weaponPositionTransitionSpeed", 10f), ("weaponAimTargetSmoothing", aimTargetSmoothing));
        return Add<T>(body, ("maxSpeed", maxSpeed), ("acceleration", 5f), ("weaponData", Rifle), ("animator", animator),
            ("rigidbody", body.AddComponent<Rigidbody>()), ("weaponAimRig", body.AddComponent<Rig>()), ("model", characterModel),
            ("healthStats", health));
    }

    static T Disabled<T>(T behaviour) where T : Behaviour
    {
        // Before activation this sends nothing, because EngineHost sends OnDisable only to awoken
        // behaviours in active objects.
        behaviour.enabled = false;
        return behaviour;
    }

    static Transition Transition<T>(GameObject enemy, State target) where T : Transition
    {
        // Each call adds a new, disabled transition component to the enemy, aimed at its target
        // state.
        return Disabled(Add<T>(enemy, ("targetState", target)));
    }

    static void Join(State state, params Transition[] transitions)
    {
        // Load overwrites the field, so a second Join for the same state would keep only the
        // second list.
        EngineHost.Load(state, ("transitions", new List<Transition>(transitions)));
    }
}
