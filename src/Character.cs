using UnityEngine;

/// <summary>
/// The fighting data of a character: its info and the stats its level gives it.
/// </summary>
public class Character
{
    public enum EgoType { Hero, Monster }

    protected EgoType egoType = EgoType.Hero;
    protected int level = 1;
    private CharacterInfo info_;
    private Stet stet_ = new Stet();
    private GameObject projectile_;

    public EgoType cEgoType { get { return egoType; } }
    public Stet cStet { get { return stet_; } }
    public float cMoveSpeed { get { return info_.moveSpeed; } }
    public float cAttackRange { get { return info_.attackRange; } }
    public float cRegenHP { get { return info_.regenHP; } }
    public GameObject cProjectile { get { return projectile_; } set { projectile_ = value; } }

    // Physical attackers hit with Str, magical ones with Int; Dex shortens the time between hits.
    public float cPower { get { return Mathf.Max(1f, stet_.GetValue(info_.dealType == 0 ? Stet.StetType.Str : Stet.StetType.Int)); } }
    public float cAttackDelay { get { return info_.attackDelay * 100f / (100f + stet_.GetValue(Stet.StetType.Dex)); } }

    public void MakeCharacter(CharacterInfo charInfo)
    {
        info_ = charInfo;
        StetFactor factor = charInfo.stetFactor;
        stet_.SetValue(Stet.StetType.Vit, factor.incVit * level);
        stet_.SetValue(Stet.StetType.Str, factor.incStr * level);
        stet_.SetValue(Stet.StetType.Dex, factor.incDex * level);
        stet_.SetValue(Stet.StetType.Int, factor.incInt * level);
        stet_.SetValue(Stet.StetType.MaxHP, charInfo.baseHP + factor.incVit * level * 10f);
    }

    /// <summary>
    /// A summoned character fights on its origin's side with a share of the origin's stats.
    /// </summary>
    public void MakeStetFromOrigin(Character origin, float scale)
    {
        egoType = origin.egoType;
        stet_.SetScaled(origin.stet_, scale);
    }
}
