using UnityEngine;

/// <summary>
/// Turns the camera smoothly toward the target, offset by offset.
/// </summary>
public class smoothLookAt : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;
    public float speed;

    void LateUpdate()
    {
        if (target != null)
        {
            Quaternion look = Quaternion.LookRotation(target.position + offset - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, look, speed * Time.deltaTime);
        }
    }
}
