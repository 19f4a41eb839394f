/*
 * Lists the pre-invoices still open for checking and returns the number the user picks. conn must
 * be set and ListaPF called before the form is shown. ListaPF fills the list from a passthrough
 * query. "Selecionar", or activating a row, copies the row's number into numero and closes the
 * form. "Cancelar" closes it with numero set to "".
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace WelvaVan
{
	/// <summary>
	/// Lists the pre-invoices open for checking; numero holds the one chosen, or "" when the form
	/// is left without a choice.
	/// </summary>
	public class FListaPF : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.ListView lvPref;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;

		public WTSConn conn;
		public string numero = "";

		public FListaPF()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Loads the pre-invoices neither checked nor being checked; false, after the message, when
		/// there is none to choose.
		/// </summary>
		public bool ListaPF()
		{
			try
			{
				// The query skips rows whose conferido or conferindo flag is 'T'; coalesce makes a
				// NULL flag count as 'F', so such rows are listed.
				DataSet ds = conn.ExecuteCMD("wtssystem.direct.passthrough", "script|datasource",
					"SELECT numero, data, cliente FROM prefaturamentos " +
					" WHERE coalesce(conferido,'F') <> 'T' and coalesce(conferindo,'F') <> 'T'" +
					" ORDER BY numero|MILLENIUM",
					"numero|data|cliente");
				lvPref.Items.Clear();
				foreach (DataTable tab in ds.Tables)
				{
					foreach (DataRow row in tab.Rows)
					{
						// "as string" gives null instead of throwing when a column value is not a
						// string.
						ListViewItem li = new ListViewItem(row["numero"] as string);
						li.SubItems.Add(row["data"] as string);
						li.SubItems.Add(row["cliente"] as string);
						lvPref.Items.Add(li);
					}
				}
				// An empty result is thrown into the same catch as a failed query, so both show
				// one message and return false.
				if (lvPref.Items.Count == 0)
					throw new WTSError("Nenhum prefaturamento para conferir");
				return true;
			}
			catch (Exception es)
			{
				MessageBox.Show("Atenção " + es.Message);
				return false;
			}
		}

		private void menuItem1_Click(object sender, EventArgs e)
		{
			if (lvPref.SelectedIndices.Count > 0)
			{
				// The first column is the number, so numero gets the row's Text. ItemActivate is
				// wired to this same handler.
				numero = lvPref.Items[lvPref.SelectedIndices[0]].Text;
				Close();
			}
		}

		private void menuItem2_Click(object sender, EventArgs e)
		{
			numero = "";
			Close();
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.lvPref = new System.Windows.Forms.ListView();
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
			this.menuItem1.Text = "Selecionar";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Cancelar";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// lvPref
			// 
			this.lvPref.Columns.Add(this.columnHeader1);
			this.lvPref.Columns.Add(this.columnHeader2);
			this.lvPref.Columns.Add(this.columnHeader3);
			this.lvPref.FullRowSelect = true;
			this.lvPref.Location = new System.Drawing.Point(3, 3);
			this.lvPref.Name = "lvPref";
			this.lvPref.Size = new System.Drawing.Size(234, 262);
			this.lvPref.TabIndex = 0;
			this.lvPref.View = System.Windows.Forms.View.Details;
			this.lvPref.ItemActivate += new System.EventHandler(this.menuItem1_Click);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Número";
			this.columnHeader1.Width = 70;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Data";
			this.columnHeader2.Width = 70;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Cliente";
			this.columnHeader3.Width = 150;
			// 
			// FListaPF
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lvPref);
			this.Menu = this.mainMenu1;
			this.Name = "FListaPF";
			this.Text = "Prefaturamentos";
			this.ResumeLayout(false);
		}
	}
}
