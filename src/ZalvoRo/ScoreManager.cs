/*
 * Keeps the level score and a chain level that multiplies some match scores. Each event method
 * works out the points, adds them to the total and logs the result. Writing through totlaScore
 * also pushes the new total to GameController.UpdateScore, but some methods write the field
 * directly. LevelUp and LevelReset move the chain level. For most match types a level of 0 counts
 * as 1, while a few multiply by the raw level. A debug overlay shows the total when debugging is
 * enabled.
 */
using UnityEngine;
namespace ZalvoRo
{
    public class ScoreManager : MonoBehaviour
    {
        public const int KChess3ElimScore = 20;
        public const int KChess4ElimScore = 30;
        public const int KCreateTNTElimScore = 40;
        public const int KCreateUniversalElimScore = 40;
        public const int KColumnRowElimScore = 60;
        public const int KTNTElimScore = 60;
        public const int KUniversalElimScore = 60;

        public const int KRowColumnSwapScore = 60;
        public const int KRowColumnTNTSwapScore = 60;
        public const int KDoubleTNTSwapScore = 60;
        public const int KDoubleUniversalSwapScore = 60;
        public const int KTNTUniversalSwapScore = 60;
        public const int KRowColumnUniversalSwapScore = 60;
        public const int KNormalUniversalSwapScore = 60;

        public const int KRemainMovesScore = 3000;

        public const int KGameCompleteSpecialChessScore = 60;

        public const int KCakeScore = 60;
        public const int KIceScore = 1000;
        public const int KDuckScore = 10000;
        public const int KFootballScore = 10000;
        public const int KCreamScore = 20;
        public const int KPaiScore = 20;
        public const int KFireFlyScore = 20;
        public const int KBossScore = 10000;
        public const int KPectinScore = 20;
        public const int KMonsterScore = 20;
        public const int KMonsterSplitDoubleScore = 40;

        /// <summary>
        /// Set in Awake, so the most recently awakened ScoreManager is the one other code reaches.
        /// </summary>
        public static ScoreManager Instance;

        private int mTotalScore;
        private int mLevel;

        /// <summary>
        /// The chain level starts at 0, and the total starts at the int default of 0.
        /// </summary>
        private void Awake()
        {
            mLevel = 0;
            Instance = this;
        }

        public int GetLevel()
        {
            return mLevel;
        }

        public int totlaScore
        {
            get { return mTotalScore; }
            // Every assignment through this property refreshes the score in GameController.
            set
            {
                mTotalScore = value;
                GameController.Instance.UpdateScore(mTotalScore);
            }
        }

        //增加层级
        public void LevelUp()
        {
            // Each call raises the multiplier by one until LevelReset sets it back to 0.
            mLevel++;
            Debug.Log(string.Format("分数统计 : 层级 level = {0}", mLevel));
        }

        //重设层级
        public void LevelReset()
        {
            mLevel = 0;
            Debug.Log(string.Format("分数统计 : 层级重设 level = {0}", mLevel));
        }

        //3消
        public void Chess3Elim()
        {
            // Uses a base of 60 per match. Example: level 0 or 1 gives 60, and level 3 gives 180.
            int curScore = 60 * (mLevel > 0 ? mLevel : 1);
            totlaScore = totlaScore + curScore;

            Debug.Log(string.Format("分数统计 : 3消 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //4消
        public void Chess4Elim()
        {
            // Example: level 2 gives 120 × 2 = 240.
            int curScore = 120 * (mLevel > 0 ? mLevel : 1);
            totlaScore = totlaScore + curScore;

            Debug.Log(string.Format("分数统计 : 4消 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //生成TNT
        public void CreateTNTElim(int chessNum)
        {
            // Example: 5 pieces at level 2 give 5 × 40 × 2 = 400.
            int curScore = chessNum * KCreateTNTElimScore * (mLevel > 0 ? mLevel : 1);
            totlaScore = totlaScore + curScore;

            Debug.Log(string.Format("分数统计 : 生成TNT score = {0}，目前总分 = {1}", curScore, mTotalScore));
        }

        //生产5星
        public void CreateUniversalElim(int chessNum)
        {
            int curScore = chessNum * KCreateUniversalElimScore * (mLevel > 0 ? mLevel : 1);
            // Writes the field instead of the property, so GameController is not updated by this
            // call. The new total is shown after the next property write.
            this.mTotalScore = mTotalScore + curScore;

            Debug.Log(string.Format("分数统计 : 生成5星 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //横竖消
        public void ColumnRowElim(int chessNum)
        {
            int curScore = chessNum * KColumnRowElimScore * (mLevel > 0 ? mLevel : 1);
            totlaScore = totlaScore + curScore;

            Debug.Log(string.Format("分数统计 : 横竖消 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //TNT消
        public void TNTElim(int chessNum)
        {
            // Nothing is added and nothing is logged unless at least one piece was removed.
            if (chessNum > 0)
            {
                int curScore = chessNum * KTNTElimScore * (mLevel > 0 ? mLevel : 1);
                totlaScore = totlaScore + curScore;

                Debug.Log(string.Format("分数统计 : TNT消 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
            }
        }

        //5星消除
        public void UniversalElim(int chessNum)
        {
            if (chessNum > 0)
            {
                // Multiplies by the raw level, so at level 0 this adds 0 points. Example: 4 pieces
                // at level 2 give 480.
                int curScore = chessNum * KUniversalElimScore * mLevel;
                totlaScore = totlaScore + curScore;

                Debug.Log(string.Format("分数统计 : 5星消 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
            }
        }

        //横竖消交换
        public void RowColumnSwapElim(int chessNum)
        {
            // Swap combinations ignore the chain level. Example: 10 pieces give 600.
            int curScore = chessNum * KRowColumnSwapScore;
            // Like CreateUniversalElim, this writes the field directly, so GameController is not
            // refreshed here.
            this.mTotalScore = mTotalScore + curScore;

            Debug.Log(string.Format("分数统计 : 横消竖消交换 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //横竖消与TNT交换
        public void RowColumnTNTSwapElim(int chessNum)
        {
            int curScore = chessNum * KRowColumnTNTSwapScore;
            this.mTotalScore = mTotalScore + curScore;

            Debug.Log(string.Format("分数统计 : 横竖消与TNT交换 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //TNT与TNT交换
        public void DoubleTNTSwapElim(int chessNum)
        {
            int curScore = chessNum * KDoubleTNTSwapScore;
            totlaScore = totlaScore + curScore;

            Debug.Log(string.Format("分数统计 : TNT与TNT交换 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //5星与5星交换
        public void DoubleUniversalSwapElim(int chessNum)
        {
            int curScore = chessNum * KDoubleUniversalSwapScore;
            totlaScore = totlaScore + curScore;

            Debug.Log(string.Format("分数统计 : 5星与5星交换 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //TNT与5星交换
        public void TNTUniversalSwapElim(int chessNum)
        {
            int curScore = chessNum * KTNTUniversalSwapScore;
            this.mTotalScore = mTotalScore + curScore;

            Debug.Log(string.Format("分数统计 : TNT与5星交换 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //横竖消与5星交换
        public void RowColumnUniversalSwapElim(int chessNum)
        {
            int curScore = chessNum * KRowColumnUniversalSwapScore;
            this.mTotalScore = mTotalScore + curScore;

            Debug.Log(string.Format("分数统计 : 横竖消与5星交换 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //普通与5星交换
        public void NormalUniversalSwapElim(int chessNum)
        {
            int curScore = chessNum * KNormalUniversalSwapScore;
            totlaScore = totlaScore + curScore;

            Debug.Log(string.Format("分数统计 : 普通与5星交换 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //特殊棋子结束消除
        public void GameCompleteElim(int chessNum)
        {
            int curScore = chessNum * KGameCompleteSpecialChessScore;
            totlaScore = totlaScore + curScore;

            Debug.Log(string.Format("分数统计 : 游戏结束特殊棋子消除 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //剩余步数增加分数
        public void RemainMovesAddScore()
        {
            // A flat 3000 per call, with no level multiplier; any count of moves is applied by
            // calling it repeatedly.
            totlaScore += KRemainMovesScore;
            Debug.Log(string.Format("分数统计 : 剩余步数增加分数 score = {0}, 目前总分 = {1}", KRemainMovesScore, mTotalScore));
        }

        //冰块消除
        public void IceElim()
        {
            // Uses the raw level, so ice removed at level 0 scores nothing. At level 2 it scores
            // 2000.
            int curScore = KIceScore * mLevel;
            totlaScore = totlaScore + curScore;

            Debug.Log(string.Format("分数统计 : 冰块消除 score = {0}, 目前总分 = {1}", curScore, mTotalScore));
        }

        //奶油消除
        public void CreamElim()
        {
            // Obstacle and target removals from here on add fixed amounts that do not depend on
            // the level.
            totlaScore += KCreamScore;

            Debug.Log(string.Format("分数统计 : 奶油消除 score = {0}, 目前总分 = {1}", KCreamScore, mTotalScore));
        }

        //Pai消除
        public void PaiElim()
        {
            totlaScore += KPaiScore;

            Debug.Log(string.Format("分数统计 : Pai消除 score = {0}, 目前总分 = {1}", KPaiScore, mTotalScore));
        }

        //FireFly消除
        public void FireFlyElim()
        {
            totlaScore += KFireFlyScore;

            Debug.Log(string.Format("分数统计 : FireFly消除 score = {0}, 目前总分 = {1}", KFireFlyScore, mTotalScore));
        }

        //蛋糕消除
        public void CakeElim()
        {
            totlaScore += KCakeScore;
            Debug.Log(string.Format("分数统计 : 蛋糕消除 score = {0}, 目前总分 = {1}", KCakeScore, mTotalScore));
        }

        //鸭子消除
        public void DuckElim()
        {
            totlaScore += KDuckScore;
            Debug.Log(string.Format("分数统计 : 鸭子消除 score = {0}, 目前总分 = {1}", KDuckScore, mTotalScore));
        }

        //足球消除
        public void FootballElim()
        {
            totlaScore += KFootballScore;
            Debug.Log(string.Format("分数统计 : 足球消除 score = {0}, 目前总分 = {1}", KFootballScore, mTotalScore));
        }

        //击败Bosss
        public void BeatBoss()
        {
            totlaScore += KBossScore;
            Debug.Log(string.Format("分数统计 : 击败Boss score = {0}, 目前总分 = {1}", KBossScore, mTotalScore));
        }

        //果胶消除
        public void PectinElim()
        {
            totlaScore += KPectinScore;
            Debug.Log(string.Format("分数统计 : 果胶消除 score = {0}, 目前总分 = {1}", KPectinScore, mTotalScore));
        }

        //小鬼魂消除
        public void MonsterElim()
        {
            totlaScore += KMonsterScore;
            Debug.Log(string.Format("分数统计 : 小鬼魂消除 score = {0}, 目前总分 = {1}", KMonsterScore, mTotalScore));
        }

        //大鬼魂消除
        public void MonsterSpilitDoubleElim()
        {
            totlaScore += KMonsterSplitDoubleScore;
            Debug.Log(string.Format("分数统计 : 大鬼魂消除 score = {0}, 目前总分 = {1}", KMonsterSplitDoubleScore, mTotalScore));
        }
        private void OnGUI()
        {
            if(ApplicationConfig.debugEnabled)
            {
                // Draws the total in large red text near the top-left of the screen. GUI.Button is
                // used with a label style, so it looks like plain text.
                GUIStyle textStyle = new GUIStyle(GUI.skin.label);
                textStyle.fontSize = 60;
                textStyle.normal.textColor = new Color(1, 0, 0);
                GUI.Button(new Rect(20, 250, 600, 60), string.Format("总分：{0}", mTotalScore), textStyle);
            }
        }

    }
}
