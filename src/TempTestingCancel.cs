/*
 * Starts an endlessly repeating move tween, then each frame records whether the object is still
 * tweening and cancels all its tweens when tweenOverride is set.
 */
using UnityEngine;

public class TempTestingCancel : MonoBehaviour {

	public bool isTweening;
	public bool tweenOverride;

	LTDescr tween;
	void Start () {
		tween = LeanTween.move(gameObject, transform.position + Vector3.one*3f, Random.Range(2,2)).setRepeat(-1).setLoopClamp();
	}
	
	// Update is called once per frame
	public void Update () {
		if(tween != null){
			isTweening = LeanTween.isTweening(gameObject);
			if(tweenOverride){
				LeanTween.cancel(gameObject);
			}
		}
	}
}
