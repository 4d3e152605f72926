/*
 * Rotates the chess on one ring of grids by one step per call, moving each chess from a grid to
 * the next in list order and from the last grid back to the first. The sprite spin and the chess
 * moves are animated over 0.25 s. SetGridList must run first, because it fixes the ring and the
 * spin direction.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
    public class RotateConveyor : MonoBehaviour
    {
        private List<Grid> gridList;

        int clockwiseSign = 1;

        private Chess mTempChess1;
        private Chess mTempChess2;

        public void SetGridList(List<Grid> list)
        {
            gridList = list;
            if (gridList != null)
            {
                // The sign sets both the spin angle and the sprite flip, so an anticlockwise ring
                // shows the mirrored sprite.
                clockwiseSign = IsClockwise(gridList) ? 1 : -1;

                this.GetComponent<SpriteRenderer>().flipX = clockwiseSign != 1;
            }
        }
        public void Rotate()
        {
            if (CheckCanRotate())
            {
                // Turns 90 degrees per call, toward negative z for a clockwise ring.
                this.transform.DOLocalRotate(this.transform.localEulerAngles + new Vector3(0, 0, -90) * clockwiseSign, 0.25f);

                // Moves are gathered first and written afterwards; writing inside this loop would
                // let grid i+1 read the chess just moved into it.
                List<Chess> list = new List<Chess>();
                for (int i = 0; i < gridList.Count; i++)
                {
                    Grid grid = gridList[i];
                    Grid nextGrid = null;
                    if (i == gridList.Count - 1)
                    {
                        nextGrid = gridList[0];
                    }
                    else
                    {
                        nextGrid = gridList[i + 1];
                    }
                    Chess chess = ChessManager.Instance.gridChess[(int)grid.gridPosition.x, (int)grid.gridPosition.y];
                    if (grid.hasChess && chess != null)
                    {
                        chess.chessPosition = nextGrid.gridPosition;
                        list.Add(chess);
                    }
                    else
                    {
                        //temp
                        Chess tempChess = new GameObject().AddComponent<Chess>();
                        // An empty grid yields a placeholder, so the next grid's entry in
                        // gridChess is still overwritten; the placeholder is destroyed below.
                        tempChess.name = "Chess_Temper";
                        tempChess.chessType = ChessType.Invalid;
                        tempChess.chessPosition = nextGrid.gridPosition;
                        list.Add(tempChess);
                    }
                }
                for (int i = 0; i < list.Count; i++)
                {
                    Chess chessAnim = list[i];
                    ChessManager.Instance.gridChess[(int)chessAnim.chessPosition.x, (int)chessAnim.chessPosition.y] = chessAnim;
                    if (!chessAnim.chessType.Equals(ChessType.Invalid))
                    {
                        // Each real chess checks for matches only after its move has finished.
                        chessAnim.transform.DOLocalMove(new Vector3(chessAnim.chessPosition.x, chessAnim.chessPosition.y, CommonDefine.ZPosition_Chess), 0.25f).OnComplete(() =>
                        {
                            ChessManager.Instance.CheckMatch(chessAnim);
                        });
                    }
                    else
                    {
                        Destroy(chessAnim.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Any obstacle on any ring grid blocks the whole rotation.
        /// </summary>
        public bool CheckCanRotate()
        {
            for (int i = 0; i < gridList.Count; i++)
            {
                Grid grid = gridList[i];
                if (grid.gridObstacleType != GridObstacleType.None)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 旋转传送带向左运转时，外接坐标正向排序为顺时针
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool IsClockwise(List<Grid> list)
        {
            var points = new List<Vector2>(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                points.Add(list[i].gridPosition);
            }
            // The result depends on the list order, which GridManager sorts by index before
            // calling SetGridList.
            return MathUtils.CalculateDirection(points, false) > 0;
        }
    }
}
