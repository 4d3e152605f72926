/*
 * Runs a timed finish for an elimination effect. The activate call stores a callback and arms a
 * flag, and the next Update starts one coroutine. That coroutine calls the callback after 0.8
 * seconds and destroys the object a further second later.
 */
using System.Collections;
using UnityEngine;

namespace ZalvoRo
{
    public class PaiElimAnim : MonoBehaviour
    {
        PaiElimOverEffect _paiElimOverEffect = null;
        bool isAnimActive = false;

        public void ActivatePaiElimAnim(PaiElimOverEffect paiElimOverEffect)
        {
            _paiElimOverEffect = paiElimOverEffect;
            isAnimActive = true;
        }

        void Update()
        {
            if (isAnimActive)
            {
                // Cleared before starting, so each activation starts the coroutine only once.
                isAnimActive = false;
                StartCoroutine(EnableFiveMatchRainbowOverEffect());
            }
        }

        IEnumerator EnableFiveMatchRainbowOverEffect()
        {
            yield return new WaitForSeconds(0.8f);

            if (_paiElimOverEffect != null)
            {
                _paiElimOverEffect();
            }

            yield return new WaitForSeconds(1.0f);
            Destroy(gameObject);
        }
    }
}
