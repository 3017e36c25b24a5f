using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The play field: each lane's hero and monster start points and the heroes and monsters alive on it.
/// </summary>
public class PlayManager : MonoBehaviour
{
    public static PlayManager SP;

    [SerializeField]
    private List<Transform> heroStartPositionList = null;
    public List<Transform> monsterStartPositionList;
    public float waitColleagueDistance = 6f;

    private List<GameCharacter> heroList_ = new List<GameCharacter>();
    private List<GameCharacter> monsterList_ = new List<GameCharacter>();

    private void Awake()
    {
        SP = this;
    }

    /// <summary>
    /// A hero or monster joins the field at its lane's start point; a golem is reached through its
    /// owner's skill instead.
    /// </summary>
    public void AddLiveCharacter(GameCharacter character)
    {
        if (character is GameHero)
        {
            heroList_.Add(character);
            character.transform.position = GetHeroStartPosition(character.cLineIndex);
        }
        else if (character is GameMonster)
        {
            monsterList_.Add(character);
            character.transform.position = GetMonsterStartPosition(character.cLineIndex);
        }
    }

    public void RemoveLiveCharacter(GameCharacter character)
    {
        heroList_.Remove(character);
        monsterList_.Remove(character);
    }

    public Vector3 GetHeroStartPosition(int line)
    {
        return heroStartPositionList[line].position;
    }

    public Vector3 GetMonsterStartPosition(int line)
    {
        return monsterStartPositionList[line].position;
    }

    public int GetLiveHeroCount()
    {
        return heroList_.Count;
    }

    public GameCharacter GetLiveHeroInLine(int line)
    {
        return heroList_.Find(h => h.cLineIndex == line);
    }

    public List<GameCharacter> GetLiveMonsterList(int line)
    {
        return monsterList_.FindAll(m => m.cLineIndex == line);
    }

    /// <summary>
    /// The targetable monster of the lane whose front is furthest left, or null.
    /// </summary>
    public GameCharacter GetLeftEndMonster(int line)
    {
        GameCharacter leftEnd = null;
        foreach (GameCharacter monster in monsterList_)
        {
            if (monster.cLineIndex == line && monster.cTargetable && (leftEnd == null || monster.AttackPosition < leftEnd.AttackPosition))
                leftEnd = monster;
        }
        return leftEnd;
    }

    /// <summary>
    /// A triggered boss goes to the lane of another live hero, picked at random.
    /// </summary>
    public void StartTravelSelectMode(GameMonster monster)
    {
        List<GameCharacter> others = heroList_.FindAll(h => h.cLineIndex != monster.cLineIndex);
        if (others.Count == 0) return;

        monster.StartTravel(others[Random.Range(0, others.Count)].cLineIndex);
    }

    /// <summary>
    /// Puts a travelled monster at the start of its new lane, walking in. With no lane chosen (-1) it
    /// goes to the first lane that has a live hero.
    /// </summary>
    public void ReplaceLiveMonster(GameMonster monster, int line)
    {
        if (line < 0)
        {
            if (heroList_.Count == 0) return;
            line = heroList_[0].cLineIndex;
        }

        monster.cLineIndex = line;
        monster.transform.position = GetMonsterStartPosition(line);
        monster.cState = GameCharacter.State.Walk;
    }
}
