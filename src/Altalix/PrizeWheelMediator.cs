/*
 * Connects the prize wheel panel to the draw flow. At registration it fills the wheel from the
 * manager's prize list. The view's StartDraw event is forwarded as a draw request, and the
 * PrizeWheelDrawResult reply carries the chosen item that the spin aims for. Each show resets the
 * wheel's angle.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

namespace Altalix {
    public class PrizeWheelMediator : BasedMediator {
        [Inject] public PrizeWheelView view { private get; set; }
        [Inject] public PrizeWheelManager prizeWheelManager { private get; set; }

        public override void OnRegister() {
            view.Init();
            view.eventDispatcher.AddListener(PrizeWheelView.EventType.StartDraw, OnStartDraw);
            
            view.eventDispatcher.AddListener("ViewShow", () => {
                view.ResetData();
            });
            
            // Slices are built once here, so the wheel shows the prize list as it was at
            // registration.
            view.SetRewardItems(prizeWheelManager.getPrizeItems());

            contextDispatcher.AddListener(AltalixEventType.PrizeWheelDrawResult, (e) => {
                var nextReward = (PrizeWheelItemDef)e.data;
                view.StartRotate(nextReward);
            });
        }

        private void OnStartDraw() {
            dispatcher.Dispatch(AltalixEventType.PrizeWheelDraw);
        }
    }
}
