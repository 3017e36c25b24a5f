/*
 * Runs a monster that shows either its chimera animator or one of several hero look-alike
 * animators, and rebuilds its model and skill to match. After movement starts it waits 1.5 seconds
 * and becomes a random hero. Moving to another line or dying turns it back into the chimera, and
 * ending a travel rolls a hero again. Animation calls are mirrored to every look-alike so a hidden
 * one is already in step when shown, and currAnim records which animator is visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameChimera : GameMonster
{
    private Animator currAnim = null;

    [SerializeField]
    private Animator chimera = null;
    [SerializeField]
    private List<Animator> imitationList = null;

    [SerializeField]
    private GameObject wizardProjectile = null;
    [SerializeField]
    private GameObject archerProjectile = null;

    /// <summary>
    /// Skill gauge level carried across a Remake; it starts full at 1 and is refreshed only when a
    /// skill existed before the swap.
    /// </summary>
    private float skillGaugeFillValue = 1;

    public override void StartMovement()
    {
        base.StartMovement();
        StartCoroutine(FirstTransToHero());
        // This is set after StartCoroutine, but the coroutine reads currAnim only after its 1.5
        // second wait, so the chimera is already recorded as visible by then.
        currAnim = chimera;
    }

    private IEnumerator FirstTransToHero()
    {
        for (int i = 0; i < imitationList.Count; i++)
        {
            imitationList[i].Play("Idle");
            imitationList[i].SetInteger("State", stateHash[(int)State.Idle]);
        }
        yield return new WaitForSeconds(1.5f);
        StartTransToHero();
    }

    public override void PlayAnimation(string stateName)
    {
        base.PlayAnimation(stateName);
        for (int i = 0; i < imitationList.Count; i++)
            imitationList[i].Play(stateName);
    }

    public override void SetAnimationSpeed(float speed)
    {
        base.SetAnimationSpeed(speed);
        for (int i = 0; i < imitationList.Count; i++)
            imitationList[i].speed = speed;
    }

    public override void SetAnimationInteager(int value)
    {
        base.SetAnimationInteager(value);
        for (int i = 0; i < imitationList.Count; i++)
            imitationList[i].SetInteger("State", value);
    }

    public void TransToChimera()
    {
        if (currAnim == chimera) return;
        Transformation(chimera);

        StageInfoBundle stageInfoBundle = StageInfoSender.SP.GetStageInfoBundle();
        List<StageMonsterInfo> stageMonsterInfoList = stageInfoBundle.GetStageMonsterInfoList();

        // Chimera stats come from the stage's monster entry at this monster's button index, not
        // from a hero slot.
        Remake(stageInfoBundle.stageNumber, stageMonsterInfoList[cButtonIndex].cMonsterInfo, stageMonsterInfoList[cButtonIndex].cSkillInfo);
    }

    private void StartTransToHero()
    {
        StartCoroutine(TransToHero());
    }
    
    private IEnumerator TransToHero()
    {
        Singleton<ParticleManager>.instance.ShowParticle(this, Particle.ParticleType.ef_chimera_transform, 0f, 0f);
        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.transform, 1f, EnumClass.SoundChannel.Nomal);
        yield return new WaitForSeconds(0.5f);
        
        StageInfoBundle stageInfoBundle = StageInfoSender.SP.GetStageInfoBundle();

        int rand = 0;
        if (stageInfoBundle.thiefInfo.usable)
        {
            // Integer Random.Range excludes its upper bound, so rand is 0 to 4 when the thief slot
            // is usable and 0 to 3 otherwise; the clamp keeps it inside those slots.
            rand = Random.Range(0, 5);
            if (rand > 4) rand = 4;
        }
        else
        {
            rand = Random.Range(0, 4);
            if (rand > 3) rand = 3;
        }
        
        Animator newAnim = imitationList[rand];
        // Rolling the hero already shown ends here, so stats and skill stay as they were.
        if (currAnim == newAnim) yield break;

        Transformation(newAnim);
        if (rand == 0)
            Remake(stageInfoBundle.stageNumber, stageInfoBundle.warriorInfo.cHeroInfo, stageInfoBundle.warriorInfo.cSkillInfo);
        else if (rand == 1)
        {
            Remake(stageInfoBundle.stageNumber, stageInfoBundle.wizardInfo.cHeroInfo, stageInfoBundle.wizardInfo.cSkillInfo);
            cModel.cProjectile = wizardProjectile;
        }
        else if (rand == 2)
            Remake(stageInfoBundle.stageNumber, stageInfoBundle.druidInfo.cHeroInfo, stageInfoBundle.druidInfo.cSkillInfo);
        else if (rand == 3)
        {
            Remake(stageInfoBundle.stageNumber, stageInfoBundle.archerInfo.cHeroInfo, stageInfoBundle.archerInfo.cSkillInfo);
            cModel.cProjectile = archerProjectile;
        }
        else if (rand == 4)
            Remake(stageInfoBundle.stageNumber, stageInfoBundle.thiefInfo.cHeroInfo, stageInfoBundle.thiefInfo.cSkillInfo);
    }

    private void Transformation(Animator newAnim)
    {
        if (currAnim == newAnim) return;

        // The outgoing animator is shrunk rather than disabled, so it keeps running and keeps
        // receiving the mirrored animation calls.
        currAnim.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
        newAnim.transform.localScale = Vector3.one;
        currAnim = newAnim;
    }

    private void Remake(int level, CharacterInfo charInfo, SkillInfo skillInfo)
    {
        if (charInfo == null) return;

        model.MakeCharacter(charInfo);
        // When a skill is in place its gauge level is saved, and it is written back after
        // InitSkill so the new skill keeps that level.
        if (skill != null)
            skillGaugeFillValue = itemGauge.cFillValue;

        if (skillInfo != null)
        {
            Skill s = new Skill(skillInfo);
            s.cUsableClass = Item.UsableClass.Monster;
            skill = s;
        }
        else
        {
            skill = null;
        }

        InitSkill();
        itemGauge.cFillValue = skillGaugeFillValue;
    }

    protected override void PrepareDestroy()
    {
        // The base drop runs before the revert, so it sees the hero-form weapon, armor and skill.
        base.PrepareDestroy();
        TransToChimera();
    }
    
    protected override void StartTravelSelectMode()
    {
        if (hpGauge.cBossTriggered)
        {
            TransToChimera();
        }
        base.StartTravelSelectMode();
    }
    
    public override void StartTravel(int travelIndex = -1)
    {
        // Staying on its own line rolls a fresh hero, and base StartTravel then returns without
        // travelling; any other line reverts to the chimera before the travel starts.
        if (lineIndex == travelIndex)
        {
            StartTransToHero();
        }
        else
        {
            TransToChimera();
        }
        base.StartTravel(travelIndex);
    }

    protected override void StartCheckTravelComplete()
    {
        // This coroutine and the base one both run: the base restores targeting and Idle, while
        // this one waits until the monster is at or left of its line's start x, then allows
        // regeneration and rolls a hero.
        StartCoroutine(CheckTravelComplete());
        base.StartCheckTravelComplete();
    }
    
    private IEnumerator CheckTravelComplete()
    {
        while (currState == State.Travel)
            yield return null;

        while (PlayManager.SP.GetMonsterStartPosition(lineIndex).x < transform.position.x)
        {
            yield return null;
        }
        
        regeonable = true;
        
        StartTransToHero();

    }
}
