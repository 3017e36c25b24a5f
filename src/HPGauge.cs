/*
 * Keeps hit points between zero and the max set by Init. Damage can also raise a boss flag, which
 * cBossTriggered exposes and lets others clear.
 */
using UnityEngine;

/// <summary>
/// A character's hit points. A boss's gauge triggers each time its HP falls past another
/// bossTriggerStep share of the max (0 = never).
/// </summary>
public class HPGauge : MonoBehaviour
{
    [SerializeField]
    private float bossTriggerStep = 0f;

    private float curHP_;
    private float maxHP_;
    private float nextTriggerHP_;
    private bool bossTriggered_;

    public float cCurHP { get { return curHP_; } }
    public float cMaxHP { get { return maxHP_; } }
    public bool cBossTriggered { get { return bossTriggered_; } set { bossTriggered_ = value; } }

    public void Init(float maxHP)
    {
        maxHP_ = maxHP;
        curHP_ = maxHP;
        // With maxHP 1000 and step 0.25, the first trigger is at 750.
        nextTriggerHP_ = maxHP * (1f - bossTriggerStep);
        bossTriggered_ = false;
    }

    /// <summary>
    /// Keeps the trigger threshold and flag from Init.
    /// </summary>
    public void ResetForLevelUp(float maxHP)
    {
        maxHP_ = maxHP;
        curHP_ = maxHP;
    }

    public void Damage(float damage)
    {
        curHP_ = Mathf.Max(0f, curHP_ - damage);
        // A killing hit never triggers. A hit passing several thresholds triggers once and lowers
        // the next threshold by one step only, e.g. from 750 to 500.
        if (0f < bossTriggerStep && 0f < curHP_ && curHP_ <= nextTriggerHP_)
        {
            bossTriggered_ = true;
            nextTriggerHP_ -= maxHP_ * bossTriggerStep;
        }
    }

    public void Recover(float value)
    {
        curHP_ = Mathf.Min(maxHP_, curHP_ + value);
    }
}
