/*
 * Plain data holders for the article rows loaded for one scale and for the search criteria that
 * pick those rows. ScaleArtDataLoader reads a ScaleArtDataFilter to build its query, and
 * ScaleArtDataMapper fills one ScaleArtData per result row. The IsDirty and IsDeleted flags come
 * from database flag columns, not from edits made on these objects.
 */
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ScaleManager.Globals
{
    public class ScaleArtData
    {
        private int scaleID;
        private int artCode;
        private string artName = "";
        /// <summary>
        /// Stays empty when the short-name column holds DBNull, because the mapper then skips the
        /// assignment.
        /// </summary>
        private string artSName = "";
        private Money price;
        /// <summary>
        /// Null when the row's property group column is DBNull.
        /// </summary>
        private int? propertyGrpID;
        private bool isDirty;
        private bool isDeleted;

        public int ArtCode
        {
            get { return this.artCode; }
            set { this.artCode = value; }
        }

        public string ArtName
        {
            get { return this.artName; }
            set { this.artName = value; }
        }

        public string ArtSName
        {
            get { return this.artSName; }
            set { this.artSName = value; }
        }

        public Money Price
        {
            get { return this.price; }
            set { this.price = value; }
        }

        public int? PropertyGrpID
        {
            get { return this.propertyGrpID; }
            set { this.propertyGrpID = value; }
        }

        public bool IsDirty
        {
            get { return this.isDirty; }
            set { this.isDirty = value; }
        }

        public bool IsDeleted
        {
            get { return this.isDeleted; }
            set { this.isDeleted = value; }
        }

        public int ScaleID
        {
            get { return this.scaleID; }
            set { this.scaleID = value; }
        }
    }

    public class ScaleArtDataFilter
    {
        private int scaleID;
        /// <summary>
        /// Both search modes are on by default. If both are turned off, the loader returns an empty
        /// array without querying.
        /// </summary>
        private bool findByArtCode = true;
        private bool findByArtName = true;
        /// <summary>
        /// An empty search string adds no condition, so every article of the scale is returned.
        /// </summary>
        private string searchString = "";

        public int ScaleID
        {
            get { return this.scaleID; }
            set { this.scaleID = value; }
        }

        public bool FindByArtCode
        {
            get { return this.findByArtCode; }
            set { this.findByArtCode = value; }
        }

        public bool FindByArtName
        {
            get { return this.findByArtName; }
            set { this.findByArtName = value; }
        }

        public string SearchString
        {
            get { return this.searchString; }
            set { this.searchString = value; }
        }
    }
}
