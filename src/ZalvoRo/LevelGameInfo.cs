using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡信息
/// </summary>
namespace ZalvoRo {
    /// <summary>
    /// 关卡游戏信息
    /// </summary>
    public class LevelGameInfo 
    {
        public LevelGameInfo()
        {
            // -1 marks a level with no teaching column.
            this.teachingCol = -1;
        }

        /// <summary>
        /// 关卡ID
        /// </summary>
        public int level { get; set; }

        public BossInfo bossInfo { get; set; }

        /// <summary>
        /// 关卡目标
        /// </summary>
        public List<TargetItem> target { get; set; }
        /// <summary>
        /// 关卡步数
        /// </summary>
        public int moves { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public List<string> color { get; set; }
        /// <summary>
        /// 关卡地图配置
        /// </summary>
        public List<string> map { get; set; }

        public List<ChessInfo> specialChessList { get; set; }

        public List<SpecialGrid> specialGridList { get; set; }

        public List<SpecialGrid> specialFunction { get; set; }

        /// <summary>
        /// 地图的数据
        /// </summary>
        public MapItem[,] mapArray { get; set; }

        /// <summary>
        /// Null when the level has no regeneration settings.
        /// </summary>
        public RegenerateChessConfig regenerateChessConfig = null;
        /// <summary>
        /// 教学棋子所在的列
        /// </summary>
        public int teachingCol = -1;
        
    }
    /// <summary>
    /// 关卡目标
    /// </summary>
    public class TargetItem
    {
        public TargetItem() { }
        /// <summary>
        /// 目标类型
        /// </summary>
        public string targetName { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int targetNum { get; set; }
    }


    public class BossInfo
    {
        // boss类型
        public BossType bossType;
        // boss id
        public int resId;
        // 位置
        public string pos;
        // 目标
        public List<string> targetList;
        public int targetNum;
    }

    public class ChessInfo
    {
        // 坐标
        public string pos;
        // 棋子类型
        public ChessType type;
        // 值
        public long? value;
        // 颜色
        public string color;
        public Vector2 position;
    }

    public class SpecialGrid
    {
        // 坐标
        public string pos;
        // 格子功能类型
        public GridFunctionType funcType;
        public int? group;
        public int? index;
        public string gate;
    }

    /// <summary>
    /// 棋子下落配置
    /// </summary>
    public class RegenerateChessConfig
    {
        /// <summary>
        /// 棋子下落的位置
        /// </summary>
        public List<string> regeneratePosList;
        /// <summary>
        /// 下落特殊棋子的所在列
        /// </summary>
        public List<int> specialColumnList;
        /// <summary>
        /// 第一个下落的特殊棋子的信息
        /// </summary>
        public ChessInfo chessInfo;
        /// <summary>
        /// 单次掉落数量上限
        /// </summary>
        public int maxDropNum;
        /// <summary>
        /// 总掉落数量上限
        /// </summary>
        public int totalDropNum;
        /// <summary>
        /// 掉落的步数间隔
        /// </summary>
        public int moves;
    }

    public class MapItem
    {
        /// <summary>
        /// 坐标
        /// </summary>
        public string pos;
        /// <summary>
        /// 格子类型
        /// </summary>
        public GridType gridType;
        /// <summary>
        /// 障碍物类型
        /// </summary>
        public GridObstacleType gridObstacleType;
        /// <summary>
        /// 关于格子的特殊功能 比如传送门等等
        /// </summary>
        public Dictionary<GridFunctionType, GridFuncInfo> gridFunctionDic;
        /// <summary>
        /// 格子上的棋子类型 刷出来决定
        /// </summary>
        public ChessType chessType;
        /// <summary>
        /// 关于棋子的类型。如特效棋子
        /// </summary>
        public ChessEffect chessEffect;
        /// <summary>
        /// 关于棋子的颜色
        /// </summary>
        public ChessColor chessColor;


        public long? chessValue;


        public MapItem()
        {
            // Created empty so a grid function can be added without a null check.
            gridFunctionDic = new Dictionary<GridFunctionType, GridFuncInfo>();
        }
    }

    public class GridFuncInfo
    {
        /// <summary>
        /// 格子上的特殊功能
        /// </summary>
        public GridFunctionType functionType;
        /// <summary>
        /// 有功能的组
        /// </summary>
        public int? group;
        /// <summary>
        /// 在组的变形信息
        /// </summary>
        public int? index;

        public string gate;
    }
}
