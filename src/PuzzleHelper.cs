/*
 * Ticking centerNow, even outside play mode, moves this object to patternObject's position plus
 * the offset from its own pivot to its renderer's bounds center, logs that offset, and clears the
 * flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PuzzleHelper : MonoBehaviour
{
    public GameObject patternObject;
    public bool centerNow = false;

    void Update()
    {
        if (centerNow)
        {
            centerNow = false;

            
            Vector3 delta = this.renderer.bounds.center - transform.position;
            print ("DELTA: " + delta);
            transform.position = patternObject.transform.position + delta;
        }

    }
}
