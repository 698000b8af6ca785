/*
 * Keeps four token strings and writes them as a flat four-key JSON object, one key per line;
 * SaveTo reads only the current property values, so set them first.
 */
using Ixsalin.Broadcasting;

namespace Ixsalin.Broadcasting {
  public class YouTubeClientInfo : IYouTubeClientInfo {
    /// <summary>
    /// Every value starts empty, so a default instance saves as four empty quoted strings.
    /// </summary>
    public YouTubeClientInfo() {
      AccessToken = string.Empty;
      TokenType = string.Empty;
      ExpiresIn = string.Empty;
      RefreshToken = string.Empty;
    }

    public YouTubeClientInfo(string accessToken, string tokenType,
      string expiresIn, string refreshToken) {
      AccessToken = accessToken;
      TokenType = tokenType;
      ExpiresIn = expiresIn;
      RefreshToken = refreshToken;
    }

    public string AccessToken { get; set; }
    public string TokenType { get; set; }
    public string ExpiresIn { get; set; }
    public string RefreshToken { get; set; }

    public void SaveTo(string file) {
      // Passing false replaces any existing file instead of appending.
      using (System.IO.StreamWriter writer =
        new System.IO.StreamWriter(file, false)) {
        writer.WriteLine("{");
        writer.WriteLine(string.Format("\"access_token\": \"{0}\",",
          AccessToken));
        writer.WriteLine(string.Format("\"token_type\": \"{0}\",", TokenType));
        writer.WriteLine(string.Format("\"expires_in\": \"{0}\",", ExpiresIn));
        // The last pair has no trailing comma, which keeps the object valid JSON.
        writer.WriteLine(string.Format("\"refresh_token\": \"{0}\"",
          RefreshToken));
        writer.WriteLine("}");
      }
    }
  }
}
