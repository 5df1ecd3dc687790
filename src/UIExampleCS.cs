/*
 * Demonstrates LeanTween on a Unity UI button. Value tweens pass interpolated numbers to update
 * callbacks, which move the button, log a falling number, raise this object and change the button
 * colour. Delayed tweens then move, rotate, scale and rotate the button back, one after another.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIExampleCS : MonoBehaviour {

	public RectTransform button;
	
	// Use this for initialization
	void Start () {
		Debug.Log("For better examples unzip the 4.6_Examples folder!");

		// Every tween below uses the button, so setup stops here after logging when it is
		// unassigned.
		if(button == null){
			Debug.LogError("Button not assigned! Create a new button via Hierarchy->Create->UI->Button. Then assign it to the button variable");
			return;
		}

		LeanTween.value( button.gameObject, button.anchoredPosition, new Vector2(200,100f), 1f).setOnUpdate( (Vector2 val) =>{
			button.anchoredPosition = val;
		} );

		LeanTween.value( gameObject, 1f, 0.5f, 1f).setOnUpdate( (float volume) =>{
			Debug.Log("volume:"+volume);
		});

		LeanTween.value( gameObject, gameObject.transform.position, gameObject.transform.position+new Vector3(0f,1f,0f), 1f).setOnUpdate( (Vector3 val) =>{
			gameObject.transform.position = val;
		} );

		LeanTween.value( gameObject, Color.red, Color.green, 1f).setOnUpdate( (Color val) =>{
			Image c = (Image)button.gameObject.GetComponent(typeof(Image));
			c.color = val;
		} );


		// The delays of 1, 2, 3 and 4 seconds make these four one-second tweens run in turn, each
		// starting as the previous one ends.
		LeanTween.move(button, new Vector3(200,-100f, 0f), 1f).setDelay(1f);
		LeanTween.rotateAround(button, Vector3.forward, 90f, 1f).setDelay(2f);
		LeanTween.scale(button, button.localScale*2f, 1f).setDelay(3f);
		LeanTween.rotateAround(button, Vector3.forward, -90f, 1f).setDelay(4f).setEase( LeanTweenType.easeInOutElastic );
	}
}
