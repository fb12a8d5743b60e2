using UnityEngine;
using UnityEngine.UI;

public class CheckIfInternet : MonoBehaviour
{
    /// <summary>
    /// Disabling the object from inside its own OnEnable hides it whenever there is no connection.
    /// It is checked again on the next enable.
    /// </summary>
    private void OnEnable()
    {//checks the internet connectivity and switches this content on or off.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    private void Update()
    {
    }
}
