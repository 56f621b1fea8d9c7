/*
 * Drives the Sudoku window through its buttons in xunit tests, each opening a fresh form with
 * Obrir and disposing it at the end. Tests press btNou first to get a puzzle. They then type into
 * editable boxes found by PrimeraBuida and compare them with solution digits that Digit reads
 * through each box's Tag. Assertions read the form's Taula boxes and its puzzle and solution grids
 * directly, so button states and box contents are checked against the data the form holds.
 */
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SudokuWin;
using Xunit;

namespace Sudoku.Tests
{
	public class FormTests
	{
		/// <summary>
		/// Show followed by DoEvents lets the form create its controls and handle pending messages
		/// before a test clicks anything.
		/// </summary>
		static frmSudoku Obrir()
		{
			var f = new frmSudoku();
			f.Show();
			Application.DoEvents();
			return f;
		}

		static TextBox PrimeraBuida(frmSudoku f)
		{
			// Editable boxes are the blanks of the current puzzle; First throws if there are none,
			// so a puzzle must be loaded before calling this.
			return f.Taula.Cast<TextBox>().First(t => !t.ReadOnly);
		}

		static string Digit(frmSudoku f, TextBox t)
		{
			// The remainder of the Tag by 9 is the first index and the quotient is the second: Tag
			// 12 reads Solucio[3, 1].
			int n = (int) t.Tag;
			return f.sk.Solucio[n % 9, n / 9].ToString();
		}

		[Fact]
		public void Start_OpensWithTitleArtAndOnlyNeuEnabled()
		{
			using (var f = Obrir())
			{
				Assert.EndsWith("Sudoku", f.Text);
				Assert.NotNull(f.BackgroundImage);
				// The icon is read from the form's resources rather than from the shown form.
				Assert.IsType<Icon>(new ComponentResourceManager(typeof(frmSudoku)).GetObject("$this.Icon"));
				Assert.True(f.btNou.Enabled);
				Assert.False(f.btComprobar.Enabled);
				Assert.False(f.btSolucio.Enabled);
			}
		}

		[Fact]
		public void Neu_ShowsGivensReadOnlyAndReusesTheBoxes()
		{
			using (var f = Obrir())
			{
				f.btNou.PerformClick();
				Assert.True(f.btComprobar.Enabled);
				Assert.True(f.btSolucio.Enabled);
				for (int i = 0; i < 9; i++)
					for (int j = 0; j < 9; j++)
					{
						var t = f.Taula[i, j];
						Assert.Contains(t, f.Controls.Cast<Control>());
						bool donat = f.sk.Taula[i, j] != 0;
						Assert.Equal(donat ? f.sk.Solucio[i, j].ToString() : "", t.Text);
						Assert.Equal(donat, t.ReadOnly);
						if (donat) Assert.Equal(Color.Black, t.ForeColor);
					}
				Assert.Contains(f.Taula.Cast<TextBox>(), t => t.ReadOnly);
				Assert.Contains(f.Taula.Cast<TextBox>(), t => !t.ReadOnly);

				var primera = f.Taula[0, 0];
				string puzzle = f.sk.printSdk();
				int controls = f.Controls.Count;
				// A second click must reuse the same boxes and add no controls, while giving a
				// different puzzle text.
				f.btNou.PerformClick();
				Assert.Same(primera, f.Taula[0, 0]);
				Assert.Equal(controls, f.Controls.Count);
				Assert.NotEqual(puzzle, f.sk.printSdk());
			}
		}

		[Fact]
		public void Typing_KeepsADigitAndClearsAnythingElse()
		{
			using (var f = Obrir())
			{
				f.btNou.PerformClick();
				var t = PrimeraBuida(f);
				t.Text = "7";
				Assert.Equal("7", t.Text);
				t.Text = "x";
				Assert.Equal("", t.Text);
			}
		}

		[Fact]
		public void Prufen_MarksAWrongDigitRedAndCongratulatesWhenAllIsRight()
		{
			using (var f = Obrir())
			{
				f.btNou.PerformClick();
				var t = PrimeraBuida(f);
				// Typing 2 when the right digit is 1, and 1 otherwise, guarantees a wrong entry.
				t.Text = Digit(f, t) == "1" ? "2" : "1";
				f.btComprobar.PerformClick();
				Assert.Equal(Color.Red, t.ForeColor);

				foreach (var c in f.Taula.Cast<TextBox>().Where(c => !c.ReadOnly)) c.Text = Digit(f, c);
				Form missatge = null;
				// The timer ticks while the click is still running, finds the first open form
				// other than f, closes it and stops; if none appears, missatge stays null and the
				// assert fails.
				var timer = new Timer { Interval = 200 };
				timer.Tick += (s, e) =>
				{
					missatge = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o != f);
					if (missatge != null) { timer.Stop(); missatge.Close(); }
				};
				timer.Start();
				f.btComprobar.PerformClick();
				timer.Stop();
				Assert.NotNull(missatge);
			}
		}

		[Fact]
		public void Losung_FillsEveryEmptyCellWithItsSolution()
		{
			using (var f = Obrir())
			{
				f.btNou.PerformClick();
				f.btSolucio.PerformClick();
				Assert.All(f.Taula.Cast<TextBox>(), t => Assert.Equal(Digit(f, t), t.Text));
			}
		}

		[Fact]
		public void Reiniciar_ClearsTypedEntriesAndKeepsTheGivens()
		{
			using (var f = Obrir())
			{
				// Reset stays disabled until a puzzle exists.
				Assert.False(f.btReiniciar.Enabled);
				f.btNou.PerformClick();
				var t = PrimeraBuida(f);
				t.Text = Digit(f, t);
				f.btReiniciar.PerformClick();
				Assert.Equal("", t.Text);
				// Givens keep their solution digits after a reset.
				Assert.All(f.Taula.Cast<TextBox>().Where(c => c.ReadOnly), c => Assert.Equal(Digit(f, c), c.Text));
			}
		}
	}
}
