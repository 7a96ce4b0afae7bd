using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    /// <summary>
    /// NGUI spring panel list, scrolling horizontal.
    /// </summary>
    public class LJUIMazeMainItemList : LJUIWidgetContainer
    {   
        /// <summary>
        /// Found in Initial as the first UIPanel under this widget; scrolling, culling and
        /// positioning all act on it.
        /// </summary>
        protected UIPanel scrollPanel = null;        
        protected Transform copyItem = null;
        protected int      useCount = 0;
        /// <summary>
        /// Cache of widgets found inside items, keyed by item name then control name, so repeated
        /// FindWidget calls skip the child search.
        /// </summary>
        private   Dictionary<string,Dictionary<string,LJUIWidget>> cpItems = new Dictionary<string,Dictionary<string,LJUIWidget>>();
        /// <summary>
        /// Clones made from the template item, in creation order; indices used by ShowItem,
        /// HideItem, DeleteItem and GetChild refer to this list.
        /// </summary>
        private   List<GameObject> cpObjs = new List<GameObject>();
    //initial position of the scroll panel
        private   Vector3 initialPos = Vector3.zero;
    //itemCount
    public int itemCount = -1;
    /// <summary>
    /// Initializes a new instance of the <see cref="Cymevel.Mercenary2.UI.Show.Widget.LJUIMazeMainItemList"/> class.
    /// </summary>
    /// <param name='name'>
    /// Name.
    /// </param>
    /// <param name='tran'>
    /// Tran.
    /// </param>
    public LJUIMazeMainItemList(string name, Transform tran) : base( name, tran )
    {
    }

    /// <summary>
    /// Initial this instance.
    /// </summary>
    protected override bool Initial()
    {
        if ( base.Initial() )
        {
            if ( cachedTransform != null )
            {
                scrollPanel  = cachedTransform.GetComponentInChildren<UIPanel>();
                if ( scrollPanel == null )
                {
                    return false;
                }

                // Remembered so ResetPosition and SetPosition can move the panel relative to where
                // the layout placed it.
                initialPos = scrollPanel.transform.localPosition;
                scrollPanel.InitLocalPosition = initialPos;
                // Every clip move re-runs OnMove, which turns clones on or off depending on how
                // far they are from the visible window.
                scrollPanel.onClipMove = OnMove;
            }
            return true;               
        }
        return false;
    }
	
    protected virtual void OnMove(UIPanel panel)
	{
		for (int i=0; i<cpObjs.Count; i++)
        {
			Transform t = cpObjs[i].transform;
            if (t == null)
                continue;
			// A clone is deactivated once it lies more than 554 units past either side of the clip
			// region. For example, with clipOffset.x at 1000, a clone at x = 400 gives 954 < 1000
			// and is hidden.
			if (t.localPosition.x+554 < scrollPanel.clipOffset.x)
			{
                // A clone the player is still pressing stays active, so hiding it does not cut off
                // an ongoing touch or drag.
                if(!UICamera.IsPressed(t.gameObject))
				    NGUITools.SetActive(t.gameObject, false);
			}
			else if (t.localPosition.x-554 > scrollPanel.baseClipRegion.z + scrollPanel.clipOffset.x)
			{
                if(!UICamera.IsPressed(t.gameObject))
				    NGUITools.SetActive(t.gameObject, false);
			}
			else
			{
				// Clones inside the margin are switched back on, so scrolling back restores them.
				NGUITools.SetActive(t.gameObject, true);
			}
        }
	}
	
    /// <summary>
    /// Gets the cp item.
    /// </summary>
    /// <returns>
    /// The cp item.
    /// </returns>
    /// <param name='name'>
    /// Name.
    /// </param>
    private Transform GetCpItem(string name)
    {
        // Every call overwrites copyItem, so the template last looked up is the one ClearItem
        // deactivates later.
        copyItem = FindChild(name, cachedTransform);
        if( copyItem != null )
        {
            // The template itself is hidden; only its copies are shown in the list.
            NGUITools.SetActive( copyItem.gameObject, false);
        }
        return copyItem;
    }

    /// <summary>
    /// Creates the items.
    /// </summary>
    /// <returns>
    /// The items.
    /// </returns>
    /// <param name='count'>
    /// Count.
    /// </param>
    public bool CreateItems( int count, string itemName)
    {
        // Clones are added after any existing ones, but each is named template name plus its loop
        // index, so repeated calls produce duplicate names.
        GetCpItem( itemName );

        if( copyItem == null )
            return false;

        for( int i = 0; i < count; ++i)
        {
            GameObject go = UIUtils.CopyObject( copyItem.gameObject );
            go.name = copyItem.name + i;
            cpObjs.Add( go );
        }

        // useCount is set to this call's count, not the list size, even when clones from earlier
        // calls are still present.
        useCount = count;
        return true;
    }

    /// <summary>
    /// Appends the item.
    /// </summary>
    /// <returns>
    /// The item.
    /// </returns>
    public GameObject AppendItem(string itemName, Vector3 pos, int index = -1)
    {
        // Used only in the clone's name; the clone is always added at the end of cpObjs, whatever
        // index is passed.
        int current = index == -1 ? cpObjs.Count : index;

        GetCpItem( itemName );

        if( copyItem == null )
            return null;

        if( index == -1 )
        {
            while( cpObjs.Exists( o => o != null && o.name == copyItem.name + current ) )
                ++current;
        }

        GameObject go = UIUtils.CopyObject( copyItem.gameObject );
        go.name = copyItem.name + current;

		go.transform.localPosition = pos;
		// Sets the scroll end point from the newest item's position, offset down by 160 + 117 =
		// 277 units, the same step used by SetPosition.
		scrollPanel.EndLocalPosition = pos -new Vector3(0,160+117,0);;
        cpObjs.Add( go );

        useCount = cpObjs.Count;
       
        
        return go;
    }

    /// <summary>
    /// Deletes the item.
    /// </summary>
    /// <returns>
    /// The item.
    /// </returns>
    /// <param name='index'>
    /// Index.
    /// </param>
    public bool DeleteItem( int index = -1)
    {
        // -1 removes the first clone. Other indices are not range-checked, and an empty list
        // throws.
        if( index == -1 )
        {
            cpItems.Remove( cpObjs[0].name );
            GameObject.DestroyImmediate( cpObjs[0] );
            cpObjs.RemoveAt(0);
        }
        else
        {
            cpItems.Remove( cpObjs[index].name );
            GameObject.DestroyImmediate( cpObjs[index] );
            cpObjs.RemoveAt( index );
        }

        
        useCount = cpObjs.Count;
        return true;
    }

    /// <summary>
    /// Deletes the item.
    /// </summary>
    /// <param name='obj'>
    /// Object.
    /// </param>
    public bool DeleteItem( GameObject obj)
    {
        for( int i = 0; i < cpObjs.Count; ++i )
        {
            if( obj == cpObjs[i] )
            {
                cpItems.Remove( cpObjs[i].name );
                GameObject.DestroyImmediate( cpObjs[i] );
                cpObjs.RemoveAt( i );
                
                useCount = cpObjs.Count;
                break;
            }
        }

        // After a removal every remaining clone is reactivated, including those OnMove had culled.
        for( int i = 0; i < cpObjs.Count; ++i )
        {
            NGUITools.SetActive( cpObjs[i], true);
        }
        return true;
    }
	

	
    /// <summary>
    /// Sets the item color.
    /// </summary>
    /// <param name='targetName'>
    /// Target name.
    /// </param>
    /// <param name='col'>
    /// Color.
    /// </param>
    public void SetItemColor(string targetName, Color col)
    {
        Transform target = FindChild( targetName, cachedTransform);
        if( target != null )
        {
            UIUtils.SetTargetColor( target, col );
        }
    }

    /// <summary>
    /// Refreshs the layout.
    /// </summary>
    public void RefreshLayout()
    {
      
    }
	 public void RefreshLayoutNoDelay()
    {
     
    }
    /// <summary>
    /// Finds the widget in item.
    /// </summary>
    /// <returns>
    /// The widget.
    /// </returns>
    /// <param name='itemName'>
    /// Item name.
    /// </param>
    /// <param name='ctrlName'>
    /// Ctrl name.
    /// </param>
    public T FindWidget<T>(string itemName, string ctrlName)where T:LJUIWidget
    {
        T t = null;
        // The cached widget is cast to T, so asking for the same names with a different type
        // throws InvalidCastException.
        if( cpItems.ContainsKey( itemName ) && cpItems[itemName].ContainsKey(ctrlName) )
        {
            t = (T)cpItems[itemName][ctrlName];
            return t;
        }

        Transform tran = null;
        tran = FindChild( itemName, cachedTransform );
        if( tran != null )
        {
            t = FindWidget<T>( ctrlName, tran );

            if( cpItems.ContainsKey( itemName ) )
            {
                // Only reached when this control name is missing, so Add never hits a duplicate
                // key here. A null result is cached too.
                cpItems[itemName].Add( ctrlName, t );
            }
            else
            {
                Dictionary<string, LJUIWidget> ite = new Dictionary<string, LJUIWidget>();
                ite.Add( ctrlName, t );
                cpItems[itemName] = ite;
            }  
        }
        return t;
    }

    /// <summary>
    /// Cleares the item.
    /// </summary>
    public void ClearItem()
    {
        for( int i = 0; i < cpObjs.Count; ++i )
        {
            GameObject.DestroyImmediate(cpObjs[i]);
        }
        cpObjs.Clear();
        // Cached widgets are dropped without calling Destroy on them; only Destroy releases them.
        cpItems.Clear();

        if( copyItem != null )
        {
            NGUITools.SetActive(copyItem.gameObject, false);
        }
    }

    /// <summary>
    /// Shows the item.
    /// </summary>
    /// <param name='index'>
    /// Index.
    /// </param>
    public void ShowItem( int index )
    {
        if( index < 0 || index >= cpObjs.Count )
            return;
        
        if( cpObjs[index] != null)
        {
            NGUITools.SetActive(cpObjs[index], true );
        }
        

    }

    /// <summary>
    /// Hides the item.
    /// </summary>
    /// <param name='index'>
    /// Index.
    /// </param>
    public void HideItem( int index )
    {
        if( index < 0 || index >= cpObjs.Count )
            return;
        if( cpObjs[index] != null)
        {
            NGUITools.SetActive(cpObjs[index], false );
        }
    }

    /// <summary>
    /// Hides all items.
    /// </summary>
    public void HideAllItems()
    {
        UIUtils.SetActive(this.cachedTransform.gameObject, false);
    }

    /// <summary>
    /// Shows all items.
    /// </summary>
    public void ShowAllItems()
    {
        UIUtils.SetActive(this.cachedTransform.gameObject, true);
    }

    /// <summary>
    /// Gets the child.
    /// </summary>
    /// <returns>
    /// The child.
    /// </returns>
    /// <param name='itemIndex'>
    /// Item index.
    /// </param>
    /// <param name='childName'>
    /// Child name.
    /// </param>
    public GameObject GetChild(int itemIndex, string childName )
    {
        if( itemIndex < 0 || itemIndex >= cpObjs.Count )
            return null;

        if( cpObjs[itemIndex] != null )
        {
            // A clone with no child of that name gives null.
            Transform child = FindChild( childName, cpObjs[itemIndex].transform);
            return child != null ? child.gameObject : null;
        }

        return null;
    }
    
    /// <summary>
    /// Resets the position.
    /// </summary>
    public void ResetPosition()
    {
        if (scrollPanel != null)
        {
            SpringPanel sp = scrollPanel.GetComponent<SpringPanel>();
            if (sp != null)
                sp.enabled = false;
            // The SpringPanel is disabled first so it does not keep animating the panel away from
            // the restored position.
            scrollPanel.transform.localPosition = initialPos;
            scrollPanel.clipOffset = Vector2.zero;
        }
    }
    
    public void SetPosition(int itemIndex)
    {
        // Items sit 277 units apart. Near the end the panel is pinned to (itemCount - 3) * 277 -
        // 53. For example, itemCount 10 gives an offset of 7 * 277 - 53 = 1886.
        if ((itemCount -3) < (itemIndex))
        {
            // The panel moves one way and clipOffset the other by the same amount, so the visible
            // content shifts without moving the clip window on screen.
            scrollPanel.transform.localPosition = initialPos - new Vector3( (itemCount -3) * 277-53 , 0, 0);
            scrollPanel.clipOffset = Vector2.zero + new Vector2( (itemCount -3) * 277 -53, 0);
           
            return;
        }
        // itemIndex is 1-based. Values below 1 leave the position unchanged, and so does an unset
        // itemCount of -1.
        if (itemIndex < 1 || itemCount < 0) return;
        itemIndex--;
        if (scrollPanel != null)
        {
            SpringPanel sp = scrollPanel.GetComponent<SpringPanel>();
            if (sp != null)
                sp.enabled = false;
            // For example, itemIndex 4 becomes 3, giving a scroll of 3 * 277 = 831 units.
            scrollPanel.transform.localPosition = initialPos - new Vector3(itemIndex * 277, 0, 0);
            scrollPanel.clipOffset = Vector2.zero + new Vector2(itemIndex * 277, 0);
        }
       


    }
    /// <summary>
    /// Sets the visible.
    /// </summary>
    /// <param name='isVisible'>
    /// If set to <c>true</c> is visible.
    /// </param>
    public void SetVisible(bool isVisible)
    {
        if( scrollPanel != null )
        {
            // Hiding uses alpha 0.001 rather than 0, matching the faded state the other list uses.
            scrollPanel.alpha = isVisible ? 1.0f : 0.001f;
        }
    }

    /// <summary>
    /// Destroy this instance.
    /// </summary>
    public override void Destroy()
    {
        foreach( KeyValuePair< string, Dictionary<string, LJUIWidget>> it in cpItems)
        {
            foreach( KeyValuePair<string, LJUIWidget> it2 in it.Value )
            {
                // Releases every cached child widget before the container itself is destroyed.
                if( it2.Value != null )
                    it2.Value.Destroy();
            }
        }
        cpItems.Clear();
        
        base.Destroy();
    }

    }
	
	
}
