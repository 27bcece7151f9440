/*
 * Keeps a string-keyed dictionary of local values, and each set serializes the whole dictionary to
 * JSON with LitJson.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 游戏数据管理器
/// </summary>
public class GameDataManager
{
    #region local data

    private IDictionary<string, object> _localData = new Dictionary<string, object>();

    public object getLocalDataItem(string key)
    {
        // A key that was never set throws KeyNotFoundException.
        return _localData[key];
    }

    public void setLocalDataItem(string key, object value)
    {
        _localData[key] = value;
        saveLocalData();
    }

    private void saveLocalData()
    {
        var json = JsonMapper.ToJson(_localData);
    }

    #endregion
}
