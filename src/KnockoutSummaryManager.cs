using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The knockout run's end summary; the after-battle screen sets descriptionText before it creates it.
/// </summary>
public class KnockoutSummaryManager : MonoBehaviour
{
    public static string descriptionText;

    public Text description;

    void Start()
    {
        description.text = descriptionText;
    }
}
