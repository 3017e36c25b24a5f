/*
 * Builds display data for heroes and monsters and keeps per-index "seen" flags in PlayerPrefs. The
 * two info-set builders look up a skin through SkinManager.SP, pull localized name, story and type
 * text from DataManager, and scale stat factors by a level. The hero path also fills skill, weapon
 * and armor text through MakeSkillEffect and MakeEquipEffect. Set methods write flag keys as 1 and
 * Is methods read them back. SetAppearanceForStage marks a stage's usable heroes and monsters as
 * seen; on a first sighting this also raises achievements or new icons.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public static class CharacterManager
{
	/// <summary>
	/// Keys are this prefix joined with an index, e.g. hero index 3 is stored under
	/// "heroAppearance3".
	/// </summary>
	static readonly string HERO_APPEARANCE_KEY = "heroAppearance";
	static readonly string MONSTER_APPEARANCE_KEY = "monsterAppearance";
	static readonly string WEAPON_APPEARANCE_KEY = "weaponAppearance";
	static readonly string ARMOR_APPEARANCE_KEY = "armorAppearance";
	static readonly string SKILL_APPEARANCE_KEY = "skillAppearance";
	/// <summary>
	/// These bounds drive the reset loops in InitCharacterAppearance, and SetAppearanceForStage
	/// reads exactly HERO_COUNT_MAX hero slots.
	/// </summary>
	public static readonly int HERO_COUNT_MAX = 5;
	public static readonly int MONSTER_COUNT_MAX = 21;
	public static readonly int WEAPON_COUNT_MAX = 10;
	public static readonly int ARMOR_COUNT_MAX = 10;
	public static readonly int SKILL_COUNT_MAX = 18;
	/// <summary>
	/// Token prefixes MakeSkillEffect searches for, in this order; each maps to one SkillEffect
	/// field.
	/// </summary>
	static readonly string[] infoIdArray = { "PWSec", "PDSec", "PESec", "EVVal", "EVRat", "EVPow", "EVCas", "EVInc", "EVDec", "EVSec", "EVDis", "EVPro", "EVCou" };

	/// <summary>
	/// Returns null when SkinManager.SP or the skin for index is missing. When DataBank has no
	/// HeroData for the class, it returns a set with only name, story and type filled.
	/// </summary>
	public static CharacterInfoSet GetHeroInfoSet(int index)
	{
		if (SkinManager.SP == null)
		{
			return null;
		}

		HeroSkin heroSkin = SkinManager.SP.GetHeroSkin(index);
		if (heroSkin == null)
		{
			return null;
		}

		HeroInfo heroInfo = heroSkin.heroInfo;
		HeroData heroData = DataBank.GetHeroData(heroInfo.classType);

		CharacterInfoSet cis = new CharacterInfoSet();
		cis.charName = Singleton<DataManager>.instance.GetVaule("name_" + heroInfo.keyword);
		cis.charStory = Singleton<DataManager>.instance.GetVaule("story_" + heroInfo.keyword);
		{
			// Type text key is attackType * 2 + dealType + 1, e.g. attackType 1 and dealType 0
			// give "atktype3"; roleType 0 gives "position1".
			int key = (int)heroInfo.attackType * 2 + (int)heroInfo.dealType + 1;
			string atktype = Singleton<DataManager>.instance.GetVaule("atktype" + key);
			string position = Singleton<DataManager>.instance.GetVaule("position" + ((int)heroInfo.roleType + 1));
			cis.charType = string.Format("{0}, {1}", atktype, position);
		}

		if (heroData == null)
		{
			return cis;
		}

		cis.level = heroData.cLevelR;

		// Factors are cast to int before scaling, so a factor of 3 at level 4 gives a stat of 12;
		// at level 0 the stet fields are left unassigned.
		cis.stetFactorVit = (int)heroInfo.stetFactor.incVit;
		cis.stetFactorStr = (int)heroInfo.stetFactor.incStr;
		cis.stetFactorDex = (int)heroInfo.stetFactor.incDex;
		cis.stetFactorInt = (int)heroInfo.stetFactor.incInt;
		if (cis.level != 0)
		{
			cis.stetVit = cis.stetFactorVit * cis.level;
			cis.stetStr = cis.stetFactorStr * cis.level;
			cis.stetDex = cis.stetFactorDex * cis.level;
			cis.stetInt = cis.stetFactorInt * cis.level;
		}

		// Each skill, weapon or armor block runs only when HeroData names one and SkinManager
		// finds a skin for it; otherwise those fields stay unset.
		if (!string.IsNullOrEmpty(heroData.cSkill))
		{
			SkillSkin skillSkin = SkinManager.SP.GetSkillSkin(heroData.cSkill);
			if (skillSkin != null)
			{
				SkillInfo skillInfo = skillSkin.skillInfo;
				cis.skillName = Singleton<DataManager>.instance.GetVaule("name_" + skillInfo.keyword);
				cis.skillStory = Singleton<DataManager>.instance.GetVaule("story_" + skillInfo.keyword);
				cis.skillEffect = MakeSkillEffect(skillInfo);
				cis.skillSprite = skillInfo.profileSprite;
			}
		}

		if (!string.IsNullOrEmpty(heroData.cWeapon))
		{
			EquipmentSkin equipmentSkin = SkinManager.SP.GetWeaponSkin(heroData.cWeapon);
			if (equipmentSkin != null)
			{
				EquipmentInfo equipInfo = equipmentSkin.equipmentInfo;
				cis.weaponName = Singleton<DataManager>.instance.GetVaule("name_" + equipInfo.keyword);
				cis.weaponStory = Singleton<DataManager>.instance.GetVaule("story_" + equipInfo.keyword);
				cis.weaponEffect = CharacterManager.MakeEquipEffect(equipInfo);
				cis.weaponSprite = equipInfo.profileSprite;
				// Only the weapon block stores a prefab; the armor block sets no prefab field.
				cis.weaponPrefab = equipInfo.prefab;
			}
		}

		if (!string.IsNullOrEmpty(heroData.cArmor))
		{
			EquipmentSkin equipmentSkin = SkinManager.SP.GetArmorSkin(heroData.cArmor);
			if (equipmentSkin != null)
			{
				EquipmentInfo equipInfo = equipmentSkin.equipmentInfo;
				cis.armorName = Singleton<DataManager>.instance.GetVaule("name_" + equipInfo.keyword);
				cis.armorStory = Singleton<DataManager>.instance.GetVaule("story_" + equipInfo.keyword);
				cis.armorEffect = CharacterManager.MakeEquipEffect(equipInfo);
				cis.armorSprite = equipInfo.profileSprite;
			}
		}

		return cis;
	}

	/// <summary>
	/// Same lookup as GetHeroInfoSet, but with no skill or equipment and no DataBank check, so a
	/// found skin always gets stats filled.
	/// </summary>
	public static CharacterInfoSet GetMonsterInfoSet(int index)
	{
		if (SkinManager.SP == null)
		{
			return null;
		}

		MonsterSkin monsterSkin = SkinManager.SP.GetMonsterSkin(index);
		if (monsterSkin == null)
		{
			return null;
		}

		MonsterInfo monsterInfo = monsterSkin.monsterInfo;

		CharacterInfoSet cis = new CharacterInfoSet();
		cis.charName = Singleton<DataManager>.instance.GetVaule("name_" + monsterInfo.keyword);
		cis.charStory = Singleton<DataManager>.instance.GetVaule("story_" + monsterInfo.keyword);
		{
			int key = (int)monsterInfo.attackType * 2 + (int)monsterInfo.dealType + 1;
			string atktype = Singleton<DataManager>.instance.GetVaule("atktype" + key);
			string position = Singleton<DataManager>.instance.GetVaule("position" + ((int)monsterInfo.roleType + 1));
			cis.charType = string.Format("{0}, {1}", atktype, position);
		}

		// Monster level is the number of stage data entries, the same count
		// PrepareCharacterForLastStage uses as its stage index.
		cis.level = DataBank.stageDatas.Count;

		cis.stetFactorVit = (int)monsterInfo.stetFactor.incVit;
		cis.stetFactorStr = (int)monsterInfo.stetFactor.incStr;
		cis.stetFactorDex = (int)monsterInfo.stetFactor.incDex;
		cis.stetFactorInt = (int)monsterInfo.stetFactor.incInt;
		if (cis.level != 0)
		{
			cis.stetVit = cis.stetFactorVit * cis.level;
			cis.stetStr = cis.stetFactorStr * cis.level;
			cis.stetDex = cis.stetFactorDex * cis.level;
			cis.stetInt = cis.stetFactorInt * cis.level;
		}
		return cis;
	}

	/// <summary>
	/// Resets flags to 0 only for keys that already exist; absent keys stay absent, and both cases
	/// read as false through the Is methods.
	/// </summary>
	public static void InitCharacterAppearance()
	{
		for (int i = 0; i < CharacterManager.HERO_COUNT_MAX; ++i)
		{
			if (PlayerPrefs.HasKey(HERO_APPEARANCE_KEY + i))
			{
				PlayerPrefs.SetInt(HERO_APPEARANCE_KEY + i, 0);
			}
		}
		for (int i = 0; i < CharacterManager.MONSTER_COUNT_MAX; ++i)
		{
			if (PlayerPrefs.HasKey(MONSTER_APPEARANCE_KEY + i))
			{
				PlayerPrefs.SetInt(MONSTER_APPEARANCE_KEY + i, 0);
			}
		}
		for (int i = 0; i < CharacterManager.WEAPON_COUNT_MAX; ++i)
		{
			if (PlayerPrefs.HasKey(WEAPON_APPEARANCE_KEY + i))
			{
				PlayerPrefs.SetInt(WEAPON_APPEARANCE_KEY + i, 0);
			}
		}
		for (int i = 0; i < CharacterManager.ARMOR_COUNT_MAX; ++i)
		{
			if (PlayerPrefs.HasKey(ARMOR_APPEARANCE_KEY + i))
			{
				PlayerPrefs.SetInt(ARMOR_APPEARANCE_KEY + i, 0);
			}
		}
		for (int i = 0; i < CharacterManager.SKILL_COUNT_MAX; ++i)
		{
			if (PlayerPrefs.HasKey(SKILL_APPEARANCE_KEY + i))
			{
				PlayerPrefs.SetInt(SKILL_APPEARANCE_KEY + i, 0);
			}
		}
	}
	
	/// <summary>
	/// The achievement check must run before the flag is written, because it uses IsHeroAppearance
	/// to detect a first sighting; reversing the order would skip the achievements and the new
	/// icon.
	/// </summary>
	public static void SetHeroAppearance(int index)
	{
		CharacterManager.CheckAchievementForAppear(index);
		PlayerPrefs.SetInt(HERO_APPEARANCE_KEY + index, 1);
	}
	
	/// <summary>
	/// A missing key reads as false; any stored nonzero value reads as true.
	/// </summary>
	public static bool IsHeroAppearance(int index)
	{
		if (!PlayerPrefs.HasKey(HERO_APPEARANCE_KEY + index)) return false;
		return Convert.ToBoolean(PlayerPrefs.GetInt(HERO_APPEARANCE_KEY + index));
	}

	/// <summary>
	/// Acts only on a first sighting. The index is cast to Hero.ClassType, four classes add one to
	/// their appear achievement, and every first-seen hero gets its new icon turned on. Once the
	/// flag is set, calls do nothing.
	/// </summary>
	public static void CheckAchievementForAppear(int index)
	{
		if (!IsHeroAppearance(index))
		{
			Hero.ClassType classType = (Hero.ClassType)index;
			switch (classType)
			{
				case Hero.ClassType.Wizard:
					Singleton<AchievementManger>.instance.AddCountAndSaveData(EnumClass.AchievementType.wizardAppear, 1);
					break;
				case Hero.ClassType.Druid:
					Singleton<AchievementManger>.instance.AddCountAndSaveData(EnumClass.AchievementType.druidAppear, 1);
					break;
				case Hero.ClassType.Archer:
					Singleton<AchievementManger>.instance.AddCountAndSaveData(EnumClass.AchievementType.archerAppear, 1);
					break;
				case Hero.ClassType.Thief:
					Singleton<AchievementManger>.instance.AddCountAndSaveData(EnumClass.AchievementType.thiefAppear, 1);
					break;
				default:
					break;
			}
			Singleton<GameManager>.instance.SetNewHero(index, GameManager.EnumHeroNewIconType.hero, GameManager.EnumNewIcon.newIconOn);
		}
	}

	/// <summary>
	/// Checks before writing, so the new-monster icon is turned on only the first time.
	/// </summary>
	public static void SetMonsterAppearance(int index)
	{
		if (!IsMonsterAppearance(index))
		{
			Singleton<GameManager>.instance.SetNewMonster(index, GameManager.EnumNewIcon.newIconOn);
		}
		PlayerPrefs.SetInt(MONSTER_APPEARANCE_KEY + index, 1);
	}
	
	public static bool IsMonsterAppearance(int index)
	{
		if (!PlayerPrefs.HasKey(MONSTER_APPEARANCE_KEY+index)) return false;
		return Convert.ToBoolean(PlayerPrefs.GetInt(MONSTER_APPEARANCE_KEY + index));
	}

	/// <summary>
	/// Weapon, armor and skill flags are written with no icon or achievement side effects.
	/// </summary>
	public static void SetWeaponAppearance(int index)
	{
		PlayerPrefs.SetInt(WEAPON_APPEARANCE_KEY + index, 1);
	}

	public static bool IsWeaponAppearance(int index)
	{
		if (!PlayerPrefs.HasKey(WEAPON_APPEARANCE_KEY + index)) return false;
		return Convert.ToBoolean(PlayerPrefs.GetInt(WEAPON_APPEARANCE_KEY + index));
	}

	public static void SetArmorAppearance(int index)
	{
		PlayerPrefs.SetInt(ARMOR_APPEARANCE_KEY + index, 1);
	}
	
	public static bool IsArmorAppearance(int index)
	{
		if (!PlayerPrefs.HasKey(ARMOR_APPEARANCE_KEY + index)) return false;
		return Convert.ToBoolean(PlayerPrefs.GetInt(ARMOR_APPEARANCE_KEY + index));
	}

	public static void SetSkillAppearance(int index)
	{
		PlayerPrefs.SetInt(SKILL_APPEARANCE_KEY + index, 1);
	}

	public static bool IsSkillAppearance(int index)
	{
		if (!PlayerPrefs.HasKey(SKILL_APPEARANCE_KEY + index)) return false;
		return Convert.ToBoolean(PlayerPrefs.GetInt(SKILL_APPEARANCE_KEY + index));
	}
	
	/// <summary>
	/// Fills the localized "info_" text of a skill with numbers from its effect list. Each token is
	/// an id from infoIdArray plus three more characters, eight in all. Its last two characters are
	/// a decimal index into cSkillEffectList. Returns empty when the text is empty or the list is
	/// null.
	/// </summary>
	public static string MakeSkillEffect(SkillInfo skillInfo)
	{
		string cSkillEffect = Singleton<DataManager>.instance.GetVaule("info_" + skillInfo.keyword);
		if (string.IsNullOrEmpty(cSkillEffect))
		{
			return string.Empty;
		}

		List<SkillEffect> cSkillEffectList = skillInfo.cSkillEffectList;
		if (cSkillEffectList == null)
		{
			return string.Empty;
		}

		for (int i = 0; i < infoIdArray.Length; ++i)
		{
			string iId = infoIdArray[i];
			int effectIndex = 0;

			// Loops until no token of this id remains; Replace swaps every copy of the same token
			// at once. An index at or past the list's Count ends the loop for this id and leaves
			// its remaining tokens in the text.
			while (cSkillEffect.Contains(iId))
			{
				effectIndex = cSkillEffect.IndexOf(iId, effectIndex);
				// Substring throws when fewer than eight characters follow the match, and ToInt16
				// throws when the two index characters are not digits.
				string foundString = cSkillEffect.Substring(effectIndex, 8);
				// The search goes on from here: the token is replaced below, and a shorter value
				// pulls the next one back over this spot.
				int ofEffectList = Convert.ToInt16(foundString.Substring(6, 2));

				// For example, a token ending in "04" against a three-entry list stops here.
				if (cSkillEffectList.Count <= ofEffectList)
				{
					break;
				}

				SkillEffect skillEffectInfo = cSkillEffectList[ofEffectList];
				// PWSec and PDSec both take periodSecondX, and PESec takes periodSecondY; values
				// are written with default string formatting.
				if (iId == "PWSec")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.periodSecondX));
				}
				else if (iId == "PDSec")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.periodSecondX));
				}
				else if (iId == "PESec")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.periodSecondY));
				}
				else if (iId == "EVVal")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.value));
				}
				else if (iId == "EVRat")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.rate));
				}
				else if (iId == "EVPow")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.power));
				}
				else if (iId == "EVCas")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.casting));
				}
				else if (iId == "EVInc")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.increase));
				}
				else if (iId == "EVDec")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.decrease));
				}
				else if (iId == "EVSec")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.seconds));
				}
				else if (iId == "EVDis")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.distance));
				}
				else if (iId == "EVPro")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.probability));
				}
				else if (iId == "EVCou")
				{
					cSkillEffect = cSkillEffect.Replace(foundString, string.Format("{0}", skillEffectInfo.count));
				}
			}
		}

		return cSkillEffect;
	}

	/// <summary>
	/// Writes one line per effect, each ending in a newline, so the result has a trailing line
	/// break. An empty or null list gives an empty string.
	/// </summary>
	public static string MakeEquipEffect(EquipmentInfo equipInfo)
	{
		List<EquipEffect> cEquipEffectList = equipInfo.cEquipEffectList;
		if (cEquipEffectList == null)
		{
			return string.Empty;
		}

		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < cEquipEffectList.Count; ++i)
		{
			sb.AppendLine(cEquipEffectList[i].GetEffectInfo());
		}
		return sb.ToString();
	}
	
	/// <summary>
	/// Uses the stage-data count as the stage index, copies that stage's bundle, merges hero data
	/// into the copy and then marks its characters as seen. Nothing happens when StageInfoList has
	/// no stage for that index.
	/// </summary>
	public static void PrepareCharacterForLastStage()
	{
		int stageIndex = DataBank.stageDatas.Count;
		StageInitialInfo curStageInitialInfo = StageInfoList.SP.GetStageInfo(stageIndex);

		if (curStageInitialInfo != null)
		{
			StageInfoBundle sib = new StageInfoBundle(curStageInitialInfo.stageInfoBundle);
			sib.MergeHeroDatas();
			CharacterManager.SetAppearanceForStage(sib);
		}
	}

	/// <summary>
	/// Reads the first five hero slots and the first six monster slots by position, so the lists
	/// must hold at least that many entries. Only usable slots with non-null info are marked, using
	/// the index SkinManager maps their keyword to.
	/// </summary>
	public static void SetAppearanceForStage(StageInfoBundle sib)
	{
		List<StageHeroInfo> heroInfoList = sib.GetStageHeroInfoList();
		for (int i = 0; i < HERO_COUNT_MAX; ++i)
		{
			StageHeroInfo shi = heroInfoList[i];
			if (shi.usable)
			{
				if (shi.cHeroInfo != null)
				{
					CharacterManager.SetHeroAppearance(SkinManager.SP.GetHeroIndex(shi.cHeroInfo.keyword));
				}
			}
		}

		List<StageMonsterInfo> monsterInfoList = sib.GetStageMonsterInfoList();
		for (int i = 0; i < 6; ++i)
		{
			StageMonsterInfo smi = monsterInfoList[i];
			if (smi.usable)
			{
				if (smi.cMonsterInfo != null)
				{
					CharacterManager.SetMonsterAppearance(SkinManager.SP.GetMonsterIndex(smi.cMonsterInfo.keyword));
				}
			}
		}
	}

	/// <summary>
	/// Builds a multi-line text dump of the set. A null set returns at once, and sprite-name lines
	/// are added only when that sprite exists.
	/// </summary>
	public static void PrintLog(CharacterInfoSet cis)
	{
		if (cis == null)
		{
			return;
		}

		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.AppendLine(string.Format("Char Name = {0}", cis.charName));
		sb.AppendLine(string.Format("Char Story = {0}", cis.charStory));
		sb.AppendLine(string.Format("Char Type = {0}", cis.charType));
		sb.AppendLine(string.Format("Vit {0}, Str {1}, Dex {2}, Int {3}", cis.stetVit, cis.stetStr, cis.stetDex, cis.stetInt));
		sb.AppendLine(string.Format("Weaon Name = {0}", cis.weaponName));
		sb.AppendLine(string.Format("Weapon Story = {0}", cis.weaponStory));
		if (cis.weaponSprite != null)
		{
			sb.AppendLine(string.Format("Weapon Sprite Name = {0}", cis.weaponSprite.name));
		}
		sb.AppendLine(string.Format("Weapon Effect = {0}", cis.weaponEffect));
		sb.AppendLine(string.Format("Armor Name = {0}", cis.armorName));
		sb.AppendLine(string.Format("Armor Story = {0}", cis.armorStory));
		sb.AppendLine(string.Format("Armor Effect = {0}", cis.armorEffect));
		if (cis.armorSprite != null)
		{
			sb.AppendLine(string.Format("Armor Sprite Name = {0}", cis.armorSprite.name));
		}
		sb.AppendLine(string.Format("Skill Name = {0}", cis.skillName));
		sb.AppendLine(string.Format("Skill Story = {0}", cis.skillStory));
		if (cis.skillSprite != null)
		{
			sb.AppendLine(string.Format("Skill Sprite Name = {0}", cis.skillSprite.name));
		}
		sb.AppendLine(string.Format("Skill Effect = {0}", cis.skillEffect));
	}
}
