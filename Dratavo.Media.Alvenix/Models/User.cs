/*
 * Loads a commenter from a remote signature lookup and keeps a static per-id cache, so each id is
 * fetched once per process once a fetch succeeds. Quality ranks the user's level with the same
 * thresholds as player ratings.
 */
using System;
using System.Collections.Generic;
using Dratavo.Media.Common.Helpers;
namespace Dratavo.Media.Alvenix.Models
{
    public class User
    {
        public User()
        {
        }

        static Dictionary<int, User> _cache = new Dictionary<int, User>();

        public static User FromId(int id)
        {
            try
            {
                // The lock covers the blocking request, so concurrent callers wait instead of
                // fetching the same id twice. Failures are not cached, so the next call retries.
                lock (_cache)
                {
                    if (_cache.ContainsKey(id))
                    {
                        return _cache[id];
                    }

                    var response = WebRequestHelper.GetAsync(string.Format("https://www.fansite.example/comments/get/signature/{0}/", id), null, null).Result;
                    // For an id of 42, {"signature": {"42": {...}}} loses its prefix here and its
                    // last two braces below, leaving {...}. The prefix must match exactly,
                    // including the space after each colon.
                    response = response.Replace("{\"signature\": {\"" + id + "\": ", string.Empty);
                    response = response.Substring(0, response.Length - 2);
                    var user = Newtonsoft.Json.JsonConvert.DeserializeObject<User>(response);
                    user.Id = id;
                    _cache.Add(id, user);
                    return user;
                }
            }
            catch (Exception ex)
            {
                Common.Logger.Warn("Failed to obtain User", ex);
                return null;
            }
        }

        public int Id { get; set; }
        public string avatar { get; set; }
        public int karma { get; set; }
        public int level { get; set; }
        public string level_class { get; set; }
        public string user_url { get; set; }
        public string username { get; set; }

        public Quality Quality
        {
            get
            {
                return QualityMethods.GetQuality(level);
            }
        }
    }
}
