/*
 * Exposes the tutorial message text so other scripts can change it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour 
{
    [SerializeField]
    private Text tutorialMessage;

    public Text TutorialMessage
    {
        get { return tutorialMessage; }
    }
}
