// Stand-in for the Spine animation runtime (namespaces Spine, Spine.Unity, Spine.Unity.Examples):
// an AnimationState per component that advances each frame, fires Complete when a non-looping
// entry ends (a looping one at each loop) and Event for keyed events. Lengths and events come
// from the SkeletonData the scene gives; an animation it does not name lasts defaultDuration.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class EventData
    {
        public string Name;
    }

    public class Event
    {
        public EventData Data;
        public float Time;
    }

    public class Animation
    {
        public string Name;
        public float Duration;
        public List<Event> Events = new List<Event>();
    }

    public class SkeletonData
    {
        public float defaultDuration = 1;
        public List<Animation> Animations = new List<Animation>();
        public List<EventData> Events = new List<EventData>();

        /// <summary>The scene's data: an animation's length and its keyed events (name, time).</summary>
        public SkeletonData Add(string animation, float duration, params (string name, float time)[] keyed)
        {
            var a = new Animation { Name = animation, Duration = duration };
            foreach (var (name, time) in keyed)
            {
                var data = FindEvent(name) ?? new EventData { Name = name };
                if (!Events.Contains(data))
                {
                    Events.Add(data);
                }
                a.Events.Add(new Event { Data = data, Time = time });
            }
            Animations.Add(a);
            return this;
        }

        /// <summary>
        /// A name the data lacks gives a new animation lasting defaultDuration in this stub, while
        /// Spine's FindAnimation returns null for it and its SetAnimation throws.
        /// </summary>
        public Animation FindAnimation(string name) => Animations.Find(a => a.Name == name) ?? new Animation { Name = name, Duration = defaultDuration };
        public EventData FindEvent(string name) => Events.Find(e => e.Name == name);
    }

    public class Skeleton
    {
        public SkeletonData Data;

        /// <summary>
        /// Empty in this stub; Spine's resets every bone and slot to the setup pose.
        /// </summary>
        public void SetToSetupPose() { }
    }

    public class TrackEntry
    {
        public Animation Animation;
        public bool Loop;
        public float TrackTime;
        public override string ToString() => Animation.Name;
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class AnimationState
    {
        readonly SkeletonData data;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        public AnimationState(SkeletonData data)
        {
            this.data = data;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Animation = data.FindAnimation(animationName), Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>
        /// Looks the animation up again by name, so the passed object's own duration and events are
        /// ignored; Spine plays the object it is given.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop) => SetAnimation(trackIndex, animation.Name, loop);
        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;
        public void ClearTrack(int trackIndex) => tracks.Remove(trackIndex);
        public void ClearTracks() => tracks.Clear();

        public void Update(float delta)
        {
            foreach (var entry in tracks.Values.ToList())
            {
                float before = entry.TrackTime, after = before + delta, length = Math.Max(entry.Animation.Duration, 1e-4f);
                entry.TrackTime = after;
                for (float start = entry.Loop ? (float)Math.Floor(before / length) * length : 0; start < after && (entry.Loop || start == 0); start += length)
                {
                    foreach (var e in entry.Animation.Events.Where(e => start + e.Time > before && start + e.Time <= after))
                    {
                        Event?.Invoke(entry, e);
                    }
                    if (start + length > before && start + length <= after)
                    {
                        Complete?.Invoke(entry);
                    }
                }
            }
        }
    }
}

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineEvent : Attribute { }

    public class AnimationReferenceAsset : UnityEngine.Object
    {
        public static implicit operator Animation(AnimationReferenceAsset asset) => asset == null ? null : new Animation { Name = asset.name };
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonData skeletonData = new SkeletonData();
        [NonSerialized]
        AnimationState animationState;
        [NonSerialized]
        Skeleton skeletonField;

        public AnimationState AnimationState => animationState ??= new AnimationState(skeletonData);
        public AnimationState state => AnimationState;
        public Skeleton Skeleton => skeletonField ??= new Skeleton { Data = skeletonData };
        public Skeleton skeleton => Skeleton;

        void Update() => AnimationState.Update(Time.deltaTime);
    }

    public class SkeletonAnimation : SkeletonRenderer { }

    public class SkeletonGraphic : SkeletonRenderer { }
}

namespace Spine.Unity.Examples
{
    public enum SpineBeginnerBodyState { Idle, Running, Jumping }

    /// <summary>The Spine example's model: the state that its input component drives.</summary>
    public class SpineboyBeginnerModel : MonoBehaviour
    {
        public SpineBeginnerBodyState state;
        public bool facingLeft;
        public int shots;
        public float jumpDuration = 1;

        public void TryMove(float speed)
        {
            if (speed != 0)
            {
                facingLeft = speed < 0;
            }
            if (state != SpineBeginnerBodyState.Jumping)
            {
                state = speed == 0 ? SpineBeginnerBodyState.Idle : SpineBeginnerBodyState.Running;
            }
        }

        public void TryShoot() => shots++;

        public void TryJump()
        {
            if (state != SpineBeginnerBodyState.Jumping)
            {
                state = SpineBeginnerBodyState.Jumping;
                StartCoroutine(Land());
            }
        }

        IEnumerator Land()
        {
            yield return new WaitForSeconds(jumpDuration);
            state = SpineBeginnerBodyState.Idle;
        }
    }
}
