namespace WelvaVan
{
	partial class FPrefat
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbNumero;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Panel panelConfere;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.TextBox tbBarra;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Label labelPref;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lbDesc;
		private System.Windows.Forms.Label lbCodigo;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lbQtde;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label lbLocal;
		private System.Windows.Forms.Label lbTamanho;
		private System.Windows.Forms.Label lbCor;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FPrefat));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.tbNumero = new System.Windows.Forms.TextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panelConfere = new System.Windows.Forms.Panel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lbTamanho = new System.Windows.Forms.Label();
			this.lbCor = new System.Windows.Forms.Label();
			this.lbLocal = new System.Windows.Forms.Label();
			this.lbDesc = new System.Windows.Forms.Label();
			this.lbCodigo = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lbQtde = new System.Windows.Forms.Label();
			this.tbBarra = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.labelPref = new System.Windows.Forms.Label();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.panelConfere.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Gravar Conferência";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Cancelar";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 30);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(51, 20);
			this.label1.Text = "Número";
			// 
			// tbNumero
			// 
			this.tbNumero.Location = new System.Drawing.Point(60, 29);
			this.tbNumero.MaxLength = 15;
			this.tbNumero.Name = "tbNumero";
			this.tbNumero.Size = new System.Drawing.Size(148, 21);
			this.tbNumero.TabIndex = 1;
			this.tbNumero.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(214, 29);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(21, 21);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
			// 
			// panelConfere
			// 
			this.panelConfere.Controls.Add(this.pictureBox2);
			this.panelConfere.Controls.Add(this.panel1);
			this.panelConfere.Controls.Add(this.tbBarra);
			this.panelConfere.Controls.Add(this.label2);
			this.panelConfere.Controls.Add(this.listView1);
			this.panelConfere.Location = new System.Drawing.Point(3, 56);
			this.panelConfere.Name = "panelConfere";
			this.panelConfere.Size = new System.Drawing.Size(232, 209);
			this.panelConfere.Visible = false;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(208, 85);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(21, 21);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lbTamanho);
			this.panel1.Controls.Add(this.lbCor);
			this.panel1.Controls.Add(this.lbLocal);
			this.panel1.Controls.Add(this.lbDesc);
			this.panel1.Controls.Add(this.lbCodigo);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.lbQtde);
			this.panel1.Location = new System.Drawing.Point(4, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(225, 80);
			// 
			// lbTamanho
			// 
			this.lbTamanho.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.lbTamanho.Location = new System.Drawing.Point(182, 58);
			this.lbTamanho.Name = "lbTamanho";
			this.lbTamanho.Size = new System.Drawing.Size(37, 20);
			this.lbTamanho.Text = "label3";
			// 
			// lbCor
			// 
			this.lbCor.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.lbCor.Location = new System.Drawing.Point(3, 58);
			this.lbCor.Name = "lbCor";
			this.lbCor.Size = new System.Drawing.Size(173, 20);
			this.lbCor.Text = "lbCor";
			// 
			// lbLocal
			// 
			this.lbLocal.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.lbLocal.Location = new System.Drawing.Point(48, 4);
			this.lbLocal.Name = "lbLocal";
			this.lbLocal.Size = new System.Drawing.Size(110, 20);
			this.lbLocal.Text = "label4";
			// 
			// lbDesc
			// 
			this.lbDesc.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
			this.lbDesc.Location = new System.Drawing.Point(0, 24);
			this.lbDesc.Name = "lbDesc";
			this.lbDesc.Size = new System.Drawing.Size(225, 34);
			this.lbDesc.Text = "label5 texto texto texto texto texto texto texto texto texto texto texto texto";
			// 
			// lbCodigo
			// 
			this.lbCodigo.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.lbCodigo.Location = new System.Drawing.Point(164, 4);
			this.lbCodigo.Name = "lbCodigo";
			this.lbCodigo.Size = new System.Drawing.Size(55, 20);
			this.lbCodigo.Text = "label4";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(34, 7);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(13, 20);
			this.label3.Text = "x";
			// 
			// lbQtde
			// 
			this.lbQtde.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.lbQtde.Location = new System.Drawing.Point(0, 4);
			this.lbQtde.Name = "lbQtde";
			this.lbQtde.Size = new System.Drawing.Size(33, 20);
			this.lbQtde.Text = "label3";
			// 
			// tbBarra
			// 
			this.tbBarra.Location = new System.Drawing.Point(57, 87);
			this.tbBarra.MaxLength = 20;
			this.tbBarra.Name = "tbBarra";
			this.tbBarra.Size = new System.Drawing.Size(148, 21);
			this.tbBarra.TabIndex = 2;
			this.tbBarra.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbBarra_KeyDown);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(3, 91);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 20);
			this.label2.Text = "Barra :";
			// 
			// listView1
			// 
			this.listView1.Columns.Add(this.columnHeader1);
			this.listView1.Columns.Add(this.columnHeader2);
			this.listView1.Columns.Add(this.columnHeader3);
			this.listView1.FullRowSelect = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.Location = new System.Drawing.Point(3, 114);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(229, 92);
			this.listView1.TabIndex = 0;
			this.listView1.TabStop = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Qtd";
			this.columnHeader1.Width = 44;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Código";
			this.columnHeader2.Width = 80;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Descrição";
			this.columnHeader3.Width = 200;
			// 
			// labelPref
			// 
			this.labelPref.Location = new System.Drawing.Point(61, 30);
			this.labelPref.Name = "labelPref";
			this.labelPref.Size = new System.Drawing.Size(146, 16);
			this.labelPref.Text = "1234";
			this.labelPref.Visible = false;
			// 
			// FPrefat
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelPref);
			this.Controls.Add(this.panelConfere);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.tbNumero);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "FPrefat";
			this.Text = "Conferência de Pré-Faturamento";
			this.panelConfere.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
