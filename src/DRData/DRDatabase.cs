namespace DRData
{
	/// <summary>
	/// The pre-initialization stage, with one method for each step of IDRDatabaseInitialized.
	/// </summary>
	internal interface IDRDatabasePreInitialized
	{
		void PreInitializeFromDB();

		void PreInitializeFromNonThreadSafe();

		void PreLinkDataReferences();

		void PrePostInitialization();
	}

	/// <summary>
	/// The main initialization stage; the "NonThreadSafe" step is kept apart from the step that
	/// loads from the database.
	/// </summary>
	internal interface IDRDatabaseInitialized
	{
		void InitializeFromDB();

		void InitializeFromNonThreadSafe();

		void LinkDataReferences();

		void PostInitialization();
	}

	/// <summary>
	/// A data manager that DRDataManager runs through the steps of IDRDatabaseInitialized.
	/// </summary>
	internal interface IDRDatabaseInitializedManager : IDRDatabaseInitialized
	{
	}
}
