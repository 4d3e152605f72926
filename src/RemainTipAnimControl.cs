/*
 * Plays the tip's show animation on start, waits one second after the show animation reports
 * completion, plays the out animation, and hides the object once that one reports completion.
 */
using UnityEngine;

using DG.Tweening;
using Random = UnityEngine.Random;

public class RemainTipAnimControl : MonoBehaviour
{
    public RemainTipAnimControl()
    {
    }

    void Start()
    {
        GetComponent<Animation>().Play("ShowRemainStepTipAnim");
    }

    void Update()
    {

    }

    public void RemainTipAnimCompleted()
    {
        // Invoke finds the method by its name string, so renaming PlayRemainTipOutAnim stops the
        // delayed call without any compile error.
        Invoke("PlayRemainTipOutAnim", 1.0f);
    }

    void PlayRemainTipOutAnim()
    {
        GetComponent<Animation>().Play("ShowRemainStepTipOutAnim");
    }

    public void RemainTipOutAnimCompleted()
    {
        gameObject.SetActive(false);
    }


}
