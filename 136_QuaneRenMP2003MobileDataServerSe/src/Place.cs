/*
 * Builds an in-memory tree of areas, halls and places from rows of a typed data set. Constructing
 * one Sarea walks its HALL child rows and creates a Hall for each, and each Hall in turn creates a
 * Place for each of its PLACE child rows, so one constructor call builds the whole subtree. Rows
 * whose DELFLAG is not 0 are skipped at both levels. Every child keeps a reference back to its
 * parent.
 */
using System.Collections.Generic;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
    class Hall
    {
        private int hallId;
        private string hallName;
        private Sarea parentSarea;
        private List<Place> places = new List<Place>();


        public Hall(Sarea parentSarea, TRDataSet.HALLRow hallRow)
        {
            this.hallId = hallRow.HALLID;
            this.hallName = hallRow.HALLNAME;
            // The parent is stored before the places are built, and each Place receives this Hall
            // through the constructor.
            this.parentSarea = parentSarea;

            foreach (TRDataSet.PLACERow placeRow in hallRow.GetPLACERows())
            {
                // Only rows with DELFLAG equal to 0 are kept; a row with DELFLAG 1, for example,
                // gets no Place object.
                if (placeRow.DELFLAG == 0)
                {
                    this.places.Add(new Place(this, placeRow));
                }
            }
        }

        public Sarea ParentSarea
        {
            get { return this.parentSarea; }
        }

        public Place[] Places
        {
            // Each read copies the list into a new array, so changing the returned array leaves
            // the hall's own list unchanged.
            get { return this.places.ToArray(); }
        }

        public int HallId
        {
            get { return hallId; }
        }

        public string HallName
        {
            get { return hallName; }
        }

    }

    class Place
    {
        private int placeId;
        private string placeName;
        private Hall parentHall;


        public Place(Hall parentHall, TRDataSet.PLACERow placeRow)
        {
            this.placeId = placeRow.PLACEID;
            this.placeName = placeRow.PLACENAME;
            this.parentHall = parentHall;
        }

        public Hall ParentHall
        {
            get { return this.parentHall; }
        }
        public int PlaceId
        {
            get { return placeId; }
        }
	
        public string PlaceName
        {
            get { return placeName; }
        }
    }

    class Sarea
    {
        private int sareaId;
        private string sareaName;
        private List<Hall> halls = new List<Hall>();

        public Sarea(TRDataSet.SAREARow sareaRow)
        {
            this.sareaId = sareaRow.SAREAID;
            this.sareaName = sareaRow.SAREANAME;

            foreach (TRDataSet.HALLRow hallRow in sareaRow.GetHALLRows())
            {
                if (hallRow.DELFLAG == 0)
                {
                    // The Sarea passed here is still being constructed: its id and name are
                    // already set, but its halls list holds only the halls added so far.
                    this.halls.Add(new Hall(this, hallRow));
                }
            }
        }

        public Hall[] Halls
        {
            get { return this.halls.ToArray(); }
        }

        public int SareaId
        {
            get { return this.sareaId; }
        }
	
        public string SareaName
        {
            get { return this.sareaName; }
        }
    }
}
