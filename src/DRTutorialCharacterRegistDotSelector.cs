/*
 * Marks one page dot as on and all the rest as off. An index outside the list, such as -1, leaves
 * every dot off.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRTutorialCharacterRegistDotSelector : MonoBehaviour
{
	public List<UISprite> RefDotList;
	
	public void SetActiveDot(int Index)
	{
		for (int Search = 0; Search < RefDotList.Count; ++Search)
		{
			if(Search == Index)
			{
				RefDotList[Search].spriteName = "Cmn_PageDot_On";
			}
			else
			{
				RefDotList[Search].spriteName = "Cmn_PageDot_Off";
			}
		}
	}
}
