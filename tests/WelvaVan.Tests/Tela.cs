using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace WelvaVan.Tests
{
	/// <summary>
	/// Drives a screen through its own private handlers and answers the modal boxes it opens.
	/// </summary>
	static class Tela
	{
		const BindingFlags Privado = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		public static T Campo<T>(object form, string nome)
		{
			return (T)form.GetType().GetField(nome, Privado).GetValue(form);
		}

		public static void Chama(object form, string handler, object args)
		{
			form.GetType().GetMethod(handler, Privado).Invoke(form, new object[] { form, args });
		}

		public static void Tecla(object form, string handler, Keys tecla)
		{
			Chama(form, handler, new KeyEventArgs(tecla));
		}

		public static void Clique(object form, string handler)
		{
			Chama(form, handler, EventArgs.Empty);
		}

		/// <summary>
		/// Runs acao; every MessageBox that it opens is read and closed, and each other modal form
		/// is handed, in turn, to the next of dialogos. Returns the boxes' texts.
		/// </summary>
		public static List<string> Executa(Action acao, params Action<Form>[] dialogos)
		{
			List<string> textos = new List<string>();
			List<Form> vistos = new List<Form>();
			int proximo = 0;
			Timer t = new Timer();
			t.Interval = 50;
			t.Tick += delegate
			{
				foreach (Form f in new List<Form>(ToList(Application.OpenForms)))
				{
					if (f.GetType().Name == "MessageBoxForm")
					{
						textos.Add((string)f.GetType().GetField("msgbox_text", Privado).GetValue(f));
						f.Close();
					}
					else if (f.Modal && !vistos.Contains(f) && proximo < dialogos.Length)
					{
						vistos.Add(f);
						dialogos[proximo++](f);
					}
				}
			};
			t.Start();
			try
			{
				acao();
			}
			finally
			{
				t.Dispose();
			}
			return textos;
		}

		static IEnumerable<Form> ToList(FormCollection forms)
		{
			foreach (Form f in forms)
				yield return f;
		}
	}
}
