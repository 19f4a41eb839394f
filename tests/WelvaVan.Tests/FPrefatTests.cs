/*
 * Drives the pre-billing check screen FPrefat against a seeded Ambiente database, calling its
 * private key and click handlers through Tela and then querying the tables the screen writes. Abre
 * loads a number, Le feeds one barcode or lot code, Pendentes snapshots the pending list, and
 * Grava saves through the volumes dialog. The tests call them in that order: load, read, save.
 * Each test opens its own Ambiente in a using block and checks both the screen state and the
 * stored rows.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WelvaVan.Tests
{
	public class FPrefatTests
	{
		/// <summary>
		/// Sets conn and username before Show, then types the number and presses Enter in tbNumero.
		/// That Enter alone loads the lot and marks it as being checked by this user, which the
		/// first test asserts before any read.
		/// </summary>
		static FPrefat Abre(Ambiente a, string numero)
		{
			FPrefat f = new FPrefat();
			f.conn = a.conn;
			f.username = "José";
			f.Show();
			Tela.Campo<TextBox>(f, "tbNumero").Text = numero;
			Tela.Tecla(f, "textBox1_KeyDown", Keys.Enter);
			return f;
		}

		/// <summary>
		/// Puts the code in tbBarra and presses Enter. The same handler takes item barcodes and,
		/// while in lot mode, lot codes.
		/// </summary>
		static void Le(FPrefat f, string texto)
		{
			Tela.Campo<TextBox>(f, "tbBarra").Text = texto;
			Tela.Tecla(f, "tbBarra_KeyDown", Keys.Enter);
		}

		/// <summary>
		/// Each entry is the pending quantity followed by the reference, so reading one of two
		/// CAM01 turns "2 CAM01" into "1 CAM01". It reads SubItems[1], so it is used only while the
		/// list shows items and not the lot codes it shows in lot mode.
		/// </summary>
		static string[] Pendentes(FPrefat f)
		{
			return Tela.Campo<ListView>(f, "listView1").Items.Cast<ListViewItem>()
				.Select(i => i.Text + " " + i.SubItems[1].Text).ToArray();
		}

		/// <summary>
		/// Gravar Conferência, giving FVolumes one volume of the first type.
		/// </summary>
		static void Grava(FPrefat f, string peso)
		{
			// Executa runs the save handler and hands its first modal form, FVolumes, to the
			// lambda. The lambda picks the first volume type, sets the weight, confirms, and
			// closes the dialog so that the modal call returns and saving can finish. Assert.Empty
			// requires that no message box appears along the way.
			Assert.Empty(Tela.Executa(() => Tela.Clique(f, "menuItem1_Click"), v =>
			{
				Tela.Campo<ComboBox>(v, "cbTipoVol").SelectedIndex = 0;
				Tela.Campo<TextBox>(v, "tbPeso").Text = peso;
				Tela.Clique(v, "button1_Click");
				v.Close();
			}));
		}

		[Fact]
		public void ChecksAndSaves()
		{
			using (Ambiente a = new Ambiente())
			{
				FPrefat f = Abre(a, "PF1001");
				Assert.Equal("T,José", a.Le("SELECT conferindo || ',' || userconferido FROM prefaturamentos WHERE prefaturamento = 1"));
				// The first pending line is also shown as the current code.
				Assert.Equal(new[] { "2 CAM01", "1 CAL02" }, Pendentes(f));
				Assert.Equal("CAM01", Tela.Campo<Label>(f, "lbCodigo").Text);

				Le(f, "7890000000101");
				Le(f, "7890000000201");
				// One read of each barcode lowers CAM01 from 2 to 1 and clears CAL02, and a
				// cleared line leaves the list.
				Assert.Equal(new[] { "1 CAM01" }, Pendentes(f));
				Le(f, "7890000000101");
				Grava(f, "1.5");

				// Each read is stored as its own row of quantity 1, so the two CAM01 reads give
				// two rows for product 10 rather than one row of 2.
				Assert.Equal("10,M,1;10,M,1;11,42,1", a.Le("SELECT produto || ',' || tamanho || ',' || quantidade" +
					" FROM prefaturamento_produtos WHERE prefaturamento = 1 ORDER BY produto"));
				Assert.Equal("1,1.5", a.Le("SELECT tipo_volume || ',' || peso FROM prefaturamento_caixas WHERE prefaturamento = 1"));
				// Saving sets conferencia and conferido, clears conferindo and keeps the user who
				// checked.
				Assert.Equal("T,T,F,José", a.Le("SELECT conferencia || ',' || conferido || ',' || conferindo || ',' || userconferido" +
					" FROM prefaturamentos WHERE prefaturamento = 1"));
				Assert.False(Tela.Campo<Panel>(f, "panelConfere").Visible);
				Assert.True(Tela.Campo<TextBox>(f, "tbNumero").Enabled);
			}
		}

		[Fact]
		public void UndoPutsAReadBack()
		{
			using (Ambiente a = new Ambiente())
			{
				FPrefat f = Abre(a, "PF1001");
				Le(f, "7890000000101");
				Le(f, "7890000000101");
				Assert.Equal(new[] { "1 CAL02" }, Pendentes(f));

				// pictureBox2 opens the list of reads made so far. Selecting the first and
				// confirming undoes it.
				Assert.Empty(Tela.Executa(() => Tela.Clique(f, "pictureBox2_Click"), d =>
				{
					Assert.Equal(new[] { "CAM01", "CAM01" }, Tela.Campo<ListView>(d, "lvItens").Items.Cast<ListViewItem>().Select(i => i.Text));
					Tela.Campo<ListView>(d, "lvItens").Items[0].Selected = true;
					Tela.Clique(d, "menuItem1_Click");
				}));
				// The undone line comes back in its original place ahead of CAL02, and can be read
				// again.
				Assert.Equal(new[] { "1 CAM01", "1 CAL02" }, Pendentes(f));
				Le(f, "7890000000101");
				Assert.Equal(new[] { "1 CAL02" }, Pendentes(f));
			}
		}

		[Fact]
		public void ReadsALotPickedFromTheList()
		{
			using (Ambiente a = new Ambiente())
			{
				FPrefat f = new FPrefat();
				f.conn = a.conn;
				f.username = "op";
				f.Show();
				// Without Abre, the lot is chosen in the picker that pictureBox1 opens. The second
				// of the three entries loads PF1002.
				Tela.Executa(() => Tela.Clique(f, "pictureBox1_Click"), d =>
				{
					ListView lv = Tela.Campo<ListView>(d, "lvPref");
					Assert.Equal(new[] { "PF1001", "PF1002", "PF1003" }, lv.Items.Cast<ListViewItem>().Select(i => i.Text));
					lv.Items[1].Selected = true;
					Tela.Clique(d, "menuItem1_Click");
				});
				Assert.Equal("PF1002", Tela.Campo<Label>(f, "labelPref").Text);
				Assert.Equal(new[] { "1 CAM01", "2 VIT03" }, Pendentes(f));

				// This barcode belongs to a VIT03 line that needs a lot, so the screen switches to
				// lot mode and lists the candidate lots. Only the following lot read counts the
				// unit.
				Le(f, "7890000000301");
				Assert.Equal("Lote:", Tela.Campo<Label>(f, "label2").Text);
				Assert.Equal(new[] { "L2301", "L2302" }, Tela.Campo<ListView>(f, "listView1").Items.Cast<ListViewItem>().Select(i => i.Text));
				Le(f, "L2302");
				Assert.Equal(new[] { "1 CAM01", "1 VIT03" }, Pendentes(f));
				Le(f, "7890000000301");
				Le(f, "L2301");
				Le(f, "7890000000102");
				Grava(f, "2");

				// This query has no WHERE, so the expected value is every stored row. The product
				// 10 row has an empty lot, while each VIT03 unit carries the lot read for it.
				Assert.Equal("10,;12,L2301;12,L2302", a.Le("SELECT produto || ',' || lote FROM prefaturamento_produtos ORDER BY produto, lote"));
			}
		}

		[Fact]
		public void ReadsOverSeveralLines()
		{
			using (Ambiente a = new Ambiente())
			{
				FPrefat f = Abre(a, "PF1003");
				Assert.Equal(new[] { "1 CAM01", "2 CAM01", "1 VIT03" }, Pendentes(f));
				// A pack of two spans both CAM01 lines; a second one, with one unit left, is refused whole.
				Le(f, "7890000000103");
				// The refusal reuses the message shown when no lot is left for a reference.
				Assert.Equal(new[] { "Atenção Nenhum lote encontrado para referencia" }, Tela.Executa(() => Le(f, "7890000000103")));
				Assert.Equal(new[] { "1 CAM01", "1 VIT03" }, Pendentes(f));
				// The VIT03 line to check comes after one already checked.
				Assert.Empty(Tela.Executa(() =>
				{
					Le(f, "7890000000101");
					Le(f, "7890000000301");
					Le(f, "L2301");
				}));
				Assert.Empty(Pendentes(f));
				// Undoing the VIT03 read reaches the line checked on loading, which has no batches.
				Assert.Empty(Tela.Executa(() => Tela.Clique(f, "pictureBox2_Click"), d =>
				{
					Tela.Campo<ListView>(d, "lvItens").Items[2].Selected = true;
					Tela.Clique(d, "menuItem1_Click");
				}));
				Assert.Equal(new[] { "1 VIT03" }, Pendentes(f));
				Le(f, "7890000000301");
				Le(f, "L2301");
				Grava(f, "1");

				// Three CAM01 units (two from the pack and one single read) and one VIT03 unit are
				// each stored as a row of quantity 1.
				Assert.Equal("10,1;10,1;10,1;12,1", a.Le("SELECT produto || ',' || quantidade FROM prefaturamento_produtos" +
					" WHERE prefaturamento = 3 ORDER BY produto, quantidade"));
			}
		}

		[Fact]
		public void RefusesAndCancels()
		{
			using (Ambiente a = new Ambiente())
			{
				FPrefat f = null;
				// The unknown number only raises a message. Abre still returns the form, and it is
				// replaced on the next line.
				Assert.Equal(new[] { "Atenção Prefaturamento não encontrado" }, Tela.Executa(() => f = Abre(a, "PF9999")));
				Tela.Executa(() => f = Abre(a, "PF1002"));
				// Messages follow the reads: an unknown barcode, then a lot that does not exist.
				// Escape leaves lot mode without a message. The first 102 read consumes the only
				// CAM01, the second finds nothing left, and saving is refused while VIT03 is still
				// pending.
				Assert.Equal(new[] { "Atenção Nenhum Item encontrado", "Atenção Lote não encontrado para referencia",
					"Atenção Nenhum lote encontrado para referencia", "Atenção Ainda existem itens para conferir" },
					Tela.Executa(() =>
					{
						Le(f, "999");
						Le(f, "7890000000301");
						Le(f, "L2399");
						Tela.Tecla(f, "tbBarra_KeyDown", Keys.Escape);
						Le(f, "7890000000102");
						Le(f, "7890000000102");
						Tela.Clique(f, "menuItem1_Click");
					}));

				// FVolumes is driven on its own here. Confirming without a weight is refused and
				// adds no box, so strCaixas stays empty.
				FVolumes v = new FVolumes();
				v.conn = a.conn;
				v.CarregaTipos(0);
				Tela.Campo<ComboBox>(v, "cbTipoVol").SelectedIndex = 0;
				Assert.Equal(new[] { "Atenção É necessário informar o peso do volume" }, Tela.Executa(() => Tela.Clique(v, "button1_Click")));
				Assert.Equal("", v.strCaixas());

				Tela.Clique(f, "menuItem2_Click");
				// menuItem2 cancels the check, clearing conferindo and the user; coalesce turns
				// the cleared null into an empty string.
				Assert.Equal("F,", a.Le("SELECT conferindo || ',' || coalesce(userconferido, '') FROM prefaturamentos WHERE prefaturamento = 2"));
				Assert.True(Tela.Campo<TextBox>(f, "tbNumero").Enabled);
			}
		}
	}
}
