/// <summary>
/// Equipment whose item type is always ItemType.Weapon; all its behaviour is Equipment's.
/// </summary>
public class Weapon : Equipment
{
    public Weapon(EquipmentInfo equipmentInfo) : base(equipmentInfo, ItemType.Weapon)
    {
    }
}
