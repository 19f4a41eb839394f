/*
 * Counts stock on a handheld form. The user picks an inventory from a list fetched through conn,
 * types a document number and then scans barcodes, and each product row a barcode yields is sent
 * to the server with the current quantity. The text of label2 is the input mode and decides
 * whether Enter in tbBarra reads a barcode, a lot or a quantity. Lot-controlled products take two
 * Enters, barcode then lot, and dsItens carries the rows between them. The chosen inventory is
 * kept in the registry under HKEY_CURRENT_USER and preselected on the next load, and conn must be
 * set before LoadInventario.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Microsoft.WindowsCE.Forms;

namespace WelvaVan
{
	public class FInventario : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ComboBox cbInventarios;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.ListView lvProds;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.TextBox tbBarra;
		private System.Windows.Forms.LinkLabel label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox tbDocto;
		private InputPanel inputPanel1;

		/// <summary>
		/// Set by the caller before LoadInventario; every server command goes through it.
		/// </summary>
		public WTSConn conn;
		public string username;
		/// <summary>
		/// Its rows, taken in table order, match the combo items one to one, which
		/// cbInventarios_SelectedIndexChanged relies on.
		/// </summary>
		DataSet dsInvList;

		public FInventario()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Releases the components of the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public void LoadInventario() 
		{
			try 
			{
				// Returns an empty string when nothing is stored, which the Length check below
				// treats as no earlier choice.
				idInventario = CERegister.RegGetStringValue(RegRoot.HKEY_CURRENT_USER, "WelvaVan", "IdInventario");
				dsInvList = conn.ExecuteCMD("millenium.inventarios.lista","AJUSTADO","I","INVENTARIO|DESCRICAO");
				cbInventarios.Items.Clear();
				foreach(DataTable grpTable in dsInvList.Tables) {
					foreach(DataRow grpRow in grpTable.Rows) {
						string s = grpRow["descricao"] as String;
						cbInventarios.Items.Add(s);
						if((idInventario.Length > 0)
							& (idInventario.Equals(grpRow["inventario"] as String))
							)
						{
							// Setting SelectedIndex raises cbInventarios_SelectedIndexChanged,
							// which sets idInventario and shows the entry fields. dsInvList is
							// already assigned by then.
							cbInventarios.SelectedIndex = cbInventarios.Items.Count-1;
							tbBarra.Focus();
						}
					}
				}
				// No saved inventory matched, so the entry fields stay hidden until the user picks
				// one.
				if(cbInventarios.SelectedIndex < 0) 
				{
					label7.Visible = false;
					tbDocto.Visible = false;
					label2.Visible = false;
					label3.Visible = false;
					tbBarra.Visible = false;
					lvProds.Visible = false;
				}
			} 
			catch(Exception ex) 
			{
				MessageBox.Show("Atenção " + ex.Message);
			}
		}
		
		private void menuItem1_Click(object sender, System.EventArgs e) 
		{
			// Stores the current inventory so the next LoadInventario preselects it.
			CERegister.RegSetStringValue(RegRoot.HKEY_CURRENT_USER, "WelvaVan", "IdInventario", idInventario);
			this.Close();
		}

		private void cbInventarios_SelectedIndexChanged(object sender, System.EventArgs e) 
		{
			// i is the flat row position across all tables, in the order LoadInventario filled the
			// combo. With tables of 2 and 3 rows, index 3 is the second row of the second table.
			int i = 0;
			if(cbInventarios.SelectedIndex >= 0) 
			{
				foreach(DataTable grpTable in dsInvList.Tables) 
				{
					foreach(DataRow grpRow in grpTable.Rows) 
					{
						if(i == cbInventarios.SelectedIndex) 
						{
							idInventario = grpRow["inventario"] as String;
							// Clearing the branch makes Entra_Produto look it up again for the
							// newly chosen inventory.
							iFilial = "";
							// Counted too, so the first row of a later table does not match again.
							i++;
							break;
						}
						i++;
					}
				}
				label7.Visible = true;
				tbDocto.Visible = true;
				label2.Visible = true;
				label3.Visible = true;
				tbBarra.Visible = true;
				lvProds.Visible = true;
				tbDocto.Focus();

			}
		}

		private void label3_Click(object sender, System.EventArgs e) 
		{
			label3.Visible = false;
			label2.Text = "Informe a Quantidade";
			// Switches Enter in tbBarra to quantity mode and allows at most three characters.
			tbBarra.MaxLength = 3;
			tbBarra.Text = "";
			tbBarra.Focus();
		}

		private string idInventario;
		private string lastBarra;
		private DataSet dsItens;
		/// <summary>
		/// Quantity sent for each product row. It is set in quantity mode and goes back to 1 after
		/// each finished barcode or lot.
		/// </summary>
		private int Qtde = 1;
		private string iFilial = "";

		private void Entra_Produto(DataRow row, string lote) 
		{
			try 
			{
				// The branch is looked up once for each inventory chosen in the combo, which clears
				// it; an inventory without one stops every count with an error.
				if(iFilial.Length == 0) 
				{
					DataSet dsInv = conn.ExecuteCMD("millenium.inventarios.consulta", "inventario", idInventario, "filial");
					DataRow rowInv;
					if(conn.FirstRow(dsInv, out rowInv)) 
					{
						iFilial = rowInv["filial"] as string;
					}
					if(iFilial.Length == 0) 
					{
						throw new WTSError("Filial não informada no inventário"); 
					}
				}
				// The values are joined in the same order as the field names in the next call.
				string iargs = "AC|" + idInventario + "|" + tbDocto.Text + "|" + iFilial
					+ "|" + (row["produto"] as string) + "|" + (row["cor"] as string) + "|" + (row["tamanho"] as string) + "|" + (row["estampa"] as string) + "|" + Qtde.ToString() + "|" + lote;
				conn.ExecuteCMD("millenium.inventarios.inclui_produtos", "tipo|inventario|documento|filial|produto|cor|tamanho|estampa|quantidade|lote", iargs,"");
				// Rotina para inserir o produto no painel.
				ListViewItem li = new ListViewItem(Qtde.ToString());
				// Adiciona o código do produto
				li.SubItems.Add(row["codproduto"] as string);
				// Adiciona o lote do produto
				li.SubItems.Add(lote);
				// Adiciona a descrição do produto
				li.SubItems.Add(row["descricao"] as string);
				// Adiciona o item na listview.
				lvProds.Items.Add(li);
				// Only the last six counted entries stay visible, and the oldest is removed first.
				if(lvProds.Items.Count > 6) 
				{
					lvProds.Items.RemoveAt(0);
				}
			} 
			catch(Exception ex) 
			{
				// A failure here only shows a message, and the calling loop still enters its
				// remaining rows.
				MessageBox.Show("Atenção " + ex.Message);
			}
		}

		private void tbBarra_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) 
		{
			try 
			{
				if(e.KeyCode == Keys.Enter) 
				{
					tbBarra.Text = tbBarra.Text.ToUpper();
					// label2's text is the mode, so the strings compared here must exactly match
					// the ones set elsewhere.
					if(label2.Text.Equals("Barra do Produto")) 
					{
						lastBarra = tbBarra.Text;
						// A barcode can return several rows. Each row without lot control is
						// counted at once, in order.
						dsItens = conn.ExecuteCMD("LeBarraProduto","barra", lastBarra,"produto|cor|estampa|tamanho|quantidade|codproduto|descricao|desccor|controla_lote");
						bool gotIt = false;
						foreach(DataTable grpTable in dsItens.Tables) 
						{
							if(grpTable.Rows.Count == 0) 
							{
								// Shown by the outer catch; the quantity and the mode stay as they
								// were.
								throw new WTSError("Produto não encontrado"); 
							}
							foreach(DataRow grpRow in grpTable.Rows) 
							{
								string s = grpRow["controla_lote"] as String;
								if(s.Equals("T")) 
								{
									// Produto que controla lote

									// Aparece o codigo + descrição, cor, tamanho e um campo para digitar o lote.
									label4.Text = (grpRow["codproduto"] as string) + " - " + (grpRow["descricao"] as string);
									label5.Text = (grpRow["desccor"] as string);
									label6.Text = (grpRow["tamanho"] as string);
									label3.Visible = false;
									panel1.Visible = true;
									// Muda o label2 para "Lote do Produto".
									label2.Text = "Informe o Lote do Produto";
									// Coloca o foco no campo de barra.
									tbBarra.Text = "";
									tbBarra.Focus();
									gotIt = true;
									// Leaves only this table's loop. dsItens is kept so the lot
									// step can walk the same rows again.
									break;
								}
								else 
								{
									// Produto que não controla lote
									Entra_Produto(grpRow, "");
								}
							}
						}
						// The quantity is reset only when no lot is pending; otherwise it carries
						// over to the lot step.
						if(!gotIt) 
						{
							// Limpa a quantidade agrupando para 1 novamente,
							Qtde = 1;
							label3.Text = "Quantidade = " + Qtde.ToString();

							tbBarra.Text = "";
							tbBarra.Focus();
						}
					}
					else if(label2.Text.Equals("Informe o Lote do Produto")) 
					{
						// Empty input is ignored, and the form stays in lot mode.
						if(tbBarra.Text.Length > 0) 
						{
							// Percorre agrupamento, from the first lot-controlled row on: the rows
							// before it were counted when the barcode was read.
							bool loteAchado = false;
							foreach(DataTable grpTable in dsItens.Tables) 
							{
								foreach(DataRow grpRow in grpTable.Rows) 
								{
									// Once set, the flag stays true, so rows after the first
									// lot-controlled one are entered with this lot even if they do
									// not control lots.
									loteAchado |= (grpRow["controla_lote"] as String).Equals("T");
									if(loteAchado)
										Entra_Produto(grpRow, tbBarra.Text);
								}
							}
							Qtde = 1;
							label3.Text = "Quantidade = " + Qtde.ToString();
							label3.Visible = true;
							panel1.Visible = false;
							// Muda o label2 para "Barra do Produto".
							label2.Text = "Barra do Produto";
							// Limpa o campo de barra de produto e seta o foco nele.
							tbBarra.Text = "";
							tbBarra.Focus();

						}
					}
					// Se label2.text = "Informe a quantidade" então
					else if(label2.Text.Equals("Informe a Quantidade")) 
					{
						// Tenta setar quantidade , caso sucesso:
						try 
						{
							// Empty or non-numeric input falls back to 1. Other numbers, 0
							// included, are taken as typed.
							Qtde = int.Parse(tbBarra.Text);
						}
						catch 
						{ Qtde = 1; }
						
						label3.Text = "Quantidade = " + Qtde.ToString();
						label3.Visible = true;
						tbBarra.Text = "";
						// volta labl2.text para "barra do produto".
						label2.Text = "Barra do Produto";
						// coloca o maxlegth 25.
						tbBarra.MaxLength = 25;
					}
				}
				else if(e.KeyCode == Keys.Escape) 
				{
					// Escape - Limpa qualquer tentativa e volta no começo.
					Qtde = 1;
					// Escape returns to barcode mode and drops a pending lot without clearing
					// tbBarra's text.
					label2.Text = "Barra do Produto";
					tbBarra.MaxLength = 25;
					label3.Text = "Quantidade = 1";
					panel1.Visible = false;
					label3.Visible = true;
				}
			} 
			catch(Exception ex) 
			{
				MessageBox.Show("Atenção " + ex.Message);
			}
		}

		private void tbDocto_LostFocus(object sender, System.EventArgs e) 
		{
			// The document number is sent in upper case, as barcodes are.
			tbDocto.Text = tbDocto.Text.ToUpper();
		}

		private void tbDocto_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) 
		{
			if(e.KeyCode == Keys.Enter) 
			{
				tbBarra.Focus();
			}
		}

		private void tbDocto_TextChanged(object sender, System.EventArgs e) 
		{
			// Barcode entry stays disabled until a document number is typed.
			tbBarra.Enabled = (tbDocto.Text.Length > 0);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.cbInventarios = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lvProds = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.tbBarra = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.LinkLabel();
			this.label2 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.tbDocto = new System.Windows.Forms.TextBox();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Sair";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// cbInventarios
			// 
			this.cbInventarios.Location = new System.Drawing.Point(4, 39);
			this.cbInventarios.Name = "cbInventarios";
			this.cbInventarios.Size = new System.Drawing.Size(229, 23);
			this.cbInventarios.TabIndex = 0;
			this.cbInventarios.TabStop = false;
			this.cbInventarios.SelectedIndexChanged += new System.EventHandler(this.cbInventarios_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(151, 14);
			this.label1.Text = "Selecione o Inventário";
			// 
			// lvProds
			// 
			this.lvProds.Columns.Add(this.columnHeader1);
			this.lvProds.Columns.Add(this.columnHeader2);
			this.lvProds.Columns.Add(this.columnHeader3);
			this.lvProds.Columns.Add(this.columnHeader4);
			this.lvProds.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lvProds.FullRowSelect = true;
			this.lvProds.Location = new System.Drawing.Point(4, 132);
			this.lvProds.Name = "lvProds";
			this.lvProds.Size = new System.Drawing.Size(230, 124);
			this.lvProds.TabIndex = 3;
			this.lvProds.TabStop = false;
			this.lvProds.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Qtd";
			this.columnHeader1.Width = 28;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Código";
			this.columnHeader2.Width = 80;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Lote";
			this.columnHeader3.Width = 80;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Descrição";
			this.columnHeader4.Width = 200;
			// 
			// tbBarra
			// 
			this.tbBarra.Enabled = false;
			this.tbBarra.Location = new System.Drawing.Point(4, 105);
			this.tbBarra.MaxLength = 25;
			this.tbBarra.Name = "tbBarra";
			this.tbBarra.Size = new System.Drawing.Size(229, 23);
			this.tbBarra.TabIndex = 2;
			this.tbBarra.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbBarra_KeyDown);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(124, 88);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(109, 20);
			this.label3.TabIndex = 4;
			this.label3.Text = "Quantidade = 1";
			this.label3.Click += new System.EventHandler(this.label3_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(4, 88);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(183, 20);
			this.label2.Text = "Barra do Produto";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label6);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Location = new System.Drawing.Point(4, 132);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(229, 124);
			this.panel1.Visible = false;
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.label6.Location = new System.Drawing.Point(173, 69);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(40, 20);
			this.label6.Text = "label6";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(4, 69);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(163, 20);
			this.label5.Text = "label5";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(4, 4);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(222, 49);
			this.label4.Text = "label4";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(4, 66);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(83, 20);
			this.label7.Text = "Documento";
			// 
			// tbDocto
			// 
			this.tbDocto.Location = new System.Drawing.Point(83, 65);
			this.tbDocto.MaxLength = 10;
			this.tbDocto.Name = "tbDocto";
			this.tbDocto.Size = new System.Drawing.Size(150, 23);
			this.tbDocto.TabIndex = 1;
			this.tbDocto.TextChanged += new System.EventHandler(this.tbDocto_TextChanged);
			this.tbDocto.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbDocto_KeyDown);
			this.tbDocto.LostFocus += new System.EventHandler(this.tbDocto_LostFocus);
			// 
			// FInventario
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.cbInventarios);
			this.Controls.Add(this.tbDocto);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lvProds);
			this.Controls.Add(this.tbBarra);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "FInventario";
			this.Text = "Contagem de Estoque";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
