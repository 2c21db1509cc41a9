// Stand-in for Android.Database and Android.Database.Sqlite: cursors hold their rows, SQLite calls go to Microsoft.Data.Sqlite (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.Content;
using Microsoft.Data.Sqlite;
using Uri = Android.Net.Uri;

namespace Android.Database
{
	public abstract class ContentObserver : Java.Lang.Object { }

	public class SQLException : Java.Lang.Exception
	{
		public SQLException(string message) : base(message) { }
	}

	public interface ICursor : IDisposable
	{
		int Count { get; }
		int Position { get; }
		int ColumnCount { get; }
		string[] GetColumnNames();
		int GetColumnIndex(string columnName);
		bool MoveToFirst();
		bool MoveToNext();
		bool MoveToPosition(int position);
		bool IsAfterLast { get; }
		bool IsNull(int columnIndex);
		string GetString(int columnIndex);
		int GetInt(int columnIndex);
		long GetLong(int columnIndex);
		void Close();
		void SetNotificationUri(ContentResolver cr, Uri notifyUri);
	}

	/// <summary>A cursor over rows held in memory.</summary>
	public class MatrixCursor : Java.Lang.Object, ICursor
	{
		readonly string[] columns;
		readonly List<object[]> rows = new List<object[]>();

		public MatrixCursor(string[] columnNames) { columns = columnNames; }

		public void AddRow(object[] columnValues) { rows.Add(columnValues); }

		public int Count { get { return rows.Count; } }
		public int Position { get; private set; } = -1;
		public int ColumnCount { get { return columns.Length; } }
		public bool IsAfterLast { get { return Position >= rows.Count; } }
		public string[] GetColumnNames() { return columns.ToArray(); }
		public int GetColumnIndex(string columnName) { return Array.IndexOf(columns, columnName); }
		public bool MoveToPosition(int position) { Position = Math.Max(-1, Math.Min(rows.Count, position)); return Position >= 0 && Position < rows.Count; }
		public bool MoveToFirst() { return MoveToPosition(0); }
		public bool MoveToNext() { return MoveToPosition(Position + 1); }
		object At(int i) { return rows[Position][i]; }
		public bool IsNull(int columnIndex) { return At(columnIndex) == null; }
		public string GetString(int columnIndex) { return At(columnIndex)?.ToString(); }
		public int GetInt(int columnIndex) { return Convert.ToInt32(At(columnIndex) ?? 0); }
		public long GetLong(int columnIndex) { return Convert.ToInt64(At(columnIndex) ?? 0); }
		public void Close() { }
		/// <summary>
		/// This is ignored here, so the cursor is never told of changes, where Android registers it
		/// to be notified when that URI changes.
		/// </summary>
		public void SetNotificationUri(ContentResolver cr, Uri notifyUri) { }
	}
}

namespace Android.Database.Sqlite
{
	public class SQLiteException : SQLException
	{
		public SQLiteException(string message) : base(message) { }
	}

	/// <summary>A database file in the app's data folder (databases/NAME), open on one connection.</summary>
	public class SQLiteDatabase : Java.Lang.Object
	{
		public interface ICursorFactory { }

		readonly SqliteConnection connection;

		internal SQLiteDatabase(string path)
		{
			connection = new SqliteConnection("Data Source=" + path);
			connection.Open();
		}

		/// <summary>Runs sql with each '?' bound to the next argument.</summary>
		T Run<T>(string sql, IEnumerable<object> args, Func<SqliteCommand, T> run)
		{
			var text = new StringBuilder();
			var n = 0;
			foreach (var c in sql) text.Append(c == '?' ? "$p" + n++ : c.ToString());
			using (var cmd = connection.CreateCommand())
			{
				cmd.CommandText = text.ToString();
				var i = 0;
				foreach (var a in args ?? Enumerable.Empty<object>())
					cmd.Parameters.AddWithValue("$p" + i++, a ?? DBNull.Value);
				try { return run(cmd); }
				catch (SqliteException e) { throw new SQLiteException(e.Message); }
			}
		}

		public int Version
		{
			get { return Run("PRAGMA user_version", null, c => Convert.ToInt32(c.ExecuteScalar())); }
			set { ExecSQL("PRAGMA user_version = " + value); }
		}

		public void ExecSQL(string sql) { Run(sql, null, c => c.ExecuteNonQuery()); }

		public ICursor RawQuery(string sql, string[] selectionArgs)
		{
			return Run(sql, selectionArgs, c =>
			{
				using (var r = c.ExecuteReader())
				{
					var cursor = new MatrixCursor(Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToArray());
					while (r.Read())
						cursor.AddRow(Enumerable.Range(0, r.FieldCount).Select(i => r.IsDBNull(i) ? null : r.GetValue(i)).ToArray());
					return cursor;
				}
			});
		}

		static string Where(string whereClause) { return string.IsNullOrEmpty(whereClause) ? "" : " WHERE " + whereClause; }

		/// <summary>The new row's id, or -1 when the insert fails.</summary>
		public long Insert(string table, string nullColumnHack, ContentValues values)
		{
			var cols = values.Values.Keys.ToList();
			var sql = "INSERT INTO " + table + " (" + string.Join(", ", cols) + ") VALUES (" + string.Join(", ", cols.Select(c => "?")) + "); SELECT last_insert_rowid()";
			try { return Run(sql, cols.Select(c => values.Values[c]), c => Convert.ToInt64(c.ExecuteScalar())); }
			catch (SQLiteException) { return -1; }
		}

		public int Delete(string table, string whereClause, string[] whereArgs)
		{
			return Run("DELETE FROM " + table + Where(whereClause), whereArgs, c => c.ExecuteNonQuery());
		}

		public int Update(string table, ContentValues values, string whereClause, string[] whereArgs)
		{
			var cols = values.Values.Keys.ToList();
			var sql = "UPDATE " + table + " SET " + string.Join(", ", cols.Select(c => c + " = ?")) + Where(whereClause);
			return Run(sql, cols.Select(c => values.Values[c]).Concat(whereArgs ?? new string[0]), c => c.ExecuteNonQuery());
		}

		public void Close() { connection.Close(); }
	}

	/// <summary>Opens the database on first use, creating or upgrading it to the version asked for.</summary>
	public abstract class SQLiteOpenHelper : Java.Lang.Object
	{
		readonly string name;
		readonly int version;
		SQLiteDatabase db;

		/// <summary>
		/// The context and factory are ignored; the file always goes under the data folder's
		/// databases directory rather than a path taken from the context.
		/// </summary>
		protected SQLiteOpenHelper(Context context, string name, SQLiteDatabase.ICursorFactory factory, int version)
		{
			this.name = name;
			this.version = version;
		}

		public abstract void OnCreate(SQLiteDatabase db);

		public abstract void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion);

		public SQLiteDatabase WritableDatabase { get { return Open(); } }

		public SQLiteDatabase ReadableDatabase { get { return Open(); } }

		SQLiteDatabase Open()
		{
			lock (this)
			{
				if (db != null) return db;
				var path = ":memory:";
				if (name != null)
				{
					var dir = Path.Combine(Context.DataDir, "databases");
					Directory.CreateDirectory(dir);
					path = Path.Combine(dir, name);
				}
				var d = new SQLiteDatabase(path);
				var old = d.Version;
				if (old == 0) OnCreate(d);
				else if (old != version) OnUpgrade(d, old, version);
				d.Version = version;
				return db = d;
			}
		}
	}

	public class SQLiteQueryBuilder : Java.Lang.Object
	{
		string where = "";

		public string Tables { get; set; }

		public void AppendWhere(string inWhere) { where += inWhere; }

		public ICursor Query(SQLiteDatabase db, string[] projectionIn, string selection, string[] selectionArgs, string groupBy, string having, string sortOrder)
		{
			var conds = new[] { where, selection }.Where(s => !string.IsNullOrEmpty(s)).Select(s => "(" + s + ")");
			var sql = "SELECT " + (projectionIn == null || projectionIn.Length == 0 ? "*" : string.Join(", ", projectionIn)) + " FROM " + Tables
				+ (conds.Any() ? " WHERE " + string.Join(" AND ", conds) : "")
				+ (string.IsNullOrEmpty(groupBy) ? "" : " GROUP BY " + groupBy)
				+ (string.IsNullOrEmpty(having) ? "" : " HAVING " + having)
				+ (string.IsNullOrEmpty(sortOrder) ? "" : " ORDER BY " + sortOrder);
			return db.RawQuery(sql, selectionArgs);
		}
	}
}
