// Stand-in for the game's SQLite plug-in (SqliteDatabase): handed on to Microsoft.Data.Sqlite.
using System;
using System.IO;
using Microsoft.Data.Sqlite;

/// <summary>
/// One database file under Application.persistentDataPath. Each call opens its own connection and
/// closes it again. A missing file is created, and seeded from StreamingAssets/&lt;name&gt;.sql
/// beside the assemblies when that script exists.
/// </summary>
public class SqliteDatabase
{
	private readonly string dbName;

	public SqliteDatabase(string dbName)
	{
		this.dbName = dbName;
		CreateIfMissing(PathOf(dbName));
	}

	/// <summary>
	/// Runs one query and returns its rows by column name. Values are as SQLite stores them:
	/// long, double, string, byte[], or null.
	/// </summary>
	public DataTable ExecuteQuery(string query)
	{
		using (SqliteConnection connection = Open())
		{
			return Query(connection, query);
		}
	}

	/// <summary>
	/// Attaches the database file attachDb (under persistentDataPath) as nick, runs the query and
	/// detaches it.
	/// </summary>
	public DataTable ExecuteQuery(string query, string attachDb, string nick)
	{
		string attachPath = PathOf(attachDb);
		CreateIfMissing(attachPath);
		string alias = "\"" + nick.Replace("\"", "\"\"") + "\"";
		using (SqliteConnection connection = Open())
		{
			using (SqliteCommand attach = connection.CreateCommand())
			{
				attach.CommandText = "ATTACH DATABASE $path AS " + alias;
				attach.Parameters.AddWithValue("$path", attachPath);
				attach.ExecuteNonQuery();
			}
			try
			{
				return Query(connection, query);
			}
			finally
			{
				using (SqliteCommand detach = connection.CreateCommand())
				{
					detach.CommandText = "DETACH DATABASE " + alias;
					detach.ExecuteNonQuery();
				}
			}
		}
	}

	/// <summary>
	/// Runs every statement of the script in one transaction: all of them or none.
	/// </summary>
	public void BatchExecuteScript(string script)
	{
		// The DAO hands on an empty script when it has no objects to write.
		if (string.IsNullOrWhiteSpace(script))
		{
			return;
		}
		using (SqliteConnection connection = Open())
		{
			RunScript(connection, script);
		}
	}

	private SqliteConnection Open()
	{
		// Checked on every call, so a save folder wiped or changed (a test's own) is laid anew.
		string path = PathOf(dbName);
		CreateIfMissing(path);
		return Connect(path);
	}

	private static string PathOf(string dbName)
	{
		return Path.Combine(UnityEngine.Application.persistentDataPath, dbName);
	}

	private static SqliteConnection Connect(string file)
	{
		// No pooling: a pooled handle would outlive a deleted file and keep reading it.
		SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
		builder.DataSource = file;
		builder.Pooling = false;
		SqliteConnection connection = new SqliteConnection(builder.ToString());
		connection.Open();
		return connection;
	}

	private static void CreateIfMissing(string file)
	{
		if (File.Exists(file))
		{
			return;
		}
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		string script = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", Path.GetFileNameWithoutExtension(file) + ".sql");
		try
		{
			using (SqliteConnection connection = Connect(file))
			{
				if (File.Exists(script))
				{
					RunScript(connection, File.ReadAllText(script));
				}
			}
		}
		catch
		{
			// A script that fails leaves no half-made file behind.
			File.Delete(file);
			throw;
		}
	}

	private static void RunScript(SqliteConnection connection, string script)
	{
		using (SqliteTransaction transaction = connection.BeginTransaction())
		{
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.Transaction = transaction;
				command.CommandText = script;
				command.ExecuteNonQuery();
			}
			transaction.Commit();
		}
	}

	private static DataTable Query(SqliteConnection connection, string query)
	{
		DataTable table = new DataTable();
		using (SqliteCommand command = connection.CreateCommand())
		{
			command.CommandText = query;
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				for (int i = 0; i < reader.FieldCount; i++)
				{
					table.Columns.Add(reader.GetName(i));
				}
				while (reader.Read())
				{
					object[] values = new object[reader.FieldCount];
					for (int i = 0; i < values.Length; i++)
					{
						values[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
					}
					table.AddRow(values);
				}
			}
		}
		return table;
	}
}
