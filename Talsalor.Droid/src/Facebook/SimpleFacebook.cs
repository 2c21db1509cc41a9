/*
 * Declares shared Facebook types: a PendingAction enum for a queued post (photo or status update,
 * with NONE as the default), and delegate signatures for access-token changes, profile changes and
 * share outcomes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Java.Lang;
using Java.Net;
using Xamarin.Facebook;
using Xamarin.Facebook.Share.Widget;
using Android.Graphics;


namespace Talsalor.Droid.Facebook
{
    public enum PendingAction
    {
        NONE,
        POST_PHOTO,
        POST_STATUS_UPDATE
    }

    public delegate void AccessTokenChanged(AccessToken oldToken, AccessToken newToken);
    public delegate void OnCurrentProfileChanged(Xamarin.Facebook.Profile oldProfile, Xamarin.Facebook.Profile newProfile);

    public delegate void ShareCancelled(object sender);
    public delegate void ShareError(object sender, FacebookException exception);
    public delegate void ShareSuccess(object sender, string postId);
}
