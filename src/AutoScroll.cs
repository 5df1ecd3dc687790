/*
 * Holds a Scrollbar reference that is assigned in the Inspector through a serialized private
 * field.
 */
using UnityEngine;
using UnityEngine.UI;


public class AutoScroll : MonoBehaviour
{

    #region VARIABLES

    [SerializeField]
    private Scrollbar scrollBar;

    #endregion

    #region MONO_BEHAVIOUR_METHODS

    private void Start()
    {
    }

    private void Update()
    {
    }

    #endregion

}
