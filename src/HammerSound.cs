using UnityEngine;

public class HammerSound : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// 播放锤子声音
	/// </summary>
	public void PlayHammerSound()
	{
		// Called by name from an animation event, so renaming this method breaks the event.
		ZalvoRo.SoundControl.Instance.PlayHammer();
	}
}
