/*
 * JSON model for one squad's details, with its players listed as nested SquadPlayerResponse
 * entries.
 */
using Newtonsoft.Json;

namespace Dratavo.Media.Alvenix.Models
{
    public class SquadDetailResponse
    {
        public SquadDetailResponse() { }
        public int Id { get; set; }
        public string detail { get; set; }
        public string Formation { get; set; }
        public string User { get; set; }
        public string Name { get; set; }

        [JsonProperty("cover_image")]
        public string CoverImage { get; set; }

        public int Chemistry { get; set; }
        [JsonProperty("comment_sum")]
        public int CommentSum { get; set; }
        public SquadPlayerResponse[] Players { get; set; }

        public class SquadPlayerResponse
        {
            public SquadPlayerResponse() { }

            /// <summary>
            /// The JSON key "player" maps to Id. With NullValueHandling.Ignore, a null in the JSON
            /// skips the setter, so the non-nullable int stays 0 instead of failing
            /// deserialization.
            /// </summary>
            [JsonProperty("player", NullValueHandling = NullValueHandling.Ignore)]
            public int Id { get; set; }

            /// <summary>
            /// Handled the same way: a null chemistry in the JSON leaves the value at 0.
            /// </summary>
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int Chemistry { get; set; }
            public bool Loyalty { get; set; }
            public string Position { get; set; }
        }
    }
}
