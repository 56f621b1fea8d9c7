/*
 * Tests the puzzle engine TSudoku without the window: generating full grids, carving puzzles,
 * solving, validating, placing digits, saving and loading files, and text output. NouSudoku is the
 * shared generator and runs before GenSk1, which carves blanks into the full grid it produced.
 * Carregar reads a base path's .sdk and .sol files, and each file test works in its own new temp
 * folder, which it deletes at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sudoku;
using Xunit;

namespace Sudoku.Tests
{
	public class TSudokuTests
	{
		// Draws seeds as btNou_Click does until FerRandom gives a full valid grid.
		public static TSudoku NouSudoku(int seed)
		{
			// A fixed seed makes the sequence of RandomNum values repeatable; each draw lies
			// between 0 and 65535.
			var rand = new Random(seed);
			var sk = new TSudoku();
			do
			{
				sk.RandomNum = rand.Next(65536);
				sk.IniSudoku();
				sk.FerRandom();
			} while (sk.ValidarSol() != -1);
			return sk;
		}

		[Fact]
		public void GenSk1_CarvesAPuzzleThatHiddenSinglesFinishBackToTheSolution()
		{
			var sk = NouSudoku(1);
			string sol = sk.printSol();
			Assert.DoesNotContain(" ", sol);

			sk.GenSk1();
			Assert.Contains(" ", sk.printSdk());

			// Candidates are refreshed after carving and before Soluciona1, which then fills every
			// blank back to the saved solution.
			sk.RefrescaPosibles();
			Assert.True(sk.Soluciona1());
			Assert.Equal(sol, sk.printSdk());
		}

		[Fact]
		public void FerRandom_PutsEveryDigitInTheFirstCellAcrossSeeds()
		{
			var digits = new HashSet<int>();
			// Across seeds 0 to 99, the first cell must take each of the digits 1 to 9 at least
			// once.
			for (int seed = 0; seed < 100; seed++) digits.Add(NouSudoku(seed).Solucio[0, 0]);
			Assert.Equal(Enumerable.Range(1, 9), digits.OrderBy(d => d));
		}

		[Fact]
		public void Soluciona1_ReturnsFalseAndLeavesBlanksWhenHiddenSinglesAreNotEnough()
		{
			var sk = new TSudoku();
			sk.IniSudoku();
			// A single given leaves too many open cells for hidden singles, so solving stops with
			// blanks left.
			Assert.True(sk.SetNum("+111"));
			Assert.False(sk.Soluciona1());
			Assert.Contains(" ", sk.printSdk());
		}

		[Fact]
		public void Validar_GivesMinusOneForAValidGridElseTheFirstBadCell()
		{
			var sk = NouSudoku(2);
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++) sk.Taula[x, y] = sk.Solucio[x, y];
			Assert.Equal(-1, sk.Validar());

			// Column 0, row 3 clashes with row 4: y * 9 + x is 27.
			sk.Solucio[0, 3] = sk.Solucio[0, 4];
			Assert.Equal(27, sk.ValidarSol());
			// Emptying that cell makes Validar report the same index, 27.
			sk.Taula[0, 3] = 0;
			Assert.Equal(27, sk.Validar());
		}

		[Fact]
		public void SetNum_PlacesRefusesAClashAndClears()
		{
			var sk = new TSudoku();
			sk.IniSudoku();
			// "+253" sets column 2, row 5 to 3. "+293" is then refused because column 2 already
			// holds a 3.
			Assert.True(sk.SetNum("+253"));
			Assert.Equal("3", sk.valor(2, 5));
			Assert.False(sk.SetNum("+293"));
			Assert.Equal("", sk.valor(2, 9));
			Assert.True(sk.SetNum("-25"));
			Assert.Equal("", sk.valor(2, 5));
			// Clearing the 3 frees it again for the rest of column 2.
			Assert.True(sk.SetNum("+293"));
		}

		[Fact]
		public void Guardar_ThenCarregar_GivesBackPuzzleAndSolution()
		{
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
			string nom = Path.Combine(dir, "sk");
			var sk = NouSudoku(3);
			sk.GenSk1();
			Assert.True(sk.Guardar(nom));

			var sk2 = new TSudoku();
			sk2.IniSudoku();
			Assert.True(sk2.Carregar(nom));
			Assert.Equal(sk.printSdk(), sk2.printSdk());
			Assert.Equal(sk.printSol(), sk2.printSol());
			Directory.Delete(dir, true);
		}

		[Fact]
		public void Carregar_ReturnsFalseWithTheErrorForAMissingOrShortFile()
		{
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
			string nom = Path.Combine(dir, "sk");
			var sk = new TSudoku();
			sk.IniSudoku();
			Assert.False(sk.Carregar(nom));
			// A missing file fails with an error that names the .sdk file.
			Assert.Contains("sk.sdk", sk.GetErrors());

			File.WriteAllText(nom + ".sdk", "12\n");
			File.WriteAllText(nom + ".sol", "");
			// Files that are too short also fail, and the errors no longer name the missing file,
			// so errors from the earlier call are not kept.
			Assert.False(sk.Carregar(nom));
			Assert.DoesNotContain("sk.sdk", sk.GetErrors());
			Directory.Delete(dir, true);
		}

		[Fact]
		public void Print_DrawsBoxBordersAndDotsForBlanks()
		{
			var sk = new TSudoku();
			sk.IniSudoku();
			// "+143" puts 3 in column 1, row 4, counting from one; three rows and a dashed
			// separator come before it, so it lands at the start of line index 4.
			sk.SetNum("+143");
			string[] files = sk.print().Split('\n');
			Assert.Equal(" · · · | · · · | · · ·", files[0]);
			Assert.Equal(" " + new string('-', 20), files[3]);
			Assert.Equal(" 3 · · | · · · | · · ·", files[4]);
		}
	}
}
