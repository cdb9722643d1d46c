/*
 * JSON models for a user's earlier votes: a nullable vote on the object itself and a list of votes
 * on individual comments.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dratavo.Media.Alvenix.Models
{
    public class PriorPlayerVote
    {
        public PriorPlayerVote() { }
        [JsonProperty("object")]
        public bool? PlayerVote { get; set; }
        [JsonProperty("comments")]
        public List<CommentVote> CommentVotes { get; set; }
    }

    public class CommentVote
    {
        public CommentVote() { }
        [JsonProperty("pk")]
        public int CommentId { get; set; }
        /// <summary>
        /// Derived from Downvoted, which comes from the JSON "direction" flag. A true direction
        /// reads as a downvote, so Upvoted is false.
        /// </summary>
        public bool Upvoted { get { return !Downvoted; } }
        [JsonProperty("direction")]
        public bool Downvoted { get; set; }
    }
}
