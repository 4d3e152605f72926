/*
 * Moves a transform around a closed loop of points, linearly interpolating from each point to the
 * next and wrapping from the last point back to the first. percent grows by speed times delta
 * time, so each segment takes about 1/speed seconds; at speed 10 that is 0.1 s. Movement is in
 * local or world space depending on LocalPosition.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathMoveLoop : MonoBehaviour {
	public Transform targetTransform;
	public float speed = 10;
	public List<Vector3> loopPath;
	public bool LocalPosition = false;
	private int index = 0;
	public float percent = 0f;  //0-1
	public bool open = true;
	private int nextIndex = 1;
	public void Awake() {
		if (targetTransform == null) {
			targetTransform = this.transform;
		}
	}

	public void SetPath(List<Vector3> path, bool isLocal = false) {
		loopPath = path;
		LocalPosition = isLocal;
	}
	void Update () {
		if (!CanMove ()) {
			return;
		}
		percent += Time.deltaTime * speed;
		// Any overshoot past 1 is discarded, not carried into the next segment. With three points
		// the segments run 0→1, 1→2, 2→0.
		if (percent > 1) {
			percent = 0;//重置为0，开始下一个移动
			index++;//索引个数自增

			//判断是否循环
			if (index > loopPath.Count - 1) {
				index = 0;
			}
			nextIndex = index + 1;
			if (nextIndex > loopPath.Count - 1) {
				nextIndex = 0;
			}
		}
		//插值运动
		if (LocalPosition) {
			targetTransform.localPosition = Vector3.Lerp (loopPath [index], loopPath [nextIndex], percent);

		} else {
			targetTransform.position = Vector3.Lerp (loopPath [index], loopPath [nextIndex], percent);
		}
	}
	private bool CanMove() {
		// At least two points are needed, since each segment reads two entries.
		return open && targetTransform != null && loopPath != null && loopPath.Count > 1;
	}
}
