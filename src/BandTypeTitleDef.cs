/*
 * Pairs a band member type with its icon sprite, serializable for Unity inspector lists.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class BandTypeTitleDef
{
    public BandMemberType numberType;
    public Sprite Icon;
}
