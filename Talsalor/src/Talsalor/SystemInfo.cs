/*
 * Plain mutable holder for the platform type, the platform version and the app version, with no
 * checks on any value.
 */
namespace Talsalor
{
    public class SystemInfo
    {
        public SystemInfo()
        {
        }

        public PlatformType Platform
        {
            get;
            set;
        }

        public string PlatformVersion
        {
            get;
            set;
        }

        public string AppVersion
        {
            get;
            set;
        }
    }
}
