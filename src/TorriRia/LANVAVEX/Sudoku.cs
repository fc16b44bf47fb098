/*
 * Generates Sudoku puzzles whose givens are symmetric under a half-turn of the board. generate
 * picks a target range of pattern entries from the difficulty and keeps calling constructAPuzzle
 * on one seeded Grid until an attempt is accepted. Each attempt builds a random full solution by
 * backtracking, then shrinks a shuffled pattern of mirrored cell pairs while a forced-move solver
 * can still complete the board. That solver uses hidden and naked singles, plus mark-based
 * eliminations above difficulty 2. Every solve goes through placeNumber and removeNumber, which
 * keep per-unit digit masks and an undo stack in step, and undoes its own placements so the next
 * solve starts on an empty board.
 */
using System;
using System.Collections.Generic;

namespace TorriRia.LANVAVEX
{
    public static class Sudoku
    {
        /// <summary>
        /// Builds one puzzle and returns the Grid holding its givens and solution. diffNum indexes
        /// arrClues only when cluesOverride is -1, because the conditional evaluates just the
        /// chosen branch. diffNum is still passed on as the difficulty either way.
        /// </summary>
        public static Grid generate(int diffNum, int seed, int cluesOverride = -1)
        {
            // These count pattern entries, not givens: each entry stands for a cell and its
            // mirror. So 20 entries put 40 digits on the board, or 39 when the centre cell is one
            // of them.
            int[] arrClues = {39, 20, 13, 12, 12};

            Sudoku.Grid grid = new Sudoku.Grid(seed);
            int clue = (cluesOverride != -1) ? cluesOverride : arrClues[diffNum];
            // The accepted window is clue plus or minus one; for diffNum 1, clue 20 gives 19 to
            // 21.
            int cluesAtleast = clue - 1;
            int cluesAtmost = clue + 1;

            // For diffNum 3, clue 12 becomes a window of 10 to 14, which constructAPuzzle then
            // raises by two again.
            if (diffNum > 2)//done to decrease random generations of boards
            {
                cluesAtmost += 1;
                cluesAtleast--;
            }
            bool bSucc = grid.constructAPuzzle(cluesAtleast, cluesAtmost, diffNum);
            // Retries on the same Grid with no attempt limit. Its rng has moved on, so each
            // attempt draws a new solution and a new shuffle.
            while (!bSucc)
            {
                bSucc = grid.constructAPuzzle(cluesAtleast, cluesAtmost, diffNum);
            }
            return grid;
        }

        /*/
        //@ Grid
        /*/

        public class Grid
        {
            /// <summary>
            /// Seeded source for every random choice: fill start cell, candidate order and pattern
            /// shuffle. One seed with the same arguments gives the same sequence of choices.
            /// </summary>
            private System.Random rng;

            /// <summary>
            /// Indexed [dimension][unit], with dimension 0 for rows, 1 for columns and 2 for boxes.
            /// Bit d-1 is set while digit d is not yet placed in that unit, so 511 means the unit
            /// is empty.
            /// </summary>
            private int[][] dimBits;
            /// <summary>
            /// Number of placements on miArrCellStack, which is also the next free slot there; 81
            /// means the working board is full.
            /// </summary>
            private int numFilledCells;
            /// <summary>
            /// For each bitmask from 0 to 512, how many digits it holds. A cell's candidate count
            /// is miArrCodeToCount[getCellBits(cell)].
            /// </summary>
            private int[] miArrCodeToCount;
            /// <summary>
            /// Working board, with 0 for empty. During solves it changes only through placeNumber
            /// and removeNumber; after an accepted puzzle it holds just the givens.
            /// </summary>
            private int[] miArrGrid;
            /// <summary>
            /// For each bitmask, its digits in ascending order; code 5 (binary 101), for example,
            /// gives {1, 3}.
            /// </summary>
            private int[][] miArrCodeToValues;
            /// <summary>
            /// Maps [dimension][cell] to the row, column or box number of that cell.
            /// </summary>
            private int[][] miArrCellToDim;
            /// <summary>
            /// Maps [dimension][unit] to that unit's nine cell indices in ascending order.
            /// </summary>
            private int[][][] miArrDimCells;
            private int[] cells;

            /// <summary>
            /// Snapshot of candidate masks that initcellVCENum takes for empty cells; toString
            /// prints it.
            /// </summary>
            private int[] miArrCellBits;

            /// <summary>
            /// Indexed by digit 1 to 9: RemoveCodes holds the digit's bit and AddCodes its
            /// complement, and index 0 stays 0 in both. placeNumber ANDs with AddCodes to clear the
            /// bit; removeNumber ORs with RemoveCodes to set it back.
            /// </summary>
            private int[] miArrRemoveCodes;
            private int[] miArrAddCodes;

            /// <summary>
            /// Difficulty asked of constructAPuzzle; 3 and above turn on mark-based eliminations in
            /// getNumSolForHintPat.
            /// </summary>
            private int miDiffLevelWanted;
            /// <summary>
            /// How many tryByVCE calls ended in a placement during the last solve; constructAPuzzle
            /// uses it to tell difficulty 3 from 4.
            /// </summary>
            private int miDiffLevelUsedCount;

            /// <summary>
            /// Builds the fixed lookup tables (unit membership, mask decoding and the peer matrix)
            /// and an empty board with every unit mask at 511.
            /// </summary>
            public Grid(int seed)
            {
                rng = new System.Random(seed);
                dimBits = new int[3][];
                miArrCellToDim = new int[3][];
                miArrDimCells = new int[3][][];
                cells = new int[81];
                miArrCellBits = new int[81];
                miArrRemoveCodes = new int[10];
                miDiffLevelWanted = 1;
                miDiffLevelUsedCount = 0;
                miArrAddCodes = new int[10];
                miArrCellStack = new int[81];
                // 513 slots, so that every code from 0 to 512 has an entry.
                miArrCodeToCount = new int[513];
                miArrCodeToValues = new int[513][];
                miArrGrid = new int[81];
                miArrSecondaryGrid = new int[81];
                bitsAllOn = 511;
                miArrcellVCENum = new int[81][];
                boardCellInf = new int[81][];
                vcePassCount = 0;

                for (int index = 0; index < 3; ++index)
                {
                    dimBits[index] = new int[9];
                    miArrCellToDim[index] = new int[81];
                    for (int j = 0; j < 9; ++j)
                    {
                        dimBits[index][j] = bitsAllOn;
                    }
                }

                int nBoxRow = 3;
                int nBoxCol = 3;

                for (int nCell = 0; nCell < 81; ++nCell)
                {
                    int row = nCell/9;
                    int column = nCell%9;
                    miArrCellBits[nCell] = 0;
                    miArrCellToDim[0][nCell] = row;
                    miArrCellToDim[1][nCell] = column;
                    miArrGrid[nCell] = 0;
                    miArrCellStack[nCell] = 0;
                    miArrSecondaryGrid[nCell] = 0;
                    int boxRow = row/nBoxRow;
                    int boxColumn = column/nBoxCol;
                    // Boxes are numbered row-major: cell 50 is in row 5, column 5, so it is in box
                    // 1*3+1 = 4.
                    miArrCellToDim[2][nCell] = boxRow*nBoxRow + boxColumn;
                    miArrcellVCENum[nCell] = new int[10];
                    for (int index = 0; index <= 9; ++index)
                    {
                        miArrcellVCENum[nCell][index] = 0;
                    }
                }

                for (int index = 0; index < 9; ++index)
                {
                    // Digit 4, for example, gets remove code 8 (bit 3) and add code ~8.
                    miArrRemoveCodes[index + 1] = 1 << index;
                    miArrAddCodes[index + 1] = ~miArrRemoveCodes[index + 1];
                }

                // Bits 0 to 9 are tested, so code 512 decodes to the single value 10. Masks built
                // from dimBits only ever use bits 0 to 8.
                for (int code = 0; code <= 512; ++code)
                {
                    List<int> list = new List<int>();
                    for (int index = 0; index <= 9; ++index)
                    {
                        if ((code & (1 << index)) == 1 << index)
                        {
                            list.Add(index + 1);
                        }
                    }
                    miArrCodeToValues[code] = list.ToArray();
                    miArrCodeToCount[code] = miArrCodeToValues[code].Length;
                }

                for (int iD = 0; iD < 3; ++iD)
                {
                    miArrDimCells[iD] = new int[9][];
                    for (int iCons = 0; iCons < 9; ++iCons)
                    {
                        List<int> list = new List<int>();
                        for (int nCell = 0; nCell < 81; ++nCell)
                        {
                            if (miArrCellToDim[iD][nCell] == iCons)
                            {
                                list.Add(nCell);
                            }
                        }
                        miArrDimCells[iD][iCons] = list.ToArray();
                    }
                }

                for (int index = 0; index < 81; ++index)
                {
                    cells[index] = 0;
                }

                // Runs last because it reads miArrCellToDim and miArrDimCells, which are built
                // above.
                initCellInflences();
            }

            /// <summary>
            /// Returns the live working array, not a copy. After an accepted puzzle, given cells
            /// hold their digit and all others hold 0.
            /// </summary>
            public int[] Givens
            {
                get { return miArrGrid; }
            }

            /// <summary>
            /// The full solution, also returned as the live array. After an accepted puzzle each
            /// given is negated: a given 7 reads -7, while a non-given 4 reads 4.
            /// </summary>
            public int[] Solution
            {
                get { return miArrSecondaryGrid; }
            }

            /*
            private methods
            */

            private int getCellBits(int iCell)
            {
                // A cell's candidates are the digits missing from its row, column and box at once,
                // found by ANDing the three unit masks. It does not check whether the cell itself
                // is filled, so callers test miArrGrid first.
                return dimBits[0][miArrCellToDim[0][iCell]] &
                       dimBits[1][miArrCellToDim[1][iCell]] &
                       dimBits[2][miArrCellToDim[2][iCell]];
            }

            /// <summary>
            /// Reads the cells array, which is separate from the working board miArrGrid.
            /// </summary>
            private int getValue(int col, int row)
            {
                return cells[row*9 + col];
            }

            /// <summary>
            /// Row-major index: column 4, row 2 gives 22.
            /// </summary>
            private int getIndex(int col, int row)
            {
                return row*9 + col;
            }

            /// <summary>
            /// Cells in the order placeNumber filled them, so removeNumber can undo them in
            /// reverse.
            /// </summary>
            private int[] miArrCellStack;

            /// <summary>
            /// Puts num in cell at, clears num from that cell's row, column and box masks, and
            /// pushes the cell. It checks nothing: the cell must be empty and num one of its
            /// candidates, or the masks and stack no longer match the board.
            /// </summary>
            private void placeNumber(int at, int num)
            {
                for (int index = 0; index < 3; ++index)
                {
                    dimBits[index][miArrCellToDim[index][at]] &= miArrAddCodes[num];
                }
                miArrGrid[at] = num;
                miArrCellStack[numFilledCells++] = at;
            }

            /// <summary>
            /// Undoes the latest placeNumber: pops the cell, sets its digit's bit back in the three
            /// unit masks and empties the cell. numFilledCells must be above 0.
            /// </summary>
            private void removeNumber()
            {
                int nLastCellIndex = miArrCellStack[--numFilledCells];
                int nLastNumber = miArrGrid[nLastCellIndex];

                for (int index = 0; index < 3; ++index)
                {
                    dimBits[index][miArrCellToDim[index][nLastCellIndex]] |= miArrRemoveCodes[nLastNumber];
                }
                miArrGrid[nLastCellIndex] = 0;
            }

            /// <summary>
            /// Picks the empty cell with the fewest candidates, scanning from a random start and
            /// wrapping; among ties, the first one reached wins. Returns -1 as soon as an empty
            /// cell has no candidate, and also when no cell is empty.
            /// </summary>
            private int getMinPossibilityCellIndexRand()
            {
                int minCount = 10;
                int nSelCell = -1;
                int startOffset = this.rng.Next(0, 81);
                for (int index = 0; index < 81; ++index)
                {
                    int nCell = (index + startOffset)%81;
                    if (miArrGrid[nCell] == 0)
                    {
                        int codeVal = getCellBits(nCell);
                        int count = miArrCodeToCount[codeVal];
                        if (count < minCount)
                        {
                            if (count == 0)
                            {
                                return -1;
                            }
                            else
                            {
                                minCount = count;
                                nSelCell = nCell;
                            }
                        }
                    }
                }
                return nSelCell;
            }

            /// <summary>
            /// In-place Fisher–Yates shuffle of the first arLength elements; returns the same
            /// array.
            /// </summary>
            private int[] shuffleArray(ref int[] arrayData, int arLength)
            {
                int nLen = arLength;
                while (nLen != 0)
                {
                    // nLen-- runs after the call, so j is drawn below the old length and swapped
                    // with the slot at the new nLen. With 41 entries, the first swap picks j in
                    // 0..40 and swaps it with index 40.
                    int j = rng.Next(0, nLen--);
                    int tmpArr = arrayData[nLen];
                    arrayData[nLen] = arrayData[j];
                    arrayData[j] = tmpArr;
                }
                return arrayData;
            }

            /// <summary>
            /// Uses every positive entry of miArrSecondaryGrid as a clue, so negated givens are
            /// skipped. It adds eliminations when miDiffLevelWanted is 3 or more, returns 1 if the
            /// board fills and 2 if the solver stalls, and undoes all placements before returning.
            /// </summary>
            private int getNumSolForHintPat()
            {
                numFilledCells = 0;
                miDiffLevelUsedCount = 0;
                for (int nCell = 0; nCell < 81; ++nCell)
                {
                    if (miArrSecondaryGrid[nCell] > 0)
                    {
                        placeNumber(nCell, miArrSecondaryGrid[nCell]);
                    }
                }
                int solveValue = 2;
                while (true)
                {
                    parallelFill();
                    if (numFilledCells == 81)
                    {
                        solveValue = 1;
                        break;
                    }
                    if (miDiffLevelWanted >= 3)
                    {
                        bool bSuccess = tryByVCE(false);
                        if (!bSuccess)
                        {
                            solveValue = 2;
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                while (numFilledCells > 0)
                {
                    removeNumber();
                }
                return solveValue;
            }

            /// <summary>
            /// Places the first nHintsInPattern entries, each with its mirror, using digits from
            /// the full solution, then fills by forced moves. Returns 1 when the board fills and 2
            /// when the solver stalls; 2 is not a count of solutions. It needs an empty board on
            /// entry, which its closing undo loop leaves for the next call.
            /// </summary>
            private int getNumSolForHintPattern(ref int[] hintPattern, int nHintsInPattern, int diffLevel)
            {
                numFilledCells = 0;
                for (int nHintNumber = 0; nHintNumber < nHintsInPattern; ++nHintNumber)
                {
                    int nHintCell = hintPattern[nHintNumber];
                    // 80 - cell is the half-turn mirror: cell 0 (row 0, column 0) pairs with 80
                    // (row 8, column 8), and cell 13 pairs with 67.
                    int nSymmetricCell = 80 - nHintCell;
                    placeNumber(nHintCell, miArrSecondaryGrid[nHintCell]);
                    // Cell 40, the centre, is its own mirror, so it is placed once.
                    if (nHintCell != nSymmetricCell)
                    {
                        placeNumber(nSymmetricCell, miArrSecondaryGrid[nSymmetricCell]);
                    }
                }
                int solveValue = 2;
                // Reset on each solve, so the count read afterwards reflects only the last pattern
                // tested.
                miDiffLevelUsedCount = 0;
                // Alternates propagation with one elimination step. Each successful tryByVCE
                // places at least one digit, so the loop goes on only while progress is made.
                while (true)
                {
                    parallelFill();
                    if (numFilledCells == 81)
                    {
                        solveValue = 1;
                        break;
                    }
                    // Levels up to 2 stop at what hidden and naked singles can reach.
                    if (diffLevel > 2)
                    {
                        bool bSuccess = tryByVCE(false);
                        if (!bSuccess)
                        {
                            solveValue = 2;
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                while (numFilledCells > 0)
                {
                    removeNumber();
                }
                return solveValue;
            }

            private void fillArrayWithZero(ref int[] theArray, int theArrayLength)
            {
                for (int i = 0; i < theArrayLength; i++)
                {
                    theArray[i] = 0;
                }
            }

            /// <summary>
            /// One elimination round using the marks in miArrcellVCENum. For each unit and each
            /// digit still missing there, it lists that unit's unmarked empty cells for the digit,
            /// then marks the digit out of every empty cell that sees all of them. Returns true if
            /// any new mark was set.
            /// </summary>
            private bool iiSD(bool thebUseXWing)
            {
                bool bSdSucceeded = false;
                fillArrayWithZero(ref this.cellsArrA, 81);
                fillArrayWithZero(ref this.cellsArrB, 81);
                for (int iD = 0; iD < 3; iD++)
                {
                    for (int iCons = 0; iCons < 9; iCons++)
                    {
                        int codesCell = dimBits[iD][iCons];
                        int countNums = miArrCodeToCount[codesCell];
                        for (int iNum = 0; iNum < countNums; iNum++)
                        {
                            int num = miArrCodeToValues[codesCell][iNum];
                            // Example: if 6 can go only in cells 0 and 1 of box 0, every empty
                            // cell of row 0 from column 3 on sees both, so those cells lose 6.
                            int nPlaces = getPlacesForNumInCons(iD, iCons, num, ref this.cellsArrA);
                            // With zero places the inner check never runs, so every empty cell
                            // counts as intersecting; with one place, the result is that cell's
                            // peers.
                            int nIntersectingCells = getIntersectingCells(ref this.cellsArrA, nPlaces, ref this.cellsArrB);
                            if (nIntersectingCells > 0)
                            {
                                bool bSuccess = eliminateNI(ref this.cellsArrB, nIntersectingCells, num);
                                if (bSuccess)
                                {
                                    bSdSucceeded = true;
                                }
                            }
                        }
                    }
                }
                return bSdSucceeded;
            }
            /// <summary>
            /// Stamp base for marks: initcellVCENum leaves it at 1, and eliminateNI writes
            /// vcePassCount + 1.
            /// </summary>
            private int vcePassCount;
            /// <summary>
            /// Rebuilds marks from the current candidates, then repeats elimination rounds. It
            /// returns true once solveAfterVCE places a digit by the mark rule, or false when a
            /// round adds no mark. Marks only grow and each round must add one to continue, so the
            /// loop ends.
            /// </summary>
            private bool tryByVCE(bool bUseXwing)
            {
                vcePassCount = 0;
                initcellVCENum();
                while (true)
                {
                    bool bSdP = iiSD(bUseXwing);
                    if (!bSdP)
                    {
                        return false;
                    }
                    // Digits placed in solveAfterVCE's first part stay on the board even when it
                    // returns false.
                    bSdP = solveAfterVCE();
                    if (bSdP)
                    {
                        miDiffLevelUsedCount++;
                        return true;
                    }
                }
            }
            /// <summary>
            /// Marks number out of each listed empty cell not yet marked for it. Returns true only
            /// when a new mark was set, which is what lets tryByVCE stop.
            /// </summary>
            private bool eliminateNI(ref int[] cellsArr, int arrSize, int number)
            {
                bool mechWorked = false;
                for (int index = 0; index < arrSize; index++)
                {
                    int nCell = cellsArr[index];
                    if (miArrGrid[nCell] != 0)
                    {
                        continue;
                    }
                    if (miArrcellVCENum[nCell][number] == 0)
                    {
                        miArrcellVCENum[nCell][number] = vcePassCount + 1;
                        mechWorked = true;
                    }
                }
                return mechWorked;
            }
            /// <summary>
            /// Counts the empty cells of one unit whose mark for num is still 0, and writes them to
            /// the front of listBuff when it is not null.
            /// </summary>
            private int getPlacesForNumInCons(int iD, int icons, int num, ref int[] listBuff)
            {
                int nPlaces = 0;
                for (int index = 0; index < 9; index++)
                {
                    int currCell = miArrDimCells[iD][icons][index];
                    if (miArrGrid[currCell] != 0)
                    {
                        continue;
                    }
                    // Reads marks, not getCellBits, so the result is only meaningful after
                    // initcellVCENum has built them.
                    if (miArrcellVCENum[currCell][num] == 0)
                    {
                        if (listBuff != null)
                        {
                            listBuff[nPlaces] = currCell;
                        }
                        nPlaces++;
                    }
                }
                return nPlaces;
            }

            /// <summary>
            /// Set once a complete board has been copied out; it tells every level of recFillRandom
            /// to stop trying candidates.
            /// </summary>
            private bool bRandSolFound;
            /// <summary>
            /// Backtracking fill of the empty board. It picks the most constrained cell, tries each
            /// candidate from a random start, propagates forced moves and recurses, then undoes
            /// what it added. The first full board is copied to miArrSecondaryGrid, so the working
            /// board ends empty again.
            /// </summary>
            private bool recFillRandom()
            {
                if (numFilledCells == 81)
                {
                    bRandSolFound = true;
                    for (int i = 0; i < 81; i++)
                    {
                        miArrSecondaryGrid[i] = miArrGrid[i];
                    }
                    return true;
                }
                int nSelCell = getMinPossibilityCellIndexRand();
                if (nSelCell == -1)
                {
                    // Dead end: some empty cell has no candidate.
                    return false;
                }
                int numCode = getCellBits(nSelCell);
                if (miArrCodeToCount[numCode] <= 0)
                {
                    return false;
                }
                else
                {
                    // Rotates the order in which candidates are tried: with 3 candidates and seed
                    // 10, the indices tried are 1, 2, 0.
                    int seed = rng.Next(0, 81);
                    for (int i = 0; i < miArrCodeToCount[numCode]; i++)
                    {
                        int num = (seed + i) % miArrCodeToCount[numCode];
                        int prevNumFilledCells = numFilledCells;
                        int val = miArrCodeToValues[numCode][num];
                        placeNumber(nSelCell, val);
                        // Recurses only when propagation found no contradiction.
                        if (parallelFill())
                        {
                            recFillRandom();
                        }
                        // Removes the trial digit and everything parallelFill added for it,
                        // restoring the board this level started from.
                        while (prevNumFilledCells < numFilledCells)
                        {
                            removeNumber();
                        }
                        if (bRandSolFound)
                        {
                            return true;
                        }
                    }
                    // True here does not mean a board was found; callers check bRandSolFound.
                    return true;
                }
            }

            /// <summary>
            /// Scratch lists for iiSD: the places for a digit, then the cells that see all of them.
            /// </summary>
            private int[] cellsArrA = new int[81];
            private int[] cellsArrB = new int[81];

            /// <summary>
            /// Applies forced moves until none remain. Each sweep places any digit missing from a
            /// unit that has exactly one possible cell there; only when a whole sweep places
            /// nothing are single-candidate cells filled. Returns false as soon as a missing digit
            /// has no cell in its unit, leaving earlier placements for the caller to undo. True
            /// means nothing more is forced, not that the board is full.
            /// </summary>
            private bool parallelFill()
            {
                bool isOccurance = true;
                while (isOccurance)
                {
                    isOccurance = false;
                    for (int iD = 0; iD < 3; iD++)
                    {
                        for (int iCell = 0; iCell < 9; iCell++)
                        {
                            // Read once per unit, so a digit placed later in the same sweep still
                            // gets its turn, and its check sees the updated cell masks.
                            int codeCell = dimBits[iD][iCell];
                            int countNums = miArrCodeToCount[codeCell];
                            for (int iNum = 0; iNum < countNums; iNum++)
                            {
                                int setBitsInt = miArrCodeToValues[codeCell][iNum];
                                int bitToCheck = 1 << (setBitsInt - 1);
                                int countCellsWithThisNum = 0;
                                int lastHitCellIndex = -1;
                                for (int iDimCell = 0; iDimCell < 9; iDimCell++)
                                {
                                    int nCell = miArrDimCells[iD][iCell][iDimCell];
                                    if (miArrGrid[nCell] != 0)
                                    {
                                        continue;
                                    }
                                    int cellNumCode = getCellBits(nCell);
                                    if ((cellNumCode & bitToCheck) == bitToCheck)
                                    {
                                        countCellsWithThisNum++;
                                        lastHitCellIndex = nCell;
                                        // Two hits already rule out a single place, so the scan
                                        // stops early.
                                        if (countCellsWithThisNum > 1)
                                        {
                                            break;
                                        }
                                    }
                                }
                                // Also catches two missing digits forced into the same cell: the
                                // first is placed, and the second then finds no cell.
                                if (countCellsWithThisNum == 0)
                                {
                                    return false;
                                }
                                if (countCellsWithThisNum == 1)
                                {
                                    placeNumber(lastHitCellIndex, setBitsInt);
                                    isOccurance = true;
                                }
                            }
                        }
                    }
                    if (isOccurance)
                    {
                        continue;
                    }
                    for (int nCell = 0; nCell < 81; ++nCell)
                    {
                        if (miArrGrid[nCell] != 0)
                        {
                            continue;
                        }
                        int cellNumCode = getCellBits(nCell);
                        if (miArrCodeToCount[cellNumCode] == 1)
                        {
                            placeNumber(nCell, miArrCodeToValues[cellNumCode][0]);
                            isOccurance = true;
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// Writes the working board directly; dimBits and the placement stack stay unchanged.
            /// </summary>
            private void setValue(int column, int row, int value)
            {
                miArrGrid[getIndex(column, row)] = value;
            }

            /// <summary>
            /// Produces a new full solution in miArrSecondaryGrid. It resets the counter without
            /// undoing anything, so it relies on the board already being empty, as earlier solves'
            /// undo loops leave it.
            /// </summary>
            private void makeARandomPuzzle()
            {
                numFilledCells = 0;
                bRandSolFound = false;
                recFillRandom();
            }

            /// <summary>
            /// True if another cell in the same row, column or box holds the same non-zero digit;
            /// an empty cell never conflicts.
            /// </summary>
            private bool checkConflict(int iCell)
            {
                for (int iDimType = 0; iDimType < 3; iDimType++)
                {
                    int nDimNumber = miArrCellToDim[iDimType][iCell];
                    int nCellNumber = miArrGrid[iCell];
                    for (int i = 0; i < 9; i++)
                    {
                        int cDim = miArrDimCells[iDimType][nDimNumber][i];
                        int dimNumber = miArrGrid[cDim];
                        if ((dimNumber == nCellNumber) && (iCell != cDim) && (nCellNumber != 0))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Shuffled pattern over cells 0 to 40, the first half of the board plus the centre.
            /// Each entry also stands for its mirror, so the pattern can reach every cell; entries
            /// past the current length act as spares.
            /// </summary>
            private int[] allPossibleHints = new int[41];

            /// <summary>
            /// One attempt: a new solution, a shuffled pattern, then removal of entries while
            /// forced moves can still complete the board. It accepts only when the final entry
            /// count is in the window and, for difficulty 3 or 4, the elimination count fits. On
            /// success it writes the givens and marks them in the solution; on false the board is
            /// left empty for a retry.
            /// </summary>
            public bool constructAPuzzle(int nHintsAtleast, int nHintsAtmost, int theDiffLevel)
            {
                miDiffLevelWanted = theDiffLevel;
                miDiffLevelUsedCount = 0;
                makeARandomPuzzle();
                int nPatternSize = 41;
                fillArrayWithZero(ref allPossibleHints, nPatternSize);
                for (int nCell = 0; nCell < nPatternSize; nCell++)
                {
                    allPossibleHints[nCell] = nCell;
                }
                shuffleArray(ref allPossibleHints, nPatternSize);
                // The target is the window's midpoint, so 19 and 21 give 20. Above difficulty 2,
                // the target and both bounds move up by 2: 10 to 14 becomes 12 to 16, with target
                // 14.
                int nHints = (nHintsAtleast + nHintsAtmost)/2;
                if (miDiffLevelWanted > 2)
                {
                    nHints += 2;
                    nHintsAtleast += 2;
                    nHintsAtmost += 2;
                }
                // Starts with 39 of the 41 entries; the last two stay outside as spares.
                int nStoneCount = nPatternSize - 2;
                int iPatSearch = 0;
                int solveValue = 0;
                int iOffCell = -1;
                while (iPatSearch < nStoneCount)
                {
                    solveValue = getNumSolForHintPattern(ref allPossibleHints, nStoneCount, theDiffLevel);
                    if (solveValue == 1)
                    {
                        // For diffNum 0 the target of 39 equals the starting length, so the first
                        // solvable pattern is kept unchanged.
                        if (nStoneCount <= nHints)
                        {
                            break;
                        }
                        else
                        {
                            // Still solvable and above target: drop the last entry and remember
                            // it.
                            iOffCell = allPossibleHints[nStoneCount-1];
                            nStoneCount--;
                            continue;
                        }
                    }
                    // Dropping made the pattern unsolvable. The dropped entry goes back in at
                    // position iPatSearch, the entry that was there becomes the one left out, and
                    // the pattern is tested again. iPatSearch only moves forward, and the search
                    // stops once it reaches nStoneCount.
                    if (iOffCell != -1)
                    {
                        if (iPatSearch < nStoneCount)
                        {
                            int nTmp = allPossibleHints[iPatSearch];
                            allPossibleHints[iPatSearch] = iOffCell;
                            iPatSearch++;
                            iOffCell = nTmp;
                            continue;
                        }
                        break;
                    }
                    // Reached only when the starting 39-entry pattern already stalls, since
                    // nothing has been dropped yet.
                    break;
                }
                // This check uses the count before the possible re-add below, so an accepted
                // puzzle can have one entry more than nHintsAtmost.
                if (nStoneCount <= nHintsAtmost && nStoneCount >= nHintsAtleast)
                {
                    solveValue = getNumSolForHintPattern(ref allPossibleHints, nStoneCount, miDiffLevelWanted);
                    // If the current pattern stalls, the last entry left out is put back.
                    if (solveValue > 1)
                    {
                        allPossibleHints[nStoneCount++] = iOffCell;
                    }
                    // Solved again only to set miDiffLevelUsedCount for the final pattern.
                    // Difficulty 3 needs fewer than 3 elimination steps and difficulty 4 at least
                    // 3; below 3 no eliminations run, so the count stays 0.
                    solveValue = getNumSolForHintPattern(ref allPossibleHints, nStoneCount, miDiffLevelWanted);
                    if (miDiffLevelWanted == 3)
                    {
                        if (miDiffLevelUsedCount >= 3)
                        {
                            return false;
                        }
                    }
                    if (miDiffLevelWanted == 4)
                    {
                        if (miDiffLevelUsedCount < 3)
                        {
                            return false;
                        }
                    }
                    // Writes givens straight into miArrGrid, without placeNumber, so the masks
                    // stay at 511 and the stack stays empty.
                    for (int nCell = 0; nCell < nStoneCount; nCell++)
                    {
                        int nHintCell = allPossibleHints[nCell];
                        miArrGrid[nHintCell] = miArrSecondaryGrid[nHintCell];
                        // Negating marks the cell as a given in Solution; gridSolved skips these
                        // cells.
                        miArrSecondaryGrid[nHintCell] *= -1;
                        int nSymmetricCell = 80 - nHintCell;
                        if (nSymmetricCell != nHintCell)
                        {
                            miArrGrid[nSymmetricCell] = miArrSecondaryGrid[nSymmetricCell];
                            miArrSecondaryGrid[nSymmetricCell] *= -1;
                        }
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// True if the digit at (column, row) clashes with none of its peers.
            /// </summary>
            private bool cellValid(int column, int row)
            {
                int nCell = getIndex(column, row);
                return !checkConflict(nCell);
            }

            /// <summary>
            /// Compares every non-given cell (non-negative in Solution) with the working board.
            /// </summary>
            private bool gridSolved()
            {
                for (int iSol = 0; iSol < 81; iSol++)
                {
                    if (miArrSecondaryGrid[iSol]<0)
                    {
                        continue;
                    }
                    if (miArrSecondaryGrid[iSol] != miArrGrid[iSol])
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Debug text: nine rows of the working board, then nine rows of the cached candidate
            /// masks, each value followed by a space.
            /// </summary>
            private string toString()
            {
                string theString = string.Empty;
                string bitsString = " ";

                for (int index = 0; index < 81; ++index)
                {
                    if ((index%9 == 0) && (index != 0))
                    {
                        theString += "\n";
                        bitsString += "\n";
                    }
                    theString = theString + miArrGrid[index].ToString() + " ";
                    bitsString = bitsString + miArrCellBits[index].ToString() + " ";
                }
                theString = theString + "\n" + bitsString;
                return theString;
            }

            /// <summary>
            /// Loads the first 81 characters, one digit each, into the solution array. int.Parse
            /// throws on a non-digit, and a shorter string throws on indexing.
            /// </summary>
            private void fromString(string theString)
            {
                for (int index = 0; index < 81; ++index)
                {
                    miArrSecondaryGrid[index] = int.Parse(theString[index].ToString());
                }
            }

            /// <summary>
            /// Returns a copy of the working board, unlike Givens, which returns the live array.
            /// </summary>
            private int[] toArray()
            {
                int[] arrCells = new int[81];
                for (int i = 0; i < 81; i++)
                {
                    arrCells[i] = miArrGrid[i];
                }
                return arrCells;
            }

            /// <summary>
            /// Overwrites the working board from an 81-element array and returns this; masks and
            /// stack are not updated.
            /// </summary>
            private Grid fromArray(ref int[] arrCells)
            {
                if (arrCells.Length != 81)
                {
                    throw new ArgumentException("Array length is not 81");
                }
                for (int i = 0; i < 81; i++)
                {
                    miArrGrid[i] = arrCells[i];
                }
                return this;
            }

            /// <summary>
            /// Clears all marks. For each empty cell it caches the candidate mask, marks every
            /// digit that is not a candidate with 1 and leaves candidates at 0; filled cells keep
            /// all-zero marks.
            /// </summary>
            private void initcellVCENum()
            {
                for (int index = 0; index < 81; index++)
                {
                    for (int k = 0; k <= 9; k++)
                    {
                        miArrcellVCENum[index][k] = 0;
                    }
                    if (miArrGrid[index] == 0)
                    {
                        int cNum = getCellBits(index);
                        miArrCellBits[index] = cNum;
                        for (int k = 0; k < 9; k++)
                        {
                            miArrcellVCENum[index][k + 1] = 1;
                        }
                        for (int k = 0; k < miArrCodeToCount[cNum]; k++)
                        {
                            int numValueInt = miArrCodeToValues[cNum][k];
                            miArrcellVCENum[index][numValueInt] = 0;
                        }
                    }
                }
                vcePassCount = 1;
            }

            /// <summary>
            /// Marks indexed [cell][digit]: 0 means the digit is still possible for the elimination
            /// logic, and non-zero means it is ruled out (1 from candidates at init, 2 from
            /// eliminateNI).
            /// </summary>
            private int[][] miArrcellVCENum;

            /// <summary>
            /// Peer matrix: [a][b] is 1 when b differs from a and shares its row, column or box,
            /// which gives each cell 20 peers.
            /// </summary>
            private int[][] boardCellInf;

            private int bitsAllOn;

            /// <summary>
            /// Full solution built by recFillRandom; after acceptance, givens are stored negated.
            /// </summary>
            private int[] miArrSecondaryGrid;

            private void initCellInflences()
            {

                for (int cellNumber = 0; cellNumber < 81; cellNumber++)
                {
                    boardCellInf[cellNumber] = new int[81];
                    for (int otherCell = 0; otherCell < 81; otherCell++)
                    {
                        boardCellInf[cellNumber][otherCell] = 0;
                    }
                    for (int iD = 0; iD < 3; iD++)
                    {
                        int nCons = miArrCellToDim[iD][cellNumber];
                        for (int index = 0; index < 9; index++)
                        {
                            int nUnitCell = miArrDimCells[iD][nCons][index];
                            boardCellInf[cellNumber][nUnitCell] = 1;
                        }
                    }
                    // Keeps a cell from counting as its own peer, so a cell listed as a place
                    // never lands in the intersection.
                    boardCellInf[cellNumber][cellNumber] = 0;
                }
            }

            /// <summary>
            /// Collects every empty cell on the board that is a peer of all arrSize listed cells
            /// into destArr, and returns how many there are. The check for each cell stops at the
            /// first listed cell it does not see.
            /// </summary>
            private int getIntersectingCells(ref int[] cellListArr, int arrSize, ref int[] destArr)
            {
                int nIntersectingCells = 0;
                bool bMatchFound = false;
                for (int cell = 0; cell < 81; cell++)
                {
                    if (miArrGrid[cell] != 0)
                    {
                        continue;
                    }
                    bMatchFound = true;
                    for (int j = 0; j < arrSize && bMatchFound; j++)
                    {
                        int nCell = cellListArr[j];
                        bMatchFound = boardCellInf[nCell][cell] == 1;
                    }
                    if (bMatchFound)
                    {
                        destArr[nIntersectingCells] = cell;
                        nIntersectingCells++;
                    }
                }
                return nIntersectingCells;
            }

            /// <summary>
            /// Scratch list of places for one digit in one unit.
            /// </summary>
            private int[] vceCellsArr = new int[81];
            /// <summary>
            /// Placement step after eliminations. First, any missing digit with exactly one
            /// unmarked place in a unit is placed there. Then the first empty cell, by index, left
            /// with exactly one digit that is both a current candidate and unmarked receives it,
            /// and the method returns true at once. Otherwise it returns false, even if the first
            /// part placed digits.
            /// </summary>
            private bool solveAfterVCE()
            {
                fillArrayWithZero(ref vceCellsArr, 81);
                //  SD
                for (int iD = 0; iD < 3; iD++)
                {
                    for (int iCons = 0; iCons < 9; iCons++)
                    {
                        int codesCell = dimBits[iD][iCons];
                        int countNums = miArrCodeToCount[codesCell];
                        for (int iNum = 0; iNum < countNums; iNum++)
                        {
                            int num = miArrCodeToValues[codesCell][iNum];
                            int nPlaces = getPlacesForNumInCons(iD, iCons, num, ref vceCellsArr);
                            if (nPlaces == 1)
                            {
                                placeNumber(vceCellsArr[0], num);
                            }
                        }
                    }
                }
                //Vce pattern
                for (int nCell = 0; nCell < 81; nCell++)
                {
                    if (miArrGrid[nCell] != 0)
                    {
                        continue;
                    }
                    int codesCell = getCellBits(nCell);
                    int countNums = 0;
                    int lastVCENum = -1;
                    for (int iNum = 0; iNum < miArrCodeToCount[codesCell]; iNum++)
                    {
                        int num = miArrCodeToValues[codesCell][iNum];
                        if (miArrcellVCENum[nCell][num] == 0)
                        {
                            lastVCENum = num;
                            countNums++;
                        }
                    }
                    if (countNums == 1)
                    {
                        placeNumber(nCell, lastVCENum);
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
