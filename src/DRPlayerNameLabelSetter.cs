/// <summary>
/// Copies the player's name into the label whenever the player data changes.
/// </summary>
public class DRPlayerNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	void OnModifiedPlayerData(DRData.DRDataPlayer data)
	{
		refContent.text = data.Name;
	}
}
