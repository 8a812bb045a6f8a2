/*
 * On start, shows or hides each configured GameObject by the running platform. The Windows editor
 * and player use the Windows flag, WebGL uses the WebGL flag, and every other platform uses
 * Default.
 */
using UnityEngine;

public class PlatformDependent : MonoBehaviour
{
    public GameObjectPlatformDepency[] Depencies;

    // Start is called before the first frame update
    void Start()
    {
        foreach (var item in Depencies)
        {
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                item.gameObject.SetActive(item.Windows);
            }
            else if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                item.gameObject.SetActive(item.WebGL);
            }
            else
            {
                item.gameObject.SetActive(item.Default);
            }
        }
    }
}

/// <summary>
/// All three flags default to true, so an entry stays active unless a flag is cleared in the
/// inspector.
/// </summary>
[System.Serializable]
public class GameObjectPlatformDepency
{
    public GameObject gameObject;
    public bool Windows = true;
    public bool WebGL = true;
    public bool Default = true;
}
