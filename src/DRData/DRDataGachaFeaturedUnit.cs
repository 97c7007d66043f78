/*
 * Loads one featured unit for a gacha from its gacha_topics row: an image number and the ID of a
 * doped unit. LinkDataReferences resolves that ID through the unit manager, and after that Unit
 * reads the player unit from it. The image properties derive cached texture paths from ImageID.
 */
namespace DRData {
    public class DRDataGachaFeaturedUnit : ADRDatabaseInitializedData {
        public DRDataGachaFeaturedUnit( long id ) : base( id ) {
            InitializeFromDB();
        }

        // Raw fields
        public int ImageID { get; private set; }

        // Linked fields
        // ( None )

        // Shortcuts
        // Player Unit
        private long _dopedUnitID;
        private DRDataDopedUnit _dopedUnit;

        /// <summary>
        /// Dereferences _dopedUnit directly, so it needs LinkDataReferences to have run and found a
        /// doped unit.
        /// </summary>
        public DRDataPlayerUnitBase Unit { get { return _dopedUnit.Unit; } }

        // Custom fields

        public override void InitializeFromDB() {
            DRDatabaseManager dbmgr = DRDatabaseManager.Instance;

            // Load the data
            try {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( "SELECT image_id , unit_id FROM gacha_topics WHERE id = " );
                CommandStatementBuilder.Append( ID );

                Mono.Data.Sqlite.SqliteDataReader   reader = dbmgr.ExecuteQuery( CommandStatementBuilder.ToString() );
                if ( reader.HasRows ) {
                    int index = 0;

                    // Load in the data
                    reader.Read();
                    ImageID = reader.GetInt32( index );
                    index++;
                    // unit_id is kept here as a raw ID and is only turned into an object during
                    // linking.
                    _dopedUnitID = reader.GetInt64( index );
                    index++;
                }
                else {
                    // Problems?!
                }

                reader.Dispose();
            }
            catch ( System.Exception ex ) {
                ex = null;
                return;
            }
        }

        private System.Text.StringBuilder _imageRecommendPath;

        /// <summary>
        /// Built once and then cached; ImageID 12 gives
        /// texture/gacha_rare_select/tex_gacha_rare_select_0012.bin. Callers receive the cached
        /// builder itself, so any changes they make to it persist.
        /// </summary>
        public System.Text.StringBuilder ImageRecommendPath {
            get {
                if ( _imageRecommendPath == null ) {
                    _imageRecommendPath = new System.Text.StringBuilder();
                    _imageRecommendPath.Append( "texture/gacha_rare_select/tex_gacha_rare_select_" );
                    _imageRecommendPath.Append( ImageID.ToString( "D4" ) );
                    _imageRecommendPath.Append( ".bin" );
                }
                return _imageRecommendPath;
            }
        }

        private System.Text.StringBuilder _imageBlurbPath;

        /// <summary>
        /// Uses D5 padding, unlike the other paths, so ImageID 12 gives
        /// tex_gacha_rare_blurb_00012.bin. It is also cached on first read.
        /// </summary>
        public System.Text.StringBuilder ImageBlurbPath {
            get {
                if ( _imageBlurbPath == null ) {
                    _imageBlurbPath = new System.Text.StringBuilder();
                    _imageBlurbPath.Append( "texture/gacha_rare_blurb/tex_gacha_rare_blurb_" );
                    _imageBlurbPath.Append( ImageID.ToString( "D5" ) );
                    _imageBlurbPath.Append( ".bin" );
                }
                return _imageBlurbPath;
            }
        }

        /// <summary>
        /// Resolves the stored doped-unit ID, so it must be called after InitializeFromDB has
        /// filled _dopedUnitID.
        /// </summary>
        public override void LinkDataReferences() {
            // Link Links
            _dopedUnit = DRDataManager.Instance.UnitManager.GetDopedUnit( _dopedUnitID );
        }
    }
}
