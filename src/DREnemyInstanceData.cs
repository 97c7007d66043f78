/*
 * Holds an enemy's current hit points and skill turn counter.
 */
using UnityEngine;

public class DREnemyInstanceData
{
    public DREnemyInstanceData(int hp)
    {
        Hp = hp;
    }

    public int Hp { get; set; }
    public int SkillTurnCounter	{ get; set; }
}
