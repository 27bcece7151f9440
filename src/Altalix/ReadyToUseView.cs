/*
 * Shows exactly one of the two hammer buttons for the prop about to be used and hands it the block
 * number.
 */
using DG.Tweening;
using Mmo;
using UnityEngine;
using UnityEngine.UI;

namespace Altalix {
    public class ReadyToUseView : Panel {
        [SerializeField] private HammerButton minimumHammer;
        [SerializeField] private HammerButton customHammer;
        
        private HammerButton GetPropButton(PropType propType) {
            // Every type other than CustomHammer falls back to the minimum hammer.
            if (propType == PropType.CustomHammer) {
                return customHammer;
            }
            return minimumHammer;
        }

        public void SetPropType(PropType type, int param) {
            // Both buttons are hidden first, so switching types never leaves two visible.
            minimumHammer.active = false;
            customHammer.active = false;
            var hammer = GetPropButton(type);
            hammer.active = true;
            hammer.blockNum = param;
        }
    }
}
