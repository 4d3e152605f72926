/*
 * Moves a spawned pectin piece toward an end position and reports its arrival through a callback.
 * After a launch, Update eases the object with SmoothDamp until it is within 0.001 on both x and
 * y, then snaps it there. A coroutine runs the callback and destroys the object half a second
 * later. ExplodePectinPiece swaps the piece for a bubble particle effect, and Update destroys the
 * object once that effect has stopped.
 */
using System.Collections;
using UnityEngine;

namespace ZalvoRo
{
    public class PectinPiece : MonoBehaviour
    {
        PectinPieceOverEffect _pectinPieceOverEffect = null;

        Vector3 _endPosition = Vector3.zero;
        bool _hasCreatedPectinPiece = false;

        Vector3 _velocity;
        public GameObject piece;
        public GameObject bubble;

        bool _willDestroyPectin;

        void Start()
        {
            piece.SetActive(true);
            bubble.SetActive(false);
        }

        public void LaunchPectinPieceWithEndPosition(Vector3 endPosition,bool willMove, PectinPieceOverEffect pectinPieceOverEffect)
        {
            _endPosition = endPosition;
            _pectinPieceOverEffect = pectinPieceOverEffect;

            if(willMove == true)
            {
                _hasCreatedPectinPiece = true;
            }
            else
            {
                // Without movement, the callback runs synchronously inside the launch call before
                // the object is destroyed, so it must be non-null on this path.
                _pectinPieceOverEffect();
                Destroy(gameObject);
            }
        }

        void Update()
        {
            if (_hasCreatedPectinPiece == true)
            {
                transform.position = Vector3.SmoothDamp(transform.position, _endPosition, ref _velocity, 0.05f);

                if (Mathf.Abs(transform.position.y - _endPosition.y) < 0.001f)
                {
                    if (Mathf.Abs(transform.position.x - _endPosition.x) < 0.001f)
                    {
                        // Snapping removes the small leftover offset. Clearing the flag stops
                        // further SmoothDamp steps and prevents a second coroutine from starting.
                        transform.position = _endPosition;
                        _hasCreatedPectinPiece = false;

                        StartCoroutine(DestroyPectinPiece());
                    }
                }
            }

            //destroy this pectin piece when hit cell
            if (_willDestroyPectin == true)
            {
                if (bubble.GetComponent<ParticleSystem>().isStopped)
                {
                    _willDestroyPectin = false;
                    Destroy(gameObject);
                }
            }
        }

        IEnumerator DestroyPectinPiece()
        {
            yield return new WaitForSeconds(0.5f);

            _pectinPieceOverEffect();
            Destroy(gameObject);
        }

        public void ExplodePectinPiece()
        {
            piece.SetActive(false);
            bubble.SetActive(true);

            //can destroy this pectin piece
            _willDestroyPectin = true;
        }
    }
}
