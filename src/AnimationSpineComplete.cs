/*
 * Plays a one-shot Spine animation on track 0 and, once it completes, clears the track, restores
 * the setup pose and hands the object back to ObjectPools, so a pooled effect is ready for its
 * next use.
 */
using Spine.Unity;
using UnityEngine;

public class AnimationSpineComplete : MonoBehaviour
{
    SkeletonAnimation skeletonAnimation;

    public AudioSource audioSource;

    void Awake()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();

        skeletonAnimation.AnimationState.Complete += delegate
        {
            skeletonAnimation.state.ClearTrack(0);
            skeletonAnimation.skeleton.SetToSetupPose();
            Singleton<ObjectPools>.Instance.Deactivate(gameObject);
        };
    }

    public void PlayAnimation(string animationName)
    {
        // Non-looping, so the Complete handler added in Awake fires and returns the object to the
        // pool.
        skeletonAnimation.state.SetAnimation(0, animationName, false);
    }

    public void SetAudioSource()
    {
        if (audioSource != null)
        {
            audioSource.volume = Singleton<AudioManager>.Instance.effectVolume;
        }
    }

}
