using UnityEngine;

/// <summary>
/// 戦闘結果 演出 基本グループ: the start of the result screen, the gold, special point and
/// experience gained, then the dropped items. Each step shows its value and moves on; the drop step
/// waits for the player to tap past the items (an empty drop list moves on at once).
/// </summary>
public class DRBattleResultBaseRenditionGroup : MonoBehaviour
{
	public UILabel RefGoldLabel;
	public UILabel RefSpecialPointLabel;
	public UILabel RefExpLabel;
	public DRBattleResultGetDropItemRendition RefGetDropItemRendition;

	private DRBattleResultManager BattleResultManager { get; set; }
	private DRBattleResultManager.RenditionData RenditionData { get; set; }

	/// <summary>
	/// 基本演出初期化
	/// </summary>
	/// <param name="manager">リザルトマネージャー</param>
	/// <param name="renditionData">演出情報</param>
	public void Initialize(DRBattleResultManager manager, DRBattleResultManager.RenditionData renditionData)
	{
		this.BattleResultManager = manager;
		this.RenditionData = renditionData;

		DRPutQuestResultNetworkData result = manager.GetNowQuestResultData();
		switch (renditionData.RenditionTypeID)
		{
			case DRBattleResultManager.ResultRenditionTypeID.GetGold:
				SetLabel(RefGoldLabel, result.DropGold);
				break;

			case DRBattleResultManager.ResultRenditionTypeID.GetSpecialPoint:
				SetLabel(RefSpecialPointLabel, result.AfterUserInfo.SpecialQuestPoint - result.BeforeUserInfo.SpecialQuestPoint);
				break;

			case DRBattleResultManager.ResultRenditionTypeID.GetExp:
				SetLabel(RefExpLabel, result.AfterUserInfo.Exp - result.BeforeUserInfo.Exp);
				break;

			case DRBattleResultManager.ResultRenditionTypeID.GetDropItem:
				if (RefGetDropItemRendition != null && result.DropInfos != null && result.DropInfos.Count > 0)
				{
					RefGetDropItemRendition.Initialize(result.DropInfos);
					RefGetDropItemRendition.StartItemIconRotate();
					// OnGetDropItemRenditionScreenClick moves on.
					return;
				}
				break;
		}

		this.BattleResultManager.NextRenditionStart();
	}

	/// <summary>
	/// ドロップアイテム演出で画面がタップされた
	/// </summary>
	public void OnGetDropItemRenditionScreenClick()
	{
		if (this.RenditionData == null || this.RenditionData.RenditionTypeID != DRBattleResultManager.ResultRenditionTypeID.GetDropItem) return;
		this.BattleResultManager.NextRenditionStart();
	}

	private void SetLabel(UILabel label, int value)
	{
		if (label != null)
		{
			label.text = value.ToString();
		}
	}
}
