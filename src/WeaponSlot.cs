using UnityEngine;

/// <summary>
/// Where a body holds its weapon and fires its projectiles from.
/// </summary>
public class WeaponSlot : MonoBehaviour
{
    public Transform projectileSlot;

    [SerializeField]
    private GameObject weapon = null;

    public GameObject GetWeapon()
    {
        return weapon;
    }

    /// <summary>
    /// The weapon held before is destroyed, unless it is the one being moved here.
    /// </summary>
    public void SetWeapon(GameObject weaponObject)
    {
        if (weapon != null && weapon != weaponObject) Destroy(weapon);
        weapon = weaponObject;
        weaponObject.transform.SetParent(transform);
        weaponObject.transform.localPosition = Vector3.zero;
    }
}
