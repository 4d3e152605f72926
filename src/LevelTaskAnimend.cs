/*
 * Forwards DialogAnimatorEnd to LevelTaskTipUI when an instance exists.
 */
using ZalvoRo;
using UnityEngine;

public class LevelTaskAnimend : MonoBehaviour
{

	public void DialogAnimatorEnd()
	{
		if (LevelTaskTipUI.Instance != null)
		{
			LevelTaskTipUI.Instance.DialogAnimatorEnd();
		}
	
	}
}
