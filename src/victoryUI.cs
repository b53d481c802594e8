using UnityEngine;

public class victoryUI : MonoBehaviour
{
    public GameObject victoryPanel;

    /// <summary>
    /// Scales the victory panel in; the first fish landed ends the tutorial.
    /// </summary>
    public void runSequence()
    {
        victoryPanel.SetActive(true);
        iTween.ScaleTo(victoryPanel, Vector3.one, 1f);
        PlayerPrefs.SetInt("tutorial", 0);
    }
}
