/*
 * Lights one to three score stars. Without animation it just toggles the static star objects. With
 * animation a coroutine lights each star in turn: it activates the star, plays its Animation,
 * waits 0.25 s and then starts its particles, so three stars take 0.75 s. A star count of zero or
 * less lights nothing.
 */
using System.Collections;
using UnityEngine;

public class ScoreStarUI : MonoBehaviour {

	public GameObject m_LightStar1_normal;
	public GameObject m_LightStar2_normal;
	public GameObject m_LightStar3_normal;
	public GameObject m_LightStar1_anim;
	public GameObject m_LightStar2_anim;
	public GameObject m_LightStar3_anim;

	/// <summary>
	/// Keeps the star sound to one play per component; Start resets the flag.
	/// </summary>
	private bool isPlayStatSound; 

	void Start()
	{
		this.isPlayStatSound = false;
	}

	public void SetStar(int star,bool willPlayAnim = false) 
	{
		// The instant path only activates or deactivates the normal star objects and leaves the
		// animated ones untouched.
		if (willPlayAnim == false)
		{
			ZalvoRo.CommonUtil.SetActiveSafe(m_LightStar1_normal, star >= 1);
			ZalvoRo.CommonUtil.SetActiveSafe(m_LightStar2_normal, star >= 2);
			ZalvoRo.CommonUtil.SetActiveSafe(m_LightStar3_normal, star >= 3);
		} else {
			StartCoroutine (SetStarWithInterval(star));
		}
	}

	IEnumerator SetStarWithInterval(int star)
	{
		if (star >= 1) {
			if (!isPlayStatSound) {
				// The sound plays once, on the first star, however many stars follow.
				ZalvoRo.SoundControl.Instance.PlayLevelOutsideReachStar ();
				isPlayStatSound = true;
			}
			m_LightStar1_anim.SetActive (true);
			m_LightStar1_anim.GetComponent<Animation> ().Play ();
			yield return new WaitForSeconds (0.25f);
			m_LightStar1_anim.GetComponent<ParticleSystem> ().Play ();
		}
		if (star >= 2) {
			m_LightStar2_anim.SetActive (true);
			m_LightStar2_anim.GetComponent<Animation> ().Play ();
			yield return new WaitForSeconds (0.25f);
			m_LightStar2_anim.GetComponent<ParticleSystem> ().Play ();
		}
		if (star >= 3) {
			m_LightStar3_anim.SetActive (true);
			m_LightStar3_anim.GetComponent<Animation> ().Play ();
			yield return new WaitForSeconds (0.25f);
			m_LightStar3_anim.GetComponent<ParticleSystem> ().Play ();
		}
	}
}
