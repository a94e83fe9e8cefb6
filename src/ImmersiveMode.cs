/*
 * Keeps the ImmersiveMode singleton's GameObject alive across scene loads by marking it
 * DontDestroyOnLoad.
 */
using UnityEngine;

public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{

    

	private void Awake ()
    {
        DontDestroyOnLoad(gameObject);
	}

    //--------------------------------------
    //  Public Methods
    //--------------------------------------

    public void EnableImmersiveMode()
    {
    }

}
