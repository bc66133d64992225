using UnityEngine;
using Spine.Unity;
using Spine.Unity.Examples;
using Spine;
public class PlatformNay : MonoBehaviour
{
    SkeletonAnimation ske;
    // Start is called before the first frame update
    void Start()
    {
        ske = GetComponent<SkeletonAnimation>();

    }
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other != null)
        {
            ske.AnimationState.SetAnimation(0, "anim_dung", false);
        }
    }

}
