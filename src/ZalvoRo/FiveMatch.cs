/*
 * Runs the large effect for a five-piece match. LaunchFiveMatch fires the on-effect callback and
 * plays the chess, lines-and-stars and vortex animations. It then uses the last piece in the list
 * to choose between pulling copies of every piece into the vortex or shooting projectiles out to
 * each piece. A coroutine runs the absorb-over callback at 1 s and the send-over callback at 1.5
 * s, then destroys the object at 2 s. Spawned pieces and projectiles are children of this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace ZalvoRo
{
    // 五消大动效
    public class FiveMatch : MonoBehaviour
    {
        public GameObject fiveMatchChessPrefab;
        public GameObject fiveMatchProjectilePrefab;
        public GameObject chess;
        public GameObject linesAndStars;
        public GameObject vortex;

        private const string ShowChessAnim = "ShowChessAnim";
        private const string ShowLinesAndStarsAnim = "ShowLinesAndStarsAnim";
        private const string ShowVortexAnim = "ShowVortexAnim";

        private FiveMatchOnEffect _fiveMatchOnEffect;
        private FiveMatchAbsorbOverEffect _fiveMatchAbsorbOverEffect;
        private FiveMatchSendOverEffect _fiveMatchSendOverEffect;

        /// <summary>
        /// The last piece in the list. Its type and effect decide between absorb and send.
        /// </summary>
        private Chess _chessRef;

        public void LaunchFiveMatch(List<Chess> chessList, FiveMatchOnEffect fiveMatchOnEffect, FiveMatchAbsorbOverEffect fiveMatchAbsorbOverEffect, FiveMatchSendOverEffect fiveMatchSendOverEffect)
        {
            // A null or empty list returns before any callback, animation or coroutine runs, so
            // this class never destroys the object in that case.
            if (chessList == null || chessList.Count == 0)
            {
                return;
            }
            _fiveMatchOnEffect = fiveMatchOnEffect;
            _fiveMatchAbsorbOverEffect = fiveMatchAbsorbOverEffect;
            _fiveMatchSendOverEffect = fiveMatchSendOverEffect;
            _fiveMatchOnEffect();
            _chessRef = chessList[chessList.Count - 1];
            chess.GetComponent<Animation>().Play(ShowChessAnim);
            linesAndStars.GetComponent<Animation>().Play(ShowLinesAndStarsAnim);
            vortex.GetComponent<Animation>().Play(ShowVortexAnim);
            // Normal pieces are absorbed when plain and trigger projectiles when they have a row,
            // column or TNT effect. Other Normal effects get only the animations.
            if (_chessRef.chessType == ChessType.Normal)
            {
                if (_chessRef.chessEffect == ChessEffect.Normal)
                {
                    AbsorbChessesIntoFiveMatchVortex(chessList);
                }
                if (_chessRef.chessEffect == ChessEffect.RowElim || _chessRef.chessEffect == ChessEffect.ColumnElim || _chessRef.chessEffect == ChessEffect.TNT)
                {
                    SendProjectilesFromFiveMatchVortex(chessList);
                }
            }
            else if (_chessRef.chessType == ChessType.Discolor || _chessRef.chessType == ChessType.SecretBox || _chessRef.chessType == ChessType.Timer || _chessRef.chessType == ChessType.Gingerbread)
            {
                // Discolor, SecretBox, Timer and Gingerbread pieces are absorbed. Any other type
                // gets only the animations.
                AbsorbChessesIntoFiveMatchVortex(chessList);
            }
            StartCoroutine(DestroyFiveMatch());
        }

        private IEnumerator DestroyFiveMatch()
        {
            yield return new WaitForSeconds(1f);
            // Both later callbacks run on this schedule whichever branch was taken, and are
            // skipped when null.
            if (_fiveMatchAbsorbOverEffect != null)
            {
                _fiveMatchAbsorbOverEffect();
            }
            yield return new WaitForSeconds(0.5f);
            if (_fiveMatchSendOverEffect != null)
            {
                _fiveMatchSendOverEffect();
            }
            yield return new WaitForSeconds(0.5f);
            Destroy(this.gameObject);
        }

        private void AbsorbChessesIntoFiveMatchVortex(List<Chess> chessList)
        {
            foreach (Chess chess in chessList)
            {
                // Each copy starts at its board piece's position. As a child of this object, it is
                // destroyed along with it.
                GameObject fiveMatchChess = Instantiate(fiveMatchChessPrefab, chess.transform.position, Quaternion.identity, this.transform);
                // Timer pieces show the timer sprite, the halo and the remaining-time count on the
                // copy, and hide its plain chess image.
                if (chess.chessType == ChessType.Timer)
                {
                    fiveMatchChess.GetComponent<FiveMatchChess>().timerObject.SetActive(true);
                    fiveMatchChess.GetComponent<FiveMatchChess>().timerObject.GetComponent<Image>().sprite 
                        = GameResourceConfig.Instance.GetChessRenderSprite(chess.chessType, chess.chessEffect, chess.chessColor);
                    fiveMatchChess.GetComponent<FiveMatchChess>().bombHaloObject.SetActive(true);
                    fiveMatchChess.GetComponent<FiveMatchChess>().countObject.SetActive(true);
                    fiveMatchChess.GetComponent<FiveMatchChess>().countObject.GetComponent<Text>().text = chess.RetrieveRemainTime().ToString();
                    fiveMatchChess.GetComponent<FiveMatchChess>().chess.GetComponent<Image>().enabled = false;
                }
                else
                {
                    fiveMatchChess.GetComponent<FiveMatchChess>().chess.GetComponent<Image>().sprite 
                        = GameResourceConfig.Instance.GetChessRenderSprite(chess.chessType, chess.chessEffect, chess.chessColor);
                }
                // The last argument is true when the piece is not under a grid obstacle.
                fiveMatchChess.GetComponent<FiveMatchChess>().PushFiveMatchChessIntoVortex(this.transform.position, chess.chessEffect, chess.chessColor, !chess.isUnderGridObstacle);
            }
        }

        private void SendProjectilesFromFiveMatchVortex(List<Chess> chessList)
        {
            foreach (Chess chess in chessList)
            {
                // Projectiles start at the vortex centre, and each is sent to one piece's
                // position.
                GameObject fiveMatchProjectile = Instantiate(fiveMatchProjectilePrefab, this.transform.position, Quaternion.identity, this.transform);
                fiveMatchProjectile.GetComponent<FiveMatchProjectile>().ReceiveFiveMatchProjectileFromVortex(chess.transform.position);
            }
        }

        /// <summary>
        /// 计算贝塞尔曲线的中间控制点坐标。
        /// </summary>
        /// <param name="startPosition">贝塞尔曲线的起始位置</param>
        /// <param name="endPosition">贝塞尔曲线的结束位置</param>
        /// <returns>贝塞尔曲线的中间控制点坐标</returns>
        public static Vector3 CalculateBezierPathControlPosition(Vector3 startPosition, Vector3 endPosition)
        {
            // 起始位置和结束位置的中点
            Vector3 middlePoint = 0.5f * (startPosition + endPosition);
            // 中点到起始位置的向量
            Vector3 toStartDiff = startPosition - middlePoint;
            // 垂直方向的向量（第一个坐标取y，第二个坐标取-x）
            Vector3 directionDiff = new Vector3(toStartDiff.y, -toStartDiff.x, toStartDiff.z);
            // 中间控制点坐标
            Vector3 middleControlPoint = (directionDiff + middlePoint);
            // The control point sits off the midpoint by half the start-to-end offset, turned a
            // quarter turn in the xy plane, and its z equals the start z. Example: start (0,0,0)
            // and end (2,0,0) give midpoint (1,0,0), toStartDiff (-1,0,0), directionDiff (0,1,0)
            // and result (1,1,0).
            return middleControlPoint;
        }
    }
}
