/*
 * Component holding one HeroInfo; SkinManager lists these and searches them by keyword.
 */
using UnityEngine;

public class HeroSkin : MonoBehaviour
{
    public HeroInfo heroInfo;
}
