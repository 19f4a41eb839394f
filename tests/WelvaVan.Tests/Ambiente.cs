using System;
using System.Data;
using System.IO;
using AppServer;
using Mono.Data.Sqlite;

namespace WelvaVan.Tests
{
	/// <summary>
	/// The application-server stand-in on a free loopback port, over a fresh copy of its data.
	/// </summary>
	class Ambiente : IDisposable
	{
		public readonly WTSConn conn;
		readonly Servidor servidor;
		readonly string banco = Path.Combine(Path.GetTempPath(), "welvavan-" + Guid.NewGuid() + ".db");

		public Ambiente()
		{
			// The registry stand-in keeps its keys in a fresh folder too.
			Environment.SetEnvironmentVariable("WELVAVAN_REGISTRO", banco + ".reg");
			servidor = new Servidor(banco);
			conn = new WTSConn("127.0.0.1", servidor.Inicia(0), false);
		}

		/// <summary>
		/// First column of each row of a query on the stand-in's data, joined with ";".
		/// </summary>
		public string Le(string sql)
		{
			using (SqliteConnection db = new SqliteConnection("Data Source=" + banco))
			{
				db.Open();
				string r = "";
				using (IDataReader rd = new SqliteCommand(sql, db).ExecuteReader())
					while (rd.Read())
						r += (r == "" ? "" : ";") + Convert.ToString(rd.GetValue(0));
				return r;
			}
		}

		public void Dispose()
		{
			servidor.Para();
			File.Delete(banco);
			if (Directory.Exists(banco + ".reg"))
				Directory.Delete(banco + ".reg", true);
		}
	}
}
