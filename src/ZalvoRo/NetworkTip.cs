/*
 * Shows a network notice that deactivates and destroys itself 3 s after Start, or 3 s after a Show
 * call if no close is already pending.
 */
using UnityEngine;

namespace ZalvoRo {
	public class NetworkTip : MonoBehaviour
	{
		private bool mStarted;

		void Start()
		{
			if (!this.mStarted)
			{
				base.Invoke("Close", 3f);
				this.mStarted = true;
			}
		}

		void Update()
		{
		}

		public void Show()
		{
			base.gameObject.SetActive(true);
			// Schedules a close only after Start has run, and only when none is already pending,
			// so repeated calls do not stack timers.
			if (this.mStarted && !base.IsInvoking("Close"))
			{
				base.Invoke("Close", 3f);
			}
		}

		private void Close()
		{
			base.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
