/*
 * Decides when to prompt for feedback and records a submission. Each check reloads the user,
 * restarts the feedback window when the app version changes, and asks only after more than five
 * runs and only when a web request succeeds. SaveFeedback uses the user loaded by
 * shouldAskForFeedback, so that call must come first.
 */
using HyperSlide.Core.Models;
using HyperSlide.Core.Services;
using System;
using System.Net;

namespace HyperSlide.Core
{
    public class Feedback
    {
        /// <summary>
        /// How many app run before asking for feedback.
        /// </summary>
        private const int AskThreshold = 5;
        /// <summary>
        /// Probed by CheckConnection; only an OK response within two seconds counts as reachable.
        /// </summary>
        private const string Url = "http://www.google.com";
        private readonly DatabaseManager _dbMgr;
        private UserModel _user;

        public Feedback(DatabaseManager dbMgr)
        {
            _dbMgr = dbMgr;
        }

        public bool shouldAskForFeedback()
        {
            var result = false;
            _user = _dbMgr.RetrieveUser();
            if (_user.LastFeedback == null)
            {
                // A user with no record gets an empty one, so any non-blank app version counts as
                // new below.
                _user.LastFeedback = new FeedbackModel() { AppVersion = string.Empty, RunCount = 0, Submitted = false };
            }

            if (!string.IsNullOrWhiteSpace(_user.AppVersion) && !_user.AppVersion.Equals(_user.LastFeedback.AppVersion))
            {
                // Setting RunCount to the current run count restarts the five-run wait for the new
                // version.
                _user.LastFeedback.RunCount = _user.RunCount;
                _user.LastFeedback.Submitted = false;
                _user.LastFeedback.AppVersion = _user.AppVersion;
                _dbMgr.UpdateUserModel(_user);
            }
            // A window started at run 10 asks from run 16 on, since 5 + 10 < 16 holds but 5 + 10 <
            // 15 does not.
            if (AskThreshold + _user.LastFeedback.RunCount < _user.RunCount && !_user.LastFeedback.Submitted)
            {
                result = CheckConnection();
            }
            return result;
        }

        public void SaveFeedback(string userInput)
        {
            var analytics = ServiceLocator.Current.GetInstance<IAnalytics>();
            // The label becomes short date, colon, user text, and the app version is sent as the
            // event action.
            userInput = string.Format("{0}:{1}", DateTime.Now.ToShortDateString(), userInput);
            analytics.TrackEvent(_user.AppVersion, EventCategory.Feedback, userInput);
            _user.LastFeedback.AppVersion = _user.AppVersion;
            _user.LastFeedback.RunCount = _user.RunCount;
            _user.LastFeedback.Submitted = true;
            _dbMgr.UpdateUserModel(_user);
        }

        private bool CheckConnection()
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(Url);
                request.Timeout = 2000;
                request.Credentials = CredentialCache.DefaultNetworkCredentials;

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }

                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
