/*
 * Drives the use of an in-game prop. UseProps arms the controller with the prop and a finish
 * callback, Update turns the next taps into board cells, and the prop's effect type picks between
 * clearing one cell, a row or a column, or swapping two pieces. Each effect plays its animation
 * through mSpecialAnim, removes pieces or obstacles through ChessManager and GridManager, and
 * spends one unit of the prop when something was hit. UseFinished then clears all tap state and
 * releases GameController.InProcessing. While TeachInSidePropsManager exists, taps count only on
 * fixed tutorial cells, and CreatePropsSpecicalChess separately turns random plain pieces into
 * special ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace ZalvoRo
{
    public class UsePropsController : MonoBehaviour
    {
        /// <summary>
        /// Board root. Taps are converted into its local space, where rounding a coordinate gives a
        /// cell index.
        /// </summary>
        public Transform mGameArea;
        /// <summary>
        /// Set in Awake to the instance that woke most recently.
        /// </summary>
        public static UsePropsController Instance;
        public SpecialAnim mSpecialAnim;
        /// <summary>
        /// Set by UseProps and cleared by UseFinished. Update reads taps only while it is true, and
        /// ElimOne clears it before its hammer plays so that later taps are ignored.
        /// </summary>
        private bool mInUsing = false;
        /// <summary>
        /// Cell under the first tap. It is cleared after each elimination prop but kept for a swap,
        /// so that the next press takes the second-piece branch.
        /// </summary>
        private Grid mTouchGrid;
        /// <summary>
        /// First and second pieces of a swap. ShowChess swaps them, and both SwapChess (through
        /// UseFinished) and ShowChess then clear them.
        /// </summary>
        private Chess mChess1;
        private Chess mChess2;
        /// <summary>
        /// Marks the current press as held; for a swap it can stay set after release while the
        /// tutorial is running.
        /// </summary>
        private bool mIsHold = false;
        private PropsInfo mUsePropsInfo;
        /// <summary>
        /// Built once, on the first CreatePropsSpecicalChess call, and never rebuilt, so a piece
        /// chosen once is not chosen again.
        /// </summary>
        private List<Chess> m_AvailableChessList;    //可用的普通棋子集合，用于发棋子道具；
        /// <summary>
        /// Invoked by UseFinished(true) and then dropped.
        /// </summary>
        private VoidDelegate mOnUseFinished;
        #region
        void Awake()
        {
            Instance = this;
        }
        void Update()
        {
            // Taps are read only while a prop is armed, the game is in play and no board
            // processing is running.
            if (!GameController.Instance.InProcessing && GameController.Instance.GetGameState() == GameState.InGame && mInUsing)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Every press marks a hold, including the press on the second swap piece.
                    mIsHold = true;

                    // A null mTouchGrid means this press is the first tap of the prop; a second
                    // press during a swap falls to the else-if branch below.
                    if (mTouchGrid == null)
                    {
                        mTouchGrid = GetTouchGrid(Input.mousePosition);
                        if (mTouchGrid != null)
                        {
                            if (mChess1 == null)
                            {
                                // Only a cell with a movable piece sets the first swap piece;
                                // elimination props do not use mChess1.
                                if (mTouchGrid.hasChess && mTouchGrid.chessCanMove)
                                {
                                    mChess1 = ChessManager.Instance.gridChess[(int)mTouchGrid.gridPosition.x, (int)mTouchGrid.gridPosition.y];
                                }
                            }

                            if (mUsePropsInfo.effectType == PropsEffectType.ElimOne)
                            {/***道具1****/
                                ElimOne(mTouchGrid);
                                // Clearing the cell lets a later tap count as a new first tap, for
                                // example after the tutorial rejects a cell and the prop stays
                                // armed.
                                mTouchGrid = null;
                            }
                            else if (mUsePropsInfo.effectType == PropsEffectType.ElimRow)
                            {/***道具2****/
                                ElimRow(mTouchGrid);
                                mTouchGrid = null;
                            }
                            else if (mUsePropsInfo.effectType == PropsEffectType.ElimColumn)
                            {/***道具3****/
                                ElimColumn(mTouchGrid);
                                mTouchGrid = null;
                            }
                            else if (mUsePropsInfo.effectType == PropsEffectType.SwapChess)
                            {/***道具4****/
                                // Tutorial rule: the first piece must be the one at (2, 8); any
                                // other tap resets the selection.
                                if (TeachInSidePropsManager.Instance != null)
                                {
                                    if (mChess1 != null)
                                    {
                                        if (!(mChess1.chessPosition.x == 2 && mChess1.chessPosition.y == 8))
                                        {
                                            mChess1 = null;
                                            mIsHold = false;
                                            mTouchGrid = null;
                                            return;
                                        }
                                    }
                                    mIsHold = true;
                                    TeachInSidePropsManager.Instance.SwapChessSelectFirst();
                                }
                                // By operator precedence this reads as (first piece set and cell
                                // not movable) or no first piece; in either case the selection
                                // resets.
                                if (mChess1 != null && mTouchGrid != null && !mTouchGrid.chessCanMove || mChess1 == null)
                                {
                                    mChess1 = null;
                                    mIsHold = false;
                                    mTouchGrid = null;
                                    return;
                                }
                                else
                                {

                                    // A valid first piece starts the switch effect on it with no
                                    // callbacks; the swap itself waits for the second tap.
                                    mSpecialAnim.CreateSwitch();
                                    mSpecialAnim.LaunchSwitch(mChess1, null, null);
                                }
                            }
                        }
                    }
                    else if (mChess1 != null && mUsePropsInfo.effectType == PropsEffectType.SwapChess)
                    {
                        Grid newGrid = GetTouchGrid(Input.mousePosition);
                        if (newGrid != null)
                        {
                            if (newGrid.hasChess && newGrid.chessCanMove)
                            {
                                mChess2 = ChessManager.Instance.gridChess[(int)newGrid.gridPosition.x, (int)newGrid.gridPosition.y];
                                // Tapping the first piece again is ignored, so the first selection
                                // stays.
                                if (mChess2 != null && mChess2 != mChess1)
                                {
                                    if (TeachInSidePropsManager.Instance != null)
                                    {
                                        // In the tutorial only the piece at (2, 0) is accepted as
                                        // the second piece.
                                        if (!(mChess2.chessPosition.x == 2 && mChess2.chessPosition.y == 0))
                                        {
                                            return;
                                        }
                                    }
                                    // The second piece is hidden at once. The switch's first
                                    // callback hides both pieces, and its second shows them and
                                    // swaps them through ShowChess.
                                    mChess2.gameObject.SetActive(false);
                                    if (TeachInSidePropsManager.Instance != null)
                                    {
                                        TeachInSidePropsManager.Instance.SwapChessSelectSecond();
                                    }
                                    SoundControl.Instance.PlayButtonClick();
                                    mSpecialAnim.LaunchSwitch(mChess2, delegate (Vector3 position, bool hasBeganRecorded)
                                    {
                                        // SendMessage with a method name reaches the private
                                        // HideChess and ShowChess on this GameObject.
                                        SendMessage("HideChess");
                                    },
                                    delegate (Vector3 firstChessPosition, Vector3 secondChessPosition)
                                    {
                                        SendMessage("ShowChess");
                                        if (TeachInSidePropsManager.Instance != null)
                                        {
                                            TeachInSidePropsManager.Instance.SwapChessSelectSecond2();
                                        }
                                    }
                                    );
                                }
                            }
                        }
                    }
                }
                else if ((Input.GetMouseButton(0) && mIsHold) == false)
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        // On release during a swap, mIsHold stays set in the tutorial (it is left
                        // unchanged when the first piece is not at (2, 8)) and is cleared
                        // otherwise. Any release clears it for other props.
                        if (mUsePropsInfo.effectType == PropsEffectType.SwapChess)
                        {
                            if (TeachInSidePropsManager.Instance != null)
                            {
                                if (mChess1 != null)
                                {
                                    if (!(mChess1.chessPosition.x == 2 && mChess1.chessPosition.y == 8))
                                    {
                                        return;
                                    }
                                }
                                mIsHold = true;
                            }
                            else
                            {
                                mIsHold = false;
                            }
                        }
                        else
                        {
                            mIsHold = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Needs both swap pieces set; the second-tap path sets them before the switch effect
        /// starts.
        /// </summary>
        private void HideChess()
        {
            mChess1.gameObject.SetActive(false);
            mChess2.gameObject.SetActive(false);
        }
        /// <summary>
        /// Shows both pieces and swaps them on the board, then forgets them.
        /// </summary>
        private void ShowChess()
        {
            mChess1.gameObject.SetActive(true);
            mChess2.gameObject.SetActive(true);
            SwapChess(mChess1, mChess2);
            mChess1 = null;
            mChess2 = null;
        }
        /// <summary>
        /// Converts the screen point to world space, then to mGameArea local space, and rounds to
        /// the nearest cell; local (3.4, 6.6) gives cell (3, 7). Returns null outside
        /// minCol..maxCol and minRow..maxRow, or on Invalid and InvalidFall cells.
        /// </summary>
        private Grid GetTouchGrid(Vector3 mousePosition)
        {
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePosition);
            Vector3 locPos = mGameArea.InverseTransformPoint(worldPos);
            int x = Mathf.RoundToInt(locPos.x);
            int y = Mathf.RoundToInt(locPos.y);
            if (x < GridManager.Instance.minCol || x > GridManager.Instance.maxCol || y < GridManager.Instance.minRow || y > GridManager.Instance.maxRow)
            {
                return null;
            }
            else
            {
                Grid grid = GridManager.Instance.gridCells[x, y];
                if (grid.gridType != GridType.Invalid && grid.gridType != GridType.InvalidFall)
                {
                    return grid;
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Read-only view of whether a prop is currently armed.
        /// </summary>
        public bool InUsing
        {
            get
            {
                return mInUsing;
            }
        }
        /// <summary>
        /// Arms the controller and replaces any earlier finish callback; the board does not change
        /// until Update sees a tap. Stops the hint animation when a board checker exists.
        /// </summary>
        public void UseProps(PropsInfo propsInfo, VoidDelegate onUseFinished)
        {
            mOnUseFinished = onUseFinished;
            mUsePropsInfo = propsInfo;
            mInUsing = true;
            if (ChessboardChecker.Instance != null)
                ChessboardChecker.Instance.StopSuggestionAnimation();
        }
        /// <summary>
        /// Resets all tap state, releases InProcessing and refreshes the checker's timer whether or
        /// not the use succeeded. The callback runs only on success, so a call with the default
        /// false keeps it until UseProps replaces it or a later success runs it.
        /// </summary>
        public void UseFinished(bool useSuccess = false)
        {
            if (mOnUseFinished != null)
            {
                if (useSuccess)
                {
                    mOnUseFinished();
                    mOnUseFinished = null;
                }
            }
            mUsePropsInfo = null;
            mInUsing = false;
            mTouchGrid = null;
            mChess1 = null;
            mChess2 = null;
            mIsHold = false;
            GameController.Instance.InProcessing = false;

            if (ChessboardChecker.Instance != null)
                ChessboardChecker.Instance.RefreshTime();
        }
        /// <summary>
        /// Waits 0.5 s and then reads the piece's position. The sound plays only for a Normal piece
        /// whose cell holds neither a Monster nor a MonsterSplitDouble obstacle.
        /// </summary>
        IEnumerator PlayElimOneSound(Chess chess)
        {
            yield return new WaitForSeconds(0.5f);
            if (chess.chessType == ChessType.Normal && GridManager.Instance.gridCells[(int)chess.chessPosition.x, (int)chess.chessPosition.y].gridObstacleType != GridObstacleType.Monster && GridManager.Instance.gridCells[(int)chess.chessPosition.x, (int)chess.chessPosition.y].gridObstacleType != GridObstacleType.MonsterSplitDouble)
            {
                SoundControl.Instance.PlayFifthLayer();
            }
        }
        /// <summary>
        /// Clears mInUsing and sets InProcessing before the hammer plays, so the tap is consumed.
        /// The hammer's first callback removes the target and spends one prop, and its second
        /// callback ends the use with success.
        /// </summary>
        private void ElimOne(Grid grid)
        {
            if (TeachInSidePropsManager.Instance != null)
            {
                // In the tutorial only cell (4, 6) is accepted; other cells return with the prop
                // still armed.
                if (grid.gridPosition.x == 4 && grid.gridPosition.y == 6)
                {

                }
                else
                {
                    return;
                }
                TeachInSidePropsManager.Instance.OnChessClicked();
            }
            if (grid.hasChess && ChessManager.Instance.gridChess[(int)grid.gridPosition.x, (int)grid.gridPosition.y] != null)
            {
                Chess chess = ChessManager.Instance.gridChess[(int)grid.gridPosition.x, (int)grid.gridPosition.y];
                // Universal normal pieces pass 0.8 to CreateHammer and other pieces pass 0.4;
                // apart from that both branches act the same.
                if (chess.chessType == ChessType.Normal && chess.chessEffect == ChessEffect.Universal)
                {
                    GameController.Instance.InProcessing = true;
                    mInUsing = false;
                    mSpecialAnim.CreateHammer(grid.transform.position, 0.8f, delegate ()
                    {
                        // Football and Duck pieces are not removed and no prop is spent, but the
                        // use still finishes through the second callback.
                        if (chess != null && chess.chessType != ChessType.Football && chess.chessType != ChessType.Duck)
                        {
                            PropsElimChess(chess, PropsEffectType.ElimOne);
                            StartCoroutine(PlayElimOneSound(chess));
                            GameController.Instance.DropChess(0.7f);
                            GameInfoManager.CreateInstance().SpendTools(mUsePropsInfo.propsId.ToString(), 1);
                        }
                    }, delegate ()
                    {
                        UseFinished(true);
                    });
                }
                else
                {
                    GameController.Instance.InProcessing = true;
                    mInUsing = false;
                    mSpecialAnim.CreateHammer(grid.transform.position, 0.4f, delegate ()
                    {
                        if (chess != null && chess.chessType != ChessType.Football && chess.chessType != ChessType.Duck)
                        {
                            PropsElimChess(chess, PropsEffectType.ElimOne);
                            StartCoroutine(PlayElimOneSound(chess));
                            GameController.Instance.DropChess(0.7f);
                            GameInfoManager.CreateInstance().SpendTools(mUsePropsInfo.propsId.ToString(), 1);
                        }
                    }, delegate ()
                    {
                        UseFinished(true);
                    });
                }
            }
            else
            {
                // An empty cell (or a cell with no piece entry) targets its obstacle. The prop is
                // spent only if GridObstacleElim reports that something was removed.
                GameController.Instance.InProcessing = true;
                mInUsing = false;
                mSpecialAnim.CreateHammer(grid.transform.position, 0.8f, delegate ()
                {
                    bool elimed = grid.GridObstacleElim();
                    if (elimed)
                    {
                        GameController.Instance.DropChess(0.7f);
                        GameInfoManager.CreateInstance().SpendTools(mUsePropsInfo.propsId.ToString(), 1);
                    }
                }, delegate ()
                {
                    UseFinished(true);
                });
            }
        }
        /// <summary>
        /// Cakes are removed 0.3 s later through their own CakeElim. Any other piece goes to
        /// ChessManager.ChessElim with a base score of 20 for the Normal effect and 60 for any
        /// other effect.
        /// </summary>
        private void PropsElimChess(Chess chess, PropsEffectType type)
        {
            if (chess.chessType == ChessType.Cake)
            {
                StartCoroutine(DelayCakeElim(chess));
            }
            else
            {
                int baseScore = 0;
                if (chess.chessEffect == ChessEffect.Normal)
                {
                    baseScore = 20;
                }
                else if (chess.chessEffect == ChessEffect.RowElim || chess.chessEffect == ChessEffect.ColumnElim)
                {
                    baseScore = 60;
                }
                else if (chess.chessEffect == ChessEffect.TNT)
                {
                    baseScore = 60;
                }
                else
                {
                    baseScore = 60;
                }
                List<Chess> chessList = new List<Chess>();
                ChessManager.Instance.ChessElim(chess, baseScore, chessList, true, type, false);
            }
        }
        IEnumerator DelayCakeElim(Chess chess)
        {
            yield return new WaitForSeconds(0.3f);
            chess.CakeElim();
        }
        /// <summary>
        /// Collects every valid cell in the tapped column from minRow to maxRow. Each entry is a
        /// piece that is not a Football or Duck, or the cell itself when it is empty, keyed by
        /// world position so that the rocket callback can find what to destroy at each hit.
        /// </summary>
        private void ElimColumn(Grid grid)
        {
            bool chessHasElim = false;
            int col = (int)grid.gridPosition.x;
            // Empties the cache that DestoryNotChessGrid fills with obstacles cleared by this
            // rocket.
            GridManager.Instance.ClearElimChessGridCache();
            if (TeachInSidePropsManager.Instance != null)
            {
                // In the tutorial only cell (4, 7) is accepted.
                if (grid.gridPosition.x == 4 && grid.gridPosition.y == 7)
                {

                }
                else
                {
                    return;
                }
                TeachInSidePropsManager.Instance.OnChessClicked();
            }
            List<Vector3> pointList = new List<Vector3>();
            Dictionary<Vector3, UnityEngine.Object> elimObject = new Dictionary<Vector3, UnityEngine.Object>();
            for (int i = GridManager.Instance.minRow; i <= GridManager.Instance.maxRow; i++)
            {
                Grid v_grid = GridManager.Instance.gridCells[col, i];
                if (v_grid.gridType != GridType.Invalid && v_grid.gridType != GridType.InvalidFall)
                {
                    if (v_grid.hasChess)
                    {
                        Chess v_chess = ChessManager.Instance.gridChess[(int)v_grid.gridPosition.x, (int)v_grid.gridPosition.y];
                        if (v_chess != null)
                        {
                            if (v_chess.chessType != ChessType.Football && v_chess.chessType != ChessType.Duck)
                            {
                                pointList.Add(v_chess.gameObject.transform.position);
                                elimObject.Add(v_chess.gameObject.transform.position, v_chess);
                                chessHasElim = true;
                            }
                        }
                    }
                    else
                    {
                        pointList.Add(v_grid.gameObject.transform.position);
                        elimObject.Add(v_grid.gameObject.transform.position, v_grid);
                        chessHasElim = true;
                    }
                }
            }
            // Each hit looks up and removes its own entry; DropChess is called once the last entry
            // is gone.
            mSpecialAnim.CreateRocket_Column(pointList, delegate (Vector3 effectPosition)
            {
                UnityEngine.Object obj = elimObject[effectPosition];
                elimObject.Remove(effectPosition);
                if (obj != null)
                {
                    if (obj is Chess)
                    {
                        PropsElimChess(obj as Chess, PropsEffectType.ElimColumn);
                        StartCoroutine(PlayRocketElimSound());
                    }
                    else
                    {
                        StartCoroutine(DestoryNotChessGrid(obj));
                    }
                }
                if (elimObject == null || elimObject.Count == 0)
                {
                    GameController.Instance.DropChess(0.7f);
                }
            });
            // The prop is spent and the use finished as soon as the rocket starts, without waiting
            // for its hits. When nothing was collected, neither happens and the prop stays armed.
            if (chessHasElim)
            {
                GameInfoManager.CreateInstance().SpendTools(mUsePropsInfo.propsId.ToString(), 1);
                UseFinished(true);
            }
        }
        /// <summary>
        /// Waits 0.5 s before clearing the obstacle.
        /// </summary>
        IEnumerator DestoryNotChessGrid(UnityEngine.Object obj)//销毁黑土、泡泡、栅栏、箱子等
        {
            yield return new WaitForSeconds(0.5f);
            bool result = (obj as Grid).GridObstacleElim();
            if (result)//积分
            {
                // A cleared cell is added to GridManager's cache, which ElimRow and ElimColumn
                // empty before each rocket.
                GridManager.Instance.AddElimChesssGrid(obj as Grid);
            }
        }
        /// <summary>
        /// Same as ElimColumn, but along the tapped row from minCol to maxCol; in the tutorial only
        /// cell (3, 6) is accepted.
        /// </summary>
        private void ElimRow(Grid grid)
        {
            bool chessHasElim = false;
            int row = (int)grid.gridPosition.y;
            GridManager.Instance.ClearElimChessGridCache();
            if (TeachInSidePropsManager.Instance != null)
            {
                if (grid.gridPosition.x == 3 && grid.gridPosition.y == 6)
                {

                }
                else
                {
                    return;
                }
                TeachInSidePropsManager.Instance.OnChessClicked();
            }
            List<Vector3> pointList = new List<Vector3>();
            Dictionary<Vector3, UnityEngine.Object> elimObject = new Dictionary<Vector3, UnityEngine.Object>();
            for (int i = GridManager.Instance.minCol; i <= GridManager.Instance.maxCol; i++)
            {
                Grid v_grid = GridManager.Instance.gridCells[i, row];
                if (v_grid.gridType != GridType.Invalid && v_grid.gridType != GridType.InvalidFall)
                {
                    if (v_grid.hasChess)
                    {
                        Chess v_chess = ChessManager.Instance.gridChess[(int)v_grid.gridPosition.x, (int)v_grid.gridPosition.y];
                        if (v_chess != null)
                        {
                            if (v_chess.chessType != ChessType.Football && v_chess.chessType != ChessType.Duck)
                            {
                                pointList.Add(v_chess.gameObject.transform.position);
                                elimObject.Add(v_chess.gameObject.transform.position, v_chess);
                                chessHasElim = true;
                            }
                        }
                    }
                    else
                    {
                        pointList.Add(v_grid.gameObject.transform.position);
                        elimObject.Add(v_grid.gameObject.transform.position, v_grid);
                        chessHasElim = true;
                    }
                }
            }
            mSpecialAnim.CreateRocket_Row(pointList, delegate (Vector3 effectPosition)
            {
                UnityEngine.Object obj = elimObject[effectPosition];
                elimObject.Remove(effectPosition);
                if (obj != null)
                {
                    if (obj is Chess)
                    {
                        PropsElimChess(obj as Chess, PropsEffectType.ElimRow);
                        StartCoroutine(PlayRocketElimSound());
                    }
                    else
                    {
                        StartCoroutine(DestoryNotChessGrid(obj));
                    }
                }
                if (elimObject == null || elimObject.Count == 0)
                {
                    GameController.Instance.DropChess(0.7f);
                }
            });
            if (chessHasElim)
            {
                GameInfoManager.CreateInstance().SpendTools(mUsePropsInfo.propsId.ToString(), 1);
                UseFinished(true);
            }
        }
        /// <summary>
        /// Plays the sound 0.4 s after a rocket hits a piece.
        /// </summary>
        IEnumerator PlayRocketElimSound()
        {
            yield return new WaitForSeconds(0.4f);
            SoundControl.Instance.PlayFifthLayer();
        }

        /// <summary>
        /// Swaps the two gridChess entries and the pieces' chessPosition values, then snaps both
        /// transforms to their new cells at the chess Z depth. CheckMatch runs on both pieces, and
        /// one prop is spent either way.
        /// </summary>
        private void SwapChess(Chess chess1, Chess chess2)
        {
            GameController.Instance.InProcessing = true;
            // Example with pieces at (2, 8) and (2, 0): after these steps gridChess[2,8] holds the
            // second piece, whose chessPosition is now (2, 8), and the first piece sits at (2, 0).
            Chess cacheChess = ChessManager.Instance.gridChess[(int)chess1.chessPosition.x, (int)chess1.chessPosition.y];
            ChessManager.Instance.gridChess[(int)chess1.chessPosition.x, (int)chess1.chessPosition.y] = chess2;
            ChessManager.Instance.gridChess[(int)chess2.chessPosition.x, (int)chess2.chessPosition.y] = cacheChess;
            Vector2 cachePos = chess1.chessPosition;
            chess1.chessPosition = chess2.chessPosition;
            chess2.chessPosition = cachePos;
            chess1.transform.localPosition = new Vector3(chess1.chessPosition.x, chess1.chessPosition.y, CommonDefine.ZPosition_Chess);
            chess2.transform.localPosition = new Vector3(chess2.chessPosition.x, chess2.chessPosition.y, CommonDefine.ZPosition_Chess);
            bool chess1Match = ChessManager.Instance.CheckMatch(chess1);
            bool chess2Match = ChessManager.Instance.CheckMatch(chess2);
            // With no match, processing ends here.
            if (chess1Match == false && chess2Match == false)
            {
                GameController.Instance.InProcessing = false;
            }
            GameInfoManager.CreateInstance().SpendTools(mUsePropsInfo.propsId.ToString(), 1);

            UseFinished(true);
            // UseFinished always sets InProcessing to false, so it is set true again when either
            // piece matched.
            if (chess1Match || chess2Match)
            {
                GameController.Instance.InProcessing = true;
            }
        }
        #endregion
        #region 道具创建特效棋子

        /// <summary>
        /// Scans all cells row by row and keeps pieces of Normal type with the Normal effect. The
        /// list is a snapshot and does not follow later board changes.
        /// </summary>
        private void CreateAvailableChessList()
        {
            m_AvailableChessList = new List<Chess>();
            for (int i = GridManager.Instance.minRow; i <= GridManager.Instance.maxRow; i++)
            {
                for (int j = GridManager.Instance.minCol; j <= GridManager.Instance.maxCol; j++)
                {
                    Chess gridChess = ChessManager.Instance.gridChess[j, i];
                    if (gridChess != null)
                    {
                        if (gridChess.chessType == ChessType.Normal && gridChess.chessEffect == ChessEffect.Normal)
                        {
                            m_AvailableChessList.Add(gridChess);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks a random piece and removes it from the list, so repeated calls pick different
        /// pieces. A piece on a Fence cell is skipped by recursing onto the rest, and an empty list
        /// does nothing.
        /// </summary>
        public void CreatePropsSpecicalChess(PropsInfo propsInfo)
        {
            if (m_AvailableChessList == null)
            {
                CreateAvailableChessList();
            }
            if (m_AvailableChessList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, m_AvailableChessList.Count);
                Chess destChess = m_AvailableChessList[index];
                m_AvailableChessList.RemoveAt(index);//remove掉当前刚从可用集合中随机选中的元素，这样可以做到在创建特殊棋子时棋子不重复;
                if (GridManager.Instance.gridCells[(int)destChess.chessPosition.x, (int)destChess.chessPosition.y].gridObstacleType == GridObstacleType.Fence)
                {
                    CreatePropsSpecicalChess(propsInfo);
                }
                else
                {
                    // The piece is hidden while the exchange effect plays. When the effect ends,
                    // the piece is shown with its new effect and redrawn by UpdateChess.
                    mSpecialAnim.CreateExchangeTool(destChess.transform.position, destChess, propsInfo, delegate (Vector3 chessPosition)
                    {
                        destChess.gameObject.SetActive(false);
                    }, delegate (Vector3 chessPosition)
                    {
                        destChess.gameObject.SetActive(true);
                        ChessEffect destChessEffect = GetChessEffectByPropType(propsInfo.effectType);
                        // A Universal piece has its colour set to Invalid.
                        if (destChessEffect.Equals(ChessEffect.Universal))
                        {
                            destChess.chessColor = ChessColor.Invalid;
                        }
                        destChess.chessEffect = destChessEffect;
                        destChess.UpdateChess();
                        Debug.Log("创建生成特殊棋子：propsInfo.effectType=" + propsInfo.effectType + " " + "chess.chessEffect=" + destChess.chessEffect);
                    });
                }
            }
        }

        /// <summary>
        /// Maps a prop type to a piece effect. Any type not listed, such as SwapChess or ElimOne,
        /// yields TNT.
        /// </summary>
        private ChessEffect GetChessEffectByPropType(PropsEffectType propType)
        {
            switch (propType)
            {

                case PropsEffectType.ElimAnyColor:
                    return ChessEffect.Universal;
                case PropsEffectType.ElimColumn:
                    return ChessEffect.ColumnElim;
                case PropsEffectType.ElimRow:
                    return ChessEffect.RowElim;
                case PropsEffectType.TNT:
                    return ChessEffect.TNT;

            }

            return ChessEffect.TNT;
        }

        #endregion 
    }
}
