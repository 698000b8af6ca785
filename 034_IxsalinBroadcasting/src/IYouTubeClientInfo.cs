/*
 * Token data from an OAuth 2.0 login, with even the expiry held as a string, which the object can
 * write to a file path.
 */
namespace Ixsalin.Broadcasting
{
    public interface IYouTubeClientInfo
    {
        string AccessToken
        {
            get;
        }

        string TokenType
        {
            get;
        }

        string ExpiresIn
        {
            get;
        }

        string RefreshToken
        {
            get;
        }

        void SaveTo(string file);
    }
}
