/// <summary>
/// Character data for a hero, plus its Hero.ClassType.
/// </summary>
[System.Serializable]
public class HeroInfo : CharacterInfo
{
    public Hero.ClassType classType;
}
