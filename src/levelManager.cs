using UnityEngine;

/// <summary>
/// The game's keeper across scene loads: the shop flag, the active rod and its health, and the
/// tutorial, all but the shop flag kept in PlayerPrefs.
/// </summary>
public class levelManager : MonoBehaviour
{
    public static levelManager instance;

    public bool isShop;

    void Awake()
    {
        // A reloaded scene brings a copy; the first one stays.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // The rod picked in the shop, 0 when none was picked.
    public int getActiveRodIndex
    {
        get { return PlayerPrefs.GetInt("activeRod", 0); }
    }

    // Kept for each rod; a new rod has 100.
    public int activeRodHealth
    {
        get { return PlayerPrefs.GetInt("rodHealth" + getActiveRodIndex, 100); }
        set { PlayerPrefs.SetInt("rodHealth" + getActiveRodIndex, value); }
    }

    /// <summary>
    /// Every catch and every loss wears the rod by 10, never below 0.
    /// </summary>
    public void degradeRodHealth()
    {
        activeRodHealth = Mathf.Max(activeRodHealth - 10, 0);
    }

    /// <summary>
    /// True until the first fish is landed (victoryUI ends it).
    /// </summary>
    public bool isTutorial()
    {
        return PlayerPrefs.GetInt("tutorial", 1) == 1;
    }
}
