/*
 * Shows one starter party card. Given a type, it looks up that party's group and writes the
 * leader's name, element, class icon and class name. It then loads the leader's full picture and
 * each member's face asynchronously. The type and group are kept so the character screen can pass
 * them on to the registration popup.
 */
using UnityEngine;
using DRData;
using System;

public class DRUserCharacterSelectUnitData : MonoBehaviour
{
	public  UITexture			RefUnitLeaderTexture;
	public  UILabel				RefUnitLeaderLabel;
	public  UISprite			RefUnitLeaderAttribute;
	public  UISprite			RefUnitLeaderClass;
	public  UILabel				RefUnitLeaderClassName;
	public  System.Collections.Generic.List<UITexture> RefPartyMemberTextures;
	private DRData.EInitialUnitsType UnitsType;
	public DRData.EInitialUnitsType UnitType
	{
		get{	return UnitsType;}
	}
	public DRData.DRDataInitialUnitGroup UnitGroupData;
	
	public void InitializeUnitData(DRData.EInitialUnitsType Type)
	{
		// Stored before the lookup, so UnitType is set even when no group is found.
		UnitsType = Type;
		DRData.DRDataUnitManager UnitManager = DRData.DRDataManager.Instance.UnitManager;
		// With no unit manager or no group, the labels and textures keep whatever they held
		// before.
		if(UnitManager != null)
		{
			UnitGroupData = UnitManager.GetInitialUnitGroupDict(UnitsType);
			if(UnitGroupData != null)
			{
				//リーダーの名前
				RefUnitLeaderLabel.text = UnitGroupData.LeaderUnit.Name;
				//リーダーの属性
                RefUnitLeaderAttribute.spriteName = DRCommonUIUtility.GetElementSpriteName(UnitGroupData.LeaderUnit.Element);
				//リーダーのクラス
				DRCommonUIUtility.SetUnitClassIcon(UnitGroupData.LeaderUnit.Class,RefUnitLeaderClass);
				//リーダーのクラス
				DRCommonUIUtility.SetUnitClassName(UnitGroupData.LeaderUnit.Class,RefUnitLeaderClassName);

				//リーダーの絵
				RefUnitLeaderTexture.SetDimensions(128,128);
				// The leader texture is sized 128x128 for the load. RefreshLeader, handed to the
				// load call, sets it to 512x512.
				DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFull, UnitGroupData.LeaderUnit, RefUnitLeaderTexture, RefreshLeader);
				
				//パーティーメンバーの絵
				for(int Search = 0;Search < RefPartyMemberTextures.Count;++Search)
				{
					// Texture i shows UnitList[i + 1], skipping entry 0. For example, three
					// textures use entries 1 to 3, so the list needs Count + 1 units.
					if((Search) < RefPartyMemberTextures.Count -1)
					{
						DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, UnitGroupData.UnitList[Search+1], RefPartyMemberTextures[Search]
						                               , null);
					}
					else
					{
						DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, UnitGroupData.UnitList[Search+1], RefPartyMemberTextures[Search]
						                               , null);
					}
				}
			}
		}
	}

	protected void RefreshLeader()
	{
		RefUnitLeaderTexture.SetDimensions(512,512);
	}
}
