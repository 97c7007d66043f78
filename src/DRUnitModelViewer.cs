/*
 * Controls a 3D unit model view on a unit detail screen, using either a player unit or a
 * pictorial-book unit from DRTemporaryGameData.SelectDetailUnitData. OnStartScene resets the flags
 * and shows the view button only when that unit's ShowModel is set. The button toggles a tweened
 * background that leads to LoadUnitModel, and IsPictorialBook decides which unit is loaded. Update
 * hides the loading indicator once the controller reports a model, and OnModelAnimationPlay cycles
 * through PlayAnimationList.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRUnitModelViewer : MonoBehaviour {

	public GameObject RefUnitModelParentObj;
	public DRUnitDetailModelCtrl RefUnitDetailModelCtrl;
	public UISprite RefUnitModelBackgroundSprite;
	public TweenScale RefUnitModelBackgroundTweenScale;
	public TweenAlpha RefUnitModelBackgroundTweenAlpha;
	public GameObject RefViewButtonObj;
	public UILabel RefViewButtonLabel;
	public GameObject RefModelLoadingObj;

	// アニメーション再生順リスト
	public List<DRConstant.AnimType> PlayAnimationList = new List<DRConstant.AnimType>();
	/* 再生フラグ */
	private bool IsModelView = false;
	/* 図鑑フラグ */
	private bool IsPictorialBook = false;
	private int AnimationPlayCount = 0;

	void Update()
	{
		if(IsModelView == true)
		{
			// モデルの読み込みが終わったらロード中表示を消す
			if(RefModelLoadingObj.activeSelf == true && RefUnitDetailModelCtrl.Model != null)
			{
				RefModelLoadingObj.SetActive(false);
			}
		}
	}
	
	private void OnStartScene()
	{
		// フラグクリア
		IsModelView = false;
		IsPictorialBook = false;
		AnimationPlayCount = 0;
		// 背景とロード中表示を非表示
		RefUnitModelBackgroundSprite.gameObject.SetActive(false);
		RefModelLoadingObj.SetActive(false);
		// Bottomボタンが活性かどうかチェック
		InitializePlayerUnitDetail();
		InitializePictorialBookUnitDetail();
	}

	private void OnFinishScene()
	{
		RefUnitModelParentObj.SetActive(false);
		RefUnitModelBackgroundSprite.alpha = 0.0f;
	}

	/* UnitModelViewフラグ */
	public void OnUnitModelViewButtonClick()
	{
		// フラグ設定
		IsModelView = !IsModelView;
		RefUnitModelParentObj.SetActive(IsModelView);
		// Dataクリア
		RefUnitDetailModelCtrl.ModelDestroy();

		// TweenScale/Alphaは非表示にするときに値を反転させて再生
		Vector3 startScale = Vector3.zero;
		Vector3 endScale = Vector3.one;

		// UnitModelViewがTrueだったら画面全体表示
		if(IsModelView == true)
		{
			AnimationPlayCount = 0;

			// 背景を表示
			RefUnitModelBackgroundSprite.gameObject.SetActive(true);
			// ボタンの表記を切り替える
			SettingUnitViewData(Localization.Get("Detail_3D_Model_Hide"), startScale, endScale, 0.0f, 1.0f, "LoadUnitModel");
			DeleteUnnecessaryObject();
		}
		// UnitModelViewがFalseだったら非表示にして、背景も非表示にしておく
		else
		{
			// 非表示にしてロード中は消しておく
			RefModelLoadingObj.SetActive(false);
			// Hiding swaps the start and end values, so the background scales from 1 to 0 and
			// fades from 1 to 0, with no follow-up method.
			SettingUnitViewData(Localization.Get("Detail_3D_Model_View"), endScale, startScale, 1.0f, 0.0f, string.Empty);
		}
	}

	/* ボタン入力処理 */
	public void OnModelAnimationPlay()
	{
		if(IsModelView == false)
		{
			return;
		}
		
		if(RefUnitDetailModelCtrl.Model == null)
		{
			return;
		}
		
		if (PlayAnimationList.Count <= 0)
		{
			return;
		}

		// アニメーション再生
		RefUnitDetailModelCtrl.PlayAnimation(PlayAnimationList[AnimationPlayCount], false);
		// カウントをインクリメント
		AnimationPlayCount ++;
		// カウンターがリストの長さを超えたらゼロに戻す
		if (AnimationPlayCount >= PlayAnimationList.Count)
		{
			AnimationPlayCount = 0;
		}

		// アニメーションが存在しない間はCountを進める
		int checkedCount = 0;
		// Skips entries whose animation the model lacks, checking at most one full cycle so the
		// loop ends even if none exist. Example: with list [A,B,C], after A plays and B is
		// missing, the index moves from 1 to 2, so C plays next.
		while (checkedCount < PlayAnimationList.Count && RefUnitDetailModelCtrl.AnimCtrl.RefAnim [RefUnitDetailModelCtrl.AnimCtrl.GetAnimName (PlayAnimationList [AnimationPlayCount])] == null) 
		{
			checkedCount ++;
			AnimationPlayCount ++;
			if (AnimationPlayCount >= PlayAnimationList.Count)
			{
				AnimationPlayCount = 0;
			}
			
		}
	}

	/* 自ユニットの情報を獲得してモデルビューワーのチェック */
	private void InitializePlayerUnitDetail()
	{
		DRData.DRDataPlayerUnitInstance playerUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		if ( playerUnitData == null )
		{
			return;
		}

		// バックグラウンドを非表示
		RefUnitModelParentObj.SetActive(false);
		// バックグラウンドを表示する、非表示処理
		SetActiveModelViewer(playerUnitData.PlayerUnitBase.ShowModel);
	}

	/* 図鑑の情報を獲得してモデルビューワーのチェック */
	private void InitializePictorialBookUnitDetail()
	{
		DRData.DRDataPlayerUnitBase pictorialBookUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
		if ( pictorialBookUnitData == null )
		{
			return;
		}

		// フラグ設定
		IsPictorialBook = true;
		// バックグラウンドを非表示
		RefUnitModelParentObj.SetActive(false);
		// バックグラウンドを表示する、非表示処理
		SetActiveModelViewer(pictorialBookUnitData.ShowModel);
	}

	/* モデルビューワーの表示非表示 */
	private void SetActiveModelViewer(bool active)
	{
		// The background alpha is reset to 0 whether or not the button is shown.
		RefUnitModelBackgroundSprite.alpha = 0.0f;

		// ユニットモデルが存在しない
		if(active == false)
		{
			// ボタンを非表示
			RefViewButtonObj.SetActive(false);
			return;
		}
		
		// ボタンを表示
		RefViewButtonObj.SetActive(true);
		RefViewButtonLabel.text = Localization.Get("Detail_3D_Model_View");
	}
	
	/* ユニットモデルの読み込み */
	private void LoadUnitModel()
	{
		// LoadingObjを表示
		RefModelLoadingObj.SetActive(true);
		// 図鑑の時
		if(IsPictorialBook == true)
		{
			// ユニットデータが存在するか
			if(DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail() != null)
			{
				RefUnitDetailModelCtrl.SettingPictorialBookUnitModel( DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail() );
			}
			return;
		}
		// 自ユニットの時
		if(DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail() != null)
		{
			RefUnitDetailModelCtrl.SettingUserUnitModel( DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail() ); 
		}
	}
	
	/* 表示非表示によって表記を反転させる */
	private void SettingUnitViewData(string buttonTitle, Vector3 startScale, Vector3 endScale, float startAlpha, float endAlpha, string callWhenFinished)
	{
		RefViewButtonLabel.text = buttonTitle;
		DRCommonUIUtility.PlayTweenScale(RefUnitModelBackgroundTweenScale, startScale, endScale, this.gameObject, callWhenFinished);
		DRCommonUIUtility.PlayTweenAlpha(RefUnitModelBackgroundTweenAlpha, startAlpha, endAlpha, null, string.Empty);
	}

	/* Model以外の子オブジェクトを削除 */
	private void DeleteUnnecessaryObject()
	{
		if(RefUnitDetailModelCtrl.gameObject.transform.childCount <= 0)
		{
			return;
		}

		// GetComponentsInChildren searches all descendants, not just direct children; only objects
		// named exactly Model are kept, and Destroy takes effect at the end of the frame.
		Transform[] childTransforms = RefUnitDetailModelCtrl.gameObject.GetComponentsInChildren<Transform>();
		for (int i = 0; i < childTransforms.Length; i++) 
		{
			// 念のためModelだけ残しておく
			if(childTransforms[i].gameObject.name == "Model")
			{
				continue;
			}

			Object.Destroy(childTransforms[i].gameObject);
		}
	}
}
