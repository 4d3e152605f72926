/*
 * Keeps a running match-3 board playable between turns by advancing special chess (Gingerbread,
 * Timer, Discolor), spreading pectin and moving monsters through the GridManager and ChessManager
 * singletons. It then searches for an adjacent swap that would match. CheckNoMoreMove stores the
 * first working swap in mSuggestChess1 and mSuggestChess2 and sets isNomove, and Update uses both
 * to time and play hint animations. When no swap exists, ShowNoMoreMatch shuffles the relayoutable
 * chess with ReLayout, which makes up to 100 placement attempts per round, over up to three
 * rounds, before asking for the end-game tip. CheckAvaiable is reached directly or through
 * ProcessAfterEachActionExceptMove; it places gingerbread recorded on earlier turns onto entrance
 * cells, may throw a boss cake, and finishes by clearing GameController.InProcessing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
    public class ChessboardChecker : MonoBehaviour
    {
        /// <summary>
        /// Move outcomes returned by TryToMoveMonster. Their numeric order matters because
        /// MonsterMoveNext keeps the largest result of a turn, so a split outranks a move and a
        /// move outranks idle.
        /// </summary>
        private const int MONSTER_RESULT_IDLE = 0;
        private const int MONSTER_RESULT_MOVE = 1;
        private const int MONSTER_RESULT_SPLIT = 2;

        /// <summary>
        /// Assigned in Awake, so this static holds the most recently awakened checker.
        /// </summary>
        public static ChessboardChecker Instance = null;
        /// <summary>
        /// Receives the swap chosen by AutoElim.
        /// </summary>
        public SwapMatchController swapMatchController;
        /// <summary>
        /// Prefab instantiated once per shuffle round by ShowNoMoreMatch.
        /// </summary>
        public GameObject m_NoMoreMatchFabObj;
        /// <summary>
        /// True when the last CheckNoMoreMove scan found no swap that matches. While it is true,
        /// Update neither counts down the hint delay nor shows hints.
        /// </summary>
        public bool isNomove;
        /// <summary>
        /// Retry counter for one ReLayout run. Callers reset it to zero before starting, and
        /// ReLayout stops retrying once it reaches 100.
        /// </summary>
        private int mReLayoutCount;
        /// <summary>
        /// Counts shuffle rounds started by ShowNoMoreMatch. Once three rounds have failed, the
        /// end-game tip is shown instead of another round.
        /// </summary>
        private int mNoMoreMatchCount;
        /// <summary>
        /// Initial positions of gingerbread that left the board at the top, keyed by chess type.
        /// CheckNeedAddSpecialChess consumes it and keeps only the entries it could not place.
        /// </summary>
        private Dictionary<ChessType, List<Vector2>> mSpecialChessElimDic;
        //缓存特殊格子的更新，以免重复生成
        private Dictionary<GridObstacleType, List<Vector2>> mSpecialGridUpdateDic;

        /// <summary>
        /// Seconds left before the hint animation. Update counts it down and RefreshTime puts it
        /// back to 6.
        /// </summary>
        private float mSuggestDealy = 6f;
        /// <summary>
        /// The pair of chess whose swap CheckNoMoreMove found first; both are null after a scan
        /// that finds nothing.
        /// </summary>
        private Chess mSuggestChess1;
        private Chess mSuggestChess2;
        /// <summary>
        /// Found by tag in Awake and used to play cake throws, monster launches and pectin pieces.
        /// </summary>
        private SpecialAnim m_SpecialAnim;
        private bool willCreatePectin;
        /// <summary>
        /// Result of the most recent pectin attempt. RegeneratePectin and PectinWellCreatePection
        /// set it, and their callers read it right afterwards to update the pectin target and to
        /// decide on a fallback source.
        /// </summary>
        private bool hasCreatedPectin;

        /// <summary>
        /// When true, AutoElim performs a swap by itself after each processed move.
        /// </summary>
        public static bool autoOpen = false;
        /// <summary>
        /// Created lazily in AutoElim as a RandomElimer and reused afterwards.
        /// </summary>
        private Elimer elimter;

        private void Awake()
        {
            // Fills the singleton and both caches before anything else can use them. The
            // SpecialAnim lookup needs an object tagged SpecialAnim in the scene, otherwise
            // GetComponent is called on null and throws.
            Instance = this;
            mSpecialChessElimDic = new Dictionary<ChessType, List<Vector2>>();
            mSpecialGridUpdateDic = new Dictionary<GridObstacleType, List<Vector2>>();
            m_SpecialAnim = GameObject.FindGameObjectWithTag("SpecialAnim").GetComponent<SpecialAnim>();
            // Both makers are created once, at the checker's own position, during start-up.
            m_SpecialAnim.CreatePectinMaker(transform.position, false);
            m_SpecialAnim.CreateMonsterMaker(transform.position);
        }

        private void Update()
        {
            // The hint delay counts down only while a game is in progress and a swap is known.
            // Returning here means a hint appears only after about 6 seconds pass without
            // RefreshTime being called.
            if (mSuggestDealy > 0 && GameController.Instance.GetGameState() == GameState.InGame && !isNomove)
            {
                mSuggestDealy -= Time.deltaTime;
                return;
            }

            // Once the delay has run out, each qualifying frame rescans the board. The rescan also
            // stops any running hint and resets the delay, so hints replay roughly every 6 seconds
            // rather than every frame. Props in use or board processing postpone this.
            if (!isNomove && GameController.Instance.GetGameState() == GameState.InGame && !UsePropsController.Instance.InUsing && !GameController.Instance.InProcessing)
            {
                RefreshTime();
                CheckNoMoreMove();

                int curlevelId = GameController.Instance.levelInfo.levelId;

                // Hints are allowed beyond level 6, or at any level when a TeachManager exists and
                // no teaching is active. The level checks below still hold hints back until the
                // named archive entry reads "2", although the scan and timer reset above have
                // already run.
                if (curlevelId > 6 || (TeachManager.Instance != null && !TeachManager.Instance.isInTeach))
                {
                    //第16关引导
                    if (curlevelId == 16 && !ArchiveManager.GetString("lv16TeachPassed").Equals("2"))
                    {
                        return;
                    }
                    //第11关引导
                    if (curlevelId == 11 && !ArchiveManager.GetString("lv11TeachPassed").Equals("2"))
                    {
                        return;
                    }
                    //消一列或者乱序背景
                    if (curlevelId == 17 && TeachInSidePropsManager.Instance != null && !ArchiveManager.GetString("ElimColum_HasTeach").Equals("2"))
                    {
                        return;
                    }
                    //消一行
                    if (curlevelId == 13 && TeachInSidePropsManager.Instance != null && !ArchiveManager.GetString("ElimRow_HasTeach").Equals("2"))
                    {
                        return;
                    }
                    //消一个
                    if (curlevelId == 7 && TeachInSidePropsManager.Instance != null && !ArchiveManager.GetString("ElimOne_HasTeach").Equals("2"))
                    {
                        return;
                    }
                    //对换
                    if (curlevelId == 26 && TeachInSidePropsManager.Instance != null && !ArchiveManager.GetString("SwapChess_HasTeach").Equals("2"))
                    {
                        return;
                    }

                    // Animates the pair stored by the CheckNoMoreMove call just above.
                    PlaySuggestionAnimation();
                }
            }
        }

        public void RefreshTime()
        {
            // Makes Update wait the full delay again before the next hint.
            mSuggestDealy = 6f;
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        public void ClearCache()
        {
            // Only the obstacle-position cache is cleared; gingerbread positions in
            // mSpecialChessElimDic are kept.
            mSpecialGridUpdateDic.Clear();
        }

        //显示棋盘乱了的提示
        IEnumerator ShowNoMoreMatch()
        {
            // The round is counted before anything else, so the failure callback below sees the
            // updated count. Tracing it: the first round makes the count 1 and a failure retries,
            // the second makes it 2 and retries, and the third makes it 3 and shows the end-game
            // tip.
            mNoMoreMatchCount++;
            // The notice is placed under the checker at local depth -2, and the shuffle starts one
            // second later.
            GameObject scoreEffectObj = GameObject.Instantiate(m_NoMoreMatchFabObj) as GameObject;
            scoreEffectObj.transform.parent = transform;
            scoreEffectObj.transform.localPosition = new Vector3(0, 0, -2f);
            scoreEffectObj.transform.localScale = Vector3.one;
            yield return new WaitForSeconds(1);
            // Each round gets the full 100 placement attempts of ReLayout.
            mReLayoutCount = 0;
            ReLayout((result) =>
            {
                if (result)
                {
                    CheckAvaiableFinished();
                }
                else
                {
                    //布局失败，检查是否需要再试几次
                    if (mNoMoreMatchCount < 3)
                    {
                        // Queued through TaskManager rather than called directly, so the next
                        // round runs as a new task.
                        TaskManager.Instance.AddTask(ShowNoMoreMatch());
                    }
                    else
                    {
                        GameController.Instance.ShowEndGameTip(GameOverType.NoMoreMatches);
                    }
                }
            });
        }

        /// <summary>
        /// 检测是否有可以消除的元素
        /// </summary>
        /// <returns></returns>
        public IEnumerator CheckAvaiable()
        {
            // Gingerbread and cake placement run only during play and before the wait. They read
            // CommonDefine.hasUsedOneMove before this method clears it.
            if (GameController.Instance.GetGameState() == GameState.InGame)
            {
                CheckNeedAddSpecialChess();
            }
            yield return new WaitForEndOfFrame();
            // The flag is consumed here so the cake pause runs once per spent move. With a
            // ThrowCake boss, every even useMoves value (2, 4, 6 and so on) waits one extra
            // second, which matches the turns on which CheckNeedAddSpecialChess throws a cake.
            if (CommonDefine.hasUsedOneMove)
            {
                CommonDefine.hasUsedOneMove = false;
                if (GameController.Instance.useMoves % 2 == 0 && GameController.Instance.levelInfo.gameInfo.bossInfo != null && GameController.Instance.levelInfo.gameInfo.bossInfo.bossType == BossType.ThrowCake)
                {
                    yield return new WaitForSeconds(1);
                }
            }

            // At EndGame the move scan is skipped, and CheckAvaiableFinished shows the end tip
            // directly.
            if (GameController.Instance.GetGameState() != GameState.EndGame)
            {
                if (CheckNoMoreMove())
                {
                    Debug.Log("地图无效");
                    yield return ShowNoMoreMatch();
                }
                else
                {
                    CheckAvaiableFinished();
                }
            }
            else
            {
                CheckAvaiableFinished();
            }
        }

        /// <summary>
        /// 检测可用性结束
        /// </summary>
        void CheckAvaiableFinished()
        {
            // Ends the processing started by a move so Update can resume hints. It then reports
            // out-of-moves at once, out-of-time after a one-second delay, or the end of the game,
            // depending on the game state.
            GameController.Instance.InProcessing = false;
            ScoreManager.Instance.LevelReset();
            if (GameController.Instance.GetGameState() == GameState.OutOfMoves)
            {
                GameController.Instance.ShowGameOverTip(GameOverType.OutOfMoves);
            }
            else if (GameController.Instance.GetGameState() == GameState.OutOfTime)
            {
                StartCoroutine(DelayOutOfTimeTip());
            }
            else if (GameController.Instance.GetGameState() == GameState.EndGame)
            {
                GameController.Instance.ShowEndGameTip(GameOverType.EndGame);
            }
        }

        IEnumerator DelayOutOfTimeTip()
        {
            yield return new WaitForSeconds(1.0f);
            GameController.Instance.ShowGameOverTip(GameOverType.OutOftime);
        }

        /// <summary>
        /// 检测是否没有元素交换
        /// </summary>
        /// <returns></returns>
        public bool CheckNoMoreMove()
        {
            // Stops the current hint and clears the stored pair first, so a scan that finds
            // nothing leaves no stale suggestion. The board is scanned row by row from row 0 and
            // column 0 upward, and the first movable chess with a working swap wins, so hints
            // favour the lowest rows and leftmost columns.
            StopSuggestionAnimation();
            mSuggestChess1 = null;
            mSuggestChess2 = null;
            for (int row = 0; row < CommonDefine.MapMaxRows; row++)
            {
                for (int col = 0; col < CommonDefine.MapMaxColumns; col++)
                {
                    Chess chess1 = ChessManager.Instance.gridChess[col, row];
                    //如果自己无法交换移动的话，就继续下一个交换
                    Grid grid1 = GridManager.Instance.gridCells[col, row];
                    if (chess1 != null)
                    {
                        // Chess on a grid that forbids moving is skipped as a swap source;
                        // GetSwapMove applies the same test to the target's grid.
                        if (grid1.chessCanMove)
                        {
                            Chess chess2 = GetSwapMove(chess1);
                            if (chess2 != null)
                            {
                                mSuggestChess1 = chess1;
                                mSuggestChess2 = chess2;
                                isNomove = false;
                                return false;
                            }
                        }
                    }
                }
            }
            // Reached only when no cell produced a swap; the return value always equals isNomove.
            isNomove = true;
            return true;
        }

        public void AutoElim()
        {
            // Off by default; nothing happens unless autoOpen is set.
            if (autoOpen)
            {
                if(elimter == null ) elimter = new RandomElimer();

                // GetMovableChess returns swaps as source and target pairs flattened into one
                // array. Whatever the elimer returns, only its first two entries are swapped, and
                // fewer than two entries means no swap.
                var chesses = elimter.GetSwapChess(GetMovableChess().ToArray());
                if (chesses!=null&& chesses.Length>=2)
                {
                    swapMatchController.SwapChess(chesses[0],chesses[1]);
                }
            }
        }

        /// <summary>
        /// 获取能交换的元素
        /// </summary>
        /// <returns></returns>
        public List<Chess> GetMovableChess()
        {
            // Same scan as CheckNoMoreMove, but it keeps going past the first hit and changes no
            // state. Each working swap adds two entries, source then target, so the list length is
            // always even. A chess can appear more than once, both as a source and as another
            // cell's target.
            List<Chess> mvb = new List<Chess>(); 
            for (int row = 0; row < CommonDefine.MapMaxRows; row++)
            {
                for (int col = 0; col < CommonDefine.MapMaxColumns; ++col)
                {
                    Chess chess1 = ChessManager.Instance.gridChess[col, row];
                    //如果自己无法交换移动的话，就继续下一个交换
                    Grid grid1 = GridManager.Instance.gridCells[col, row];
                    if (chess1 != null)
                    {
                        if (grid1.chessCanMove)
                        {
                            Chess chess2 = GetSwapMove(chess1);
                            if (chess2 != null)
                            {
                                mvb.Add(chess1);
                                mvb.Add(chess2);                    
                            }
                        }
                    }
                }
            }

            return mvb;
        }

        /// <summary>
        /// Checks the neighbours in the order col,row+1 then row-1 then col+1 then col-1, and
        /// returns the first one whose swap would do something, or null. A Universal chess accepts
        /// any neighbour with a real colour or another Universal, and never uses the neighbour-list
        /// test. Other chess pass when GetChessNeighborList returns a list for this chess placed at
        /// the neighbour's position.
        /// </summary>
        private Chess GetSwapMove(Chess chess)
        {
            List<Vector2> positionList = GetEndPositionList(chess);

            foreach (Vector2 chessPosition in positionList)
            {
                Chess targetChess = ChessManager.Instance.gridChess[(int)chessPosition.x, (int)chessPosition.y];
                Grid grid = GridManager.Instance.gridCells[(int)chessPosition.x, (int)chessPosition.y];
                // The target cell must hold a chess and allow moving. The hasChess test in
                // GetEndPositionList alone is not enough.
                if (targetChess != null && grid.chessCanMove)
                {
                    if (chess.chessEffect == ChessEffect.Universal)
                    {
                        if (targetChess.chessColor != ChessColor.Invalid)
                        {
                            return targetChess;
                        }
                        else if (targetChess.chessEffect == ChessEffect.Universal)
                        {
                            return targetChess;
                        }
                    }
                    else
                    {
                        // Row, column and TNT effects match with any neighbour that has a special
                        // effect. A Normal neighbour still falls through to the neighbour-list
                        // test below.
                        if (chess.chessEffect == ChessEffect.ColumnElim || chess.chessEffect == ChessEffect.RowElim || chess.chessEffect == ChessEffect.TNT)
                        {
                            //这里不需要判断通用了，因为上面已经判断过
                            if (targetChess.chessEffect != ChessEffect.Normal)
                            {
                                return targetChess;
                            }
                        }

                        // Only null versus non-null matters here; the neighbour type is ignored.
                        ChessNeighborType neighborType;
                        List<Chess> list = ChessManager.Instance.GetChessNeighborList(chess, ((UnityEngine.Vector2)targetChess.chessPosition), out neighborType);
                        if (list != null)
                        {
                            return targetChess;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects up to four adjacent positions, row+1, row-1, col+1 and col-1, that lie inside
        /// CommonDefine.MapMaxRows and MapMaxColumns and whose grid reports a chess. For example, a
        /// chess in column 0 gets no col-1 entry.
        /// </summary>
        private List<Vector2> GetEndPositionList(Chess chess)
        {
            int col = (int)chess.chessPosition.x;
            int row = (int)chess.chessPosition.y;
            List<Vector2> positionList = new List<Vector2>();

            if (row + 1 < CommonDefine.MapMaxRows)
            {
                if (GridManager.Instance.gridCells[col, row + 1].hasChess)
                {
                    positionList.Add(new Vector2(col, row + 1));
                }
            }
            if (row - 1 >= 0)
            {
                if (GridManager.Instance.gridCells[col, row - 1].hasChess)
                {
                    positionList.Add(new Vector2(col, row - 1));
                }
            }
            if (col + 1 < CommonDefine.MapMaxColumns)
            {
                if (GridManager.Instance.gridCells[col + 1, row].hasChess)
                {
                    positionList.Add(new Vector2(col + 1, row));
                }
            }
            if (col - 1 >= 0)
            {
                if (GridManager.Instance.gridCells[col - 1, row].hasChess)
                {
                    positionList.Add(new Vector2(col - 1, row));
                }
            }

            return positionList;
        }

        //显示可移动的元素
        void PlaySuggestionAnimation()
        {
            // Either chess may be null after a scan that found nothing, so each one is animated
            // independently.
            if (mSuggestChess1 != null)
            {
                mSuggestChess1.PlaySuggestionAnimation();
            }

            if (mSuggestChess2 != null)
            {
                mSuggestChess2.PlaySuggestionAnimation();
            }
        }

        /// <summary>
        /// 取消提示
        /// </summary>
        public void StopSuggestionAnimation()
        {
            // Also resets the hint delay, so calling this pushes the next hint a full 6 seconds
            // away.
            if (mSuggestChess1 != null)
            {
                mSuggestChess1.StopSuggestionAnimation();
            }

            if (mSuggestChess2 != null)
            {
                mSuggestChess2.StopSuggestionAnimation();
            }
            RefreshTime();
        }

        /// <summary>
        /// 手动布局
        /// </summary>
        /// <param name="onFinish"></param>
        public void ReLayoutChess(BoolDelegate onFinish)
        {
            // Resetting the counter gives a manual shuffle the full retry budget. onFinish
            // receives true when a layout with a swap was found, and false after 100 retries.
            mReLayoutCount = 0;
            ReLayout(onFinish);
        }

        /// <summary>
        /// 重新布局可移动的元素
        /// </summary>
        void ReLayout(BoolDelegate onFinish)
        {
            //在这个引用的时候，就贝壳，饼干，指示牌，气球等就这样的，还是得保留讲该位置的格子获取
            List<Chess> unMovableList = new List<Chess>();
            // The first pass lifts every chess that may be shuffled (canReLayout, on a movable
            // grid, not Cake) out of gridChess and remembers its grid. existGridList and
            // unMovableList stay the same length. RandomGetExistChess relies on this: each
            // placement removes one chess, so the pool does not run out before the last grid is
            // filled.
            List<Grid> existGridList = new List<Grid>();
            for (int row = 0; row < CommonDefine.MapMaxRows; row++)
            {
                for (int col = 0; col < CommonDefine.MapMaxColumns; col++)
                {
                    Chess chess = ChessManager.Instance.gridChess[col, row];
                    Grid grid = GridManager.Instance.gridCells[col, row];
                    if (chess != null && chess.canReLayout && grid.chessCanMove && chess.chessType != ChessType.Cake)
                    {
                        unMovableList.Add(chess);
                        existGridList.Add(GridManager.Instance.gridCells[col, row]);
                        ChessManager.Instance.gridChess[col, row] = null;                       
                    }
                }
            }

            // The second pass refills the lifted grids in row-major order from row 0. When a cell
            // is filled, the cells to its left and below are already final, while cells to its
            // right and above are either untouched fixed chess or still empty, which is what the
            // checks in RandomGetExistChess assume.
            for (int row = 0; row < CommonDefine.MapMaxRows; row++)
            {
                for (int col = 0; col < CommonDefine.MapMaxColumns; col++)
                {
                    Grid grid = GridManager.Instance.gridCells[col, row];
                    if (existGridList.Contains(grid))
                    {
                        Chess randomChess = RandomGetExistChess(col, row, unMovableList);
                        randomChess.chessPosition = new Vector2(col, row);
                        ChessManager.Instance.gridChess[col, row] = randomChess;
                        // Each refilled grid has its obstacle type set to Normal and is redrawn.
                        grid.gridObstacleType = GridObstacleType.Normal;
                        grid.UpdateCell();
                    }
                }
            }
            // Retries recurse rather than loop. Each retry lifts and refills the same grids again
            // starting from the current arrangement, so up to 100 nested calls can be on the
            // stack.
            if(mReLayoutCount < 100)
            {
                // CheckNoMoreMove also refreshes the hint pair and isNomove for the new layout.
                if (CheckNoMoreMove())
                {
                    mReLayoutCount++;
                    ReLayout(onFinish);
                }
                else
                {
                    //布局成功，保存数据
                    for (int row = 0; row < CommonDefine.MapMaxRows; row++)
                    {
                        for (int col = 0; col < CommonDefine.MapMaxColumns; col++)
                        {
                            // The shuffled chess only change cells in gridChess. Each one's new
                            // cell is recorded in chessPosition_NoMatch, willBeginReMatch is
                            // flagged, and the object is renamed after its new cell, for example
                            // Chess_3_5.
                            Grid grid = GridManager.Instance.gridCells[col, row];
                            if (existGridList.Contains(grid))
                            {
                                Chess chess = ChessManager.Instance.gridChess[col, row];
                                chess.chessPosition_NoMatch = new Vector3(col, row, CommonDefine.ZPosition_Chess);
                                chess.willBeginReMatch = true;
                                chess.name = string.Format("Chess_{0}_{1}", col, row);
                            }
                        }
                    }

                    if (onFinish != null)
                    {
                        onFinish(true);
                    }
                }
            }
            else
            {
                //布局成功，保存数据
                for (int row = 0; row < CommonDefine.MapMaxRows; row++)
                {
                    // At the retry limit, the last layout is kept without another scan, so
                    // isNomove keeps the true value from the previous check. The same bookkeeping
                    // as the success path runs before false is reported.
                    for (int col = 0; col < CommonDefine.MapMaxColumns; col++)
                    {
                        Grid grid = GridManager.Instance.gridCells[col, row];
                        if (existGridList.Contains(grid))
                        {
                            Chess chess = ChessManager.Instance.gridChess[col, row];
                            chess.chessPosition_NoMatch = new Vector3(col, row, CommonDefine.ZPosition_Chess);
                            chess.willBeginReMatch = true;
                            chess.name = string.Format("Chess_{0}_{1}", col, row);

                            Debug.Log("Line318 chess    =" + chess.name);
                        }
                    }
                }

                if (onFinish != null)
                {
                    onFinish(false);
                }
            }
        }

        /// <summary>
        /// 重新随机现有元素
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="existChessList"></param>
        /// <returns></returns>
        Chess RandomGetExistChess(int x, int y, List<Chess> existChessList)
        {
            // Draws random chess from the pool until one fits the cell at column x, row y. A
            // candidate is rejected if it would complete three in a row with the two filled cells
            // to its left, or three in a column with the two below. It is also rejected if it
            // shares a colour with an existing chess directly to its right or above. For example,
            // at x=5 with cells 3 and 4 both red, a red candidate fails the first test and another
            // draw follows.
            int getCount = 0;
            while (true)
            {
                int index = UnityEngine.Random.Range(0, existChessList.Count);
                Chess randomChess = existChessList[index];
                //不能生成三个连续相同颜色
                bool rightMatch = false;
                bool rightDown = false;

                // The minCol+2 bound keeps x-2 on the board. With fewer than two cells to the
                // left, or with either of them empty, the horizontal test passes.
                if ((x >= GridManager.Instance.minCol + 2) && ChessManager.Instance.gridChess[x - 1, y] != null && ChessManager.Instance.gridChess[x - 2, y] != null)
                {
                    if (!(randomChess.chessColor == ChessManager.Instance.gridChess[x - 1, y].chessColor && randomChess.chessColor == ChessManager.Instance.gridChess[x - 2, y].chessColor))
                    {
                        rightMatch = true;
                    }
                }
                else
                {
                    rightMatch = true;
                }

                if ((y >= GridManager.Instance.minRow + 2) && ChessManager.Instance.gridChess[x, y - 1] != null && ChessManager.Instance.gridChess[x, y - 2] != null)
                {
                    if (!(randomChess.chessColor == ChessManager.Instance.gridChess[x, y - 1].chessColor && randomChess.chessColor == ChessManager.Instance.gridChess[x, y - 2].chessColor))
                    {
                        rightDown = true;
                    }
                }
                else
                {
                    rightDown = true;
                }

                if (rightMatch && rightDown)
                {
                    bool canMatchRight = false;
                    // Cells at maxCol or maxRow have no right or upper neighbour to compare
                    // against, so those tests pass.
                    if ((x != GridManager.Instance.maxCol) && ChessManager.Instance.gridChess[x + 1, y] != null)
                    {
                        canMatchRight = randomChess.chessColor == ChessManager.Instance.gridChess[x + 1, y].chessColor;
                    }
                    else
                    {
                        canMatchRight = false;
                    }

                    bool canMatchUp = false;
                    if ((y != GridManager.Instance.maxRow) && ChessManager.Instance.gridChess[x, y + 1] != null)
                    {
                        canMatchUp = randomChess.chessColor == ChessManager.Instance.gridChess[x, y + 1].chessColor;
                    }
                    else
                    {
                        canMatchUp = false;
                    }

                    if (!canMatchRight && !canMatchUp)
                    {
                        // The accepted chess leaves the pool so it is placed exactly once.
                        existChessList.Remove(randomChess);
                        return randomChess;
                    }
                }

                // Draws are counted, and after more than twice the current pool size the last
                // candidate is placed anyway. For example, with 4 chess left, the ninth failed
                // draw exceeds 8 and ends the search, possibly after the candidate trades places
                // with a chess elsewhere on the board.
                getCount++;
                //有可能这个位置刚好不能生成除去现有的元素以外其他的元素，那么久调换
                if (getCount > existChessList.Count * 2)
                {
                    // The candidate's position is set to this cell first, because ReplaceChess
                    // tests both sides of the trade through chessPosition.
                    randomChess.chessPosition = new Vector2(x, y);                   
                    Chess otherChess = ReplaceChess(randomChess);
                    if (otherChess != null)
                    {
                        // The trade: the candidate is written into otherChess's cell and moved
                        // there on screen, and otherChess is returned so the caller puts it into
                        // this cell. The candidate leaves the pool.
                        ChessManager.Instance.gridChess[(int)otherChess.chessPosition.x, (int)otherChess.chessPosition.y] = randomChess;
                        randomChess.chessPosition = otherChess.chessPosition;
                        randomChess.transform.localPosition = new Vector3(otherChess.chessPosition.x, otherChess.chessPosition.y, CommonDefine.ZPosition_Chess);
                        existChessList.Remove(randomChess);
                       
                        Debug.Log("RandomGetExistChess  111111randomChess.chesstype=" + randomChess.chessType);

                        return otherChess;
                    }
                    else
                    {
                        // With no suitable partner, the candidate is placed here even though it
                        // may line up with its neighbours.
                        existChessList.Remove(randomChess);
                        Debug.Log("RandomGetExistChess  22222222randomChess.chesstype=" + randomChess.chessType);
                        return randomChess;
                    }
                }
            }
        }

        /// <summary>
        /// Scans the board from row 0 for a chess with a Normal effect that is not a Cake and can
        /// trade places with the given one without either side gaining a line. The given chess at
        /// the target's position, and the target at the given chess's position, must each get a
        /// null list or fewer than two neighbours. Returns the first such chess, or null.
        /// </summary>
        Chess ReplaceChess(Chess chess)
        {
            for (int row = 0; row < CommonDefine.MapMaxRows; row++)
            {
                for (int col = 0; col < CommonDefine.MapMaxColumns; col++)
                {
                    Chess targetChess = ChessManager.Instance.gridChess[col, row];
                    if (targetChess != null && targetChess.chessEffect == ChessEffect.Normal && targetChess.chessType != ChessType.Cake)
                    {
                        ChessNeighborType neighborType;
                        List<Chess> list = ChessManager.Instance.GetChessNeighborList(chess, ((UnityEngine.Vector2)targetChess.chessPosition), out neighborType);
                        if (list == null || list.Count < 2)
                        {
                            list = ChessManager.Instance.GetChessNeighborList(targetChess, ((UnityEngine.Vector2)chess.chessPosition), out neighborType);
                            if (list == null || list.Count < 2)
                            {
                                return targetChess;
                            }
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// 每次交换后都进行的处理，非交换交换操作
        /// </summary>
        /// <returns></returns>
        public IEnumerator ProcessAfterEachActionExceptMove()
        {
            // Monster splitting runs before the availability check, so CheckAvaiable scans grids
            // that already reflect the split.
            MonsterSplit();
            yield return CheckAvaiable();
        }

        /// <summary>
        /// 每次交换后都进行的处理
        /// </summary>
        /// <returns></returns>
        public IEnumerator ProcessAfterEachMove()
        {
            // Starts one frame later. ScoreManager.GetLevel picks a praise sound: 7 or more plays
            // Amazing, 5 or 6 plays Lovely, 3 or 4 plays Nice, and below 3 plays nothing.
            yield return null;
            if (ScoreManager.Instance.GetLevel() >= 7)
            {
                SoundControl.Instance.PlayAmazing();
            }
            else if (ScoreManager.Instance.GetLevel() >= 5)
            {
                SoundControl.Instance.PlayLovely();
            }
            else if (ScoreManager.Instance.GetLevel() >= 3)
            {
                SoundControl.Instance.PlayNice();
            }

            //要先移动再更新格子信息
            yield return UpdateSpecialChessPosition();
            UpdateSpecialGrid();
            //更新格子信息，如果不移动过了再更新格子信息，就会导致计算从传送带飞回来的元素能否继续传送的时候出错
            //棋盘上的格子都处理完后再检查传送的元素
            yield return TransferChess();
            // Runs only after the transfer coroutine, including its wait, has finished.
            AutoElim();
        }

        /// <summary>
        /// 更新特殊元素位置
        /// </summary>
        /// <returns></returns>
        IEnumerator UpdateSpecialChessPosition()
        {
            // Collects special chess (anything but Normal, Cake, Duck or Football) on non-monster
            // grids, from the top row down and left to right, before acting on any of them.
            // Because the list is fixed first, a gingerbread moved during this pass is not handled
            // twice.
            List<Chess> specialChessList = new List<Chess>();
            for (int row = GridManager.Instance.maxRow; row >= GridManager.Instance.minRow; row--)
            {
                for (int col = GridManager.Instance.minCol; col <= GridManager.Instance.maxCol; col++)
                {
                    Chess chess = ChessManager.Instance.gridChess[col, row];
                    Grid grid = GridManager.Instance.gridCells[col, row];
                    if (chess != null && (chess.chessType != ChessType.Normal && chess.chessType != ChessType.Cake && chess.chessType != ChessType.Duck && chess.chessType != ChessType.Football) && grid.gridObstacleType != GridObstacleType.Monster && grid.gridObstacleType != GridObstacleType.MonsterSplitDouble)
                    {
                        specialChessList.Add(chess);
                    }
                }
            }

            if (specialChessList.Count > 0)
            {
                for (int i = 0; i < specialChessList.Count; i++)
                {
                    Chess chess = specialChessList[i];
                    if (chess.chessType == ChessType.Gingerbread)
                    {
                        // colMaxRow gives the highest row a column reaches; a gingerbread above
                        // that row is left alone.
                        bool canMove = chess.chessPosition.y <= GridManager.Instance.colMaxRow[(int)chess.chessPosition.x];
                        if (canMove)
                        {
                            Vector2 gridPosition = chess.chessPosition;
                            bool canRegenerate = GridManager.Instance.CheckGridCanRegenerateChess(gridPosition);
                            if (!canRegenerate)
                            {
                                //表示饼干还没有到这一列达到的最大高度
                                if (chess.chessPosition.y < GridManager.Instance.colMaxRow[(int)chess.chessPosition.x])
                                {
                                    // Below the top row, a gingerbread trades places with the
                                    // chess in the next valid grid above, provided that grid holds
                                    // a chess and allows moving. The upper chess slides down, the
                                    // gingerbread jumps up, and both new cells are checked for
                                    // matches.
                                    Grid upGrid = GridManager.Instance.GetUpValidGrid((int)gridPosition.x, (int)gridPosition.y);
                                    if (upGrid != null)
                                    {
                                        if (upGrid.hasChess && upGrid.chessCanMove)
                                        {
                                            Chess upChess = ChessManager.Instance.gridChess[(int)(int)upGrid.gridPosition.x, (int)upGrid.gridPosition.y];
                                            if (upChess != null)
                                            {
                                                upChess.chessPosition = gridPosition;
                                                ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y] = upChess;
                                                upChess.MoveTo(new Vector3(upChess.chessPosition.x, upChess.chessPosition.y));

                                                SoundControl.Instance.PlayGingerbreadMove();
                                                chess.chessPosition = new Vector2((int)upGrid.gridPosition.x, (int)upGrid.gridPosition.y);
                                                ChessManager.Instance.gridChess[(int)upGrid.gridPosition.x, (int)upGrid.gridPosition.y] = chess;
                                                chess.PlayGingerbreadJumpAnimation(new Vector3(chess.chessPosition.x, chess.chessPosition.y));
                                                ChessManager.Instance.CheckMatch(upChess);
                                                ChessManager.Instance.CheckMatch(chess);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A gingerbread on a grid that can regenerate chess and sitting at
                                // its column's top row leaves play only when that row is 6 or
                                // more. Its initPosition is recorded for CheckNeedAddSpecialChess,
                                // and the chess itself becomes Normal.
                                if (chess.chessPosition.y == GridManager.Instance.colMaxRow[(int)chess.chessPosition.x])
                                {
                                    if (chess.chessPosition.y >= 6)
                                    {
                                        // Must run before the type changes, because
                                        // UpdateElimSpecialChessDic records only Gingerbread.
                                        UpdateElimSpecialChessDic(chess);
                                        chess.chessType = ChessType.Normal;
                                        SoundControl.Instance.PlayGingerbreadDisappear();
                                        chess.UpdateChess();
                                        chess.StopAnimation();
                                        ChessManager.Instance.CheckMatch(chess);
                                    }
                                }
                            }
                        }
                    }
                    else if (chess.chessType == ChessType.Timer)
                    {
                        // Timer chess count down once per processed move.
                        chess.UpdateRemainTime();
                    }
                    else if (chess.chessType == ChessType.Discolor)
                    {
                        // Colour changes run as separate coroutines, so several can overlap. The
                        // 0.3-second wait below equals their 0.2 + 0.1 second delays.
                        StartCoroutine(ChangeChessDiscolor(chess));
                    }
                }
                // A turn with any special chess waits 0.3 seconds; otherwise only one frame
                // passes.
                yield return new WaitForSeconds(0.3f);
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// 每回合变颜色
        /// </summary>
        /// <param name="specialChess"></param>
        /// <returns></returns>
        IEnumerator ChangeChessDiscolor(Chess specialChess)
        {
            // The chess is re-checked after the first wait, because it may have been destroyed or
            // given an effect meanwhile. Only chess with a Normal effect change colour.
            yield return new WaitForSeconds(0.2f);
            if (specialChess != null && specialChess.chessEffect == ChessEffect.Normal)
            {
                specialChess.GetComponent<Animation>().Play("ChessDiscolorAnim");
                yield return new WaitForSeconds(0.1f);
                // GetNewChessColor removes colours from the list it receives while it searches.
                specialChess.chessColor = GetNewChessColor(specialChess, specialChess.chessColor, LevelManager.GetChessColorList(GameController.Instance.levelInfo.gameInfo));
                specialChess.UpdateChess();
            }
        }

        public bool SwitchRandomUnMatchChessColor(Chess chess)
        {
            // Tries twice as many random colours as the level has, for example 10 draws for 5
            // colours, and stops at the first colour that ChessManager.CouldMatch rejects. On
            // failure, the last drawn colour stays on the chess, so callers restore the old colour
            // themselves.
            int times = LevelManager.GetChessColorList(GameController.Instance.levelInfo.gameInfo).Count;
            for (int i = 0; i < times * 2; i++)
            {
                chess.chessColor = GetRandomChessColor();
                if (!ChessManager.Instance.CouldMatch(chess))
                {
                    return true;
                }
            }
            return false;
        }

        public ChessColor GetRandomChessColor()
        {
            // Uniform pick from the level's colours. An empty list makes index 0 out of range.
            List<ChessColor> colorList = LevelManager.GetChessColorList(GameController.Instance.levelInfo.gameInfo);
            int index = UnityEngine.Random.Range(0, colorList.Count);
            return colorList[index];
        }

        ChessColor GetNewChessColor(Chess chess, ChessColor oldColor, List<ChessColor> colorList)
        {
            // Random search without repeats. A colour equal to the old one, or one that gives the
            // chess a neighbour list at its own position, is removed and the search repeats on the
            // smaller list. Example with [red, green, blue] and old colour red: red is dropped,
            // green lines up and is dropped, blue gives null and is returned. If every colour is
            // dropped, the old colour is returned.
            ChessColor newColor = colorList[UnityEngine.Random.Range(0, colorList.Count)];

            if (oldColor != newColor)
            {
                chess.chessColor = newColor;
                ChessNeighborType neighborType;
                List<Chess> list = ChessManager.Instance.GetChessNeighborList(chess, ((UnityEngine.Vector2)chess.chessPosition), out neighborType);

                // chessColor may still hold the last rejected colour when the search fails, which
                // is why ChangeChessDiscolor assigns the returned value.
                if (list == null)
                {
                    return newColor;
                }
                else
                {
                    colorList.Remove(newColor);
                }
            }
            else
            {
                colorList.Remove(newColor);
            }

            if (colorList.Count > 0)
            {
                return GetNewChessColor(chess, oldColor, colorList);
            }
            else
            {
                return oldColor;
            }
        }


        /// <summary>
        /// 保存会消除的特殊元素,现在只有饼干
        /// </summary>
        /// <param name="chess"></param>
        public void UpdateElimSpecialChessDic(Chess chess)
        {
            // Only Gingerbread is recorded. Its initPosition, not its current cell, is stored so
            // it can be matched to an entrance later, and the same position may be stored more
            // than once.
            if (chess.chessType == ChessType.Gingerbread)
            {
                if (mSpecialChessElimDic.ContainsKey(chess.chessType))
                {
                    mSpecialChessElimDic[chess.chessType].Add(chess.initPosition);
                }
                else
                {
                    List<Vector2> positionList = new List<Vector2>();
                    positionList.Add(chess.initPosition);
                    mSpecialChessElimDic.Add(chess.chessType, positionList);
                }
            }
        }

        /// <summary>
        /// Same add-or-create step as UpdateElimSpecialChessDic, applied to the dictionary the
        /// caller passes in.
        /// </summary>
        void UpdateNoProcessSpecialChess(Dictionary<ChessType, List<Vector2>> noProcessSpecialChessDic, ChessType chessType, Vector2 initPosition)
        {
            if (noProcessSpecialChessDic.ContainsKey(chessType))
            {
                noProcessSpecialChessDic[chessType].Add(initPosition);
            }
            else
            {
                List<Vector2> positionList = new List<Vector2>();
                positionList.Add(initPosition);
                noProcessSpecialChessDic.Add(chessType, positionList);
            }
        }

        /// <summary>
        /// 检查是否需要添加饼干，在更新完格子信息之后，之后但是所有的元素的移动，掉落还没有处理前
        /// </summary>
        public void CheckNeedAddSpecialChess()
        {
            // Gingerbread that cannot be placed this turn collect in this dictionary, which
            // replaces mSpecialChessElimDic at the end. Entries are dropped instead when the board
            // has no Entrance, when the gingerbread target is already complete, or when
            // GetInitGrid returns null for the position.
            Dictionary<ChessType, List<Vector2>> noProcessSpecialChessDic = new Dictionary<ChessType, List<Vector2>>();
            //饼干，从入口生成
            foreach (KeyValuePair<ChessType, List<Vector2>> keyValuePair in mSpecialChessElimDic)
            {
                if (GridManager.Instance.functionalGridDic.ContainsKey(GridFunctionType.Entrance) && keyValuePair.Key == ChessType.Gingerbread)
                {
                    if (!GameController.Instance.CheckTargetCanCollectionFinished(CommonDefine.Target_Gingerbread))
                    {
                        List<Grid> entranceGridList = GridManager.Instance.functionalGridDic[GridFunctionType.Entrance];
                        List<Vector2> positionList = keyValuePair.Value;
                        foreach (Vector2 vector2 in positionList)
                        {
                            Grid grid = GridManager.Instance.GetInitGrid(entranceGridList, vector2);
                            if (grid != null)
                            {
                                Chess chess = ChessManager.Instance.gridChess[(int)grid.gridPosition.x, (int)grid.gridPosition.y];
                                // Only Normal or Discolor chess on a non-monster entrance grid can
                                // become gingerbread; anything else is kept for a later turn.
                                if (chess != null && (chess.chessType == ChessType.Normal || chess.chessType == ChessType.Discolor) && grid.gridObstacleType != GridObstacleType.Monster && grid.gridObstacleType != GridObstacleType.MonsterSplitDouble)
                                {
                                    // The original type and colour are saved so the change can be
                                    // undone when no non-matching colour is found.
                                    ChessType newChessType = chess.chessType;
                                    ChessColor newChessType2_Color = chess.chessColor;
                                    bool newSet = true;
                                    chess.chessType = ChessType.Gingerbread;
                                    //改变颜色
                                    if (chess.chessType == ChessType.Normal || chess.chessEffect == ChessEffect.Universal)
                                    {
                                        // When no non-matching colour turns up, the chess goes
                                        // back to its saved type and colour, and the position
                                        // waits for a later turn.
                                        if (!SwitchRandomUnMatchChessColor(chess))
                                        {
                                            chess.chessType = newChessType;
                                            chess.chessColor = newChessType2_Color;
                                            newSet = false;
                                            UpdateNoProcessSpecialChess(noProcessSpecialChessDic, ChessType.Gingerbread, vector2);
                                        }
                                    }
                                    //改变颜色结束

                                    if (newSet)
                                    {
                                        // A chess that becomes gingerbread loses any special
                                        // effect.
                                        if (chess.chessEffect != ChessEffect.Normal)
                                        {
                                            chess.chessEffect = ChessEffect.Normal;
                                        }
                                    }

                                    // initPosition becomes the entrance cell, so a later exit at
                                    // the top records this entrance position again.
                                    chess.initPosition = chess.chessPosition;
                                    if (newSet)
                                    {
                                        SoundControl.Instance.PlayGingerbreadAppear();
                                    }

                                    chess.UpdateChess();
                                    // continue skips the fallback below, which applies only to
                                    // chess that were not eligible for conversion.
                                    continue;
                                }
                                UpdateNoProcessSpecialChess(noProcessSpecialChessDic, ChessType.Gingerbread, vector2);//饼干处理不了，更新要处理的饼干
                            }
                        }
                    }
                }
            }
            // Unplaced entries carry over to the next call, and everything else in the old
            // dictionary is discarded.
            mSpecialChessElimDic.Clear();//可以处理的饼干处理完了，清空
            mSpecialChessElimDic = noProcessSpecialChessDic;//不能处理的饼干，保存

            //糕
            if (CommonDefine.hasUsedOneMove)
            {
                // On a ThrowCake boss level a cake is thrown after every second move, for example
                // when useMoves is 2, 4 or 6. The target is a random Normal chess with a Normal
                // effect on a movable grid.
                if (GameController.Instance.levelInfo.gameInfo.bossInfo != null && GameController.Instance.levelInfo.gameInfo.bossInfo.bossType == BossType.ThrowCake && GameController.Instance.useMoves % 2 == 0)
                {
                    List<Chess> canThrowList = new List<Chess>();
                    for (int col = GridManager.Instance.minCol; col <= GridManager.Instance.maxCol; col++)
                    {
                        for (int row = GridManager.Instance.minRow; row <= GridManager.Instance.maxRow; row++)
                        {
                            Grid grid = GridManager.Instance.gridCells[col, row];
                            Chess chess = ChessManager.Instance.gridChess[col, row];
                            if (chess != null && chess.chessType == ChessType.Normal && chess.chessEffect == ChessEffect.Normal && grid.chessCanMove)
                            {
                                canThrowList.Add(chess);
                            }
                        }
                    }

                    if (canThrowList.Count > 0)
                    {
                        Chess randomChess = canThrowList[UnityEngine.Random.Range(0, canThrowList.Count)];
                        // The chess becomes a Cake only when the throw animation calls back, not
                        // immediately. It then has no colour and no effect.
                        m_SpecialAnim.CreateBossThrowCake(randomChess.transform.position, GameObject.FindGameObjectWithTag("Boss"), (chessPosition) =>
                        {
                            randomChess.chessType = ChessType.Cake;
                            randomChess.chessEffect = ChessEffect.Normal;
                            randomChess.chessColor = ChessColor.Invalid;
                            randomChess.UpdateChess();
                        });
                    }
                }
            }
        }


        public bool CheckCollectDuckFootball(Chess chess)
        {
            // An exact position match with any Exit grid queues the collection task and returns
            // true.
            List<Grid> exitList = GridManager.Instance.functionalGridDic[GridFunctionType.Exit];
            if (exitList != null)
            {
                for (int i = 0; i < exitList.Count; i++)
                {
                    Grid grid = exitList[i];
                    if (Vector2.Distance(grid.gridPosition, chess.chessPosition) == 0)
                    {
                        TaskManager.Instance.AddTask(CollectDuckFootball(chess));
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CouldCollectDuckFootball(Chess chess)
        {
            // Same test as CheckCollectDuckFootball, but nothing is queued.
            List<Grid> exitList = GridManager.Instance.functionalGridDic[GridFunctionType.Exit];
            if (exitList != null)
            {
                for (int i = 0; i < exitList.Count; i++)
                {
                    Grid grid = exitList[i];
                    if (Vector2.Distance(grid.gridPosition, chess.chessPosition) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public IEnumerator CollectDuckFootball(Chess chess)
        {
            // After a one-second pause, DisableElimChessDestroy is called on the chess and
            // DropChess is called with 0.7.
            yield return new WaitForSeconds(1.0f);
            chess.DisableElimChessDestroy();
            GameController.Instance.DropChess(0.7f);
        }

        /// <summary>
        /// 摆放传送的位置
        /// </summary>
        IEnumerator TransferChess()
        {
            // Waits one frame, then turns every rotating conveyor that reports it can rotate and
            // runs one ConveyManager transfer if one is possible. When a transfer runs,
            // hasTransfor takes the DoTransfer result; otherwise it says whether any conveyor
            // rotated. When it is true, the coroutine waits 0.4 seconds and then drops chess.
            yield return null;
            bool hasTransfor = false;

            if (GridManager.Instance.rotateConveyorList != null && GridManager.Instance.rotateConveyorList.Count > 0)
            {
                foreach (GameObject gameObject in GridManager.Instance.rotateConveyorList)
                {
                    // Entries that are null or destroyed are skipped.
                    if (gameObject != null)
                    {
                        RotateConveyor rotateConveyor = gameObject.GetComponent<RotateConveyor>();
                        if (rotateConveyor.CheckCanRotate())
                        {
                            hasTransfor = true;
                            rotateConveyor.Rotate();
                        }
                    }
                }
            }

            if (ConveyManager.instance.CheckCanTransfer())
            {
                ConveyManager.instance.PrepareTransfer();
                hasTransfor = ConveyManager.instance.DoTransfer();
            }

            // The conditional yields either a 0.4-second wait or null, which resumes on the next
            // frame.
            yield return hasTransfor ? new WaitForSeconds(0.4f) : null;
            //新的dropchess要在写在等待完成之后，因为依次开头写了其他代码，导致先执行了，并且把motionmove的划插为false，并且在假如了队列，但是两个dropchess公用了这个队列，前面飞回来的元素会依次掉落后，就出现了错误
            if (hasTransfor)
            {
                GameController.Instance.DropChess(0.0f);
            }
        }

        /// <summary>
        /// 更新特殊格子生成位置字典，避免重复生成
        /// </summary>
        /// <param name="gridObstacleType"></param>
        /// <param name="position"></param>
        public void UpdateSpecialGridDic(GridObstacleType gridObstacleType, Vector2 position)
        {
            // Records positions per obstacle type until ClearCache runs. While a Pectin entry
            // exists, UpdateSpecialGrid creates no pectin from either source.
            if (mSpecialGridUpdateDic.ContainsKey(gridObstacleType))
            {
                mSpecialGridUpdateDic[gridObstacleType].Add(position);
            }
            else
            {
                List<Vector2> list = new List<Vector2>();
                list.Add(position);
                mSpecialGridUpdateDic.Add(gridObstacleType, list);
            }
        }

        /// <summary>
        /// Mutates and returns the same dictionary, so the reassignments at the call sites change
        /// nothing.
        /// </summary>
        Dictionary<GridObstacleType, List<Grid>> AddToSpecialGridDic(Grid grid, Dictionary<GridObstacleType, List<Grid>> specialGridDic)
        {
            if (specialGridDic.ContainsKey(grid.gridObstacleType))
            {
                specialGridDic[grid.gridObstacleType].Add(grid);
            }
            else
            {
                List<Grid> list = new List<Grid>();
                list.Add(grid);
                specialGridDic.Add(grid.gridObstacleType, list);
            }
            return specialGridDic;
        }

        void CreatePectinByPectin(Dictionary<GridObstacleType, List<Grid>> specialGridDic)
        {
            List<Grid> pectinGridList = new List<Grid>();
            // Works on a copy so RegeneratePectin can remove failed grids without touching
            // specialGridDic.
            pectinGridList.AddRange(specialGridDic[GridObstacleType.Pectin]);
            RegeneratePectin(pectinGridList);
            if (hasCreatedPectin)
            {
                // On success, the pectin target total becomes the current pectin count plus one;
                // for example, 4 pectin grids give 5.
                GameController.Instance.UpdateTotalTarget(CommonDefine.Target_Pectin, specialGridDic[GridObstacleType.Pectin].Count + 1);
            }
        }

        void CreatePectinByPectinWell(Dictionary<GridObstacleType, List<Grid>> specialGridDic)
        {
            // Skipped entirely while the cache holds a Pectin entry. The wells are copied from
            // GridManager.functionalGridDic for the same reason as above. The new total is the
            // existing pectin count plus one, or 1 when the board has none.
            if (!mSpecialGridUpdateDic.ContainsKey(GridObstacleType.Pectin))
            {
                List<Grid> pectinWellGridList = new List<Grid>();
                pectinWellGridList.AddRange(GridManager.Instance.functionalGridDic[GridFunctionType.PectinWell]);
                PectinWellCreatePection(pectinWellGridList);

                if (hasCreatedPectin)
                {
                    int pectinCount = 1;
                    if (specialGridDic.ContainsKey(GridObstacleType.Pectin))
                    {
                        pectinCount = specialGridDic[GridObstacleType.Pectin].Count + 1;
                    }
                    GameController.Instance.UpdateTotalTarget(CommonDefine.Target_Pectin, pectinCount);
                }
            }
        }

        /// <summary>
        /// 更新特殊格子
        /// </summary>
        void UpdateSpecialGrid()
        {
            // Collects Pectin and monster grids in one pass. Monsters move first, then pectin
            // sources try to grow one piece each.
            Dictionary<GridObstacleType, List<Grid>> specialGridDic = new Dictionary<GridObstacleType, List<Grid>>();
            for (int row = GridManager.Instance.minRow; row <= GridManager.Instance.maxRow; row++)
            {
                for (int col = GridManager.Instance.minCol; col <= GridManager.Instance.maxCol; col++)
                {
                    Grid grid = GridManager.Instance.gridCells[col, row];
                    if (grid.gridObstacleType == GridObstacleType.Pectin)
                    {
                        specialGridDic = AddToSpecialGridDic(grid, specialGridDic);
                    }
                    else if (grid.gridObstacleType == GridObstacleType.Monster || grid.gridObstacleType == GridObstacleType.MonsterSplitDouble)
                    {
                        specialGridDic = AddToSpecialGridDic(grid, specialGridDic);
                    }
                }
            }

            bool containsPectin = specialGridDic.ContainsKey(GridObstacleType.Pectin);
            bool containsPectinWell = GridManager.Instance.functionalGridDic.ContainsKey(GridFunctionType.PectinWell);

            bool containsMonster = specialGridDic.ContainsKey(GridObstacleType.Monster) || specialGridDic.ContainsKey(GridObstacleType.MonsterSplitDouble);

            if (containsMonster)
            {
                MonsterMoveNext(specialGridDic);
            }

            if (containsPectin && containsPectinWell)
            {
                // Integer Random.Range excludes its upper bound, so index is 0 or 1 with equal
                // odds. It decides whether existing pectin or a well tries first, and the other
                // source tries only when hasCreatedPectin shows the first one created nothing.
                int index = UnityEngine.Random.Range(0, 2);
                if (index == 0)
                {
                    if (!mSpecialGridUpdateDic.ContainsKey(GridObstacleType.Pectin))
                    {
                        CreatePectinByPectin(specialGridDic);
                    }

                    if (!hasCreatedPectin)
                    {
                        if (GridManager.Instance.functionalGridDic.ContainsKey(GridFunctionType.PectinWell))
                        {
                            CreatePectinByPectinWell(specialGridDic);
                        }
                    }
                }
                else
                {
                    if (GridManager.Instance.functionalGridDic.ContainsKey(GridFunctionType.PectinWell))
                    {
                        CreatePectinByPectinWell(specialGridDic);
                    }

                    if (!hasCreatedPectin)
                    {
                        if (!mSpecialGridUpdateDic.ContainsKey(GridObstacleType.Pectin))
                        {
                            CreatePectinByPectin(specialGridDic);
                        }
                    }
                }
            }
            else
            {
                // With only one kind of source present, that source tries on its own.
                if (containsPectin)
                {
                    if (!mSpecialGridUpdateDic.ContainsKey(GridObstacleType.Pectin))
                    {
                        CreatePectinByPectin(specialGridDic);
                    }
                }

                if (containsPectinWell)
                {
                    if (GridManager.Instance.functionalGridDic.ContainsKey(GridFunctionType.PectinWell))
                    {
                        CreatePectinByPectinWell(specialGridDic);
                    }
                }
            }
        }

        //-------------Monster------------
        public void MoveMonster()
        {
            // Gathers only Monster and MonsterSplitDouble grids and moves them, leaving pectin
            // untouched.
            Dictionary<GridObstacleType, List<Grid>> specialGridDic = new Dictionary<GridObstacleType, List<Grid>>();
            for (int row = GridManager.Instance.minRow; row <= GridManager.Instance.maxRow; row++)
            {
                for (int col = GridManager.Instance.minCol; col <= GridManager.Instance.maxCol; col++)
                {
                    Grid grid = GridManager.Instance.gridCells[col, row];
                    if (grid.gridObstacleType == GridObstacleType.Monster || grid.gridObstacleType == GridObstacleType.MonsterSplitDouble)
                    {
                        specialGridDic = AddToSpecialGridDic(grid, specialGridDic);
                    }
                }
            }

            bool containsMonster = specialGridDic.ContainsKey(GridObstacleType.Monster) || specialGridDic.ContainsKey(GridObstacleType.MonsterSplitDouble);
            if (containsMonster)
            {
                MonsterMoveNext(specialGridDic);
            }
        }

        void MonsterMoveNext(Dictionary<GridObstacleType, List<Grid>> specialGridDic)
        {
            // Monster grids go in first, then MonsterSplitDouble grids, and the combined list is
            // processed from the end. Split-double monsters are therefore handled before plain
            // ones, and higher rows before lower ones within each group. The highest result of the
            // turn picks a single sound, and DropChess(0.7) runs even when nothing moved.
            List<Grid> monsterSplitDoubleList = new List<Grid>();
            if (specialGridDic.ContainsKey(GridObstacleType.Monster))
            {
                monsterSplitDoubleList.AddRange(specialGridDic[GridObstacleType.Monster]);
            }
            if (specialGridDic.ContainsKey(GridObstacleType.MonsterSplitDouble))
            {
                monsterSplitDoubleList.AddRange(specialGridDic[GridObstacleType.MonsterSplitDouble]);
            }

            int maxMoveResult = 0;

            if (monsterSplitDoubleList.Count > 0)
            {
                for (int i = monsterSplitDoubleList.Count - 1; i >= 0; i--)
                {
                    int moveResult = TryToMoveMonster(monsterSplitDoubleList[i]);
                    if (moveResult > maxMoveResult)
                    {
                        maxMoveResult = moveResult;
                    }
                }
                PlaySoundByMoveResult(maxMoveResult);
            }

            GameController.Instance.DropChess(0.7f);
        }

        void PlaySoundByMoveResult(int moveResult)
        {
            // MONSTER_RESULT_IDLE and any other value play nothing.
            switch (moveResult)
            {
                case MONSTER_RESULT_SPLIT:
                    SoundControl.Instance.PlayMonsterSplit();
                    break;
                case MONSTER_RESULT_MOVE:
                    SoundControl.Instance.PlayMonsterJump();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles only plain Monster grids, not MonsterSplitDouble. An angry monster has its angry
        /// flag cleared and, when a neighbour qualifies, spawns a copy of itself there; a monster
        /// that is not angry stays put. Unlike TryToMoveMonster, the source grid is never cleared.
        /// </summary>
        void MonsterSplit()
        {
            Dictionary<GridObstacleType, List<Grid>> specialGridDic = new Dictionary<GridObstacleType, List<Grid>>();
            for (int row = GridManager.Instance.minRow; row <= GridManager.Instance.maxRow; row++)
            {
                for (int col = GridManager.Instance.minCol; col <= GridManager.Instance.maxCol; col++)
                {
                    Grid grid = GridManager.Instance.gridCells[col, row];
                    if (grid.gridObstacleType == GridObstacleType.Monster)
                    {
                        specialGridDic = AddToSpecialGridDic(grid, specialGridDic);
                    }
                }
            }

            bool containsMonster = specialGridDic.ContainsKey(GridObstacleType.Monster);
            if (containsMonster)
            {
                List<Grid> monsterSplitDoubleList = new List<Grid>();
                if (specialGridDic.ContainsKey(GridObstacleType.Monster))
                {
                    monsterSplitDoubleList.AddRange(specialGridDic[GridObstacleType.Monster]);
                }
                if (monsterSplitDoubleList.Count > 0)
                {
                    bool play = false;
                    for (int i = monsterSplitDoubleList.Count - 1; i >= 0; i--)
                    {
                        Grid grid = monsterSplitDoubleList[i];

                        bool regenerate = false;
                        bool isAngry = false;
                        // The target is drawn before the angry check, so a random neighbour is
                        // chosen for every monster even when it goes unused.
                        Grid regenerateMonsterGrid = GetMonsterMoveGrid(grid);
                        GridObstacleType gridObstacleType = grid.gridObstacleType;
                        if (grid.isAngry)
                        {
                            isAngry = true;
                            grid.ShowCould();
                            grid.UpdateCell();
                            grid.SetAngry(false);

                            if (regenerateMonsterGrid != null)
                            {
                                regenerate = true;
                            }
                        }

                        if (regenerate)
                        {
                            play = true;
                            regenerateMonsterGrid.ChangeToMonster(gridObstacleType);
                            // The target becomes a monster of the same type immediately, while the
                            // launch animation reveals it on arrival.
                            m_SpecialAnim.LaunchMonster(grid.transform.position, regenerateMonsterGrid.transform.position, gridObstacleType.Equals(GridObstacleType.MonsterSplitDouble), () =>
                            {
                                regenerateMonsterGrid.m_AboveEffectRender.enabled = true;
                                regenerateMonsterGrid.UpdateCell();
                            }, isAngry);
                        }

                        if (play)
                        {
                            SoundControl.Instance.PlayMonsterSplit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An angry monster stays, loses its angry flag and, if a neighbour qualifies, spawns a
        /// copy there (MONSTER_RESULT_SPLIT). A monster that is not angry and has a qualifying
        /// neighbour clears its own grid and moves there (MONSTER_RESULT_MOVE). With no qualifying
        /// neighbour, the result is MONSTER_RESULT_IDLE.
        /// </summary>
        int TryToMoveMonster(Grid grid)
        {
            int moveResult = 0;
            bool hasNormaledChess = false;
            bool regenerate = false;
            bool isAngry = false;
            Grid regenerateMonsterGrid = GetMonsterMoveGrid(grid);
            GridObstacleType gridObstacleType = grid.gridObstacleType;
            if (grid.isAngry)
            {
                isAngry = true;
                grid.ShowCould();
                grid.UpdateCell();
                grid.SetAngry(false);

                if (regenerateMonsterGrid != null)
                {
                    regenerate = true;
                    hasNormaledChess = regenerateMonsterGrid != null;
                }
            }
            else
            {
                if (regenerateMonsterGrid != null)
                {
                    grid.ClearObstacle();
                    hasNormaledChess = true;
                    regenerate = true;
                }
            }
            if (regenerate)
            {
                if (isAngry)
                {
                    moveResult = MONSTER_RESULT_SPLIT;
                }
                else
                {
                    moveResult = MONSTER_RESULT_MOVE;
                }
                // The target becomes a monster of the same type at once. The launch callback
                // redraws it and then checks the chess in the source cell for matches.
                regenerateMonsterGrid.ChangeToMonster(gridObstacleType);
                m_SpecialAnim.LaunchMonster(grid.transform.position, regenerateMonsterGrid.transform.position, gridObstacleType.Equals(GridObstacleType.MonsterSplitDouble), () =>
                {
                    regenerateMonsterGrid.m_AboveEffectRender.enabled = true;
                    regenerateMonsterGrid.UpdateCell();
                    if (hasNormaledChess)
                    {
                        ChessManager.Instance.CheckMatch(ChessManager.Instance.gridChess[(int)grid.gridPosition.x, (int)grid.gridPosition.y]);
                    }
                }, isAngry);
            }

            return moveResult;
        }

        /// <summary>
        /// Candidates are the col+1, col-1, row+1 and row-1 neighbours that pass CanMonsterMove.
        /// One is picked uniformly at random, or null is returned when none qualify.
        /// </summary>
        Grid GetMonsterMoveGrid(Grid grid)
        {
            int col = (int)grid.gridPosition.x;
            int row = (int)grid.gridPosition.y;
            List<Grid> moveGridList = new List<Grid>();

            if (CanMonsterMove(col + 1, row))
            {
                moveGridList.Add(GridManager.Instance.gridCells[col + 1, row]);
            }

            if (CanMonsterMove(col - 1, row))
            {
                moveGridList.Add(GridManager.Instance.gridCells[col - 1, row]);
            }

            if (CanMonsterMove(col, row + 1))
            {
                moveGridList.Add(GridManager.Instance.gridCells[col, row + 1]);
            }

            if (CanMonsterMove(col, row - 1))
            {
                moveGridList.Add(GridManager.Instance.gridCells[col, row - 1]);
            }

            if (moveGridList.Count > 0)
            {
                return moveGridList[UnityEngine.Random.Range(0, moveGridList.Count)];
            }
            else
            {
                return null;
            }
        }

        bool CanMonsterMove(int col, int row)
        {
            // Coordinates outside the board's min and max rows and columns are rejected before any
            // array access. A target must hold a chess on a movable grid. Gingerbread and Discolor
            // qualify on any such grid, while Normal chess qualify only on a grid that is not
            // already a monster.
            if (col >= GridManager.Instance.minCol && col <= GridManager.Instance.maxCol && row >= GridManager.Instance.minRow && row <= GridManager.Instance.maxRow)
            {
                Grid grid = GridManager.Instance.gridCells[col, row];
                Chess chess = ChessManager.Instance.gridChess[col, row];
                if (chess != null && grid.chessCanMove)
                {
                    if (chess.chessType == ChessType.Gingerbread || chess.chessType == ChessType.Discolor || (chess.chessType == ChessType.Normal && grid.gridObstacleType != GridObstacleType.Monster && grid.gridObstacleType != GridObstacleType.MonsterSplitDouble))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //------------------- 奶油枪生产奶油 -------------------
        void PectinWellCreatePection(List<Grid> pectinWellGridList)
        {
            // Picks a random well and tries to grow pectin next to it. A well with no eligible
            // neighbour is removed, and another random well is tried. hasCreatedPectin becomes
            // true on success and false when every well has failed; an empty list leaves it
            // unchanged.
            if (pectinWellGridList.Count > 0)
            {
                Grid grid = pectinWellGridList[UnityEngine.Random.Range(0, pectinWellGridList.Count)];
                Grid regeneratePectinGrid = CreatePectin(grid);
                if (regeneratePectinGrid != null)
                {
                    hasCreatedPectin = true;
                    regeneratePectinGrid.ChangeToPectin();
                    m_SpecialAnim.LaunchPectinPiece(grid.transform.position, regeneratePectinGrid.transform.position, true, () =>
                    {
                        regeneratePectinGrid.m_AboveEffectRender.enabled = true;
                    });
                }
                else
                {
                    pectinWellGridList.Remove(grid);
                    if (pectinWellGridList.Count > 0)
                    {
                        PectinWellCreatePection(pectinWellGridList);
                    }
                    else
                    {
                        hasCreatedPectin = false;
                    }
                }
            }
        }

        void RegeneratePectin(List<Grid> pectinList)
        {
            // Tries pectin grids in list order, always taking the first, and drops each one that
            // has no eligible neighbour. When none can grow, hasCreatedPectin is cleared. If the
            // board also has no Normal chess on a movable grid, GameFailed is called with -1.
            if (pectinList.Count > 0)
            {
                Grid grid = pectinList[0];
                Grid regeneratePectinGrid = CreatePectin(grid);
                if (regeneratePectinGrid != null)
                {
                    hasCreatedPectin = true;
                    regeneratePectinGrid.ChangeToPectin();
                    m_SpecialAnim.LaunchPectinPiece(grid.transform.position, regeneratePectinGrid.transform.position, false, () =>
                    {
                        regeneratePectinGrid.m_AboveEffectRender.enabled = true;
                    });
                }
                else
                {
                    pectinList.Remove(grid);
                    RegeneratePectin(pectinList);
                }
            }
            else
            {
                hasCreatedPectin = false;
                if (!CheckHasNormalChess())
                {
                    GameController.Instance.GameFailed(-1);
                }
            }
        }

        Grid CreatePectin(Grid grid)
        {
            // Same neighbour scan and random pick as GetMonsterMoveGrid, but with CanCreatePectin
            // as the filter.
            int col = (int)grid.gridPosition.x;
            int row = (int)grid.gridPosition.y;
            List<Grid> pectinGridList = new List<Grid>();
            if (CanCreatePectin(col + 1, row))
            {
                pectinGridList.Add(GridManager.Instance.gridCells[col + 1, row]);
            }
            if (CanCreatePectin(col - 1, row))
            {
                pectinGridList.Add(GridManager.Instance.gridCells[col - 1, row]);
            }
            if (CanCreatePectin(col, row + 1))
            {
                pectinGridList.Add(GridManager.Instance.gridCells[col, row + 1]);
            }
            if (CanCreatePectin(col, row - 1))
            {
                pectinGridList.Add(GridManager.Instance.gridCells[col, row - 1]);
            }
            if (pectinGridList.Count > 0)
            {
                return pectinGridList[UnityEngine.Random.Range(0, pectinGridList.Count)];
            }
            else
            {
                return null;
            }
        }

        bool CanCreatePectin(int col, int row)
        {
            // Bounds are checked first. The target must then hold a chess on a movable,
            // non-monster grid, and that chess must be Normal, Discolor, SecretBox or Timer.
            if (col >= GridManager.Instance.minCol && col <= GridManager.Instance.maxCol && row >= GridManager.Instance.minRow && row <= GridManager.Instance.maxRow)
            {
                Grid grid = GridManager.Instance.gridCells[col, row];
                Chess chess = ChessManager.Instance.gridChess[col, row];
                if (chess != null && grid.chessCanMove
                    && grid.gridObstacleType != GridObstacleType.Monster && grid.gridObstacleType != GridObstacleType.MonsterSplitDouble)
                {
                    if (chess.chessType == ChessType.Normal || chess.chessType == ChessType.Discolor || chess.chessType == ChessType.SecretBox || chess.chessType == ChessType.Timer)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        bool CheckHasNormalChess()
        {
            // Column-major scan that stops at the first Normal chess on a movable grid.
            for (int col = GridManager.Instance.minCol; col <= GridManager.Instance.maxCol; col++)
            {
                for (int row = GridManager.Instance.minRow; row <= GridManager.Instance.maxRow; row++)
                {
                    Grid grid = GridManager.Instance.gridCells[col, row];

                    Chess chess = ChessManager.Instance.gridChess[col, row];
                    if (chess != null && chess.chessType == ChessType.Normal && grid.chessCanMove)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
