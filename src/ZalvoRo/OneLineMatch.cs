/*
 * Shows a one-line-match animation for a special piece. The piece image is looked up from the game
 * resource config, the named clip is started, and the stored callback fires once at the piece's
 * position. Update then removes the object as soon as the clip has stopped after a launch.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
    public class OneLineMatch : MonoBehaviour
    {
        OneLineMatchEffect _oneLineMatchEffect = null;
        public GameObject chess;

        const string ShowOneLineMatchAnim = "ShowOneLineMatchAnim";
        /// <summary>
        /// Stays false until LaunchOneLineMatch runs, so Update cannot destroy the object before
        /// any clip has started.
        /// </summary>
        bool _hasPlayedAnim = false;

        public void LaunchOneLineMatch(SpecialAnimChess chessObject, OneLineMatchEffect oneLineMatchEffect)    
        {
            //set sprite of chess
            chess.GetComponent<Image>().sprite = GameResourceConfig.Instance
                                                                   .GetChessRenderSprite(chessObject.speChessType, chessObject.speChessEffect, chessObject.speChessColor);

            //play ShowOneLineMatchAnim
            GetComponent<Animation>().Play(ShowOneLineMatchAnim);

            _oneLineMatchEffect = oneLineMatchEffect;
            _hasPlayedAnim = true;

            //activate onelinematcheffect
            ActivateOneLineMatchEffect(chessObject.speChessTransformPosition);
        }

        void ActivateOneLineMatchEffect(Vector3 chessPosition)
        {
            if (_oneLineMatchEffect != null)
            {
                _oneLineMatchEffect(chessPosition);
            }
        }

        void Update()
        {
            if (GetComponent<Animation>().isPlaying == false && _hasPlayedAnim == true)
            {
                Destroy(gameObject);
            }
        }
    }
}
