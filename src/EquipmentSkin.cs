/*
 * Component holding one EquipmentInfo, which SkinManager finds by keyword.
 */
using UnityEngine;

public class EquipmentSkin : MonoBehaviour
{
    public EquipmentInfo equipmentInfo;
}
