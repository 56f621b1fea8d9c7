/*
 * Windows Forms front end: a 9x9 grid of one-character text boxes and four buttons driving one
 * TSudoku instance. New draws seeds until FerRandom yields a grid that ValidarSol accepts, lets
 * GenSk1 blank cells, and shows the puzzle through PosaSudoku. Check compares every box with
 * sk.Solucio and marks wrong ones red; Solution and Restart redraw from sk with or without solved
 * values. The boxes are created on the first New, and the other three buttons stay disabled until
 * then.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace SudokuWin
{
	public class frmSudoku : Form
	{
		public Button btNou;
		public Button btComprobar;
		public Button btReiniciar;
		public Button btSolucio;

		public Label  lb;

		/// <summary>
		/// PX/PY are the grid origin; TX/TY are overwritten below to become the button size.
		/// </summary>
		public int PX;
		public int PY;
		public int TX;
		public int TY;

		public Sudoku.TSudoku sk;
		/// <summary>
		/// Indexed [x, y] like sk.Taula; null until paintFields runs.
		/// </summary>
		public TextBox[,] Taula = new TextBox[9, 9];
		public Font f = new Font("Arial", 16F, FontStyle.Bold);

        public frmSudoku()
		{
			InitializeComponent();
			Width = 490;
			Height = 410;
			Text = "DORTELIO Sudoku";
			int x, y;
			var resources = new ComponentResourceManager(typeof (frmSudoku));
			Icon = (Icon) resources.GetObject("$this.Icon");
			PX = 30;
			PY = 30;
			TX = 30;
			TY = 30;

			TX = 88;
			TY = 30;

			btNou = new Button();
			btNou.Size = new Size(TX, TY);
			x = PX;
			// Buttons sit 20 px below the nine 30 px rows: y = 30 + 270 + 20 = 320, and each next
			// one shifts by 88 + 2, so x = 30, 120, 210, 300.
			y = PY + 9 * TY + 20;
			btNou.Location = new Point(x, y);
			btNou.Text = Textos.textos.sNou;
			Controls.Add(btNou);
			btNou.Click += btNou_Click;

			btComprobar = new Button();
			btComprobar.Size = new Size(TX, TY);
			x = PX + TX + 2;
			btComprobar.Location = new Point(x, y);
			btComprobar.Text = Textos.textos.sComprovar;
			btComprobar.Enabled = false;
			Controls.Add(btComprobar);
			btComprobar.Click += btComprobar_Click;

			btSolucio = new Button();
			btSolucio.Size = new Size(TX, TY);
			x = PX + TX * 2 + 4;
			btSolucio.Location = new Point(x, y);
			btSolucio.Text = Textos.textos.sSolucio;
			btSolucio.Enabled = false;
			Controls.Add(btSolucio);
			btSolucio.Click += btSolucio_Click;

			btReiniciar = new Button();
			btReiniciar.Size = new Size(TX, TY);
			x = PX + TX * 3 + 6;
			btReiniciar.Location = new Point(x, y);
			btReiniciar.Text = Textos.textos.sReiniciar;
			btReiniciar.Enabled = false;
			Controls.Add(btReiniciar);
			btReiniciar.Click += btReiniciar_Click;

			sk = new Sudoku.TSudoku();

			bor();
		}

		/// <summary>
		/// The Taula[0, 0] null check makes every call after the first do nothing.
		/// </summary>
		private void paintFields(int TX, int TY, int PX, int PY, Font f)
		{
			if (Taula[0, 0] == null)
			{
				for (int i = 0; i < 9; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						Taula[i, j] = new TextBox();
						Taula[i, j].Size = new Size(TX, TY);
						Taula[i, j].Font = f;
						// Columns overlap by 1 px and each box adds a 3 px gap, e.g. i = 4 gives
						// 30 + 120 + 3 - 4 = 149; rows only add the gap, so j = 4 gives 153.
						int x = PX + i * TX + (i / 3) * 3-i;
						int y = PY + j * TY + (j / 3) * 3;
						Taula[i, j].Location = new Point(x, y);
						Taula[i, j].BorderStyle = BorderStyle.FixedSingle;
						Taula[i, j].TextAlign = HorizontalAlignment.Center;
						Taula[i, j].TextChanged += Taula_TextChanged;
						// i + j * 9 matches the index ValidarSol and Validar return.
						Taula[i, j].Tag = i + j * 9;
						Taula[i, j].MaxLength = 1;
						Controls.Add(Taula[i, j]);
					}
				}
			}
		}

		private void bor()
		{
			var button1 = new Button();
			button1.Size = new Size(60, 20);
			button1.Location = new Point(0, 0);
			button1.Text = "BOR";
			button1.Click += bt_Click;
		}

		/// <summary>
		/// Text that short.Parse rejects is wiped, so a box keeps only a digit, '0' included; any
		/// edit resets the colour to green, clearing a red mark.
		/// </summary>
		private void Taula_TextChanged(object sender, EventArgs e)
		{
			var txt = (TextBox) sender;

			try
			{
				short.Parse(txt.Text);
			}
			catch (Exception)
			{
				txt.Text = "";
			}

			txt.ForeColor = Color.Green;
		}

		/// <summary>
		/// An empty box also mismatches its solution value. The message appears only when all 81
		/// boxes match, and boxes already red stay red.
		/// </summary>
		private void checkAllFields()
		{
			bool ret = true;
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					if (Taula[i, j].Text.Trim() != sk.Solucio[i, j].ToString())
					{
						Taula[i, j].ForeColor = Color.Red;
						ret = false;
					}

					if (string.IsNullOrEmpty(Taula[i, j].Text.Trim()))
					{
						ret = false;
					}
				}
			}


			if (ret) MessageBox.Show("Gratuliere, alles richtig!");
		}

		private void clickPelmetor_Click(object sender, EventArgs e)
		{
			Process.Start("http://sudoku.pelmetor.com");
		}

		private void EnterPelmetor_Enter(object sender, EventArgs e)
		{
			lb.ForeColor = Color.Red;
		}

		private void LeavePelmetor_Leave(object sender, EventArgs e)
		{
			lb.ForeColor = Color.Black;
		}

		private void bt_Click(object sender, EventArgs e)
		{
			Taula[0, 0].Text = Width.ToString();
			Taula[1, 0].Text = Height.ToString();
		}

        private void btNou_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			// Any exception is discarded; finally restores the cursor.
			try
			{
				bool sol = false;
				var rand = new Random();

				paintFields(30, 30, 30, 30, f);

				// Each try uses a fresh seed in 0..65535, repeating while FerRandom leaves a cell
				// ValidarSol rejects.
				while (!sol)
				{
					sk.RandomNum = rand.Next(65536);
					sk.IniSudoku();
					sk.FerRandom();
					sol = sk.ValidarSol() == -1;
				}

				// Blanks cells of sk.Taula while hidden-single deduction still solves it.
				sk.GenSk1();

				PosaSudoku(false);

				btComprobar.Enabled = true;
				btSolucio.Enabled = true;
				btReiniciar.Enabled = true;
			}
			catch (Exception)
			{
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

        /// <summary>
        /// Nonzero sk.Taula cells are givens, black and read-only; the rest are editable and green,
        /// blank or filled from sk.Solucio when Solucio is true.
        /// </summary>
        private void PosaSudoku(bool Solucio)
		{
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					if (sk.Taula[i, j] != 0)
					{
						Taula[i, j].Text = sk.Taula[i, j].ToString();
						Taula[i, j].ForeColor = Color.Black;
                        Taula[i, j].ReadOnly = true;
					}
					else
					{
						Taula[i, j].ReadOnly = false;
						if (Solucio)
						{
							Taula[i, j].ForeColor = Color.Green;
							Taula[i, j].Text = sk.Solucio[i, j].ToString();
						}
						else
						{
							Taula[i, j].Text = "";
							Taula[i, j].ForeColor = Color.Green;
						}
					}
					Taula[i, j].BackColor = Color.White;
				}
			}
		}

        private void btComprobar_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				checkAllFields();
			}
			catch (Exception)
			{
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

        /// <summary>
        /// Redraws from sk.Taula, which wipes the player's entries.
        /// </summary>
        private void btReiniciar_Click(object sender, EventArgs e)
		{
			PosaSudoku(false);
		}

        private void btSolucio_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				PosaSudoku(true);
			}
			catch (Exception)
			{
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

        /// <summary>
        /// Windows Forms runs its UI on a single-threaded apartment thread.
        /// </summary>
        [STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new frmSudoku());
		}
		
		/// <summary>
		/// Runs first in the constructor, whose Width and Height then replace this client size.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(frmSudoku));
			this.SuspendLayout();
			// 
			// frmSudoku
			// 
			BackgroundImage = Sudoku.Properties.Resources.splash7;
			BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			ClientSize = new Size(292, 266);
			DoubleBuffered = true;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = (System.Drawing.Icon)(resources.GetObject("$this.Icon"));
			MaximizeBox = false;
			Name = "frmSudoku";
			StartPosition = FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
	}
}
