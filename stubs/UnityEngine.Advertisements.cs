// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that cannot be reached here.
// Ads are supported and ready once initialized; Show prints and reports Finished, or the result
// that a test sets in nextResult.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public bool pause;
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static bool allowPrecache;

        /// <summary>
        /// The result the next ad reports; set back to Finished when the engine resets.
        /// </summary>
        public static ShowResult nextResult = ShowResult.Finished;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
        }

        public static bool isReady()
        {
            return initialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            System.Console.WriteLine("Advertisement: ad shown, " + nextResult);
            options.resultCallback(nextResult);
        }

        internal static void Reset()
        {
            initialized = false;
            nextResult = ShowResult.Finished;
        }
    }
}
