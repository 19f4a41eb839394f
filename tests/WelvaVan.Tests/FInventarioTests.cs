/*
 * Runs stock counts against a fresh server and database. Abre loads the inventories and shows the
 * form. Le types into the barcode box and sends it a key. The first test covers these reads: a
 * plain product, one with a typed quantity, a lot-controlled product, a cancelled lot prompt and
 * an unknown code. It then switches inventory and compares the saved rows. The second test checks
 * that leaving the screen keeps the chosen inventory for the next opening.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WelvaVan.Tests
{
	public class FInventarioTests
	{
		static FInventario Abre(Ambiente a)
		{
			FInventario f = new FInventario();
			f.conn = a.conn;
			f.LoadInventario();
			f.Show();
			return f;
		}

		static void Le(FInventario f, string texto, Keys tecla = Keys.Enter)
		{
			Tela.Campo<TextBox>(f, "tbBarra").Text = texto;
			Tela.Tecla(f, "tbBarra_KeyDown", tecla);
		}

		[Fact]
		public void CountsStockEndToEnd()
		{
			using (Ambiente a = new Ambiente())
			{
				FInventario f = Abre(a);
				ComboBox cb = Tela.Campo<ComboBox>(f, "cbInventarios");
				TextBox tbBarra = Tela.Campo<TextBox>(f, "tbBarra");
				Assert.Equal(new[] { "Inventario Matriz 2026", "Inventario Filial Sul 2026" }, cb.Items.Cast<string>());
				Assert.Equal(-1, cb.SelectedIndex);
				// No inventory is selected at first, so the barcode box is hidden.
				Assert.False(tbBarra.Visible);

				cb.SelectedIndex = 0;
				Assert.True(tbBarra.Visible);
				// Choosing an inventory shows the box, but it stays disabled until tbDocto has
				// text.
				Assert.False(tbBarra.Enabled);
				Tela.Campo<TextBox>(f, "tbDocto").Text = "DOC1";
				Assert.True(tbBarra.Enabled);

				Le(f, "7890000000101");
				Tela.Clique(f, "label3_Click");
				// After the label click, "3" is taken as the quantity for the next read. The row
				// for 7890000000201 below has quantity 3, and the label goes back to "Quantidade =
				// 1".
				Le(f, "3");
				Le(f, "7890000000201");
				Assert.Equal("Quantidade = 1", Tela.Campo<LinkLabel>(f, "label3").Text);

				Label label2 = Tela.Campo<Label>(f, "label2");
				Le(f, "7890000000301");
				Assert.Equal("Informe o Lote do Produto", label2.Text);
				Assert.Equal("VIT03 - Vitamina C 500mg", Tela.Campo<Label>(f, "label4").Text);
				Assert.Equal("Sem cor", Tela.Campo<Label>(f, "label5").Text);
				Assert.Equal("UN", Tela.Campo<Label>(f, "label6").Text);
				// Escape with empty text leaves the lot prompt without saving a row.
				Le(f, "", Keys.Escape);
				Assert.Equal("Barra do Produto", label2.Text);
				Le(f, "7890000000301");
				// A lot typed as "l2301" is saved as "L2301".
				Le(f, "l2301");
				Assert.Equal("Barra do Produto", label2.Text);
				// A grouping whose CAL02 row comes before the lot-controlled VIT03 row.
				Le(f, "7890000000900");
				// Only the VIT03 row gets lot L2302; the CAL02 row before it is saved with an
				// empty lot.
				Le(f, "l2302");

				Assert.Equal(new[] { "Atenção Produto não encontrado" }, Tela.Executa(() => Le(f, "999")));

				cb.SelectedIndex = 1;
				Le(f, "7890000000102");
				Le(f, "7890000000102");
				Le(f, "7890000000102");
				Assert.Equal(6, Tela.Campo<ListView>(f, "lvProds").Items.Count);

				// Every read adds its own row, so the three reads of 7890000000102 give three rows
				// of quantity 1 under inventory 2, filial 2.
				Assert.Equal("DOC1,1,1,10,M,1,;DOC1,1,1,11,42,3,;DOC1,1,1,12,UN,1,L2301;DOC1,1,1,11,42,1,;DOC1,1,1,12,UN,1,L2302;" +
					"DOC1,2,2,10,G,1,;DOC1,2,2,10,G,1,;DOC1,2,2,10,G,1,",
					a.Le("SELECT documento || ',' || inventario || ',' || filial || ',' || produto || ',' || tamanho || ','" +
						" || quantidade || ',' || lote FROM inventario_produtos ORDER BY rowid"));
			}
		}

		[Fact]
		public void SairSavesTheInventoryForTheNextStart()
		{
			using (Ambiente a = new Ambiente())
			{
				FInventario f = Abre(a);
				Tela.Campo<ComboBox>(f, "cbInventarios").SelectedIndex = 1;
				// Closing through menuItem1 saves the chosen inventory, so the next Abre selects
				// index 1 again and shows tbDocto.
				Tela.Clique(f, "menuItem1_Click");

				f = Abre(a);
				Assert.Equal(1, Tela.Campo<ComboBox>(f, "cbInventarios").SelectedIndex);
				Assert.True(Tela.Campo<TextBox>(f, "tbDocto").Visible);
			}
		}
	}
}
