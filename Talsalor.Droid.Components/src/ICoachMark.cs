/*
 * Lets a touch target be opaque, so touches on it are consumed by default.
 */
namespace Talsalor.Droid.Components
{
	public interface ICoachMark
	{
		bool Opaque { get; }
	}
}
