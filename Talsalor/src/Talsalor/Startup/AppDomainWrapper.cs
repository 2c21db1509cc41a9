/*
 * Holds one process-wide IAppDomain that any code may set or read.
 */
namespace Talsalor.Startup
{
    public class AppDomainWrapper
    {
		public static IAppDomain Instance { get; set; }
    }
}
