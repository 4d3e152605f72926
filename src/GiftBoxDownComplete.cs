/*
 * Plays a drop animation, or a shake during the Christmas level rush. GiftBoxDownCompleted then
 * hides this object and reveals the follow-up boxes. Normally both are shown; at Christmas only
 * mGiftBox3 appears, after a 0.53-second wait.
 */
using UnityEngine;
using System.Collections;

public class GiftBoxDownComplete : MonoBehaviour {

	public GameObject mGiftBox2;
	public GameObject mGiftBox3;
	// Use this for initialization
	void Start () {
        if (LevelRushManager.IsChristmasLevelRush() == LevelRushManager.LevelRushType.ChristmasLevelRush)
        {
            GetComponent<Animator>().Play("SantaGiftShakeAnimation");
        }
        else
        {
            GetComponent<Animator>().Play("GiftBoxDownAnimation");
        }
	}
	
	// Update is called once per frame
	void Update () {

	}

	private void GiftBoxDownCompleted(){
        if (LevelRushManager.IsChristmasLevelRush() != LevelRushManager.LevelRushType.ChristmasLevelRush)
        {
            transform.gameObject.SetActive(false);
            mGiftBox2.SetActive(true);
            mGiftBox3.SetActive(true);
        }
        else
        {
            // The coroutine is started by name, so DoNextAnimation must keep that exact name.
            StartCoroutine("DoNextAnimation");
        }
	}

    IEnumerator DoNextAnimation()
    {
        yield return new WaitForSeconds(0.53f);
        transform.gameObject.SetActive(false);
        mGiftBox2.SetActive(false);
        mGiftBox3.SetActive(true);
    }
}
