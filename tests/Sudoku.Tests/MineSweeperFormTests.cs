/*
 * Drives the Sudoku form through its mouse and key handlers and menu items, reading state back
 * through Board and the status label.
 */
using System.Windows.Forms;
using Xunit;

public class MineSweeperFormTests
{
    private static void Select(MineSweeperForm form, int row, int col)
    {
        // Clicks the cell's centre: row 1, col 2 gives x 110 and y 70.
        int half = MineSweeperForm.CellSize / 2;
        form.BoardMouseDown(form, new MouseEventArgs(MouseButtons.Left, 1,
            MineSweeperForm.BoardMargin + col * MineSweeperForm.CellSize + half,
            MineSweeperForm.BoardMargin + row * MineSweeperForm.CellSize + half, 0));
    }

    private static void Press(MineSweeperForm form, Keys keys)
    {
        form.BoardKeyDown(form, new KeyEventArgs(keys));
    }

    private static int FindCell(PieceSolver board, bool locked)
    {
        // Returns the first row-major index whose lock state matches, or -1 when there is none.
        for (int index = 0; index < 81; index++)
        {
            if (board[index / 9, index % 9].IsLocked() == locked)
            {
                return index;
            }
        }
        return -1;
    }

    [Fact]
    public void PlaysANewPuzzleThroughKeysAndMenu()
    {
        using (MineSweeperForm form = new MineSweeperForm())
        {
            PieceSolver board = form.Board();
            for (int index = 0; index < 81; index++)
            {
                CellState cell = board[index / 9, index % 9];
                // A new puzzle locks exactly its non-empty cells.
                Assert.Equal(cell.IsLocked(), cell.Value() != 0);
            }
            PieceSolver solution = board.Clone();
            // Cloned before any entry, so solving the givens gives the puzzle's single solution.
            solution.solve(1);

            int given = FindCell(board, true);
            int givenValue = board[given / 9, given % 9].Value();
            Select(form, given / 9, given % 9);
            // givenValue % 9 + 1 is always another digit, 9 becoming 1; the locked given must keep
            // its value.
            Press(form, Keys.D0 + givenValue % 9 + 1);
            Assert.Equal(givenValue, board[given / 9, given % 9].Value());

            int free = FindCell(board, false);
            int wrongValue = solution[free / 9, free % 9].Value() % 9 + 1;
            Select(form, free / 9, free % 9);
            Press(form, Keys.D0 + wrongValue);
            Assert.Equal(wrongValue, board[free / 9, free % 9].Value());

            form.checkItem.PerformClick();
            // The one wrong entry is the only non-empty player cell, so Check counts exactly it.
            Assert.Equal("1 wrong", form.statusLabel.Text);

            form.solveItem.PerformClick();
            form.checkItem.PerformClick();
            Assert.Equal("Solved!", form.statusLabel.Text);
        }
    }

    [Fact]
    public void ShiftDigitTogglesACandidateAndDeleteEmpties()
    {
        using (MineSweeperForm form = new MineSweeperForm())
        {
            int free = FindCell(form.Board(), false);
            CellState cell = form.Board()[free / 9, free % 9];
            Select(form, free / 9, free % 9);

            // Shift+4 marks candidate index 3 and leaves the value empty.
            Press(form, Keys.Shift | Keys.D4);
            Assert.True(cell.CloneCandidates()[3]);
            Assert.Equal(0, cell.Value());

            Press(form, Keys.D7);
            // Delete empties the 7 just typed.
            Press(form, Keys.Delete);
            Assert.Equal(0, cell.Value());
        }
    }
}
