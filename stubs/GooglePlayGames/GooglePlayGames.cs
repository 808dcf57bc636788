// Stand-in for the Google Play Games plugin types that the plugin files of this project name. Nothing calls their
// members, so they are declarations only.
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus { Success, Timeout, InternalError }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }

    public class TurnBasedMatch { }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}
