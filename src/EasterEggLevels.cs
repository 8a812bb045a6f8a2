/*
 * Has one public method, which forwards the call to the static LevelHolder.Sun.
 */
using UnityEngine;

public class EasterEggLevels : MonoBehaviour {
    public void Sun()
    {
        LevelHolder.Sun();
    }

}
