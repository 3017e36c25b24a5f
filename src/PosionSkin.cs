/*
 * Gathers the effect of every PosionEffectSkin on the same object into posionInfo's effect list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PosionSkin : MonoBehaviour
{
    public PosionInfo posionInfo;

    public void InitializeEffectList() {
        PosionEffectSkin[] posionEffectSkins = this.GetComponents<PosionEffectSkin>();
        // A new list replaces the old one, so repeated calls do not add duplicates.
        posionInfo.cPosionEffectList = new List<PosionEffect>();
        foreach (PosionEffectSkin mPosionEffectSkin in posionEffectSkins)
        {
            posionInfo.cPosionEffectList.Add(mPosionEffectSkin.posionEffect);
        }
    }
}
