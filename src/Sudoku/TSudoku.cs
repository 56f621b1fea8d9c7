/*
 * Generates, solves and checks 9x9 Sudoku grids whose per-cell candidate sets are bitmasks.
 * FerRandom fills a complete grid box by box. It tries random candidates under a forward check,
 * then moves the result into Solucio. GenSk1 copies Solucio into Taula and blanks cells in random
 * order, keeping a blank only when Soluciona1's hidden-single deduction still completes the grid.
 * Taula, Posibles and their one-slot backups BakTaula and BakPosibles are shared by every method,
 * and some methods overwrite the backups as a side effect, so the order of push, refresh and pop
 * calls matters. Text helpers render and parse the grid, and Carregar/Guardar read and write
 * .sdk/.sol file pairs.
 */
using System;
using System.IO;

namespace Sudoku
{
	/// <summary>
	/// Arrays are sized 16x16 but every loop stops at C_NUM, so only the top-left C_NUM x C_NUM
	/// block is used. Cells are [x, y] with x the printed column and y the printed row.
	/// </summary>
	public class TSudoku
	{
		/// <summary>
		/// Count of entries in ValorsPosibles filled by the last CalculaPosibles call.
		/// </summary>
		public int NumPosibles;
		/// <summary>
		/// Seed for FerRandom and GenSk1; the same seed reproduces the same grid and the same
		/// blanks.
		/// </summary>
		public int RandomNum = 666;
		public string sError;
		public int C_NUM = 9; //Part entera de l'arrel quadrada del nombre de caselles del joc ( sqrtint (sqr (TMAX)))
		public int C_NUMQ = 3; // sqrt(C_NUM)
		public string sAlfabet = " 1234567890ABCDEF";
		public int[,] Taula = new int[16, 16];
		/// <summary>
		/// Bit n set means digit n is still allowed; 0x3fe sets bits 1 to 9, so bit 0 is unused and
		/// a mask of 0 means no digit fits.
		/// </summary>
		public int[,] Posibles = new int[16, 16];
		/// <summary>
		/// One-slot backups: Push_* copies into them and Pop_* copies back, and RefrescaPosibles
		/// also overwrites BakTaula.
		/// </summary>
		public int[,] BakTaula = new int[16, 16];
		public int[,] BakPosibles = new int[16, 16];
		public int[,] Solucio = new int[16, 16];
		public int[,] Solucionats = new int[16, 16];
		public int[] ValorsPosibles = new int[16];

		public void IniSudoku()
		{
			for (int x = 0; x < C_NUM; x++)
				for (int y = 0; y < C_NUM; y++)
				{
					Taula[x, y] = 0;
					Solucio[x, y] = 0;
					Solucionats[x, y] = 0;
					Posibles[x, y] = 0x3fe;
				}
		}

		/// <summary>
		/// The diagonal boxes share no row or column, so each is filled against only its own
		/// constraints before the other six boxes. A cell left with no candidate stays 0, which
		/// ValidarSol then reports.
		/// </summary>
		public void FerRandom()
		{
			int x, y, qx, qy;
			var random = new Random(RandomNum);
			IniSudoku();

			for (qx = 0; qx < C_NUMQ; qx++) FerRandomQ(random, qx * C_NUMQ, qx * C_NUMQ);
			for (qx = 0; qx < C_NUMQ; qx++)
				for (qy = 0; qy < C_NUMQ; qy++)
					if (qx != qy) FerRandomQ(random, qx * C_NUMQ, qy * C_NUMQ);

			for (x = 0; x < C_NUM; x++)
				for (y = 0; y < C_NUM; y++)
				{
					Solucio[x, y] = Taula[x, y];
					Taula[x, y] = 0; //Treu valors
					Solucionats[x, y] = 0;
					Posibles[x, y] = 0x3fe;
				}
		}

		/// <summary>
		/// Fills the C_NUMQ x C_NUMQ box whose top-left cell is (qx, qy), cell by cell, drawing
		/// random candidates until one passes PosaNum or none remain.
		/// </summary>
		public void FerRandomQ(Random randObj, int qx, int qy)
		{
			int x, y;
			for (int qxq = 0; qxq < C_NUMQ; qxq++)
				for (int qyq = 0; qyq < C_NUMQ; qyq++)
				{
					x = qxq + qx;
					y = qyq + qy;
					CalculaPosibles(x, y);
					// Snapshot of the masks before any attempt on this cell; restored after each
					// rejected candidate.
					Push_Posibles();
					while (Taula[x, y] == 0 && NumPosibles > 0)
					{
						// Next(n) returns 0..n-1, so any listed candidate can be picked.
						int i = randObj.Next(NumPosibles);
						if (!PosaNum(x, y, ValorsPosibles[i]))
						{
							// The rejected candidate is overwritten by the last one and the count
							// shrinks, e.g. list 2,5,8 with 5 rejected becomes 2,8.
							ValorsPosibles[i] = ValorsPosibles[NumPosibles - 1];
							NumPosibles--;
							Pop_Posibles();
						}
					}
				}
		}

		/// <summary>
		/// Turns Solucio into a puzzle in Taula: each cell is tried once in random order and stays
		/// blank only if the remaining grid is still solved by Soluciona1.
		/// </summary>
		public bool GenSk1()
		{
			var random = new Random(RandomNum);
			int i, x, y;
			var taula1d = new int[C_NUM * C_NUM];
			int max1 = C_NUM * C_NUM;

			for (i = 0; i < max1; i++) taula1d[i] = i;
			for (x = 0; x < C_NUM; x++)
				for (y = 0; y < C_NUM; y++)
					Taula[x, y] = Solucio[x, y];

			while (max1 > 0)
			{
				i = random.Next(max1);
				// Index decoding, e.g. 40 gives x = 4, y = 4 and 17 gives x = 8, y = 1.
				x = taula1d[i] % C_NUM;
				y = taula1d[i] / C_NUM;
				int val = Taula[x, y];
				Taula[x, y] = 0;

				// Masks are rebuilt for the reduced grid and Taula saved because Soluciona1 fills
				// cells in place; Pop_Taula brings back the grid with the new blank.
				RefrescaPosibles();
				Push_Taula();
				bool ret = Soluciona1();
				Pop_Taula();

				// Deduction could not finish, so the value is put back; otherwise the cell stays
				// empty in the puzzle.
				if (!ret) Taula[x, y] = val;

				max1--;
				// Removes the tried index by shifting the tail left, so the pool shrinks by one
				// each pass.
				for (; i < max1; i++) taula1d[i] = taula1d[i + 1];
			}
			return true;
		}


		/// <summary>
		/// Places hidden singles only: in each box, row and column, a digit allowed in exactly one
		/// empty cell is placed there and cleared from its peers. Passes repeat until nothing
		/// changes. It returns true only when no cell is 0, and it changes Taula and Posibles in
		/// place.
		/// </summary>
		public bool Soluciona1()
		{
			int x, y, qx, qy, i;
			bool repetir = true;

			while (repetir)
			{
				repetir = false;

				for (qx = 0; qx < C_NUMQ; qx++)
					for (qy = 0; qy < C_NUMQ; qy++)
					{
						bool repetir2 = true;
						while (repetir2)
						{
							repetir2 = false;
							for (i = 1; i <= C_NUM; i++)
							{
								// x0 = -1 means no cell allows i yet, -2 means more than one does,
								// and a value of 0 or more means exactly one.
								int x0 = -1, y0 = -1;
								for (x = 0; x < C_NUMQ; x++)
									for (y = 0; y < C_NUMQ; y++)
									{
										int abs_x = qx * C_NUMQ + x, abs_y = qy * C_NUMQ + y;
										if (Taula[abs_x, abs_y] == 0 && EsPosible(abs_x, abs_y, i))
										{
											if (x0 == -1) { x0 = abs_x; y0 = abs_y; }
											else { x0 = -2; y0 = -2; }
										}
									}
								if (x0 >= 0)
								{
									Taula[x0, y0] = i;
									MarcaInPosibles(x0, y0, i);
									repetir2 = true;
									repetir = true;
								}
							}
						}
					}

				// Rows: y fixed, x scanned.
				for (y = 0; y < C_NUM; y++)
				{
					bool repetir2 = true;
					while (repetir2)
					{
						repetir2 = false;
						for (i = 1; i <= C_NUM; i++)
						{
							int x0 = -1, y0 = -1;
							for (x = 0; x < C_NUM; x++)
							{
								if (Taula[x, y] == 0 && EsPosible(x, y, i))
								{
									if (x0 == -1) { x0 = x; y0 = y; }
									else { x0 = -2; y0 = -2; }
								}
							}
							if (x0 >= 0)
							{
								Taula[x0, y0] = i;
								MarcaInPosibles(x0, y0, i);
								repetir2 = true;
								repetir = true;
							}
						}
					}
				}

				// Columns: x fixed, y scanned.
				for (x = 0; x < C_NUM; x++)
				{
					bool repetir2 = true;
					while (repetir2)
					{
						repetir2 = false;
						for (i = 1; i <= C_NUM; i++)
						{
							int x0 = -1, y0 = -1;
							for (y = 0; y < C_NUM; y++)
							{
								if (Taula[x, y] == 0 && EsPosible(x, y, i))
								{
									if (x0 == -1) { x0 = x; y0 = y; }
									else { x0 = -2; y0 = -2; }
								}
							}
							if (x0 >= 0)
							{
								Taula[x0, y0] = i;
								MarcaInPosibles(x0, y0, i);
								repetir2 = true;
								repetir = true;
							}
						}
					}
				}

			}

			for (x = 0; x < C_NUM; x++)
				for (y = 0; y < C_NUM; y++) if (Taula[x, y] == 0) return false;
			return true;
		}

		/// <summary>
		/// Recomputes all masks from Taula: it saves Taula into BakTaula, clears grid and masks,
		/// then replays each value through MarcaInPosibles. BakTaula is left holding the grid.
		/// </summary>
		public void RefrescaPosibles()
		{
			Push_Taula();
			for (int x = 0; x < C_NUM; x++)
				for (int y = 0; y < C_NUM; y++)
				{
					Taula[x, y] = 0;
					Posibles[x, y] = 0x3fe;
				}
			for (int x = 0; x < C_NUM; x++)
				for (int y = 0; y < C_NUM; y++)
					if (BakTaula[x, y] != 0)
					{
						Taula[x, y] = BakTaula[x, y];
						MarcaInPosibles(x, y, Taula[x, y]);
					}
		}

		/// <summary>
		/// Forward check over empty cells: fails on a cell with no candidates, and places any
		/// single candidate through PosaNum, which checks again recursively.
		/// </summary>
		public bool ComprobaValors()
		{
			for (int x = 0; x < C_NUM; x++)
				for (int y = 0; y < C_NUM; y++)
					if (Taula[x, y] == 0)
					{
						if (Posibles[x, y] == 0) return false;
						else if (!ComprobaValor(x, y)) return false;
					}
			return true;
		}

		public bool ComprobaValor(int x, int y)
		{
			for (int i = 1; i <= C_NUM; i++)
				if (Posibles[x, y] == (1 << i)) return PosaNum(x, y, i);
			return true;
		}

		public void MarcaInPosibles(int x, int y, int num)
		{
			// Top-left corner of the box, e.g. x = 7 gives 6.
			int inix = x - x % C_NUMQ, iniy = y - y % C_NUMQ;
			// 0x3fe - (1 << num) is the full mask without bit num, e.g. num 3 gives 0x3f6; the
			// cell's own mask loses the bit too.
			for (int x1 = 0; x1 < C_NUM; x1++) Posibles[x1, y] &= 0x3fe - (1 << num);
			for (int y1 = 0; y1 < C_NUM; y1++) Posibles[x, y1] &= 0x3fe - (1 << num);
			for (int x1 = inix; x1 < inix + C_NUMQ; x1++)
				for (int y1 = iniy; y1 < iniy + C_NUMQ; y1++)
					Posibles[x1, y1] &= 0x3fe - (1 << num);
		}

		/// <summary>
		/// Returns y * C_NUM + x for the first bad Solucio cell, scanning x in the outer loop, e.g.
		/// x = 2, y = 1 gives 11. It returns -1 when every cell is filled and unique in its row,
		/// column and box.
		/// </summary>
		public int ValidarSol()
		{
			for (int x = 0; x < C_NUM; x++)
				for (int y = 0; y < C_NUM; y++)
					if (!ValidarSolC(x, y)) return y * C_NUM + x;
			return -1;
		}

		public bool ValidarSolC(int x, int y)
		{
			int num = Solucio[x, y];

			// A 0 counts as invalid, so an incomplete grid never validates.
			if (num == 0) return false;
			int inix = x - x % C_NUMQ, iniy = y - y % C_NUMQ;

			for (int i = 0; i < C_NUM; i++) if (Solucio[i, y] == num && i != x) return false;
			for (int i = 0; i < C_NUM; i++) if (Solucio[x, i] == num && i != y) return false;
			for (int x1 = inix; x1 < inix + C_NUMQ; x1++)
				for (int y1 = iniy; y1 < iniy + C_NUMQ; y1++)
					if (Solucio[x1, y1] == num && (x1 != x || y1 != y)) return false;
			return true;
		}

		public bool EsPosible(int x, int y, int num)
		{
			return ((Posibles[x, y] & (1 << num)) != 0);
		}

		/// <summary>
		/// Places num if the cell is empty and allowed, then runs the forward check. On failure
		/// Taula[x, y] is cleared through TreuNum, which rebuilds the masks from Taula.
		/// </summary>
		public bool PosaNum(int x, int y, int num)
		{
			if (Taula[x, y] != 0 || !EsPosible(x, y, num)) return false;
			Taula[x, y] = num;
			MarcaInPosibles(x, y, num);
			if (!ComprobaValors()) { TreuNum(x, y); return false; }
			return true;
		}

		public bool TreuNum(int x, int y)
		{
			Taula[x, y] = 0;
			RefrescaPosibles();
			return true;
		}

		public string GetErrors()
		{
			return sError;
		}

		/// <summary>
		/// Same check as ValidarSol, applied to the current board Taula.
		/// </summary>
		public int Validar()
		{
			for (int x = 0; x < C_NUM; x++)
				for (int y = 0; y < C_NUM; y++)
					if (!ValidarC(x, y)) return y * C_NUM + x;

			return -1;
		}

		public bool ValidarC(int x, int y)
		{
			int num = Taula[x, y];

			if (num == 0) return false;
			int inix = x - x % C_NUMQ, iniy = y - y % C_NUMQ;

			for (int i = 0; i < C_NUM; i++) if (Taula[i, y] == num && i != x) return false;
			for (int i = 0; i < C_NUM; i++) if (Taula[x, i] == num && i != y) return false;
			for (int x1 = inix; x1 < inix + C_NUMQ; x1++)
				for (int y1 = iniy; y1 < iniy + C_NUMQ; y1++)
					if (Taula[x1, y1] == num && (x1 != x || y1 != y)) return false;

			return true;
		}

		public void Push_Solucionats()
		{
			for (int x = 0; x < C_NUM; x++)
				for (int y = 0; y < C_NUM; y++)
					Solucionats[x, y] = Taula[x, y];
		}

		public void Push_Posibles()
		{
			for (int x = 0; x < C_NUM; x++)
				for (int y = 0; y < C_NUM; y++)
					BakPosibles[x, y] = Posibles[x, y];
		}

		public void Pop_Posibles()
		{
			for (int x = 0; x < C_NUM; x++)
				for (int y = 0; y < C_NUM; y++)
					Posibles[x, y] = BakPosibles[x, y];
		}

		public void Push_Taula()
		{
			for (int x = 0; x < C_NUM; x++)
				for (int y = 0; y < C_NUM; y++)
					BakTaula[x, y] = Taula[x, y];
		}

		public void Pop_Taula()
		{
			for (int x = 0; x < C_NUM; x++)
				for (int y = 0; y < C_NUM; y++)
					Taula[x, y] = BakTaula[x, y];
		}

		/// <summary>
		/// Lists the cell's candidates in ascending order into ValorsPosibles[0..NumPosibles-1].
		/// </summary>
		public void CalculaPosibles(int x, int y)
		{
			NumPosibles = 0;
			for (int i = 1; i <= C_NUM; i++)
				if (EsPosible(x, y, i))
				{
					ValorsPosibles[NumPosibles] = i;
					NumPosibles++;
				}
		}

		public string valor(int x, int y)
		{
			// Coordinates are 1-based here; an empty cell gives an empty string.
			if (Taula[x - 1, y - 1] > 0) return Convert.ToString(Taula[x - 1, y - 1]);
			else return "";
		}

		public string valorSolucio(int x, int y)
		{
			if (Solucio[x - 1, y - 1] > 0) return Convert.ToString(Solucio[x - 1, y - 1]);
			else return "";
		}

		/// <summary>
		/// Readable board with · for blanks, | between boxes and a dashed line before each box row
		/// after the first.
		/// </summary>
		public string print()
		{
			string s = "";
			for (int y = 0; y < C_NUM; y++)
			{
				if (y % C_NUMQ == 0 && y > 0)
				{
					s += " ";
					for (int iy = 0; iy < C_NUM * 2 + C_NUMQ - 1; iy++) s += "-";
					s += "\n";
				}
				for (int x = 0; x < C_NUM; x++)
				{
					if (x % C_NUMQ == 0 && x > 0) s += " |";
					// The sAlfabet index equals the value, so 1..9 give their digit, 10 gives '0'
					// and 11..16 give A..F.
					if (Taula[x, y] > 0) s += " " + sAlfabet[Taula[x, y]];
					else s += " ·";
				}
				s += "\n";
			}
			return s;
		}

		/// <summary>
		/// One line per row with a space for each blank, the layout Carregar reads back.
		/// </summary>
		public string printSdk()
		{
			string s = "";
			for (int y = 0; y < C_NUM; y++)
			{
				for (int x = 0; x < C_NUM; x++)
				{
					if (Taula[x, y] > 0) s += sAlfabet[Taula[x, y]];
					else s += " ";
				}
				s += "\n";
			}
			return s;
		}

		public string printSol()
		{
			string s = "";
			for (int y = 0; y < C_NUM; y++)
			{
				for (int x = 0; x < C_NUM; x++)
				{
					if (Solucio[x, y] > 0) s += sAlfabet[Solucio[x, y]];
					else s += " ";
				}
				s += "\n";
			}
			return s;
		}

		/// <summary>
		/// Raw decimal masks, e.g. 1022 for a cell that still allows all nine digits.
		/// </summary>
		public string printP()
		{
			string s = "";
			for (int y = 0; y < C_NUM; y++)
			{
				if (y % C_NUMQ == 0 && y > 0) s += "\n";
				for (int x = 0; x < C_NUM; x++)
				{
					if (x % C_NUMQ == 0 && x > 0) s += "  ";
					if (Posibles[x, y] > 0) s += " " + Convert.ToString(Posibles[x, y]);
					else s += " ·";
				}
				s += "\n";
			}
			return s;
		}

		/// <summary>
		/// '+' followed by 1-based column, row and digit places a value, e.g. "+357" puts 7 at x =
		/// 2, y = 4; any other first character clears the cell at str[1], str[2].
		/// </summary>
		public bool SetNum(string str)
		{
			int x = str[1] - '1', y = str[2] - '1';
			if (str[0] == '+') return PosaNum(x, y, (str[3] - '0'));
			return TreuNum(x, y);
		}

		/// <summary>
		/// Reads name.sdk into Taula and name.sol into Solucio, one line per row and at most C_NUM
		/// lines; both files must exist. Errors go to sError and return false.
		/// </summary>
		public bool Carregar(string Nom)
		{
			if (File.Exists(Nom + ".sdk") == false || File.Exists(Nom + ".sol") == false) { sError = Nom + ".sdk not Exists"; return false; }

			string readText;
			int x, y;

			try
			{
				y = 0;
				using (var sr = new StreamReader(Nom + ".sdk"))
					while ((readText = sr.ReadLine()) != null && y < C_NUM)
					{
						for (x = 0; x < C_NUM; x++)
							if (readText[x] > '0' && readText[x] < ':')
							{
								Taula[x, y] = (readText[x] - '0');
								MarcaInPosibles(x, y, Taula[x, y]);
							}
							else Taula[x, y] = 0;
						y++;
					}
			}
			catch (Exception e) { sError = e.Message; return false; }

			try
			{
				y = 0;
				using (var sr = new StreamReader(Nom + ".sol"))
					while ((readText = sr.ReadLine()) != null && y < C_NUM)
					{
						for (x = 0; x < C_NUM; x++)
							if (readText[x] > '0' && readText[x] < ':') Solucio[x, y] = readText[x] - '0';
							else if (readText[x] > '@' && readText[x] < 'G') Solucio[x, y] = 10 + readText[x] - '@';
							else if (readText[x] == '0') Solucio[x, y] = 10;
							else Solucio[x, y] = 0;
						y++;
					}
			}
			catch (Exception e) { sError = e.Message; return false; }

			return true;
		}


		/// <summary>
		/// Writes the puzzle and the solution through printSdk and printSol; a failure on .sdk
		/// returns before .sol is written.
		/// </summary>
		public bool Guardar(string Nom)
		{
			try
			{
				using (var sw = new StreamWriter(Nom + ".sdk"))
					sw.Write(printSdk());
			}
			catch (Exception e) { sError = e.Message; return false; }

			try
			{
				using (var sw = new StreamWriter(Nom + ".sol"))
					sw.Write(printSol());
			}
			catch (Exception e) { sError = e.Message; return false; }

			return true;
		}

	}

}
