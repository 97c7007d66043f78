/*
 * Spawns one field-square prefab per cell of a Height by Width grid under the parent, places each
 * at the position stored for that cell in the battle field data and tints its sprite white.
 */
using UnityEngine;

public class DRFieldCreater : MonoBehaviour {

	public int Width;
	public int Height;
	public GameObject RefFieldSquaresParent;
	public GameObject RefPrefFieldSquare;

	void OnStartScene()
	{
		DRDataBattleField[,] battleFields = DRData.DRDataManager.Instance.MiscManager.BattleFields;

		for(int height = 0; height < Height; height++)
		{
			for(int width = 0; width < Width; width++)
			{
				GameObject fieldGO = DRUtility.Instantiate(RefPrefFieldSquare, RefFieldSquaresParent.transform);
				// The data array is indexed [row, column] and must be at least Height by Width.
				fieldGO.transform.localPosition = battleFields[height, width].Pos;

				UISprite fieldSpr = fieldGO.GetComponentInChildren<UISprite>();
				if(fieldSpr == null)
				{
					continue;
				}
				fieldSpr.color = Color.white;
			}
		}
	}
}
