/*
 * Shortcut that is true only in the LoggedIn state, so LoggingIn counts as not logged in.
 */
namespace Ixsalin.Broadcasting
{
    public static class IYouTubeLogInExtender
    {
        public static bool IsLoggedIn(this IYouTubeLogIn logIn)
        {
            return logIn.LogInState == YouTubeLogInState.LoggedIn;
        }
    }
}
