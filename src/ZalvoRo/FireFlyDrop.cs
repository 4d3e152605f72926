/*
 * Plays one drop animation for a firefly obstacle and destroys itself when that animation ends.
 * The obstacle level picks the drop: quadruple uses the first, triple the second and double the
 * third.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ZalvoRo
{
    // 萤火虫下滴血的效果
    public class FireFlyDrop : MonoBehaviour
    {
        public GameObject firstDrop;
        public GameObject secondDrop;
        public GameObject thirdDrop;

        /// <summary>
        /// Each flag marks which drop was started, so Update only polls that drop's Animation.
        /// </summary>
        private bool isFirstDropActive;
        private bool isSecondDropActive;
        private bool isThirdDropActive;

        public void LaunchFireFlyDrop(GridObstacleType fireFlyDropType)
        {
            switch (fireFlyDropType)
            {
                case GridObstacleType.QuadrupleFireFly:
                    firstDrop.SetActive(true);
                    isFirstDropActive = true;
                    return;
                case GridObstacleType.TripleFireFly:
                    secondDrop.SetActive(true);
                    isSecondDropActive = true;
                    return;
                case GridObstacleType.DoubleFireFly:
                    thirdDrop.SetActive(true);
                    isThirdDropActive = true;
                    return;
                // Any other type activates nothing and sets no flag, so Update never destroys the
                // object.
                default:
                    return;
            }
        }

        private void Update()
        {
            // Destroy runs once the active drop's animation is no longer playing.
            if (isFirstDropActive && !(firstDrop.GetComponent<Animation>().isPlaying))
            {
                Destroy(this.gameObject);
            }
            if (isSecondDropActive && !(secondDrop.GetComponent<Animation>().isPlaying))
            {
                Destroy(this.gameObject);
            }
            if (isThirdDropActive && !(thirdDrop.GetComponent<Animation>().isPlaying))
            {
                Destroy(this.gameObject);
            }
        }
    }
}
