/*
 * Holds one character's stats, texts, equipment assets and sprites for a slot-machine draw, and
 * can list its text fields and final stats as plain lines.
 */
using UnityEngine;
using System.Text;

//슬롯머신 추첨에 필요한 캐릭터 정보를 담아놓는 클래스 
public class CharacterInfoSet
{
    public int level;
    /// <summary>
    /// The stetFactor values are kept next to the stetVit to stetInt values, but nothing in this
    /// class relates the two.
    /// </summary>
    public int stetFactorVit;
    public int stetFactorStr;
    public int stetFactorDex;
    public int stetFactorInt;
    public int stetVit;
    public int stetStr;
    public int stetDex;
    public int stetInt;

    public string charName;
    public string charStory;
    public string charType;

    public string skillName;
    public string skillEffect;
    public string skillStory;

    public string weaponName;
    public string weaponEffect;
    public string weaponStory;

    public string armorName;
    public string armorEffect;
    /// <summary>
    /// The only string with an initializer; the other strings start as null.
    /// </summary>
    public string armorStory = string.Empty;

    public Object weaponPrefab;
    public Sprite skillSprite;
    public Sprite weaponSprite;
    public Sprite armorSprite;

    /// <summary>
    /// Writes one labelled line per field for the names, stories, type, level and final stats. The
    /// stetFactor values, the prefab and the sprites are left out. A null string prints as an empty
    /// value after its label, e.g. "skillName : ".
    /// </summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendLine("charName : " + this.charName);
        stringBuilder.AppendLine("charStory : " + charStory);
        stringBuilder.AppendLine("charType : " + charType);
        stringBuilder.AppendLine("level : " + level);
        stringBuilder.AppendLine("stetVit : " + stetVit);
        stringBuilder.AppendLine("stetStr : " + stetStr);
        stringBuilder.AppendLine("stetDex : " + stetDex);
        stringBuilder.AppendLine("stetInt : " + stetInt);

        stringBuilder.AppendLine("skillName : " + skillName);
        stringBuilder.AppendLine("skillEffect : " + skillEffect);
        stringBuilder.AppendLine("skillStory : " + skillStory);

        stringBuilder.AppendLine("weaponName : " + weaponName);
        stringBuilder.AppendLine("weaponEffect : " + weaponEffect);
        stringBuilder.AppendLine("weaponStory : " + weaponStory);

        stringBuilder.AppendLine("armorName : " + armorName);
        stringBuilder.AppendLine("armorEffect : " + armorEffect);
        stringBuilder.AppendLine("armorStory : " + armorStory);

        return stringBuilder.ToString();
    }
}
