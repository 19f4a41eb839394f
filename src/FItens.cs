/*
 * Shows a list of checked reads with code, lot and description columns, and hands back the one
 * picked through public fields. AddItem fills rows, each keeping its product number in Tag. When
 * the form closes, selCodigo, selLote and selProduto hold the picked row.
 */
using System;
using System.Windows.Forms;

namespace WelvaVan
{
	/// <summary>
	/// Lists the reads already checked; the one chosen to undo is handed back in selCodigo,
	/// selProduto and selLote, and selCodigo is "" when the form is left without a choice.
	/// </summary>
	public class FItens : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.ListView lvItens;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;

		public string selCodigo = "";
		public int selProduto;
		public string selLote = "";

		public FItens()
		{
			InitializeComponent();
		}

		public void AddItem(int produto, string codigo, string lote, string descricao)
		{
			ListViewItem li = new ListViewItem(codigo);
			li.SubItems.Add(lote);
			li.SubItems.Add(descricao);
			// Stored as a boxed int, because menuItem1_Click unboxes it with an (int) cast and
			// would throw on any other type.
			li.Tag = produto;
			lvItens.Items.Add(li);
		}

		private void menuItem1_Click(object sender, EventArgs e)
		{
			// With no row selected the click does nothing and the form stays open.
			if (lvItens.SelectedIndices.Count > 0)
			{
				ListViewItem li = lvItens.Items[lvItens.SelectedIndices[0]];
				selCodigo = li.Text;
				// SubItems[0] is the item's own text, the code, so index 1 is the lot column.
				selLote = li.SubItems[1].Text;
				selProduto = (int)li.Tag;
				Close();
			}
		}

		private void menuItem2_Click(object sender, EventArgs e)
		{
			// Only selCodigo is cleared, so selProduto and selLote may still hold an earlier
			// choice; callers must test selCodigo.
			selCodigo = "";
			Close();
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.lvItens = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Estornar";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Cancelar";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// lvItens
			// 
			this.lvItens.Columns.Add(this.columnHeader1);
			this.lvItens.Columns.Add(this.columnHeader2);
			this.lvItens.Columns.Add(this.columnHeader3);
			this.lvItens.FullRowSelect = true;
			this.lvItens.Location = new System.Drawing.Point(3, 3);
			this.lvItens.Name = "lvItens";
			this.lvItens.Size = new System.Drawing.Size(234, 262);
			this.lvItens.TabIndex = 0;
			this.lvItens.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Código";
			this.columnHeader1.Width = 70;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Lote";
			this.columnHeader2.Width = 70;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Descrição";
			this.columnHeader3.Width = 200;
			// 
			// FItens
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lvItens);
			this.Menu = this.mainMenu1;
			this.Name = "FItens";
			this.Text = "Itens Conferidos";
			this.ResumeLayout(false);
		}
	}
}
