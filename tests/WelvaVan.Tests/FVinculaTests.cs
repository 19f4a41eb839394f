/*
 * Drives the shipment-linking screen FVincula against Ambiente: start fills its lists, codes typed
 * into tbNFe add notes to lvNotas, and the save menu writes embarques and embarque_itens. The
 * first tab builds a new shipment from a chosen branch and carrier, and the second loads an
 * existing shipment from cbEmbarque and adds to it.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WelvaVan.Tests
{
	public class FVinculaTests
	{
		const string Chave = "352612000000000000005500100000000000000001";

		/// <summary>
		/// start runs before Show and fills the branch and carrier combos that the tests select
		/// from.
		/// </summary>
		static FVincula Abre(Ambiente a)
		{
			FVincula f = new FVincula();
			f.conn = a.conn;
			f.start();
			f.Show();
			return f;
		}

		/// <summary>
		/// Enter arrives here as a KeyPress with '\r', not as a KeyDown as on FPrefat.
		/// </summary>
		static void Le(FVincula f, string texto)
		{
			Tela.Campo<TextBox>(f, "tbNFe").Text = texto;
			Tela.Chama(f, "textBox1_KeyPress", new KeyPressEventArgs('\r'));
		}

		static string[] Notas(FVincula f)
		{
			return Tela.Campo<ListView>(f, "lvNotas").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		[Fact]
		public void CreatesANewShipment()
		{
			using (Ambiente a = new Ambiente())
			{
				FVincula f = Abre(a);
				ComboBox cbFilial = Tela.Campo<ComboBox>(f, "cbFilial");
				Assert.Equal(new[] { "001 Matriz", "002 Filial Sul" }, cbFilial.Items.Cast<string>());
				cbFilial.SelectedIndex = 0;
				Tela.Campo<ComboBox>(f, "cbTransp").SelectedIndex = 1;
				Le(f, Chave + "04");
				Le(f, "SA000000105BR");
				Le(f, Chave + "05");
				// The key ending in 05 and the code SA000000105BR both resolve to note 000105, so
				// the list holds it twice until the third entry is removed below.
				Assert.Equal(new[] { "000104", "000105", "000105" }, Notas(f));
				Assert.Equal("PV1005", Tela.Campo<ListView>(f, "lvNotas").Items[0].SubItems[1].Text);

				ListViewItem ultimo = Tela.Campo<ListView>(f, "lvNotas").Items[2];
				ultimo.Selected = true;
				ultimo.Focused = true;
				Tela.Clique(f, "btnExclui_Click");
				Assert.Empty(Tela.Executa(() => Tela.Clique(f, "menuItem1_Click")));

				// The new shipment gets number 4 with a ten-digit code. Carrier index 1 is stored
				// as 2 and branch index 0 as 1, and each note is stored once.
				Assert.Equal("0000000004,2,0,1", a.Le("SELECT cod_embarque || ',' || transportadora || ',' || status || ',' || filial" +
					" FROM embarques WHERE embarque = 4"));
				Assert.Equal("104;105", a.Le("SELECT origem FROM embarque_itens WHERE embarque = 4 ORDER BY origem"));
				// After saving, the notes are cleared and the branch is deselected, while its
				// items stay loaded.
				Assert.Empty(Notas(f));
				Assert.Equal(-1, cbFilial.SelectedIndex);
				Assert.Equal(2, cbFilial.Items.Count);

				Tela.Campo<TabControl>(f, "tabControl1").SelectedIndex = 1;
				Assert.Equal(new[] { "0000000001", "0000000002", "0000000004" }, Tela.Campo<ComboBox>(f, "cbEmbarque").Items.Cast<string>());
			}
		}

		[Fact]
		public void AddsToAnExistingShipment()
		{
			using (Ambiente a = new Ambiente())
			{
				FVincula f = Abre(a);
				TabControl tab = Tela.Campo<TabControl>(f, "tabControl1");
				tab.SelectedIndex = 1;
				// Selecting a shipment loads the notes it already holds.
				Tela.Campo<ComboBox>(f, "cbEmbarque").SelectedIndex = 0;
				Assert.Equal(new[] { "000101", "000102" }, Notas(f));
				Le(f, "SA000000104BR");
				Assert.Empty(Tela.Executa(() => Tela.Clique(f, "menuItem1_Click")));

				Assert.Equal("101;102;104", a.Le("SELECT origem FROM embarque_itens WHERE embarque = 1 ORDER BY origem"));
				Assert.Equal("0000000001,1,0", a.Le("SELECT cod_embarque || ',' || transportadora || ',' || status FROM embarques WHERE embarque = 1"));
				// Saving returns the screen to the first tab.
				Assert.Equal(0, tab.SelectedIndex);
			}
		}

		[Fact]
		public void RefusesKeys()
		{
			using (Ambiente a = new Ambiente())
			{
				FVincula f = Abre(a);
				Tela.Campo<ComboBox>(f, "cbFilial").SelectedIndex = 0;
				Tela.Campo<ComboBox>(f, "cbTransp").SelectedIndex = 0;
				Le(f, Chave + "04");
				// Messages follow the reads: trailing text after the key, an unknown code, note
				// 103 already in another shipment, and 104 already in this one. None of them adds
				// to the list.
				Assert.Equal(new[] { "Atenção Nota não encontrada", "Atenção Nota não encontrada",
					"Atenção Nota já lançada em outro embarque", "Atenção Nota já lançada neste embarque" },
					Tela.Executa(() =>
					{
						Le(f, Chave + "04|x");
						Le(f, "XYZ");
						Le(f, Chave + "03");
						Le(f, Chave + "04");
					}));
				Assert.Equal(new[] { "000104" }, Notas(f));
			}
		}
	}
}
