/*
 * Each frame, turns its BoxCollider2D off while ChessManager has a piece at chessPosition and back
 * on when that cell is empty.
 */
using UnityEngine;

namespace ZalvoRo
{
    public class ChessInvisible : MonoBehaviour
    {
        [HideInInspector]
        public Vector2 chessPosition;
        [HideInInspector]
        public Vector2 initPosition;
        [HideInInspector]
        public Transform mTransform;
        [HideInInspector]
        public BoxCollider2D mCollider;

        private void Awake()
        {
            mTransform = transform;
            mCollider = GetComponent<BoxCollider2D>();
        }

        private void Update()
        {
            // Indexes gridChess directly, so chessPosition must lie inside the board.
            if (ChessManager.Instance.gridChess[(int)chessPosition.x, (int)chessPosition.y] != null)
            {
                mCollider.enabled = false;
            }
            else
            {
                mCollider.enabled = true;
            }
        }
    }
}
