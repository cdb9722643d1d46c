/*
 * Keeps one static, process-wide session with the web service and wraps the app's server calls:
 * login and logout, squad saving, loading and deletion, comments, votes, hype and asset config.
 * Before each request, every method except the asset-config load ensures a shared cookie container
 * exists, building it through LoadCsrfToken. That method seeds the container with the current
 * session cookie, fetches a CSRF token cookie and copies the token into WebRequestHelper's
 * standard headers. Setting SessionId mirrors the session into the same headers, so later requests
 * carry both. Calls block on the async helper with Result or Wait, and most methods catch
 * exceptions, log them and return a fallback instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using AnswersKit;
using Dratavo.Media.Common;
using Dratavo.Media.Common.Helpers;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Models;
using CrashlyticsKit;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Dratavo.Media.Alvenix
{
	public static class Authentication
	{
		#region Constants

		/// <summary>
		/// Despite the name, Initialize and Logout store and read the numeric user id under this
		/// settings key.
		/// </summary>
		public const string USERNAME_KEY = "USERNAME";
		public const string SESSION_ID_KEY = "SESSION_ID";

		private const string TOKEN_COOKIE_NAME = "csrftoken";
		/// <summary>
		/// Serves both as the cookie name read from responses and as the key of the session entry
		/// in the standard headers.
		/// </summary>
		private const string SESSION_COOKIE_NAME = "sessionid";
		/// <summary>
		/// Header name under which the CSRF token value is sent with every request that uses the
		/// standard headers.
		/// </summary>
		private const string TOKEN_KEY = "X-CSRFToken";

		#endregion

		/// <summary>
		/// Shared by every request method. Null means no token has been fetched yet: LoadCsrfToken
		/// creates it lazily, and Logout drops it so the next call builds a fresh one.
		/// </summary>
		private static CookieContainer _cookies;
		private static string _sessionId;

		/// <summary>
		/// Login decides between Success and Failure from this flag after the response is
		/// processed.
		/// </summary>
		public static bool IsLoggedIn { get { return !string.IsNullOrEmpty(SessionId); } }

		public static int UserId { get; set; }

		public static string SessionId
		{
			get
			{
				return _sessionId;
			}

			set
			{
				// Any previous entry is removed before the add, so each assignment replaces the
				// session header instead of adding a second entry.
				if (WebRequestHelper.StandardHeaders.ContainsKey(SESSION_COOKIE_NAME))
				{
					WebRequestHelper.StandardHeaders.Remove(SESSION_COOKIE_NAME);
				}

				_sessionId = value;
				WebRequestHelper.StandardHeaders.Add(SESSION_COOKIE_NAME, _sessionId);
			}
		}

		#region Login

		/// <summary>
		/// Assigning through the SessionId property also restores the session header. Logout stores
		/// 0 and an empty string, so a restore after logout gives IsLoggedIn false.
		/// </summary>
		public static void Initialize()
		{
			UserId = CrossSettings.Current.GetValueOrDefault<int>(USERNAME_KEY, 0);
			SessionId = CrossSettings.Current.GetValueOrDefault<string>(SESSION_ID_KEY, null);
		}

		/// <summary>
		/// Returns Failure for an empty response or a body reporting no success, and Error when
		/// anything throws. Otherwise it returns Success only if a session id is set afterwards,
		/// from this response's cookies or one already held.
		/// </summary>
		public static AuthenticationResult Login(string username, string password)
		{
			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				var values = new Dictionary<string, string>
			            {
				            {"username", username},
				            {"password", password}
			            };

				var response = WebRequestHelper.PostAsync("https://www.squadhub.example/api/login/", values, _cookies).Result;
				if (String.IsNullOrEmpty(response))
				{
					var failureAttributes = new Dictionary<string, object> { { "reason", "Login response was null or empty" } };
					Answers.Instance.LogLogin("StandardLogin", false, failureAttributes);
					return AuthenticationResult.Failure;
				}

				// The session cookie found here becomes SessionId, and a fresh CSRF cookie
				// overwrites the token header. Other cookies are ignored.
				foreach (Cookie cookie in _cookies.GetCookies(new Uri("https://www.squadhub.example/api/authentication/token/")))
				{
					switch (cookie.Name)
					{
						case SESSION_COOKIE_NAME:
							SessionId = cookie.Value;
							break;

						case TOKEN_COOKIE_NAME:
							UpdateStandardHeaders(cookie.Value);
							break;
					}
				}

				var loginAttributes = new Dictionary<string, object>();
				var loginResult = JsonConvert.DeserializeObject<LoginResult>(response);
				// Clearing the session makes IsLoggedIn false, so the method reports Failure.
				// UserId is still taken from the result.
				if (!loginResult.Success)
				{
					SessionId = null;
					loginAttributes.Add("reason", "Login result was not a success");
				}

				UserId = loginResult.UserId;

				// Runs on failure too, so the crash reporter may receive the id the server sent
				// with an unsuccessful result.
				Crashlytics.Instance.SetUserIdentifier(UserId.ToString());
				Answers.Instance.LogLogin("StandardLogin", IsLoggedIn, loginAttributes);

				return IsLoggedIn ? AuthenticationResult.Success : AuthenticationResult.Failure;
			}
			catch (Exception ex)
			{
				Logger.Warn("Failed to log in due to an exception occurring.", ex);

				// Concatenating the exception gives its full ToString output, including the stack
				// trace, as the reason attribute.
				var exceptionAttributes = new Dictionary<string, object> { { "reason", "Login failed due to an exception: " + ex } };
				Answers.Instance.LogLogin("StandardLogin", false, exceptionAttributes);

				return AuthenticationResult.Error;
			}
		}

		public static AuthenticationResult Logout()
		{
			try
			{
				// The session and the cookies that carry it are cleared at once. Stored settings and
				// the UI are reset later on the main thread, and Success is returned without waiting
				// for that work.
				SessionId = null;
				// With SessionId already null, the next request rebuilds the container without any
				// session cookie.
				_cookies = null;

				// Clear the user's data, then close the side navigation and go to the first content page.
				MasterViewModel.Instance.InvokeOnMainThread(() =>
				{
					SquadManager.ClearUserSquads();

					// Writing 0 and an empty string means a later Initialize restores a logged-out
					// state.
					CrossSettings.Current.AddOrUpdateValue(USERNAME_KEY, 0);
					CrossSettings.Current.AddOrUpdateValue(SESSION_ID_KEY, string.Empty);
					MasterViewModel.Instance.View.CloseSideNavigation(true);
					MasterViewModel.Instance.View.NavigateToFirstContent();
				});

				return AuthenticationResult.Success;
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to log the user out correctly.", ex, true);
				return AuthenticationResult.Error;
			}
		}

		/// <summary>
		/// Failure means the server answered but no session resulted. Error means an exception was
		/// caught.
		/// </summary>
		public enum AuthenticationResult
		{
			Success,
			Failure,
			Error
		}

		/// <summary>
		/// Shape of the login response body: a success flag and the user's numeric id.
		/// </summary>
		class LoginResult
		{
			public bool Success { get; set; }
			public int UserId { get; set; }
		}

		#endregion

		/// <summary>
		/// The response is only logged, and exceptions are swallowed, so callers cannot tell
		/// whether the save succeeded.
		/// </summary>
		public static void SaveSquad(Squad squad)
		{
			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				var values = squad.GetServerSaveParameters();

				// A squad with an OriginalSquad is posted to the edit address for that original's
				// id. Any other squad goes to the create endpoint.
				var url = squad.OriginalSquad != null ? string.Format("https://www.squadhub.example/squad-builder/edit/{0}/", squad.OriginalSquad.Id) : "https://www.squadhub.example/ut/api/squads/";
				var response = WebRequestHelper.PostAsync(url, values, _cookies).Result;

				Logger.Info(string.Format("Squad response: {0}", response));

				var attributes = new Dictionary<string, object> { { "Is Local", false } };
				Answers.Instance.LogCustom("Squad Save", attributes);
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to save squad.", ex, true);
			}
		}

		public static void DeleteUserSquad(int squadId)
		{
			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				var url = string.Format("https://www.squadhub.example/api/squads/delete/17/{0}/", squadId);

				// The form body is empty, and the response is only logged, not parsed.
				var response = WebRequestHelper.PostAsync(url, new Dictionary<string, string>(), _cookies).Result;
				Logger.Info("Delete Squad Response: " + response);

				var attributes = new Dictionary<string, object> { { "Is Local", false } };
				Answers.Instance.LogCustom("Squad Delete", attributes);
			}
			catch (Exception ex)
			{
				Logger.Error(string.Format("Failed to delete user's squad. Squad Id = {0}", squadId), ex, true);
			}
		}

		#region Comments/Replies/Voting

		public static void PostComment(int contentType, int contentId, string commentText)
		{
			// Declared outside the try so the catch block can include whatever response arrived in
			// its log message.
			string response = null;
			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				var values = new Dictionary<string, string>
			            {
				            {"content", commentText}
			            };

				var url = string.Format("https://www.squadhub.example/comments/create/{0}/{1}/", contentType, contentId);
				response = WebRequestHelper.PostAsync(url, values, _cookies).Result;

				var attributes = new Dictionary<string, object> 
				{ 
					{ "Is Reply", false }, 
					{ "Content Type", contentType.ToString() }, 
					{ "Content Id", contentId.ToString() } 
				};
				Answers.Instance.LogCustom("Comment", attributes);
			}
			catch (Exception ex)
			{
				Logger.Error(string.Format("Failed to post comment. Content Type = {0}, Content Id = {1}, Comment Text = {2}, Response Data = {3}",
					contentType, contentId, commentText, response), ex, true);
			}
		}

		public static void ReplyToComment(int contentType, int contentId, int parentCommentId, string commentText)
		{
			string response = null;
			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				var values = new Dictionary<string, string>
			            {
				            {"content", commentText}
			            };

				// The address uses only parentCommentId. contentType and contentId feed only the
				// analytics event.
				var url = string.Format("https://www.squadhub.example/comments/reply/{0}/", parentCommentId);
				response = WebRequestHelper.PostAsync(url, values, _cookies).Result;

				// The analytics event is logged only when a parent comment id was given.
				if (parentCommentId != 0)
				{
					var attributes = new Dictionary<string, object> 
				{ 
					{ "Is Reply", true }, 
					{ "Content Type", contentType.ToString() }, 
					{ "Content Id", contentId.ToString() } 
				};
					Answers.Instance.LogCustom("Comment", attributes);
				}
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to reply to comment. Response Data = " + response, ex, true);
			}
		}

		public static void VoteComment(bool upVote, int commentId)
		{
			string response = null;
			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				//10 is the content type for a comment
				var url = string.Format("https://www.squadhub.example/votes/vote/10/{0}/{1}/", commentId, upVote ? "up" : "down");
				response = WebRequestHelper.PostAsync(url, new Dictionary<string, string>(), _cookies).Result;

				// An unsuccessful result only logs a warning, and the vote event below is still
				// recorded. A body that is not valid JSON goes to the catch instead.
				var result = JsonConvert.DeserializeObject<CommentVoteResponse>(response);
				if (!result.Success)
				{
					Logger.Warn("Failed to vote for comment. Response Data = " + response);
				}

				var attributes = new Dictionary<string, object> 
				{
					{ "Type", "Comment" }, 
					{ "Is Upvote", upVote } 
				};
				Answers.Instance.LogCustom("Vote", attributes);
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to vote for comment. Response Data = " + response, ex, true);
			}
		}

		public static void VotePlayer(bool upVote, int playerId, string slug)
		{
			string response = null;
			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				//539 is the content type for players
				var url = string.Format("https://www.squadhub.example/votes/vote/539/{1}/{0}//17/players/{1}/{2}//", upVote ? "up" : "down", playerId, slug);
				response = WebRequestHelper.PostAsync(url, new Dictionary<string, string>(), _cookies).Result;

				var attributes = new Dictionary<string, object> 
				{
					{ "Type", "Player" }, 
					{ "Is Upvote", upVote } 
				};
				Answers.Instance.LogCustom("Vote", attributes);
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to vote for player. Response Data = " + response, ex, true);
			}
		}

		public static PriorPlayerVote LoadPriorVotes(int playerId)
		{
			string response = null;
			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				//539 is the content type for players
				var url = string.Format("https://www.squadhub.example/votes/status/539/{0}/?no_comments=true", playerId);

				// The status is fetched with a POST carrying an empty form, not a GET. Any
				// exception yields null to the caller.
				response = WebRequestHelper.PostAsync(url, new Dictionary<string, string>(), _cookies).Result;

				return JsonConvert.DeserializeObject<PriorPlayerVote>(response);
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to restore prior votes for player and comments. Response Data = " + response, ex, true);
				return null;
			}
		}

		public static string LoadHype(int playerId)
		{
			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				var url = string.Format("https://www.squadhub.example/votes/sum/{0}/{1}/", 539, playerId);

				// The raw response body is returned as the hype value. "0" is the fallback after
				// an exception.
				return WebRequestHelper.PostAsync(url, new Dictionary<string, string>(), _cookies).Result;
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to load hype for player.", ex, true);
				return "0";
			}
		}

		#endregion

		#region Squads

		public static SquadDetailResponse LoadSquadDetails(int squadId)
		{
			string response = null;
			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				var url = string.Format("https://www.squadhub.example/api/squads/get/17/{0}/", squadId);

				response = WebRequestHelper.GetAsync(url, null, _cookies).Result;
				// A non-empty detail field marks a server-side error. It is logged, but the object
				// is still returned with Id set to the requested squadId.
				var result = JsonConvert.DeserializeObject<SquadDetailResponse>(response);

				if (!string.IsNullOrEmpty(result.detail))
				{
					Logger.Warn(string.Format("Failed to load squad details. Squad Id = {0}, Error Message = {1}.", squadId, result.detail));
				}

				result.Id = squadId;
				return result;
			}
			catch (Exception ex)
			{
				Logger.Error(string.Format("Failed to load squad details. Response data: {0}", response), ex, true);
				return null;
			}
		}

		public static SquadResponse LoadSquads(string order, Dictionary<string, string> parameters)
		{
			string response = null;

			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				// Mutates the caller's dictionary: platform and year get defaults only when
				// missing, while order is always overwritten. For example, {"year":"16"} with
				// order "new" becomes {"year":"16","platform":"mobile","order":"new"}.
				if (!parameters.ContainsKey("platform"))
					parameters.Add("platform", "mobile");
				if (!parameters.ContainsKey("year"))
					parameters.Add("year", "17");

				if (parameters.ContainsKey("order"))
					parameters["order"] = order;
				else
					parameters.Add("order", order);

				response = WebRequestHelper.GetAsync("https://www.squadhub.example/ut/api/squads/", parameters, _cookies).Result;
				return JsonConvert.DeserializeObject<SquadResponse>(response);
			}
			catch (Exception ex)
			{
				Logger.Error(string.Format("Failed to load squads. Response Data = {0}", response), ex, true);
				return null;
			}
		}

		public static SquadResponse LoadUserSquads(int userId)
		{
			string response = null;
			try
			{
				if (_cookies == null)
					LoadCsrfToken();

				var url = string.Format("https://www.squadhub.example/api/squads/user/{0}/?year=17&order=top", userId);
				// The query is already built into the address, so an empty parameter dictionary is
				// passed.
				response = WebRequestHelper.GetAsync(url, new Dictionary<string, string>(), _cookies).Result;
				return JsonConvert.DeserializeObject<SquadResponse>(response);
			}
			catch (Exception ex)
			{
				Logger.Error(string.Format("Failed to load user's squads. User Id = {0},  Response Data = {1}", userId, response), ex, true);
				return null;
			}
		}

		#endregion

		#region Config

		public static FifaMapping LoadAssetConfig()
		{
			string response = null;
			try
			{
				var url = "https://www.squadhub.example/api/config/assets/";
				// Sent with no cookie container, so the result does not depend on login state or
				// the CSRF token.
				response = WebRequestHelper.GetAsync(url, null, null).Result;
				return JsonConvert.DeserializeObject<FifaMapping>(response);
			}
			catch (Exception ex)
			{
				Logger.Error(string.Format("Failed to download the latest asset config. Response data = {0}", response), ex, true);
				return null;
			}
		}

		#endregion

		/// <summary>
		/// Replaces any existing container. Callers ignore the returned token. When no token cookie
		/// arrives, it returns null and leaves the header unchanged, yet _cookies stays set, so
		/// later calls do not retry until Logout clears it.
		/// </summary>
		private static string LoadCsrfToken()
		{
			_cookies = new CookieContainer();
			if (!string.IsNullOrEmpty(SessionId))
			{
				// Adding the current session to the new container lets the token request run under
				// the existing session.
				_cookies.Add(new Uri("https://www.squadhub.example"), new Cookie(SESSION_COOKIE_NAME, SessionId));
			}

			string tokenValue = null;
			// Only the cookies the response sets matter, so the body is discarded. If this throws,
			// the caller's catch handles it, but _cookies is already assigned by then.
			WebRequestHelper.GetAsync("https://www.squadhub.example/api/authentication/token/", null, _cookies).Wait();
			// If several token cookies match, the last one read wins.
			foreach (Cookie cookie in _cookies.GetCookies(new Uri("https://www.squadhub.example/api/authentication/token/")))
			{
				if (cookie.Name == TOKEN_COOKIE_NAME)
				{
					tokenValue = cookie.Value;
				}
			}

			if (string.IsNullOrEmpty(tokenValue))
				return null;

			UpdateStandardHeaders(tokenValue);

			return tokenValue;
		}

		private static void UpdateStandardHeaders(string tokenValue)
		{
			// Updates the token header when present and adds it otherwise, so repeated refreshes
			// keep a single entry.
			if (WebRequestHelper.StandardHeaders.ContainsKey(TOKEN_KEY))
				WebRequestHelper.StandardHeaders[TOKEN_KEY] = tokenValue;
			else
				WebRequestHelper.StandardHeaders.Add(TOKEN_KEY, tokenValue);
		}
	}
}
