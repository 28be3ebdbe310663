/*
 * Shows a 9 by 9 Sudoku board in a fixed-size window that the player works with the mouse, the
 * keyboard and a menu. The puzzle lives in the PieceSolver held in board, and the board box's
 * Paint handler draws it from that state. Each handler that changes state calls Invalidate so the
 * box is redrawn. Clicks set selected and key presses edit the selected cell. Solve and Check both
 * compare against a fresh solution worked out from the locked givens alone.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The game's main window: the current puzzle's board, a menu and a status line.
/// </summary>
internal sealed class MineSweeperForm : Form
{
    internal const int CellSize = 40;

    internal const int BoardMargin = 10;

    private const int BoardSize = 9;

    private const int RegionSize = 3;

    /// <summary>
    /// 380 pixels: a 10-pixel margin on each side of nine 40-pixel cells.
    /// </summary>
    private const int BoardSide = 2 * BoardMargin + BoardSize * CellSize;

    internal readonly ToolStripMenuItem newGameItem = new ToolStripMenuItem("New game");

    internal readonly ToolStripMenuItem solveItem = new ToolStripMenuItem("Solve");

    internal readonly ToolStripMenuItem checkItem = new ToolStripMenuItem("Check");

    internal readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();

    private readonly PictureBox boardBox = new PictureBox();

    private readonly Font givenFont = new Font(FontFamily.GenericSansSerif, 18, FontStyle.Bold);

    private readonly Font digitFont = new Font(FontFamily.GenericSansSerif, 18);

    private readonly Font candidateFont = new Font(FontFamily.GenericSansSerif, 8);

    private readonly StringFormat centered = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

    private PieceSolver board;

    private Piece selected;

    public MineSweeperForm()
    {
        Text = "Sudoku";
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        KeyPreview = true;

        MenuStrip menu = new MenuStrip();
        menu.Items.AddRange(new ToolStripItem[] { newGameItem, solveItem, checkItem });
        StatusStrip status = new StatusStrip();
        status.Items.Add(statusLabel);
        boardBox.Dock = DockStyle.Fill;
        boardBox.BackColor = Color.White;

        // The Fill box is added before the two strips so that docking gives the strips their edges
        // first and the board takes the space left over.
        Controls.Add(boardBox);
        Controls.Add(status);
        Controls.Add(menu);
        MainMenuStrip = menu;
        ClientSize = new Size(BoardSide, BoardSide);

        newGameItem.Click += NewGameClick;
        solveItem.Click += SolveClick;
        checkItem.Click += CheckClick;
        boardBox.Paint += BoardPaint;
        boardBox.MouseDown += BoardMouseDown;
        KeyDown += BoardKeyDown;

        // Runs the new-game handler directly so board is set before the form first paints or takes
        // input.
        NewGameClick(this, EventArgs.Empty);
    }

    /// <summary>
    /// The menu and status line have their heights only once the window exists, so the window
    /// grows here until the board fits.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        ClientSize = new Size(BoardSide, ClientSize.Height + BoardSide - boardBox.Height);
    }

    internal PieceSolver Board()
    {
        return board;
    }

    private void NewGameClick(object sender, EventArgs e)
    {
        board = PieceSolver.createPuzzle();
        selected = null;
        statusLabel.Text = "New game";
        boardBox.Invalidate();
    }

    /// <summary>
    /// Solves a copy of the puzzle's givens.
    /// </summary>
    private PieceSolver Solution()
    {
        PieceSolver solution = board.Clone();
        for (int row = 0; row < BoardSize; row++)
        {
            for (int col = 0; col < BoardSize; col++)
            {
                // Player entries are cleared so a wrong entry cannot steer the solver; only the
                // locked givens stay.
                if (!solution[row, col].IsLocked())
                {
                    solution[row, col].Value((int)Slot.Empty);
                }
            }
        }
        // A limit of 1 stops at the first solution found, which for a puzzle with one solution is
        // the solution.
        solution.solve(1);
        return solution;
    }

    private void SolveClick(object sender, EventArgs e)
    {
        PieceSolver solution = Solution();
        for (int row = 0; row < BoardSize; row++)
        {
            for (int col = 0; col < BoardSize; col++)
            {
                // Locked cells ignore the setter and already hold the right value, so only the
                // player's cells change.
                board[row, col].Value(solution[row, col].Value());
            }
        }
        boardBox.Invalidate();
    }

    private void CheckClick(object sender, EventArgs e)
    {
        PieceSolver solution = Solution();
        int right = 0;
        int wrong = 0;
        for (int row = 0; row < BoardSize; row++)
        {
            for (int col = 0; col < BoardSize; col++)
            {
                CellState cell = board[row, col];
                // CellState equality compares values only, so a given and a player entry with the
                // same digit both count as right; empty cells count as neither right nor wrong.
                if (cell == solution[row, col])
                {
                    right++;
                }
                else if (!cell.IsLocked() && cell.Value() != (int)Slot.Empty)
                {
                    wrong++;
                }
            }
        }
        // Solved needs all 81 cells right; otherwise empty cells are ignored, so a board with gaps
        // and no mistakes reads 0 wrong.
        statusLabel.Text = right == BoardSize * BoardSize ? "Solved!" : wrong + " wrong";
    }

    internal void BoardMouseDown(object sender, MouseEventArgs e)
    {
        // Integer division truncates toward zero, so a click at y 5 in the margin still gives row
        // 0, which is why the condition below also checks the margin.
        int row = (e.Y - BoardMargin) / CellSize;
        int col = (e.X - BoardMargin) / CellSize;
        // A click at x 375 gives col 9 and is rejected; clicks outside the grid keep the previous
        // selection.
        if (e.X >= BoardMargin && e.Y >= BoardMargin && row < BoardSize && col < BoardSize)
        {
            selected = new Piece(row, col);
            boardBox.Invalidate();
        }
    }

    /// <summary>
    /// 1 to 9 put the digit in the selected cell, Shift with 1 to 9 toggles that candidate, and
    /// Delete, Backspace or 0 empty the cell.
    /// </summary>
    internal void BoardKeyDown(object sender, KeyEventArgs e)
    {
        if (selected == null)
        {
            return;
        }

        // -1 marks a key that is not a digit; such keys change nothing and only redraw.
        int digit = -1;
        if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9)
        {
            // KeyCode carries no modifier bits, so Shift+4 still gives 4 here and Shift is read
            // from e.Shift.
            digit = e.KeyCode - Keys.D0;
        }
        else if (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9)
        {
            digit = e.KeyCode - Keys.NumPad0;
        }

        CellState cell = board[selected.row, selected.col];
        if (digit == 0 || e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
        {
            cell.Value((int)Slot.Empty);
        }
        else if (digit > 0 && e.Shift)
        {
            // Candidates are stored from index 0, so digit 4 toggles index 3.
            cell.ToggleCandidate(digit - 1);
        }
        else if (digit > 0)
        {
            cell.Value(digit);
        }
        boardBox.Invalidate();
    }

    private void BoardPaint(object sender, PaintEventArgs e)
    {
        Graphics graphics = e.Graphics;
        for (int row = 0; row < BoardSize; row++)
        {
            for (int col = 0; col < BoardSize; col++)
            {
                Rectangle area = new Rectangle(BoardMargin + col * CellSize, BoardMargin + row * CellSize, CellSize, CellSize);
                if (selected != null && selected.row == row && selected.col == col)
                {
                    graphics.FillRectangle(Brushes.LightSkyBlue, area);
                }

                CellState cell = board[row, col];
                if (cell.Value() != (int)Slot.Empty)
                {
                    graphics.DrawString(cell.Value().ToString(), cell.IsLocked() ? givenFont : digitFont, cell.IsLocked() ? Brushes.Black : Brushes.RoyalBlue, area, centered);
                }
                else
                {
                    bool[] candidates = cell.CloneCandidates();
                    for (int index = 0; index < candidates.Length; index++)
                    {
                        if (candidates[index])
                        {
                            // Each candidate takes a 13-pixel square in a 3 by 3 grid inside the
                            // cell: index 4 (digit 5) sits at offset 40/3 = 13 in both x and y,
                            // index 8 at 26.
                            Rectangle mark = new Rectangle(area.X + index % RegionSize * CellSize / RegionSize, area.Y + index / RegionSize * CellSize / RegionSize, CellSize / RegionSize, CellSize / RegionSize);
                            graphics.DrawString((index + 1).ToString(), candidateFont, Brushes.Gray, mark, centered);
                        }
                    }
                }
                graphics.DrawRectangle(Pens.Silver, area);
            }
        }

        using (Pen thick = new Pen(Color.Black, 3))
        {
            // line takes 0, 3, 6 and 9, drawing the outer border and the region borders at offsets
            // 10, 130, 250 and 370.
            for (int line = 0; line <= BoardSize; line += RegionSize)
            {
                int offset = BoardMargin + line * CellSize;
                graphics.DrawLine(thick, offset, BoardMargin, offset, BoardSide - BoardMargin);
                graphics.DrawLine(thick, BoardMargin, offset, BoardSide - BoardMargin, offset);
            }
        }
    }
}
