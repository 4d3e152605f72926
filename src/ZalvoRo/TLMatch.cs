/*
 * Plays a one-shot T or L match animation. LaunchTLMatch sets the sprite from the special piece,
 * plays either the regular or the large clip, and invokes the callback with the piece position.
 * Update destroys the object once the Animation has stopped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
    public class TLMatch : MonoBehaviour
    {
        private TLMatchEffect _tlMatchEffect;
        public GameObject chess;
        private const string ShowRegularTLMatchAnim = "ShowRegularTLMatchAnim";
        private const string ShowLargeTLMatchAnim = "ShowLargeTLMatchAnim";
        private bool _hasPlayedAnim;

        public void LaunchTLMatch(SpecialAnimChess chessObject, bool isRegular, TLMatchEffect tlMatchEffect)
        {
            chess.GetComponent<Image>().sprite =
                GameResourceConfig.Instance.GetChessRenderSprite(chessObject.speChessType, chessObject.speChessEffect,
                    chessObject.speChessColor);
            if (isRegular)
            {
                GetComponent<Animation>().Play(ShowRegularTLMatchAnim);
            }
            else
            {
                GetComponent<Animation>().Play(ShowLargeTLMatchAnim);
            }

            _tlMatchEffect = tlMatchEffect;
            // Without this flag Update could destroy the object before LaunchTLMatch runs, while
            // no clip is playing yet.
            _hasPlayedAnim = true;
            // The callback fires right away, not when the clip ends.
            ActivateTLMatchEffect(chessObject.speChessTransformPosition, isRegular);
        }

        private void ActivateTLMatchEffect(Vector3 chessPosition, bool isRegular)
        {
            if (_tlMatchEffect != null)
            {
                _tlMatchEffect(chessPosition, isRegular);
            }
        }

        private void Update()
        {
            if (!GetComponent<Animation>().isPlaying && _hasPlayedAnim)
            {
                Destroy(gameObject);
            }
        }
    }
}
