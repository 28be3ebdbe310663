/*
 * Tests PieceSolver on a fixed puzzle with a known solution, on boards with several or no
 * solutions, and on generated puzzles, writing and reading boards as 81-digit row-major strings.
 */
using Xunit;

public class PieceSolverTests
{
    private const string KnownPuzzle =
        "530070000600195000098000060800060003400803001700020006060000280000419005000080079";

    private const string KnownSolution =
        "534678912672195348198342567859761423426853791713924856961537284287419635345286179";

    /// <summary>
    /// Fills a board from 81 digits, row by row; 0 is an empty cell.
    /// </summary>
    private static PieceSolver Board(string digits)
    {
        PieceSolver board = new PieceSolver();
        for (int index = 0; index < 81; index++)
        {
            // Subtracting '0' turns each character into its digit, so '0' sets the empty value.
            board[index / 9, index % 9].Value(digits[index] - '0');
        }
        return board;
    }

    private static string Digits(PieceSolver board)
    {
        string digits = "";
        for (int index = 0; index < 81; index++)
        {
            digits += board[index / 9, index % 9].Value();
        }
        return digits;
    }

    [Fact]
    public void SolvesAKnownPuzzleToItsSolution()
    {
        PieceSolver board = Board(KnownPuzzle);

        // A limit of 1 reports one solution and leaves the board holding it.
        Assert.Equal(1, board.solve(1));
        Assert.Equal(KnownSolution, Digits(board));
    }

    [Fact]
    public void CountsTwoSolutionsWhenARectangleCanSwap()
    {
        // Cells (1,7), (1,8), (6,7) and (6,8) of the solution hold 4 and 8 crosswise.
        PieceSolver board = Board(KnownSolution);
        board[1, 7].Value(0);
        board[1, 8].Value(0);
        board[6, 7].Value(0);
        board[6, 8].Value(0);

        // Swapping 4 and 8 in the emptied rectangle gives a second valid grid, so a limit of 2
        // must reach 2.
        Assert.True(board.solve(2) >= 2);
    }

    [Fact]
    public void CountsNoSolutionWhenACellHasNoCandidate()
    {
        // Row 0 misses only 9, and column 0 already holds it.
        PieceSolver board = Board(
            "012345678" + "000000000" + "000000000" + "900000000" + new string('0', 45));

        // Cell (0,0) has no candidate, so the count is 0.
        Assert.Equal(0, board.solve(2));
    }

    [Fact]
    public void NewPuzzleHasOneSolutionMatchingItsLockedGivens()
    {
        PieceSolver puzzle = PieceSolver.createPuzzle();
        PieceSolver solution = puzzle.Clone();

        // The limit of 2 lets the count show whether a second solution exists; it must be exactly
        // 1.
        Assert.Equal(1, solution.solve(2));
        for (int index = 0; index < 9; index++)
        {
            string row = "", col = "", region = "";
            for (int step = 0; step < 9; step++)
            {
                row += solution[index, step].Value();
                col += solution[step, index].Value();
                // Walks the 3 by 3 blocks: index 4 with step 5 reads cell (4,5), the middle
                // block's middle row and right column.
                region += solution[index / 3 * 3 + step / 3, index % 3 * 3 + step % 3].Value();
            }
            foreach (string unit in new[] { row, col, region })
            {
                for (char digit = '1'; digit <= '9'; digit++)
                {
                    Assert.Contains(digit.ToString(), unit);
                }
            }
        }
        for (int index = 0; index < 81; index++)
        {
            CellState cell = puzzle[index / 9, index % 9];
            Assert.Equal(cell.Value() != 0, cell.IsLocked());
            // Every given must match the solution; empty cells are not checked.
            Assert.True(cell.Value() == 0 || cell == solution[index / 9, index % 9]);
        }
    }
}
