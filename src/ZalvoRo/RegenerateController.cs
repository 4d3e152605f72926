/*
 * Runs the gravity-and-refill step of a match board after pieces are removed. A request waits for
 * a delay, then queues one pass through TaskManager. In each pass, existing pieces first fall down
 * their columns from the bottom row up. Empty cells are then filled, either by pulling a piece
 * along the cell's fill path or by creating a new piece, and ChessColumnDropManager animates every
 * queued move. Requests that arrive during a pass set a flag, so one more pass runs before the
 * step ends. When no pass is left, the step either notifies the tutorial and starts the board
 * checks for the current game state, or starts the end-of-level sequences.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
    public class RegenerateController : MonoBehaviour
    {
        /// <summary>
        /// True from the first accepted request until DropAndRegenerateFinish finds no further pass
        /// is needed.
        /// </summary>
        private bool mInDrop = false;
        /// <summary>
        /// Records that a request arrived while a pass was running, so the finish step queues
        /// another pass instead of ending.
        /// </summary>
        private bool mShouldDrop = false;
        private bool mEnableDropDelay = false;

        public void EnableRegenerateController(float delay = 0.7f)
        {
            // Requests made during a pass are merged into one extra pass; their delay argument is
            // ignored.
            if (mInDrop)
            {
                mShouldDrop = true;
            }
            else
            {
                mInDrop = true;
                mShouldDrop = false;

                // StartCoroutine fails on an inactive object. In that case mInDrop is cleared so
                // a later request can start a drop.
                if (this.gameObject != null && this.isActiveAndEnabled)
                {
                    this.StartCoroutine(TestDropAndRegenerateChess(delay));
                }
                else
                {
                    mInDrop = false;
                }
            }
        }

        private System.Collections.IEnumerator TestDropAndRegenerateChess(float delay = 0.7f)
        {
            // The wait uses scaled time, so a paused time scale also holds back the drop.
            yield return new WaitForSeconds(delay);
            // The pass runs as a TaskManager task instead of inside this coroutine, so it is
            // ordered with the other board tasks.
            TaskManager.Instance.AddTask(DropAndRegenerate(), true, 0f);
        }

        private System.Collections.IEnumerator DropAndRegenerate()
        {
            // Cleared at the start of the pass, so only requests made after this point cause a
            // repeat.
            mShouldDrop = false;
            GridManager.Instance.RefreshGridDropPath();
            DropChess();
            // Waits one frame end so the queued column drops can start before the finish task is
            // queued.
            yield return new WaitForEndOfFrame();
            TaskManager.Instance.AddFinishTask(DropAndRegenerateFinish());
        }

        private void DropChess()
        {
            // Clears the column drop queue left by the previous pass before this pass adds to it.
            ChessColumnDropManager.Instance.Reset();
            // Rows go from minRow upward, and row indices fall as pieces drop. Lower pieces
            // therefore settle first, and each upper piece's path sees the cells already freed or
            // taken below it. The arrays are indexed [column, row].
            for (int i = GridManager.Instance.minRow; i <= GridManager.Instance.maxRow; i++)
            {
                for (int j = GridManager.Instance.minCol; j <= GridManager.Instance.maxCol; j++)
                {
                    Chess chess = ChessManager.Instance.gridChess[j, i];
                    if (chess != null)
                    {
                        DropChess(chess);
                    }
                }
            }
            // 	补棋
            for (int i = GridManager.Instance.minRow; i <= GridManager.Instance.maxRow; i++)
            {
                for (int j = GridManager.Instance.minCol; j <= GridManager.Instance.maxCol; j++)
                {
                    // Second sweep: any cell that can hold a piece but is still empty after
                    // falling gets one pulled in or created.
                    Grid grid = GridManager.Instance.gridCells[j, i];
                    Chess chess = ChessManager.Instance.gridChess[j, i];
                    if (grid.hasChess && chess == null)
                    {
                        FillGridChess(grid);
                    }
                }
            }
            // Starts the animation for everything queued by both sweeps.
            ChessColumnDropManager.Instance.DropColumnChess();
        }

        private void DropChess(Chess chess)
        {
            // Positions are whole grid coordinates stored as floats, so casting to int gives the
            // array index.
            int startCol = (int)chess.chessPosition.x;
            int startRow = (int)chess.chessPosition.y;
            Grid currentGrid = GridManager.Instance.gridCells[startCol, startRow];
            if (!currentGrid.chessCanMove)
            {
                return;
            }
            // 绿洲关卡横向传送门、出口不参与下落
            if (currentGrid.gridFunctionDic.ContainsKey(GridFunctionType.PortalOut) ||
                currentGrid.gridFunctionDic.ContainsKey(GridFunctionType.Exit))
            {
                return;
            }

            // The path is never empty, so its last element is always the landing cell.
            List<Vector2> dropPath = GetChessDropPath(startCol, startRow);
            Vector2 newPos = dropPath[dropPath.Count - 1];

            chess.dropPath = dropPath;

            // The board array is updated at once, before any animation, so later path checks in
            // this pass see the piece at its landing cell.
            ChessManager.Instance.gridChess[(int)chess.chessPosition.x, (int)chess.chessPosition.y] = null;
            chess.chessPosition = newPos;
            chess.name = string.Format("Chess_{0}_{1}", newPos.x, newPos.y);
            ChessManager.Instance.gridChess[(int)newPos.x, (int)newPos.y] = chess;

            Vector2 curSourcePos = new Vector2(chess.transform.localPosition.x, chess.transform.localPosition.y);
            // Compares the on-screen position with the landing cell; this assumes one local unit
            // equals one cell. Pieces that are already in place get no animation and no path.
            if (Vector2.Distance(curSourcePos, newPos) > 0)
            {
                ChessColumnDropManager.Instance.AddDropChess(startCol, curSourcePos, chess);
            }
            else
            {
                chess.dropPath = null;
            }
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }

        private void FillGridChess(Grid grid)
        {
            int col = (int)grid.gridPosition.x;
            int row = (int)grid.gridPosition.y;
            // With no fill path, only the cell itself can supply a piece, and only if it is not a
            // portal entrance and regeneration is allowed there.
            if (grid.fillPath == null || grid.fillPath.Count == 0)
            {
                if (!grid.gridFunctionDic.ContainsKey(GridFunctionType.PortalIn)
                     && GridManager.Instance.CheckGridCanRegenerateChess(grid.gridPosition))
                {
                    Chess curChess = ChessManager.Instance.RegenerateChess(col, row);
                    // The new piece is placed one row above its cell so it visibly drops in.
                    curChess.transform.localPosition = new Vector3(col, grid.gridPosition.y + 1);
                    List<Vector2> moveList = new List<Vector2>();
                    moveList.Add(curChess.chessPosition);
                    curChess.dropPath = moveList;
                    ChessColumnDropManager.Instance.AddDropChess(col, curChess.chessPosition, curChess, true);
                }
            }
            else
            {
                GetChessToFillGrid(grid);
            }
        }

        private void GetChessToFillGrid(Grid grid)
        {
            Chess chess = null;
            int index = -1;
            // Scans from the end of the fill path, the cell nearest the target, back toward its
            // start, and stops at the first piece found.
            for (int i = grid.fillPath.Count - 1; i >= 0; i--)
            {
                chess = ChessManager.Instance.gridChess[(int)grid.fillPath[i].x, (int)grid.fillPath[i].y];
                if (chess != null)
                {
                    index = i;
                    // Setting i to -1 ends the loop while keeping chess and index.
                    i = -1;
                }
            }
            if (chess == null)
            {
                // When the fill path is empty of pieces, a new piece may be created at its first
                // cell. It is stored at the target cell but drawn one row above fillPath[0].
                Vector2 regeneratePos = grid.fillPath[0];
                if (GridManager.Instance.CheckGridCanRegenerateChess(regeneratePos))
                {
                    //创生
                    chess = ChessManager.Instance.RegenerateChess((int)grid.gridPosition.x, (int)grid.gridPosition.y);
                    chess.transform.localPosition = new Vector3(regeneratePos.x, regeneratePos.y + 1);
                    List<Vector2> moveList = new List<Vector2>();
                    // The animated path runs the whole fill path and then the target cell.
                    moveList.AddRange(grid.fillPath);
                    moveList.Add(grid.gridPosition);
                    chess.dropPath = moveList;
                    ChessColumnDropManager.Instance.AddDropChess((int)regeneratePos.x, regeneratePos, chess, true);
                }
            }
            else
            {
                List<Vector2> moveList = new List<Vector2>();
                // Example: with a fill path of [A, B, C] and a piece found at B (index 1), the
                // path becomes [C, target].
                for (int i = index + 1; i < grid.fillPath.Count; i++)
                {
                    moveList.Add(grid.fillPath[i]);
                }
                moveList.Add(grid.gridPosition);
                Vector2 sourcePos = chess.chessPosition;	// 锁链消失后，原波是瞬移到目标点的，现在补了一段
                Vector2 newPos = grid.gridPosition;

                ChessManager.Instance.gridChess[(int)chess.chessPosition.x, (int)chess.chessPosition.y] = null;
                chess.chessPosition = newPos;
                if (chess != null)
                {
                    chess.name = string.Format("Chess_{0}_{1}", newPos.x, newPos.y);
                }
                ChessManager.Instance.gridChess[(int)newPos.x, (int)newPos.y] = chess;

                // A piece that already fell in the first sweep keeps its earlier path, and this
                // route is appended, so its animation covers both moves.
                if (chess.dropPath == null)
                {
                    chess.dropPath = moveList;
                }
                else
                {
                    chess.dropPath.AddRange(moveList);
                }

                // The drop is queued under the column of the first cell on the piece's path, not
                // under its current column.
                int destCol = (int)chess.dropPath[0].x;
                if (sourcePos.y < chess.dropPath[0].y) // 上方冰块消除的情况处理
                {
                    sourcePos.y = chess.dropPath[0].y;  // source Position设置为待补齐棋盘的位置
                }

                ChessColumnDropManager.Instance.AddDropChess(destCol, sourcePos, chess);
            }

            // 递归填充棋盘
            for (int i = grid.fillPath.Count - 1; i >= 0; i--)
            {
                // Pulling a piece leaves a hole on the fill path. Each empty path cell, nearest
                // the target first, is then filled the same way, and this can recurse further up
                // the chain.
                Vector2 gridPos = grid.fillPath[i];
                Grid tempGrid = GridManager.Instance.gridCells[(int)gridPos.x, (int)gridPos.y];
                Chess tempChess = ChessManager.Instance.gridChess[(int)gridPos.x, (int)gridPos.y];
                if (tempGrid.hasChess && tempChess == null)
                {
                    FillGridChess(tempGrid);
                }
            }
        }

        private List<Vector2> GetChessDropPath(int startCol, int startRow, bool isCurve = false)
        {
            // Walks down one column from the row below the piece and collects every empty cell it
            // passes through. The walk stops at an occupied cell, a portal entrance or a
            // regenerating cell, and at a portal exit or exit cell after entering it.
            List<Vector2> dropPath = new List<Vector2>();
            int curCol = startCol;
            int curRow = startRow;
            // Example: a piece at row 5 with rows 4 and 3 empty and row 2 occupied gets [(c,4),
            // (c,3)] and lands on row 3.
            for (int i = startRow - 1; i >= GridManager.Instance.minRow; i--)
            {
                Grid grid = GridManager.Instance.gridCells[curCol, i];
                if (grid.hasChess)
                {
                    if (ChessManager.Instance.gridChess[curCol, i] == null)
                    {
                        if (grid.gridFunctionDic.ContainsKey(GridFunctionType.PortalIn))
                        {
                            // Pushing i below minRow ends the loop, so the piece stops above this
                            // cell.
                            i = GridManager.Instance.minRow - 1;
                        }
                        else if (GridManager.Instance.CheckGridCanRegenerateChess(grid.gridPosition))
                        {
                            // An empty cell that can regenerate is left for FillGridChess, so
                            // falling pieces stop above it.
                            i = GridManager.Instance.minRow - 1;
                        }
                        else
                        {
                            if (grid.gridFunctionDic.ContainsKey(GridFunctionType.PortalOut) || grid.gridFunctionDic.ContainsKey(GridFunctionType.Exit))
                            {
                                // The piece enters a portal exit or exit cell, and the walk ends
                                // there.
                                curRow = i;
                                dropPath.Add(new Vector2(curCol, curRow));
                                return dropPath;
                            }
                            else
                            {
                                dropPath.Add(new Vector2(curCol, i));
                                curRow = i;
                            }
                        }
                    }
                    else
                    {
                        // An occupied cell blocks the fall, and the piece stays at the last cell
                        // collected.
                        i = GridManager.Instance.minRow - 1;
                    }
                }
                else
                {
                    // BottomProtect cells are stepped over without moving curRow, so a piece can
                    // fall through them. Any other cell that cannot hold a piece ends the walk at
                    // the current cell.
                    if (grid.gridType != GridType.BottomProtect)
                    {
                        dropPath.Add(new Vector2(curCol, curRow));
                        return dropPath;
                    }
                }
            }
            // Keeps the path non-empty when the piece cannot move, so callers can always read its
            // last element.
            if (dropPath.Count == 0)
            {
                dropPath.Add(new Vector2(curCol, curRow));
            }
            return dropPath;
        }

        private System.Collections.IEnumerator DropAndRegenerateFinish()
        {
            // Gives the queued drops one more frame before the repeat check.
            yield return null;
            // A request that arrived during this pass causes one more full pass, and mInDrop stays
            // true meanwhile.
            if (mShouldDrop)
            {
                TaskManager.Instance.AddTask(DropAndRegenerate(), true, 0f);
            }
            else
            {
                // From here on a new request starts a fresh delayed drop.
                mInDrop = false;
                NeedNotificaToTeach();
                // Cleared before the checks are queued, so the check callback below sees only
                // drops flagged after this point.
                GameController.Instance.haveNewDrop = false;


                if (GameController.Instance.GetGameState() == GameState.InGame
                        || GameController.Instance.GetGameState() == GameState.OutOfMoves
                        || GameController.Instance.GetGameState() == GameState.OutOfTime)
                {
                    // After moves were added, the per-move processing runs first. Its callback
                    // checks for available moves only if no new drop was flagged while it ran. The
                    // hasAddMoves flag is consumed either way.
                    if (GameController.Instance.hasAddMoves)
                    {
                        if (ChessboardChecker.Instance != null)
                        {
                            TaskManager.Instance.AddTask(
                             ChessboardChecker.Instance.ProcessAfterEachMove(), (bool a) =>
                            {
                                // Skips the availability check when another drop is pending, since
                                // the board is about to change again.
                                if (!GameController.Instance.haveNewDrop)
                                {
                                    if (ChessboardChecker.Instance != null)
                                    {
                                        TaskManager.Instance.AddTask(ChessboardChecker.Instance.CheckAvaiable());
                                    }
                                }
                            });
                        }
                        GameController.Instance.hasAddMoves = false;
                    }
                    else
                    {
                        if (ChessboardChecker.Instance != null)
                        {
                            TaskManager.Instance.AddTask(ChessboardChecker.Instance.ProcessAfterEachActionExceptMove());
                        }
                    }
                }
                else if (GameController.Instance.GetGameState() == GameState.GameComplete)
                {
                    // The end-of-level sequences in the branches below each start only when no new
                    // drop is pending.
                    if (!GameController.Instance.haveNewDrop)
                    {
                        TaskManager.Instance.AddTask(GameController.Instance.ShowJuicyParty(), true, 0f);
                    }
                }
                else if (GameController.Instance.GetGameState() == GameState.GameCompleteElim)
                {
                    if (!GameController.Instance.haveNewDrop)
                    {
                        TaskManager.Instance.AddTask(GameController.Instance.GameCompleteElim(), true, 0f);
                    }
                }
                else if (GameController.Instance.GetGameState() == GameState.GameFinish)
                {
                    if (!GameController.Instance.haveNewDrop)
                    {
                        TaskManager.Instance.AddTask(GameController.Instance.GameFinish(), true, 0f);
                    }
                    else
                    {
                        Debug.LogError("kkkkkkkkkkkkkkkk");
                    }
                }
            }
        }

        private void NeedNotificaToTeach()
        {
            // The tutorial is told a swap has finished only for levels below 6 while a tutorial is
            // running.
            if (TeachManager.Instance != null && TeachManager.Instance.isInTeach && GameController.Instance.levelInfo.levelId < 6)
            {
                TeachManager.Instance.OnSWapFinished();
            }
        }
    }
}
