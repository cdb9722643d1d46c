/*
 * Maps rows of the league table for sqlite-net. IconUrl is built from league_id, which differs
 * from the id primary key that Club.league refers to.
 */
using SQLite;
namespace Dratavo.Media.Alvenix.Models
{
    [Table("ut17players_ut17league")]
    public class League
    {
        [PrimaryKey]
        public int id { get; set; }
        public int league_id { get; set; }
        public string name { get; set; }

        public string IconUrl
        {
            get
            {
                return string.Format("http://cdn.example/static/img/17/leagues/{0}.png", league_id);
            }
        }
    }
}
