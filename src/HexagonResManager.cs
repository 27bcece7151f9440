/*
 * Caches the number and colour skin texture arrays from HexagonSetup.instance in Initialize and
 * returns textures or group prefabs by index. Initialize must run first, and every index must be
 * in range.
 */
using UnityEngine;

public class HexagonResManager
{
    Texture2D[] numTextures;
    Texture2D[] bgTextures;

    public void Initialize()
    {
        numTextures = HexagonSetup.instance.numberSkins;
        bgTextures = HexagonSetup.instance.colorSkins;
    }

    public Texture GetCellNumTexture(int num)
    {
        return numTextures[num];
    }

    public Texture GetCellBgTexture(int bgSkinId)
    {
        return bgTextures[bgSkinId];
    }

    public GameObject GetCellGroupPrefab(BlockGroupShowType type)
    {
        // The enum value cast to int indexes cellGroupPrefabs, so the array order must follow
        // BlockGroupShowType's values.
        return HexagonSetup.instance.cellGroupPrefabs[(int) type];
    }
}
