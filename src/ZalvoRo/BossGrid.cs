/*
 * Draws one cell of the boss's footprint. SetPos asks GridManager which border sides apply to
 * (col,row), then shows, rotates and places either a corner piece or a straight line piece. Up and
 * Down are tested before Left and Right, so Up or Down combined with Left or Right gives a corner.
 * Left or Right alone gives a vertical line. Corner cells also switch the background to the second
 * sprite.
 */
using UnityEngine;

namespace ZalvoRo
{
    public class BossGrid : MonoBehaviour
    {
        public SpriteRenderer m_BackGroundRender;
        public GameObject m_LineBorder;
        public GameObject m_CornerBorder;
        public Sprite[] m_BackGroundSprites;

        /// <summary>
        /// These are local offsets. Corners sit near the cell centre and lines sit further out
        /// along one axis.
        /// </summary>
        const float KConnerOffset = 0.038f;
        const float KLineOffset = 0.54f;
		
		void Start ()
		{
		
		}
        /// <summary>
        /// 通过设置位置来确定周围的边界类型
        /// </summary>
        /// <param name="col"></param>
        /// <param name="row"></param>
        public void SetPos(int col, int row)
        {
            GridBorderType borderType = GridManager.Instance.GetGridBorderType(col, row);
            bool drawBackGround = false;

            // Both pieces are hidden first so a grid reused for another cell keeps nothing from an
            // earlier call.
            m_LineBorder.SetActive(false);
            m_CornerBorder.SetActive(false);

            // Flags are tested with a bit mask because a cell can carry several sides at once.
            if ((borderType & GridBorderType.Up) == GridBorderType.Up)
            {
                // If Up carries both Left and Right, only the left corner is shown because Left is
                // tested first.
                if ((borderType & GridBorderType.Left) == GridBorderType.Left)
                {
                    drawBackGround = true;
                    m_CornerBorder.SetActive(true);
                    // Corner angles are 90 for up-left, 0 for up-right, 180 for down-left and -90
                    // for down-right. Each offset pushes the corner toward its own corner of the
                    // cell.
                    m_CornerBorder.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                    m_CornerBorder.transform.localPosition = new Vector3(-KConnerOffset, KConnerOffset, 0f);
                }
                else if ((borderType & GridBorderType.Right) == GridBorderType.Right)
                {
                    drawBackGround = true;
                    m_CornerBorder.SetActive(true);
                    m_CornerBorder.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                    m_CornerBorder.transform.localPosition = new Vector3(KConnerOffset, KConnerOffset, 0f);
                }
                else
                {
                    m_LineBorder.SetActive(true);
                    m_LineBorder.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                    // A horizontal line placed at the top. The Down branch uses the same angle
                    // with a negative offset.
                    m_LineBorder.transform.localPosition = new Vector3(0f, KLineOffset, 0f);
                }
            }
            else if ((borderType & GridBorderType.Down) == GridBorderType.Down)
            {
                if ((borderType & GridBorderType.Left) == GridBorderType.Left)
                {
                    drawBackGround = true;
                    m_CornerBorder.SetActive(true);
                    m_CornerBorder.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
                    m_CornerBorder.transform.localPosition = new Vector3(-KConnerOffset, -KConnerOffset, 0f);
                }
                else if ((borderType & GridBorderType.Right) == GridBorderType.Right)
                {
                    drawBackGround = true;
                    m_CornerBorder.SetActive(true);
                    m_CornerBorder.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                    m_CornerBorder.transform.localPosition = new Vector3(KConnerOffset, -KConnerOffset, 0f);
                }
                else
                {
                    m_LineBorder.SetActive(true);
                    m_LineBorder.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                    m_LineBorder.transform.localPosition = new Vector3(0f, -KLineOffset, 0f);
                }
            }
            else if ((borderType & GridBorderType.Left) == GridBorderType.Left)
            {
                m_LineBorder.SetActive(true);
                // Left and Right lines are rotated 90 degrees so they stand vertical.
                m_LineBorder.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                m_LineBorder.transform.localPosition = new Vector3(-KLineOffset, 0f, 0f);
            }
            else if ((borderType & GridBorderType.Right) == GridBorderType.Right)
            {
                m_LineBorder.SetActive(true);
                m_LineBorder.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                m_LineBorder.transform.localPosition = new Vector3(KLineOffset, 0f, 0f);
            }

            // Index 1 is for corner cells and 0 for every other cell, so the array needs at least
            // two sprites.
            if (drawBackGround)
                m_BackGroundRender.sprite = m_BackGroundSprites[1];
            else
                m_BackGroundRender.sprite = m_BackGroundSprites[0];
        }
    }
}
