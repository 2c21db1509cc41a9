/*
 * Contract that exposes a SystemInfo value for the running platform.
 */
namespace Talsalor
{
    public interface IPlatformService
    {
        SystemInfo SystemInfo { get; }
    }
}
