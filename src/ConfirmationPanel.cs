/*
 * A yes/no dialog with a message. Callers fill in the text and attach the button listeners through
 * the read-only properties, and it plays the open animation each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationPanel : BasePanel
{

	[SerializeField]
	private Button yesButton;

	[SerializeField]
	private Button noButton;

	[SerializeField]
	private Text message;

	private void OnEnable ()
	{
		StartCoroutine (OnOpenAnimation());
	}

	public Button YesButton {
		get {
			return yesButton;
		}
	}

	public Button NoButton {
		get {
			return noButton;
		}
	}

	public Text Message {
		get {
			return message;
		}
	}
}
