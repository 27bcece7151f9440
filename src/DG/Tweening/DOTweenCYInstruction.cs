using DG.Tweening;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Collection of tween-related custom yield instructions to be used in Unity coroutines.<br />
    /// For a general overview and a detailed list of methods: http://dotween.demigiant.com/documentation.php ("Coroutines" section).<br />
    /// Remember that you can remove any module straight from the Editor GUI. (Menu: Tools > Demigiant > DOTween Utility Panel > DOTween Modules)
    /// </summary>
    public static class DOTweenCYInstruction
    {
        /// <summary>
        /// Waits until the tween is killed or complete.
        /// Doesn't work if the <see cref="Tween" /> has been added to a <see cref="Sequence" />
        /// </summary>
        public class WaitForCompletion : CustomYieldInstruction
        {
            readonly Tween t;

            public override bool keepWaiting
            {
                // Stops waiting once the tween is killed or complete, whichever comes first.
                get { return t.active && !t.IsComplete(); }
            }

            public WaitForCompletion(Tween tween)
            {
                t = tween;
            }
        }

        /// <summary>
        /// Waits until the tween is killed or rewinded.
        /// Doesn't work if the <see cref="Tween" /> has been added to a <see cref="Sequence" />
        /// </summary>
        public class WaitForRewind : CustomYieldInstruction
        {
            readonly Tween t;

            public override bool keepWaiting
            {
                // Before the first play it keeps waiting; after that it waits while the position,
                // scaled by loops, is above zero.
                get { return t.active && (!t.playedOnce || (t.position * (t.CompletedLoops() + 1)) > 0); }
            }

            public WaitForRewind(Tween tween)
            {
                t = tween;
            }
        }

        /// <summary>
        /// Waits until the tween is killed.
        /// Doesn't work if the <see cref="Tween" /> has been added to a <see cref="Sequence" />
        /// </summary>
        public class WaitForKill : CustomYieldInstruction
        {
            readonly Tween t;

            public override bool keepWaiting
            {
                // Waits while the tween is still active.
                get { return t.active; }
            }

            public WaitForKill(Tween tween)
            {
                t = tween;
            }
        }

        /// <summary>
        /// Waits until the tween has gone through at least the given amount of loops.
        /// Doesn't work if the <see cref="Tween" /> has been added to a <see cref="Sequence" />
        /// </summary>
        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            readonly Tween t;
            readonly int elapsedLoops;

            public override bool keepWaiting
            {
                // Waiting for zero loops ends at once.
                get { return t.active && t.CompletedLoops() < elapsedLoops; }
            }

            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }
        }

        /// <summary>
        /// Waits until the tween has reached at least the given position (loops included, <see cref="Ease" /> not).
        /// Doesn't work if the <see cref="Tween" /> has been added to a <see cref="Sequence" />
        /// </summary>
        public class WaitForPosition : CustomYieldInstruction
        {
            readonly Tween t;
            readonly float position;

            public override bool keepWaiting
            {
                // Position is multiplied by completed loops plus one, so later loops reach larger
                // targets.
                get { return t.active && (t.position * (t.CompletedLoops() + 1)) < position; }
            }

            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }
        }

        /// <summary>
        /// Waits until the tween starts (meaning when it ends any eventual delay set).
        /// <para>Note that <see cref="TweenSettingsExtensions.SetDelay{T}" /> will be ignored.</para>
        /// </summary>
        public class WaitForStart : CustomYieldInstruction
        {
            readonly Tween t;

            public override bool keepWaiting
            {
                // playedOnce turns true once any delay has passed.
                get { return t.active && !t.playedOnce; }
            }

            public WaitForStart(Tween tween)
            {
                t = tween;
            }
        }
    }
}
