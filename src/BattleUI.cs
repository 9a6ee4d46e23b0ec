/*
 * Shows the current weapon's name and its ammo as "current/capacity" from one shared instance.
 * SetWeapon must run first, because it stores the capacity that SetBulletsAmount divides against.
 */
using TMPro;
using UnityEngine;

public class BattleUI : MonoBehaviour
{
    [SerializeField] private TMP_Text bulletsCounter;
    [SerializeField] private TMP_Text weaponNameField;

    public static BattleUI Instance;

    /// <summary>
    /// Set only by SetWeapon. For example, after SetWeapon with a capacity of 30,
    /// SetBulletsAmount(12) shows "12/30".
    /// </summary>
    private int magazineCapacity;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    public void SetBulletsAmount(int currentAmount)
    {
        bulletsCounter.text = $"{currentAmount}/{magazineCapacity}";
    }

    public void SetWeaponReloading()
    {
        bulletsCounter.text = "...";
    }

    public void SetWeapon(Weapon weapon)
    {
        weaponNameField.text = weapon.Data.name;
        magazineCapacity = weapon.Data.MagazineCapacity;
        SetBulletsAmount(weapon.Data.MagazineCapacity);
    }
}
