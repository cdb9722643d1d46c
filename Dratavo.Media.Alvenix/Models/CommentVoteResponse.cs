/*
 * Response model for a comment vote that reports only whether the vote succeeded.
 */
namespace Dratavo.Media.Alvenix.Models
{
    public class CommentVoteResponse
    {
        public CommentVoteResponse() { }
        public bool Success { get; set; }
    }
}
