/*
 * Spawns pectin pieces from a prefab and gives each one its end position and completion callback.
 * The visible route plays the maker's shake animation, waits 0.2 seconds, then spawns the piece at
 * the maker's own position. The invisible route spawns the piece immediately at a given start
 * position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
    public class PectinMaker : MonoBehaviour
    {
        public GameObject pectinPiecePrefab;
        public GameObject pectinMakerContent;

        public void LaunchPectinPieceWithVisiblePectinMaker(Vector3 endPosition, PectinPieceOverEffect pectinPieceOverEffect)
        {
            StartCoroutine(LaunchPectinPieceAfterShakingPectinMaker(endPosition, pectinPieceOverEffect));
        }

        IEnumerator LaunchPectinPieceAfterShakingPectinMaker(Vector3 endPosition, PectinPieceOverEffect pectinPieceOverEffect)
        {
            //shake
            pectinMakerContent.GetComponent<Animation>().Play();

            //wait for shaking over
            yield return new WaitForSeconds(0.2f);

            //launch pectinPiece
            GameObject pectinPiece = Instantiate(pectinPiecePrefab, transform.position, Quaternion.identity) as GameObject;
            // Movement is requested here even if the maker already sits at the end position.
            pectinPiece.GetComponent<PectinPiece>().LaunchPectinPieceWithEndPosition(endPosition,true, pectinPieceOverEffect);
        }

        public void LaunchPectinPieceWithInvisiblePectinMaker(Vector3 startPosition, Vector3 endPosition,PectinPieceOverEffect pectinPieceOverEffect)
        {
            GameObject pectinPiece = Instantiate(pectinPiecePrefab, startPosition, Quaternion.identity) as GameObject;
            // When start and end coincide, the piece is told not to move. PectinPiece then runs
            // the callback and destroys itself at once instead of travelling.
            if (startPosition == endPosition)
            {
                pectinPiece.GetComponent<PectinPiece>().LaunchPectinPieceWithEndPosition(endPosition, false, pectinPieceOverEffect);
            }
            else
            {
                pectinPiece.GetComponent<PectinPiece>().LaunchPectinPieceWithEndPosition(endPosition, true, pectinPieceOverEffect);
            }
        }
    }
}
