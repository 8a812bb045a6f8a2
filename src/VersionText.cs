using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Runs in edit mode too so the version shows in the scene without playing.
/// </summary>
[ExecuteInEditMode]
public class VersionText : MonoBehaviour
{
    public Text versiontext;

    // Start is called before the first frame update
    void Start()
    {
        versiontext.text = "Version: " + Application.version;
    }
}
