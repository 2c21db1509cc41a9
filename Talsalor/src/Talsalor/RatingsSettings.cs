/*
 * Constants named for rating prompts, giving day and event count thresholds.
 */
namespace Talsalor
{
    public static class RatingsSettings
    {
        public const int DAYSBEFOREPROMPT = 0;
        public const int EVENTSBEFOREPROMPT = 2;
        public const int DAYSBEFOREREPROMPT = 1;
    }
}
