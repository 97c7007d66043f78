/*
 * Base class for popups whose size varies with a list item count. A subclass sets ListItemNum,
 * then Initialize picks a size step of 0, 1 or 2 from the number of rows. It applies the matching
 * entries of the serialized lists to the window sprites, the title and the lower section.
 * GetStartWidth and GetStartHeight give the first item's position from the count and the row
 * number. Update closes the popup whenever the Android back button is detected.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRVariablePopUpList : DRPopUpWindowBase {

	public UISprite RefBackgroundWindowSprite;
	public UISprite RefBaseBackgroundWindowSprite;
	public Transform RefTitleLabelTransform;
	public Transform RefUnderDataTransform;
	public Transform RefListParentTransform;
	public Transform RefListItemTransform;
	protected PathologicalGames.SpawnPool ListItemPoolData;

	public string SpawnPoolName = string.Empty;
	public float DataWidth = 130f;
	public float DataHeight = 145f;
	public int WidthLimitCount = 4;
	public int HeightLimitCount = 3;
	public List<float> ListItemWidthList = new List<float>();
	public List<float> ListItemHeightList = new List<float>();
	public List<float> TitleLabelHeightList = new List<float>();
	public List<float> UnderDataHeightList = new List<float>();
	public List<float> BackgroundWindowScaleList = new List<float>();
	public List<float> BaseBackgroundWindowScaleList = new List<float>();


	protected int ListItemNum = 0;
	protected int VariableIndex = 0;

	void Update()
	{
		if(IsPushingAndroidBackButton() == true)
		{
			OnPushCloseButton();
		}
	}

	public virtual void OnPushCloseButton()
	{
		DRPopUpUtility.Close(this.Settings);
	}

	protected virtual void Initialize()
	{
		// Example with WidthLimitCount 4: 4 items give 1.0 and step 0, 5 give 1.25 and step 1, and
		// 9 give 2.25 and step 2, so every size list needs at least three entries.
		float itemQuotient = (float)ListItemNum / (float)WidthLimitCount;
		VariableIndex = 0;

		if(itemQuotient <= 1.0f)
		{
			VariableIndex = 0;
		}
		else if(itemQuotient > 1.0f && itemQuotient <= 2.0f)
		{
			VariableIndex = 1;
		}
		else if(itemQuotient > 2.0f)
		{
			VariableIndex = 2;
		}

		RefBackgroundWindowSprite.SetDimensions(RefBackgroundWindowSprite.width, Mathf.RoundToInt(BackgroundWindowScaleList[VariableIndex]) );
		RefBaseBackgroundWindowSprite.SetDimensions(RefBaseBackgroundWindowSprite.width, Mathf.RoundToInt(BaseBackgroundWindowScaleList[VariableIndex]) );
		RefTitleLabelTransform.localPosition = new Vector3( RefTitleLabelTransform.localPosition.x , TitleLabelHeightList[VariableIndex] , RefTitleLabelTransform.localPosition.z );
		RefUnderDataTransform.localPosition = new Vector3( RefUnderDataTransform.localPosition.x ,  UnderDataHeightList[VariableIndex] , RefUnderDataTransform.localPosition.z );
	}

	protected virtual float GetStartWidth()
	{
		float startWidth = 0.0f;
		// Counts of 0 and 1 share entry 0; four or more items use the last entry.
		if(ListItemNum <= 1)
		{
			startWidth = ListItemWidthList[0];
		}
		else if(ListItemNum == 2)
		{
			startWidth = ListItemWidthList[1];
		}
		else if(ListItemNum == 3)
		{
			startWidth = ListItemWidthList[2];
		}
		else
		{
			startWidth = ListItemWidthList[ListItemWidthList.Count - 1];
		}
		
		return startWidth;
	}

	public virtual float GetStartHeight()
	{
		float startHeight = 0.0f;
		
		// Rows are rounded up, so 5 items across 4 columns give 2 rows and entry 1, while 0 items
		// give row 0 and entry 0.
		int itemRow = Mathf.CeilToInt((float)ListItemNum / (float)WidthLimitCount);
		if(itemRow <= 1)
		{
			startHeight = ListItemHeightList[0];
		}
		else if(itemRow == 2)
		{
			startHeight = ListItemHeightList[1];
		}
		else if(itemRow >= 3)
		{
			startHeight = ListItemHeightList[2];
		}
		
		return startHeight;
	}
}
