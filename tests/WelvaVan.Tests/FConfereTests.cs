/*
 * Runs a shipment check against a fresh server and database. The test picks the first shipment and
 * checks its notes, carrier and order codes. Next it reads a code that is not in the shipment and
 * tries to finish early. Then it reads both notes and finishes, which updates the shipment's
 * status.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WelvaVan.Tests
{
	public class FConfereTests
	{
		[Fact]
		public void ChecksAShipmentEndToEnd()
		{
			using (Ambiente a = new Ambiente())
			{
				FConfere f = new FConfere();
				f.conn = a.conn;
				f.start();
				ComboBox cb = Tela.Campo<ComboBox>(f, "cbEmbarque");
				// Only two shipments are offered, in code order.
				Assert.Equal(new[] { "0000000001", "0000000002" }, cb.Items.Cast<string>());
				cb.SelectedIndex = 0;
				ListView lv = Tela.Campo<ListView>(f, "lvNotas");
				Assert.Equal(new[] { "000101", "000102" }, lv.Items.Cast<ListViewItem>().Select(i => i.Text));
				Assert.Equal("PV1001,PV1002", lv.Items[0].SubItems[1].Text);
				Assert.Equal("Rapido Norte", Tela.Campo<Label>(f, "lbTransp").Text);

				TextBox tb = Tela.Campo<TextBox>(f, "tbNFe");
				// '\r' is the Enter character that the handler reacts to.
				KeyPressEventArgs enter = new KeyPressEventArgs('\r');
				tb.Text = "SA000000103BR";
				// The read is expected to produce exactly this one message and leave the list
				// unchanged.
				Assert.Equal(new[] { "Atenção Nota ou objeto não encontrada neste embarque" },
					Tela.Executa(() => Tela.Chama(f, "textBox1_KeyPress", enter)));
				Assert.Equal(new[] { "Atenção Ainda existem notas sem conferir neste embarque" },
					Tela.Executa(() => Tela.Clique(f, "menuItem1_Click")));

				// A lower-case code and a 44-digit key are read in turn, and together they empty
				// the notes list.
				tb.Text = "sa000000101br";
				Tela.Chama(f, "textBox1_KeyPress", enter);
				tb.Text = "35261200000000000000550010000000000000000102";
				Tela.Chama(f, "textBox1_KeyPress", enter);
				Assert.Empty(lv.Items);

				// Finishing now produces no message, sets shipment 1 to status 2 and drops it from
				// the combo.
				Assert.Empty(Tela.Executa(() => Tela.Clique(f, "menuItem1_Click")));
				Assert.Equal("2", a.Le("SELECT status FROM embarques WHERE embarque = 1"));
				Assert.Equal(new[] { "0000000002" }, cb.Items.Cast<string>());
			}
		}
	}
}
