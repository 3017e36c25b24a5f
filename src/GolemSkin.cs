/*
 * Component holding one golem's CharacterInfo data.
 */
using UnityEngine;

public class GolemSkin : MonoBehaviour
{
    public CharacterInfo golemInfo;
}
