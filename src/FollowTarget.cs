/*
 * Keeps this object at the local offset from target that was captured in Start, and reapplies that
 * offset whenever the background's follow callback fires.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
	private GameObject self;
	public GameObject target;
	public MakeItCenter background;

	private Vector3 distance;

	void Awake()
	{
		self = gameObject;
	}

	void Start()
	{
		distance = self.transform.localPosition - target.transform.localPosition;
		background.follow += FollowBtn;
	}

	void FollowBtn()
	{
		self.transform.localPosition = target.transform.localPosition + distance;
	}
}
