/*
 * Asset holding a money reward per level index.
 */
using UnityEngine;


[CreateAssetMenu(fileName="MoneyPerLevelData",menuName = "ScriptableObjects/MoneyPerLevelScriptableObject",order =2)]
public class MoneyPerLevel : ScriptableObject
{
    [SerializeField]
    public int[] money;
    
    public int GetLevelMoney(int LevelIndex)
    {
        // Indices past the end reuse the last entry, e.g. with 5 entries index 7 returns money[4].
        if (LevelIndex >= money.Length)
        {
            return money[money.Length-1];
        }
    
        return money[LevelIndex];
    }
}
