/*
 * Serves the account ids through Android's ContentProvider interface, backed by one SQLite table
 * "ids" in the "account" database. A static UriMatcher sorts incoming URIs into the whole table or
 * one row by numeric id. Every operation switches on that result and rejects any other URI with
 * ArgumentException. OnCreate only builds the open helper; the database file is created or
 * upgraded on first access to ReadableDatabase or WritableDatabase. Insert, Update and Delete
 * notify the content resolver, so cursors returned by Query, which watch the requested URI, can
 * refresh.
 */
using System;
using Android.Content;
using Android.Net;
using Android.Database.Sqlite;
using Android.Text;
using Android.Database;
using System.Linq;

namespace Talsalor.Droid.ContentProviders
{
    class AccountProvider : ContentProvider
    {
        #region Settings
        const string DATABASE_NAME = "account";
        const string DATABASE_TABLE_NAME = "ids";
        const int DATABASE_VERSION = 1;
        #endregion

        /// <summary>
        /// Match codes returned by uriMatcher; any other URI yields UriMatcher.NoMatch (-1).
        /// </summary>
        const int IDS_LIST = 1;
        const int IDS_ID = 2;
        static UriMatcher uriMatcher;

        class AccountContentProviderDatabaseHelper : SQLiteOpenHelper
        {
            public AccountContentProviderDatabaseHelper (Context context) : base (context, DATABASE_NAME, null, DATABASE_VERSION)
            {
            }

            /// <summary>
            /// _id is an INTEGER PRIMARY KEY, so SQLite makes it the rowid and assigns it on insert
            /// when no value is given. is_enabled is an integer, and the id and email columns are
            /// text.
            /// </summary>
            public override void OnCreate (SQLiteDatabase db)
            {
                db.ExecSQL (string.Format (@"
                    CREATE TABLE {0} ({1} INTEGER PRIMARY KEY NOT NULL, {2} INTEGER, {3} TEXT, {4} TEXT, {5} TEXT, {6} TEXT)", 
                    DATABASE_TABLE_NAME, 
                    AccountContract.Ids._ID, 
                    AccountContract.Ids.IS_ENABLED, 
                    AccountContract.Ids.PARENT_ID, 
                    AccountContract.Ids.CHILD_ID, 
                    AccountContract.Ids.LIMIT_ID, 
                    AccountContract.Ids.EMAIL_ADDRESS
                ));
            }

            /// <summary>
            /// Any version change drops the table and recreates it empty, so stored rows do not
            /// survive an upgrade.
            /// </summary>
            public override void OnUpgrade (SQLiteDatabase db, int oldVersion, int newVersion)
            {
                db.ExecSQL (string.Format ("DROP TABLE IF EXISTS {0}", DATABASE_TABLE_NAME));
                OnCreate (db);
            }
        }

        AccountContentProviderDatabaseHelper dbHelper;

        static AccountProvider() {
            uriMatcher = new UriMatcher (UriMatcher.NoMatch);
            uriMatcher.AddURI (AccountContract.AUTHORITY, DATABASE_TABLE_NAME, IDS_LIST);
            uriMatcher.AddURI (AccountContract.AUTHORITY, "ids/#", IDS_ID);
        }

        public override int Delete (Android.Net.Uri uri, string selection, string[] selectionArgs)
        {
            SQLiteDatabase db = dbHelper.WritableDatabase;
            int count;
            switch (uriMatcher.Match (uri))
            {
                case IDS_LIST:
                    count = db.Delete (DATABASE_TABLE_NAME, selection, selectionArgs);
                    break;

                // Scopes the delete to the id in the last path segment and ANDs in any caller
                // selection, wrapped in parentheses. For .../ids/7 with "is_enabled=?", the clause
                // is "_id=7 AND (is_enabled=?)", and selectionArgs still bind the caller's
                // placeholders.
                case IDS_ID:
                    string requestID = uri.PathSegments.Last();
                    string select = "";
                    if (!string.IsNullOrEmpty (selection)) {
                        select = " AND (" + selection + ")";
                    }
                    count = db.Delete (DATABASE_TABLE_NAME, "_id=" + requestID + select, selectionArgs);
                    break;
                default:
                    throw new ArgumentException ("Unknown URI: " + uri);
            }
            // Notifies the URI the caller passed, not a URI for each deleted row.
            Context.ContentResolver.NotifyChange (uri, null);

            return count;
        }

        public override string GetType (Android.Net.Uri uri)
        {
            switch (uriMatcher.Match (uri)) {
                case IDS_LIST:
                    return AccountContract.Ids.CONTENT_TYPE;
                case IDS_ID:
                    return AccountContract.Ids.CONTENT_ITEM_TYPE;
                default:
                    throw new ArgumentException ("Unsupported URI: " + uri);
            }
        }

        public override Android.Net.Uri Insert (Android.Net.Uri uri, ContentValues initialValues)
        {
            // Inserts go only to the table URI; a row URI such as .../ids/7 is rejected.
            if (uriMatcher.Match (uri) != IDS_LIST) {
                throw new ArgumentException ("Unknown URI: " + uri);
            }

            ContentValues values;
            if (initialValues != null) {
                // Works on a copy, so the caller's ContentValues are not changed.
                values = new ContentValues (initialValues);
            } else {
                values = new ContentValues ();
            }

            // parent_id is the one column a new row must carry; without it, SQLiteException is
            // raised before the database is opened.
            if (!values.ContainsKey(AccountContract.Ids.PARENT_ID)) {
                throw new SQLiteException ("Failed to insert row int " + uri + ". Query is missing PARENT_ID!");
            }
            SQLiteDatabase db = dbHelper.WritableDatabase;
            long rowId = db.Insert (DATABASE_TABLE_NAME, null, values);
            // SQLiteDatabase.Insert returns -1 on failure. A positive row id becomes the new row's
            // URI (12 gives .../ids/12), which is announced and then returned.
            if (rowId > 0) {
                Android.Net.Uri accountUri = ContentUris.WithAppendedId (AccountContract.Ids.CONTENT_URI, rowId);
                Context.ContentResolver.NotifyChange (accountUri, null);
                return accountUri;
            }
            throw new SQLiteException ("Failed to insert row into " + uri);
        }

        public override bool OnCreate ()
        {
            dbHelper = new AccountContentProviderDatabaseHelper (Context);
            return true;
        }

        public override ICursor Query (Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            SQLiteDatabase db = dbHelper.ReadableDatabase;
            SQLiteQueryBuilder sqlBuilder = new SQLiteQueryBuilder ();
            bool userIDs = false;
            sqlBuilder.Tables = DATABASE_TABLE_NAME;
            switch (uriMatcher.Match(uri)) {
                case IDS_LIST:
                    // A list query with no sort order falls back to "_id ASC"; a row query keeps
                    // the caller's sortOrder as given.
                    if (TextUtils.IsEmpty(sortOrder)) {
                        sortOrder = AccountContract.Ids.DEFAULT_SORT_ORDER;
                    }
                    break;
                case IDS_ID:
                    // Adds the row id as a WHERE term; the query builder ANDs it with the caller's
                    // selection.
                    sqlBuilder.AppendWhere (AccountContract.Ids._ID + " = " + uri.LastPathSegment);
                    break;
                default:
                    throw new ArgumentException ("Unsupported URI: " + uri);
            }

            ICursor cursor = sqlBuilder.Query (db, projection, selection, selectionArgs, null, null, sortOrder);
            // Registering a notification URI lets NotifyChange calls from the writing methods
            // reach this cursor's observers.
            if (userIDs) {
                cursor.SetNotificationUri (Context.ContentResolver, AccountContract.Ids.CONTENT_URI);
            } else {
                cursor.SetNotificationUri (Context.ContentResolver, uri);
            }
            return cursor;
        }

        public override int Update (Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs)
        {
            SQLiteDatabase db = dbHelper.WritableDatabase;
            int count;
            switch (uriMatcher.Match (uri)) {
                case IDS_LIST:
                    count = db.Update (DATABASE_TABLE_NAME, values, selection, selectionArgs);
                    break;

                // Same id scoping as Delete; a null or empty selection adds no extra clause.
                case IDS_ID:
                    string requestId = uri.PathSegments.Last();
                    string select = "";
                    if (selection != null && selection.Length > 0) {
                        select = " AND (" + selection + ")";
                    }
                    count = db.Update (DATABASE_TABLE_NAME, values, "_id=" + requestId + select, selectionArgs);
                    break;

                default:
                    throw new ArgumentException ("Unknown URI " + uri);
            }
            Context.ContentResolver.NotifyChange (uri, null);

            return count;
        }
    }
}
