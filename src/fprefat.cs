/*
 * Drives the checking of a pre-billing order on a handheld form. An order number loads the order's
 * lines from the server. Each barcode read adds to the checked count of a matching line, except
 * that a batch-controlled product counts only when a batch read follows. Saving sends the reads
 * back with the volumes. The loaded products live in pi, sorted by stock location, each holding
 * its lines, and every accepted read is logged in pc, which both undo and saving replay. Because
 * the records are structs, a change means removing a line from its list and adding an edited copy,
 * while the lists themselves are shared between copies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

namespace WelvaVan
{
	public partial class FPrefat : Form
	{
		/// <summary>
		/// Cache of colour descriptions filled by LocalizaCor, so a colour found once is not asked
		/// of the server again.
		/// </summary>
		private struct cadCores
		{
			public int		cor;
			public string	descricao;
		}
		private List<cadCores>	cc = new List<cadCores>();

		/// <summary>
		/// A batch in stock for one line: qtde is the stock balance read by UpdLote, and used is
		/// the number of batch reads accepted for it in this session.
		/// </summary>
		private struct infoLote
		{
			public string	Lote;
			public string	Validade;
			public string	Fabricacao;
			public int		qtde;
			public int		used;
		}

		/// <summary>
		/// One order line after merging: quantidade is the ordered amount and conferido how much is
		/// checked. The values LocalizaItem2 writes stay between 0 and quantidade. lotes and
		/// lotesok are filled lazily by UpdLote.
		/// </summary>
		private struct itensProd
		{
			public int			cor;
			public int			estampa;
			public string		tamanho;
			public string		item;
			public int			quantidade;
			public int			quantidadenc;
			public int			conferido;
			public List<infoLote> lotes;
			public bool			lotesok;
		}

		/// <summary>
		/// A product of the loaded order with its lines. lote is true when the product needs a
		/// batch read, and peso feeds the total weight.
		/// </summary>
		private struct prodInfo
		{
			public int			produto;
			public string		codigo;
			public string		descricao;
			public string		local;
			public bool			lote;
            public float        peso;
			public List<itensProd> itens;
		}
		/// <summary>
		/// Products of the open order, sorted by CarregaPF and cleared on cancel.
		/// </summary>
		private List<prodInfo>	pi = new List<prodInfo>();
		/// <summary>
		/// One accepted read: product, variant, batch (empty for products without batch control)
		/// and the quantity carried by the barcode.
		/// </summary>
		private struct prodConf
		{
			public int				produto;
			public int				cor;
			public int				estampa;
			public string			tamanho;
			public string			lote;
			public int				quantidade;
		}
		/// <summary>
		/// Working copy of pc used only while saving, whose entries CheckQtde uses up.
		/// </summary>
		private List<prodConf>		py = new List<prodConf>();
		/// <summary>
		/// Every accepted read, in order; undo removes from it and saving copies it into py.
		/// </summary>
		private List<prodConf>		pc = new List<prodConf>();

		/// <summary>
		/// Every server call of the form goes through this connection, and username marks who is
		/// checking; neither is assigned in this class.
		/// </summary>
		public WTSConn				conn;
		public string				username;
		/// <summary>
		/// Product barcode kept between the product read and the batch read, since tbBarra then
		/// holds the batch.
		/// </summary>
		private string				Barra;
		/// <summary>
		/// Internal id of the open order as returned by Lista_proximo, which is not the number
		/// typed in.
		/// </summary>
		private int					pref;
		/// <summary>
		/// Branch of the open order, used to filter batch stock in UpdLote.
		/// </summary>
		private string				filial;
        /// <summary>
        /// Total weight recomputed by FillItems and handed to the volumes dialog on save.
        /// </summary>
        private float               pesoTot;

		public FPrefat()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Escapes a value for a SQL string literal by doubling single quotes, so a'b becomes a''b;
		/// null becomes an empty string.
		/// </summary>
		private static string SqlStr(string valor)
		{
			if (valor == null)
				return "";
			return valor.Replace("'", "''");
		}
		/// <summary>
		/// Releases every order this user has marked as being checked, not only the open one;
		/// errors are shown and swallowed.
		/// </summary>
		public void LimpaCNF()
		{
			try
			{
				conn.ExecuteCMD("wtssystem.direct.PassThrough",
							"SCRIPT|DATASOURCE",
							"UPDATE PREFATURAMENTOS SET CONFERINDO='F', USERCONFERIDO=NULL " +
							" WHERE CONFERINDO='T' and USERCONFERIDO='" + SqlStr(username) + "'" +
							"|MILLENIUM",
							"");
			}
			catch (System.Exception es)
			{
				MessageBox.Show("Atenção " + es.Message);
			}
		}
		/// <summary>
		/// Looks in cc first, then asks the server, caching and returning the first row found as
		/// cod_cor-descricao. When nothing is found or the call fails, it returns a placeholder
		/// that is not cached, so the next call asks the server again.
		/// </summary>
		private cadCores LocalizaCor(int icor)
		{
			try
			{
				foreach (cadCores cc2 in cc)
				{
					if (cc2.cor == icor)
					{
						return cc2;
					}
				}
				DataSet		ds;

				ds = conn.ExecuteCMD("millenium.cores.consulta", "cor", icor.ToString(), "cor|cod_cor|descricao");
				foreach (DataTable tab in ds.Tables)
				{
					foreach (DataRow row in tab.Rows)
					{
						cadCores	cadCor;

						cadCor.cor = int.Parse(row["cor"] as string);
						cadCor.descricao = (row["cod_cor"] as string) + "-" + (row["descricao"] as string);
						cc.Add(cadCor);
						return cadCor;
					}
				}
			}
			catch (System.Exception es)
			{
				MessageBox.Show("Atenção " + es.Message);
			}
			// sem descrição
			cadCores	semCadastro;
				
			semCadastro.cor = icor;
			semCadastro.descricao = "Cor não cadastrada";
			return semCadastro;
		}
		/// <summary>
		/// Rebuilds the columns only when the caption changes to "Barra:" or "Lote:", so repeated
		/// calls with the same caption do nothing. The six barcode columns match what FillItems
		/// adds and the three batch columns what ShowLotes adds. Since the designer sets label2 to
		/// "Barra :" with a space, the first "Barra:" call always replaces the three designer
		/// columns.
		/// </summary>
		private void HeaderLV(string caption)
		{
			ColumnHeader	cHeader;

			if (caption == "Barra:" & caption != label2.Text)
			{
				label2.Text = caption;
				listView1.Columns.Clear();
				cHeader = new ColumnHeader();
				cHeader.Text = "Qtd";
				cHeader.Width = 45;
				listView1.Columns.Add(cHeader);
				cHeader = new ColumnHeader();
				cHeader.Text = "Código";
				cHeader.Width = 70;
				listView1.Columns.Add(cHeader);
				cHeader = new ColumnHeader();
				cHeader.Text = "Descrição";
				cHeader.Width = 250;
				listView1.Columns.Add(cHeader);
				cHeader = new ColumnHeader();
				cHeader.Text = "Tamanho";
				cHeader.Width = 70;
				listView1.Columns.Add(cHeader);
				cHeader = new ColumnHeader();
				cHeader.Text = "Cor";
				cHeader.Width = 150;
				listView1.Columns.Add(cHeader);
				cHeader = new ColumnHeader();
				cHeader.Text = "Local Estoque";
				cHeader.Width = 250;
				listView1.Columns.Add(cHeader);
			}
			if (caption == "Lote:" & caption != label2.Text)
			{
				label2.Text = caption;
				listView1.Columns.Clear();
				cHeader = new ColumnHeader();
				cHeader.Text = "Lote";
				cHeader.Width = 70;
				listView1.Columns.Add(cHeader);
				cHeader = new ColumnHeader();
				cHeader.Text = "Fabricação";
				cHeader.Width = 80;
				listView1.Columns.Add(cHeader);
				cHeader = new ColumnHeader();
				cHeader.Text = "Validade";
				cHeader.Width = 80;
				listView1.Columns.Add(cHeader);
			}
		}
		/// <summary>
		/// Enter in the number box loads the order.
		/// </summary>
		private void textBox1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				LocalizaPrefat();
			}
		}
		/// <summary>
		/// Linear search in pi. The returned copy shares its itens list with the entry in pi, so
		/// line changes made through it reach pi. Throws WTSError when the product is not in the
		/// order.
		/// </summary>
		private prodInfo LocalizaProd(int produto)
		{
			foreach (prodInfo pi2 in pi)
			{
				if (pi2.produto == produto)
				{
					return pi2;
				}
			}
			throw new WTSError("Item não encontrado para referencia");
		}
		/// <summary>
		/// Applies qtde to the lines of pa that match colour, estampa and tamanho, whatever their
		/// item. With qtde 0 it changes nothing and returns the first line with something pending,
		/// which is how LerProduto and GravaProdutoLote find a line.
		/// </summary>
		private itensProd LocalizaItem2(prodInfo pa, int cor, int estampa, string tamanho, int qtde)
		{
			int		qc = qtde;

			// Works over a snapshot so the loop can remove and re-add lines of pa.itens, and so
			// the lines can be restored if the quantity cannot be placed. Each changed line moves
			// to the end of the list.
			itensProd[]	antes = pa.itens.ToArray();
			foreach (itensProd ip in antes)
			{
				// A read matches lines with something pending; an undo (negative qtde) matches
				// lines with something checked.
				if (ip.cor == cor & ip.estampa == estampa & ip.tamanho == tamanho &
					(qtde < 0 ? ip.conferido > 0 : ip.quantidade-ip.conferido > 0))
				{
					// qtde is spread over matching lines up to each line's quantidade. Example:
					// two lines of 3 and 2 with nothing checked and qtde 4 give conferido 3 on the
					// first and 1 on the second. A negative qtde (undo) lowers conferido the same
					// way, down to 0 on each line.
					int		soconf = ip.conferido+qc;
					if (soconf > ip.quantidade)
						soconf = ip.quantidade;
					if (soconf < 0)
						soconf = 0;
					if (qc != 0)
					{
						// Lowers qc by what this line took. Example: conferido 1 of 3 with qc 5
						// gives soconf 3 and qc 3, so the next matching line gets 3.
						qc -= soconf-ip.conferido;
						pa.itens.Remove(ip);
						itensProd	ip2;
							
						ip2 = ip;
						ip2.conferido = soconf;
						pa.itens.Add(ip2);
						if (qc != 0)
							continue;
						// Returns the line as it was before this call; its lotes list is the same
						// object as in the stored copy.
						return ip;
					}
					return ip;
				}
			}
			// Also thrown when every matching line is already fully checked, so a read beyond the
			// ordered quantity fails here, and on an undo when no matching line has anything checked.
			// The lines go back to how they were, so a read that does not fit changes nothing.
			pa.itens.Clear();
			pa.itens.AddRange(antes);
			throw new WTSError("Nenhum lote encontrado para referencia");
		}
		/// <summary>
		/// Merges rows of the order query. A row matching an existing line on item, colour, estampa
		/// and tamanho adds its quantities to that line, which is replaced by a new one at the end
		/// of the list. Otherwise a new line is added. Lines built here have no batches loaded.
		/// </summary>
		private itensProd LocalizaItem(prodInfo pa, string item, int cor, int estampa,
										string tamanho, int qtde, int qtdenc, int conf)
		{
			foreach (itensProd ip in pa.itens)
			{
				if (ip.cor == cor & ip.estampa == estampa & ip.tamanho == tamanho & ip.item == item)
				{
					qtde += ip.quantidade;
					qtdenc += ip.quantidadenc;
					conf += ip.conferido;
					// The break right after the removal keeps the foreach from going on over a
					// changed list.
					pa.itens.Remove(ip);
					break;
				}
			}
			itensProd	ip3 = new itensProd();

			ip3.cor = cor;
			ip3.item = item;
			ip3.estampa = estampa;
			ip3.tamanho = tamanho;
			ip3.quantidade = qtde;
			ip3.quantidadenc = qtdenc;
			ip3.conferido = conf;
			ip3.lotesok = false;
			pa.itens.Add(ip3);
			return ip3;
		}
		/// <summary>
		/// Reads the order's lines and makes two passes over the result. The first collects the
		/// distinct product ids for one query of product data, and the second merges each row into
		/// its product's lines. Throws when a result table has no rows, and LocalizaProd throws for
		/// a row whose product the product query did not return.
		/// </summary>
		private void CarregaPF(int prefaturamento)
		{
			DataSet		ds;

			ds = conn.ExecuteCMD("millenium.prefaturamentos.consulta_itens",
								 "prefaturamento",
								 prefaturamento.ToString(),
								 "produto|item|cor|estampa|tamanho|quantidade|quantidadenc|conferido");
			List<string>	prodArray = new List<string>();
			string			prodStr = "";

			foreach (DataTable tab in ds.Tables)
			{
				if (tab.Rows.Count == 0)
					throw new WTSError("Nenhum Item encontrado para conferência");
				foreach (DataRow row in tab.Rows)
				{
					string	produto = row["produto"] as string;

					if (prodArray.IndexOf(produto) < 0)
					{
						prodArray.Add(produto);
						if (prodStr.Length > 0)
							prodStr += ",";
						prodStr += produto;
					}
				}
			}
			// Builds the IN list; rows for products 10, 12 and 10 give "(10,12)".
			prodStr = "(" + prodStr + ")";

			DataSet		ds2;

			// The LEFT JOIN takes only the product-level location, where batch, colour, size and
			// estampa are all null; a product without one gets a null local.
			ds2 = conn.ExecuteCMD("wtssystem.direct.passthrough",
							  "script|datasource",
							  "SELECT p.produto, p.cod_produto as codigo, p.descricao1 as descricao, p.controla_lote, p.peso, le.local " +
							  "FROM produtos p LEFT JOIN local_estoque le " +
							  " on p.produto = le.produto and le.lote is null" +
							  " and le.cor is null  and le.tamanho is null and le.estampa is null " +
							  "WHERE p.produto in " + prodStr +
							  "|MILLENIUM",
							  "produto|codigo|descricao|controla_lote|local|peso");
			pi.Clear();
			foreach (DataTable tab in ds2.Tables)
			{
				foreach (DataRow row in tab.Rows)
				{
					prodInfo	pp;

					pp.produto = int.Parse(row["produto"] as string);
					pp.codigo = row["codigo"] as string;
					pp.descricao = row["descricao"] as string;
					// Batch-controlled when controla_lote is T, C or -1, in any letter case.
					pp.lote = (row["controla_lote"] as string).ToUpper() == "T" | (row["controla_lote"] as string).ToUpper() == "C" | (row["controla_lote"] as string).ToUpper() == "-1";
					pp.local = row["local"] as string;
                    try
                    {
                        // A missing or unreadable weight counts as 0 in pesoTot.
                        pp.peso = float.Parse(row["peso"] as string);
                    }
                    catch
                    {
                        pp.peso = 0;
                    }
					pp.itens = new List<itensProd>();
					pi.Add(pp);
				}
			}
			// Sort by stock location, then product code, so the pending list and the next item
			// shown follow the picking route. A null local (no match in the LEFT JOIN) sorts first.
			pi.Sort (delegate(prodInfo p1, prodInfo p2) { 
						int		cmp = string.Compare(p1.local, p2.local);
						if (cmp == 0)
							cmp = p1.codigo.CompareTo(p2.codigo);
						return cmp; } );
			// This second pass runs after the sort, so lines go into products already in their
			// final order.
			foreach (DataTable tab in ds.Tables)
			{
				foreach (DataRow row in tab.Rows)
				{
					int		iprod = int.Parse(row["produto"] as string);
					int		iCor = int.Parse(row["cor"] as string);
					int		istampa = int.Parse(row["estampa"] as string);
					int		iqtde = int.Parse(row["quantidade"] as string);
					int		iqtdenc = int.Parse(row["quantidadenc"] as string);
					int		iconf;
					try
					{
						iconf = int.Parse(row["conferido"] as string);
					}
					catch
					{
						// A conferido that does not parse counts as nothing checked.
						iconf = 0;
					}
					string	itemstam = row["tamanho"] as string;
					string	item = row["item"] as string;
					prodInfo	pp2 = LocalizaProd(iprod);
					LocalizaItem(pp2, item, iCor, istampa, itemstam, iqtde, iqtdenc, iconf);
				}
			}
		}
		/// <summary>
		/// Refills the list with one row per line still pending, showing the pending amount, and
		/// returns how many rows it added; 0 means the order is fully checked. It also recomputes
		/// pesoTot from the ordered quantity of every line, pending or not. Example: peso 0.5 and
		/// lines of 4 and 2 give 3.
		/// </summary>
		private int FillItems()
		{
			int		resp = 0;

            pesoTot = 0;
			listView1.Items.Clear();
			foreach(prodInfo	pi2 in pi)
			{
				foreach (itensProd ip in pi2.itens)
				{
					if (ip.quantidade - ip.conferido > 0)
					{
						int				qt;

						qt = ip.quantidade - ip.conferido;
						ListViewItem	it = new ListViewItem(qt.ToString());
						it.SubItems.Add(pi2.codigo);
						it.SubItems.Add(pi2.descricao);
						it.SubItems.Add(ip.tamanho);
						it.SubItems.Add(LocalizaCor(ip.cor).descricao);
						it.SubItems.Add(pi2.local);
						listView1.Items.Add(it);
						resp++;
					}
                    pesoTot += pi2.peso * ip.quantidade;
				}
			}
			return resp;
		}
		/// <summary>
		/// Fills the detail panel for a product. The quantity is the pending total of all its
		/// lines, e.g. 3 with 1 checked plus 2 with 2 checked shows 2. Colour and size come from
		/// its first line, pending or not.
		/// </summary>
		private void ShowItem(prodInfo pa)
		{
			int		qtde = 0;
			string	cordesc = "";
			string	tamanho = "";

			foreach (itensProd ip in pa.itens)
			{
				if (qtde == 0 & ip.quantidade-ip.conferido > 0)
				{
					conn.ExecuteCMD("wtssystem.direct.PassThrough",
								 "SCRIPT|DATASOURCE",
								 "SELECT local FROM local_estoque WHERE produto = " + pa.produto +
								 " and (cor = " + ip.cor + " or cor is null)" +
								 " and (estampa = " + ip.estampa + " or estampa is null)" +
								 " and (tamanho = '" + SqlStr(ip.tamanho) + "' or tamanho is null) and lote is null" +
								 "|MILLENIUM",
								 "local");
				}
				if (cordesc == "")
				{
					cordesc = LocalizaCor(ip.cor).descricao;
					tamanho = ip.tamanho;
				}
				qtde += ip.quantidade - ip.conferido;
			}
			// Resetting to label3's colour means the red set by LerProduto lasts only until the
			// next item is shown.
			lbQtde.ForeColor = label3.ForeColor;
			lbCodigo.ForeColor = label3.ForeColor;
			lbDesc.ForeColor = label3.ForeColor;
			lbLocal.ForeColor = label3.ForeColor;
			lbLocal.Text = pa.local;
			lbQtde.Text = qtde.ToString();
			lbCodigo.Text = pa.codigo;
			lbDesc.Text = pa.descricao;
			lbCor.Text = cordesc;
			lbTamanho.Text = tamanho;
		}
		/// <summary>
		/// Lists the batches with stock left after this session's reads and returns whether there
		/// is any.
		/// </summary>
		private bool ShowLotes(List<infoLote> le)
		{
			bool	resp = false;

			listView1.Items.Clear();
			foreach (infoLote iL in le)
			{
				if (iL.qtde - iL.used > 0)
				{
					ListViewItem	it = new ListViewItem(iL.Lote);
					it.SubItems.Add(iL.Fabricacao);
					it.SubItems.Add(iL.Validade);
					listView1.Items.Add(it);
					resp = true;
				}
			}
			return resp;
		}
		/// <summary>
		/// On first use for a line, loads the batches with positive stock in the order's branch and
		/// stores the line back with lotesok set; later calls only list the stored batches. Returns
		/// false when no batch has stock left or when loading fails. Since item is a copy, the
		/// edited line must be written back to pa.itens for the batches to be kept.
		/// </summary>
		private bool UpdLote(prodInfo pa, itensProd item)
		{
			bool	resp = false;

			if (!item.lotesok)
			{
				item.lotes = new List<infoLote>();
				try
				{
					DataSet		ds;
					ds = conn.ExecuteCMD("wtssystem.direct.passthrough",
						  "script|datasource",
						  "select p.cod_produto, e.lote, e.saldo, l.data_fabricacao, l.data_validade "
						  + "from produtos p inner join estoques e on p.produto = e.produto "
						  + "left join lotes l on l.produto = e.produto and l.lote = e.lote "
						  + "where p.produto = " + pa.produto
						  + " and e.cor = " + item.cor 
						  + " and e.estampa = " + item.estampa 
						  + " and e.tamanho = '" + SqlStr(item.tamanho) 
						  + "' and e.filial = " + filial 
						  + " and e.saldo>0"
						  + "|MILLENIUM",
						  "lote|saldo|data_fabricacao|data_validade");

					item.lotes.Clear();
					foreach (DataTable tab in ds.Tables)
					{
						foreach (DataRow row in tab.Rows)
						{
							string	lote  = row["lote"] as string;
							// Stock rows whose batch is the empty string are skipped.
							if (lote != "")
							{
								infoLote	li;
				
								li.Lote = row["lote"] as string;
								li.Fabricacao = row["data_fabricacao"] as string;
								li.Validade = row["data_validade"] as string;
								li.used = 0;
								li.qtde = int.Parse(row["saldo"] as string);
								item.lotes.Add(li);
							}
						}
					}
					item.lotesok = true;
					resp = ShowLotes(item.lotes);
					// atualiza os itens
					foreach (itensProd ip3 in pa.itens)
					{
						// Replaces the line itself (same item, colour, estampa and tamanho). With
						// several lines of that combination, the others keep lotesok false.
						if (ip3.cor == item.cor & ip3.estampa == item.estampa &
							ip3.tamanho == item.tamanho & ip3.item == item.item)
						{
							pa.itens.Remove(ip3);
							break;
						}
					}
					// The updated line goes to the end of the list, which changes the order in
					// which ShowItem and LocalizaItem2 see it.
					pa.itens.Add(item);
				}
				catch (Exception es)
				{
					MessageBox.Show("Atenção " + es.Message);
				}
			}
			else
				resp = ShowLotes(item.lotes);
			return resp;
		}
		/// <summary>
		/// Refreshes the pending list and shows the first product, in pi's order, that has
		/// something pending, putting the form back in barcode mode. When nothing is pending the
		/// detail panel is hidden.
		/// </summary>
		private void UpdItem()
		{
			// testa se acabou
			if (FillItems() == 0)
			{
				panel1.Visible = false;
				return;
			}
			bool		processa = false;
			foreach (prodInfo	pi2 in pi)
			{
				foreach (itensProd ip in pi2.itens)
				{
					if (ip.quantidade - ip.conferido > 0)
					{
						ShowItem(pi2);
						HeaderLV("Barra:");
						panel1.Visible = true;
						processa = true;
						break;
					}
				}
				if (processa)
					break;
			}
		}
		/// <summary>
		/// Resolves the number to the order's internal id and branch, and marks the order as being
		/// checked by this user before its lines load. It then shows the first pending item.
		/// labelPref is placed over the disabled number box so the number stays visible. Any
		/// failure is shown in a message.
		/// </summary>
		private void LocalizaPrefat()
		{
			try
			{
				DataRow		row;
				DataSet ds = conn.ExecuteCMD("millenium.prefaturamentos.Lista_proximo", "numero", tbNumero.Text, "prefaturamento|filial");

				// Selecting the text lets a new number replace it after a failure.
				tbNumero.SelectAll();
				if (ds.Tables.Count == 0)
					throw new WTSError("Prefaturamento não encontrado");
				if (conn.FirstRow(ds, out row) == false)
					throw new WTSError("Prefaturamento não encontrado");
				pref = int.Parse(row["prefaturamento"] as string);
				filial = row["filial"] as string;
				// preselect
				conn.ExecuteCMD("wtssystem.direct.PassThrough",
								"SCRIPT|DATASOURCE",
								"UPDATE PREFATURAMENTOS SET CONFERINDO='T', USERCONFERIDO='" + SqlStr(username) + 
								"' WHERE prefaturamento=" + pref + "|MILLENIUM",
								"");
				// faz o carregamento
				CarregaPF(pref);
				UpdItem();
				labelPref.Text = tbNumero.Text;
				labelPref.Visible = true;
				tbNumero.Enabled = false;
				panelConfere.Visible = true;
				tbBarra.Focus();
			}
			catch (Exception es)
			{
				MessageBox.Show("Atenção " + es.Message);
			}
		}
		/// <summary>
		/// Picks the order from a list form, then loads it as Enter does; when ListaPF returns
		/// false the list form is not shown.
		/// </summary>
		private void pictureBox1_Click(object sender, EventArgs e)
		{
			FListaPF	flista = new FListaPF ();

			flista.conn = conn;
			if (flista.ListaPF())
			{
                flista.ShowDialog();
                if (flista.numero != "")
				{
					tbNumero.Text = flista.numero;
					LocalizaPrefat();
				}
			}
		}
		/// <summary>
		/// Cancel drops the loaded data and the reads. With an order open, it releases the user's
		/// marks and returns to number entry; otherwise it closes the form. Saving calls it too, to
		/// reset after writing.
		/// </summary>
		private void menuItem2_Click(object sender, EventArgs e)
		{
			pi.Clear();
			pc.Clear();
			if (labelPref.Visible)
			{
				LimpaCNF();
				labelPref.Visible = false;
				tbNumero.Enabled = true;
				panelConfere.Visible = false;
				tbNumero.SelectAll();
				tbNumero.Focus();
			}
			else
				Close();
		}
		/// <summary>
		/// Adds the read's quantity to the matching lines, then records the read in pc, which undo
		/// and saving rely on.
		/// </summary>
		private void AddProdCNF(int prd, int cor, int est, string tam, string lote, int qtd)
		{
			prodConf		pp;

			pp.produto = prd;
			pp.cor = cor;
			pp.estampa = est;
			pp.tamanho = tam;
			pp.lote = lote;
			pp.quantidade = qtd;
			prodInfo	pa = LocalizaProd(prd);
			LocalizaItem2(pa, cor, est, tam, qtd);
			// pc is only updated once LocalizaItem2 has succeeded, so a read that does not fit
			// leaves no record.
			pc.Add(pp);
		}
		/// <summary>
		/// Handles the read that follows a batch-controlled product: tbBarra now holds a batch
		/// code, checked against the batches of the product barcode kept in Barra. The batch must
		/// be listed for the line and not used up. Then the read is recorded, the batch's used
		/// count rises by one and the form returns to barcode mode.
		/// </summary>
		private void GravaProdutoLote()
		{
			try
			{
				bool		found = false;
				infoLote	li;
				
				li = new infoLote();
				DataSet ds = conn.ExecuteCMD("LeBarraProduto",
											 "barra",
											 Barra,
											 "produto|cor|estampa|tamanho|quantidade");

				foreach (DataTable tab in ds.Tables)
				{
					foreach (DataRow row in tab.Rows)
					{
						int			iprod = int.Parse(row["produto"] as string);
						int			iCor = int.Parse(row["cor"] as string);
						int			istampa = int.Parse(row["estampa"] as string);
						string		itemstam = row["tamanho"] as string;
						string		lotenc = tbBarra.Text;
						int			iqtde = int.Parse(row["quantidade"] as string);
						prodInfo	pp2 = LocalizaProd(iprod);
						itensProd	item = LocalizaItem2(pp2, iCor, istampa, itemstam, 0);
						foreach (infoLote iLi in item.lotes)
						{
							if (iLi.Lote == tbBarra.Text)
							{
								li = iLi;
								found = true;
								break;
							}
						}
						if (!found)
						{
							tbBarra.SelectAll();
							throw new WTSError("Lote não encontrado para referencia");
						}
						// Each accepted read raises used by one, whatever quantity the barcode
						// carries; a batch is refused once used reaches its balance.
						if (li.qtde - li.used == 0)
						{
							tbBarra.SelectAll();
							throw new WTSError("Lote já utilizado na referencia");
						}
						AddProdCNF(iprod, iCor, istampa, itemstam, lotenc, iqtde);
						// infoLote is a struct, so the batch is replaced at its old index; the
						// list is shared with the stored line, so nothing has to be written back.
						int		pt = item.lotes.IndexOf(li);
						item.lotes.Remove(li);
						li.used++;
						item.lotes.Insert(pt, li);
						HeaderLV("Barra:");
						tbBarra.Text = "";
						tbBarra.Focus();
						UpdItem();
					}
				}
			}
			catch (Exception es)
			{
				MessageBox.Show("Atenção " + es.Message);
			}
		}
		/// <summary>
		/// Handles a product barcode, showing each row it resolves to in red. A product without
		/// batch control adds the barcode quantity at once. For a batch-controlled one, the barcode
		/// is kept in Barra and the form switches to batch mode and lists the batches, or goes back
		/// to barcode mode when none has stock.
		/// </summary>
		private void LerProduto()
		{
            if (tbBarra.Text.Length > 0)
            {
				try
				{
					DataSet ds = conn.ExecuteCMD("LeBarraProduto",
												 "barra",
												 tbBarra.Text,
												 "produto|cor|estampa|tamanho|quantidade");

					foreach (DataTable tab in ds.Tables)
					{
						if (tab.Rows.Count == 0)
							throw new WTSError("Nenhum Item encontrado");
						foreach (DataRow row in tab.Rows)
						{
							int			iprod = int.Parse(row["produto"] as string);
							int			iCor = int.Parse(row["cor"] as string);
							int			istampa = int.Parse(row["estampa"] as string);
							string		itemstam = row["tamanho"] as string;
							int			iqtde = int.Parse(row["quantidade"] as string);
							prodInfo	pp2 = LocalizaProd(iprod);
							ShowItem(pp2);
							// With qtde 0 this rejects a product with nothing pending before any
							// batch is asked for.
							itensProd	item = LocalizaItem2(pp2, iCor, istampa, itemstam, 0);
							lbQtde.ForeColor = System.Drawing.Color.Red; 
							lbLocal.ForeColor = System.Drawing.Color.Red; 
							lbCodigo.ForeColor = System.Drawing.Color.Red; 
							lbDesc.ForeColor = System.Drawing.Color.Red;
							if (pp2.lote)
							{
								Barra = tbBarra.Text;
								HeaderLV("Lote:");
								if (UpdLote(pp2, item))
									tbBarra.Text = "";
								else
								{
									MessageBox.Show("Atenção!!! Não existem lotes em estoque");
									HeaderLV("Barra:");
									UpdItem();
									tbBarra.SelectAll();
								}
								tbBarra.Focus();
								// Leaves the row loop and waits for the batch read.
								break;
							}
							tbBarra.SelectAll();
							AddProdCNF(iprod, iCor, istampa, itemstam, "", iqtde);
							UpdItem();
						}
					}
			   }
					
			   catch (Exception es)
               {
				   MessageBox.Show("Atenção " + es.Message);
               }
            }
		}
		/// <summary>
		/// Enter acts according to the mode held in label2. Escape abandons a pending batch read
		/// and returns to barcode mode.
		/// </summary>
		private void tbBarra_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				if (tbBarra.Text.Length > 0)
				{
					if (label2.Text == "Barra:")
						LerProduto();
					else
					{
						GravaProdutoLote();
					}
				}
			}
			else if (e.KeyCode == Keys.Escape)
			{
				HeaderLV("Barra:");
				tbBarra.Text = "";
				tbBarra.Focus();
				UpdItem();
			}
		}
		/// <summary>
		/// Undo lists the reads in pc in another form. For the product and batch picked, it
		/// reverses the first matching read, so the line's checked count and the batch's used count
		/// both go back.
		/// </summary>
		private void pictureBox2_Click(object sender, EventArgs e)
		{
			FItens		fItens = new FItens();
			int			cont = 0;

			foreach (prodConf pp in pc)
			{
				prodInfo	pa = LocalizaProd(pp.produto);
				fItens.AddItem(pp.produto, pa.codigo, pp.lote, pa.descricao);
				cont++;
			}
			if (cont == 0)
			{
				MessageBox.Show("Atenção !!! Não existem produtos conferidos");
				return;
			}
			fItens.ShowDialog();
			// An empty selCodigo means nothing was picked.
			if (fItens.selCodigo != "")
			{
				foreach (prodConf pp in pc)
				{
					if (pp.produto == fItens.selProduto & pp.lote == fItens.selLote)
					{
						prodInfo		pa = LocalizaProd(pp.produto);
						// Undo passes the negative quantity so the checked count goes back. Only
						// the first read matching product and batch is removed. A line whose
						// batches were never loaded (checked when the order was loaded) has none
						// to give back.
						itensProd		it = LocalizaItem2(pa, pp.cor, pp.estampa, pp.tamanho, pp.quantidade*-1);
						if (pa.lote & it.lotes != null)
						{
							foreach (infoLote li in it.lotes)
							{
								if (li.Lote == pp.lote)
								{
									infoLote	li2 = li;
									int			pt = it.lotes.IndexOf(li);
									it.lotes.Remove(li);
									li2.used--;
									it.lotes.Insert(pt, li2);
									break;
								}
							}
						}
						// The removal inside the foreach is followed by break, so the loop does
						// not go on over the changed list.
						pc.Remove(pp);
						UpdItem();
						break;
					}
				}
			}
		}
		/// <summary>
		/// Writes at most one record from py for this line and uses up that much of it. Example:
		/// line qtde 5 and a py entry of 3 writes 3, drops the entry and returns 2; line qtde 2 and
		/// a py entry of 3 writes 2 and leaves 1 in the entry for the next line. The caller calls
		/// it again with the remainder until that is 0, which is also returned when no entry matches.
		/// </summary>
		int CheckQtde(ref string strProd, int produto, itensProd it, int qtde)
		{
			foreach (prodConf pp in py)
			{
				// The record joins the line's data with the read's batch; since matching ignores
				// item, reads are taken up by lines in pi's order.
				string	citem = it.cor + "|" + it.estampa + "|" + it.tamanho + "|" + pp.lote + "|" + it.item + "|";
				if (produto == pp.produto & it.cor == pp.cor & it.estampa == pp.estampa
					& it.tamanho == pp.tamanho & qtde > 0)
				{
					strProd += "<produto>" + conn.MakeStrDS("produto", "PRODUTO|COR|ESTAMPA|TAMANHO|LOTE|ITEM|QUANTIDADE|QUANTIDADENC|CONFERIDO|PROPORCAO|QTDE_PROP|S_ESTAMPA|S_COR|S_TAMANHO|S_LOTE|ENTREGUE|S_PRODUTO|S_ITEM", produto + "|" + citem + Math.Min(qtde, pp.quantidade) + "|||||0|0|.|.|0|-1|.", true) + "</produto>";
					prodConf		pm = pp;
					int				resto = qtde;

					if (qtde >= pm.quantidade)
					{
						resto -= pm.quantidade;
						pm.quantidade = 0;
					}
					else
					{
						pm.quantidade -= qtde;
						resto = 0;
					}
					py.Remove(pp);
					if (pm.quantidade > 0)
						py.Add(pm);
					return resto;
				}
			}
			return 0;
		}
		/// <summary>
		/// Save is refused while anything is pending. After the volumes dialog, each line's ordered
		/// quantity is matched against a copy of the reads, giving one product record per read
		/// portion. The records go to the server with the volumes and the order's header data, the
		/// check date and user are then set, and the cancel handler resets the form.
		/// </summary>
		private void menuItem1_Click(object sender, EventArgs e)
		{
			try
			{
				// testa se concluiu !!
				int			totalPend = FillItems();
				if (totalPend != 0)
					throw new WTSError("Ainda existem itens para conferir");
				FVolumes	fVolumes = new FVolumes();

				fVolumes.conn = conn;
				// pesoTot was just recomputed by the FillItems call above.
				fVolumes.CarregaTipos(pesoTot);
				fVolumes.ShowDialog();
				string		strProd = "";
				py.Clear();
				py.AddRange(pc);
				foreach (prodInfo pi2 in pi)
				{
					foreach (itensProd ip in pi2.itens)
					{
						int		conferido = ip.quantidade;
						// Example: a line of 5 with reads of 2 and 3 in py; the first call writes
						// 2 and returns 3, the second writes 3 and returns 0. A line with no
						// matching read ends at once.
						while (conferido > 0)
						{
							conferido = CheckQtde(ref strProd, pi2.produto, ip, conferido);
						}
					}
				}
				if (strProd.Length == 0)
					throw new WTSError("Atenção conferencia sem itens ou já conferido");

				DataSet ds = conn.ExecuteCMD("millenium.prefaturamentos.consulta",
											 "prefaturamento",
											 pref.ToString(),
											 "filial|numero|pedidov|data|cliente|tipo");

				DataRow		row;
				conn.FirstRow(ds, out row);
				// This local filial is re-read from the order and hides the field.
				string	filial = row["filial"] as string;
				string	dadosPref = (row["numero"] as string) + "|"
								+ (row["pedidov"] as string) + "|"
								+ (row["data"] as string) + "|"
								+ (row["cliente"] as string) + "|"
								+ (row["tipo"] as string);

				// Marks the order as checked and not in progress, sending the product records
				// between the <<@>> markers, and the volumes.
				conn.ExecuteCMD("millenium.prefaturamentos.altera",
								"prefaturamento|filial|conferencia|conferindo|conferido|produtos|caixas|numero|pedidov|data|cliente|tipo",
								pref + "|" + filial + "|T|F|T|<<@>>  " + strProd + "  <<@>>|" + fVolumes.strCaixas() + "|" + dadosPref,
								"");
				// seta o conferido + pref.
				conn.ExecuteCMD("wtssystem.direct.PassThrough",
								"SCRIPT|DATASOURCE",
								"UPDATE PREFATURAMENTOS SET DATACONFERIDO='NOW', USERCONFERIDO='" + SqlStr(username) + 
								"' WHERE PREFATURAMENTO=" + pref + "|MILLENIUM",
								"");

				tbNumero.Text = "";
				// labelPref is still visible here, so the cancel handler releases the user's marks
				// and returns to number entry instead of closing.
				menuItem2_Click(sender, null);
			}
			catch (Exception es)
			{
				MessageBox.Show("Atenção " + es.Message);
			}
		}
	}
}
