using System.Collections.Generic;

/// <summary>
/// Draws one of its items with a chance proportional to the item's integer weight.
/// </summary>
public class IntWeightGroupRandom<T>
{
    private readonly List<KeyValuePair<int, T>> _items = new List<KeyValuePair<int, T>>();
    private int _totalWeight;

    /// <summary>
    /// An item with a weight of zero or less can never be drawn and is not kept.
    /// </summary>
    public void AddItem(int weight, T item)
    {
        if (weight <= 0) return;
        _items.Add(new KeyValuePair<int, T>(weight, item));
        _totalWeight += weight;
    }

    /// <summary>
    /// Returns default(T) when no item can be drawn.
    /// </summary>
    public T Next()
    {
        if (_totalWeight <= 0) return default(T);
        var point = UnityEngine.Random.Range(0, _totalWeight);
        foreach (var item in _items)
        {
            if (point < item.Key) return item.Value;
            point -= item.Key;
        }
        return default(T);
    }
}
