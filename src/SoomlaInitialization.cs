using UnityEngine;
using Soomla.Profile;


    /// <summary>
    /// Initializes the SoomlaProfile on start.
    /// </summary>
public class SoomlaInitialization : MonoBehaviour
{
    #region Mono_Behaviour_Methods

    private void Start ()
    {
        SoomlaProfile.Initialize();
	}
	#endregion

}
