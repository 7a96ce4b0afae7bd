using UnityEngine;
using Cymevel.Mercenary2.Entity.UI;
using Cymevel.Mercenary2.Entity;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    /// <summary>
    /// Slot.
    /// </summary>
    public class LJUISlot : LJUIEventWidget
    {
        //ngui slot instance
        private UISlot nguiSlot = null;
        /// <summary>
        /// Holds only the icon currently loading or loaded; replacing or destroying the slot
        /// unloads it.
        /// </summary>
        protected LJEntityIcon icon = null;
        /// <summary>
        /// The id of the icon last requested. -1 means none, so the first SetIcon always loads.
        /// </summary>
        private int cacheId = -1;


        /// <summary>
        /// Initializes a new instance of the <see cref="Cymevel.Mercenary2.UI.Show.Widget.LJUISlot"/> class.
        /// </summary>
        /// <param name='name'>
        /// Name.
        /// </param>
        /// <param name='tran'>
        /// Tran.
        /// </param>
        public LJUISlot( string name, Transform tran) : base( name,tran )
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
                    nguiSlot = cachedTransform.GetComponent<UISlot>();

                    if ( nguiSlot == null )
                    {
                        return false;
                    }
                    // Slot events such as drops are re-sent as this widget's own message;
                    // listeners read details through the getters.
                    nguiSlot.AddMessageListener( this, NGUIEventListener );
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether this instance is enable.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is enable; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEnable()
        {
            // Throws if Initial found no UISlot, unlike the setters, which check for one.
            return nguiSlot.Enable;

        }

        /// <summary>
        /// Sets the icon.
        /// </summary>
        /// <param name='tex'>
        /// Texture.
        /// </param>
        public void SetIcon( Texture tex )
        {
            if( nguiSlot != null )
            {
                nguiSlot.SetIcon( tex );
            }
        }


        /// <summary>
        /// Sets the user data.
        /// </summary>
        /// <param name='data'>
        /// Data.
        /// </param>
        public void SetUserData(string data)
        { 
            if ( nguiSlot != null )
            {
                
                nguiSlot.userData = data;
            }
        }

        /// <summary>
        /// Clear this instance.
        /// </summary>
        public void Clear()
        {
            if ( nguiSlot != null )
            {
                nguiSlot.Clear();
            }
            if (icon != null)
            {
                icon.Unload();
            }
            icon = null;
            cacheId = -1;
        }
        
        /// <summary>
        /// Sets the available.
        /// </summary>
        /// <param name='isAvailable'>
        /// If set to <c>true</c> is available.
        /// </param>
        public void SetAvailable( bool isAvailable )
        {
            if ( nguiSlot != null )
            {
                nguiSlot.Enable = isAvailable;
            }    
        }

        /// <summary>
        /// Sets the movalbe.
        /// </summary>
        /// <param name="isMovable">
        /// If set to <c>true</c> is movable.
        /// </param>
        public void SetMovalbe( bool isMovable )
        {
            if ( nguiSlot != null )
            {
                nguiSlot.CanMove = isMovable;
            }    
        }

        /// <summary>
        /// nguis the event listener.
        /// </summary>
        /// <param name='obj'>
        /// Object.
        /// </param>
        private void NGUIEventListener( object obj)
        {
            SendMessage(this);
        }
        /// <summary>
        /// Gets the source slot user data.
        /// </summary>
        /// <returns>
        /// The source slot user data.
        /// </returns>
        public string GetSourceSlotUserData()
        {
            string ret = string.Empty;
            if ( nguiSlot != null )
            {               
                // Returns the empty default when the slot has no source slot.
                ret = nguiSlot.GetSourceSlot() != null ? nguiSlot.GetSourceSlot().userData : ret;
            }    
            return ret;
        }

		/// <summary>
		/// Gets the me slot user data.
		/// </summary>
		/// <returns>
		/// The me slot user data.
		/// </returns>
		public string GetMeSlotUserData()
		{
			string ret = string.Empty;
			if ( nguiSlot != null )
			{               
				ret=nguiSlot.userData;
			}    
			return ret;
		}

        /// <summary>
        /// Gets the source slot key.
        /// </summary>
        /// <returns>
        /// The source slot key.
        /// </returns>
        public string GetSourceSlotKey()
        {
            string ret = string.Empty;
            if ( nguiSlot != null )
            {               
                ret = nguiSlot.GetSourceSlot() != null ? nguiSlot.GetSourceSlot().key : ret;
            }    
            return ret;
        }
        /// <summary>
        /// Sets the slot key.
        /// </summary>
        /// <param name='key'>
        /// Key.
        /// </param>
        public void SetSlotKey( string key )
        {
            if ( nguiSlot != null )
            {               
                nguiSlot.key= key;
            }    
            
        }
        /// <summary>
        /// Sets the icon.
        /// </summary>
        /// <param name='iconId'>
        /// Icon identifier.
        /// </param>
        public void SetIcon(int iconId)
        {
            // Asking for the same id again does nothing, so no duplicate load starts.
            if (cacheId != iconId)
            {
                if (icon != null)
                {
                    // The previous icon is unloaded before the new load, so only one is ever held.
                    icon.Unload();
                    icon = null;
                }
                
                cacheId = iconId;
                icon = new LJEntityIcon();
                // The texture is applied later in OnIconOK, once the load finishes.
                icon.Load(iconId, OnIconOK,false);
            }
        }

        /// <summary>
        /// Raises the icon OK event.
        /// </summary>
        void OnIconOK()
        {
            // Returns early when the slot was destroyed and the icon cleared before the load
            // finished.
            if (icon == null)
            {
                return;
            }

            SetIcon(icon.texture);
        }

        /// <summary>
        /// Gets the type of the op.
        /// </summary>
        /// <returns>
        /// The op type.
        /// </returns>
        public UISlot.SlotOperateType GetOpType()
        {
            if( nguiSlot != null )
            {
                return nguiSlot.opType;
            }
            return UISlot.SlotOperateType.None;
        }

        /// <summary>
        /// Sets the slot user data.
        /// </summary>
        /// <param name='data'>
        /// Data.
        /// </param>
        public void SetSlotUserData(string data)
        {
            if( nguiSlot != null )
            {
                nguiSlot.userData = data;
            }
        }

        public override void Destroy()
        {
            // The icon is released before the slot itself, so a load that finishes late finds icon
            // null and does nothing.
            if (icon != null)
            {
                icon.Unload();
            }
            icon = null;

            if (nguiSlot != null)
            {
                nguiSlot.Destroy();
            }
            nguiSlot = null;

            base.Destroy();
        }
    }
}
