/*
 * Platform that plays its Spine "anim_dung" animation once, without looping, whenever anything
 * collides with it.
 */
using UnityEngine;
using Spine.Unity;
using Spine.Unity.Examples;
using Spine;
public class PlatformNay : MonoBehaviour
{
    SkeletonAnimation skeletonAnimation;
    // Start is called before the first frame update
    void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();

    }
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other != null)
        {
            skeletonAnimation.AnimationState.SetAnimation(0, "anim_dung", false);
        }
    }

}
