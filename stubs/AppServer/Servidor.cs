// Stand-in for the application server that the handheld client reaches through WTSConn: the same
// XML-over-TCP protocol, answered from an SQLite database created from banco.sql.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace AppServer
{
	/// <summary>
	/// Firebird's LIST(x): joins the values, NULLs left out, with commas.
	/// </summary>
	[SqliteFunction(Name = "list", Arguments = 1, FuncType = FunctionType.Aggregate)]
	public class Lista : SqliteFunction
	{
		public override void Step(object[] args, int stepNumber, ref object contextData)
		{
			if (args[0] == null || args[0] is DBNull)
				return;
			string valor = Convert.ToString(args[0], CultureInfo.InvariantCulture);
			contextData = contextData == null ? valor : contextData + "," + valor;
		}

		public override object Final(object contextData)
		{
			return contextData;
		}
	}

	/// <summary>
	/// A request as WTSConn writes it: method, parameters, embedded datasets and required fields.
	/// </summary>
	public class Pedido
	{
		public string Metodo;
		public Dictionary<string, string> Params = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public Dictionary<string, List<Dictionary<string, string>>> Datasets = new Dictionary<string, List<Dictionary<string, string>>>();
		public List<string> Requeridos = new List<string>();

		const RegexOptions Opcoes = RegexOptions.Singleline | RegexOptions.IgnoreCase;
		static readonly Regex Item = new Regex("\\G\\s*(?:<param name=\"([^\"]*)\" value=\"(.*?)\"/>|<(\\w+)>(.*?)</\\3>)", Opcoes);
		static readonly Regex Registro = new Regex("<(\\w+)>(.*?)</\\1>", Opcoes);
		static readonly Regex Campo = new Regex("<\\w+ name=\"([^\"]*)\" value=\"(.*?)\"/>", Opcoes);

		/// <summary>
		/// Values come XML-escaped in their attributes, and are unescaped here.
		/// </summary>
		public static Pedido Le(string corpo)
		{
			Pedido p = new Pedido();
			p.Metodo = Regex.Match(corpo, "<Method Name=\"([^\"]*)\">", Opcoes).Groups[1].Value;
			int ini = corpo.IndexOf("<Params>") + 8;
			string parametros = corpo.Substring(ini, corpo.LastIndexOf("</Params>") - ini);
			for (Match m = Item.Match(parametros); m.Success; m = m.NextMatch())
			{
				if (m.Groups[1].Success)
				{
					p.Params[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
					continue;
				}
				List<Dictionary<string, string>> registros = new List<Dictionary<string, string>>();
				foreach (Match r in Registro.Matches(m.Groups[4].Value))
				{
					Dictionary<string, string> campos = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (Match c in Campo.Matches(r.Groups[2].Value))
						campos[c.Groups[1].Value] = WebUtility.HtmlDecode(c.Groups[2].Value);
					registros.Add(campos);
				}
				p.Datasets[m.Groups[3].Value.ToLower()] = registros;
			}
			foreach (Match m in Regex.Matches(corpo.Substring(corpo.LastIndexOf("</Params>")), "<Required\\s+name=\"([^\"]*)\"/>", Opcoes))
				p.Requeridos.Add(m.Groups[1].Value);
			return p;
		}
	}

	public class Servidor
	{
		/// <summary>
		/// Methods answered by SQL; statements are separated by ";" and the last one gives the rows.
		/// A parameter is bound as @ and its name in lower case.
		/// </summary>
		static readonly Dictionary<string, string> Consultas = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "millenium.embarques.lista", "SELECT e.cod_embarque, e.embarque, e.transportadora, t.nome AS desc_transportadora FROM embarques e" +
				" LEFT JOIN transportadoras t ON t.transportadora = e.transportadora WHERE e.status = @status ORDER BY e.cod_embarque" },
			{ "millenium.embarques.consultar", "SELECT * FROM embarques WHERE embarque = @embarque" },
			{ "millenium.utils.default", "INSERT OR IGNORE INTO contadores VALUES (@nome, 0);" +
				"UPDATE contadores SET valor = valor + 1 WHERE nome = @nome;" +
				"SELECT substr('00000000000000000000' || valor, -@tamanho) AS result FROM contadores WHERE nome = @nome" },
			{ "millenium.filiais.lista", "SELECT cod_filial, nome, filial FROM filiais WHERE @filtro = '0' OR cod_filial = @filtro ORDER BY cod_filial" },
			{ "millenium.transportadoras.lista_simples", "SELECT cod_transportadora, nome, transportadora FROM transportadoras ORDER BY cod_transportadora" },
			{ "millenium.inventarios.lista", "SELECT inventario, descricao FROM inventarios WHERE ajustado = @ajustado ORDER BY inventario" },
			{ "millenium.inventarios.consulta", "SELECT * FROM inventarios WHERE inventario = @inventario" },
			{ "LeBarraProduto", "SELECT b.produto, b.cor, b.estampa, b.tamanho, b.quantidade, p.cod_produto AS codproduto," +
				" p.descricao1 AS descricao, c.descricao AS desccor, p.controla_lote FROM codigos_barras b" +
				" INNER JOIN produtos p ON p.produto = b.produto LEFT JOIN cores c ON c.cor = b.cor WHERE b.barra = @barra" },
			{ "millenium.tipos_volume.lista_todos", "SELECT tipo_volume, descricao FROM tipos_volume ORDER BY tipo_volume" },
			{ "millenium.cores.consulta", "SELECT cor, cod_cor, descricao FROM cores WHERE cor = @cor" },
			{ "millenium.prefaturamentos.lista_proximo", "SELECT prefaturamento, filial FROM prefaturamentos" +
				" WHERE numero = @numero AND coalesce(conferido, 'F') <> 'T'" },
			{ "millenium.prefaturamentos.consulta", "SELECT * FROM prefaturamentos WHERE prefaturamento = @prefaturamento" },
			{ "millenium.prefaturamentos.consulta_itens", "SELECT * FROM prefaturamento_itens WHERE prefaturamento = @prefaturamento ORDER BY item" },
		};

		/// <summary>
		/// Methods that write a row of a table from the parameters (INSERT, or UPDATE by the key),
		/// each embedded dataset going to the table named key_dataset.
		/// </summary>
		static readonly Dictionary<string, string[]> Gravacoes = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
		{
			{ "millenium.embarques.incluir", new string[] { "INSERT", "embarques", "embarque" } },
			{ "millenium.embarques.alterar", new string[] { "UPDATE", "embarques", "embarque" } },
			{ "millenium.inventarios.inclui_produtos", new string[] { "INSERT", "inventario_produtos", "rowid" } },
			{ "millenium.prefaturamentos.altera", new string[] { "UPDATE", "prefaturamentos", "prefaturamento" } },
		};

		readonly SqliteConnection db;
		TcpListener ouvinte;

		static Servidor()
		{
			SqliteFunction.RegisterFunction(typeof(Lista));
		}

		/// <summary>
		/// Opens the database, creating it from banco.sql beside this program when the file is new.
		/// </summary>
		public Servidor(string banco)
		{
			bool novo = !File.Exists(banco);
			db = new SqliteConnection("Data Source=" + banco);
			db.Open();
			if (novo)
			{
				string sql = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "banco.sql"));
				using (SqliteCommand cmd = new SqliteCommand(sql, db))
					cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Listens on 127.0.0.1 at the port (0 takes a free one) and returns the port.
		/// </summary>
		public int Inicia(int porta)
		{
			ouvinte = new TcpListener(IPAddress.Loopback, porta);
			ouvinte.Start();
			Thread t = new Thread(delegate ()
			{
				try
				{
					while (true)
					{
						TcpClient cli = ouvinte.AcceptTcpClient();
						new Thread(delegate () { Atende(cli); }) { IsBackground = true }.Start();
					}
				}
				catch (SocketException) { }
			});
			t.IsBackground = true;
			t.Start();
			return ((IPEndPoint)ouvinte.LocalEndpoint).Port;
		}

		public void Para()
		{
			ouvinte.Stop();
		}

		/// <summary>
		/// Answers the client's requests, one after another, until it closes the connection.
		/// </summary>
		void Atende(TcpClient cli)
		{
			using (cli)
			{
				NetworkStream s = cli.GetStream();
				string corpo;
				while ((corpo = LeCorpo(s)) != null)
				{
					byte[] resp = Encoding.ASCII.GetBytes(Responde(corpo) + "<XMLEND/>");
					s.Write(resp, 0, resp.Length);
				}
			}
		}

		/// <summary>
		/// Reads "#XML>" + length + "&lt;" + body, in code page 1252; null when the connection ends.
		/// </summary>
		static string LeCorpo(NetworkStream s)
		{
			StringBuilder cab = new StringBuilder();
			int b;
			while ((b = s.ReadByte()) != '<')
			{
				if (b < 0)
					return null;
				cab.Append((char)b);
			}
			byte[] corpo = new byte[int.Parse(cab.ToString().Substring(5))];
			for (int lidos = 0, n; lidos < corpo.Length; lidos += n)
			{
				n = s.Read(corpo, lidos, corpo.Length - lidos);
				if (n == 0)
					return null;
			}
			return Encoding.GetEncoding(1252).GetString(corpo);
		}

		string Responde(string corpo)
		{
			try
			{
				Pedido p = Pedido.Le(corpo);
				lock (db)
				{
					string sql;
					string[] grava;
					if (p.Metodo.Equals("wtssystem.direct.passthrough", StringComparison.OrdinalIgnoreCase))
						return Executa(new string[] { p.Params["script"] }, p);
					if (Consultas.TryGetValue(p.Metodo, out sql))
						return Executa(sql.Split(';'), p);
					if (Gravacoes.TryGetValue(p.Metodo, out grava))
						return Grava(p, grava[0], grava[1], grava[2]);
					throw new Exception("Método desconhecido: " + p.Metodo);
				}
			}
			catch (Exception e)
			{
				return "<Results ErrorMessage=\"" + Escapa(e.Message) + "\"/>";
			}
		}

		SqliteCommand Comando(string sql, Pedido p)
		{
			SqliteCommand cmd = new SqliteCommand(sql, db);
			foreach (KeyValuePair<string, string> par in p.Params)
			{
				string nome = "@" + par.Key.ToLower();
				if (sql.Contains(nome))
					cmd.Parameters.AddWithValue(nome, par.Value);
			}
			return cmd;
		}

		/// <summary>
		/// Runs the statements in turn; the last one gives the rows.
		/// </summary>
		string Executa(string[] sqls, Pedido p)
		{
			for (int i = 0; i < sqls.Length - 1; i++)
				using (SqliteCommand cmd = Comando(sqls[i], p))
					cmd.ExecuteNonQuery();
			using (SqliteCommand cmd = Comando(sqls[sqls.Length - 1], p))
			using (SqliteDataReader r = cmd.ExecuteReader())
				return Resultado(r, p.Requeridos);
		}

		/// <summary>
		/// One Row per record, one Field for each required name; NULL or a missing column gives "".
		/// </summary>
		static string Resultado(SqliteDataReader r, List<string> requeridos)
		{
			StringBuilder sb = new StringBuilder("<Results>");
			Dictionary<string, int> colunas = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
			for (int i = r.FieldCount - 1; i >= 0; i--)
				colunas[r.GetName(i)] = i;
			for (int id = 1; r.FieldCount > 0 && r.Read(); id++)
			{
				sb.Append("<Row ID=\"" + id + "\">");
				foreach (string nome in requeridos)
				{
					int i;
					string valor = colunas.TryGetValue(nome, out i) && !r.IsDBNull(i)
						? Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture) : "";
					sb.Append("<Field Name=\"" + Escapa(nome) + "\" Value=\"" + Escapa(valor) + "\"/>");
				}
				sb.Append("</Row>");
			}
			return sb.Append("</Results>").ToString();
		}

		/// <summary>
		/// XML escapes, and characters beyond ASCII as numeric references.
		/// </summary>
		static string Escapa(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in s)
			{
				switch (c)
				{
					case '&': sb.Append("&amp;"); break;
					case '<': sb.Append("&lt;"); break;
					case '>': sb.Append("&gt;"); break;
					case '"': sb.Append("&quot;"); break;
					default:
						if (c > 127)
							sb.Append("&#" + (int)c + ";");
						else
							sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		List<string> Colunas(string tabela)
		{
			List<string> colunas = new List<string>();
			using (SqliteCommand cmd = new SqliteCommand("PRAGMA table_info(" + tabela + ")", db))
			using (SqliteDataReader r = cmd.ExecuteReader())
				while (r.Read())
					colunas.Add(r.GetString(1).ToLower());
			return colunas;
		}

		/// <summary>
		/// Binds as @p0, @p1, ... the fields that are columns of the table, the key left out, and
		/// returns their column names in that order.
		/// </summary>
		List<string> Vincula(SqliteCommand cmd, string tabela, Dictionary<string, string> campos, string chave)
		{
			List<string> colunas = Colunas(tabela);
			List<string> nomes = new List<string>();
			foreach (KeyValuePair<string, string> c in campos)
			{
				if (!colunas.Contains(c.Key.ToLower()) || c.Key.Equals(chave, StringComparison.OrdinalIgnoreCase))
					continue;
				cmd.Parameters.AddWithValue("@p" + nomes.Count, c.Value);
				nomes.Add(c.Key.ToLower());
			}
			return nomes;
		}

		/// <summary>
		/// Inserts the fields that are columns of the table, with the key's value when a key is
		/// given; returns the new rowid.
		/// </summary>
		long Insere(string tabela, Dictionary<string, string> campos, string chave, object valorChave)
		{
			using (SqliteCommand cmd = new SqliteCommand("", db))
			{
				List<string> nomes = Vincula(cmd, tabela, campos, chave);
				List<string> valores = nomes.ConvertAll(n => "@p" + nomes.IndexOf(n));
				if (chave != null)
				{
					nomes.Insert(0, chave);
					valores.Insert(0, "@chave");
					cmd.Parameters.AddWithValue("@chave", valorChave);
				}
				cmd.CommandText = "INSERT INTO " + tabela + " (" + string.Join(", ", nomes) + ") VALUES (" + string.Join(", ", valores) + ")";
				cmd.ExecuteNonQuery();
				cmd.CommandText = "SELECT last_insert_rowid()";
				return (long)cmd.ExecuteScalar();
			}
		}

		string Grava(Pedido p, string operacao, string tabela, string chave)
		{
			object id;
			if (operacao == "INSERT")
				id = Insere(tabela, p.Params, null, null);
			else
			{
				id = p.Params[chave];
				using (SqliteCommand cmd = new SqliteCommand("", db))
				{
					List<string> nomes = Vincula(cmd, tabela, p.Params, chave);
					cmd.CommandText = "UPDATE " + tabela + " SET " + string.Join(", ", nomes.ConvertAll(n => n + " = @p" + nomes.IndexOf(n))) +
						" WHERE " + chave + " = @chave";
					cmd.Parameters.AddWithValue("@chave", id);
					if (cmd.ExecuteNonQuery() == 0)
						throw new Exception("Registro não encontrado: " + id);
				}
			}
			foreach (KeyValuePair<string, List<Dictionary<string, string>>> ds in p.Datasets)
			{
				string sub = chave + "_" + ds.Key;
				using (SqliteCommand cmd = new SqliteCommand("DELETE FROM " + sub + " WHERE " + chave + " = @chave", db))
				{
					cmd.Parameters.AddWithValue("@chave", id);
					cmd.ExecuteNonQuery();
				}
				foreach (Dictionary<string, string> registro in ds.Value)
					Insere(sub, registro, chave, id);
			}
			using (SqliteCommand cmd = new SqliteCommand("SELECT * FROM " + tabela + " WHERE rowid = @chave", db))
			{
				cmd.Parameters.AddWithValue("@chave", id);
				using (SqliteDataReader r = cmd.ExecuteReader())
					return Resultado(r, p.Requeridos);
			}
		}

		/// <summary>
		/// Arguments: the port to listen on (127.0.0.1) and the database file.
		/// </summary>
		static void Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("Uso: AppServer.exe <porta> <arquivo do banco>");
				return;
			}
			int porta = new Servidor(args[1]).Inicia(int.Parse(args[0]));
			Console.WriteLine("Servidor em 127.0.0.1:" + porta);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
