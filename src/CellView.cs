/*
 * Shows one cell's number and background textures from its CellData. Texture refreshes are
 * deferred to the next Update after num or data changes, so several changes in one frame cause a
 * single refresh. Both textures are looked up by num through the factory.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellView:MonoBehaviour
{
    private CellData _data;
    private bool m_DelayedUpdateVisuals;
    [SerializeField] private RawImage _numberImage;
    [SerializeField] private RawImage _bgImage;

    private HexagonViewFactory _hexagonViewFactory =>
        StrangeIocUtils.GetInstance<HexagonViewFactory>();
    private void Awake()
    {

    }
    
    public int num
    {
        // Reading with no data gives 0; writing creates a CellData first if none exists, which
        // SetGoalNum relies on.
        get => data?.num ?? 0;
        set
        {
            if (_data == null)
            {
                _data = new CellData();
            }
            _data.num = value;
            m_DelayedUpdateVisuals = true;
        }
    }

    public CellData data
    {
        get => _data;
        set
        {
            _data = value;
            // Setting null throws here when data.num is read.
            num = data.num;
            m_DelayedUpdateVisuals = true;
        }
    }

    private void Update()
    {
        if (m_DelayedUpdateVisuals)
        {
            m_DelayedUpdateVisuals = false;
            UpdateVisuals();
        }
    }

    private void UpdateVisuals()
    {
        if (_data != null)
        {
            // num indexes both texture arrays directly, so it must be within the bounds of each.
            _numberImage.texture = _hexagonViewFactory.GetCellNumTexture(num);
            _bgImage.texture = _hexagonViewFactory.GetCellBgTexture(num);
        }
    }
}
