/*
 * Drives the boss's visuals: four BossGrid cells covering its footprint, a health slider with
 * percentage text placed below it on the canvas, and four pose objects, one visible at a time.
 * Pose setters switch objects and schedule a timed return to the pant pose through coroutines.
 * Once disappearance starts, a flag blocks every later pose change. The progress set by
 * UpdateBloodProgress decides whether a hit ends the boss, so it must be updated before
 * SetBossGetBeaten.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace ZalvoRo
{
    public class BossUI : MonoBehaviour
    {
        public GameObject m_BossPant;
        public GameObject m_BossGetBeaten;
        public GameObject m_BossThrowCake;
        public GameObject m_BossDisappear;

        public BossGrid m_TopLeft;
        public BossGrid m_TopRight;
        public BossGrid m_BottomLeft;
        public BossGrid m_BottomRight;

        public Slider m_BloodSlider;
        public Text m_ProgressText;

        public Canvas m_Canvas;
        public Camera m_Camera;

        float mProgress = 0f;
        bool mStarted = false;
        bool hasBossGotBeaten = false;
        bool hasBossDisappeared = false;

        // Use this for initialization
        void Start()
        {
            if (!mStarted)
            {
                mStarted = true;
                // Initial setup applies the current progress, positions the slider and shows the
                // pant pose.
                UpdateBloodProgress(mProgress);
                UpdatePosition();
                SetBossPant();
            }
        }
        /// <summary>
        /// 通过位置确定boss需要占用的格子
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetBossPos(float x, float y)
        {
            // For x=2.5 and y=3.5 the cells are (2,4), (3,4), (2,3) and (3,3). For whole numbers
            // Floor and Ceil agree, so all four grids get the same cell.
            m_TopLeft.SetPos(Mathf.FloorToInt(x), Mathf.CeilToInt(y));
            m_TopRight.SetPos(Mathf.CeilToInt(x), Mathf.CeilToInt(y));
            m_BottomLeft.SetPos(Mathf.FloorToInt(x), Mathf.FloorToInt(y));
            m_BottomRight.SetPos(Mathf.CeilToInt(x), Mathf.FloorToInt(y));
        }
        /// <summary>
        /// 更新boss血量进度条
        /// </summary>
        /// <param name="progress"></param>
        public void UpdateBloodProgress(float progress)
        {
            // Negative values clamp to 0, but values above 1 are not clamped. For example, 0.456
            // shows as "46%".
            if (progress <= 0f)
                progress = 0f;
            mProgress = progress;
            m_BloodSlider.value = progress;
            m_ProgressText.text = string.Format("{0}%", Mathf.RoundToInt(progress * 100));
        }
        /// <summary>
        /// 屏幕转到画布的位置
        /// </summary>
        public void UpdatePosition()
        {
            // The boss position is projected to screen space with the main camera, re-projected at
            // the canvas plane distance through m_Camera, and then mapped into the canvas's local
            // space. The slider is placed 130 units below that point.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
            screenPos = new Vector3(screenPos.x, screenPos.y, m_Canvas.planeDistance);
            Vector3 v3 = m_Camera.ScreenToWorldPoint(screenPos);
            Vector3 pos = m_Canvas.transform.worldToLocalMatrix.MultiplyPoint(v3);
            m_BloodSlider.transform.localPosition = new Vector3(pos.x, pos.y - 130, pos.z);
        }

        public void SetBossPant()
        {
            if (hasBossDisappeared)
                return;
            m_BossPant.SetActive(true);
            m_BossGetBeaten.SetActive(false);
            m_BossThrowCake.SetActive(false);
            m_BossDisappear.SetActive(false);
        }

        public void SetBossGetBeaten()
        {
            if (hasBossDisappeared)
                return;
            // Cancels any pending ResetBossPant so an older timer cannot return to pant partway
            // through this hit.
            StopAllCoroutines();
            if (hasBossGotBeaten)
            {
                // A repeat hit replays the "again" clip only when no clip is playing, and it does
                // not toggle the pose objects.
                if (!m_BossGetBeaten.GetComponent<Animation>().isPlaying)
                    m_BossGetBeaten.GetComponent<Animation>().Play("BossGetBeatenAgainAnimation");
            }
            else
            {
                hasBossGotBeaten = true;

                m_BossPant.SetActive(false);
                m_BossGetBeaten.SetActive(true);
                m_BossThrowCake.SetActive(false);
                m_BossDisappear.SetActive(false);
                m_BossGetBeaten.GetComponent<Animation>().Play("BossGetBeatenAnimation");
            }

            // Only exactly 0 progress, which negatives are clamped to, starts the disappear path.
            // Otherwise pant returns after one second.
            if (mProgress == 0f) SetBossDisappear();
            else StartCoroutine(ResetBossPant(1f));
        }

        public void SetBossThrowCake()
        {
            if (hasBossDisappeared)
                return;
            m_BossPant.SetActive(false);
            m_BossGetBeaten.SetActive(false);
            m_BossThrowCake.SetActive(true);
            m_BossDisappear.SetActive(false);

            StartCoroutine(ResetBossPant(1.2f));
        }

        public void SetBossDisappear()
        {
            if (hasBossDisappeared)
                return;
            // The flag is set before the one-second wait, so pose calls made during the wait are
            // already ignored.
            hasBossDisappeared = true;
            StartCoroutine(BossDisappear());
        }

        IEnumerator BossDisappear()
        {
            yield return new WaitForSeconds(1f);
            m_BossPant.SetActive(false);
            m_BossGetBeaten.SetActive(false);
            m_BossThrowCake.SetActive(false);
            m_BossDisappear.SetActive(true);
        }

        IEnumerator ResetBossPant(float period)
        {
            yield return new WaitForSeconds(period);
            // Clearing this flag makes the next hit play the first beaten clip again.
            hasBossGotBeaten = false;
            SetBossPant();
        }
    }
}
