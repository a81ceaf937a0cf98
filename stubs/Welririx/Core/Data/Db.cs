// Stand-in for the host platform (Welririx.Core.Data): the database access that the components run on,
// MariaDB through MySqlConnector, every connection in sql_mode ORACLE; named transactions per thread.
using System;
using System.Collections.Generic;
using System.Data;
using MySqlConnector;

namespace Welririx.Core.Data
{
	public static class Db
	{
		[ThreadStatic] private static MySqlConnection txConnection;
		[ThreadStatic] private static MySqlTransaction transaction;
		[ThreadStatic] private static List<string> txNames;

		public static string ConnectionString { get { return ServerApp.Setting("ConnectionString"); } }

		private static MySqlConnection Open()
		{
			MySqlConnection c = new MySqlConnection(ConnectionString);
			c.Open();
			using (MySqlCommand cmd = new MySqlCommand("SET SESSION sql_mode='ORACLE'", c)) cmd.ExecuteNonQuery();
			return c;
		}

		private static T Run<T>(string sql, object[] args, Func<MySqlCommand, T> run)
		{
			MySqlConnection c = transaction != null ? txConnection : Open();
			try
			{
				using (MySqlCommand cmd = new MySqlCommand(sql, c, transaction))
				{
					for (int i = 0; args != null && i < args.Length; i++)
						cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
					return run(cmd);
				}
			}
			finally { if (transaction == null) c.Dispose(); }
		}

		/// <summary>Runs a query whose values are @p0, @p1 … and returns its rows.</summary>
		public static DataTable Query(string sql, params object[] args)
		{
			return Run(sql, args, cmd =>
			{
				DataTable t = new DataTable();
				using (MySqlDataReader r = cmd.ExecuteReader()) t.Load(r);
				return t;
			});
		}

		public static int Execute(string sql, params object[] args) { return Run(sql, args, cmd => cmd.ExecuteNonQuery()); }

		/// <summary>Inserts and returns the key the table gave the new row.</summary>
		public static long Insert(string sql, params object[] args) { return Run(sql, args, cmd => { cmd.ExecuteNonQuery(); return cmd.LastInsertedId; }); }

		public static Result Begin(string name)
		{
			if (transaction == null)
			{
				txConnection = Open();
				transaction = txConnection.BeginTransaction();
				txNames = new List<string>();
			}
			txNames.Add(name);
			return Result.Success;
		}

		/// <summary>Commits when the outermost named transaction commits.</summary>
		public static Result Commit(string name)
		{
			if (transaction == null) return Result.Success;
			txNames.Remove(name);
			if (txNames.Count == 0)
			{
				try { transaction.Commit(); }
				finally { End(); }
			}
			return Result.Success;
		}

		public static Result RollBack(string name)
		{
			if (transaction == null) return Result.Success;
			try { transaction.Rollback(); }
			finally { End(); }
			return Result.Success;
		}

		private static void End()
		{
			transaction.Dispose();
			txConnection.Dispose();
			transaction = null;
			txConnection = null;
			txNames = null;
		}
	}
}
