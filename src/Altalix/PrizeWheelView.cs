using System;
using DG.Tweening;
using Mmo;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Altalix {
    /// <summary>
    /// Builds a prize wheel with one evenly rotated slice per reward. StartRotate tweens the
    /// turntable so the drawn reward ends at slice 0's starting angle after five extra full turns.
    /// Play clicks are ignored while a spin is running, and the flag clears when the tween
    /// completes. The angle is reset to zero before each spin and on each show.
    /// </summary>
    public class PrizeWheelView : Panel {
        [SerializeField] private GameObject turnTable;
        [SerializeField] private Button playButton;
        [SerializeField] private GameObject tableItemPrefab;
        
        private float _time;

        private bool _isRotating;
        private float _itemRotation;
        private PrizeWheelItemDef selectItem;
        private PrizeWheelItemDef[] rewardItems;
        private TurnTableItemView[] itemViews;

        public enum EventType {
            StartDraw
        }

        public void Init() {
            // Picks up item views already in the prefab; SetRewardItems replaces this array when
            // it rebuilds the slices.
            itemViews = turnTable.GetComponentsInChildren<TurnTableItemView>();
            
            playButton.onClick.AddListener(() => {
                // Drops presses during a spin so a second draw cannot be requested mid-rotation.
                if (_isRotating) {
                    return;
                }
                eventDispatcher.Dispatch(EventType.StartDraw);
            });
            closeButton.onClick.AddListener(() => {
                Close();
            });
            ResetData();
        }
        
        public void ResetData() {
            turnTable.transform.localEulerAngles = Vector3.zero;
        }

        public void SetRewardItems(PrizeWheelItemDef[] rewardItems) {
            this.rewardItems = rewardItems;
            // Each slice spans 360 / count degrees, so 8 rewards give 45° each. An empty array
            // makes this infinity and builds no slices.
            _itemRotation = 360.0f / this.rewardItems.Length;
            // Clears the old slices first, so calling this again replaces the wheel rather than
            // adding to it.
            GuiUtils.DestroyChildren(turnTable);
            var views = new TurnTableItemView[this.rewardItems.Length];
            for (int i = 0; i < this.rewardItems.Length; i++) {
                var itemDef = this.rewardItems[i];
                GameObject itemObj = Instantiate(tableItemPrefab, turnTable.transform, false);
                // Vector3.back gives a negative z angle, so slice 2 of 8 sits at -90° about z.
                itemObj.transform.Rotate(_itemRotation * i * Vector3.back);
                TurnTableItemView itemView = itemObj.GetComponent<TurnTableItemView>();
                views[i] = itemView;
                itemView.SetPropData(new PropInfo {
                    type = (PropType)itemDef.rewardType,
                    number = itemDef.rewardNumber
                });
            }
            itemViews = views;
        }

        private float _stopRotation = 60;
        private float _totalTime = 3.0f;
        public void StartRotate(PrizeWheelItemDef selectItem) {
            this.selectItem = selectItem;
                
            // Locates the drawn reward's slice by matching ids rather than by reference.
            int index = CollectionUtils.FindIndex<PrizeWheelItemDef>(rewardItems, item => item.id == selectItem.id);
            // Traced with 8 slices and index 2, this gives 360 - 90 = 270. The final z of -(270 +
            // 1800) = -2070 puts slice 2 at -90 - 2070 = -2160, which is exactly six turns, so the
            // drawn slice lands where slice 0 started.
            _stopRotation = 360.0f - _itemRotation * index;
            
            // Starting from zero makes the target angle absolute, so every spin covers the same
            // distance.
            ResetData();
            float randomAngle = UnityEngine.Random.Range(-25.0f, 25.0f);
            randomAngle = 0.0f;
            _stopRotation += randomAngle;
            _time = UnityEngine.Time.time + _totalTime;
            _isRotating = true;
            _rotateSpeed = _initRotateSpeed;
            
            // FastBeyond360 keeps the extra 5 × 360° instead of taking the shortest path, so the
            // wheel turns 1800° plus the target over 3 seconds.
            turnTable.transform.DORotate(new Vector3(0.0f, 0.0f, - (_stopRotation + 360.0f * 5.0f)), _totalTime, RotateMode.FastBeyond360).OnComplete(AfterRotate);
        }

        void AfterRotate() {
            // Called when the tween completes, which lets the play button start a new draw.
            _isRotating = false;
        }

        private float _initRotateSpeed = 800.0f;
        private float _acceleration = -200.0f;
        private float _rotateSpeed = 800.0f;
    }
}
