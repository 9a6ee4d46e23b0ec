/*
 * Drives the player character from keyboard and mouse. Start connects the weapon's ammo and reload
 * events to BattleUI, and OnDestroy disconnects them. Each LateUpdate sets aiming, movement,
 * reload and firing before the base aim update runs. Movement is taken relative to the camera's
 * rotation.
 */
using UnityEngine;

public class PlayerCharacter : Character
{
    [Space]
    [SerializeField] private LayerMask aimRaycastLayerMask;

    /// <summary>
    /// Player movement and aiming follow the camera's rotation rather than the body's.
    /// </summary>
    protected override Quaternion LocalSpaceRotation => CameraController.Instance.CurrentRotation;

    /// <summary>
    /// Runs after every Awake, so the weapon created in Character.Awake and BattleUI.Instance
    /// already exist.
    /// </summary>
    private void Start()
    {
        BattleUI.Instance.SetWeapon(Weapon);
        Weapon.BulletsAmountChanged += BattleUI.Instance.SetBulletsAmount;
        Weapon.ReloadingStarted += BattleUI.Instance.SetWeaponReloading;
    }

    private void OnDestroy()
    {
        Weapon.BulletsAmountChanged -= BattleUI.Instance.SetBulletsAmount;
        Weapon.ReloadingStarted -= BattleUI.Instance.SetWeaponReloading;
    }


    protected override void LateUpdate()
    {
        IsAiming = Input.GetKey(KeyCode.Mouse1);

        if (IsAiming)
        {
            CameraController.Instance.SetAimingState();
        }
        else
        {
            CameraController.Instance.SetDefaultState();
        }

        // Opposite keys cancel out. Holding A and D together gives x = 0.
        var moveInput = Vector2.zero;
        if (Input.GetKey(KeyCode.A))
        {
            moveInput.x += -1;
        }
        if (Input.GetKey(KeyCode.D))
        {
            moveInput.x++;
        }
        if (Input.GetKey(KeyCode.W))
        {
            moveInput.y++;
        }
        if (Input.GetKey(KeyCode.S))
        {
            moveInput.y += -1;
        }
        MoveInput = moveInput;

        if (Input.GetKey(KeyCode.R) && Weapon.IsReloading == false)
        {
            Weapon.Reload();
        }

        // CurrentAimState is still the previous frame's value, because base.LateUpdate updates it
        // below. Firing needs the aim blend above 0.8.
        if (CurrentAimState > 0.8f && Input.GetKey(KeyCode.Mouse0) && Weapon.TryAttack())
        {
            model.DoShootRecoil();
        }

        // Runs after IsAiming is set, so this frame's aim and rig weight use the current input.
        base.LateUpdate();

        model.SetAimTarget(CameraController.Instance.RaycastFromCamera(10f, aimRaycastLayerMask));
    }
}
