/*
 * Collects the packages of a shipment as volume type and weight. CarregaTipos fills dsVolumes and
 * the type combo through conn and must run before anything else, since button1_Click looks types
 * up in dsVolumes. button1 adds a row and button2 removes one. strCaixas then turns the rows into
 * a single string built with conn.MakeStrDS.
 */
namespace WelvaVan
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Data;

	/// <summary>
	/// Summary description for FVolumes.
	/// </summary>
	public class FVolumes : System.Windows.Forms.Form
	{
		public WTSConn conn = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.ComponentModel.IContainer components;
		private DataSet dsVolumes;
		private System.Windows.Forms.ListView lvVolumes;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbTipoVol;
		private System.Windows.Forms.TextBox tbPeso;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		public FVolumes()
		{
			//
			// Required for Windows Form Designer support
			//
            this.InitializeComponent();

		}

		/// <summary>
		/// Reads subitem 1 as weight and subitem 2 as the type code. Each row becomes
		/// "&lt;caixa&gt;…&lt;/caixa&gt;". Two rows give "&lt;&lt;@&gt;&gt;
		/// &lt;caixa&gt;…&lt;/caixa&gt;&lt;caixa&gt;…&lt;/caixa&gt;  &lt;&lt;@&gt;&gt;", and an
		/// empty list gives "".
		/// </summary>
		public string strCaixas()
		{
			string caixas = "";

			foreach(ListViewItem item in lvVolumes.Items)
			{
				int i=0;
				string tipo="";
				string peso="";

				foreach(ListViewItem.ListViewSubItem si  in item.SubItems)
				{
					switch(i)
					{
						case 1:
							peso = si.Text;
							break;
						case 2:
							tipo = si.Text;
                            break;
                        default:
                            break;
					}
					i++;					
				}
				caixas = caixas + "<caixa>" + conn.MakeStrDS("CAIXA", "TIPO_VOLUME|PESO", tipo + "|" + peso, true) + "</caixa>";
			}
			if(caixas.Length!=0)
			    caixas = "<<@>>  " + caixas + "  <<@>>";
			return(caixas);
		}

		public void CarregaTipos(float pesoTot)
		{
			lvVolumes.Items.Clear();
            cbTipoVol.Items.Clear();
			// Prefills the weight box with the total passed in; after the first add it is reset to
			// "0".
			tbPeso.Text = pesoTot.ToString();
			try
            {
                dsVolumes = conn.ExecuteCMD("millenium.tipos_volume.lista_todos", "", "", "TIPO_VOLUME|DESCRICAO");
                foreach(DataTable dt in dsVolumes.Tables)
				{
					foreach ( DataRow dr in dt.Rows )
					{	
						string tipo_vol = dr["descricao"] as string;
						cbTipoVol.Items.Add(tipo_vol);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Atenção " + ex.Message);
			}
		}
	
		private void button1_Click(object sender, System.EventArgs e)
		{
			try
			{
				// float.Parse throws on non-numeric text, and a zero weight is rejected; both
				// cases are reported by the catch.
				if(float.Parse(tbPeso.Text) == 0)
					throw new WTSError("É necessário informar o peso do volume");
				if(cbTipoVol.Text.Length == 0)
					throw new WTSError("É necessário informar o tipo do volume");
                foreach (DataTable dt in dsVolumes.Tables)
				{
					foreach ( DataRow dr in dt.Rows )
					{	
						string tipo_vol = dr["descricao"] as string;
						if(tipo_vol.CompareTo(cbTipoVol.Text) == 0)
						{
							// Row layout is description, then the weight text, then the
							// tipo_volume code, which has no column header and is read back by
							// strCaixas.
							ListViewItem li = new ListViewItem(tipo_vol);
							li.SubItems.Add(tbPeso.Text);
							li.SubItems.Add(dr["tipo_volume"] as string);
							lvVolumes.Items.Add(li);
							break;
						}
					}
				}
				// Resetting the box to "0" forces a new weight to be typed before the next add.
				tbPeso.Text = "0";	
			}
			catch (Exception a)
			{
				MessageBox.Show("Atenção " + a.Message);
			}
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// Removes the focused row, but only when some row is selected.
			if(lvVolumes.SelectedIndices.Count != 0)
				lvVolumes.Items.Remove(lvVolumes.FocusedItem);
		}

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
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lvVolumes = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cbTipoVol = new System.Windows.Forms.ComboBox();
			this.tbPeso = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lvVolumes
			// 
			this.lvVolumes.Columns.Add(this.columnHeader1);
			this.lvVolumes.Columns.Add(this.columnHeader2);
			this.lvVolumes.FullRowSelect = true;
			this.lvVolumes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvVolumes.Location = new System.Drawing.Point(3, 3);
			this.lvVolumes.Name = "lvVolumes";
			this.lvVolumes.Size = new System.Drawing.Size(234, 174);
			this.lvVolumes.TabIndex = 0;
			this.lvVolumes.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Tipo de Volume";
			this.columnHeader1.Width = 130;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Peso (KG)";
			this.columnHeader2.Width = 80;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 187);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(94, 20);
			this.label1.Text = "Tipo de Volume";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(4, 211);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 20);
			this.label2.Text = "Peso";
			// 
			// cbTipoVol
			// 
			this.cbTipoVol.Location = new System.Drawing.Point(105, 184);
			this.cbTipoVol.Name = "cbTipoVol";
			this.cbTipoVol.Size = new System.Drawing.Size(132, 22);
			this.cbTipoVol.TabIndex = 3;
			// 
			// tbPeso
			// 
			this.tbPeso.Location = new System.Drawing.Point(137, 210);
			this.tbPeso.Name = "tbPeso";
			this.tbPeso.Size = new System.Drawing.Size(100, 21);
			this.tbPeso.TabIndex = 4;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(87, 237);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(72, 20);
			this.button1.TabIndex = 5;
			this.button1.Text = "Inclui";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(165, 237);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(72, 20);
			this.button2.TabIndex = 6;
			this.button2.Text = "Exclui";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// FVolumes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.tbPeso);
			this.Controls.Add(this.cbTipoVol);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lvVolumes);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "FVolumes";
			this.Text = "Informe os Volumes";
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
