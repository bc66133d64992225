/*
 * Adds speed-based resizing to the pooled one-shot Spine effect.
 */
using UnityEngine;

public class AnimationSpineKhoi : AnimationSpineComplete
{
    public float scale1;
    public float scale2;
    public float scale3;

    public void SetScale(float speed)
    {
        // Bands are [20,100) for scale1, [100,200) for scale2, and 200 and up for scale3, so a
        // speed of 150 gives scale2. Below 20 the scale stays as it was, and z is kept.
        if(speed >= 20f && speed < 100f)
        {
            transform.localScale = new Vector3(scale1, scale1, transform.localScale.z);
        } else if(speed >= 100f && speed < 200f)
        {
            transform.localScale = new Vector3(scale2, scale2, transform.localScale.z);
        } else if(speed >= 200f)
        {
            transform.localScale = new Vector3(scale3, scale3, transform.localScale.z);
        }
    }
}
