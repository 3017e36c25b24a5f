/// <summary>
/// Equipment whose item type is always ItemType.Armor; all its behaviour is Equipment's.
/// </summary>
public class Armor : Equipment
{
    public Armor(EquipmentInfo equipmentInfo) : base(equipmentInfo, ItemType.Armor)
    {
    }
}
