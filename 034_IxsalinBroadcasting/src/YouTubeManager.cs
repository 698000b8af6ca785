using System;
using System.Threading;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using Google.Apis.YouTube.v3;
using Ixsalin.Core;

namespace Ixsalin.Broadcasting
{
    /// <summary>
    /// Signs in to YouTube with the Google sign-in, keeping the token in tokenDir, and holds the signed-in
    /// service, its channel and the live chat.
    /// </summary>
    public class YouTubeManager : IYouTubeLogIn, IYouTubeManager
    {
        private const string User = "user";
        private string tokenDir;
        private ClientSecrets secrets;
        private LiveChat liveChat = new LiveChat();

        internal YouTubeConnection Connection = new YouTubeConnection();

        public YouTubeManager(string tokenDir, string clientID, string clientSecret)
        {
            this.tokenDir = tokenDir;
            this.secrets = new ClientSecrets { ClientId = clientID, ClientSecret = clientSecret };
            this.LogInUserName = string.Empty;
        }

        internal YouTubeService Service { get; private set; }
        internal string ChannelID { get; private set; }
        internal LiveChat Chat { get { return this.liveChat; } }

        public YouTubeLogInState LogInState { get; private set; }
        public string LogInUserName { get; private set; }
        public ILiveChat LiveChat { get { return this.liveChat; } }

        public event EventHandler LogInStateChanged;

        public void LogIn()
        {
            if (this.LogInState != YouTubeLogInState.LoggedOut)
            {
                return;
            }

            this.SetState(YouTubeLogInState.LoggingIn);
            this.Connection.Add(() =>
            {
                var credential = GoogleWebAuthorizationBroker.AuthorizeAsync(this.secrets, new[] { YouTubeService.Scope.Youtube },
                    User, CancellationToken.None, new FileDataStore(this.tokenDir, true)).Result;
                var service = new YouTubeService(new BaseClientService.Initializer { HttpClientInitializer = credential, ApplicationName = "Infinity" });
                var list = service.Channels.List("snippet");
                list.Mine = true;
                var channel = list.Execute().Items[0];
                return () =>
                {
                    this.Service = service;
                    this.ChannelID = channel.Id;
                    this.LogInUserName = channel.Snippet.Title;
                    this.SetState(YouTubeLogInState.LoggedIn);
                };
            }, () => this.SetState(YouTubeLogInState.LoggedOut));
        }

        public void LogOut()
        {
            this.liveChat.Stop();
            new FileDataStore(this.tokenDir, true).DeleteAsync<TokenResponse>(User).Wait();
            this.Service = null;
            this.LogInUserName = string.Empty;
            this.SetState(YouTubeLogInState.LoggedOut);
        }

        private void SetState(YouTubeLogInState state)
        {
            this.LogInState = state;
            this.LogInStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
