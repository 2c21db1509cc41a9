using System.Threading.Tasks;

namespace Talsalor.Startup
{
    public interface IToastDispatcher
    {
        /// <summary>
        /// The task result reports whether the toast was shown.
        /// </summary>
        Task<bool> MakeText(string title, string description);
    }
}
