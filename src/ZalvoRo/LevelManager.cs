/*
 * Builds a playable level description from a JSON text asset under Resources/Level, then lays out
 * its board as a grid of MapItem cells. GetLevelInfo is the entry point and the order it uses
 * matters: it maps the JSON into LevelGameInfo, builds mapArray from the flat map list, and only
 * then writes special chess pieces and grid functions into cells picked by their "x,y" positions.
 * Both later steps index mapArray, so they depend on the grid already being built. The static
 * helpers turn colour names into ChessColor values, pick random colours, look up target counts and
 * test positions against a LevelGameInfo built this way.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

namespace ZalvoRo
{
    /// <summary>
    /// Shared through the lazily created Instance; it keeps no per-level state, so each
    /// GetLevelInfo call returns a fresh LevelGameInfo.
    /// </summary>
    public class LevelManager
    {
        /// <summary>
        /// Numeric cell codes used in the JSON map. SetGridType splits each code into a base layer
        /// and an obstacle: a leading 5 adds Ice and a leading 55 adds DoubleIce, and the rest is
        /// the obstacle code, repeated to show its strength. For example, 5566 becomes DoubleIce
        /// with DoubleCream and 566 becomes Ice with DoubleCream. Every member has a case in
        /// SetGridType, so a new code needs both a member here and a case there.
        /// </summary>
        public enum MapGridType
        {
            Invalid = 0,
            Normal = 1,
            Ice = 5,
            DoubleIce = 55,
            Cream = 6,
            DoubleCream = 66,
            TripleCream = 666,
            QuadrupleCream = 6666,
            PentaCream = 66666,
            IceCream = 56,
            IceDoubleCream = 566,
            DoubleIceCream = 556,
            DoubleIceDoubleCream = 5566,
            DoubleIceTripleCream = 55666,
            DoubleIceQuadrupleCream = 556666,
            IceQuadrupleCream = 56666,
            IcePentaCream = 566666,
            DoubleIcePentaCream = 5566666,
            IceTripleCream = 5666,
            EmptyPai = 250,
            PaiSlice = 251,
            DoublePaiSlice = 252,
            IceEmptyPai = 5250,
            IcePaiSlice = 5251,
            IceDoublePaiSlice = 5252,
            DoubleIceEmptyPai = 55250,
            DoubleIcePaiSlice = 55251,
            DoubleIceDoublePaiSlice = 55252,
            Fence = 7,
            IceFence = 57,
            DoubleIceFence = 557,
            Monster = 231,
            IceMonster = 5231,
            DoubleIceMonster = 55231,
            MonsterSplitDouble = 232,
            IceMonsterSplitDouble = 5232,
            DoubleIceMonsterSplitDouble = 55232,
            Pectin = 9,
            IcePectin = 59,
            DoubleIcePectin = 559,
            TransparentPaper = 10,
            DoubleIceTransparentPaper = 5510,
            Boss = 17,
            PectinWell = 18,
            FireFly = 22,
            DoubleFireFly = 222,
            TripleFireFly = 2222,
            QuadrupleFireFly = 22222,
            IceFireFly = 522,
            IceDoubleFireFly = 5222,
            IceTripleFireFly = 52222,
            IceQuadrupleFireFly = 522222,
            DoubleIceFireFly = 5522,
            DoubleIceDoubleFireFly = 55222,
            DoubleIceTripleFireFly = 552222,
            DoubleIceQuadrupleFireFly = 5522222,
        }

        /// <summary>
        /// Numbers read from ChessInfo.type. Only the two eliminate types, TNT and Universal are
        /// turned into a ChessEffect on a Normal piece. Every other number, including Normal and
        /// the named pieces such as Cake or Timer, goes through the default branch of
        /// SetSpecialChess.
        /// </summary>
        public enum MapChessType
        {
            Normal = 0,
            RowEliminate = 20,
            ColumnEliminate = 21,
            TNT = 3,
            Universal = 4,
            Cake = 8,
            Gingerbread = 11,
            Duck = 12,
            Football = 13,
            Timer = 14,
        }

        /// <summary>
        /// Created on the first read of Instance and reused after that; nothing here resets or
        /// replaces it.
        /// </summary>
        private static LevelManager instance;
        public static LevelManager Instance
        {
            get 
            {
                if (instance == null)
                {
                    instance = new LevelManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// The path is relative to a Resources folder, so level 3 loads the TextAsset at
        /// Resources/Level/3. The asset must exist and its JSON field names must match
        /// LevelGameInfo's members, because JsonMapper fills the object by member name.
        /// </summary>
        private LevelGameInfo ReadJsonFile(string path)
        {
            TextAsset asset = Resources.Load("Level/" + path) as TextAsset;
            string jsonString = asset.text;
            LevelGameInfo gameInfo = JsonMapper.ToObject<LevelGameInfo>(jsonString);

            return gameInfo;
        }

        private int GetMovesFromServer(int levelId)
        {
            int moves = 0;

            return moves;
        }

        /// <summary>
        /// 根据Json获取关卡信息
        /// </summary>
        /// <param name="level">关卡Id</param>
        public LevelGameInfo GetLevelInfo(int level)
        {
            // The level number becomes the file name, so level 12 reads Level/12. The three steps
            // after it must stay in this order, because ReadSpecialChess and ReadSpecialGrid write
            // into levelGameInfo.mapArray, which CreateMapArray creates.
            LevelGameInfo levelGameInfo = ReadJsonFile(level.ToString());

            CreateMapArray(levelGameInfo);
            ReadSpecialChess(levelGameInfo);
            ReadSpecialGrid(levelGameInfo);

            return levelGameInfo;
        }

        /// <summary>
        /// Turns the flat list of code strings into a [column, row] array. The list is read row by
        /// row with the top row first, and rows are flipped so that row 0 of the array is the
        /// bottom of the board.
        /// </summary>
        private void CreateMapArray(LevelGameInfo levelGameInfo)
        {
            // Must hold at least MapMaxRows * MapMaxColumns entries, each an integer string. A
            // shorter list throws when indexed, and a non-numeric entry makes int.Parse throw a
            // FormatException.
            List<string> mapList = levelGameInfo.map;

            // The first index is the column and the second is the row, which is the same x, y
            // order the "x,y" positions in ReadSpecialChess and ReadSpecialGrid use.
            MapItem[,] mapItemArray = new MapItem[CommonDefine.MapMaxColumns, CommonDefine.MapMaxRows];

            for (int i = 0; i < CommonDefine.MapMaxRows; i++)
            {
                for (int j = 0; j < CommonDefine.MapMaxColumns; j++)
                {
                    MapItem mapItem = new MapItem();

                    // Element i * MapMaxColumns + j is column j of the i-th row from the top. With
                    // 9 columns, element 10 is i = 1, j = 1. The cast does not check the number,
                    // so a code that is not a MapGridType member matches no case in SetGridType,
                    // and the cell keeps whatever MapItem's constructor set.
                    MapGridType gridType = (MapGridType)int.Parse(mapList[i * CommonDefine.MapMaxColumns + j]);
                    SetGridType(mapItem, gridType);
                    // Flips the row. With 9 rows, top-row index i = 1 is stored at row 9 - 1 - 1 =
                    // 7, and i = 0 lands on row 8.
                    mapItemArray[j, CommonDefine.MapMaxRows - 1 - i] = mapItem;
                }
            }

            // Replaces any earlier grid on this object, so calling it twice rebuilds every cell
            // and drops pieces or functions added to the old cells.
            levelGameInfo.mapArray = mapItemArray;
        }

        /// <summary>
        /// Sets two independent fields: gridType holds the base layer (Invalid, Normal, Ice or
        /// DoubleIce), and gridObstacleType holds what sits on it. Codes without an ice prefix keep
        /// a Normal base layer.
        /// </summary>
        private void SetGridType(MapItem mapItem, MapGridType mapGridType)
        {
            switch (mapGridType)
            {
                // An Invalid cell still gets a Normal obstacle type, so code that skips unusable
                // cells has to test gridType, not gridObstacleType.
                case MapGridType.Invalid:
                    {
                        mapItem.gridType = GridType.Invalid;
                        mapItem.gridObstacleType = GridObstacleType.Normal;
                    }
                    break;
                case MapGridType.Normal:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.Normal;
                    }
                    break;
                case MapGridType.Ice:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.Normal;
                    }
                    break;
                case MapGridType.DoubleIce:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.Normal;
                    }
                    break;
                // Cream strength is carried only by the obstacle type; from here on, each extra 6
                // in the code picks the next stronger cream with the same base layer.
                case MapGridType.Cream:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.Cream;
                    }
                    break;
                case MapGridType.DoubleCream:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.DoubleCream;
                    }
                    break;
                case MapGridType.TripleCream:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.TripleCream;
                    }
                    break;
                case MapGridType.QuadrupleCream:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.QuadrupleCream;
                    }
                    break;
                case MapGridType.PentaCream:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.PentaCream;
                    }
                    break;
                case MapGridType.EmptyPai:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.EmptyPai;
                    }
                    break;
                case MapGridType.PaiSlice:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.PaiSlice;
                    }
                    break;
                case MapGridType.DoublePaiSlice:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.DoublePaiSlice;
                    }
                    break;
                // The 52xx and 552xx codes combine the same three pie obstacles with an Ice or
                // DoubleIce base, following the same prefix pattern as the plain codes above.
                case MapGridType.IceEmptyPai:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.EmptyPai;
                    }
                    break;
                case MapGridType.IcePaiSlice:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.PaiSlice;
                    }
                    break;
                case MapGridType.IceDoublePaiSlice:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.DoublePaiSlice;
                    }
                    break;
                case MapGridType.DoubleIceEmptyPai:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.EmptyPai;
                    }
                    break;
                case MapGridType.DoubleIcePaiSlice:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.PaiSlice;
                    }
                    break;
                case MapGridType.DoubleIceDoublePaiSlice:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.DoublePaiSlice;
                    }
                    break;
                case MapGridType.Pectin:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.Pectin;
                    }
                    break;
                case MapGridType.IcePectin:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.Pectin;
                    }
                    break;
                case MapGridType.DoubleIcePectin:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.Pectin;
                    }
                    break;
                case MapGridType.PectinWell:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.PectinWell;
                    }
                    break;
                case MapGridType.Fence:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.Fence;
                    }
                    break;
                case MapGridType.TransparentPaper:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.TransparentPaper;
                    }
                    break;
                // Only Normal and DoubleIce bases exist for transparent paper; the enum has no
                // single-ice version.
                case MapGridType.DoubleIceTransparentPaper:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.TransparentPaper;
                    }
                    break;
                case MapGridType.IceFence:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.Fence;
                    }
                    break;
                case MapGridType.DoubleIceFence:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.Fence;
                    }
                    break;
                case MapGridType.Boss:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.Boss;
                    }
                    break;
                case MapGridType.IceCream:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.Cream;
                    }
                    break;
                case MapGridType.IceDoubleCream:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.DoubleCream;
                    }
                    break;
                case MapGridType.DoubleIceCream:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.Cream;
                    }
                    break;
                case MapGridType.DoubleIceDoubleCream:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.DoubleCream;
                    }
                    break;
                case MapGridType.IceTripleCream:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.TripleCream;
                    }
                    break;
                case MapGridType.DoubleIceTripleCream:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.TripleCream;
                    }
                    break;
                case MapGridType.IceQuadrupleCream:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.QuadrupleCream;
                    }
                    break;
                case MapGridType.DoubleIceQuadrupleCream:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.QuadrupleCream;
                    }
                    break;
                case MapGridType.DoubleIcePentaCream:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.PentaCream;
                    }
                    break;
                case MapGridType.IcePentaCream:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.PentaCream;
                    }
                    break;
                // Fire fly strength follows the count of repeated 2s after any ice prefix, so
                // 55222 is DoubleIce with DoubleFireFly.
                case MapGridType.FireFly:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.FireFly;
                    }
                    break;
                case MapGridType.DoubleFireFly:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.DoubleFireFly;
                    }
                    break;
                case MapGridType.TripleFireFly:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.TripleFireFly;
                    }
                    break;
                case MapGridType.QuadrupleFireFly:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.QuadrupleFireFly;
                    }
                    break;
                case MapGridType.IceFireFly:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.FireFly;
                    }
                    break;
                case MapGridType.IceDoubleFireFly:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.DoubleFireFly;
                    }
                    break;
                case MapGridType.IceTripleFireFly:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.TripleFireFly;
                    }
                    break;
                case MapGridType.IceQuadrupleFireFly:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.QuadrupleFireFly;
                    }
                    break;
                case MapGridType.DoubleIceFireFly:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.FireFly;
                    }
                    break;
                case MapGridType.DoubleIceDoubleFireFly:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.DoubleFireFly;
                    }
                    break;
                case MapGridType.DoubleIceTripleFireFly:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.TripleFireFly;
                    }
                    break;
                case MapGridType.DoubleIceQuadrupleFireFly:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.QuadrupleFireFly;
                    }
                    break;
                // The monster codes 231 and 232 take the same Ice and DoubleIce prefixes as the
                // other obstacles.
                case MapGridType.Monster:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.Monster;
                    }
                    break;
                case MapGridType.IceMonster:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.Monster;
                    }
                    break;
                case MapGridType.DoubleIceMonster:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.Monster;
                    }
                    break;
                case MapGridType.MonsterSplitDouble:
                    {
                        mapItem.gridType = GridType.Normal;
                        mapItem.gridObstacleType = GridObstacleType.MonsterSplitDouble;
                    }
                    break;
                case MapGridType.IceMonsterSplitDouble:
                    {
                        mapItem.gridType = GridType.Ice;
                        mapItem.gridObstacleType = GridObstacleType.MonsterSplitDouble;
                    }
                    break;
                case MapGridType.DoubleIceMonsterSplitDouble:
                    {
                        mapItem.gridType = GridType.DoubleIce;
                        mapItem.gridObstacleType = GridObstacleType.MonsterSplitDouble;
                    }
                    break;
            }
        }

        /// <summary>
        /// Puts each special chess entry on the cell named by its position. It also records that
        /// position as a Vector2, which ContainInLevelSpecialChess compares against later.
        /// </summary>
        private void ReadSpecialChess(LevelGameInfo levelGameInfo)
        {
            if (levelGameInfo.specialChessList != null && levelGameInfo.specialChessList.Count > 0)
            {
                foreach (ChessInfo chessInfo in levelGameInfo.specialChessList)
                {
                    string pos = chessInfo.pos;
                    // Position text is "column,row" in the flipped grid, so "2,0" is column 2 on
                    // the bottom row. Any text that does not split into exactly two parts skips
                    // the entry without an error.
                    string[] posSplit = pos.Split(',');
                    if (posSplit != null && posSplit.Length == 2)
                    {
                        // Spaces around the numbers are accepted by int.Parse, but non-numeric
                        // text throws. Values outside the grid throw when mapArray is indexed
                        // below.
                        int x = int.Parse(posSplit[0]);
                        int y = int.Parse(posSplit[1]);
                        // Set only for entries that pass the two-part check, so a skipped entry
                        // keeps whatever position it had before.
                        chessInfo.position = new Vector2(x, y);
                        // Entries are applied in list order; when two entries name the same cell,
                        // the later one overwrites the earlier piece, colour and value.
                        SetSpecialChess(levelGameInfo.mapArray[x, y], chessInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Works like ReadSpecialChess but for grid functions: each entry's "column,row" position
        /// picks a cell, and SetSpecialGrid adds the function to that cell.
        /// </summary>
        private void ReadSpecialGrid(LevelGameInfo levelGameInfo)
        {
            if (levelGameInfo.specialGridList != null && levelGameInfo.specialGridList.Count > 0)
            {
                for (int i = 0; i < levelGameInfo.specialGridList.Count; i++)
                {
                    SpecialGrid specialGrid = levelGameInfo.specialGridList[i];
                    string pos = specialGrid.pos;
                    string[] posSplit = pos.Split(',');
                    if (posSplit != null && posSplit.Length == 2)
                    {
                        int x = int.Parse(posSplit[0]);
                        int y = int.Parse(posSplit[1]);
                        // Uses the same flipped [column, row] grid as the chess positions, and the
                        // same out-of-range and parse rules apply.
                        SetSpecialGrid(levelGameInfo.mapArray[x, y], specialGrid);
                    }
                }
            }
        }

        private void ReadSpecialFunc(LevelGameInfo levelGameInfo)
        {
            if (levelGameInfo.specialGridList != null && levelGameInfo.specialGridList.Count > 0)
            {
                for (int i = 0; i < levelGameInfo.specialGridList.Count; i++)
                {
                    SpecialGrid specialGrid = levelGameInfo.specialGridList[i];
                    string pos = specialGrid.pos;
                    string[] posSplit = pos.Split(',');
                    if (posSplit != null && posSplit.Length == 2)
                    {
                        int x = int.Parse(posSplit[0]);
                        int y = int.Parse(posSplit[1]);
                        SetSpecialGrid(levelGameInfo.mapArray[x, y], specialGrid);
                    }
                }
            }
        }

        /// <summary>
        /// Turns one JSON chess entry into the cell's chessType, chessEffect, chessColor and
        /// chessValue, and overwrites all four on every call.
        /// </summary>
        private void SetSpecialChess(MapItem mapItem, ChessInfo specialChess)
        {
            // The cast does not check the number, so values outside MapChessType still reach the
            // default branch.
            MapChessType mapChessType = (MapChessType)specialChess.type;
            switch (mapChessType)
            {
                // Line clears, TNT and Universal are all stored as a Normal piece that carries an
                // effect, not as a piece type of their own.
                case MapChessType.ColumnEliminate:
                    {
                        mapItem.chessType = ChessType.Normal;
                        mapItem.chessEffect = ChessEffect.ColumnElim;
                    }
                    break;
                case MapChessType.RowEliminate:
                    {
                        mapItem.chessType = ChessType.Normal;
                        mapItem.chessEffect = ChessEffect.RowElim;
                    }
                    break;
                case MapChessType.TNT:
                    {
                        mapItem.chessType = ChessType.Normal;
                        mapItem.chessEffect = ChessEffect.TNT;
                    }
                    break;
                case MapChessType.Universal:
                    {
                        mapItem.chessType = ChessType.Normal;
                        mapItem.chessEffect = ChessEffect.Universal;
                    }
                    break;
                // Here the raw JSON number is copied straight into chessType, so ChessType's
                // numbering has to match the numbers used in the level files. For example, type 8
                // gives whatever ChessType value 8 is.
                default:
                    mapItem.chessType = specialChess.type;
                    mapItem.chessEffect = ChessEffect.Normal;
                    break;
            }
            // A missing colour becomes Invalid, and so does a colour name that GetChessColor does
            // not recognise.
            if (!string.IsNullOrEmpty(specialChess.color))
            {
                mapItem.chessColor = GetChessColor(specialChess.color);
            }
            else
            {
                mapItem.chessColor = ChessColor.Invalid;
            }
            // Copied without interpretation; what the value means depends on the piece type that
            // reads it.
            mapItem.chessValue = specialChess.value;
        }

        /// <summary>
        /// Each cell holds at most one function per function type. When a second entry for the same
        /// cell and type arrives, the later entry replaces the earlier one.
        /// </summary>
        private void SetSpecialGrid(MapItem mapItem, SpecialGrid specialGrid)
        {
            GridFuncInfo newGridFunc = new GridFuncInfo();
            newGridFunc.functionType = specialGrid.funcType;
            newGridFunc.index = specialGrid.index;
            newGridFunc.group = specialGrid.group;
            newGridFunc.gate = specialGrid.gate;
            // The dictionary must already exist on the MapItem; this code only reads from and
            // writes to it.
            if (mapItem.gridFunctionDic.ContainsKey(newGridFunc.functionType))
            {
                mapItem.gridFunctionDic[newGridFunc.functionType] = newGridFunc;
            }
            else
            {
                mapItem.gridFunctionDic.Add(newGridFunc.functionType, newGridFunc);
            }
        }

        /// <summary>
        /// Matches the name against the CommonDefine.Target_* constants with an exact,
        /// case-sensitive comparison. Null, an empty string and unknown names all give Invalid.
        /// </summary>
        public static ChessColor GetChessColor(string color)
        {
            ChessColor chessColor = ChessColor.Invalid;
            if (!string.IsNullOrEmpty(color))
            {
                // The checks run in order and the first match wins; only these six names map to a
                // real colour.
                if (color.Equals(CommonDefine.Target_Red))
                {
                    chessColor = ChessColor.Red;
                }
                else if (color.Equals(CommonDefine.Target_Yellow))
                {
                    chessColor = ChessColor.Yellow;
                }
                else if (color.Equals(CommonDefine.Target_Blue))
                {
                    chessColor = ChessColor.Blue;
                }
                else if (color.Equals(CommonDefine.Target_Green))
                {
                    chessColor = ChessColor.Green;
                }
                else if (color.Equals(CommonDefine.Target_Orange))
                {
                    chessColor = ChessColor.Orange;
                }
                else if (color.Equals(CommonDefine.Target_Purple))
                {
                    chessColor = ChessColor.Purple;
                }
            }
            return chessColor;
        }

        /// <summary>
        /// Picks from the level's own colour list when it has one, so each listed name is equally
        /// likely and a name listed twice is picked twice as often.
        /// </summary>
        public static ChessColor GetRandomChessColor(LevelGameInfo levelGameInfo)
        {
            if (levelGameInfo != null && levelGameInfo.color != null)
            {
                // Random.Range with int arguments excludes the upper bound, so a list of 4 names
                // gives an index from 0 to 3.
                int index = UnityEngine.Random.Range(0, levelGameInfo.color.Count);
                ChessColor chessColor = GetChessColor(levelGameInfo.color[index]);
                return chessColor;
            }
            else
            {
                // Fallback used when there is no level or no colour list. It draws from 1 up to
                // ChessColorCount inclusive, so with a count of 6 the result is 1 to 6 and value 0
                // is never chosen.
                return (ChessColor)UnityEngine.Random.Range(1, CommonDefine.ChessColorCount + 1);
            }
        }

        /// <summary>
        /// Returns the count of the first target whose name matches exactly. It returns 0 when the
        /// level, its target list or a matching name is missing, so a target with count 0 looks the
        /// same as an absent one.
        /// </summary>
        public static int GetTargetNum(LevelGameInfo levelGameInfo, string targetName)
        {
            if (levelGameInfo != null && levelGameInfo.target != null)
            {
                foreach (TargetItem targetItem in levelGameInfo.target)
                {
                    // The comparison is case-sensitive, and each targetItem must have a non-null
                    // targetName.
                    if (targetItem.targetName.Equals(targetName))
                    {
                        return targetItem.targetNum;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Always returns a new list, which is empty when there is no level or no colour list.
        /// </summary>
        public static List<ChessColor> GetChessColorList(LevelGameInfo levelGameInfo)
        {
            List<ChessColor> chessColorList = new List<ChessColor>();
            if (levelGameInfo != null && levelGameInfo.color != null)
            {
                for (int i = 0; i < levelGameInfo.color.Count; i++)
                {
                    // Keeps the order and duplicates of the JSON list; names that are not
                    // recognised appear as Invalid entries, not left out.
                    chessColorList.Add(GetChessColor(levelGameInfo.color[i]));
                }
            }
            return chessColorList;
        }

        /// <summary>
        /// Tells whether a special chess entry was placed on the given cell. It relies on the
        /// positions that ReadSpecialChess stores, so it gives a correct answer only for a
        /// LevelGameInfo returned by GetLevelInfo.
        /// </summary>
        public static bool ContainInLevelSpecialChess(int col, int row, LevelGameInfo levelGameInfo)
        {
            if (levelGameInfo != null && levelGameInfo.specialChessList != null)
            {
                foreach (ChessInfo chessInfo in levelGameInfo.specialChessList)
                {
                    // A distance of exactly 0 means both coordinates are equal. The positions come
                    // from whole numbers, so this is an exact match on column and row.
                    if (Vector2.Distance(chessInfo.position, new Vector2(col, row)) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
