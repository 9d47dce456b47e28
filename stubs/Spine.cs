// Stand-in for Spine's Unity runtime (Spine, Spine.Unity): a SkeletonGraphic whose AnimationState
// keeps the animation name set on each track; nothing is drawn.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public readonly Dictionary<int, string> tracks = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = animationName;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.MonoBehaviour
    {
        public readonly Spine.AnimationState AnimationState = new Spine.AnimationState();
    }
}
