/*
 * Gives a UI button a squash-and-stretch scale animation. While idle it swings without end between
 * two slightly squashed scales. OnPointerClick switches to a faster bounce whose swing shrinks
 * each time, until the scale settles back at 1. The boolean flags form a small state machine that
 * Update reads, and OnPointerBack returns it to the idle branch.
 */
using UnityEngine;
namespace ZalvoRo
{
    // 点击按钮后的动效
    public class ButtonEffect : MonoBehaviour
    {
        private bool _isPointerIdle = true;
        /// <summary>
        /// Together with _shouldBecomeMin, this picks which scale Update eases toward. When both
        /// are false the click bounce is over.
        /// </summary>
        private bool _shouldBecomeMax = true;

        private Vector3 _pointerIdleMinVelocity;
        private Vector3 _pointerIdleMaxVelocity;

        private Vector3 _pointerClickMinVelocity;
        private Vector3 _pointerClickMaxVelocity;

        private Vector3 _minLocalScale_idle = new Vector3(0.98f, 1.02f, 1f);
        private Vector3 _maxLocalScale_idle = new Vector3(1.02f, 0.98f, 1f);
        private Vector3 _normalLocalScale = new Vector3(1f, 1f, 1f);
        private bool _shouldBecomeMin;

        /// <summary>
        /// Current x and y extremes of the click bounce. Update narrows them by 0.05 per swing, and
        /// ResetButtonEffect restores them.
        /// </summary>
        private float _largeScaleRef = 1.1f;
        private float _smallScaleRef = 0.9f;

        private Vector3 _minLocalScale_click;
        private Vector3 _maxLocalScale_click;

        /// <summary>
        /// True while a click bounce runs, so repeated clicks are ignored until it finishes.
        /// </summary>
        private bool _isButtonEffectEnabled;

        private void Start()
        {
            _minLocalScale_click = new Vector3(_smallScaleRef, _largeScaleRef, 1f);
            _maxLocalScale_click = new Vector3(_largeScaleRef, _smallScaleRef, 1f);
        }

        /// <summary>
        /// Sets the first swing to aim at the wide scale and restores the full 1.1/0.9 bounce
        /// range.
        /// </summary>
        public void ResetButtonEffect()
        {
            _isPointerIdle = true;
            _shouldBecomeMin = false;
            _shouldBecomeMax = true;
            _largeScaleRef = 1.1f;
            _smallScaleRef = 0.9f;
        }

        private void Update()
        {
            if (_isPointerIdle)
            {
                if (_shouldBecomeMin)
                {
                    this.GetComponent<RectTransform>().localScale = Vector3.SmoothDamp(this.GetComponent<RectTransform>().localScale, _minLocalScale_idle, ref _pointerIdleMinVelocity, 0.2f);
                    // The direction flips once x is within 0.001 of the target, so the idle swing
                    // never stops on its own.
                    if (Mathf.Abs(this.GetComponent<RectTransform>().localScale.x - _minLocalScale_idle.x) < 0.001)
                    {
                        _shouldBecomeMax = true;
                        _shouldBecomeMin = false;
                    }
                }
                if (_shouldBecomeMax)
                {
                    this.GetComponent<RectTransform>().localScale = Vector3.SmoothDamp(this.GetComponent<RectTransform>().localScale, _maxLocalScale_idle, ref _pointerIdleMaxVelocity, 0.2f);
                    if (Mathf.Abs(this.GetComponent<RectTransform>().localScale.x - _maxLocalScale_idle.x) < 0.001)
                    {
                        _shouldBecomeMax = false;
                        _shouldBecomeMin = true;
                    }
                }
            }
            else
            {
                if (_shouldBecomeMin)
                {
                    _minLocalScale_click = new Vector3(_smallScaleRef, _largeScaleRef, 1f);
                    // A 0.01 s smooth time makes the click swings much faster than the 0.2 s idle
                    // swings.
                    this.GetComponent<RectTransform>().localScale = Vector3.SmoothDamp(this.GetComponent<RectTransform>().localScale, _minLocalScale_click, ref _pointerClickMinVelocity, 0.01f);
                    if (Mathf.Abs(this.GetComponent<RectTransform>().localScale.x - _smallScaleRef) < 0.001f)
                    {
                        // Each finished narrow swing raises the small extreme by 0.05. Once it
                        // reaches 1 there is nothing left to bounce, so both flags clear.
                        _smallScaleRef += 0.05f;
                        if (_smallScaleRef >= 1f)
                        {
                            _shouldBecomeMax = false;
                            _shouldBecomeMin = false;
                        }
                        else
                        {
                            _shouldBecomeMax = true;
                            _shouldBecomeMin = false;
                        }
                    }
                }
                if (_shouldBecomeMax)
                {
                    _maxLocalScale_click = new Vector3(_largeScaleRef, _smallScaleRef, 1f);
                    this.GetComponent<RectTransform>().localScale = Vector3.SmoothDamp(this.GetComponent<RectTransform>().localScale, _maxLocalScale_click, ref _pointerClickMaxVelocity, 0.01f);
                    if (Mathf.Abs(this.GetComponent<RectTransform>().localScale.x - _largeScaleRef) < 0.001f)
                    {
                        // Example from a reset: the first wide swing goes to (1.1, 0.9) and large
                        // drops to 1.05. The narrow swing goes to (0.9, 1.05) and small rises to
                        // 0.95. The next wide swing goes to (1.05, 0.95) and large drops to about
                        // 1.0, and the bounce ends once a reference reaches 1.
                        _largeScaleRef -= 0.05f;
                        if (_largeScaleRef <= 1f)
                        {
                            _shouldBecomeMax = false;
                            _shouldBecomeMin = false;
                        }
                        else
                        {
                            _shouldBecomeMax = false;
                            _shouldBecomeMin = true;
                        }
                    }
                }
                // With both flags clear the bounce is done: the scale snaps back to 1 and clicks
                // are accepted again. The pointer stays in click mode until OnPointerBack is
                // called.
                if ((!_shouldBecomeMax) && (!_shouldBecomeMin))
                {
                    _isButtonEffectEnabled = false;
                    this.GetComponent<RectTransform>().localScale = _normalLocalScale;
                }
            }
        }

        public void OnPointerClick()
        {
            if (_isButtonEffectEnabled)
            {
                return;
            }
            _isButtonEffectEnabled = true;
            // Starts each bounce from the normal scale rather than from wherever the idle swing
            // left it.
            this.GetComponent<RectTransform>().localScale = _normalLocalScale;
            ResetButtonEffect();
            _isPointerIdle = false;
        }

        public void OnPointerBack()
        {
            _isPointerIdle = true;
        }
    }
}
