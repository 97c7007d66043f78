/*
 * Base list of paid magic stone products for the current platform, shown through a recycled scroll
 * list of DRBootPurchaseMagicStoneButton rows. Initialize picks the product list, shows one row
 * per product and queues slide-in moves with growing vertical offsets. It then refreshes the
 * scroll list with OnMagicStoneElementVisible as the callback that fills each row, and places the
 * purchase terms block below the last row. ReCreateList wraps Initialize in the slide controller's
 * reset and start so rows can rebuild the list after a purchase. Drag notifications stay
 * registered while the list is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRPurchaseMagicStoneListBase : MonoBehaviour
{
	public DRUIMoveSceneStart          RefSlideFadeUIData;
	public GameObject                  RefMagicStoneItemDataObj;
	public GameObject                  RefPurchaseTermsDataObj;
	public DRScrollListData            RefScrollListData;
	public List<DRBootPurchaseMagicStoneButton>  RefPurchaseMagicStoneList = new List<DRBootPurchaseMagicStoneButton>();

	protected  List<GameObject> WindowList  = new List<GameObject>();
	protected  List<DRDataShopProduct> ShopProductList = new List<DRDataShopProduct>();

	protected virtual void OnEnable()
	{
		RefScrollListData.AddDragNotification();
	}
	
	void OnDisable()
	{
		RefScrollListData.RemoveDragNotification();
	}
	public void ReCreateList()
	{
		if(RefSlideFadeUIData != null)
		{
			RefSlideFadeUIData.InitializeMoveUI();
		}
		
		Initialize();
		
		if(RefSlideFadeUIData != null)
		{
			RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
		}
	}

		
	public void Initialize()
	{
		// Starts empty, so a platform other than iPhone or Android gets no products, which hides
		// every row and the scroll bar.
		ShopProductList = new List<DRDataShopProduct>();
		
        if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// With no product entry for the platform, the method returns before touching the rows,
			// the scroll list or the terms, leaving them as they were.
			if(!DRDataManager.Instance.EconomyManager.ShopPaidCurrency.ProductListDict.ContainsKey(EPlatformType.iOS))
			{
				return;
			}
			
			ShopProductList = DRDataManager.Instance.EconomyManager.ShopPaidCurrency.ProductListDict[EPlatformType.iOS];
		}
        else if(Application.platform == RuntimePlatform.Android)
		{
			if(!DRDataManager.Instance.EconomyManager.ShopPaidCurrency.ProductListDict.ContainsKey(EPlatformType.Android))
			{
				return;
			}
			
			ShopProductList = DRDataManager.Instance.EconomyManager.ShopPaidCurrency.ProductListDict[EPlatformType.Android];
		}

		float nextOffsetY = 0.0f;

		for(int i = 0; i < RefPurchaseMagicStoneList.Count; i++)
		{
			// Row i is shown only when i is below the product count: with 5 rows and 3 products,
			// rows 0 to 2 show and rows 3 and 4 are hidden.
			var isActive = (i <= ShopProductList.Count - 1);
			RefPurchaseMagicStoneList[i].gameObject.SetActive(isActive);

			if(isActive)
			{
				Transform refTweenParentTransform = RefPurchaseMagicStoneList[i].RefTweenParentTransform;
				// Each row slides in from x 800 to x 0 at its current height. The offset passed
				// along grows by one item size per shown row.
				var moveStartPos = new Vector3(800.0f , refTweenParentTransform.localPosition.y , 0.0f);
				var moveEndPos   = new Vector3(0.0f , refTweenParentTransform.localPosition.y , 0.0f);
				
				if(RefSlideFadeUIData != null)
				{
					RefSlideFadeUIData.AddMoveUI(RefPurchaseMagicStoneList[i].RefTweenParentTransform.gameObject, 
					                             false, moveStartPos, moveEndPos, RefPurchaseMagicStoneList[i].gameObject, "OnFinishSlideInMove", nextOffsetY);
				}
				
				nextOffsetY -= RefScrollListData.WrapContent.itemSize;
			}
		}
	
		RefScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(ShopProductList.Count > 0);
		RefScrollListData.ListScrollView.verticalScrollBar.value = 0.0f;
		RefScrollListData.DammyElementWidget.height = 1;
		RefScrollListData.RefreshList(DRScrollListData.ListType.Vertical, ShopProductList.Count, 
		                              OnMagicStoneElementVisible, true);

		// The terms block sits 180 above the point one item size below the last row: 3 rows with
		// an itemSize of 100 give a nextOffsetY of -300 and a tmpOffsetY of -120.
		float tmpOffsetY = nextOffsetY + 180.0f;
		if(RefPurchaseTermsDataObj != null)
		{
			if(RefSlideFadeUIData != null)
			{
				// With a slide controller, the terms block starts off screen at x 800 and slides
				// in; without one, it is placed directly.
				RefPurchaseTermsDataObj.transform.localPosition = new Vector3(800.0f, tmpOffsetY, 0.0f);

				RefSlideFadeUIData.AddMoveUI(RefPurchaseTermsDataObj, false, RefPurchaseTermsDataObj.transform.localPosition,
				                             new Vector3(0.0f, tmpOffsetY, 0.0f), tmpOffsetY);
			}
			else
			{
				RefPurchaseTermsDataObj.transform.localPosition = new Vector3(0.0f, tmpOffsetY, 0.0f);
			}
		}
		if(RefSlideFadeUIData != null)
		{		
			RefSlideFadeUIData.SortingAdditionalUIDataHeight();
		}
	}

	protected void OnMagicStoneElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// Negative indices map to their absolute value, so -2 fills product 2. Objects without the
		// button script, or indices past the product list, are skipped.
		realIndex = Mathf.Abs(realIndex);

		DRBootPurchaseMagicStoneButton purchaseMagicStoneButton = elementObject.GetComponent<DRBootPurchaseMagicStoneButton>();
		
		if(purchaseMagicStoneButton == null)
		{
			return;
		}

		if(realIndex > ShopProductList.Count - 1)
		{
			return;
		}
		
		// Passing this list lets the row call ReCreateList after a purchase result.
		purchaseMagicStoneButton.SetUpPurchaseMagicStoneData(ShopProductList[realIndex], this);

		if(RefSlideFadeUIData != null)
		{		
			RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
		}
		
	}
}
