/*
 * An empty component with no fields or methods.
 */
using UnityEngine;

public class LocalNotifications : MonoBehaviour
{
    #region Fields	

    #endregion

    #region Methods

    #endregion
}
