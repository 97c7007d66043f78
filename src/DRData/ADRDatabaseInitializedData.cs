using System.Text;

namespace DRData
{
	/// <summary>
	/// Base of the data objects read from the database: each has an ID, reads its own record in
	/// InitializeFromDB and resolves its references to other objects in LinkDataReferences.
	/// </summary>
	public abstract class ADRDatabaseInitializedData
	{
		protected ADRDatabaseInitializedData(long id)
		{
			ID = id;
		}

		public long ID { get; private set; }

		/// <summary>
		/// Builds the SQL text of this object's queries.
		/// </summary>
		protected StringBuilder CommandStatementBuilder { get; } = new StringBuilder();

		public abstract void InitializeFromDB();

		public virtual void InitializeFromNonThreadSafe()
		{
		}

		public virtual void LinkDataReferences()
		{
		}
	}
}
