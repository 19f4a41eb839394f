/*
 * Runs a shipment check on a handheld form. start() loads the open shipments through conn into
 * dsEmb and fills the combo box with their codes. Picking a code looks up that row in dsEmb,
 * stores its number in idEmbarque and loads the shipment's invoices into lvNotas. Each entry typed
 * or scanned into tbNFe removes the matching row. The confirm menu item works only once the list
 * is empty: it sets the shipment's status to 2 and calls start() again. conn must be assigned
 * before start() runs, and start() must run before a selection can find anything.
 */
namespace WelvaVan
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
    using System.Data;

	/// <summary>
	/// Summary description for FConfere.
	/// </summary>
	public class FConfere : System.Windows.Forms.Form
	{
        private System.Windows.Forms.MainMenu mainMenu1;
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbTransp;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbEmbarque;
        private System.Windows.Forms.ListView lvNotas;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.TextBox tbNFe;
		private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.MenuItem menuItem2;

		/// <summary>
		/// Set by the caller before start(); every query in the form goes through it.
		/// </summary>
		public WTSConn conn = null;
		/// <summary>
		/// Filled by start() and read by the selection handler to map a combo code back to its row.
		/// </summary>
		private DataSet dsEmb = null;
		public string username;
		/// <summary>
		/// Set when a shipment is selected; used both in the invoice query and in the status update
		/// on confirm.
		/// </summary>
		private int idEmbarque;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.lbTransp = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cbEmbarque = new System.Windows.Forms.ComboBox();
			this.lvNotas = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.tbNFe = new System.Windows.Forms.TextBox();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
		// 
		// menuItem1
		// 
		this.menuItem1.Text = "Confeir";
		this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
		// 
		// lbTransp
		// 
		this.lbTransp.Location = new System.Drawing.Point(10, 58);
		this.lbTransp.Name = "lbTransp";
		this.lbTransp.Size = new System.Drawing.Size(225, 31);
		this.lbTransp.Text = "Embarque";
		// 
		// label3
		// 
		this.label3.Location = new System.Drawing.Point(11, 34);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(72, 20);
		this.label3.Text = "Embarque";
		// 
		// cbEmbarque
		// 
		this.cbEmbarque.Location = new System.Drawing.Point(88, 34);
		this.cbEmbarque.Name = "cbEmbarque";
		this.cbEmbarque.Size = new System.Drawing.Size(147, 23);
		this.cbEmbarque.TabIndex = 8;
		this.cbEmbarque.SelectedIndexChanged += new System.EventHandler(this.cbEmbarque_SelectedIndexChanged);
		// 
		// lvNotas
		// 
		this.lvNotas.Columns.Add(this.columnHeader1);
		this.lvNotas.Columns.Add(this.columnHeader2);
		this.lvNotas.Columns.Add(this.columnHeader3);
		this.lvNotas.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
		this.lvNotas.FullRowSelect = true;
		listViewItem1.Text = "123456";
		listViewItem1.SubItems.Add("IK-456789012345");
		listViewItem1.SubItems.Add("SA468831360BR");
		this.lvNotas.Items.Add(listViewItem1);
		this.lvNotas.Location = new System.Drawing.Point(7, 130);
		this.lvNotas.Name = "lvNotas";
		this.lvNotas.Size = new System.Drawing.Size(229, 135);
		this.lvNotas.TabIndex = 10;
		this.lvNotas.View = System.Windows.Forms.View.Details;
		this.lvNotas.Visible = false;
		// 
		// columnHeader1
		// 
		this.columnHeader1.Text = "Nota";
		this.columnHeader1.Width = 45;
		// 
		// columnHeader2
		// 
		this.columnHeader2.Text = "Pedido";
		this.columnHeader2.Width = 70;
		// 
		// tbNFe
		// 
		this.tbNFe.Location = new System.Drawing.Point(4, 98);
		this.tbNFe.MaxLength = 44;
		this.tbNFe.Name = "tbNFe";
		this.tbNFe.Size = new System.Drawing.Size(232, 23);
		this.tbNFe.TabIndex = 9;
		this.tbNFe.Visible = false;
		this.tbNFe.WordWrap = false;
		this.tbNFe.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
		// 
		// columnHeader3
		// 
		this.columnHeader3.Text = "Número Objeto";
		this.columnHeader3.Width = 95;
		// 
		// menuItem2
		// 
		this.menuItem2.Text = "Sair";
		this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
		// 
            // FConfere
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lvNotas);
            this.Controls.Add(this.tbNFe);
            this.Controls.Add(this.lbTransp);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbEmbarque);
            this.Menu = this.mainMenu1;
            this.Name = "FConfere";
            this.Text = "Conferência de Embarque";
            this.ResumeLayout(false);
        }
        #endregion

        public FConfere()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
		}

		public void start()
		{
			tbNFe.Visible=false;
			lvNotas.Visible=false;
			lbTransp.Text="";
					
			// Replaces dsEmb on each call, so the combo and the lookup in the selection handler
			// always work from the same result.
			dsEmb = conn.ExecuteCMD("millenium.embarques.lista", "status", "0","COD_EMBARQUE|EMBARQUE|TRANSPORTADORA|DESC_TRANSPORTADORA");
			cbEmbarque.Items.Clear();
			cbEmbarque.SelectedIndex=-1;
            // Codes are added in the order the rows come back, across every table in the result.
            foreach (DataTable dt in dsEmb.Tables)
			{
				foreach ( DataRow dr in dt.Rows )
				{	
					string cod_embarque = dr["cod_embarque"] as string;
					cbEmbarque.Items.Add(cod_embarque);
				}
			}
		
		}

		private void cbEmbarque_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
                foreach (DataTable dt in dsEmb.Tables)
				{
					foreach ( DataRow dr in dt.Rows )
					{	
						string cod_embarque = dr["cod_embarque"] as string;
						if(cod_embarque.CompareTo(cbEmbarque.Text) == 0)
						{
							lbTransp.Text = dr["DESC_TRANSPORTADORA"] as string;
							// Int32.Parse throws on text that is not a number; the catch below
							// shows it as a message.
							idEmbarque = Int32.Parse(dr["EMBARQUE"] as string);
							tbNFe.Visible=true;
							lvNotas.Visible=true;

							// Carrega as notas deste embarque
							DataSet dsnf = conn.ExecuteCMD("wtssystem.direct.passthrough", "script|datasource","SELECT nf.cod_operacao, "+
								"       nf.tipo_operacao, "+
								"       nf.nota, "+
								"       nf.idnfe,"+
								"	    ve.numero_objeto, "+
								"       list(distinct pv.cod_pedidov) as pedido "+
								" FROM  embarque_itens ei "+
								" INNER JOIN nf on nf.cod_operacao = ei.origem and nf.tipo_operacao = ei.tipo_origem"+
								" INNER JOIN produtos_eventos pe on nf.cod_operacao = pe.cod_operacao "+
								"    and nf.tipo_operacao = pe.tipo_operacao"+
								" left join pedido_venda pv "+
								"       on pv.pedidov = pe.pedido and pe.tipo_operacao = 'S' "+
								" LEFT JOIN volumes_evento ve ON nf.cod_operacao = ve.cod_operacao"+
								"        and nf.tipo_operacao = ve.tipo_operacao\n"+
								"WHERE ei.embarque = " + idEmbarque.ToString() + 
								" group by 1,2,3,4,5|MILLENIUM","COD_OPERACAO|TIPO_OPERACAO|NOTA|IDNFE|NUMERO_OBJETO|PEDIDO");
							int cod_operacao = (-1);
							string tip_operacao = "X"; 
							
							string nota = "";
							string pedido = "";	
							string idnfe = "";
							string nro_objeto = "";

							// Clears the previous shipment's rows, including the sample row added
							// in InitializeComponent.
							lvNotas.Items.Clear();

                            foreach (DataTable nf in dsnf.Tables)
                            {
								foreach ( DataRow drnf in nf.Rows )
								{	
									cod_operacao = Int32.Parse(drnf["COD_OPERACAO"] as string);
									tip_operacao = drnf["TIPO_OPERACAO"] as string;
									nota = drnf["NOTA"] as string;
									pedido = drnf["PEDIDO"] as string;
									idnfe = drnf["IDNFE"] as string;
									nro_objeto = drnf["NUMERO_OBJETO"] as string;
									// Subitem order is 0 nota, 1 pedido, 2 object number, 3 idnfe,
									// 4 operation type, 5 operation code; only the first three
									// have column headers, and textBox1_KeyPress matches on
									// indices 2 and 3.
									ListViewItem li = new ListViewItem(nota);
									li.SubItems.Add(pedido);
									li.SubItems.Add(nro_objeto);
									li.SubItems.Add(idnfe);
									li.SubItems.Add(tip_operacao);
									li.SubItems.Add(cod_operacao.ToString());
									lvNotas.Items.Add(li);
								}
							}
							// Leaves only the row loop after the first match; any further tables
							// are still scanned.
							break;
						}
					}
				}
			}
			catch (Exception a)
			{
				MessageBox.Show("Atenção " + a.Message);
			}
		}

		private void textBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Only the Enter key triggers a search; other keys pass through to the text box.
			if(e.KeyChar == '\r')
			{
				try
				{
					bool encontrou = false;
					// Upper-cased before comparing, so a lower-case entry can still match an
					// upper-case object number.
					tbNFe.Text= tbNFe.Text.ToUpper();
					foreach(ListViewItem li in lvNotas.Items)
					{
						// Counts subitems by hand, since foreach gives no index; case 2 checks the
						// object number and case 3 the invoice key.
						int i = 0;
						foreach(ListViewItem.ListViewSubItem si in li.SubItems)
						{
							switch(i)
							{
								case 2:
									string nro_objeto = si.Text;
									if(nro_objeto.CompareTo(tbNFe.Text) == 0)
									{
										lvNotas.Items.Remove(li);
										encontrou = true;
									}
									break;
								case 3:
									string idnfe = si.Text;
									if(idnfe.CompareTo(tbNFe.Text) == 0)
									{
										lvNotas.Items.Remove(li);
										encontrou = true;
									}
									break;
							}
							i++;
							if(encontrou)
								break;
						}
						// The encontrou checks end both loops right after a removal, so each Enter
						// removes at most one row.
						if(encontrou)
							break;
					}
					// Cleared whether or not a match was found, ready for the next scan.
					tbNFe.Text = "";
					if(encontrou == false)
						throw new WTSError("Nota ou objeto não encontrada neste embarque");
				}
				catch (Exception a)
				{
					MessageBox.Show("Atenção " + a.Message);
				}
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Confirming needs every invoice to have been matched and removed first.
				if(lvNotas.Items.Count != 0)
					throw new WTSError("Ainda existem notas sem conferir neste embarque");
				conn.ExecuteCMD("wtssystem.direct.passthrough", "script|datasource","UPDATE embarques set status=2 WHERE embarque = " + idEmbarque.ToString() + "|MILLENIUM","");
				// Reloads the shipment list and hides the entry controls again.
				start();
			}
			catch (Exception a)
			{
				MessageBox.Show("Atenção " + a.Message);
			}

		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.Close();	
		}
	}
}
