/*
 * Holds the debug button template and the group its clones are placed in.
 */
using Mmo;
using UnityEngine;
using UnityEngine.UI;

public class DebugView : Panel
{
	public GameObject ExampleBtnObj;

	public GameObject ButtonGroup1;

	public void Init()
	{

	}
}
