/*
 * Gives a monster a skill picked at random by name from the serialized list, built from the
 * matching skill skin and given the fixed cooldown; the pick happens at Start and again whenever
 * the skill setting is reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDevil : GameMonster
{
	[SerializeField] private List<string> skillList = null;
	[SerializeField] private float skillCoolTime = 10f;
	
	private void Start()
	{
		RemakeSkill();
	}
	
	private void RemakeSkill()
	{
		if (SkinManager.SP == null) return;
		int rand = UnityEngine.Random.Range(0, skillList.Count);
		if (skillList.Count-1 < rand)
			rand = skillList.Count - 1;
		SkillSkin skillSkin = SkinManager.SP.GetSkillSkin(skillList[rand]);
		
		if (skillSkin == null) return;

		skillSkin.InitializeEffectList();
		Skill s = new Skill(skillSkin.skillInfo);
		s.cUsableClass = Item.UsableClass.Monster;
		s.cCoolTime = skillCoolTime;
		skill = s;		
		InitSkill();

	}
    
	protected override void RessetSkillSetting()
	{
		RemakeSkill();
	}
}
