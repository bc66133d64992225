using Spine.Unity;
using UnityEngine;

public class CharacterAnimation : Singleton<CharacterAnimation>
{
    public Transform pointTargetThrow;

    private Vector3 pointStart;

    private SkeletonAnimation skeletonAnimation;

    void Awake()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        pointStart = pointTargetThrow.position;
    }

    void Start()
    {
        GetAnimation("anim_dung_im");
    }

    public void GetAnimation(string nameAnimation)
    {
        skeletonAnimation.AnimationState.SetAnimation(0, nameAnimation, nameAnimation == "anim_dung_im");
    }

    public void ResetPointTargetThrow()
    {
        pointTargetThrow.position = pointStart;
    }
}
