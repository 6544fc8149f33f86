/*
 * Scene singleton whose JoyCompleted, called when a play session completes, forwards to
 * CubSystem.PlayWithCurrentCub.
 */
#region

using UnityEngine;

#endregion

public class JoyController : MonoBehaviour {

	#region Components
	public static JoyController Instance;

    public CurrentCubView _currentCubView;
	#endregion



    #region Magic methods
    private void Awake()
    {
        Instance = this;
    }

    #endregion


    public void JoyCompleted()
    {
        CubSystem.PlayWithCurrentCub();

    }
}
