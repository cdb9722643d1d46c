/*
 * Fills a RecyclerView of comments with four kinds of row: a comment message, a "more" button, a
 * post button, and a text field for writing a new comment or a reply. GetDataItemViewType maps
 * each item to a view-type constant. OnCreateDataViewHolder inflates the matching layout and
 * holder for that constant. OnBindDataViewHolder hands the item to that holder's Bind. Each holder
 * wires its click handlers once, in its constructor, and reads whichever item is bound at click
 * time. This lets a recycled row act on its current item, and every action is forwarded to the
 * item's ViewModel.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.Alvenix.Common;
using Dratavo.Media.Common.Android.Extensions;
using Android.Graphics.Drawables;
using Android.OS;
using System;
using Dratavo.Media.Common.Android;

namespace Dratavo.Media.Alvenix.Android.Adapters
{
	public class CommentsListAdapter : Dratavo.Media.Common.Android.Adapters.BaseAdAdapter<CommentListItem>
	{
		private const int COMMENT_MESSAGE_VIEW_TYPE = 1;
		private const int COMMENT_MORE_VIEW_TYPE = 2;
		private const int POST_COMMENT_VIEW_TYPE = 3;
		private const int NEW_COMMENT_VIEW_TYPE = 4;

		public CommentsListAdapter(global::Android.Content.Context context) : base(context)
		{
		}

		/// <summary>
		/// The checks run in order. A new-comment item and a reply item share one layout, and Bind
		/// tells them apart. Any item matching none of the checks gets the post type.
		/// </summary>
		public override int GetDataItemViewType(int position)
		{
			if (Items[position] is CommentMessageItem)
				return COMMENT_MESSAGE_VIEW_TYPE;

			if (Items[position] is CommentMoreItem)
				return COMMENT_MORE_VIEW_TYPE;

			if (Items[position] is NewCommentItem || Items[position] is ReplyCommentItem)
				return NEW_COMMENT_VIEW_TYPE;

			return POST_COMMENT_VIEW_TYPE;
		}

		public override void OnBindDataViewHolder(RecyclerView.ViewHolder viewHolder, int position)
		{
			// The type is worked out again from the item, so each branch casts to the holder that
			// OnCreateDataViewHolder built for that type. When an `as` cast fails, binding is
			// skipped and no exception is thrown.
			var viewType = GetDataItemViewType(position);

			if (viewType == COMMENT_MESSAGE_VIEW_TYPE)
			{
				var commentMessageItemViewHolder = viewHolder as CommentMessageItemViewHolder;
				if (commentMessageItemViewHolder != null)
				{
					var listItem = Items[position] as CommentMessageItem;
					if (listItem != null)
					{
						commentMessageItemViewHolder.Bind(listItem);
					}
				}
			}
			else if (viewType == COMMENT_MORE_VIEW_TYPE)
			{
				var commentMoreItemViewHolder = viewHolder as CommentMoreItemViewHolder;
				if (commentMoreItemViewHolder != null)
				{
					var listItem = Items[position] as CommentMoreItem;
					if (listItem != null)
					{
						commentMoreItemViewHolder.Bind(listItem);
					}
				}
			}
			else if (viewType == POST_COMMENT_VIEW_TYPE)
			{
				var postCommentItemViewHolder = viewHolder as CommentPostItemViewHolder;
				if (postCommentItemViewHolder != null)
				{
					var listItem = Items[position] as CommentPostItem;
					if (listItem != null)
					{
						postCommentItemViewHolder.Bind(listItem);
					}
				}
			}
			else if (viewType == NEW_COMMENT_VIEW_TYPE)
			{
				var commentNewItemViewHolder = viewHolder as CommentNewItemViewHolder;
				if (commentNewItemViewHolder != null)
				{
					// Gets the item uncast, because both NewCommentItem and ReplyCommentItem
					// arrive here.
					commentNewItemViewHolder.Bind(Items[position]);
				}
			}
		}

		public override RecyclerView.ViewHolder OnCreateDataViewHolder(ViewGroup parent, int viewType)
		{
			var inflater = LayoutInflater.From(parent.Context);

			if (viewType == COMMENT_MESSAGE_VIEW_TYPE)
			{
				// Passing the parent with false gives the row the parent's layout parameters
				// without attaching it, since RecyclerView attaches rows itself.
				var view = inflater.Inflate(Resource.Layout.list_item_comment_message, parent, false);
				return new CommentMessageItemViewHolder(view);
			}
			if (viewType == COMMENT_MORE_VIEW_TYPE)
			{
				var view = inflater.Inflate(Resource.Layout.list_item_comment_more, parent, false);
				return new CommentMoreItemViewHolder(view);
			}
			if (viewType == POST_COMMENT_VIEW_TYPE)
			{
				var view = inflater.Inflate(Resource.Layout.list_item_comment_post, parent, false);
				return new CommentPostItemViewHolder(view);
			}
			else
			{
				var view = inflater.Inflate(Resource.Layout.list_item_comment_new, parent, false);
				return new CommentNewItemViewHolder(view);
			}
		}

		/// <summary>
		/// Shows one comment, indented by its depth, and offers vote, reply and user-profile
		/// actions. Avatar, rating and user karma are filled in later, when the item's user details
		/// finish loading.
		/// </summary>
		public class CommentMessageItemViewHolder : RecyclerView.ViewHolder
		{
			private CommentMessageItem _commentItem;

			public CommentMessageItemViewHolder(View view) : base(view)
			{
				Parent = view.FindViewById<RelativeLayout>(Resource.Id.commentParent);
				AvatarImage = view.FindViewById<ImageView>(Resource.Id.commentAvatar);
				Username = view.FindViewById<TextView>(Resource.Id.commentUsername);
				Username.Click += (sender, e) =>
				{
					if (_commentItem != null)
					{
						_commentItem.ViewModel.LaunchUser(_commentItem.UserId);
					}
				};
				Rating = view.FindViewById<TextView>(Resource.Id.commentRating);
				UserKarma = view.FindViewById<TextView>(Resource.Id.commentUserKarma);
				CommentKarma = view.FindViewById<TextView>(Resource.Id.commentKarma);
				Timestamp = view.FindViewById<TextView>(Resource.Id.commentTimestamp);
				Message = view.FindViewById<TextView>(Resource.Id.commentMessage);

				UpVoteButton = view.FindViewById<ImageButton>(Resource.Id.commentUpVote);
				UpVoteButton.Click += (sender, e) =>
				{
					if (_commentItem != null)
					{
						_commentItem.ViewModel.Vote(_commentItem.CommentId, true);
						// Only the displayed karma changes, worked out from the bound item's text.
						// For example, "12" shows "13" after an upvote. A starred comment's "★"
						// stays as it is.
						int karma;
						if (int.TryParse(_commentItem.CommentKarma, out karma))
							CommentKarma.Text = (karma + 1).ToString();
						SetVoteStatus(true);
					}
				};
				DownVoteButton = view.FindViewById<ImageButton>(Resource.Id.commentDownVote);
				DownVoteButton.Click += (sender, e) =>
				{
					if (_commentItem != null)
					{
						_commentItem.ViewModel.Vote(_commentItem.CommentId, false);
						// Mirrors the upvote handler: "12" shows "11".
						int karma;
						if (int.TryParse(_commentItem.CommentKarma, out karma))
							CommentKarma.Text = (karma - 1).ToString();
						SetVoteStatus(false);
					}
				};

				ReplyButton = view.FindViewById<Button>(Resource.Id.commentReply);
				ReplyButton.Click += (sender, e) =>
				{
					if (_commentItem != null)
					{
						_commentItem.ViewModel.RequestPostComment(CommentOverlayMode.Reply, _commentItem.CommentId);
					}
				};
			}

			public ViewGroup Parent { get; private set; }

			public ImageView AvatarImage { get; private set; }

			public TextView Username { get; private set; }

			public TextView Rating { get; private set; }

			public TextView UserKarma { get; private set; }

			public TextView CommentKarma { get; private set; }

			public TextView Timestamp { get; private set; }

			public TextView Message { get; private set; }

			public ImageButton UpVoteButton { get; private set; }

			public ImageButton DownVoteButton { get; private set; }

			public Button ReplyButton { get; private set; }

			public void Bind(CommentMessageItem commentItem)
			{
				// Unhooks the previously bound item, so its late user-details load can't repaint
				// this recycled row.
				if (_commentItem != null)
					_commentItem.UserLoaded -= OnUserDetailsLoaded;

				_commentItem = commentItem;
				_commentItem.UserLoaded += OnUserDetailsLoaded;
				// Subscribes before asking for the load, so the event isn't missed if it fires
				// during this call.
				_commentItem.LoadUserDetails();

				var paddingLeft = Parent.PaddingLeft;
				var paddingTop = Parent.PaddingTop;
				var paddingRight = Parent.PaddingRight;
				var paddingBottom = Parent.PaddingBottom;
				// Each indent level adds 25 dp. For example, an IndentionModifier of 2 adds the
				// pixel value of 50 dp.
				var padding = _commentItem.IndentionModifier * AndroidUtils.DpToPixels(Parent.Context, 25);
				Parent.SetPadding(paddingTop + padding, paddingTop, paddingRight, paddingBottom);

				// Only a top-level comment (modifier 0) gets a 10 dp top margin. Replies get 0, so
				// they sit directly under the comment above.
				var isParent = _commentItem.IndentionModifier == 0;
				var topMargin = AndroidUtils.DpToPixels(Parent.Context, 10);
				var layoutParams = Parent.LayoutParameters as ViewGroup.MarginLayoutParams;
				var sides = layoutParams.LeftMargin;
				var top = isParent ? topMargin : 0;
				// Copies the left margin to both sides and always sets the bottom margin to 0.
				layoutParams.SetMargins(sides, top, sides, 0);
				Parent.LayoutParameters = layoutParams;

				Username.Text = _commentItem.Username;
				CommentKarma.Text = _commentItem.CommentKarma;
				Timestamp.Text = _commentItem.Timestamp;
				Message.Text = _commentItem.Message;
				SetVoteStatus(null);
			}

			/// <summary>
			/// true disables upvote and hides downvote, false does the opposite, and null restores
			/// both. Bind restores both, so a recycled holder doesn't keep another comment's vote.
			/// </summary>
			private void SetVoteStatus(bool? vote)
			{
				if (vote == true)
				{
					UpVoteButton.Enabled = false;
					DownVoteButton.Visibility = ViewStates.Invisible;
				}
				else if (vote == false)
				{
					DownVoteButton.Enabled = false;
					UpVoteButton.Visibility = ViewStates.Invisible;
				}
				else
				{
					UpVoteButton.Visibility = ViewStates.Visible;
					UpVoteButton.Enabled = true;
					DownVoteButton.Visibility = ViewStates.Visible;
					DownVoteButton.Enabled = true;
				}
			}

			/// <summary>
			/// Posts the view updates to the main looper, so they run on the UI thread whichever
			/// thread raised the event. The posted code reads the item bound at the moment it runs.
			/// </summary>
			private void OnUserDetailsLoaded(object sender, EventArgs e)
			{
				Handler mainHandler = new Handler(Parent.Context.MainLooper);
				mainHandler.Post(() =>
				{
					PicassoHelper.CenterInsideFit(AvatarImage, _commentItem.UserAvatarUrl);

					// Fills the rating badge with a gradient from the item's start colour to its
					// end colour, running top-left to bottom-right. SetCornerRadius takes pixels.
					var gradient = new GradientDrawable(GradientDrawable.Orientation.TlBr, new int[] { _commentItem.RatingStartColor.ToAndroid(), _commentItem.RatingEndColor.ToAndroid() });
					gradient.SetCornerRadius(5);

					Rating.Text = _commentItem.Rating;
					Rating.Background = gradient;
					UserKarma.Text = _commentItem.UserKarma;
				});
			}
		}

		/// <summary>
		/// A button that asks the ViewModel for more comments, using the bound item's CommentId.
		/// Until Bind is called, clicks do nothing.
		/// </summary>
		public class CommentMoreItemViewHolder : RecyclerView.ViewHolder
		{
			private CommentMoreItem _moreItem;

			public CommentMoreItemViewHolder(View view) : base(view)
			{
				MoreButton = view.FindViewById<Button>(Resource.Id.commentMoreButton);
				MoreButton.Click += (sender, e) =>
				{
					if (_moreItem != null)
					{
						_moreItem.ViewModel.LoadMoreComments(_moreItem.CommentId);
					}
				};
			}

			public Button MoreButton { get; private set; }

			public void Bind(CommentMoreItem item)
			{
				_moreItem = item;
			}
		}

		/// <summary>
		/// A button that opens the comment overlay in Post mode. It passes 0 as the comment id,
		/// because the post replies to no comment.
		/// </summary>
		public class CommentPostItemViewHolder : RecyclerView.ViewHolder
		{
			private CommentPostItem _postItem;

			public CommentPostItemViewHolder(View view) : base(view)
			{
				PostButton = view.FindViewById<Button>(Resource.Id.commentPostButton);
				PostButton.Click += (sender, e) =>
				{
					if (_postItem != null)
					{
						_postItem.ViewModel.RequestPostComment(CommentOverlayMode.Post, 0);
					}
				};
			}

			public Button PostButton { get; private set; }

			public void Bind(CommentPostItem item)
			{
				_postItem = item;
			}
		}

		/// <summary>
		/// An input row shared by new comments and replies. Submit ignores empty text. Otherwise it
		/// posts as a new comment or as a reply to the item's CommentId, then clears the field.
		/// </summary>
		public class CommentNewItemViewHolder : RecyclerView.ViewHolder
		{
			private CommentListItem _item;

			public CommentNewItemViewHolder(View view) : base(view)
			{
				NewCommentField = view.FindViewById<EditText>(Resource.Id.commentField);
				CancelButton = view.FindViewById<Button>(Resource.Id.commentCancelButton);
				CancelButton.Click += (sender, e) =>
				{
					// The field is cleared even when no item is bound.
					if (_item != null)
						_item.ViewModel.CancelPostComment();

					NewCommentField.Text = string.Empty;
				};
				SubmitButton = view.FindViewById<Button>(Resource.Id.commentSubmitButton);
				SubmitButton.Click += (sender, e) =>
				{
					if (!string.IsNullOrEmpty(NewCommentField.Text))
					{
						// If the bound item is neither type (or is null), the text is cleared
						// without being posted.
						if (_item is NewCommentItem)
						{
							_item.ViewModel.PostNewComment(NewCommentField.Text);
						}
						else if (_item is ReplyCommentItem)
						{
							_item.ViewModel.PostCommentReply(NewCommentField.Text, (_item as ReplyCommentItem).CommentId);
						}

						NewCommentField.Text = string.Empty;
					}
				};
			}

			public EditText NewCommentField { get; private set; }

			public Button CancelButton { get; private set; }

			public Button SubmitButton { get; private set; }

			/// <summary>
			/// The hint is the only visible difference between the two modes. A reply shows "Reply
			/// to" followed by the username. A new comment shows "Add a Comment".
			/// </summary>
			public void Bind(CommentListItem item)
			{
				_item = item;
				if (_item is ReplyCommentItem)
				{
					NewCommentField.Hint = $"Reply to {(_item as ReplyCommentItem).CommentUsername}";
				}
				else
				{
					NewCommentField.Hint = "Add a Comment";
				}
			}
		}
	}
}
