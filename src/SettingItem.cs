/// <summary>
/// Holds one setting type with an untyped value, which is converted through ConvertUtils to a
/// string, int or float on each read.
/// </summary>
public class SettingItem
{
    public SettingItemType Type { get; set; }
    public object Value { get; set; }

    public string ValueString
    {
        get { return ConvertUtils.ConvertTo<string>(Value); }
    }

    public int ValueInt
    {
        get { return ConvertUtils.ConvertTo<int>(Value); }
    }

    public float ValueFloat
    {
        get { return ConvertUtils.ConvertTo<float>(Value); }
    }

    public SettingItem(SettingItemType type, object value)
    {
        Type = type;
        Value = value;
    }
}
