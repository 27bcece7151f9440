/*
 * Declares a shop panel type that adds no members to Panel.
 */
using Mmo;
using UnityEngine;
using UnityEngine.UI;

public class ShopView : Panel
{

}
