/*
 * Contract for objects that report a dirty flag and offer a Cleanup step.
 */
namespace Talsalor
{
    public interface IDirty
    {
        bool IsDirty { get; }

        void Cleanup();
    }
}
