using UnityEngine;

/// <summary>
/// What the fight leaves for the screens after it: the header, who won and the enemy fought.
/// </summary>
public class UFEBridgeScript : MonoBehaviour
{
    public static UFEBridgeScript instance;

    public GameObject HeaderMenu;

    /// <summary>
    /// "me" when the player won.
    /// </summary>
    public string Category;

    public int enemyIndex;

    public string looserName;

    public string winnerName;

    void Awake()
    {
        instance = this;
    }
}
