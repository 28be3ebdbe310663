using System;
using System.Collections.Generic;

public sealed partial class PieceSolver
{
    Piece boardSize = new Piece(9, 9);

    Piece boardRegionSize = new Piece(3, 3);

    Random randomGenerator = new Random();

    ListShuffler listShuffler = new ListShuffler();

    CellState[,] srcBoard;

    /// <summary>
    /// Makes an empty board.
    /// </summary>
    public PieceSolver()
    {
        srcBoard = new CellState[boardSize.row, boardSize.col];
        for (int row = 0; row < boardSize.row; row++)
        {
            for (int col = 0; col < boardSize.col; col++)
            {
                srcBoard[row, col] = new CellState(boardSize.row);
            }
        }
    }

    public CellState this[int row, int col]
    {
        get { return srcBoard[row, col]; }
    }

    /// <summary>
    /// Copies every cell. The copy shares this board's random sources.
    /// </summary>
    public PieceSolver Clone()
    {
        PieceSolver clone = (PieceSolver)MemberwiseClone();
        clone.srcBoard = new CellState[boardSize.row, boardSize.col];
        for (int row = 0; row < boardSize.row; row++)
        {
            for (int col = 0; col < boardSize.col; col++)
            {
                clone.srcBoard[row, col] = srcBoard[row, col].Clone();
            }
        }
        return clone;
    }

    /// <summary>
    /// Solves the board in place and returns how many solutions were found, counting up to the
    /// given limit.
    /// </summary>
    public int solve(int solutions)
    {
        return backtrackSolver(solutions);
    }

    /// <summary>
    /// Makes a puzzle with exactly one solution: a random full grid whose cells are emptied in
    /// random order, each put back when the board would no longer have one solution. The givens
    /// that remain are locked.
    /// </summary>
    public static PieceSolver createPuzzle()
    {
        PieceSolver puzzle = new PieceSolver();
        puzzle.solve(1);

        List<Piece> cells = new List<Piece>();
        for (int row = 0; row < puzzle.boardSize.row; row++)
        {
            for (int col = 0; col < puzzle.boardSize.col; col++)
            {
                cells.Add(new Piece(row, col));
            }
        }
        puzzle.listShuffler.Shuffle(cells);

        foreach (Piece cell in cells)
        {
            int value = puzzle[cell.row, cell.col].Value();
            puzzle[cell.row, cell.col].Value((int)Slot.Empty);
            if (puzzle.Clone().solve(2) != 1)
            {
                puzzle[cell.row, cell.col].Value(value);
            }
        }

        foreach (Piece cell in cells)
        {
            if (puzzle[cell.row, cell.col].Value() != (int)Slot.Empty)
            {
                puzzle[cell.row, cell.col].IsLocked(true);
            }
        }
        return puzzle;
    }

    /// <summary>
    /// The positions of the cells that hold the slot's value, row by row.
    /// </summary>
    List<Piece> createListOfUnfilledCells(Slot slot)
    {
        List<Piece> listOfCells = new List<Piece>();
        for (int row = 0; row < boardSize.row; row++)
        {
            for (int col = 0; col < boardSize.col; col++)
            {
                if (srcBoard[row, col].Value() == (int)slot)
                {
                    listOfCells.Add(new Piece(row, col));
                }
            }
        }
        return listOfCells;
    }

    List<int> findPossibilities(Piece piece)
    {
        List<int> listPossibilities = new List<int>();
        for (int value = 1; value <= boardSize.row; value++)
        {
            if (isPossibleValue(value, piece))
            {
                listPossibilities.Add(value);
            }
        }
        return listPossibilities;
    }

    /// <summary>
    /// True when the value is not yet in the cell's row, column or region.
    /// </summary>
    bool isPossibleValue(int value, Piece piece)
    {
        for (int index = 0; index < boardSize.col; index++)
        {
            if (srcBoard[piece.row, index].Value() == value)
            {
                return false;
            }
        }

        for (int index = 0; index < boardSize.row; index++)
        {
            if (srcBoard[index, piece.col].Value() == value)
            {
                return false;
            }
        }

        int top = piece.row - piece.row % boardRegionSize.row;
        int left = piece.col - piece.col % boardRegionSize.col;
        for (int row = top; row < top + boardRegionSize.row; row++)
        {
            for (int col = left; col < left + boardRegionSize.col; col++)
            {
                if (srcBoard[row, col].Value() == value)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
