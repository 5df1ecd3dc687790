/*
 * Plays the "Button" clip at half volume on each click. It uses MenuData's sound manager in
 * MenuScene and GameData's in GameScene; in any other scene nothing plays.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSound : MonoBehaviour, IPointerClickHandler {

	public void OnPointerClick (PointerEventData eventData)
	{
		if(Application.loadedLevelName == "MenuScene") {

			AudioClip buttonClip = MenuData.GetInstance().SoundManager.GetAudioClipByName("Button");
			MenuData.GetInstance().SoundManager.PlaySound(buttonClip,0.5f);
		}

		if(Application.loadedLevelName == "GameScene") {
			
			AudioClip buttonClip = GameData.GetInstance().SoundManager.GetAudioClipByName("Button");
			GameData.GetInstance().SoundManager.PlaySound(buttonClip,0.5f);
		}
	}
}
