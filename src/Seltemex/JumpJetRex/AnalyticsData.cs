/*
 * Holds fixed screen and event names as public static strings. Code that reads them gets the
 * string value, not the field name, and some values differ from their fields
 * (FirstCollectibleCollected holds "FirstItemCollected"). They are not readonly, so they can be
 * reassigned at runtime.
 */
namespace Seltemex.JumpJetRex
{
    public class AnalyticsScreens
    {
        public static string GalaxyMap="Galaxy";
        public static string Title="Title";
        public static string Pause="Pause";
        public static string Game="Game";
    }
    public class AnalyticsEvents{
        public static string Install = "Installed";
        public static string Startup = "Startup";

        public static string PlayerKilled = "PlayerKilled";
        public static string FirstCollectibleCollected="FirstItemCollected";
        public static string CollectibleCollected="ItemCollected";
        public static string StarCollected="StarCollected";
        public static string RingCollected="RingCollected";
        public static string GameStarted = "GameStarted";
    }
}
