using System.Collections.Generic;

/// <summary>
/// One stat change an equipment gives its owner.
/// </summary>
[System.Serializable]
public class EquipEffect
{
    public Stet.StetType stetType;
    public float value;

    public string GetEffectInfo()
    {
        return string.Format("{0} {1:+0.#;-0.#}", stetType, value);
    }

    /// <summary>
    /// Adds every effect to the stats (sign 1) or takes them back (sign -1).
    /// </summary>
    public static void Apply(List<EquipEffect> effectList, Stet stet, float sign)
    {
        if (effectList == null || stet == null) return;

        foreach (EquipEffect effect in effectList)
            stet.AddValue(effect.stetType, effect.value * sign);
    }
}
