/*
 * Shows a message popup that plays the shared open animation each time it is enabled and hides its
 * optional coins object. Callers such as RevivePanel set the text and attach close actions through
 * these properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePanel : BasePanel
{
	[SerializeField]
	private Text message;
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private GameObject coins;
	[SerializeField]
	private Text coinsText;

	void OnEnable ()
	{
		// The coins field may be left unassigned, so it is null-checked before hiding.
		if (coins != null)
		{
			coins.SetActive (false);
		}
		StartCoroutine (OnOpenAnimation ());
	}
	#region PROPERTIES

	public Button CloseButton { get { return closeButton; } }

	public Text Message { get { return message; } }

	public GameObject Coins { get { return coins; } }

	public Text CoinsText { get { return coinsText; } }

	#endregion
}
