/*
 * Serializable data pairing a skin id with its background, title and question sprites.
 */
using Mmo;
using UnityEngine;

[System.Serializable]
public class MissionSkin
{
    public int skinId;
    public Sprite bg;
    public Sprite titleBg;
    public Sprite questionBg;
}
