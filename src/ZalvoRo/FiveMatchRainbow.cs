/*
 * Runs a callback after a fixed delay and then removes the rainbow effect. Activation only stores
 * the callback and sets a flag. The next Update clears the flag and starts a coroutine that waits
 * 0.8 s, invokes the callback if one was given, waits 1 s more and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
	// 触发皆萃彩虹动效
	public class FiveMatchRainbow : MonoBehaviour 
	{
		private  FiveMatchRainbowOverEffect _fiveMatchRainbowOverEffect;   // 动效结束响应
		private  bool isFiveMatchRainbowAnimActive;   // 动效是否已经启动


		// 激活动效
		public void ActivateFiveMatchRainbowAnim(FiveMatchRainbowOverEffect fiveMatchRainbowOverEffect)
		{
			_fiveMatchRainbowOverEffect = fiveMatchRainbowOverEffect;
			isFiveMatchRainbowAnimActive = true;
		}


		void Update()
		{
			if(isFiveMatchRainbowAnimActive)
			{
				// The flag is cleared first, so each activation starts the coroutine exactly once.
				isFiveMatchRainbowAnimActive = false;
				// 播放动效
				StartCoroutine(EnableFiveMatchRainbowOverEffect());
			}
		}


		// 动效
		IEnumerator EnableFiveMatchRainbowOverEffect()
		{
			yield return new WaitForSeconds(0.8f);
			// 回调
			if(_fiveMatchRainbowOverEffect != null) 
			{
				_fiveMatchRainbowOverEffect();
			}
			// 延迟1s销毁
			yield return new WaitForSeconds(1.0f);
			Destroy(gameObject);
		}
	}
}
