/*
 * Stores a grid cell by column and row together with a world position; the cell coordinates are
 * fixed after construction, while Pos remains a public, writable field.
 */
using UnityEngine;

/// <summary>
/// テレポートクリスタルフィールド用クラス グリッド座標とプレハブの位置取りを管理する
/// </summary>
public class DRDataBattleField
{
    public DRDataBattleField(int colmn, int row, Vector3 pos)
    {
        Colmn = colmn;
        Row = row;
        Pos = pos;
    }
    public int Colmn { get; private set; }
    public int Row { get; private set; }
    public Vector3 Pos;
}
