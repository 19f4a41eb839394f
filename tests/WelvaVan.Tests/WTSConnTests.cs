/*
 * Checks WTSConn: MakeStrDS builds the parameter XML text, and ExecuteCMD sends a method and turns
 * the reply rows into a DataSet. Replies come from a loopback server scripted by Servidor or from
 * Ambiente. The tests cover entity and code-page decoding, columns that first appear in a later
 * row, errors raised as WTSError, reconnection after a dropped connection, and GetCounter's padded
 * codes.
 */
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace WelvaVan.Tests
{
	public class WTSConnTests
	{
		[Fact]
		public void MakeStrDS_PlainPairs()
		{
			WTSConn conn = new WTSConn("127.0.0.1", 1, false);
			// Names and values are split on '|' and paired by position. Each pair becomes an
			// element named by the first argument with three leading spaces, and <, >, & and
			// quotes in values are escaped.
			Assert.Equal("   <param name=\"a\" value=\"1\"/>   <param name=\"b\" value=\"x y\"/>",
				conn.MakeStrDS("param", "a|b", "1|x y", true));
			Assert.Equal("   <param name=\"a\" value=\"&lt;1&gt;\"/>   <param name=\"b\" value=\"x &amp; &quot;y&quot;\"/>",
				conn.MakeStrDS("param", "a|b", "<1>|x & \"y\"", true));
		}

		[Fact]
		public void MakeStrDS_EmbeddedDataset()
		{
			WTSConn conn = new WTSConn("127.0.0.1", 1, false);
			string itens = "<iten>" + conn.MakeStrDS("ITEN", "ORIGEM|TIPO_ORIGEM", "5|S", true) + "</iten>";
			// A value enclosed in <<@>> markers is an embedded dataset: it is written unescaped
			// inside an element named after its parameter (ITENS), with the markers removed. This
			// works in the middle of the list and at its end.
			Assert.Equal("   <param name=\"STATUS\" value=\"0\"/>   <ITENS>  " + itens + " </ITENS>   <param name=\"EMBARQUE\" value=\"7\"/>",
				conn.MakeStrDS("param", "STATUS|ITENS|EMBARQUE", "0|<<@>>  " + itens + "  <<@>>|7", true));
			Assert.Equal("   <param name=\"STATUS\" value=\"0\"/>   <ITENS>  " + itens + " </ITENS>",
				conn.MakeStrDS("param", "STATUS|ITENS", "0|<<@>>  " + itens + "  <<@>>", true));
		}

		[Fact]
		public void MakeStrDS_WrapsWhenNotOneRecord()
		{
			WTSConn conn = new WTSConn("127.0.0.1", 1, false);
			// With false, the result is wrapped in a CAIXA element between <<@>> markers, the form
			// the embedded case above takes as a value.
			Assert.Equal("<<@>>  <CAIXA>   <CAIXA name=\"PESO\" value=\"2\"/></CAIXA>  <<@>>",
				conn.MakeStrDS("CAIXA", "PESO", "2", false));
		}

		/// <summary>
		/// A server that answers each request with the next reply; a null reply drops the
		/// connection instead. Returns the port.
		/// </summary>
		static int Servidor(params string[] respostas)
		{
			// Port 0 lets the system pick a free port, which is read back on return.
			TcpListener ouvinte = new TcpListener(IPAddress.Loopback, 0);
			ouvinte.Start();
			new Thread(delegate ()
			{
				TcpClient cli = ouvinte.AcceptTcpClient();
				foreach (string resposta in respostas)
				{
					NetworkStream s = cli.GetStream();
					string pedido = "";
					// Each request is read byte by byte until it ends with "</Method>\r", so a
					// client that never sends that ending leaves this thread waiting.
					while (!pedido.EndsWith("</Method>\r"))
						pedido += (char)s.ReadByte();
					// A null reply drops the client unanswered and waits for a new connection,
					// which receives the next reply.
					if (resposta == null)
					{
						cli.Close();
						cli = ouvinte.AcceptTcpClient();
						continue;
					}
					byte[] b = Encoding.GetEncoding(1252).GetBytes(resposta);
					s.Write(b, 0, b.Length);
				}
				cli.Close();
				ouvinte.Stop();
			}) { IsBackground = true }.Start();
			return ((IPEndPoint)ouvinte.LocalEndpoint).Port;
		}

		[Fact]
		public void ExecuteCMD_FieldFirstSeenInALaterRow()
		{
			// B first appears in the second row, so the column is added then and the first row
			// holds null for it. The reply bytes are code page 1252, and "&#233;" decodes to "é".
			WTSConn conn = new WTSConn("127.0.0.1", Servidor("<Results><Row ID=\"1\"><Field Name=\"A\" Value=\"1\"/></Row>" +
				"<Row ID=\"2\"><Field Name=\"A\" Value=\"ação\"/><Field Name=\"B\" Value=\"&#233;\"/></Row></Results><XMLEND/>"), false);
			DataSet ds = conn.ExecuteCMD("m", "x", "1", "A|B");
			DataTable t = ds.Tables[0];
			Assert.Equal(2, t.Rows.Count);
			Assert.Equal("ação", t.Rows[1]["A"]);
			Assert.Equal("é", t.Rows[1]["B"]);
			Assert.True(t.Rows[0].IsNull("B"));
			DataRow r;
			Assert.True(conn.LocateRow(ds, "B", "é", out r));
			Assert.Same(t.Rows[1], r);
		}

		[Fact]
		public void ExecuteCMD_ErrorMessageRaised()
		{
			using (Ambiente a = new Ambiente())
			{
				WTSError e = Assert.Throws<WTSError>(() => a.conn.ExecuteCMD("millenium.nada", "", "", "X"));
				// The server's error text reaches WTSError.Message behind the "(R) 0 " prefix.
				Assert.Equal("(R) 0 Método desconhecido: millenium.nada", e.Message);
			}
		}

		[Fact]
		public void ExecuteCMD_DroppedConnectionThenFreshOne()
		{
			WTSConn conn = new WTSConn("127.0.0.1", Servidor(null, "<Results><Row ID=\"1\"><Field Name=\"A\" Value=\"ok\"/></Row></Results><XMLEND/>"), false);
			// The dropped connection raises a WTSError, and the next call connects afresh and gets
			// the following reply.
			WTSError e = Assert.Throws<WTSError>(() => conn.ExecuteCMD("m", "", "", "A"));
			Assert.Equal("(R) 0 Conexão perdida com o servidor", e.Message);
			Assert.Equal("ok", conn.ExecuteCMD("m", "", "", "A").Tables[0].Rows[0]["A"]);
		}

		[Fact]
		public void GetCounter_SuccessiveCodes()
		{
			using (Ambiente a = new Ambiente())
			{
				// Each call advances the counter and pads it to the given width, so successive
				// calls give 2 then 3 in ten digits. NOVO comes back as 1 in three digits.
				Assert.Equal("0000000002", a.conn.GetCounter("COD_EMBARQUE", 10));
				Assert.Equal("0000000003", a.conn.GetCounter("COD_EMBARQUE", 10));
				Assert.Equal("001", a.conn.GetCounter("NOVO", 3));
			}
		}
	}
}
