#pragma warning disable 1591

namespace WelvaVan
{
    partial class FVincula
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Name = "FVincula";
            this.Text = "Vincular Notas ao Embarque";

			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			this.menuItem1.Text = "Executar";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			this.menuItem2.Text = "Cancelar";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);

        	this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.cbTransp = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cbFilial = new System.Windows.Forms.ComboBox();
			this.lbTransp = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cbEmbarque = new System.Windows.Forms.ComboBox();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.SuspendLayout();
			this.tabControl1.Controls.Add(this.tabPage1); 
			this.tabControl1.Controls.Add(this.tabPage2); 
			this.tabControl1.Location = new System.Drawing.Point(0, 28);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(240, 85);
			this.tabControl1.TabIndex = 0;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			this.tabPage1.Controls.Add(this.cbTransp);
			this.tabPage1.Controls.Add(this.label2);
			this.tabPage1.Controls.Add(this.label1);
			this.tabPage1.Controls.Add(this.cbFilial);
			this.tabPage1.Location = new System.Drawing.Point(4, 25);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(232, 56);
			this.tabPage1.Text = "Novo Embarque";
			this.cbTransp.Location = new System.Drawing.Point(66, 31);
			this.cbTransp.Name = "cbTransp";
			this.cbTransp.Size = new System.Drawing.Size(162, 23);
			this.cbTransp.TabIndex = 4;
			this.cbTransp.SelectedIndexChanged += new System.EventHandler(this.cbTransp_SelectedIndexChanged);
			this.label2.Location = new System.Drawing.Point(3, 38);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(58, 20);
			this.label2.Text = "Transp.";
			this.label1.Location = new System.Drawing.Point(4, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(30, 20);
			this.label1.Text = "Filial";
			this.cbFilial.Location = new System.Drawing.Point(67, 2);
			this.cbFilial.Name = "cbFilial";
			this.cbFilial.Size = new System.Drawing.Size(162, 23);
			this.cbFilial.TabIndex = 0;
			this.cbFilial.SelectedIndexChanged += new System.EventHandler(this.cbFilial_SelectedIndexChanged);
 
			this.tabPage2.Controls.Add(this.lbTransp);
			this.tabPage2.Controls.Add(this.label3);
			this.tabPage2.Controls.Add(this.cbEmbarque);
			this.tabPage2.Location = new System.Drawing.Point(4, 25);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(232, 56);
			this.tabPage2.Text = "Embarque Existente";
			this.lbTransp.Location = new System.Drawing.Point(7, 32);
			this.lbTransp.Name = "lbTransp";
			this.lbTransp.Size = new System.Drawing.Size(225, 31);
			this.lbTransp.Text = "Embarque";
			this.label3.Location = new System.Drawing.Point(8, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 20);
			this.label3.Text = "Embarque";
			this.cbEmbarque.Location = new System.Drawing.Point(86, 7);
			this.cbEmbarque.Name = "cbEmbarque";
			this.cbEmbarque.Size = new System.Drawing.Size(147, 23);
			this.cbEmbarque.TabIndex = 5;
			this.cbEmbarque.SelectedIndexChanged += new System.EventHandler(this.cbEmbarque_SelectedIndexChanged);


        	this.tbNFe = new System.Windows.Forms.TextBox();
            this.tbNFe.Location = new System.Drawing.Point(5, 115);
            this.tbNFe.MaxLength = 44;
            this.tbNFe.Name = "tbNFe";
            this.tbNFe.Size = new System.Drawing.Size(232, 23);
            this.tbNFe.TabIndex = 1;
			this.tbNFe.Visible = false;
            this.tbNFe.WordWrap = false;
            this.tbNFe.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);

			this.lvNotas = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.lvNotas.Columns.Add(this.columnHeader1);
            this.lvNotas.Columns.Add(this.columnHeader2);
			this.lvNotas.FullRowSelect = true;
			System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
            item.Text = "1234567";
            item.SubItems.Add("IK-456789012345");
			this.lvNotas.Items.Add(item);
			this.lvNotas.Location = new System.Drawing.Point(7, 140);
            this.lvNotas.Name = "lvNotas";
            this.lvNotas.Size = new System.Drawing.Size(229, 103);
            this.lvNotas.TabIndex = 2;
            this.lvNotas.View = System.Windows.Forms.View.Details;
			this.lvNotas.Visible = false;
			this.columnHeader1.Text = "Nota";
			this.columnHeader1.Width = 64;
			this.columnHeader2.Text = "Pedido";
			this.columnHeader2.Width = 130;

			this.btnExclui = new System.Windows.Forms.Button();
			this.btnExclui.Location = new System.Drawing.Point(165, 245);
            this.btnExclui.Name = "btnExclui";
            this.btnExclui.Size = new System.Drawing.Size(72, 20);
            this.btnExclui.TabIndex = 3;
            this.btnExclui.Text = "Exclui";
			this.btnExclui.Visible = false;
            this.btnExclui.Click += new System.EventHandler(this.btnExclui_Click);

			this.Controls.Add(this.btnExclui);
            this.Controls.Add(this.lvNotas);
            this.Controls.Add(this.tbNFe);
			this.Controls.Add(this.tabControl1);

			this.Menu = mainMenu1;
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.ResumeLayout(false);
        }

        #endregion

	private System.Windows.Forms.MainMenu mainMenu1;
	private System.Windows.Forms.TabControl tabControl1;
	private System.Windows.Forms.TabPage tabPage1;
	private System.Windows.Forms.ComboBox cbTransp;
	private System.Windows.Forms.Label label2;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.ComboBox cbFilial;
	private System.Windows.Forms.TabPage tabPage2;
	private System.Windows.Forms.Label label3;
	private System.Windows.Forms.ComboBox cbEmbarque;
	private System.Windows.Forms.Label lbTransp;

    private System.Windows.Forms.TextBox tbNFe;
    private System.Windows.Forms.ListView lvNotas;
    private System.Windows.Forms.Button btnExclui;
	private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;
	private System.Windows.Forms.MenuItem menuItem1;
	private System.Windows.Forms.MenuItem menuItem2;
    }
}

#pragma warning restore 1591
