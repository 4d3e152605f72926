/*
 * Plays the wand swap animation on one board cell. It shows the old piece, prepares the sprite of
 * the piece it turns into, flashes a glow, then plays an animation. The on-effect callback runs at
 * once at launch. After a 0.5 s glow the old piece is hidden and the animation starts. Update
 * fires the over-effect callback and destroys the object when that animation finishes. Both
 * callbacks receive this object's world position.
 */
using System.Collections;
using UnityEngine;
namespace ZalvoRo
{
    // 魔棒动效，用于瞄准消除
    public class ExchangeTool : MonoBehaviour
    {
        public GameObject oldChess;
        public GameObject newChess;
        public GameObject targetGlowOncePrefab;
        private GameObject _glow;

        private ExchangeToolOnEffect _exchangeToolOnEffect;
        private ExchangeToolOverEffect _exchangeToolOverEffect;
        private const string ShowExchangeToolAnim = "ShowExchangeToolAnim";
        /// <summary>
        /// Set only once the animation has started, so Update waits through the glow delay.
        /// </summary>
        private bool _hasPlayedExchangeToolAnim;

        public void LaunchExchangeTool(Chess oldChessObject, PropsInfo propsInfo, ExchangeToolOnEffect exchangeToolOnEffect, ExchangeToolOverEffect exchangeToolOverEffect)
        {
            _exchangeToolOnEffect = exchangeToolOnEffect;
            _exchangeToolOverEffect = exchangeToolOverEffect;
            if (_exchangeToolOnEffect != null)
            {
                _exchangeToolOnEffect(this.transform.position);
            }
            oldChess.GetComponent<UnityEngine.UI.Image>().sprite 
                = GameResourceConfig.Instance.GetChessRenderSprite(oldChessObject.chessType, oldChessObject.chessEffect, oldChessObject.chessColor);
            // The new sprite follows the prop's effect. TNT, row and column keep the old piece's
            // type and colour but take a new effect, while ElimAnyColor uses the prop's own
            // sprite. Any other effect type leaves newChess's sprite unchanged.
            if (propsInfo.effectType == PropsEffectType.TNT)
            {
                newChess.GetComponent<UnityEngine.UI.Image>().sprite 
                    = GameResourceConfig.Instance.GetChessRenderSprite(oldChessObject.chessType, ChessEffect.TNT, oldChessObject.chessColor);
            }
            else if (propsInfo.effectType == PropsEffectType.ElimAnyColor)
            {
                newChess.GetComponent<UnityEngine.UI.Image>().sprite = GameResourceConfig.Instance.GetPropsSprite(propsInfo.propsId, true);
            }
            else if (propsInfo.effectType == PropsEffectType.ElimRow)
            {
                newChess.GetComponent<UnityEngine.UI.Image>().sprite
                    = GameResourceConfig.Instance.GetChessRenderSprite(oldChessObject.chessType, ChessEffect.RowElim, oldChessObject.chessColor);
            }
            else if (propsInfo.effectType == PropsEffectType.ElimColumn)
            {
                newChess.GetComponent<UnityEngine.UI.Image>().sprite
                    = GameResourceConfig.Instance.GetChessRenderSprite(oldChessObject.chessType, ChessEffect.ColumnElim, oldChessObject.chessColor);
            }
            // The glow is a separate object, kept in _glow so the coroutine can remove it later.
            _glow = (GameObject)Instantiate(targetGlowOncePrefab, this.transform.position, Quaternion.identity);
            StartCoroutine(ShowExchangeTool());
        }

        private IEnumerator ShowExchangeTool()
        {
            yield return new WaitForSeconds(0.5f);
            Destroy(_glow);
            oldChess.SetActive(false);
            this.GetComponent<Animation>().Play(ShowExchangeToolAnim);
            _hasPlayedExchangeToolAnim = true;
        }

        private void Update()
        {
            if (!(this.GetComponent<Animation>().isPlaying) && _hasPlayedExchangeToolAnim)
            {
                if (_exchangeToolOverEffect != null)
                {
                    _exchangeToolOverEffect(this.transform.position);
                }
                // The flag is not cleared here, because Destroy ends the object and its Update
                // before the callback could run again.
                Destroy(this.gameObject);
            }
        }
    }
}
