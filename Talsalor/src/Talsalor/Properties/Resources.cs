/*
 * Fixed English texts for users, as constants: a prompt asking the user to rate the app, its three
 * answers, and the error shown when a password reset names an unknown e-mail address.
 */
namespace Talsalor.Properties
{
    /// <summary>
    /// Texts shared by the platforms.
    /// </summary>
    public static class Resources
    {
        public const string RateRequest = "Enjoying the app? Please take a moment to rate it.";
        public const string RateYes = "Rate it now";
        public const string RateLater = "Remind me later";
        public const string RateNo = "No, thanks";
        public const string ResetPasswordInvalidEmail = "We could not find an account with that email address.";
    }
}
