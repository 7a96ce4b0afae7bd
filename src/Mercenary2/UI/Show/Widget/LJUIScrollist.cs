using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    /// <summary>
    /// NGUI spring panel list.
    /// </summary>
    public class LJUIScrollist : LJUIWidgetContainer
    {
        protected UIPanel scrollPanel = null;
        /// <summary>
        /// Optional. Without a UITable, reordering, RefreshLayout and the fade-in are all skipped.
        /// </summary>
        protected UITable table = null;
        protected Transform copyItem = null;
        protected int      useCount = 0;
        private   Dictionary<string,Dictionary<string,LJUIWidget>> cpItems = new Dictionary<string,Dictionary<string,LJUIWidget>>();
        private   List<GameObject> cpObjs = new List<GameObject>();
        //initial position of the scroll panel
        private   Vector3 initialPos = Vector3.zero;
    /// <summary>
    /// Initializes a new instance of the <see cref="Cymevel.Mercenary2.UI.Show.Widget.LJUIScrollist"/> class.
    /// </summary>
    /// <param name='name'>
    /// Name.
    /// </param>
    /// <param name='tran'>
    /// Tran.
    /// </param>
    public LJUIScrollist(string name, Transform tran) : base( name, tran )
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

                initialPos = scrollPanel.transform.localPosition;
                scrollPanel.InitLocalPosition = initialPos;
                //sort child objects
                table = cachedTransform.GetComponentInChildren<UITable>();
                if (table != null)
                    table.IsSort = true;
            }
            return true;               
        }
        return false;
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
        copyItem = FindChild(name, cachedTransform);
        if( copyItem != null )
        {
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
        GetCpItem( itemName );

        if( copyItem == null )
            return false;

        for( int i = 0; i < count; ++i)
        {
            GameObject go = UIUtils.CopyObject( copyItem.gameObject );
            go.name = copyItem.name + i;
            cpObjs.Add( go );

            // Flags the clone's parent table to re-layout on its next update rather than here for
            // each clone.
            if( go.transform.parent.GetComponent<UITable>() != null)
            {
                go.transform.parent.GetComponent<UITable>().repositionNow = true;
            }
        }

        useCount = count;
        return true;
    }

    /// <summary>
    /// Appends the item.
    /// </summary>
    /// <returns>
    /// The item.
    /// </returns>
    public GameObject AppendItem(string itemName, int index = -1)
    {
        // Used only in the clone's name; the clone is always added to the end of cpObjs.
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
        cpObjs.Add( go );

        if( go.transform.parent.GetComponent<UITable>() != null)
        {
            go.transform.parent.GetComponent<UITable>().repositionNow = true;
        }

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

        if( table != null)
        {
            table.repositionNow = true;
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
               
                if( table != null)
                {
                    
                    table.repositionNow = true;
                }
               
                useCount = cpObjs.Count;
                break;
            }
        }

        // Every remaining clone is reactivated after a removal, including ones hidden by HideItem.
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
        if( table != null)
        {
            table.onReposition =  OnTableRepositionDone;
            // The panel is faded to 0.001 until the delayed reposition calls
            // OnTableRepositionDone, so items are not seen in their old places.
            table.DelayReposition();
            // Assumes the scrollPanel from Initial; a table found without a panel never reaches
            // here, because Initial failed first.
            scrollPanel.alpha = 0.001f;
        }
    }

    public void RefreshLayoutNoDelay()
    {
        if( table == null )
            return;

        table.onReposition = OnTableRepositionDone;
        // Lays out immediately, but the panel still stays faded until the reposition callback
        // starts the fade-in.
        table.Reposition();
        scrollPanel.alpha = 0.001f;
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
        if( cpItems.ContainsKey( itemName ) && cpItems[itemName].ContainsKey(ctrlName) )
        {
            t = (T)cpItems[itemName][ctrlName];
            return t;
        }

        Transform tran = null;
        tran = FindChild( itemName, cachedTransform );
        if( tran != null )
        {
            // Caches the transform under this widget's name field, not under itemName.
            CacheTran(name,tran);
			
            // Every row holds the same names, so the widget is made from this row (cpItems keeps it),
            // not taken from the container's by-name cache.
            t = FindWidget<T>( ctrlName, tran, false );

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
            GameObject.DestroyImmediate( cpObjs[i] );
        }
        cpObjs.Clear();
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
    /// Gets the item count.
    /// </summary>
    /// <returns>
    /// The item count.
    /// </returns>
    public int GetItemCount()
    {
        return cpObjs.Count;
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
            scrollPanel.transform.localPosition = initialPos;
            scrollPanel.clipOffset = Vector2.zero;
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
            scrollPanel.alpha = isVisible ? 1.0f : 0.001f;
        }
    }

    /// <summary>
    /// Destroy this instance.
    /// </summary>
    public override void Destroy()
    {
        foreach(KeyValuePair< string, Dictionary<string, LJUIWidget>> it in cpItems)
        {
            foreach(KeyValuePair<string, LJUIWidget> it2 in it.Value)
            {
                if( it2.Value != null )
                    it2.Value.Destroy();
            }
        }

        cpItems.Clear();
		
		
		
        base.Destroy();
    }

    /// <summary>
    /// Raises the table reposition done event.
    /// </summary>
    private void OnTableRepositionDone()
    {
        UIPanelTweenAlpha tween = scrollPanel.GetComponent<UIPanelTweenAlpha>();
        if( tween == null )
        {
            // Created on first use and reused afterwards, so later calls keep the original alphas
            // and delay.
            tween = scrollPanel.gameObject.AddComponent<UIPanelTweenAlpha>();
            tween.beginAlpha = 0.001f;
            tween.endAlpha   = 1.0f;
            // Fades in from 0.001 to 1 after a 0.2-second delay, matching the alpha set by
            // RefreshLayout.
            tween.delay      = 0.2f;
        }
        tween.Start();
        // Cleared so a reposition started elsewhere does not start the fade again.
        table.onReposition = null;
    }
}
	
	
}
