/*
 * Declares ListView as an empty class with no members.
 */
using DG.Tweening;
using RedGift;
using Mmo;
using strange.extensions.mediation.api;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.signal.impl;


public class ListView {    }
