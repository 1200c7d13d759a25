// Stands in for the Spine runtime (Spine.AnimationState, TrackEntry) and Spine.Unity's SkeletonGraphic:
// records which animation is set or queued on each track; nothing is drawn or reported.
using System.Collections.Generic;
using UnityEngine.UI;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }

        public Animation(string name)
        {
            Name = name;
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        public float Delay { get; internal set; }
        public TrackEntry Next { get; internal set; }   // queued by AddAnimation
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        internal object owner;      // Instantiate copies the reference; a clone then makes its own state

        // Replaces the track's animation (and its queue).
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Animation = new Animation(animationName), Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        // Queues an animation after the last one of the track (plays at once on an empty track).
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            if (!tracks.TryGetValue(trackIndex, out TrackEntry last))
                return SetAnimation(trackIndex, animationName, loop);
            while (last.Next != null)
                last = last.Next;
            last.Next = new TrackEntry { Animation = new Animation(animationName), Loop = loop, Delay = delay };
            return last.Next;
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null;
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public float timeScale = 1;
        AnimationState state;

        public AnimationState AnimationState
        {
            get
            {
                if (state == null || state.owner != this)
                    state = new AnimationState { owner = this };
                return state;
            }
        }
    }
}
