using Xunit;

// The game keeps its state in statics and singletons (SysGame, DRDatabaseManager, the player loop), as the engine
// would for one running game: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
