/*
 * A form for linking invoices to a shipment: the first tab starts a new shipment from a chosen
 * branch and carrier, and the second picks an existing shipment listed with status 0.
 * tabControl1_SelectedIndexChanged clears every field, sets the three ids to -9999999 and fills
 * the combo boxes from server lists. The combo handlers map the chosen text back to ids by
 * rebuilding the same display strings. Keys typed in tbNFe are looked up, checked against other
 * shipments and against the list, then added as rows. menuItem1_Click sends those rows to create
 * or alter the shipment, then calls start to reset.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace WelvaVan
{
    public partial class FVincula : Form
    {
		/// <summary>
		/// Every handler queries through conn, so it must be assigned before start runs.
		/// </summary>
		public WTSConn conn;
        /// <summary>
        /// These three datasets are kept so the combo handlers can find the row behind the selected
        /// text.
        /// </summary>
        private DataSet dsFil;
        private DataSet dsTra;
        private DataSet dsEmb;
		public string username;
		/// <summary>
		/// -9999999 means no existing shipment is chosen; menuItem1_Click uses this to decide
		/// between creating and altering.
		/// </summary>
		private int idEmbarque;
		private int idFilial;
		private int idTransp;

        public FVincula()
        {
            // Required for Windows Form Designer support
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the form to the first tab with a fresh load; menuItem1_Click calls it again
        /// after a save.
        /// </summary>
        public void start()
        {
			// Setting the index that the tab already has raises no SelectedIndexChanged.
			if (tabControl1.SelectedIndex == 0)
				tabControl1_SelectedIndexChanged(tabControl1, EventArgs.Empty);
			else
				tabControl1.SelectedIndex = 0;
        }
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int i = tabControl1.SelectedIndex;
			// Entry controls stay hidden until a branch and carrier, or a shipment, has been
			// chosen.
			tbNFe.Visible = false;
			lvNotas.Visible = false;
			btnExclui.Visible = false;
			cbFilial.Items.Clear();
			cbTransp.Items.Clear();
			cbEmbarque.Items.Clear();
			lbTransp.Text = "";
			tbNFe.Text = "";
			lvNotas.Items.Clear();
			// Reset to the sentinel so a selection from the other tab cannot leak into the next
			// save.
			idEmbarque = -9999999;
			idFilial = -9999999;
			idTransp = -9999999;

			try
			{
				switch (i)
				{
					case 0:
						// Parameter names and values are pipe-separated and paired by position, so
						// ORDEM=1, CAMPO=0, FILTRO=0; the last argument lists the columns to
						// return.
						dsFil = conn.ExecuteCMD("millenium.filiais.lista", "ORDEM|CAMPO|FILTRO", "1|0|0",
							"COD_FILIAL|NOME|FILIAL");
						foreach (DataTable t in dsFil.Tables)
						{
							foreach (DataRow r in t.Rows)
							{
								// cbFilial_SelectedIndexChanged rebuilds this exact "code name"
								// string to find the row, so both places must keep the same
								// format.
								string str = (r["cod_filial"] as string) + " " + (r["nome"] as string);
								cbFilial.Items.Add(str);
							}
						}
						dsTra = conn.ExecuteCMD("millenium.transportadoras.lista_simples", "", "",
							"COD_TRANSPORTADORA|NOME|TRANSPORTADORA");
						foreach (DataTable t in dsTra.Tables)
						{
							foreach (DataRow r in t.Rows)
							{
								string str = (r["cod_transportadora"] as string) + " " + (r["nome"] as string);
								cbTransp.Items.Add(str);
							}
						}
						break;
					case 1:
						dsEmb = conn.ExecuteCMD("millenium.embarques.lista", "status", "0",
							"COD_EMBARQUE|EMBARQUE|TRANSPORTADORA|DESC_TRANSPORTADORA");
						foreach (DataTable t in dsEmb.Tables)
							foreach (DataRow r in t.Rows)
							{
								// Only the code is shown; cbEmbarque_SelectedIndexChanged matches
								// it back to its row.
								string str = (r["cod_embarque"] as string);
								cbEmbarque.Items.Add(str);
							}
						break;
				}
			}
			catch (Exception ex)
			{
				// A failed call is reported here, and the combo boxes may be left partly filled.
				System.Windows.Forms.MessageBox.Show("Atenção "+ex.Message);
			}

		}
		/// <summary>
		/// Finds the row whose code equals the selected text, sets the label and id, and loads the
		/// shipment's current invoices into lvNotas.
		/// </summary>
		private void cbEmbarque_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			foreach (DataTable t in dsEmb.Tables)
			{
				foreach (DataRow r in t.Rows)
				{
					string str = (r["cod_embarque"] as string);
					if (str.CompareTo(cbEmbarque.Text) == 0)
					{
						lbTransp.Text = r["DESC_TRANSPORTADORA"] as string;
						// EMBARQUE is the internal id used in later queries, distinct from the
						// code shown in the combo box.
						idEmbarque = Int32.Parse(r["EMBARQUE"] as string);
						tbNFe.Visible = true;
						lvNotas.Visible = true;
						btnExclui.Visible = true;
						// Returns one row per invoice on this shipment, with its order codes
						// merged by list(distinct ...); the script and its datasource travel as
						// one pipe-joined value.
						DataSet dsNFE = conn.ExecuteCMD("wtssystem.direct.passthrough", "script|datasource", 
							"SELECT nf.cod_operacao,  nf.tipo_operacao, nf.nota, nf.idnfe, "+
							"      list(distinct pv.cod_pedidov) as pedido "+
							" FROM  embarque_itens ei "+
							" INNER JOIN nf on nf.cod_operacao = ei.origem and nf.tipo_operacao = ei.tipo_origem"+
							" INNER JOIN produtos_eventos pe on nf.cod_operacao = pe.cod_operacao "+
							"   and nf.tipo_operacao = pe.tipo_operacao"+ 
							" left join pedido_venda pv       "+
							"  on pv.pedidov = pe.pedido and pe.tipo_operacao = 'S'"+ //notas de saída 
							" WHERE ei.embarque = "+idEmbarque.ToString()+
							" group by 1,2,3,4|MILLENIUM",
							"COD_OPERACAO|TIPO_OPERACAO|NOTA|IDNFE|PEDIDO");
						int prodEvento = -1;
						string tipoOperacao = "X";
						string nota = "";
						string pedido = "";
						string notaFe = "";
						lvNotas.Items.Clear();
						foreach (DataTable ta in dsNFE.Tables)
							foreach (DataRow row in ta.Rows)
							{
								prodEvento = Int32.Parse(row["COD_OPERACAO"] as string);
								tipoOperacao = (row["TIPO_OPERACAO"] as string);
								nota = (row["NOTA"] as string);
								pedido = (row["PEDIDO"] as string);
								notaFe = (row["IDNFE"] as string);

								// Sub-items are kept in a fixed order: 0 invoice, 1 orders, 2 key,
								// 3 operation type, 4 operation code. textBox1_KeyPress builds
								// rows the same way and menuItem1_Click reads slots 3 and 4 by
								// index, so this order must not change.
								ListViewItem item = new ListViewItem(nota);
								item.SubItems.Add(pedido);
								item.SubItems.Add(notaFe);
								item.SubItems.Add(tipoOperacao);
								item.SubItems.Add(prodEvento.ToString());
								lvNotas.Items.Add(item);
							}
						// Stops after the first matching shipment row.
						break;
					}
				}
			}
		}
		private void textBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{  //Enter
				try
				{
					// A '|' would split the pipe-joined script value, so the key is rejected
					// before any query.
					if (tbNFe.Text.IndexOf('|') >= 0)
					{
						tbNFe.Text = "";
						tbNFe.Focus();
						throw new WTSError("Nota não encontrada");
					}
					// Doubling single quotes keeps the key inside the SQL string literal.
					string chave = tbNFe.Text.Replace("'", "''");
					// The text may be either an invoice key (nf.idnfe) or a volume object number,
					// so both lookups are joined by UNION ALL.
					DataSet ds = conn.ExecuteCMD("wtssystem.direct.passthrough", "script|datasource", 
						"SELECT nf.cod_operacao,  nf.tipo_operacao, nf.nota, "+
						"      list(distinct pv.cod_pedidov) as pedido "+
						" FROM nf "+
						" inner join produtos_eventos pe "+
						"  on nf.cod_operacao = pe.cod_operacao "+
						"  and nf.tipo_operacao = pe.tipo_operacao"+ 
						" left join pedido_venda pv       "+
						"  on pv.pedidov = pe.pedido and pe.tipo_operacao = 'S'" + //notas de saída 
						" WHERE nf.idnfe = '"+chave+"'"+
						"  group by 1,2,3 "+
						"UNION ALL "+
						"SELECT ve.cod_operacao,  ve.tipo_operacao, nf.nota, "+
						"      list(distinct pv.cod_pedidov) as pedido "+
						" FROM volumes_evento ve "+
						" inner join produtos_eventos pe "+
						"  on ve.cod_operacao = pe.cod_operacao "+
						"  and ve.tipo_operacao = pe.tipo_operacao"+ 
						" inner join nf on nf.cod_operacao = ve.cod_operacao "+
						"  and nf.tipo_operacao = ve.tipo_operacao"+ 
						" left join pedido_venda pv       "+
						"  on pv.pedidov = pe.pedido and pe.tipo_operacao = 'S'" + //notas de saída 
						" WHERE ve.numero_objeto = '"+chave+"'"+
						"  group by 1,2,3|MILLENIUM",
						"COD_OPERACAO|TIPO_OPERACAO|NOTA|PEDIDO");

					// tipoOperacao stays "X" when no row comes back, which is the not-found test
					// below; when there are several rows, the last one wins.
					int prodEvento = -1;
					string tipoOperacao = "X";
					string nota = "";
					string pedido = "";
					foreach (DataTable t in ds.Tables)
						foreach (DataRow r in t.Rows)
						{
							prodEvento = Int32.Parse(r["COD_OPERACAO"] as string);
							tipoOperacao = (r["TIPO_OPERACAO"] as string);
							nota = (r["NOTA"] as string);
							pedido = (r["PEDIDO"] as string);
						}
					if (tipoOperacao == "X")
					{
						tbNFe.Text = "";
						tbNFe.Focus();
                        throw new WTSError("Nota não encontrada");
					}

					//valida se já foi lançada em algum embarque

					ds = conn.ExecuteCMD("wtssystem.direct.passthrough", "script|datasource", 
						"SELECT nf.nota FROM nf "+
						" inner join embarque_itens ei "+
						"  on nf.cod_operacao = ei.origem "+
						"  and nf.tipo_operacao = ei.tipo_origem"+
						" WHERE nf.cod_operacao = "+prodEvento.ToString() +
						"   and nf.tipo_operacao = '"+tipoOperacao+"'"+
						"   and ei.embarque <> "+idEmbarque.ToString()+"|MILLENIUM",
						"nota");
					// Any row means the invoice is on a shipment other than idEmbarque; for a new
					// shipment the id is -9999999, so any shipment counts.
					foreach (DataTable t in ds.Tables)
						foreach (DataRow r in t.Rows)
						{
							tbNFe.Text = "";
							tbNFe.Focus();
							throw new WTSError("Nota já lançada em outro embarque");
						}
						
					//validae se já não esta na lista de notas

					foreach (ListViewItem item in lvNotas.Items)
					{
						// Only slot 2, the text as it was typed, is compared with the current
						// entry.
						int idx = 0;
						foreach (ListViewItem.ListViewSubItem subitem in item.SubItems)
						{
							switch (idx)
							{
								case 2:
									string str = subitem.Text;
									if (str.CompareTo(tbNFe.Text) == 0)
									{
										tbNFe.Text = "";
										tbNFe.Focus();
										throw new WTSError("Nota já lançada neste embarque");
									}
									break;
							}
							idx ++;
						}
					}

					//incluindo novo item na lista
					ListViewItem item1 = new ListViewItem(nota);
					item1.SubItems.Add(pedido);
					// The typed text fills slot 2, matching the key column in rows loaded from an
					// existing shipment.
					item1.SubItems.Add(tbNFe.Text);
					item1.SubItems.Add(tipoOperacao);
					item1.SubItems.Add(prodEvento.ToString());
					lvNotas.Items.Add(item1);
					// Cleared and refocused so the next key can be entered at once.
					tbNFe.Text = "";
					tbNFe.Focus();
				}
				catch (Exception ex)
				{
					System.Windows.Forms.MessageBox.Show("Atenção "+ex.Message);
				}
			}
		}

		/// <summary>
		/// Rebuilds each "code name" string to find the branch id, then shows the entry controls
		/// once both combo boxes have text.
		/// </summary>
		private void cbFilial_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//select filial
			foreach (DataTable t in dsFil.Tables)
			{
				foreach (DataRow r in t.Rows)
				{
					string str = (r["cod_filial"] as string) + " " + (r["nome"] as string);
					if (str.CompareTo(cbFilial.Text) == 0)
					{
						idFilial = Int32.Parse(r["FILIAL"] as string);
					}
				}
			}
			if (cbFilial.Text.Length != 0 && cbTransp.Text.Length != 0)
			{
				tbNFe.Visible = true;
				lvNotas.Visible = true;
				btnExclui.Visible = true;
			}
		}

		/// <summary>
		/// Removes only the first selected row, and only locally; the list itself is what
		/// menuItem1_Click sends.
		/// </summary>
		private void btnExclui_Click(object sender, System.EventArgs e)
		{
			if (lvNotas.SelectedIndices.Count > 0)
			{
				lvNotas.Items.RemoveAt(lvNotas.SelectedIndices[0]);
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			try
			{
				// With a hidden or empty list, nothing is saved.
				if (lvNotas.Visible && lvNotas.Items.Count > 0)
				{
					DataSet ds;
					DataRow row =null;
					string cod = "";

					foreach (ListViewItem item in lvNotas.Items)
					{
						int idx = 0;
						string origem = "";
						string tipoOrigem = "";

						foreach (ListViewItem.ListViewSubItem subitem in item.SubItems)
						{
							switch (idx)
							{
								case 3:
									tipoOrigem = subitem.Text;
									break;
								case 4:
									origem = subitem.Text;
									break;
							}
							idx ++;
						}
						// Each row becomes an <iten> element whose ORIGEM is the operation code
						// (slot 4) and whose TIPO_ORIGEM is the type (slot 3).
						cod += "<iten>" +
							conn.MakeStrDS("ITEN","ORIGEM|TIPO_ORIGEM", origem + "|" + tipoOrigem, true) +"</iten>";
					}
					// A new shipment needs both a branch id and a carrier id.
					if (idEmbarque == -9999999 && (idFilial == -9999999 || idTransp == -9999999))
						throw new WTSError("Filial ou transportadora não encontrada");
					if (idEmbarque == -9999999)
					{
						// The new shipment is sent with its items between <<@>> markers, status 0,
						// and today's date as ddMMyyyy.
						string COD_NOVO;
						do
						{
							// Draws codes from the COD_EMBARQUE counter until FirstRow finds no
							// shipment already using the code.
							COD_NOVO = conn.GetCounter("COD_EMBARQUE", 10);

							ds = conn.ExecuteCMD("wtssystem.direct.passthrough", 
								"script|datasource",
								 "SELECT embarque FROM embarques "+
								 "WHERE cod_embarque = '"+COD_NOVO+"'|MILLENIUM",
								"EMBARQUE");

						} while (conn.FirstRow(ds, out row));
						//PREENCHE
						ds = conn.ExecuteCMD("millenium.embarques.incluir",
							"COD_EMBARQUE|ITENS|TRANSPORTADORA|STATUS|FILIAL|DATA_EMBARQUE|REDESPACHO",
							COD_NOVO +"|<<@>>  "+ cod +"  <<@>>|"+idTransp.ToString()+"|0|"+idFilial.ToString ()+"|"+DateTime.Today.ToString ("ddMMyyyy")+"|F", "EMBARQUE");
					}
					else
					{
						// Reads the shipment's current fields so they can be sent back unchanged
						// along with the new item list.
						ds = conn.ExecuteCMD("millenium.embarques.consultar", 
							"EMBARQUE",
							idEmbarque.ToString(), 
							"EMBARQUE|COD_EMBARQUE|TRANSPORTADORA|PLACA_VEICULO|DATA_EMBARQUE|STATUS|FILIAL|REDESPACHO");
						if (conn.FirstRow(ds, out row))
						{
							string p = "";
							string n = "";
							foreach (DataColumn col in row.Table.Columns)
							{
								string name = col.ColumnName;
								// ID and EMBARQUE are skipped here, and EMBARQUE is appended last.
								// For example, columns COD_EMBARQUE and TRANSPORTADORA give n =
								// "COD_EMBARQUE|TRANSPORTADORA|ITENS|EMBARQUE".
								if (name.ToUpper().CompareTo("ID") != 0 &&
									name.ToUpper().CompareTo("EMBARQUE") != 0)
								{
									n += name +"|";
									// Names and values are appended in step, so n and p stay
									// aligned position by position.
									p += (row[col] as string) + "|";
								}
							}
							n+="ITENS|EMBARQUE";
							p += "<<@>>  " + cod + "  <<@>>"+"|"+idEmbarque.ToString ();
							conn.ExecuteCMD("millenium.embarques.alterar", n, p, "");
						}
					}
					// Reached only when no exception is thrown; after a failure the list stays as
					// it was.
					start();
				}
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Atenção "+ex.Message);
			}
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.Close ();
		}

		/// <summary>
		/// Mirrors cbFilial_SelectedIndexChanged for the carrier id.
		/// </summary>
		private void cbTransp_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			foreach (DataTable t in dsTra.Tables)
			{
				foreach (DataRow r in t.Rows)
				{
					string str = (r["cod_transportadora"] as string) + " " + (r["nome"] as string);
					if (str.CompareTo(cbTransp.Text) == 0)
					{
						idTransp = Int32.Parse(r["TRANSPORTADORA"] as string);
					}
				}
			}
			if (cbFilial.Text.Length != 0 && cbTransp.Text.Length != 0)
			{
				tbNFe.Visible = true;
				lvNotas.Visible = true;
				btnExclui.Visible = true;
			}
		}

    }
}
