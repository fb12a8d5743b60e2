using UnityEngine;

public class LevelsMenuListener : MonoBehaviour
{
    public static LevelsMenuListener Share;

    /// <summary>
    /// The level whose button was clicked.
    /// </summary>
    public int CurrentbuttonClicked;

    void Awake()
    {
        Share = this;
    }
}
