/*
 * Slides a panel's container between a point 650 units below and the origin with LeanTween,
 * playing a scene-dependent sound on each move. Opening waits one frame, places the container
 * below, then eases it up; closing eases it down and deactivates the object after the same 0.5
 * seconds. Both tweens ignore time scale, so they still run when Time.timeScale is zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class BasePanel : MonoBehaviour {

	[SerializeField]
	protected RectTransform containerRect;

	/// <summary>
	/// Writes the integer's decimal text into the label, so 7 shows as "7".
	/// </summary>
	protected void SetCount(Text _text, int _count){
		string s = string.Empty;	
		s += _count.ToString();
		_text.text = s;
	}

	public virtual void OnClose(){
		OnCloseAnimation();
	}

	/// <summary>
	/// Runs as a coroutine, so callers must start it with StartCoroutine.
	/// </summary>
	protected IEnumerator OnOpenAnimation(){
		yield return null;
		containerRect.localPosition = new Vector2(0f, -650f);
		Vector2 destination = new Vector2(0f, 0f);
		LTDescr shakeTween = LeanTween.move(containerRect, destination, 0.5f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true).setOnComplete(OnOpenAnimationComplete);

		PlayAnimationSound();
	}

	private void PlayAnimationSound(){

		// Only scenes named MenuScene or GameScene play a sound; other scenes stay silent.
		if(Application.loadedLevelName == "MenuScene"){
			AudioClip audioClipPanel = MenuData.GetInstance().SoundManager.GetAudioClipByName("Panel");
			MenuData.GetInstance().SoundManager.PlaySound(audioClipPanel, 0.5f);
		}
		if(Application.loadedLevelName == "GameScene"){
			AudioClip audioClipPanel = GameData.GetInstance().SoundManager.GetAudioClipByName("Panel");
			GameData.GetInstance().SoundManager.PlaySound(audioClipPanel, 0.5f);
		}
	}

	private void OnOpenAnimationComplete(){
		// Snaps to the exact end position once the tween finishes.
		containerRect.localPosition = new Vector2(0f, 0f);
	}
	
	private void OnCloseAnimationComplete(){
		containerRect.localPosition = new Vector2(0f, -650f);
	}

	private void DeactivateObject(){
		gameObject.SetActive(false);
	}

	protected void OnCloseAnimation(){
		Vector2 destination = new Vector2(0f, -650f);
		LTDescr shakeTween;
		shakeTween = LeanTween.move(containerRect, destination, 0.5f).setEase(LeanTweenType.easeInCubic).setIgnoreTimeScale(true).setOnComplete(OnCloseAnimationComplete);
		PlayAnimationSound();
		// Deactivation runs on its own 0.5-second timer, matching the tween's length, rather than
		// from the tween's completion callback.
		LeanTween.delayedCall(0.5f, DeactivateObject).setIgnoreTimeScale(true);
	}
	
}
