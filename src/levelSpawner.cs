using UnityEngine;

public class levelSpawner : MonoBehaviour
{
    /// <summary>
    /// After 3 s of the fast-forwarded game time, back to the normal speed that UIManager's
    /// timings assume.
    /// </summary>
    public void setCorrection()
    {
        Invoke("correctTime", 3f);
    }

    private void correctTime()
    {
        Time.timeScale = 1f;
    }
}
