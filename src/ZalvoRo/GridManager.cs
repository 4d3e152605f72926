/*
 * Builds the level board from the level's map array, then serves the rest of the game as a lookup
 * for cells, neighbours and borders. CreateGrid instantiates one cell per column and row and
 * computes the bounding box of valid cells, which most other methods use as their limits. It also
 * centres the parent transform, marks regeneration points, and sets up rotating conveyors, grouped
 * conveyors, the boss and the PortalIn order. RefreshGridDropPath then gives each movable cell a
 * fill path, the chain of positions its refill comes from, building it top-down so lower cells can
 * reuse the paths above them. The elimination methods share three grid caches, and
 * ClearElimChessGridCache must reset them, since every Contains check reads what earlier calls
 * added.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
    public class GridManager : MonoBehaviour
    {
        /// <summary>
        /// Prefab instantiated once for every column and row, valid or not; it must carry a Grid
        /// component.
        /// </summary>
        [SerializeField] private GameObject m_MapCellFab;

        /// <summary>
        /// Prefab for the boss; CreateBoss reads its BossUI component.
        /// </summary>
        [SerializeField] private GameObject m_BossFab;

        /// <summary>
        /// Prefab for each rotating conveyor group; it must carry a RotateConveyor component.
        /// </summary>
        [SerializeField] private GameObject m_RotateTransferFab;

        [SerializeField] private GameObject m_ConveyTransferFab;

        /// <summary>
        /// The transform that CreateGrid shifts to centre the valid area; its local scale converts
        /// the cell offset into that transform's parent space.
        /// </summary>
        [SerializeField] private Transform m_parentTransfrom;

        /// <summary>
        /// Set in Awake, so the most recently awakened GridManager is the one held here; several
        /// methods read bounds through it rather than through this.
        /// </summary>
        public static GridManager Instance;

        /// <summary>
        /// Indexed [column, row], which is the [x, y] of the cell's local position; after
        /// CreateGrid every slot is filled, Invalid cells included.
        /// </summary>
        public Grid[,] gridCells;

        /// <summary>
        /// Per column, the highest row holding a valid cell, or -1 when the column has none.
        /// </summary>
        public int[] colMaxRow;

        /// <summary>
        /// Positions as "x,y" strings in the GetGridPos format; new chess appears at these cells
        /// and fill paths start from them.
        /// </summary>
        public List<string> regenerateGridPositionList;

        /// <summary>
        /// A grid is added once per function type it carries, so one grid can sit in several lists.
        /// </summary>
        public Dictionary<GridFunctionType, List<Grid>> functionalGridDic;

        /// <summary>
        /// Stays null when the map has no RotateConveyor cells.
        /// </summary>
        public List<GameObject> rotateConveyorList;

        /// <summary>
        /// Used only by the first pass of RefreshGridDropPath: it holds PortalIn cells and cells
        /// that can only be fed through one, which are deferred there.
        /// </summary>
        private List<Grid> mPortalInGridList;

        /// <summary>
        /// minCol through maxRow form the inclusive bounding box of non-Invalid cells; all four
        /// stay -1 on a map without a valid cell.
        /// </summary>
        public int minCol;
        public int maxCol;
        public int minRow;
        public int maxRow;

        /// <summary>
        /// Null unless the level defines a boss with a well-formed position.
        /// </summary>
        public BossUI bossUI;

        /// <summary>
        /// Cells whose chess is eliminated in the current round.
        /// </summary>
        private List<Grid> mElimChessGridList;

        /// <summary>
        /// Four-way neighbours of the eliminated cells that are not eliminated themselves;
        /// ExcuteNeighborGridElim works through them.
        /// </summary>
        private List<Grid> mElimChesssNeighborGridList;

        /// <summary>
        /// Cells registered by AddSecretboxConvertGrid; neighbour destruction and EffectThroughGrid
        /// both skip them.
        /// </summary>
        private List<Grid> mSecretboxConvertGridList;

        /// <summary>
        /// Captured in Start; CreateGrid reads it for the regeneration and boss config, so
        /// CreateGrid must not run before Start.
        /// </summary>
        private LevelInfo mLevelInfo;

        private Transform mTransform;

        void Awake()
        {
            // CreateGrid appends to functionalGridDic and, without a configured regeneration list,
            // to regenerateGridPositionList, so both must exist before it runs.
            Instance = this;

            mTransform = this.transform;

            functionalGridDic = new Dictionary<GridFunctionType, List<Grid>>();

            regenerateGridPositionList = new List<string>();

            mElimChessGridList = new List<Grid>();
            mElimChesssNeighborGridList = new List<Grid>();
            mSecretboxConvertGridList = new List<Grid>();
        }
            
        void Start()
        {
            mLevelInfo = GameController.Instance.levelInfo;
        }

        /// <summary>
        /// Reads the map item at every [x, y], so the level's map array must be at least
        /// MapMaxColumns by MapMaxRows.
        /// </summary>
        public void CreateGrid()
        {
            // -1 means unset; the first valid cell replaces it, because grid coordinates are never
            // negative.
            minCol = -1;
            maxCol = -1;
            minRow = -1;
            maxRow = -1;
            // Rebuilt at the full fixed size on each call, even when the valid area is smaller.
            gridCells = new Grid[CommonDefine.MapMaxColumns, CommonDefine.MapMaxRows];
            colMaxRow = new int[CommonDefine.MapMaxColumns];

            for (int x = 0; x < CommonDefine.MapMaxColumns; x++)
            {
                colMaxRow[x] = -1;
                for (int y = 0; y < CommonDefine.MapMaxRows; y++)
                {
                    // Invalid cells get an object too, so later code can index gridCells anywhere
                    // inside the bounds without a null check.
                    GameObject go = GameObject.Instantiate(m_MapCellFab, mTransform);
                    go.name = string.Format("cell_{0}_{1}", x, y);
                    go.transform.localPosition = new Vector3(x, y, CommonDefine.ZPosition_Grid);
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = new Vector3(1, 1, 1);
                    Grid grid = go.GetComponent<Grid>();
                    // The cell's coordinates equal its local position, so grid positions, chess
                    // positions and the boss position all share one local unit space.
                    grid.gridPosition = new Vector2(x, y);

                    MapItem mapItem = GameController.Instance.levelInfo.gameInfo.mapArray[x, y];
                    grid.gridType = mapItem.gridType;
                    grid.gridObstacleType = mapItem.gridObstacleType;
                    grid.gridFunctionDic = mapItem.gridFunctionDic;
                    grid.UpdateCell();

                    // Only non-Invalid cells widen the bounding box and raise the column's top
                    // row.
                    if (grid.gridType != GridType.Invalid)
                    {
                        if (minRow == -1)
                        {
                            minRow = y;

                        }
                        else
                        {
                            if (minRow > y)
                            {
                                minRow = y;
                            }
                        }
                        if (maxRow == -1)
                        {
                            maxRow = y;
                        }
                        else
                        {
                            if (maxRow < y)
                            {
                                maxRow = y;
                            }
                        }
                        if (minCol == -1)
                        {
                            minCol = x;
                        }
                        else
                        {
                            if (minCol > x)
                            {
                                minCol = x;
                            }
                        }
                        if (maxCol == -1)
                        {
                            maxCol = x;
                        }
                        else
                        {
                            if (maxCol < x)
                            {
                                maxCol = x;
                            }
                        }

                        // For example, valid cells at rows 0 to 6 in column 2 leave colMaxRow[2] =
                        // 6, and the default regeneration picks that cell for the column.
                        if (colMaxRow[x] < y)
                        {
                            colMaxRow[x] = y;
                        }
                    }


                    gridCells[x, y] = grid;

                    // Builds the per-type index that the conveyor, portal and query code below
                    // relies on.
                    if (grid.gridFunctionDic != null && grid.gridFunctionDic.Count > 0)
                    {
                        foreach (var item in grid.gridFunctionDic)
                        {
                            if (functionalGridDic.ContainsKey(item.Key))
                            {
                                functionalGridDic[item.Key].Add(grid);
                            }
                            else
                            {
                                var list = new List<Grid>();
                                list.Add(grid);
                                functionalGridDic.Add(item.Key, list);
                            }
                        }
                    }
                }
            }
            //调整整个grid的居中
            float offsetx = ((CommonDefine.MapMaxColumns - maxCol - 1 - minCol) * m_parentTransfrom.localScale.x) / 2;
            float offsety = ((CommonDefine.MapMaxRows - maxRow - 1 - minRow) * m_parentTransfrom.localScale.y) / 2;
            // offsetx and offsety are half the gap between the centre of the whole array and the
            // centre of the valid area, times the scale. With 9 columns, minCol 1 and maxCol 5, (9
            // - 5 - 1 - 1) * scale / 2 moves the parent one scaled cell to the right, added to its
            // current position.
            m_parentTransfrom.localPosition = new Vector3(m_parentTransfrom.localPosition.x + offsetx, m_parentTransfrom.localPosition.y + offsety, m_parentTransfrom.localPosition.z);

            //重生点
            if (mLevelInfo.gameInfo.regenerateChessConfig != null && mLevelInfo.gameInfo.regenerateChessConfig.regeneratePosList != null && mLevelInfo.gameInfo.regenerateChessConfig.regeneratePosList.Count > 0)
            {
                // The configured list is used as this field directly, replacing the one made in
                // Awake; its strings must match the "x,y" form that GetGridPos produces.
                regenerateGridPositionList = mLevelInfo.gameInfo.regenerateChessConfig.regeneratePosList;
            }
            else
            {
                // By default, each column with a valid cell regenerates at its top cell, except a
                // column whose top cell is a PortalIn.
                for (int i = 0; i < colMaxRow.Length; i++)
                {
                    if (colMaxRow[i] >= 0)
                    {
                        //最顶格子不是isPortalIn时，设置该格子为重生点
                        if (!gridCells[i, colMaxRow[i]].gridFunctionDic.ContainsKey(GridFunctionType.PortalIn))
                        {
                            regenerateGridPositionList.Add(GetGridPos(new Vector2(i, colMaxRow[i])));
                        }
                    }
                }
            }
            // Shows the mask on each regeneration cell; a configured position outside the array
            // never matches here.
            for (int i = 0; i < CommonDefine.MapMaxColumns; i++)
            {
                for (int j = 0; j < CommonDefine.MapMaxRows; j++)
                {
                    if (regenerateGridPositionList.Contains(GetGridPos(new Vector2(i, j))))
                    {
                        gridCells[i, j].m_Mask.SetActive(true);
                    }
                }
            }
            //旋转传送带
            if (functionalGridDic.ContainsKey(GridFunctionType.RotateConveyor))
            {
                CreateRotateConveyor(functionalGridDic[GridFunctionType.RotateConveyor]);
            }
            //顺时针/逆时针传送带
            if (functionalGridDic.ContainsKey(GridFunctionType.Conveyor))
            {
                // Conveyor groups are handed to ConveyManager, whose instance must already be set.
                CreateConveyor(functionalGridDic[GridFunctionType.Conveyor]);
            }
            //boss
            if (mLevelInfo.gameInfo.bossInfo != null)
            {
                CreateBoss(mLevelInfo.gameInfo.bossInfo);
            }
            //传送带in out
            if (functionalGridDic.ContainsKey(GridFunctionType.PortalIn))
            {
                List<Grid> portalInList = functionalGridDic[GridFunctionType.PortalIn];
                // Orders PortalIn grids by ascending index, so indexes 2, 0, 1 become 0, 1, 2. Two
                // grids compare equal only when both have the same index or both have none, and
                // every other pair returns 1.
                Comparison<Grid> comparisonRule = delegate (Grid x, Grid y) {
                    if (x.gridFunctionDic[GridFunctionType.PortalIn].index.HasValue && y.gridFunctionDic[GridFunctionType.PortalIn].index.HasValue && x.gridFunctionDic[GridFunctionType.PortalIn].index.GetValueOrDefault() < y.gridFunctionDic[GridFunctionType.PortalIn].index.GetValueOrDefault())
                    {
                        return -1;
                    }
                    else if ((x.gridFunctionDic[GridFunctionType.PortalIn].index.GetValueOrDefault() == y.gridFunctionDic[GridFunctionType.PortalIn].index.GetValueOrDefault()) && (x.gridFunctionDic[GridFunctionType.PortalIn].index.HasValue == y.gridFunctionDic[GridFunctionType.PortalIn].index.HasValue))
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                };
                // Sorts the list stored in functionalGridDic in place, so RefreshGridDropPath
                // later processes the portals in this index order.
                portalInList.Sort(comparisonRule);
            }
        }

        /// <summary>
        /// The casts truncate, so (3.0, 5.0) gives "3,5"; this string is the key format of
        /// regenerateGridPositionList.
        /// </summary>
        private string GetGridPos(Vector2 pos)
        {
            return string.Format("{0},{1}", (int)pos.x, (int)pos.y);
        }

        /// <summary>
        /// True only when the position's "x,y" string is in the regeneration list.
        /// </summary>
        public bool CheckGridCanRegenerateChess(Vector2 gridPosition)
        {
            if (regenerateGridPositionList.Contains(GetGridPos(gridPosition)))
            {
                return true;
            }
            return false;
        }

        #region CreateRotateConveyor
        /// <summary>
        /// Groups RotateConveyor cells by their group value and builds one rotating conveyor object
        /// per group, centred on the group's bounding box.
        /// </summary>
        private void CreateRotateConveyor(List<Grid> gridList)
        {
            //分组
            Dictionary<int?, List<Grid>> dic = new Dictionary<int?, List<Grid>>();
            foreach (Grid grid in gridList)
            {
                // Each grid here carries a RotateConveyor entry, because the list came from
                // functionalGridDic under that key.
                GridFuncInfo info = grid.gridFunctionDic[GridFunctionType.RotateConveyor];

                if (dic.ContainsKey(info.group))
                {
                    dic[info.group].Add(grid);
                }
                else
                {
                    List<Grid> list = new List<Grid>();
                    list.Add(grid);
                    dic.Add(info.group, list);
                }
            }

            if (dic.Count > 0)
            {
                rotateConveyorList = new List<GameObject>();
                foreach (var item in dic)
                {
                    var obj = item.Value;

                    // -1 marks an unset bound, because cell coordinates are never negative.
                    var minx = -1f;
                    var maxx = -1f;
                    var miny = -1f;
                    var maxy = -1f;
                    for (int i = 0; i < obj.Count; i++)
                    {
                        if (minx == -1)
                        {
                            minx = obj[i].gridPosition.x;
                        }
                        else
                        {
                            if (minx > obj[i].gridPosition.x)
                            {
                                minx = obj[i].gridPosition.x;
                            }
                        }
                        if (maxx == -1)
                        {
                            maxx = obj[i].gridPosition.x;
                        }
                        else
                        {
                            if (maxx < obj[i].gridPosition.x)
                            {
                                maxx = obj[i].gridPosition.x;
                            }
                        }
                        if (miny == -1)
                        {
                            miny = obj[i].gridPosition.y;
                        }
                        else
                        {
                            if (miny > obj[i].gridPosition.y)
                            {
                                miny = obj[i].gridPosition.y;
                            }
                        }
                        if (maxy == -1)
                        {
                            maxy = obj[i].gridPosition.y;
                        }
                        else
                        {
                            if (maxy < obj[i].gridPosition.y)
                            {
                                maxy = obj[i].gridPosition.y;
                            }
                        }
                    }

                    // Centre of the group's bounding box: cells at x 2 to 3 and y 4 to 5 give
                    // (2.5, 4.5), the middle of a 2 by 2 ring.
                    var posx = (maxx - minx) / 2f + minx;
                    var posy = (maxy - miny) / 2f + miny;

                    // Parented like the cells, so its local centre lines up with cell coordinates.
                    GameObject m_generateGo = GameObject.Instantiate(m_RotateTransferFab, mTransform);
                    m_generateGo.name = "RotateConveyor_" + item.Key.ToString();
                    m_generateGo.transform.localPosition = new Vector3(posx, posy, CommonDefine.ZPosition_RotateTransfer);
                    m_generateGo.transform.localRotation = Quaternion.identity;
                    m_generateGo.transform.localScale = new Vector3(1, 1, 1);

                    // Same ordering rule as for PortalIn, applied to the RotateConveyor index; the
                    // sorted order is the ring order RotateConveyor moves chess along, and it also
                    // decides the spin direction.
                    Comparison<Grid> comparisonRule = delegate (Grid x, Grid y) {
                        if (x.gridFunctionDic[GridFunctionType.RotateConveyor].index.HasValue && y.gridFunctionDic[GridFunctionType.RotateConveyor].index.HasValue && x.gridFunctionDic[GridFunctionType.RotateConveyor].index.GetValueOrDefault() < y.gridFunctionDic[GridFunctionType.RotateConveyor].index.GetValueOrDefault())
                        {
                            return -1;
                        }
                        else if ((x.gridFunctionDic[GridFunctionType.RotateConveyor].index.GetValueOrDefault() == y.gridFunctionDic[GridFunctionType.RotateConveyor].index.GetValueOrDefault()) && (x.gridFunctionDic[GridFunctionType.RotateConveyor].index.HasValue == y.gridFunctionDic[GridFunctionType.RotateConveyor].index.HasValue))
                        {
                            return 0;
                        }
                        else
                        {
                            return 1;
                        }
                    };
                    item.Value.Sort(comparisonRule);

                    // RotateConveyor keeps this list itself, so the sorted order is the order it
                    // rotates through.
                    m_generateGo.GetComponent<RotateConveyor>().SetGridList(item.Value);

                    rotateConveyorList.Add(m_generateGo);
                }
            }
        }
        #endregion

        /// <summary>
        /// Groups Conveyor cells by group value the same way CreateRotateConveyor does, but leaves
        /// ordering and object creation to ConveyManager.
        /// </summary>
        private void CreateConveyor(List<Grid> gridList)
        {
            //分组
            Dictionary<int?, List<Grid>> dic = new Dictionary<int?, List<Grid>>();
            foreach (Grid grid in gridList)
            {
                GridFuncInfo info = grid.gridFunctionDic[GridFunctionType.Conveyor];

                if (dic.ContainsKey(info.group))
                {
                    dic[info.group].Add(grid);
                }
                else
                {
                    List<Grid> list = new List<Grid>();
                    list.Add(grid);
                    dic.Add(info.group, list);
                }
            }

            ConveyManager.instance.CreateConvey(dic);
        }

        /// <summary>
        /// Expects pos as "x,y" in grid coordinates; any other number of parts places no boss and
        /// leaves bossUI null.
        /// </summary>
        private void CreateBoss(BossInfo bossInfo)
        {
            string pos = bossInfo.pos;
            string[] posArr = pos.Split(',');
            if (posArr != null && posArr.Length == 2)
            {
                float posx = float.Parse(posArr[0]);
                float posy = float.Parse(posArr[1]);

                GameObject m_generateGo = GameObject.Instantiate(m_BossFab, mTransform);
                m_generateGo.name = "Boss";
                m_generateGo.transform.localPosition = new Vector3(posx, posy, CommonDefine.ZPosition_Grid);
                m_generateGo.transform.localRotation = Quaternion.identity;
                m_generateGo.transform.localScale = new Vector3(1, 1, 1);

                bossUI = m_generateGo.GetComponent<BossUI>();
                // The boss UI gets the same position and starts its progress bar at 1.
                bossUI.SetBossPos(posx, posy);
                bossUI.UpdateBloodProgress(1);
            }

        }

        #region grid fill
        /// <summary>
        /// Recomputes every cell's fillPath from the current chess layout. A top-down pass defers
        /// portal-fed cells, then each PortalIn gets a path from its matching PortalOut. A second
        /// top-down pass covers cells still without a path, and finally PortalOut paths are spliced
        /// into any path that runs through a PortalOut.
        /// </summary>
        public void RefreshGridDropPath()
        {
            mPortalInGridList = new List<Grid>();

            //先遍历非传送带in格子, 左上->左下->右上->右下
            for (int iy = Instance.maxRow; iy >= Instance.minRow; iy--)
            {
                for (int ix = Instance.minCol; ix <= Instance.maxCol; ix++)
                {
                    Grid grid = gridCells[ix, iy];
                    // Rows run from maxRow down, so each cell above is finished before the cells
                    // below copy its path.
                    CreateGridFillPath(grid, true);
                }
            }

            // Cleared so that no cell in the second pass is deferred because of the first pass.
            mPortalInGridList.Clear();

            //再处理传送带格子
            if (functionalGridDic.ContainsKey(GridFunctionType.PortalIn))
            {
                // This is the list CreateGrid sorted by index, so portals are linked in index
                // order.
                List<Grid> portalInList = functionalGridDic[GridFunctionType.PortalIn];
                for (int i = 0; i < portalInList.Count; i++)
                {
                    Grid gridPortalIn = portalInList[i];
                    //找到对应的transfer出口
                    Grid gridPortalOut = GetGridPortalOut(gridPortalIn.gridFunctionDic[GridFunctionType.PortalIn].index);
                    // A PortalIn without a matching PortalOut keeps a null path in this step.
                    if (gridPortalOut != null)
                    {
                        CreatePortalFillPath(gridPortalIn, gridPortalOut);
                    }
                }

                //再遍历剩下的 左上->左下->右上->右下
                for (int iy = Instance.maxRow; iy >= Instance.minRow; iy--)
                {
                    for (int ix = Instance.minCol; ix <= Instance.maxCol; ix++)
                    {
                        Grid grid = gridCells[ix, iy];
                        // Cells deferred in the first pass still have a null path; cells that
                        // already have one, from the first pass or the portal step, are left
                        // alone.
                        if (grid.fillPath == null)
                        {
                            CreateGridFillPath(grid, false);
                        }
                    }
                }

                for (int i = 0; i < portalInList.Count; i++)
                {
                    Grid gridPortalIn = portalInList[i];
                    //找到对应的transfer出口
                    Grid gridPortalOut = GetGridPortalOut(gridPortalIn.gridFunctionDic[GridFunctionType.PortalIn].index);
                    if (gridPortalOut != null)
                    {
                        // Runs after the second pass, so the paths built there are spliced as
                        // well.
                        AppendPortalFillPath(gridPortalIn, gridPortalOut);
                    }
                }
            }
        }

        /// <summary>
        /// The PortalIn's path is the PortalOut's own path followed by the PortalOut cell, which is
        /// added only when it holds a movable chess. An out cell at (5,3) with path [(5,4)] gives
        /// [(5,4),(5,3)]; an empty result is stored as null.
        /// </summary>
        private void CreatePortalFillPath(Grid portalIn, Grid portalOut)
        {
            if (portalIn.fillPath == null)
            {
                List<Vector2> gridPosList = new List<Vector2>();
                if (portalOut.hasChess && portalOut.chessCanMove)
                {
                    gridPosList.Add(portalOut.gridPosition);
                }
                if (portalOut.fillPath != null)
                {
                    gridPosList.InsertRange(0, portalOut.fillPath);
                }

                if (gridPosList.Count > 0)
                {
                    portalIn.fillPath = gridPosList;
                }
                else
                {
                    portalIn.fillPath = null;
                }
            }
        }

        /// <summary>
        /// Inserts the PortalOut's path just before the PortalOut position in every path that
        /// contains it, unless that path already holds the first position of the PortalOut's path.
        /// For example, [(5,3),(5,2)] with out cell (5,3) and out path [(5,4)] becomes
        /// [(5,4),(5,3),(5,2)].
        /// </summary>
        private void AppendPortalFillPath(Grid portalIn, Grid portalOut)
        {
            //查询所有的格子是否包含出口，如果包含则需要插入格子中
            for (int iy = Instance.maxRow; iy >= Instance.minRow; iy--)
            {
                for (int ix = Instance.minCol; ix <= Instance.maxCol; ix++)
                {
                    Grid grid = gridCells[ix, iy];
                    // Contains and IndexOf compare Vector2 values, so paths match by position, not
                    // by object.
                    if (grid.fillPath != null && grid.fillPath.Contains(portalOut.gridPosition))
                    {
                        int targetIndex = grid.fillPath.IndexOf(portalOut.gridPosition);
                        if (portalOut.fillPath != null && portalOut.fillPath.Count > 0 && !grid.fillPath.Contains(portalOut.fillPath[0]))
                        {
                            grid.fillPath.InsertRange(targetIndex, portalOut.fillPath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs in the same row order that RefreshGridDropPath uses for its passes.
        /// </summary>
        public void LogGridDropPath()
        {
            //先遍历非传送带in格子, 左上->左下->右上->右下
            for (int iy = Instance.maxRow; iy >= Instance.minRow; iy--)
            {
                for (int ix = Instance.minCol; ix <= Instance.maxCol; ix++)
                {
                    Grid grid = gridCells[ix, iy];
                    grid.LogFillPath();
                }
            }
        }

        /// <summary>
        /// A path lists positions from its source, a regeneration cell or a portal chain, down to
        /// the cell that feeds this one directly. With regeneration at row 5, row 4 gets [(x,5)]
        /// and row 3 gets [(x,5),(x,4)]. Cells with no chess, an immovable chess or a regeneration
        /// position get null.
        /// </summary>
        private void CreateGridFillPath(Grid grid, bool checkPortalIn)
        {
            if (!grid.hasChess)
            {
                grid.fillPath = null;
                return;
            }
            if (!grid.chessCanMove)
            {
                grid.fillPath = null;
                return;
            }
            // In the first pass a PortalIn cell is deferred, because its path depends on its
            // PortalOut.
            if (checkPortalIn && grid.gridFunctionDic.ContainsKey(GridFunctionType.PortalIn))
            {
                mPortalInGridList.Add(grid);
                grid.fillPath = null;
                return;
            }

            int ix = (int)grid.gridPosition.x;
            int iy = (int)grid.gridPosition.y;

            // Regeneration cells receive new chess rather than a path, so they fall through to
            // null.
            if (!regenerateGridPositionList.Contains(GetGridPos(grid.gridPosition)))
            {
                List<Vector2> gridPosList = new List<Vector2>();
                //垂直判断
                Grid verticalValidGrid = GetUpValidGrid(ix, iy); //gridCells[ix, iy + 1] & gridCells[ix, iy + 2] & gridCells[ix, iy + 3]...
                if (verticalValidGrid != null)
                {
                    // A feeder must hold a movable chess and be neither PortalOut nor Exit; a
                    // PortalOut enters paths only through the portal steps.
                    if (verticalValidGrid.hasChess &&
                        verticalValidGrid.chessCanMove &&
                        !verticalValidGrid.gridFunctionDic.ContainsKey(GridFunctionType.PortalOut) &&
                        !verticalValidGrid.gridFunctionDic.ContainsKey(GridFunctionType.Exit))
                    {
                        // If the cell above was deferred as portal-fed, this cell is deferred too,
                        // so a whole column under a PortalIn waits for the portal step.
                        if (mPortalInGridList.Contains(verticalValidGrid))
                        {
                            mPortalInGridList.Add(grid);
                            grid.fillPath = null;
                            return;
                        }
                        // A regeneration feeder ends the search: the path is just that cell.
                        if (regenerateGridPositionList.Contains(GetGridPos(verticalValidGrid.gridPosition)))
                        {
                            gridPosList.Add(verticalValidGrid.gridPosition);
                            grid.fillPath = gridPosList;
                            return;
                        }
                        // Copies the feeder's path and appends the feeder, so a path grows by one
                        // position per cell it passes.
                        if (verticalValidGrid.fillPath != null)
                        {
                            gridPosList.Add(verticalValidGrid.gridPosition);
                            gridPosList.InsertRange(0, verticalValidGrid.fillPath);
                            grid.fillPath = gridPosList;
                            return;
                        }
                    }
                }
                // Diagonals are tried only when the vertical feeder gave no path, upper-left
                // before upper-right.
                if (iy + 1 <= Instance.maxRow)
                {
                    if (ix - 1 >= Instance.minCol)
                    {
                        //水平左
                        Grid horizontalLeftGrid = gridCells[ix - 1, iy + 1];
                        if (horizontalLeftGrid.hasChess &&
                            horizontalLeftGrid.chessCanMove &&
                            !horizontalLeftGrid.gridFunctionDic.ContainsKey(GridFunctionType.PortalOut) &&
                            !horizontalLeftGrid.gridFunctionDic.ContainsKey(GridFunctionType.Exit))
                        {
                            if (regenerateGridPositionList.Contains(GetGridPos(horizontalLeftGrid.gridPosition)))
                            {
                                gridPosList.Add(horizontalLeftGrid.gridPosition);
                                grid.fillPath = gridPosList;
                                return;
                            }
                            // A feeder with neither a path nor a regeneration position cannot pass
                            // chess down, so the next direction is tried.
                            if (horizontalLeftGrid.fillPath != null)
                            {
                                gridPosList.Add(horizontalLeftGrid.gridPosition);
                                gridPosList.InsertRange(0, horizontalLeftGrid.fillPath);
                                grid.fillPath = gridPosList;
                                return;
                            }
                        }
                    }

                    // Upper-right is used only when upper-left gave no path.
                    if (ix + 1 <= maxCol)
                    {
                        if (iy + 1 <= maxRow)
                        {
                            //水平右
                            Grid horizontalRightGrid = gridCells[ix + 1, iy + 1];
                            if (horizontalRightGrid.hasChess &&
                                horizontalRightGrid.chessCanMove &&
                                !horizontalRightGrid.gridFunctionDic.ContainsKey(GridFunctionType.PortalOut) &&
                                !horizontalRightGrid.gridFunctionDic.ContainsKey(GridFunctionType.Exit))
                            {
                                if (regenerateGridPositionList.Contains(GetGridPos(horizontalRightGrid.gridPosition)))
                                {
                                    gridPosList.Add(horizontalRightGrid.gridPosition);
                                    grid.fillPath = gridPosList;
                                    return;
                                }
                                if (horizontalRightGrid.fillPath != null)
                                {
                                    gridPosList.Add(horizontalRightGrid.gridPosition);
                                    gridPosList.InsertRange(0, horizontalRightGrid.fillPath);
                                    grid.fillPath = gridPosList;
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            //垂直斜向无法找到有效位置
            grid.fillPath = null;
        }

        /// <summary>
        /// Matches a PortalIn only at exactly the same position, because the distance must be 0.
        /// </summary>
        public bool CheckPortalInPos(Vector2 pos)
        {
            if (functionalGridDic.ContainsKey(GridFunctionType.PortalIn))
            {
                List<Grid> list = functionalGridDic[GridFunctionType.PortalIn];
                foreach (var portalInGrid in list)
                {
                    if (Vector2.Distance(portalInGrid.gridPosition, pos) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first PortalOut whose index equals the given one, with null matching only
        /// null, or null when nothing matches.
        /// </summary>
        public Grid GetGridPortalOut(int? gridFunctionIndex)
        {
            if (functionalGridDic.ContainsKey(GridFunctionType.PortalOut))
            {
                List<Grid> list = functionalGridDic[GridFunctionType.PortalOut];
                foreach (var portalOutGrid in list)
                {
                    if (portalOutGrid.gridFunctionDic[GridFunctionType.PortalOut].index.GetValueOrDefault() == gridFunctionIndex.GetValueOrDefault() && portalOutGrid.gridFunctionDic[GridFunctionType.PortalOut].index.HasValue == gridFunctionIndex.HasValue)
                    {
                        return portalOutGrid;
                    }
                }
            }
            else
            {
                Debug.LogError("地图没有定义出口");
            }
            return null;
        }

        //在col列中向上找一个有效位置
        public Grid GetUpValidGrid(int col, int row)
        {
            // Returns the nearest non-Invalid cell above, whatever its chess, or null when only
            // Invalid cells lie between row and maxRow.
            for (int upRow = row + 1; upRow <= Instance.maxRow; upRow++)
            {
                Grid upGrid = gridCells[col, upRow];
                if (upGrid.gridType != GridType.Invalid)
                {
                    return upGrid;
                }
            }
            return null;
        }
        #endregion

        #region Util
        //列表里找到x==position的格子
        public Grid GetInitGrid(List<Grid> gridList, Vector2 positon)
        {
            // Matches on x alone and returns the first match in list order; the y of the given
            // position plays no part.
            foreach (Grid grid in gridList)
            {
                if (grid.gridPosition.x == positon.x)
                {
                    return grid;
                }
            }

            return null;
        }

        /// <summary>
        /// 根据格子位置获取传送带border类型
        /// </summary>
        /// <param name="col"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public GridBorderType GetGridBorderType(int col, int row)
        {
            // A side is flagged when its neighbour is Invalid or lies outside the valid bounding
            // box; a cell at (minCol, maxRow) whose right and lower neighbours are valid gets Left
            // | Up.
            GridBorderType borderType = GridBorderType.None;

            //Left
            if (col - 1 >= minCol)
            {
                Grid Left1Grid = gridCells[col - 1, row];
                if (Left1Grid.gridType == GridType.Invalid)
                {
                    borderType |= GridBorderType.Left;
                }
            }
            else
            {
                borderType |= GridBorderType.Left;
            }
            //Right
            if (col + 1 <= maxCol)
            {
                Grid Right1Grid = gridCells[col + 1, row];
                if (Right1Grid.gridType == GridType.Invalid)
                {
                    borderType |= GridBorderType.Right;
                }
            }
            else
            {
                borderType |= GridBorderType.Right;
            }
            //Down
            if (row - 1 >= minRow)
            {
                Grid Down1Grid = gridCells[col, row - 1];
                if (Down1Grid.gridType == GridType.Invalid)
                {
                    borderType |= GridBorderType.Down;
                }
            }
            else
            {
                borderType |= GridBorderType.Down;
            }
            //Up
            if (row + 1 <= maxRow)
            {
                Grid Up1Grid = gridCells[col, row + 1];
                if (Up1Grid.gridType == GridType.Invalid)
                {
                    borderType |= GridBorderType.Up;
                }
            }
            else
            {
                borderType |= GridBorderType.Up;
            }

            return borderType;
        }

        #endregion

        #region grid obstacle elim
        /// <summary>
        /// Defers the obstacle elimination by 0.1 s through a coroutine on this component; type
        /// defaults to AddMoves.
        /// </summary>
        public void GridObstacleElim(Vector2 gridPosition, PropsEffectType type = PropsEffectType.AddMoves)
        {
            StartCoroutine(ElimChessWait(gridPosition, type));
        }

        IEnumerator ElimChessWait(Vector2 gridPosition, PropsEffectType type = PropsEffectType.AddMoves)
        {
            yield return new WaitForSeconds(0.1f);
            Grid grid = gridCells[(int)gridPosition.x, (int)gridPosition.y];
            grid.ElimChessGridObstacleElim(type);
        }
        #endregion

        #region 障碍物消除
        /// <summary>
        /// Must run between elimination rounds: GridChessDestroy, ElimChessList and
        /// EffectThroughGrid all skip cells according to what these lists still hold.
        /// </summary>
        public void ClearElimChessGridCache()
        {
            mElimChessGridList.Clear();
            mElimChesssNeighborGridList.Clear();
            mSecretboxConvertGridList.Clear();
        }

        //障碍物消除时，只有满足消除才销毁周围格子，防止消消乐过程中的消除卡顿
        public void GridChessDestroy(Chess chess,bool IsUniversal=false)
        {
            // Destroys the chess on its own cell. Unless that cell has a Fence, TransparentPaper,
            // Monster or MonsterSplitDouble obstacle, it then hits each Pectin neighbour not
            // already in any of the three caches.
            Grid chessgrid = gridCells[(int)chess.chessPosition.x, (int)chess.chessPosition.y];
            chessgrid.ChessDestroy();
            if (chessgrid.gridObstacleType != GridObstacleType.Fence && 
                chessgrid.gridObstacleType != GridObstacleType.TransparentPaper && 
                chessgrid.gridObstacleType != GridObstacleType.Monster &&
                chessgrid.gridObstacleType != GridObstacleType.MonsterSplitDouble)
            {
                
                // Neighbours come from GetNeighborGridList and so stay within the bounding box.
                List<Grid> list = GetNeighborGridList(chessgrid);
                foreach (Grid grid in list)
                {
                    if (!mElimChesssNeighborGridList.Contains(grid) && !mElimChessGridList.Contains(grid) && !mSecretboxConvertGridList.Contains(grid))
                    {
                        //将消除的chess放在grid表格中,与grid表格周围的网障对象做判断，如果符合网障消除，则销毁该网障格子
                        if (grid.gridObstacleType == GridObstacleType.Pectin)
                        {
                            // IsUniversal is passed on to the neighbour unchanged.
                            grid.NeighborChessDestroy(IsUniversal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds each chess's cell to the eliminated list once, then gathers neighbours for every
        /// cell in that list, including cells added by earlier calls since the last clear.
        /// </summary>
        public void ElimChessList(List<Chess> chessList)
        {
            foreach (Chess chess in chessList)
            {
                // Positions are truncated to ints to index the cell.
                Grid gridElim = gridCells[(int)chess.chessPosition.x,(int)chess.chessPosition.y];
                if (!mElimChessGridList.Contains(gridElim))
                {
                    mElimChessGridList.Add(gridElim);
                }
            }

            foreach (Grid gridElimTemp in mElimChessGridList)
            {
                int col = (int)gridElimTemp.gridPosition.x;
                int row = (int)gridElimTemp.gridPosition.y;
                //四个方向格子
                List<Vector2> GridNeighborGridTemp = new List<Vector2>();
                //上(col,row+1)
                if (row + 1 <= maxRow)
                {
                    GridNeighborGridTemp.Add(new Vector2(col, row + 1));
                }
                //下(col,row-1)
                if (row - 1 >= minRow)
                {
                    GridNeighborGridTemp.Add(new Vector2(col, row - 1));
                }
                //右(col+1,row)
                if (col + 1 <= maxCol)
                {
                    GridNeighborGridTemp.Add(new Vector2(col + 1, row));
                }
                //左(col-1,row)
                if (col - 1 >= minCol)
                {
                    GridNeighborGridTemp.Add(new Vector2(col - 1, row));
                }

                // Each neighbour is kept once, and never when it is itself eliminated: eliminating
                // (2,2) and (3,2) adds (2,3), (2,1), (1,2), (3,3), (3,1) and (4,2), but neither of
                // the two eliminated cells.
                foreach (Vector2 item in GridNeighborGridTemp)
                {
                    Grid gridNeighborElim = gridCells[(int)item.x,(int)item.y];
                    if (!mElimChessGridList.Contains(gridNeighborElim) && !mElimChesssNeighborGridList.Contains(gridNeighborElim))
                    {
                        mElimChesssNeighborGridList.Add(gridNeighborElim);
                    }
                }
            }
        }

        /// <summary>
        /// Same deduplicated add as in ElimChessList, without gathering neighbours.
        /// </summary>
        public void AddElimChesssGrid(Grid grid)
        {
            if (!mElimChessGridList.Contains(grid))
            {
                mElimChessGridList.Add(grid);
            }
        }

        public bool ElimListContains(Grid grid)
        {
            return mElimChessGridList.Contains(grid);
        }
        /// <summary>
        /// Cells added here are excluded from Pectin neighbour hits and from EffectThroughGrid
        /// until the next clear.
        /// </summary>
        public void AddSecretboxConvertGrid(Grid grid)
        {
            if (!mSecretboxConvertGridList.Contains(grid))
            {
                mSecretboxConvertGridList.Add(grid);
            }
        }
        /// <summary>
        /// Hits each collected neighbour once, skipping cells whose Grid component is disabled or
        /// inactive; it reads the list that ElimChessList filled.
        /// </summary>
        public void ExcuteNeighborGridElim()
        {
            foreach (Grid grid in mElimChesssNeighborGridList)
            {
                if (grid.isActiveAndEnabled)
                {
                    grid.NeighborChessDestroy(false);
                }
            }
        }

        /// <summary>
        /// Returns up to four cells in the order up, down, right, left; sides beyond the bounding
        /// box are left out, while Invalid cells inside it are included.
        /// </summary>
        public List<Grid> GetNeighborGridList(Grid grid)
        {
            int col = (int)grid.gridPosition.x;
            int row = (int)grid.gridPosition.y;

            List<Grid> list = new List<Grid>();
            //上(col,row+1)
            if (row + 1 <= maxRow)
            {
                list.Add(gridCells[col, row + 1]);
            }
            //下(col,row-1)
            if (row - 1 >= minRow)
            {
                list.Add(gridCells[col, row - 1]);
            }
            //右(col+1,row)
            if (col + 1 <= maxCol)
            {
                list.Add(gridCells[col + 1, row]);
            }
            //左(col-1,row)
            if (col - 1 >= minCol)
            {
                list.Add(gridCells[col - 1, row]);
            }

            return list;
        }
        #endregion

        #region 渡透
        /// <summary>
        /// The keys are not used; each grid gets EffectThrough unless it is in the secretbox list.
        /// </summary>
        public void EffectThroughGrid(Dictionary<string, Grid> GridDic)
        {
            foreach (var grid in GridDic)
            {
                if (!mSecretboxConvertGridList.Contains(grid.Value))
                {
                    grid.Value.EffectThrough();
                }
            }
        }
        #endregion

        #region get grid info
        /// <summary>
        /// Counts Pectin obstacles inside the bounding box on every call; nothing is cached.
        /// </summary>
        public int GetCurrentPectinNum()
        {
            int pectinNum = 0;
            for (int iy = Instance.minRow; iy <= Instance.maxRow; iy++)
            {
                for (int ix = Instance.minCol; ix <= Instance.maxCol; ix++)
                {
                    Grid grid = gridCells[ix, iy];
                    if (grid.gridObstacleType == GridObstacleType.Pectin)
                    {
                        pectinNum++;
                    }
                }
            }
            return pectinNum;
        }
        #endregion

        /// <summary>
        /// Static, so it works through Instance; it returns Vector3.zero when x is not below the
        /// column count or y not below the row count, and otherwise the cell's screen point from
        /// Camera.main.
        /// </summary>
        public static Vector3 GetScreenPoint(int x,int y)
        {
            Vector3 screenPoint = Vector3.zero;
            if (Instance.gridCells.GetLength(0) > x && Instance.gridCells.GetLength(1)>y)
            {
                var grid = Instance.gridCells[x, y];
                screenPoint = Camera.main.WorldToScreenPoint(grid.transform.position);
            }
            return screenPoint;
        }
    }
}
