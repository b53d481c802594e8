/*
 * Shows a message panel on load. Its handlers open a web page in the browser or hide the panel and
 * turn on the main camera's mouse look.
 */
using UnityEngine;

public class UIMessage : MonoBehaviour
{
    public GameObject MessageGO;

    void Awake()
    {
        MessageGO.SetActive(true);
    }

    public void OnLogoClick()
    {
        Application.OpenURL("https://www.assetstore.unity3d.com/en/#!/search/page=1/sortby=popularity/query=publisher:6807");
    }

    public void CloseMessage()
    {
        MessageGO.SetActive(false);
        Camera.main.GetComponent<FreeCamMouseLook>().active = true;

    }
}
