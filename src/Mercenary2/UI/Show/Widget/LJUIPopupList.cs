using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    /// <summary>
    /// Popup list.
    /// </summary>
    public class LJUIPopupList : LJUIEventWidget
    {
        //nguipopuplist instance
        UIPopupList nguiPopuplist = null;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Cymevel.Mercenary2.UI.Show.Widget.LJUIPopupList"/> class.
        /// </summary>
        /// <param name='name'>
        /// Name.
        /// </param>
        /// <param name='tran'>
        /// Tran.
        /// </param>
        public LJUIPopupList( string name, Transform tran) : base( name, tran )
        {
            
        }

        /// <summary>
        /// Initial this instance.
        /// </summary>
        protected override bool Initial()
        {
            if ( base.Initial() )
            {
                nguiPopuplist = cachedTransform.GetComponent<UIPopupList>();

                if ( nguiPopuplist == null )
                {
                    return false;
                }

                // Selections on the NGUI list are forwarded through OnSelectItem as this widget's
                // own message.
                nguiPopuplist.AddMessageListener( this , OnSelectItem );

                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the options.
        /// </summary>
        /// <param name='options'>
        /// Options.
        /// </param>
        public void CreateOptions( string[] options)
        {
            if( nguiPopuplist == null )
                return;

            // Options are appended to the existing items; earlier options are never cleared, so
            // calling it twice duplicates them.
            for( int i = 0; i < options.Length; ++i )
            {
                nguiPopuplist.items.Add( options[i] as string ); 
            }
        }

        /// <summary>
        /// Raises the select item event.
        /// </summary>
        /// <param name='obj'>
        /// Object.
        /// </param>
        void OnSelectItem (object obj)
        {
            // The NGUI payload is dropped. Listeners get this widget and read the choice through
            // GetSelectedItem or GetSelectedIndex.
            SendMessage( this ); 
        }

        /// <summary>
        /// Gets the selected item.
        /// </summary>
        /// <returns>
        /// The selected item.
        /// </returns>
        public string GetSelectedItem()
        {
            if( nguiPopuplist == null )
                return string.Empty;

            return nguiPopuplist.value;
        }

        /// <summary>
        /// Gets the index of the selected.
        /// </summary>
        /// <returns>
        /// The selected index.
        /// </returns>
        public int GetSelectedIndex()
        {
            if( nguiPopuplist != null )
            {
                return nguiPopuplist.GetSelectedIndex();
            }
            // -1 means no popup list is attached.
            return -1;
        }
    }
}
