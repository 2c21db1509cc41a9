/*
 * Lists the two platforms the code distinguishes: Android and iOS.
 */
namespace Talsalor
{
    public enum PlatformType
    {
        ANDROID,
        IOS
    }
}
