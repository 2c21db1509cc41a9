/*
 * Defines the URIs, column names and MIME types that AccountProvider uses for its ids table.
 */
using Android.Net;

namespace Talsalor.Droid.ContentProviders
{
    class AccountContract
    {
        public AccountContract()
        {
        }

        public static string AUTHORITY = "com.talsalor.AccountProvider";
        public static Uri CONTENT_URI = Uri.Parse ("content://" + AUTHORITY);

        public static class Ids
        {
            public const string _ID = "_id";
            public const string IS_ENABLED = "is_enabled";
            public const string PARENT_ID = "parent_id";
            public const string CHILD_ID = "child_id";
            public const string LIMIT_ID = "limit_id";
            public const string EMAIL_ADDRESS = "email_address";

            /// <summary>
            /// The provider's GetType returns the dir type for the whole table and the item type
            /// for a single row.
            /// </summary>
            public const string CONTENT_TYPE = "vnd.android.cursor.dir/vnd.com.talsalor.account_ids";
            public const string CONTENT_ITEM_TYPE = "vnd.android.cursor.item/vnd.com.talsalor.account_ids";
            public const string DEFAULT_SORT_ORDER = "_id ASC";

            public static Uri CONTENT_URI =
                    Uri.WithAppendedPath(AccountContract.CONTENT_URI, "ids");
        }
    }
}
