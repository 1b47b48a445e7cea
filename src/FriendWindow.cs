/*
 * Fills a table with twenty copies of a template item after destroying any existing rows, asks the
 * table to re-lay itself out, and destroys the window when hidden.
 */
using UnityEngine;


public class FriendWindow : BaseWindow
{
	public UITable table;
	public GameObject item;

	private void Start()
	{
		ClearTable ();

		for (int i = 0; i < 20; i++)
		{			
			var child = NGUITools.AddChild(table.gameObject, item);
			NGUITools.SetActive(child, true);
		}
		
		table.repositionNow = true;
	}
	
	private void ClearTable()
	{
		var childs = table.GetChildList ();
		foreach (var child in childs) 
		{
			NGUITools.Destroy(child.gameObject);
		}
	}

	public override void HideWindow()
	{
		base.HideWindow(new EventDelegate.Callback(this.DestroyWindow));
	}
}
