using UnityEngine;

/// <summary>
/// Turns the camera with the mouse once UIMessage hands control over.
/// </summary>
public class FreeCamMouseLook : MonoBehaviour
{
    public bool active;

    void Update()
    {
        if (active)
        {
            transform.eulerAngles += new Vector3(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"), 0f);
        }
    }
}
