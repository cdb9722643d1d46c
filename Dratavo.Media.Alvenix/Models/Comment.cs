/*
 * Models a threaded comment: each Comment wraps one Item of fields, a list of child Comments and a
 * flag for more replies. BaseComment is one page of comments with a next page link.
 * CreateLocalComment builds a comment on the device for the signed-in user, looked up through
 * User.FromId, and AddMoreComments merges a later page into the existing children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratavo.Media.Common;
namespace Dratavo.Media.Alvenix.Models
{
    public class Comment
    {
        public Comment()
        {
        }

        public class Item
        {
            public int _id { get; set; }
            public string content { get; set; }
            public int content_type { get; set; }
            public string created { get; set; }
            public long? created_timestamp { get; set; }
            public bool deleted { get; set; }
            public int depth { get; set; }
            public int id { get; set; }
            public bool moderated { get; set; }
            public string modified { get; set; }
            public long? modified_timestamp { get; set; }
            public int object_id { get; set; }
            public string starred { get; set; }
            public bool sticky { get; set; }
            public string url { get; set; }
            public string user_url { get; set; }
            public string username { get; set; }
            public int vote_sum { get; set; }
            public int user { get; set; }

            public DateTime? TimeStamp
            {
                get
                {
                    // DateTime.Parse uses the current culture, which matches the
                    // DateTime.Now.ToString() text written by CreateLocalComment. An unparseable
                    // value throws FormatException rather than returning null.
                    if (!string.IsNullOrEmpty(created))
                    {
                        return DateTime.Parse(created);
                    }
                    return null;
                }
            }
        }

        public Item item { get; set; }
        public List<Comment> children { get; set; }
        public bool more { get; set; }

        public static Comment CreateLocalComment(string text)
        {
            return new Comment()
            {
                item = new Item()
                {
                    content = text,
                    created = DateTime.Now.ToString(),
                    vote_sum = 0,
                    username = User.FromId(Authentication.UserId).username,
                    user = Authentication.UserId,
                    starred = "False"
                },
                children = new List<Comment>(),
                more = false
            };
        }

        public void AddMoreComments(BaseComment moreComments)
        {
            Logger.Info("Comment had : " + children.Count + " children");
            foreach (var comment in moreComments.comments)
            {
                // Matches only on item.id and only among direct children. SingleOrDefault throws
                // if two existing children share that id.
                var existing = children.SingleOrDefault(x => x.item.id == comment.item.id);
                if (existing != null)
                {
                    // For example, with children 1 and 2 and an incoming page of 2 and 3, comment
                    // 2 gains the incoming replies and 3 is appended, so the count goes from 2 to
                    // 3. The replies of a match are appended, not merged by id.
                    existing.children.AddRange(comment.children);
                }
                else
                {
                    children.Add(comment);
                }
            }
            Logger.Info("Comment now has: " + children.Count + " children");
        }
    }

    public class BaseComment
    {
        public List<Comment> comments { get; set; }
        public string next_page { get; set; }
        public List<int> users;
        public bool top_level { get; set; }
    }
}
