/*
 * Builds a group of one or two cell views from CellGroupData and animates swapping the positions
 * of a two-cell group. SetGroupData removes the existing children and clears the list. It then
 * asks the factory for a new cell object for each item, parents it under _cells and places it by
 * the group's show type and index. SwapBlock starts a coroutine that tweens the two cells into
 * each other's local positions over half a second. The swapping flag blocks new swaps until that
 * wait ends. The drag and pointer handlers have empty bodies.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Mmo;
using UnityEngine;
using UnityEngine.EventSystems;

public class CellGroupView : MonoBehaviour, IDragHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private GameObject _cells;

    /// <summary>
    /// Cell views in item order; indexes 0 and 1 are the pair that StartSwap exchanges.
    /// </summary>
    private List<CellView> _cellViews = new List<CellView>();

    /// <summary>
    /// Set at the start of StartSwap and cleared after its 0.5 s wait, so SwapBlock ignores calls
    /// in between.
    /// </summary>
    private bool swapping;

    /// <summary>
    /// Resolved from the IoC container on every access rather than cached.
    /// </summary>
    private HexagonViewFactory _hexagonViewFactory =>
        StrangeIocUtils.GetInstance<HexagonViewFactory>();

    private void Awake()
    {
    }

    public void SetGroupData(CellGroupData cellGroupData)
    {
        _cells.DestroyChildren();
        // Clearing the list with the children keeps its indexes matched to the new items only.
        _cellViews.Clear();

        var length = cellGroupData.items.Length;
        for (var i = 0; i < length; i++)
        {
            var cellData = cellGroupData.items[i];
            var view = _hexagonViewFactory.BuildCellView();
            view.transform.parent = _cells.transform;
            view.transform.localPosition = GetCellPosition(cellGroupData.type, i);

            var cellView = view.GetComponent<CellView>();
            cellView.data = cellData;
            _cellViews.Add(cellView);
        }
    }

    /// <summary>
    /// Single cells sit at the origin. TwoLeft and TwoRight place the pair diagonally at x ±25 and
    /// y ±40, and TwoMid places it at x ±50. For example, TwoLeft index 1 gives (25, -40). An index
    /// above 1 throws for two-cell types, and unlisted types return the origin.
    /// </summary>
    private Vector3 GetCellPosition(BlockGroupShowType type, int i)
    {
        if (type == BlockGroupShowType.Single)
        {
            return Vector3.zero;
        }

        if (type == BlockGroupShowType.TwoLeft)
        {
            var poss = new List<Vector3>
            {
                new Vector3(-25, 40),
                new Vector3(+25, -40),
            };
            return poss[i];
        }

        if (type == BlockGroupShowType.TwoRight)
        {
            var poss = new List<Vector3>
            {
                new Vector3(-25, -40),
                new Vector3(+25, 40),
            };
            return poss[i];
        }

        if (type == BlockGroupShowType.TwoMid)
        {
            var poss = new List<Vector3>
            {
                new Vector3(-50, 0),
                new Vector3(+50, 0),
            };
            return poss[i];
        }

        return Vector3.zero;
    }

    public void SwapBlock()
    {
        if (swapping)
        {
            return;
        }

        if (_cellViews == null)
        {
            return;
        }

        // Only two-cell groups swap; a single cell or an empty list does nothing.
        if (_cellViews.Count == 2)
        {
            StartCoroutine(StartSwap());
        }
    }

    private IEnumerator StartSwap()
    {
        swapping = true;
        var cellView0 = _cellViews[0];
        var cellView1 = _cellViews[1];
        // Both start positions are read before either tween starts, so each cell moves to where
        // the other began.
        var pos0 = cellView0.transform.localPosition;
        var pos1 = cellView1.transform.localPosition;
        cellView0.transform.DOLocalMove(pos1, 0.5f);
        cellView1.transform.DOLocalMove(pos0, 0.5f);
        // The wait matches the 0.5 s tween duration, so the flag clears only once both moves have
        // finished.
        yield return new WaitForSeconds(0.5f);
        AfterSwap();
        swapping = false;
        yield return null;
    }

    private void AfterSwap()
    {
    }


    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }
}
