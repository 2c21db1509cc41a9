using Talsalor.Services;

namespace Talsalor.ViewModels
{
    /// <summary>
    /// Raised to open the store page for a game.
    /// </summary>
    public delegate void OpenAppStore(Game game);
}
