using Segment.Model;

namespace Talsalor
{
    /// <summary>
    /// The analytics context of the platform, set once at start-up.
    /// </summary>
    public static class TalsalorTrackingContext
    {
        public static Context Instance { get; private set; }

        public static void SetInstance(Context context)
        {
            Instance = context;
        }
    }
}
