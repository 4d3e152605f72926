using UnityEngine;
using ZalvoRo;

public class BossSound : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Public wrappers around SoundControl so animation events or UnityEvents can trigger the
    /// sounds.
    /// </summary>
    public void PlayHitBossSound()
    {
        SoundControl.Instance.PlayHitBoss();
    }

    public void PlayBeatBossSound()
    {
        SoundControl.Instance.PlayBeatBoss();
    }
}
