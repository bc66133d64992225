/*
 * Plays "anim_xuat_hien" once on track 0 and plays the configured sound when the Spine event named
 * by eventName fires. When an animation completes, it starts the looping "anim_nghi" on track 1.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class ImageLoveKong : MonoBehaviour
{
    private SkeletonGraphic skeletonGraphic;

    [SpineEvent]
    public string eventName;
    private EventData eventData;

    [SerializeField]
    private string nameAudioKingKongXH;

    // Use this for initialization
    void Start()
    {
        skeletonGraphic = GetComponent<SkeletonGraphic>();
        skeletonGraphic.AnimationState.SetAnimation(0, "anim_xuat_hien", false);
        // The event is looked up once so that OnEvent can compare EventData references rather than
        // names.
        eventData = skeletonGraphic.Skeleton.Data.FindEvent(eventName);
        skeletonGraphic.AnimationState.Event += OnEvent;
        // The handler is on the whole AnimationState, so a completion on any track triggers it.
        skeletonGraphic.AnimationState.Complete += delegate
        {
            skeletonGraphic.AnimationState.SetAnimation(1, "anim_nghi", true);
        };
    }

    void OnEvent(TrackEntry trackEntry, Spine.Event e)
    {
        bool eventMatch = eventData == e.Data;
        if (eventMatch)
            Play();
    }

    void Play()
    {
        Singleton<AudioManager>.Instance.Play(nameAudioKingKongXH);
    }
}
