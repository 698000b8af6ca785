/*
 * Exposes OAuth token fields, all as strings, and a method to write them to a file.
 */
namespace Ixsalin.YouTube {
    public interface IYouTubeClientInfo {
        string AccessToken {
            get;
        }
        string TokenType {
            get;
        }
        string ExpiresIn {
            get;
        }
        string RefreshToken {
            get;
        }

        void SaveTo(string file);
    }
}
