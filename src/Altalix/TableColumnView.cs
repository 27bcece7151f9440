/*
 * Shows or hides a column's border through one property whose setter applies the change at once
 * rather than on the next frame.
 */
using Mmo;
using UnityEngine;
using UnityEngine.UI;

namespace Altalix {
    public class TableColumnView : MonoBehaviour {
        [SerializeField] GameObject _border = null;

        bool _borderEnabled;

        public bool borderEnabled {
            get { return _borderEnabled; }
            set {
                _borderEnabled = value;
                _border.SetActive(borderEnabled);
            }
        }
    }
}
