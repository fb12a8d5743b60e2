using UnityEngine;

public class ControllerScript
{
    public static bool hasUserRatedApp()
    {
        return PlayerPrefs.GetInt("UserRatedApp", 0) == 1;
    }
}
