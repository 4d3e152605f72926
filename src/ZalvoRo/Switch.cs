/*
 * Animates a swap of two board pieces picked by two successive LaunchSwitch calls. The first call
 * shows a copy of the first piece with a glow and fires the switch effect with true. The second
 * call, unless it hits the same position, shows the second copy, removes the glow, fires the
 * effect with false and starts the swap. Update then eases both copies into each other's place,
 * calls the over effect, and destroys this object. GameController.Instance.InProcessing stays true
 * from the second call until the swap ends or is cancelled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
    public class Switch : MonoBehaviour
    {
        private SwitchEffect _switchEffect;
        private SwitchOverEffect _switchOverEffect;

        public GameObject firstChess;
        public GameObject firstChessBombTimer;
        public GameObject firstChessTimer;
        public GameObject firstChessCount;
        public GameObject secondChess;
        public GameObject secondChessBombTimer;
        public GameObject secondChessTimer;
        public GameObject secondChessCount;

        private Vector3 _firstChessPosition;
        private Vector3 _secondChessPosition;

        public GameObject targetGlowPrefab;
        [HideInInspector] public GameObject _glow;

        /// <summary>
        /// True from the second recorded piece until both copies arrive; while set, further record
        /// calls return at once.
        /// </summary>
        private bool _willBeginSwitching;

        private Vector3 _switchFirstVelocity;
        private Vector3 _switchSecondVelocity;

        /// <summary>
        /// Tracks which tap comes next: false waits for the first piece, true for the second.
        /// </summary>
        private bool _hasBeganRecorded;

        public void LaunchSwitch(Chess chessObject, SwitchEffect switchEffect, SwitchOverEffect switchOverEffect)
        {
            if (!_hasBeganRecorded)
            {
                RecordFirstChessAndGlow(chessObject, switchEffect);
            }
            else
            {
                RecordSecondChessAndSwitch(chessObject, switchEffect);
            }

            // Stored on every call, even when the record step returned early, so the handler from
            // the latest call is the one Update invokes.
            _switchOverEffect = switchOverEffect;
        }

        private void RecordFirstChessAndGlow(Chess firstChessObject, SwitchEffect switchEffect)
        {
            if (_willBeginSwitching)
            {
                return;
            }
            _switchEffect = switchEffect;
            
            _hasBeganRecorded = true;

            _firstChessPosition = firstChessObject.transform.position;
            firstChess.transform.position = firstChessObject.transform.position;
            // Timer pieces hide the plain image and show the bomb timer parts, with the remaining
            // time as text.
            if (firstChessObject.chessType == ChessType.Timer)
            {
                firstChess.GetComponent<Image>().enabled = false;
                firstChessBombTimer.SetActive(true);
                firstChessTimer.GetComponent<Image>().sprite =
                    GameResourceConfig.Instance.GetChessRenderSprite(firstChessObject.chessType,
                        firstChessObject.chessEffect, firstChessObject.chessColor);
                firstChessCount.GetComponent<Text>().text = firstChessObject.RetrieveRemainTime().ToString();
            }
            else
            {
                firstChess.GetComponent<Image>().sprite =
                    GameResourceConfig.Instance.GetChessRenderSprite(firstChessObject.chessType,
                        firstChessObject.chessEffect, firstChessObject.chessColor);
            }
            firstChess.SetActive(true);
            // The glow marks the first piece until the second record call destroys it.
            _glow = Instantiate(targetGlowPrefab, firstChessObject.transform.position, Quaternion.identity);
            if (_switchEffect != null)
            {
                _switchEffect(firstChessObject.transform.position, true);
            }
        }

        private void RecordSecondChessAndSwitch(Chess secondChessObject, SwitchEffect switchEffect)
        {
            if (_willBeginSwitching)
            {
                return;
            }
            // Set before the same-position check; the cancel path clears it, and otherwise it
            // stays set until Update completes the swap.
            GameController.Instance.InProcessing = true;
            _switchEffect = switchEffect;            
            
            _hasBeganRecorded = false;

            _secondChessPosition = secondChessObject.transform.position;

            // Picking the first piece again cancels: the glow and this whole object are destroyed,
            // so no swap happens.
            if (_firstChessPosition == _secondChessPosition)
            {
                GameController.Instance.InProcessing = false;
                Destroy(_glow);
                Destroy(gameObject);
                return;
            }

            secondChess.transform.position = secondChessObject.transform.position;
            if (secondChessObject.chessType == ChessType.Timer)
            {
                secondChess.GetComponent<Image>().enabled = false;
                secondChessBombTimer.SetActive(true);
                secondChessTimer.GetComponent<Image>().sprite =
                    GameResourceConfig.Instance.GetChessRenderSprite(secondChessObject.chessType,
                        secondChessObject.chessEffect, secondChessObject.chessColor);
                secondChessCount.GetComponent<Text>().text = secondChessObject.RetrieveRemainTime().ToString();
            }
            else
            {
                secondChess.GetComponent<Image>().sprite =
                    GameResourceConfig.Instance.GetChessRenderSprite(secondChessObject.chessType,
                        secondChessObject.chessEffect, secondChessObject.chessColor);
            }
            secondChess.SetActive(true);
            Destroy(_glow);
            if (_switchEffect != null)
            {
                _switchEffect(secondChessObject.transform.position, false);
            }
            _willBeginSwitching = true;
        }

        private void Update()
        {
            if (_willBeginSwitching)
            {
                // SmoothDamp with a 0.2 second smooth time eases each copy toward the other's
                // start, and the ref velocity fields carry over from frame to frame.
                firstChess.transform.position = Vector3.SmoothDamp(firstChess.transform.position, _secondChessPosition,
                    ref _switchFirstVelocity, 0.2f);
                secondChess.transform.position = Vector3.SmoothDamp(secondChess.transform.position, _firstChessPosition,
                    ref _switchSecondVelocity, 0.2f);
                // Arrival tolerance is 0.005 units per axis and z is ignored; for example, x off
                // by 0.004 and y off by 0.001 counts as finished.
                float joker = 0.005f;
                bool firstFinished = Mathf.Abs(firstChess.transform.position.x - _secondChessPosition.x) < joker &&
                                     Mathf.Abs(firstChess.transform.position.y - _secondChessPosition.y) < joker;
                bool secondFinished = Mathf.Abs(secondChess.transform.position.x - _firstChessPosition.x) < joker &&
                                      Mathf.Abs(secondChess.transform.position.y - _firstChessPosition.y) < joker;
                if (firstFinished && secondFinished)
                {
                    // Snaps to the exact targets so no offset from the eased approach remains.
                    firstChess.transform.position = _secondChessPosition;
                    secondChess.transform.position = _firstChessPosition;
                    _willBeginSwitching = false;
                    if (_switchOverEffect != null)
                    {
                        _switchOverEffect(_firstChessPosition, _secondChessPosition);
                    }
                    // The swap ends with the flag cleared and this object destroyed, so each swap
                    // uses a fresh Switch instance.
                    GameController.Instance.InProcessing = false;
                    Destroy(gameObject);
                }
            }
        }
    }
}
