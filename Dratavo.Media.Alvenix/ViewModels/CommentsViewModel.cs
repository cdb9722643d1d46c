/*
 * Loads the comment thread for one piece of content and flattens it into a list of typed rows for
 * a list view. SetContent stores the content type and id and starts LoadComments, which fetches
 * and deserializes the tree into _rawComments. Every later action edits that tree and calls
 * GenerateCommentItems, which rebuilds the whole row list and replaces CommentsModel. Network
 * calls and rebuilds run on thread-pool tasks, so CommentsModel changes and the Failed and
 * ScrollUpRequested events happen off the calling thread. Posting takes two steps:
 * RequestPostComment sets flags that make the next rebuild insert an editor row, then
 * PostNewComment or PostCommentReply adds a local comment at once while the server request runs
 * separately.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Dratavo.Media.Common;
using Dratavo.Media.Common.Helpers;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace Dratavo.Media.Alvenix.ViewModels
{
    /// <summary>
    /// Says whether the comment editor targets the content itself or an existing comment.
    /// </summary>
    public enum CommentOverlayMode
    {
        Post,
        Reply
    }

    /// <summary>
    /// Base row type. Each subclass marks one kind of row in the flattened list and exposes the
    /// owning view model for that row's actions.
    /// </summary>
    public class CommentListItem
    {
        public CommentListItem(CommentsViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public CommentsViewModel ViewModel { get; protected set; }
    }

    /// <summary>
    /// Header and footer row; GenerateCommentItems puts one at the start and one at the end of
    /// every list it builds.
    /// </summary>
    public class CommentPostItem : CommentListItem
    {
        public CommentPostItem(CommentsViewModel viewModel) : base(viewModel)
        {
        }
    }

    /// <summary>
    /// Editor row for a new top-level comment, inserted just after the first header.
    /// </summary>
    public class NewCommentItem : CommentListItem
    {
        public NewCommentItem(CommentsViewModel viewModel) : base(viewModel)
        {
        }
    }

    /// <summary>
    /// Editor row for a reply, placed directly after the comment being answered. It copies that
    /// comment's id and username when it is built.
    /// </summary>
    public class ReplyCommentItem : CommentListItem
    {
        public ReplyCommentItem(CommentsViewModel viewModel, Comment comment) : base(viewModel)
        {
            CommentId       = comment.item.id;
            CommentUsername = comment.item.username;
        }

        public int    CommentId       { get; private set; }
        public string CommentUsername { get; private set; }
    }

    /// <summary>
    /// Row placed after a comment's loaded children when the server reports more replies. Its
    /// CommentId is the value LoadMoreComments expects.
    /// </summary>
    public class CommentMoreItem : CommentListItem
    {
        public CommentMoreItem(CommentsViewModel viewModel, Comment comment) : base(viewModel)
        {
            CommentId = comment.item.id;
        }

        public int CommentId { get; private set; }
    }

    public class CommentMessageItem : CommentListItem
    {
        public CommentMessageItem(CommentsViewModel viewModel, Comment comment) : base(viewModel)
        {
            CommentId = comment.item.id;
            Username = comment.item.username;
            CommentKarma = comment.item.vote_sum.ToString();
            // Times from today show the clock time and older ones show the month and day. For
            // example, a comment at 15:05 today reads "3:05 PM" and one from 4 March reads "Mar
            // 4". Without a timestamp the field stays null.
            if (comment.item.TimeStamp.HasValue)
            {
                Timestamp = comment.item.TimeStamp.Value >= DateTime.Today
                                ? comment.item.TimeStamp.Value.ToString("h:mm tt", CultureInfo.InvariantCulture)
                                : comment.item.TimeStamp.Value.ToString("MMM d", CultureInfo.InvariantCulture);
            }
            Message = comment.item.content;
            // Replaces the vote count set above: any starred value other than "false", in any
            // letter case, shows a star instead of the number.
            CommentKarma = !comment.item.starred.Equals("false", StringComparison.OrdinalIgnoreCase) ? "★" : comment.item.vote_sum.ToString();
            IndentionModifier = comment.item.depth;
            HasMore = comment.more;
            UserId = comment.item.user;
            
        }

        public int      UserId             { get; private set; }
        public int      CommentId          { get; private set; }
        /// <summary>
        /// UserAvatarUrl, Rating, UserKarma and the two rating colors stay null until
        /// LoadUserDetails succeeds.
        /// </summary>
        public string   UserAvatarUrl      { get; private set; }
        public string   Username           { get; private set; }
        public string   Rating             { get; private set; }
        public string   UserKarma          { get; private set; }
        public string   CommentKarma       { get; private set; }
        public string   Timestamp          { get; private set; }
        public string   Message            { get; private set; }
        public int      IndentionModifier  { get; private set; }
        public bool     HasMore            { get; private set; }
        public SharedColor RatingStartColor  { get; private set; }
        public SharedColor RatingEndColor    { get; private set; }

        /// <summary>
        /// Raised from a thread-pool thread once the user fields have been filled. It is not raised
        /// when the user lookup returns null or throws.
        /// </summary>
        public event EventHandler UserLoaded;

        /// <summary>
        /// Fetches the commenter by UserId in the background and fills the avatar, level, karma and
        /// quality colors. A failure is logged as a warning and leaves those fields unset.
        /// </summary>
        public void LoadUserDetails()
        {
            Task.Run(() =>
                              {
                                  try
                                  {
                                      User user = User.FromId(UserId);
                                      if (user != null)
                                      {
                                          UserAvatarUrl   = user.avatar;
                                          Rating          = user.level.ToString();
                                          UserKarma       = "♥\uFE0E " + user.karma;
                                          RatingStartColor = AlvenixColors.GetQualityLightColor(user.Quality);
                                          RatingEndColor = AlvenixColors.GetQualityDarkColor(user.Quality);

                                          // Reading the event into a local first keeps the null
                                          // check and the call on the same delegate, even if
                                          // subscribers change on another thread.
                                          EventHandler handler = UserLoaded;
                                          if (handler != null) handler(this, EventArgs.Empty);
                                      }
                                  }
                                  catch (Exception e)
                                  {
                                      Logger.Warn("Unable to load user for comment " + CommentId, e);
                                  }
                              });
            
        }
    }

    public class CommentsViewModel : BaseViewModel
    {
        #region Events

        /// <summary>
        /// Carries the message reported through Failed when loading fails.
        /// </summary>
        public class CommentErrorArgs : EventArgs
        {
            public CommentErrorArgs(string errorMessage)
            {
                ErrorMessage = errorMessage;
            }

            public string ErrorMessage { get; private set; }
        }

        public class CommentRequestGrantedArgs : EventArgs
        {
            /// <summary>
            /// ParentId defaults to 0, which this class uses elsewhere to mean a new top-level
            /// comment rather than a reply.
            /// </summary>
            public CommentRequestGrantedArgs(int contentType, int contentId, CommentOverlayMode mode, int parentId = 0)
            {
                ContentType = contentType;
                ContentId   = contentId;
                ParentId    = parentId;
                OverlayMode = mode;
            }

            public int ContentType { get; private set; }
            public int ContentId { get; private set; }
            public int ParentId { get; private set; }
            public CommentOverlayMode OverlayMode { get; private set; }
        }

        public event EventHandler<CommentErrorArgs>          Failed;
        public event EventHandler<CommentRequestGrantedArgs> PostCommentRequestGranted;
        /// <summary>
        /// Raised during a rebuild that places a new-comment editor at the top of the list.
        /// </summary>
        public event EventHandler                            ScrollUpRequested;

        #endregion

        #region Private Fields
        public const string VIEW_KEY = "CommentsView";

        /// <summary>
        /// Root of the comment tree from the last load. GenerateCommentItems and every post or
        /// more-comments action read or edit it, so it must be loaded before any of them run.
        /// </summary>
        private BaseComment    _rawComments;
        /// <summary>
        /// Set by RequestPostComment and cleared by the rebuild that places the editor row, so only
        /// that one rebuild shows the editor.
        /// </summary>
        private bool           _postingComment;
        /// <summary>
        /// Id of the comment being answered, or 0 for a new top-level comment.
        /// </summary>
        private int            _replyingCommentId;
        private List<CommentListItem> _commentsModel;

        #endregion

        #region Public Properties

        public int ContentType { get; private set; }
        public int ContentId { get; private set; }

        public List<CommentListItem> CommentsModel
        {
            get { return _commentsModel; }
            set { SetProperty(ref _commentsModel, value); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Call this first: it sets the content keys that every comment URL here is built from,
        /// then starts the initial load.
        /// </summary>
        public void SetContent(int contentType, int contentId)
        {
            ContentType = contentType;
            ContentId = contentId;
            
            LoadComments();
        }

        public void LoadComments()
        {
            Task.Run(() =>
                                            {
                                                // Declared outside the try so the catch can put any
                                                // body that arrived into the error message. It is
                                                // still null if the request itself failed.
                                                String responseBody = null; 
                                                try
                                                {
                                                    // When offline, a failure is reported and the
                                                    // current list stays as it was.
                                                    if (CrossConnectivity.Current.IsConnected)
                                                    {
                                                        var result = WebRequestHelper.GetAsync(string.Format(AlvenixUrls.COMMENT_URL, ContentType, ContentId), null);
                                                        // Blocks this background task on the asynchronous
                                                        // request's Result.
                                                        responseBody = result.Result;
                                                        // The new tree replaces the old one entirely, which
                                                        // drops any local comments added since the previous
                                                        // load.
                                                        _rawComments = JsonConvert.DeserializeObject<BaseComment>(responseBody);
                                                        GenerateCommentItems();
                                                    }
                                                    else
                                                    {
                                                        OnFailed("No active internet connection found.Please try again later.");
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    var errorMessage = String.Format("Failed to load comments for content id {0} of content type {1}. \n Response data: {2}", ContentId, ContentType, responseBody);
                                                    Logger.Error(errorMessage, e, true);
                                                    OnFailed(errorMessage);
                                                }
                                            });
        }

        private Comment GetCommentForId(int commentId)
        {
            return GetCommentForId(_rawComments.comments, commentId);
        }

        /// <summary>
        /// Walks depth-first, parent before children, and returns the first comment with a matching
        /// id, or null when none matches or the list is empty. For comments A (child B) and C, a
        /// search for C visits A, B, then C.
        /// </summary>
        private Comment GetCommentForId(List<Comment> comments, int commentId)
        {
            foreach (var comment in comments)
            {
                if (comment.item.id == commentId)
                {
                    return comment;
                }
                // Comments without replies have a null children list, so the recursion is skipped
                // for them.
                var child = comment.children == null ? null : GetCommentForId(comment.children, commentId);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches further replies under a comment and merges them into the loaded tree. An unknown
        /// id or a null response leaves everything unchanged.
        /// </summary>
        public void LoadMoreComments(int commentId)
        {
            Task.Run(() =>
                                            {
                                                Comment parentComment = GetCommentForId(commentId);
                                                if (parentComment != null)
                                                {
                                                    var result = WebRequestHelper.GetAsync(string.Format(AlvenixUrls.MORE_COMMENTS_URL, ContentType, ContentId, parentComment.item.id), null);
                                                    var responseBody = result.Result;

                                                    var newComments = JsonConvert.DeserializeObject<BaseComment>(responseBody);
                                                    if (newComments != null)
                                                    {
                                                        // Clearing the flag removes the "more" row on the
                                                        // rebuild below, so that row cannot request the same
                                                        // batch again.
                                                        parentComment.more = false;
                                                        parentComment.AddMoreComments(newComments);
                                                        GenerateCommentItems();
                                                    }
                                                }
                                            });

        }

        /// <summary>
        /// For a logged-in user, the next rebuild gets an editor row: commentId 0 puts it at the
        /// top, and any other id puts it under that comment. Users who are not logged in are sent
        /// to the login view and no flags change.
        /// </summary>
        public void RequestPostComment(CommentOverlayMode mode, int commentId = 0)
        {
            if (Authentication.IsLoggedIn)
            {
                _postingComment = true;
                _replyingCommentId = commentId;
                // If no loaded comment has the given id, no editor row appears, and both fields
                // keep their values until a later rebuild finds a match.
                GenerateCommentItems();
            }
            else
            {
                MasterViewModel.Instance.View.NavigateTo("LOGIN_VIEW", false, false);
            }
        }

        /// <summary>
        /// Does nothing when commentId is 0. Otherwise the server reply starts in its own task that
        /// is not awaited, and a local copy is added to the tree at once, so the reply appears
        /// before the server has answered.
        /// </summary>
        public void PostCommentReply(string comment, int commentId = 0)
        {
            if (commentId != 0) //Reply!
            {
                Task.Run(() =>
                                                  {
                                                    Task.Run(() =>
                                                    {
                                                        Authentication.ReplyToComment(ContentType, ContentId, commentId, comment);
                                                    });
                                                      //Check all of the comments for the matching one
                                                      Comment parentComment = GetCommentForId(commentId);

                                                      if (parentComment != null)
                                                      {
                                                          var localComment = Comment.CreateLocalComment(comment);
                                                          // The local copy sits one level deeper than its
                                                          // parent and first among its siblings; under a
                                                          // parent at depth 2 it gets depth 3.
                                                          localComment.item.depth = parentComment.item.depth + 1;
                                                          if (parentComment.children == null)
                                                              parentComment.children = new List<Comment>();
                                                          parentComment.children.Insert(0,localComment);
                                                      }
                                                      //ui update
                                                      GenerateCommentItems();
                                                  });
            }
        }

        /// <summary>
        /// Follows the same pattern as a reply: the server post runs in its own unawaited task, a
        /// local comment goes first in the top-level list, and the rows are rebuilt.
        /// </summary>
        public void PostNewComment(string comment)
        {
            Task.Run(() =>
                                            {
                                                Task.Run(() =>
                                                {
                                                    Authentication.PostComment(ContentType, ContentId, comment);
                                                });
                                                var localComment = Comment.CreateLocalComment(comment);
                                                _rawComments.comments.Insert(0,localComment);
                                                GenerateCommentItems();
                                            });
        }

        /// <summary>
        /// The rebuild that showed the editor already cleared the posting flags, so rebuilding
        /// again is enough to remove the editor row.
        /// </summary>
        public void CancelPostComment()
        {
            GenerateCommentItems();
        }

        /// <summary>
        /// Sends the vote without waiting for it and changes no local counts. Users who are not
        /// logged in are sent to the login view.
        /// </summary>
        public void Vote(int commentId, bool upVote)
        {
            if (Authentication.IsLoggedIn)
            {
                Task.Run(() => Authentication.VoteComment(upVote, commentId));
            }
            else
            {
                MasterViewModel.Instance.View.NavigateTo("LOGIN_VIEW", false, false);
            }
        }

        /// <summary>
        /// Opens the squads view for the commenter, passing the user id as the navigation argument.
        /// </summary>
        public void LaunchUser(int userId)
        {
            MasterViewModel.Instance.View.NavigateTo("USER_SQUADS_VIEW", userId, false);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a fresh row list in this order: header, optional new-comment editor, the
        /// flattened tree, footer. It then swaps the whole list in through CommentsModel rather
        /// than editing the old one.
        /// </summary>
        private void GenerateCommentItems()
        {
            List<CommentListItem> allComments = new List<CommentListItem>();

            allComments.Add(new CommentPostItem(this));

            if (_postingComment && _replyingCommentId == 0)
            {
                allComments.Add(new NewCommentItem(this));
                // Cleared here so later rebuilds, such as the one after posting or cancelling, no
                // longer show this editor.
                _postingComment = false;
                

                var handler = ScrollUpRequested;
                if (handler != null) handler(this, EventArgs.Empty);
            }

           

            // Needs _rawComments to be loaded. For top-level A (with child B and more replies
            // pending) and C, the rows here become A, B, the more row for A, then C.
            CollectChildComments(allComments, _rawComments.comments);

            allComments.Add(new CommentPostItem(this));

            CommentsModel = allComments;

            
            
        }

        /// <summary>
        /// Walks the tree in pre-order. For each comment it adds the comment's row, then its reply
        /// editor if it is the target, then its children's rows, then its "more" row, so the "more"
        /// row follows all loaded descendants.
        /// </summary>
        private void CollectChildComments(List<CommentListItem> allComments, List<Comment> childComments)
        {
            foreach (var comment in childComments)
            {
                allComments.Add(new CommentMessageItem(this, comment));
                if (_postingComment && _replyingCommentId == comment.item.id)
                {
                    allComments.Add(new ReplyCommentItem(this, comment));
                    _postingComment = false;
                    _replyingCommentId = 0;
                }

                if (comment.children != null)
                    CollectChildComments(allComments, comment.children);

                if (comment.more)
                {
                    allComments.Add(new CommentMoreItem(this, comment));
                }
            }
        }

        /// <summary>
        /// Raises Failed with the message on whatever thread called this method.
        /// </summary>
        private void OnFailed(String message)
        {
            EventHandler<CommentErrorArgs> handler = Failed;
            if (handler != null)
            {
                handler(this, new CommentErrorArgs(message));
            }
        }
        #endregion
    }
}
