/*
 * Shows or hides a child HighlightBg object to match the highlight flag, applying changes in
 * Update after the setter runs.
 */
using UnityEngine;

public class ChessboardNodeView : MonoBehaviour
{
    private bool _highlight;
    GameObject _highlightBg;
    private bool _delayedUpdateVisuals;

    public bool highlight
    {
        get { return _highlight; }
        set
        {
            _highlight = value;
            _delayedUpdateVisuals = true;
        }
    }

    private void Awake()
    {
        // Requires a child named HighlightBg; if none exists, Find returns null and reading
        // gameObject throws.
        _highlightBg = transform.Find("HighlightBg").gameObject;
    }

    private void Update()
    {
        if (_delayedUpdateVisuals)
        {
            _delayedUpdateVisuals = false;
            UpdateVisuals();
        }
    }

    void UpdateVisuals()
    {
        _highlightBg.SetActive(highlight);
    }
}
