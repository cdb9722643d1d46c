/*
 * Holds the fixed endpoint addresses the app calls for sign-in, account pages, database sync,
 * image assets, comments, votes and squads. Each constant is a composite format string for
 * string.Format, and the caller fills the {n} placeholders. For example, CommentsViewModel fills
 * COMMENT_URL with the content type and then the content id. Constants without placeholders are
 * used as they stand. Moving a placeholder or changing how many there are changes the arguments
 * every caller must pass.
 */
namespace Dratavo.Media.Alvenix
{
    public static class AlvenixUrls
    {
        public const string TOKEN_URL = "https://www.squadhub.example/api/authentication/token/";
        public const string LOGIN_URL = "https://www.squadhub.example/api/login/";
        public const string REGISTER_URL = "https://www.squadhub.example/accounts/register/";
        public const string RESET_PASSWORD_URL = "https://www.squadhub.example/accounts/password/reset/";
        public const string DATABASE_DOWNLOAD_URL = "https://www.squadhub.example/api/17/database/{0}/";
        /// <summary>
        /// The argument is placed after the query's equals sign exactly as formatted, with no URL
        /// encoding, so it must already be safe inside a query string.
        /// </summary>
        public const string DATABASE_UPDATE_URL = "https://www.squadhub.example/api/17/database/update-available/?CurrentVersion={0}";
        /// <summary>
        /// The single id becomes the file name, so any value whose ToString gives the id works.
        /// </summary>
        public const string PORTRAIT_URL = "http://cdn.squadhub.example/static/img/17/players/{0}.png";
        /// <summary>
        /// Uses the same id scheme as PORTRAIT_URL, but under another folder and with a "p" before
        /// the file name.
        /// </summary>
        public const string ALT_PORTRAIT_URL = "http://cdn.squadhub.example/static/img/17/players_alt/p{0}.png";
        public const string CLUB_URL = "http://cdn.squadhub.example/static/img/17/clubs/{0}.png";
        public const string LEAGUE_URL = "http://cdn.squadhub.example/static/img/17/leagues/{0}.png";
        public const string NATION_URL = "http://cdn.squadhub.example/static/img/17/nations/{0}.png";
        public const string COMMENT_URL = "https://www.squadhub.example/comments/get/{0}/{1}/";
        /// <summary>
        /// Takes three arguments in order: content type, content id, and the id of the comment
        /// whose further replies are fetched. CommentsViewModel.LoadMoreComments passes them in
        /// that order.
        /// </summary>
        public const string MORE_COMMENTS_URL = "https://www.squadhub.example/comments/get/{0}/{1}/?parentId={2}&dive=1";
        public const string POST_COMMENT_URL = "https://www.squadhub.example/comments/create/{0}/{1}/";
        public const string REPLY_COMMENT_URL = "https://www.squadhub.example/comments/reply/{0}/";
        public const string VOTE_COMMENT_URL = "https://www.squadhub.example/votes/vote/10/{0}/{1}/";
        public const string USER_URL = "https://www.squadhub.example/comments/get/signature/{0}/";
        public const string SQUAD_SAVE_URL = "https://www.squadhub.example/ut/api/squads/";
        public const string SQUAD_SAVE_EDITED_URL = "https://www.squadhub.example/squad-builder/edit/{0}/";
        public const string SQUAD_DELETE_URL = "https://www.squadhub.example/api/squads/delete/17/{0}/";
        /// <summary>
        /// The placeholders appear out of order and {1} is used twice. For arguments (a, b, c) the
        /// path segments come out as b, a, then b, c.
        /// </summary>
        public const string VOTE_PLAYER_URL = "https://www.squadhub.example/votes/vote/539/{1}/{0}//17/players/{1}/{2}//";
        public const string RESTORE_VOTES_URL = "https://www.squadhub.example/votes/status/539/{0}/?no_comments=true";
        public const string HYPE_PLAYER_URL = "https://www.squadhub.example/votes/sum/{0}/{1}/";
        public const string USER_SQUADS_URL = "https://www.squadhub.example/api/squads/user/{0}/?year=17&order=top";
        public const string SQUAD_URL = "https://www.squadhub.example/ut/api/squads/";
        public const string SQUAD_DETAIL_URL = "https://www.squadhub.example/api/squads/get/17/{0}/";
        public const string ASSET_CONFIG_URL = "https://www.squadhub.example/api/config/assets/";
    }
}
