/*
 * Maps rows of the club table for sqlite-net. The league column holds a League primary key, and
 * SQLiteNetExtensions fills the League property from it when the club is loaded with children.
 * IconUrl is built from club_id, not from the row id.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
namespace Dratavo.Media.Alvenix.Models
{
    [Table("ut17players_ut17club")]
    public class Club
    {
        [PrimaryKey]
        public int id { get; set; }
        public int club_id { get; set; }
        public string name { get; set; }
        public string rgb { get; set; }
        [ForeignKey(typeof(League))]
        public int league { get; set; }
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public League League { get; set; }

        public string IconUrl
        {
            get
            {
                return string.Format("http://cdn.example/static/img/17/clubs/{0}.png", club_id);
            }
        }
    }
}
