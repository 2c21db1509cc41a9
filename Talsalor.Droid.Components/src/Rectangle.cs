/*
 * Edge-based bounds built from position and size. Update makes them mutable, so a layout can
 * refresh them.
 */
namespace Talsalor.Droid.Components
{
	class Rectangle
	{
		public Rectangle(int top, int left, int width, int height)
		{
			Apply(top, left, width, height);
		}

		void Apply(int top, int left, int width, int height)
		{
			Top = top;
			Left = left;
			// Example: top 20 with height 50 gives Bottom 70.
			Bottom = top + height;
			Right = left + width;
		}

		public int Top { get; set; }
		public int Left { get; set; }
		public int Bottom { get; set; }
		public int Right { get; set; }

		internal void Update(int top, int left, int width, int height)
		{
			Apply(top, left, width, height);
		}
	}
}
