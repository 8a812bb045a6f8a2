/*
 * Each frame eases this object toward ToFollow plus Offset on the enabled axes, keeping its own
 * coordinate on any disabled axis. Nothing moves while ToFollow is null.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    
    [Range(0.05f,1)]
    public float Snappiness = 0.15f;
    public Vector3 Offset;
    public Transform ToFollow;
    public bool X = true, Y = true, Z = true;

    // Update is called once per frame
    public void Update()
    {
        if (ToFollow != null) {
            Vector3 f = Vector3.zero;

            if (!X) {
                f += new Vector3(transform.position.x,0,0);
            }
            else {
                f += new Vector3(ToFollow.position.x + Offset.x, 0, 0);
            }
            if (!Y) {
                f += new Vector3(0,transform.position.y, 0);
            }
            else {
                f += new Vector3(0, ToFollow.position.y + Offset.y, 0);
            }
            if (!Z) {
                f += new Vector3(0,0,transform.position.z);
            }
            else {
                f += new Vector3(0,0,ToFollow.position.z + Offset.z);
            }

            // The factor scales with frame time. Snappiness 0.15 at 60 fps gives 0.15 × 0.0167 ×
            // 30 ≈ 0.075 of the gap per frame. Vector3.Lerp clamps factors above 1, so a long
            // frame snaps straight onto the target.
            transform.position = Vector3.Lerp(transform.position, f, Snappiness*Time.deltaTime*30);
        }
    }
}
