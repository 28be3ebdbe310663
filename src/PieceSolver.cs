/*
 * Counts solutions of a grid puzzle held in srcBoard, stopping once a given limit is reached.
 * backtrackSolver first runs three single-candidate passes, by line, by region and by cell. Each
 * pass writes forced values into srcBoard, drops those cells from the shared unfilled list, and
 * reports a contradiction by returning false. The passes repeat until one round removes no cell.
 * The solver then branches on a cell with the fewest candidates, recursing on clones. Undefining
 * DEBUG here makes every Debug.WriteLine call in this file compile away, because that method is
 * conditional on DEBUG.
 */
#undef DEBUG

using System;
using System.Collections.Generic;
using System.Diagnostics;

public sealed partial class PieceSolver
{
    /// <summary>
    /// Returns the number of solutions found beneath the current board, counting each complete
    /// board as one, and stops adding branches once the total reaches the solutions limit.
    /// </summary>
    int backtrackSolver(int solutions)
    {
        // The helpers below share this list and shrink it as they fill cells, so its count is the
        // measure of progress.
        List<Piece> listOfUnfilledCells = createListOfUnfilledCells(Slot.Empty);
        if (listOfUnfilledCells.Count == 0)
        {
            // A board with no empty cells is already a solution.
            return 1;
        }
        // Shuffling here and before trying candidates varies which cells and values are tried
        // first, so repeated runs can reach different solutions first.
        listShuffler.Shuffle(listOfUnfilledCells);

        Debug.WriteLine(StringResolver.GetString(-1671102164) + listOfUnfilledCells.Count);

        int prevCounter = 0;
        // Repeats the passes until a full round leaves the list size unchanged, since a value
        // placed by one pass can force cells in another.
        while (prevCounter != listOfUnfilledCells.Count)
        {
            prevCounter = listOfUnfilledCells.Count;
            // Each pass returns false on a contradiction, which makes this branch yield zero
            // solutions, and an emptied list means propagation alone completed the board.
            if (!checkIfSoLitudeLine(listOfUnfilledCells, true))
            {
                return 0;
            }
            else if (listOfUnfilledCells.Count == 0)
            {
                return 1;
            }

            if (!checkIfSoLitudeLine(listOfUnfilledCells, false))
            {
                return 0;
            }
            else if (listOfUnfilledCells.Count == 0)
            {
                return 1;
            }

            if (!checkIfSoLitudeRegion(listOfUnfilledCells))
            {
                return 0;
            }
            else if (listOfUnfilledCells.Count == 0)
            {
                return 1;
            }

            if (!checkIfSoLitudeSquares(listOfUnfilledCells))
            {
                return 0;
            }
            else if (listOfUnfilledCells.Count == 0)
            {
                return 1;
            }
        }

        //Find cell with fewest possibilities
        Piece lowestPosibilities = listOfUnfilledCells[0];
        // Keeps each cell's candidate list so the chosen cell's list can be reused without
        // recomputing it.
        Dictionary<Piece, List<int>> dicOfListsPosibilities = new Dictionary<Piece, List<int>>();
        foreach (Piece listItem in listOfUnfilledCells)
        {
            List<int> listPossibilities = findPossibilities(listItem);

            dicOfListsPosibilities.Add(listItem, listPossibilities);

            // Because && binds tighter than ||, this picks a strictly smaller count, or an equal
            // count on a coin flip. The first item is the starting choice and is added before it
            // is looked up, so the lookup never misses.
            if (((dicOfListsPosibilities[listItem].Count < dicOfListsPosibilities[lowestPosibilities].Count)
                || (dicOfListsPosibilities[listItem].Count == dicOfListsPosibilities[lowestPosibilities].Count)
                && (randomGenerator.Next(2) == 0)) )
            {
                lowestPosibilities = listItem;
            }
        }

        int turnsFound = 0;
        // A cell with zero candidates is a dead end, so the method returns 0 without branching.
        if (dicOfListsPosibilities[lowestPosibilities].Count != 0)
        {
            //try all possibilities
            PieceSolver tmpSrcBoard = this.Clone();
            // tmpSrcBoard starts as a clone of the current board and is replaced only when a
            // branch ends fully filled.
            List<int> listPossibilities = dicOfListsPosibilities[lowestPosibilities];
            listShuffler.Shuffle(listPossibilities);
            foreach (int possibility in listPossibilities)
            {
                // Each candidate gets its own clone, so a failed branch leaves this board and the
                // other branches untouched.
                PieceSolver tmpSudoku = this.Clone();
                Debug.WriteLine(StringResolver.GetString(-1671102184) + lowestPosibilities.row + StringResolver.GetString(-1671101769) + lowestPosibilities.col + StringResolver.GetString(-1671101784));
                tmpSudoku[lowestPosibilities.row, lowestPosibilities.col].Value(possibility);
                // The recursive count from each branch is summed. For example, branches yielding 1
                // and 0 give 1.
                turnsFound += tmpSudoku.backtrackSolver(solutions);
                // Keeps the board of the most recent branch that ended with no empty cells.
                if (tmpSudoku.createListOfUnfilledCells(Slot.Empty).Count == 0)
                {
                    tmpSrcBoard = tmpSudoku.Clone();
                }

                // With solutions = 2, the search stops as soon as a second solution is counted,
                // even if more candidates remain.
                if (turnsFound >= solutions)
                {
                    break;
                }
            }

            // Puts the last complete board found, or the starting clone if none was found, back
            // into this instance.
            srcBoard = tmpSrcBoard.srcBoard;
        }
        return turnsFound;
    }

    //Soltitude for squares
    bool checkIfSoLitudeSquares(List<Piece> listOfUnfilledCells)
    {
        // Fills every cell with exactly one candidate. The loop runs backward so that RemoveAt
        // does not shift the unvisited entries.
        for (int index = listOfUnfilledCells.Count - 1; index >= 0; index--)
        {
            Piece listItem = listOfUnfilledCells[index];
            List<int> listPossibilites = findPossibilities(listItem);

            if (listPossibilites.Count == 1)
            {
                Debug.WriteLine(StringResolver.GetString(-1671102005) + listItem.row + StringResolver.GetString(-1671101769) + listItem.col + StringResolver.GetString(-1671101784));
                srcBoard[listItem.row, listItem.col].Value(listPossibilites[0]);
                listOfUnfilledCells.RemoveAt(index);
            }
            else if (listPossibilites.Count == 0)
            {
                // A cell with no candidates means the board cannot be completed.
                Debug.WriteLine(StringResolver.GetString(-1671102417) + listItem.row + StringResolver.GetString(-1671101769) + listItem.col + StringResolver.GetString(-1671101784));
                return false;
            }
        }
        return true;
    }

    //Soltitude for lines
    bool checkIfSoLitudeLine(List<Piece> listOfUnfilledCells, bool horizontal)
    {
        // Finds lines with exactly one missing value, reading rows when horizontal is true and
        // columns otherwise.
        int lineCount = horizontal ? boardSize.row : boardSize.col;
        int lineLength = horizontal ? boardSize.col : boardSize.row;

        int line = 0;
        while (line < lineCount)
        {
            List<int> listPossibilites = new List<int>();

            // Starts from the full candidate set 1..boardSize.row, then strikes out the values
            // already placed in the line.
            int counterLine = 1;
            while (counterLine <= boardSize.row)
            {
                listPossibilites.Add(counterLine);
                counterLine++;
            }

            int lineCounter = 0;
            while (lineCounter < lineLength)
            {
                if (horizontal == true)
                {
                    if (srcBoard[line, lineCounter].Value() != (int)Slot.Empty)
                    {
                        // Removing a value that is already gone does nothing.
                        listPossibilites.Remove(srcBoard[line, lineCounter].Value());
                    }
                }
                else
                {
                    if (srcBoard[lineCounter, line].Value() != (int)Slot.Empty)
                    {
                        listPossibilites.Remove(srcBoard[lineCounter, line].Value());
                    }
                }

                lineCounter++;
            }

            // For example, a line of nine cells holding eight distinct values leaves one value.
            // Only the first unfilled cell found in that line is tried with it.
            if (listPossibilites.Count == 1)
            {
                foreach (Piece listItem in listOfUnfilledCells)
                {
                    if ((horizontal ? listItem.row : listItem.col) == line)
                    {
                        if (isPossibleValue(listPossibilites[0], listItem))
                        {
                            Debug.WriteLine((horizontal ? StringResolver.GetString(-1671102203) : StringResolver.GetString(-1671102135)) + listItem.row + StringResolver.GetString(-1671101769) + listItem.col + StringResolver.GetString(-1671101784));
                            srcBoard[listItem.row, listItem.col].Value(listPossibilites[0]);
                            // Removing from the list inside foreach works only because of the
                            // immediate break. Continuing the enumeration would throw.
                            listOfUnfilledCells.Remove(listItem);
                            break;
                        }
                        else
                        {
                            Debug.WriteLine((horizontal ? StringResolver.GetString(-1671102104) : StringResolver.GetString(-1671102033)) + listItem.row + StringResolver.GetString(-1671101769) + listItem.col + StringResolver.GetString(-1671101784));
                            // The lone missing value is not allowed in that cell, so this branch
                            // is reported as contradictory.
                            return false;
                        }
                    }
                }
            }

            line++;
        }
        return true;
    }

    //Soltitude for regions
    bool checkIfSoLitudeRegion(List<Piece> listOfUnfilledCells)
    {
        // Walks the board in region-sized blocks. On a 9x9 board with 3x3 regions, yMult and xMult
        // each run 0..2, and block (yMult 2, xMult 1) covers rows 6..8 and columns 3..5.
        int yMult = 0;
        while (yMult < (boardSize.row / boardRegionSize.row))
        {
            int xMult = 0;
            while (xMult < (boardSize.col / boardRegionSize.col))
            {
                int xPos = xMult * boardRegionSize.col;
                int yPos = yMult * boardRegionSize.row;
                List<int> region = new List<int>();

                int counterRegion = 1;
                // Like the line pass, each region starts from the candidates 1..boardSize.row
                // before its placed values are removed.
                while (counterRegion <= boardSize.row)
                {
                    region.Add(counterRegion);
                    counterRegion++;
                }

                int yCounter = yPos;
                while (yCounter < yPos + (boardRegionSize.row))
                {
                    int xCounter = xPos;
                    while (xCounter < xPos + (boardRegionSize.col))
                    {
                        if (srcBoard[yCounter, xCounter].Value() != (int)Slot.Empty)
                        {
                            region.Remove(srcBoard[yCounter, xCounter].Value());
                        }

                        xCounter++;
                    }
                    yCounter++;
                }

                if (region.Count == 1)
                {
                    foreach (Piece listItem in listOfUnfilledCells)
                    {
                        // Selects the first unfilled cell inside the current block, and it alone
                        // receives the region's lone missing value.
                        if (listItem.row >= yPos && listItem.row < yPos + (boardRegionSize.row)
                            && listItem.col >= xPos && listItem.col < xPos + (boardRegionSize.col))
                        {
                            if (isPossibleValue(region[0], listItem) == true)
                            {
                                Debug.WriteLine(StringResolver.GetString(-1671102069) + listItem.row + StringResolver.GetString(-1671101769) + listItem.col + StringResolver.GetString(-1671101784));
                                srcBoard[listItem.row, listItem.col].Value(region[0]);
                                // The break right after this removal keeps the foreach enumeration
                                // from failing.
                                listOfUnfilledCells.Remove(listItem);
                                break;
                            }
                            else
                            {
                                Debug.WriteLine(StringResolver.GetString(-1671101976) + listItem.row + StringResolver.GetString(-1671101769) + listItem.col + StringResolver.GetString(-1671101784));
                                // The region's missing value is not possible in that cell, so the
                                // board has no solution down this path.
                                return false;
                            }
                        }
                    }
                }
                xMult++;
            }
            yMult++;
        }
        return true;
    }
}
