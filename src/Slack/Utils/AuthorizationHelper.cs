/*
 * Runs an OAuth-style sign-in whose redirect goes to a listener on the loopback address at port
 * 8080, and reports whether an authorization code arrived. LoginAsync builds an Authorization
 * object with this helper as its callback and supplies the raw HTTP replies for success, error and
 * denial. It then waits for sign-in to end. The callback methods set the shared success flag and
 * store the code, and LoginAsync returns that flag. AuthUri must be set before LoginAsync is
 * called.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using OutputUtils;
using WebUtil;
using WebUtil.Interfaces;

namespace Slack.Utils
{
    public class AuthorizationHelper : IAuthorizationCallback
    {
        public string AuthCode { get; private set; }
        /// <summary>
        /// Written by the callbacks and read by LoginAsync after the wait. It is reset at the start
        /// of each login, so an earlier success does not carry over.
        /// </summary>
        private bool _signInSuccessful;

        private const int DefaultPort = 8080;
        public string RedirectUrl { get; }
        private readonly IPEndPoint _ipEndPoint;

        private readonly Window _windowToForeground;

        public Uri AuthUri
        {
            get;
            set;
        }

        public AuthorizationHelper(Window windowToForeground)
        {
            _windowToForeground = windowToForeground;

            _ipEndPoint = new IPEndPoint(IPAddress.Loopback, DefaultPort);
            if (_ipEndPoint != null)
            {
                RedirectUrl = string.Format("http://{0}:{1}/", _ipEndPoint.Address, _ipEndPoint.Port);
            }
        }

        public async Task<bool> LoginAsync(string authenticatedHtml, string errorHtml, string permissionDeniedHtml)
        {
            _signInSuccessful = false;

            // With no authorization address, nothing starts and false is returned.
            if (AuthUri == null)
            {
                return _signInSuccessful;
            }

            var auth = new Authorization(this, _ipEndPoint)
            {
                GetResponseHtml = type =>
                {
                    // Each known type puts a bare HTTP 200 status line and an HTML content type in
                    // front of the caller's page. Any other type yields null.
                    switch (type)
                    {
                        case Authorization.ResponseType.TokenSuccess:
                            return "HTTP/1.1 200 Okay\r\nContent-Type: text/html; charset=UTF-8 \r\n\r\n" +
                                string.Format(CultureInfo.CurrentCulture, authenticatedHtml);
                        case Authorization.ResponseType.TokenError:
                            return "HTTP/1.1 200 Okay\r\nContent-Type: text/html; charset=UTF-8 \r\n\r\n" +
                                string.Format(CultureInfo.CurrentCulture, errorHtml);
                        case Authorization.ResponseType.TokenDenied:
                            return "HTTP/1.1 200 Okay\r\nContent-Type: text/html; charset=UTF-8 \r\n\r\n" +
                                string.Format(CultureInfo.CurrentCulture, permissionDeniedHtml);
                    }

                    return null;
                }
            };
            try
            {
                // Join blocks, so the wait runs inside Task.Run to keep the calling thread free.
                // Exceptions are swallowed, so the result comes only from the flag.
                await Task.Run(() => { auth.SignInAsync(AuthUri).Join(); });
            }
            catch
            {
            }

            return _signInSuccessful;
        }

        #region IAuthorizationCallback Members

        public void SignInCompleted(string authCode)
        {
            AuthCode = authCode;
            _signInSuccessful = true;

            // Brings the supplied window back to the front after the browser step. Nothing happens
            // when no window was given.
            _windowToForeground?.ForegroundAndActivate();
        }

        /// <summary>
        /// The failure, cancel and timeout callbacks clear the flag but leave AuthCode as it was.
        /// </summary>
        public void SignInFailed(Exception ex)
        {
            _signInSuccessful = false;
        }

        public void SignInCanceled()
        {
            _signInSuccessful = false;
        }

        public void SignInTimedOut()
        {
            _signInSuccessful = false;
        }

        #endregion
    }
}
