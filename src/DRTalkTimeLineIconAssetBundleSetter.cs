/*
 * On a talk timeline change, loads the speaker icon into the bound UITexture: Boss speakers get
 * the unit face bundle for their unit data, Bear speakers a tutorial icon chosen by IconId. Any
 * other ImageType logs an ArgumentException, and null TalkElementData skips everything.
 */
using UnityEngine;

/// <summary>
/// 会話の時系列データ変更通知に対応したアイコンテクスチャ設定コンポーネント.
/// </summary>
public class DRTalkTimeLineIconAssetBundleSetter : DRObserverSyncComponentBase<UITexture>
{
	/// <summary>
	/// 会話の時系列データ変更通知関数.
	/// </summary>
	private void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
	{
		DRData.DRDataTalkElement talk = data.TalkElementData;
		if (talk == null) return;	//	nullだったら処理終了

		if(talk.TalkChara.ImageType == DRData.ETalkCharaIconType.Boss){
			// キャラクターアイコン
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, talk.TalkChara.GetCharaUnitData(), refContent);
		}
		else if(talk.TalkChara.ImageType == DRData.ETalkCharaIconType.Bear){
			//	くまさんアイコン
			DRUtility.AsyncLoadAssetBundle(refContent, (DRTutorialData.IconTypeID)talk.TalkChara.IconId);
		}
		else{
			//	アイコンタイプが異常な場合はclientparameterを確認してください
			Debug.LogException(new System.ArgumentException("ImageTypeが対応していない値です"));
		}
	}
}
