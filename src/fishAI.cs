using System.Collections;
using UnityEngine;

/// <summary>
/// The hooked fish: pulled toward the boat (+z) while the reel is held, and now and then it dashes
/// away. UIManager pins both forces every frame.
/// </summary>
public class fishAI : MonoBehaviour
{
    public float fishForce;
    public float playerForce;
    [HideInInspector]
    public bool isAnimating;

    private bool isDown;

    public void update(bool isDown)
    {
        this.isDown = isDown;
    }

    void OnEnable()
    {
        StartCoroutine(dash());
    }

    // Every 2 to 4 s the fish dashes away for 0.5 s.
    IEnumerator dash()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(2f, 4f));
            isAnimating = true;
            yield return new WaitForSeconds(0.5f);
            isAnimating = false;
        }
    }

    // Forces are per 1/60 s of game time.
    void Update()
    {
        if (isDown)
        {
            transform.position += Vector3.forward * playerForce * 60 * Time.deltaTime;
        }
        if (isAnimating)
        {
            transform.position -= Vector3.forward * fishForce * 60 * Time.deltaTime;
        }
    }
}
