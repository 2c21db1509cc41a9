using Cirrious.MvvmCross.ViewModels;
using Talsalor.Services;

namespace Talsalor.ViewModels
{
    /// <summary>
    /// starting is true when a request begins and false when it ends.
    /// </summary>
    public delegate void OnServerCommunication(object sender, bool starting);
}
