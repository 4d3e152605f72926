/*
 * Shows a prop icon that waits one second, glides toward a target for one second, then runs the
 * finish callback and removes itself. LaunchAdd5Step sets the target, the callback and the sprite,
 * then starts the coroutine. The coroutine turns on a flag that Update reads each frame to move
 * the icon.
 */
using UnityEngine;
namespace ZalvoRo
{
    // 加五步或锤子道具图标飞向目标位置的动效
    public class Add5Step : MonoBehaviour
    {
        public GameObject add5StepIcon;

        private Add5StepOverEffect _add5StepOverEffect;
        /// <summary>
        /// _velocity is the running velocity that SmoothDamp needs kept from one frame to the next.
        /// </summary>
        private Vector3 _endPosition, _velocity;
        private bool _willBeginMoving;


        public void LaunchAdd5Step(Vector3 endPosition, Add5StepOverEffect add5StepOverEffect, bool isAdd5)
        {
            _endPosition = endPosition;
            _add5StepOverEffect = add5StepOverEffect;

            if (isAdd5)
            {
                add5StepIcon.GetComponent<UnityEngine.UI.Image>().sprite 
                    = GameResourceConfig.Instance.GetPropsSprite(2, true);
            }
            else
            {
                add5StepIcon.GetComponent<UnityEngine.UI.Image>().sprite
                    = GameResourceConfig.Instance.GetPropsSprite(8, true);
            }
           
            StartCoroutine(ActivateAdd5StepEffect());
        }

        private System.Collections.IEnumerator ActivateAdd5StepEffect()
        {
            yield return new WaitForSeconds(1f);
            _willBeginMoving = true;
            yield return new WaitForSeconds(1f);
            _add5StepOverEffect();
            Destroy(this.gameObject);
        }

        private void Update()
        {
            if (_willBeginMoving)
            {
                // SmoothDamp with a 0.3 s smooth time eases the icon toward the target and slows
                // it as it gets close.
                add5StepIcon.transform.position = Vector3.SmoothDamp(add5StepIcon.transform.position, _endPosition, ref _velocity, 0.3f);
            }
        }
    }
}
