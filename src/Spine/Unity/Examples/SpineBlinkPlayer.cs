using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity.Examples
{
    public class SpineBlinkPlayer : MonoBehaviour
    {
        const int BlinkTrack = 1;

        public AnimationReferenceAsset blinkAnimation;
        public float minimumDelay = 0.15f;
        public float maximumDelay = 3.0f;

        IEnumerator Start()
        {
            var skeletonAnimation = GetComponent<SkeletonAnimation>();

            if (skeletonAnimation == null) yield break;

            while (true)
            {
#if UNITY_EDITOR
                while (!Application.isPlaying) yield return null;
#endif
                yield return new WaitForSeconds(Random.Range(minimumDelay, maximumDelay));

                skeletonAnimation.state.SetAnimation(BlinkTrack, blinkAnimation, false);
            }
        }
    }
}
