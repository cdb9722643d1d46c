/*
 * Maps rows of the nation table for sqlite-net. IconUrl is built from nation_id rather than from
 * the id primary key.
 */
using SQLite;
namespace Dratavo.Media.Alvenix.Models
{
    [Table("ut17players_ut17nation")]
    public class Nation
    {
        [PrimaryKey]
        public int id { get; set; }
        public int nation_id { get; set; }
        public string name { get; set; }

        public string IconUrl
        {
            get
            {
                return string.Format("http://cdn.example/static/img/17/nations/{0}.png", nation_id);
            }
        }
    }
}
