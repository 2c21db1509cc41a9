using Android.Content;
using Android.Graphics;

namespace Talsalor.Droid.Helpers
{
	public static class Images
	{
		/// <summary>
		/// A copy of the bitmap with its corners rounded by the radius (in pixels): a rounded
		/// rectangle of the colour is drawn and the bitmap kept only where it covers.
		/// </summary>
		public static Bitmap RoundedCorners(Bitmap bitmap, Context context, int radius, Color color)
		{
			var output = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
			var canvas = new Canvas(output);
			var paint = new Paint { AntiAlias = true, Color = color };
			canvas.DrawRoundRect(new RectF(0, 0, bitmap.Width, bitmap.Height), radius, radius, paint);
			paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
			canvas.DrawBitmap(bitmap, 0, 0, paint);
			return output;
		}
	}
}
