/*
 * Maps one row of the ClubData3p table: each DataColumn-tagged property names its column, with the
 * shotId column holding a whole Shot object.
 */
using System.Xml.Serialization;
namespace Data
{
    [DataTable("ClubData3p")]
	public class ClubData3p : DataEntry
	{
        private Shot _shot;
        /// <summary>
        /// Private, so only code inside this class can create an instance; the id goes to
        /// DataEntry.
        /// </summary>
        private ClubData3p(int id)
			: base(id)
		{

		}

        public override int Id { get { return base.Id; } }

        #region columns

        /// <summary>
        /// The column name says id, but the property holds a Shot object, kept in _shot.
        /// </summary>
        [DataColumn("shotId")]
        public Shot Shot
        {
            get { return _shot; }
            set { _shot = value; }
        }

        [DataColumn("partnerId")]
        public int PartnerId { get; set; }

        [DataColumn("clubheadSpeed")]
        public float ClubHeadSpeed { get; set; }

        [DataColumn("angleToFace")]
        public float AngleToFace { get; set; }

        [DataColumn("angleOfAttack")]
        public float AngleOfAttack { get; set; }

        [DataColumn("swingPath")]
        public float SwingPath { get; set; }

        [DataColumn("dynamicLoft")]
        public float DynamicLoft { get; set; }

        #endregion


       

    }
} // Data
