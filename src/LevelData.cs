/*
 * Asset that references one level's prefab object.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Level", menuName = "ScriptableObjects/Level Data", order = 1)]
public class LevelData : ScriptableObject
{
    public GameObject levelObject;
}
