/*
 * Extends IBroadcast by exposing the YouTube Data API's LiveStream and LiveBroadcast objects.
 */
using Google.Apis.YouTube.v3.Data;
namespace Ixsalin.YouTube {

    public interface IManageableBroadcast : IBroadcast {
        LiveStream LiveStream {
            get;
        }
        LiveBroadcast LiveBroadcast {
            get;
        }
    }
    
}
