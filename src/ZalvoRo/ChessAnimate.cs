/*
 * Drives the visual motion of a single chess piece, using DOTween for short moves, rotations and
 * their chaining, and the legacy Animation component for named clips. PlayDropAnimation is a
 * coroutine that walks a piece down a list of grid points, alternating straight falls, one-step
 * diagonal slides and re-entries from above. It recurses on the rest of the path and invokes
 * onFinished only after the whole path has been covered. Every method relies on the transform,
 * Animation and Chess references cached in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace ZalvoRo
{
    public class ChessAnimate : MonoBehaviour
    {
        public GameObject m_ChessScoreFab;
        private const float DefaultSpeed = 12f;

        private List<Vector2> dropPath;

        private Transform mTransform;
        private Animation mAnimation;
        private Chess mChess;

        private float mSpeed;

        public GameObject specialElimAnimObject;

        /// <summary>
        /// Caches components once so the per-frame drop loop and the tween callbacks avoid repeated
        /// lookups.
        /// </summary>
        void Awake()
        {
            mTransform = transform;
            mAnimation = GetComponent<Animation> ();
            mChess = GetComponent<Chess> ();
        }
        public void MoveTo(Vector3 newPos)
        {
            mTransform.DOLocalMove (newPos, 0.25f);
        }
        public void StopAnimation()
        {
            mAnimation.Stop ();
            mTransform.localScale = new Vector3 (1f, 1f, 1f);
        }
        public void PlayClickAnimation()
        {
            mAnimation.Play ("ChessClickAnimation");
        }
        public void PlayElimAnimation()
        {
            mAnimation.Play ("ChessElimAnimation");
        }
        /// <summary>
        /// Chains two 0.25 s tweens, out to movePos and then back to oldPos, so the piece bounces
        /// back from a move. Both targets get z = 0.
        /// </summary>
        public void PlayBackAnimation(Vector2 movePos, Vector2 oldPos)
        {
            mTransform.DOLocalMove (new Vector3 (movePos.x, movePos.y), 0.25f).OnComplete(()=>{    
                mTransform.DOLocalMove (new Vector3 (oldPos.x, oldPos.y), 0.25f);
            });
        }
        /// <summary>
        /// Loops forever by restarting itself from the second tween's completion, swinging between
        /// +30° and -30°. Only StopSuggestionAnimation ends the loop.
        /// </summary>
        public void PlaySuggestionAnimation()
        {
            mTransform.DOLocalRotate (new Vector3 (0f, 0f, 30f), 0.5f).OnComplete (()=>{
                mTransform.DOLocalRotate (new Vector3 (0f, 0f, -30f), 0.5f).OnComplete(()=>{
                    PlaySuggestionAnimation();
                });
            });
        }
        public void StopSuggestionAnimation()
        {
            // DOKill removes every tween on this transform, including pending moves, not just the
            // rotation. The angles are then zeroed because the kill leaves the piece mid-swing.
            mTransform.DOKill ();
            mTransform.localEulerAngles = new Vector3 (0f, 0f, 0f);
        }
        /// <summary>
        /// Spawns the score popup as a sibling of this piece, 0.25 units above it, at z = -2 and
        /// one-tenth scale.
        /// </summary>
        public void PlayChessScoreEffect(int score)
        {
            GameObject newObject = Instantiate (m_ChessScoreFab);
            newObject.transform.parent = mTransform.parent;
            Vector3 newPos = new Vector3(mTransform.localPosition.x, mTransform.localPosition.y + 0.25f, -2f);
            newObject.transform.localPosition = newPos;
            newObject.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
            newObject.GetComponent<ChessScore> ().SetScore (score);
        }
        /// <summary>
        /// The scan takes the leading run of path points that share the piece's current x. For a
        /// piece at (2,5) with path [(2,4),(2,3),(1,2),(1,1)], the run ends at index 1. The piece
        /// falls to (2,3) and bounces, then slides diagonally to (1,2), and the remaining [(1,1)]
        /// is handled by the recursive call. If the first point already differs in x, dropIndex
        /// stays -1 and no fall happens.
        /// </summary>
        public IEnumerator PlayDropAnimation(Chess chess, List<Vector2> dropPath, VoidDelegate onFinished)
        {
            Vector2 lastPos = new Vector2 (mTransform.localPosition.x, mTransform.localPosition.y);
            int dropIndex = -1;
            for (int i = 0; i < dropPath.Count; i++)
            {
                if (dropPath [i].x != lastPos.x)
                {
                    // Setting i to Count ends the loop at the first x change, so later points with
                    // a matching x are not counted.
                    i = dropPath.Count;
                }
                else
                {
                    dropIndex = i;
                }
            }
            if (dropIndex >= 0)
            {
                Vector2 currentPos = dropPath [dropIndex];
                mSpeed = DefaultSpeed;
                // The speed grows by 0.05 each frame, so the fall accelerates. The loop stops once
                // the piece is within 0.1 above the target, and the snap below corrects the
                // overshoot. The null check stops the coroutine if the object is destroyed
                // mid-fall.
                while (mTransform != null && mTransform.localPosition.y - currentPos.y > 0.1f)
                {
                    mTransform.localPosition -= new Vector3 (0, Time.smoothDeltaTime * mSpeed);
                    mSpeed += 0.05f;
                    yield return null;
                }
                if (mAnimation != null)
                {
                    mAnimation.Play ("ChessBounceAnimation");
                }
                lastPos = currentPos;
            }
            if (mTransform != null)
            {
                mTransform.localPosition = new Vector3 (lastPos.x, lastPos.y);
                if (dropIndex + 1 < dropPath.Count)
                {
                    Vector2 nextPos = dropPath [dropIndex + 1];
                    // A step of exactly one column and one row down is animated as a
                    // constant-speed diagonal slide.
                    if (Mathf.Abs(lastPos.x - nextPos.x) == 1 && lastPos.y - nextPos.y == 1)
                    {
                        mSpeed = DefaultSpeed;
                        while (mTransform != null && mTransform.localPosition.y - nextPos.y > 0.1f)
                        {
                            // The x sign is +1 when the target lies to the left, and subtracting
                            // it moves x toward nextPos.
                            mTransform.localPosition -= new Vector3 (Time.smoothDeltaTime * mSpeed * (lastPos.x - nextPos.x > 0 ? 1 : -1), Time.smoothDeltaTime * mSpeed);
                            yield return null;
                        }
                        if (mTransform != null)
                        {
                            mTransform.localPosition = nextPos;
                        }
                    }
                    else
                    {
                        // For any other step, the piece is placed one unit above the target and
                        // falls straight in.
                        mTransform.localPosition = new Vector3 (nextPos.x, nextPos.y + 1, CommonDefine.ZPosition_Chess);
                        mSpeed = DefaultSpeed;
                        while (mTransform != null && mTransform.localPosition.y - nextPos.y > 0.1f)
                        {
                            mTransform.localPosition -= new Vector3 (0, Time.smoothDeltaTime * mSpeed);
                            yield return null;
                        }
                        if (mTransform != null)
                        {
                            mTransform.localPosition = nextPos;
                        }
                    }
                    lastPos = nextPos;
                    dropIndex++;
                }
                if (mTransform != null)
                {
                    mTransform.localPosition = new Vector3 (lastPos.x, lastPos.y);
                    if (dropIndex + 1 < dropPath.Count)
                    {
                        // Yielding the nested enumerator makes the coroutine wait for the rest of
                        // the path. onFinished therefore fires once, at the end of the deepest
                        // call, and never fires if the transform was destroyed.
                        yield return PlayDropAnimation (chess, dropPath.GetRange (dropIndex + 1, dropPath.Count - dropIndex - 1), onFinished);
                    }
                    else
                    {
                        if (onFinished != null)
                        {
                            onFinished ();
                        }
                    }
                }
            }
        }
        public void PlayGingerbreadIdleAnimation()
        {
            mAnimation.Play ("GingerbreadIdleAnimation");
        }
        public void PlayGingerbreadJumpAnimation(Vector3 newPos)
        {
            // The idle clip starts only if the piece is still a Gingerbread when the 0.25 s move
            // ends.
            mTransform.DOLocalMove (newPos, 0.25f).OnComplete (()=>{
                if(mChess.chessType == ChessType.Gingerbread){
                    PlayGingerbreadIdleAnimation();
                }
            });
            mAnimation.Play ("GingerbreadJumpAnimation");
        }
        public void PlaySpecialElimAnim()
        {
            // Does nothing when no effect object or no Animation component is present on it.
            if (specialElimAnimObject != null &&
                specialElimAnimObject.GetComponent<Animation> () != null) {
                specialElimAnimObject.GetComponent<Animation>().Play("ChessSpecialElimAnim");
            }
        }
    }
}
