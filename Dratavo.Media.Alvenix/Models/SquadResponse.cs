/*
 * Paged search result for squads: totals, the current page, an agg string and a list of SquadData
 * records whose member names follow the JSON keys. Each SquadData carries metadata, a raw created
 * string that is converted on each read, and eleven nullable field-player ids. FieldPlayerIds
 * gathers those ids into one array in slot order. The Squad property is not filled by anything in
 * this file.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Dratavo.Media.Alvenix.Models
{
    public class SquadResponse
    {
        /// <summary>
        /// Public fields that Newtonsoft.Json fills by their exact names.
        /// </summary>
        public int total_results;
        public int total_pages;
        public List<SquadData> data;
        public int page;
        public string agg;

        public class SquadData
        {
            public SquadData() { }
            public string _score { get; set; }
            public bool is_full { get; set; }
            public string user_id { get; set; }
            public string section { get; set; }
            public List<string> tags { get; set; }
            public int comment_sum { get; set; }
            public string user_url { get; set; }
            public string formation { get; set; }
            public string user { get; set; }
            public string slug { get; set; }
            public int _id { get; set; }
            public string name { get; set; }
            /// <summary>
            /// Parsed on every read with Convert.ToDateTime in the current culture. A null created
            /// gives DateTime.MinValue, and a string that cannot be parsed throws FormatException.
            /// </summary>
            public DateTime CreatedTimestamp { get { return Convert.ToDateTime(created); } }
            public string created { get; set; }
            public string url { get; set; }
            public int vote_sum { get; set; }
            public string cover_image { get; set; }
            public int chemistry { get; set; }
            public Squad Squad { get; set; }

            /// <summary>
            /// Builds a new 11-element array on each read, with field_1_player at index 0 through
            /// field_11_player at index 10. Empty slots stay null, so callers must handle null
            /// entries. Writing into the returned array does not change the properties.
            /// </summary>
            public int?[] FieldPlayerIds
            {
                get
                {
                    return new int?[]
                    {
                field_1_player,
                field_2_player,
                field_3_player,
                field_4_player,
                field_5_player,
                field_6_player,
                field_7_player,
                field_8_player,
                field_9_player,
                field_10_player,
                field_11_player
                    };
                }
            }

            /// <summary>
            /// A null in the JSON is skipped and the slot keeps its default of null. Each of the
            /// eleven slots repeats this attribute.
            /// </summary>
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int? field_1_player { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int? field_2_player { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int? field_3_player { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int? field_4_player { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int? field_5_player { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int? field_6_player { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int? field_7_player { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int? field_8_player { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int? field_9_player { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int? field_10_player { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public int? field_11_player { get; set; }
        }
    }
}
