/*
 * Start menu that opens each screen as a modal dialog. Every button builds its form, hands it this
 * menu's one connection and operator name, and calls ShowDialog, so the menu waits until that
 * screen closes. FConfere and FVincula get start() first, FInventario gets LoadInventario(), and
 * FPrefat gets nothing before it is shown.
 */
using System;
using System.Windows.Forms;

namespace WelvaVan
{
	/// <summary>
	/// Start menu: one button per screen, each opened with the one connection and the operator.
	/// </summary>
	public class FMenu : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Button btnConfere;
		private System.Windows.Forms.Button btnVincula;
		private System.Windows.Forms.Button btnInventario;
		private System.Windows.Forms.Button btnPrefat;

		private WTSConn conn;
		private string username;

		public FMenu(WTSConn conn, string username)
		{
			// Kept for the menu's lifetime and passed to every screen, so all screens share this
			// one connection.
			this.conn = conn;
			this.username = username;
			InitializeComponent();
		}

		private void btnConfere_Click(object sender, EventArgs e)
		{
			FConfere f = new FConfere();
			f.conn = conn;
			f.username = username;
			f.start();
			f.ShowDialog();
		}

		private void btnVincula_Click(object sender, EventArgs e)
		{
			FVincula f = new FVincula();
			f.conn = conn;
			f.username = username;
			f.start();
			f.ShowDialog();
		}

		private void btnInventario_Click(object sender, EventArgs e)
		{
			FInventario f = new FInventario();
			f.conn = conn;
			f.username = username;
			// LoadInventario runs before ShowDialog, so any failure in it happens before the form
			// appears.
			f.LoadInventario();
			f.ShowDialog();
		}

		private void btnPrefat_Click(object sender, EventArgs e)
		{
			FPrefat f = new FPrefat();
			f.conn = conn;
			f.username = username;
			// Unlike the other three screens, this one gets no setup call before ShowDialog.
			f.ShowDialog();
		}

		private void menuItem1_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.btnConfere = new System.Windows.Forms.Button();
			this.btnVincula = new System.Windows.Forms.Button();
			this.btnInventario = new System.Windows.Forms.Button();
			this.btnPrefat = new System.Windows.Forms.Button();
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
			// btnConfere
			// 
			this.btnConfere.Location = new System.Drawing.Point(10, 30);
			this.btnConfere.Name = "btnConfere";
			this.btnConfere.Size = new System.Drawing.Size(220, 40);
			this.btnConfere.TabIndex = 0;
			this.btnConfere.Text = "Conferência de Embarque";
			this.btnConfere.Click += new System.EventHandler(this.btnConfere_Click);
			// 
			// btnVincula
			// 
			this.btnVincula.Location = new System.Drawing.Point(10, 80);
			this.btnVincula.Name = "btnVincula";
			this.btnVincula.Size = new System.Drawing.Size(220, 40);
			this.btnVincula.TabIndex = 1;
			this.btnVincula.Text = "Vincular Notas";
			this.btnVincula.Click += new System.EventHandler(this.btnVincula_Click);
			// 
			// btnInventario
			// 
			this.btnInventario.Location = new System.Drawing.Point(10, 130);
			this.btnInventario.Name = "btnInventario";
			this.btnInventario.Size = new System.Drawing.Size(220, 40);
			this.btnInventario.TabIndex = 2;
			this.btnInventario.Text = "Contagem de Estoque";
			this.btnInventario.Click += new System.EventHandler(this.btnInventario_Click);
			// 
			// btnPrefat
			// 
			this.btnPrefat.Location = new System.Drawing.Point(10, 180);
			this.btnPrefat.Name = "btnPrefat";
			this.btnPrefat.Size = new System.Drawing.Size(220, 40);
			this.btnPrefat.TabIndex = 3;
			this.btnPrefat.Text = "Conferência de Pré-Faturamento";
			this.btnPrefat.Click += new System.EventHandler(this.btnPrefat_Click);
			// 
			// FMenu
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.btnConfere);
			this.Controls.Add(this.btnVincula);
			this.Controls.Add(this.btnInventario);
			this.Controls.Add(this.btnPrefat);
			this.Menu = this.mainMenu1;
			this.Name = "FMenu";
			this.Text = "WelvaVan";
			this.ResumeLayout(false);
		}
	}
}
