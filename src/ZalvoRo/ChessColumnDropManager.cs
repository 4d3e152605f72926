/*
 * Queues the pieces that must fall after a board change, grouped by column, and plays their drop
 * animations with staggered delays. AddDropChess fills the queues, and DropColumnChess consumes
 * them: it may first turn new pieces into the configured special type or a queued Duck/Football,
 * and it rerolls colours in the teaching column once. It then gives each piece a delay that is 0.1
 * later than the piece it must follow, even across columns, and schedules the animations through
 * TaskManager. AddMoves and ResetMoveDropSpecialChess drive the special-piece counters between
 * drops, and Reset empties the queues.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
    public class ChessColumnDropManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the last instance to wake is the one the rest of the game reaches.
        /// </summary>
        public static ChessColumnDropManager Instance;

        /// <summary>
        /// Every piece that must fall, keyed by column and kept sorted with ChessCompare so that
        /// index order is drop order.
        /// </summary>
        private Dictionary<int, List<Chess>> mColumnDropDic;
        /// <summary>
        /// Only newly spawned pieces, keyed by column; these are the candidates for special-type
        /// conversion and teaching recolouring.
        /// </summary>
        private Dictionary<int, List<Chess>> mColumnRegenerateDic;
        private RegenerateChessConfig mRegenerateChessConfig;
        /// <summary>
        /// Special pieces spawned over the whole level, checked against totalDropNum.
        /// </summary>
        private int mTotalDropSpecialChess;
        /// <summary>
        /// Special pieces spawned since ResetMoveDropSpecialChess was last called, checked against
        /// the per-drop cap.
        /// </summary>
        private int mMoveDropSpecialChess;
        /// <summary>
        /// Moves counted by AddMoves while special drops are disabled; cleared when a special piece
        /// is placed.
        /// </summary>
        private int mMoves;
        private bool mCanDropSpecialChess;
        private bool mIsTeachingFinished;
        /// <summary>
        /// Duck/Football types waiting to be given to the next new pieces in a special column,
        /// consumed from the front.
        /// </summary>
        private List<ChessType> mNeedDropSpecialChessList;

        private void Awake()
        {
            Instance = this;
            mColumnDropDic = new Dictionary<int, List<Chess>>();
            mColumnRegenerateDic = new Dictionary<int, List<Chess>>();
            mNeedDropSpecialChessList = new List<ChessType>();
        }

        private void Start()
        {
            // May be null; every path that reads the config checks it first, or is only reached
            // after such a check.
            mRegenerateChessConfig = GameController.Instance.levelInfo.gameInfo.regenerateChessConfig;
            mTotalDropSpecialChess = 0;
        }

        /// <summary>
        /// Registers a piece to fall from dropStartPosition. Adding the same piece twice to a
        /// column is ignored. When isNew is true, the piece is also recorded as regenerated and may
        /// take a queued special type.
        /// </summary>
        public void AddDropChess(int col, Vector2 dropStartPosition, Chess chess, bool isNew = false)
        {
            chess.dropStartPosition = dropStartPosition;
            // A negative delay means "not yet computed"; DropColumnChess and GetDropStartChess
            // treat any value below zero as unset.
            chess.dropDelayTime = -0.1f;
            if (isNew)
            {
                if (mColumnRegenerateDic.ContainsKey(col))
                {
                    if (!mColumnRegenerateDic[col].Contains(chess))
                    {
                        mColumnRegenerateDic[col].Add(chess);
                    }
                }
                else
                {
                    List<Chess> chessList = new List<Chess>();
                    chessList.Add(chess);
                    mColumnRegenerateDic.Add(col, chessList);
                }

                // Only a new piece in a configured special column takes a queued type; the colour
                // becomes Invalid so it does not match as a normal piece.
                if (mNeedDropSpecialChessList.Count > 0)
                {
                    if (mRegenerateChessConfig != null && mRegenerateChessConfig.specialColumnList != null
                        && mRegenerateChessConfig.specialColumnList.Contains(col))
                    {
                        chess.chessType = mNeedDropSpecialChessList[0];
                        chess.chessColor = ChessColor.Invalid;
                        chess.UpdateChess();
                        mNeedDropSpecialChessList.RemoveAt(0);
                    }
                }
            }

            if (mColumnDropDic.ContainsKey(col))
            {
                if (!mColumnDropDic[col].Contains(chess))
                {
                    mColumnDropDic[col].Add(chess);
                    // The list is re-sorted on every insert so that the index order used for
                    // delays stays valid; a newly created single-piece list needs no sort.
                    mColumnDropDic[col].Sort(ChessCompare);
                }
            }
            else
            {
                List<Chess> chessList = new List<Chess>();
                chessList.Add(chess);
                mColumnDropDic.Add(col, chessList);
            }
        }

        public void ResetMoveDropSpecialChess()
        {
            mMoveDropSpecialChess = 0;
        }

        /// <summary>
        /// Counts moves only while special drops are off. For example, with config moves = 3, the
        /// third call enables them and later calls do nothing until UpdateChess places a special
        /// piece and clears the count.
        /// </summary>
        public void AddMoves()
        {
            if (!mCanDropSpecialChess)
            {
                mMoves++;
                if (mRegenerateChessConfig != null && mMoves >= mRegenerateChessConfig.moves)
                {
                    mCanDropSpecialChess = true;
                }
            }
        }

        /// <summary>
        /// A Duck or Football is queued again only while GameController reports its target cannot
        /// yet be completed; other types are ignored.
        /// </summary>
        public void AddNeedDropSpecialChess(Chess chess)
        {
            if (chess.chessType == ChessType.Duck)
            {
                if (!GameController.Instance.CheckTargetCanCollectionFinished(CommonDefine.Target_Duck))
                {
                    mNeedDropSpecialChessList.Add(chess.chessType);
                }
            }
            else if (chess.chessType == ChessType.Football)
            {
                if (!GameController.Instance.CheckTargetCanCollectionFinished(CommonDefine.Target_Football))
                {
                    mNeedDropSpecialChessList.Add(chess.chessType);
                }
            }
        }

        /// <summary>
        /// Clears only the column queues; the move counters, the special-drop flag and the queued
        /// special types persist across drops.
        /// </summary>
        public void Reset()
        {
            mColumnDropDic.Clear();
            mColumnRegenerateDic.Clear();
        }

        /// <summary>
        /// Piece types and colours are settled first, then all delays are computed, and only then
        /// are animations scheduled. This is because SetDropDelayTime can raise the delay of a
        /// piece in a column already visited.
        /// </summary>
        public void DropColumnChess()
        {
            foreach(KeyValuePair<int, List<Chess>> pair in mColumnRegenerateDic)
            {
                // Conversion is limited to regenerated pieces in special columns, and only when
                // the config requires a positive move count.
                if (mRegenerateChessConfig != null && mRegenerateChessConfig.moves > 0 &&
                    mRegenerateChessConfig.specialColumnList != null && mRegenerateChessConfig.specialColumnList.Contains(pair.Key))
                {
                    UpdateChess(pair.Value);
                }
            }

            // Runs on the first drop once teachingCol is set, whether or not that column produced
            // new pieces; a teachingCol of 0 disables it.
            if (GameController.Instance.levelInfo.gameInfo.teachingCol > 0 && !mIsTeachingFinished)
            {
                int col = GameController.Instance.levelInfo.gameInfo.teachingCol;
                if (mColumnRegenerateDic.ContainsKey(col))
                {
                    List<Chess> chessList = mColumnRegenerateDic[col];
                    for (int i = 0; i < chessList.Count; i++)
                    {
                        Chess chess = chessList[i];
                        chess.chessColor = ChessManager.Instance.RandomChessColor((int)chess.chessPosition.x,
                            (int)chess.chessPosition.y);
                        chess.UpdateChess();
                    }
                }
                mIsTeachingFinished = true;
            }

            // Within a column, an unset delay becomes 0 for the first piece and the previous
            // piece's delay plus 0.1 otherwise. For example, three unset pieces get 0, 0.1 and
            // 0.2. Because each raise from SetDropDelayTime happens before the next index is read,
            // it pushes every later piece down.
            foreach (KeyValuePair<int, List<Chess>> pair in mColumnDropDic)
            {
                for(int i = 0; i < pair.Value.Count; i++)
                {
                    Chess chess = pair.Value[i];
                    if (chess.dropDelayTime < 0)
                    {
                        if(i == 0)
                        {
                            chess.dropDelayTime = 0;
                        }
                        else
                        {
                            chess.dropDelayTime = pair.Value[i-1].dropDelayTime + 0.1f;
                        }
                    }
                    SetDropDelayTime(pair.Key, chess);
                }
            }

            foreach (KeyValuePair<int, List<Chess>> pair in mColumnDropDic)
            {
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    TaskManager.Instance.AddTask(pair.Value[i].PlayDropAnimation(), pair.Value[i].dropDelayTime);
                }
            }
        }

        /// <summary>
        /// Follows the chain of pieces this one must wait for, fixing each one's delay first. It
        /// then makes sure this piece starts at least 0.1 after its predecessor. For example, if
        /// the predecessor ends at 0.3, a piece at 0.2 is raised to 0.4.
        /// </summary>
        private void SetDropDelayTime(int colKey, Chess chess)
        {
            int outColKey = colKey;
            Chess ch = GetDropStartChess(colKey, chess, out outColKey);
            if (ch != null)
            {
                SetDropDelayTime(outColKey, ch);
                if (ch.dropDelayTime + 0.1f  > chess.dropDelayTime)
                {
                    chess.dropDelayTime = ch.dropDelayTime + 0.1f;
                }
            }
        }

        /// <summary>
        /// Looks through every column, each scanned from its last entry backward, and returns the
        /// first piece that this one must follow. It also reports that piece's column. An unset
        /// delay on the match is filled in as its list index times 0.1.
        /// </summary>
        private Chess GetDropStartChess(int colKey, Chess chess, out int outColKey)
        {
            outColKey = colKey;
            foreach (KeyValuePair<int, List<Chess>> pair in mColumnDropDic)
            {
                for (int i = pair.Value.Count - 1; i >= 0; i--)
                {
                    Chess ch = pair.Value[i];
                    if (ch == chess)
                    {
                        continue;
                    }
                    
                    // Same x with a row index one less: the piece just ahead in this column.
                    if (ch.chessPosition.x == chess.chessPosition.x
                        && ch.chessPosition.y == (chess.chessPosition.y - 1))
                    {
                        if (ch.dropDelayTime < 0)
                        {
                            ch.dropDelayTime = pair.Value.IndexOf(ch) * 0.1f;
                        }
                        outColKey = pair.Key;
                        return ch;
                    }
                    else if (ch.dropStartPosition.Equals(chess.chessPosition))
                    {
                        if (ch.dropDelayTime < 0)
                        {
                            ch.dropDelayTime = pair.Value.IndexOf(ch) * 0.1f;
                        }
                        outColKey = pair.Key;
                        return ch;
                    }
                    else if (ch.dropStartPosition.Equals(chess.dropStartPosition)
                        && colKey != pair.Key
                        && ch.chessPosition.y == chess.chessPosition.y - 1)
                    {
                        if (ch.dropDelayTime < 0)
                        {
                            ch.dropDelayTime = pair.Value.IndexOf(ch) * 0.1f;
                        }
                        outColKey = pair.Key;
                        return ch;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the x of the first listed piece standing on a PortalIn cell, or -1 when none
        /// does.
        /// </summary>
        private int GetPortalInIndex(List<Chess> dropChessList)
        {
            foreach (Chess chess in dropChessList)
            {
                int x = (int)chess.chessPosition.x;
                int y = (int)chess.chessPosition.y;
                Grid grid = GridManager.Instance.gridCells[x, y];
                if (grid.gridFunctionDic.ContainsKey(GridFunctionType.PortalIn))
                {
                    return x;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns col if any row from 0 to maxRow in that column has a PortalIn cell, otherwise
        /// -1.
        /// </summary>
        private int GetPortalInIndex(int col)
        {
            for (int i = 0; i <= GridManager.Instance.maxRow; i++)
            {
                Grid grid = GridManager.Instance.gridCells[col, i];
                if (grid.gridFunctionDic.ContainsKey(GridFunctionType.PortalIn))
                {
                    return col;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the piece's x when its own cell is a PortalIn, otherwise -1.
        /// </summary>
        private int GetPortalInIndex(Chess chess)
        {
            int x = (int)chess.chessPosition.x;
            int y = (int)chess.chessPosition.y;
            Grid grid = GridManager.Instance.gridCells[x, y];
            if (grid.gridFunctionDic.ContainsKey(GridFunctionType.PortalIn))
            {
                return x;
            }
            return -1;
        }

        /// <summary>
        /// Converts pieces of type None in the given list to the configured special type. This
        /// happens only while special drops are enabled and under both the total cap and the
        /// per-drop cap. A totalDropNum of -1 means no level-wide limit, and 0 means conversion
        /// never happens.
        /// </summary>
        private void UpdateChess(List<Chess> chessList)
        {
            if(mRegenerateChessConfig.totalDropNum == -1 || mTotalDropSpecialChess < mRegenerateChessConfig.totalDropNum)
            {
                // The budget is the remaining level total, capped at maxDropNum. For example, with
                // totalDropNum 5, 3 already spawned and maxDropNum 4, num = 2; with totalDropNum
                // -1, num = maxDropNum.
                int num = mRegenerateChessConfig.maxDropNum;
                if(mRegenerateChessConfig.totalDropNum > 0)
                {
                    num = mRegenerateChessConfig.totalDropNum - mTotalDropSpecialChess;
                }
                if(num >= mRegenerateChessConfig.maxDropNum)
                {
                    num = mRegenerateChessConfig.maxDropNum;
                }
                if (mMoveDropSpecialChess < num && mCanDropSpecialChess)
                {
                    // If every piece fits in what is left of the per-drop budget, all eligible
                    // pieces are converted and special drops are switched off, even when none had
                    // type None.
                    if(chessList.Count <= (num - mMoveDropSpecialChess))
                    {
                        foreach (Chess chess in chessList)
                        {
                            if (chess.chessType == ChessType.None)
                            {
                                chess.chessType = mRegenerateChessConfig.chessInfo.type;
                                if(chess.chessType == ChessType.Cake || chess.chessType == ChessType.Duck
                                    || chess.chessType == ChessType.Football)
                                {
                                    chess.chessColor = ChessColor.Invalid;
                                }
                                chess.chessValue = mRegenerateChessConfig.chessInfo.value;
                                chess.newDrop = true;
                                chess.UpdateChess();
                                mTotalDropSpecialChess++;
                                mMoveDropSpecialChess++;
                            }
                        }
                        mCanDropSpecialChess = false;
                        mMoves = 0;
                    }
                    else
                    {
                        // Otherwise it makes num random picks from a copy of the list. A pick of
                        // type None is converted and removed, and only a successful conversion
                        // resets the move count and switches special drops off.
                        List<Chess> list = new List<Chess>();
                        list.AddRange(chessList);
                        for (int i = 0; i < num; i++)
                        {
                            if (list.Count > 0)
                            {
                                int index = UnityEngine.Random.Range(0, list.Count);
                                Chess chess = list[index];
                                if (chess.chessType == ChessType.None)
                                {
                                    chess.chessType = mRegenerateChessConfig.chessInfo.type;
                                    if (chess.chessType == ChessType.Cake || chess.chessType == ChessType.Duck
                                        || chess.chessType == ChessType.Football)
                                    {
                                        chess.chessColor = ChessColor.Invalid;
                                    }
                                    chess.chessValue = mRegenerateChessConfig.chessInfo.value;
                                    chess.newDrop = true;
                                    chess.UpdateChess();
                                    list.Remove(chess);
                                    mTotalDropSpecialChess++;
                                    mMoveDropSpecialChess++;
                                    mCanDropSpecialChess = false;
                                    mMoves = 0;
                                }
                            }
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Orders pieces for dropping. In the same column, the lower row index comes first. Across
        /// columns, a piece whose drop route passes through the other's cell goes first.
        /// </summary>
        private int ChessCompare(Chess c1, Chess c2)
        {
            if(c1.chessPosition.x == c2.chessPosition.x)
            {
                return c1.chessPosition.y.CompareTo(c2.chessPosition.y);
            }
            else
            {
                if (DropPathContainsPos(c1, c2.chessPosition))
                {
                    return -1;
                }
                if (DropPathContainsPos(c2, c1.chessPosition))
                {
                    return 1;
                }

                // When both start from the same row, a piece falling straight down its own column
                // goes before one that changes column; if neither does, row index decides.
                if (c1.dropStartPosition.y == c2.dropStartPosition.y)
                {
                    if(c1.dropStartPosition.x == c1.chessPosition.x)
                    {
                        return -1;
                    }
                    if(c2.dropStartPosition.x == c2.chessPosition.x)
                    {
                        return 1;
                    }
                    return c1.chessPosition.y.CompareTo(c2.chessPosition.y);
                }
                else
                {
                    return c1.dropStartPosition.y.CompareTo(c2.dropStartPosition.y);
                }
            }
        }

        /// <summary>
        /// Exact Vector2 comparison against the start cell and each dropPath cell.
        /// </summary>
        private bool DropPathContainsPos(Chess chess, Vector2 pos)
        {
            if (chess.dropStartPosition.Equals(pos))
            {
                return true;
            }
            for (int i = 0; i < chess.dropPath.Count; i++)
            {
                if (chess.dropPath[i].Equals(pos))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
