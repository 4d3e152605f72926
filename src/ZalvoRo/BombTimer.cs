/*
 * Drives a timer bomb's visuals. LaunchBombTimer picks the timer sprite for a colour.
 * LaunchBombTimerHalo plays the halo and stops the alert and spark animations. Update then polls
 * the halo animation and runs the stored callback once when it ends.
 */
using UnityEngine;
namespace ZalvoRo
{
    // 炸弹计时器
    public class BombTimer : MonoBehaviour
    {
        public GameObject timer;
        public GameObject alertHalo;
        public GameObject spark;
        public GameObject bombHalo;

        private BombTimerHaloOverEffect _bombTimerHaloOverEffect;

        private const string ShowAlertAnim = "ShowAlertAnim";
        private const string ShowSparkAnim = "ShowSparkAnim";
        private const string ShowBombHaloAnim = "ShowBombHaloAnim";

        /// <summary>
        /// Set only after the halo starts playing, so Update cannot fire the callback before
        /// LaunchBombTimerHalo is called.
        /// </summary>
        private bool _hasPlayedBombHaloAnim;

        public void LaunchBombTimer(ChessColor chessColor)
        {
            timer.GetComponent<UnityEngine.UI.Image>().sprite 
                = GameResourceConfig.Instance.GetChessRenderSprite(ChessType.Timer, ChessEffect.Normal, chessColor);
        }

        public void LaunchBombTimerHalo(BombTimerHaloOverEffect bombTimerHaloOverEffect)
        {
            _bombTimerHaloOverEffect = bombTimerHaloOverEffect;
            bombHalo.GetComponent<Animation>().Play(ShowBombHaloAnim);
            _hasPlayedBombHaloAnim = true;
            alertHalo.GetComponent<Animation>().Stop(ShowAlertAnim);
            spark.GetComponent<Animation>().Stop(ShowSparkAnim);
        }

        private void Update()
        {
            if (!(bombHalo.GetComponent<Animation>().isPlaying) && _hasPlayedBombHaloAnim)
            {
                // Cleared first so the callback runs once per halo play, even though Update keeps
                // polling every frame.
                _hasPlayedBombHaloAnim = false;

                if (_bombTimerHaloOverEffect != null)
                {
                    _bombTimerHaloOverEffect();
                }
            }
        }
    }
}
