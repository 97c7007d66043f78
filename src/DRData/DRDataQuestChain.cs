/*
 * Bundles a quest group, a quest and a route into one set of references that is read-only from
 * outside.
 */
namespace DRData
{
	public class DRDataQuestChain 
	{
		public DRDataQuestChain( DRDataQuestGroup group, DRDataQuest quest, DRDataRoute route )
		{
			Group = group;
			Quest = quest;
			Route = route;
		}

		public DRDataQuestGroup Group { get; private set; }
		public DRDataQuest      Quest { get; private set; }
		public DRDataRoute      Route { get; private set; }
	}
}
