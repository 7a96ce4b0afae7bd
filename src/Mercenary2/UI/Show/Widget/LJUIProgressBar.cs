using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    /// <summary>
    /// Progress bar.
    /// </summary>
    public class LJUIProgressBar : LJUIEventWidget
    {
        //ngui slider instance
        UISlider nguiSlider = null;

        //ngui Label
        UILabel nguiLabel = null;

        //nguisprite 
        UISprite nguiSprite = null;


        /// <summary>
        /// Initializes a new instance of the <see cref="Cymevel.Mercenary2.UI.Show.Widget.LJUIProgressBar"/> class.
        /// </summary>
        /// <param name='name'>
        /// Name.
        /// </param>
        /// <param name='tran'>
        /// Tran.
        /// </param>
        public LJUIProgressBar( string name, Transform tran) : base( name,tran )
        {

        }

        /// <summary>
        /// Initial this instance.
        /// </summary>
        protected override bool Initial()
        {
            if ( base.Initial() )
            {
                nguiSlider = cachedTransform.GetComponent<UISlider>();

                if ( nguiSlider == null )
                {
                    return false;
                }
                // Starts empty before the listener is attached, so this reset raises no change
                // message.
                nguiSlider.value = 0.0f;
				// Optional. Without a label, SetText and SetTextByKeyWord do nothing.
				nguiLabel  = cachedTransform.GetComponentInChildren<UILabel>();
                nguiSlider.AddMessageListener( this, OnValueChange );
                SetValue(0.0f);


                //Find the child sprite with the greatest depth
                UISprite[] nguiSprites = cachedTransform.GetComponentsInChildren<UISprite>();
                // Keeps the deepest sprite, which NGUI draws on top, as the one SetColor tints. On
                // equal depth the first found is kept.
                for (int i=0;i<nguiSprites.Length;i++)
                {
                   if (nguiSprite == null)
                   {
                       nguiSprite = nguiSprites[i];
                   }
                   else
                   {
                       if (nguiSprites[i].depth > nguiSprite.depth)
                       {
                           nguiSprite = nguiSprites[i];
                       }
                   }
                }
              

                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name='val'>
        /// Value.
        /// </param>
        public void SetValue(float val)
        {
            if( nguiSlider != null )
            {
                //avoid the UISlider zero-value bug
                if (val < 0.001f)
                {
                    nguiSlider.value = val;
                    // A value near zero can still show a sliver of the foreground, so the
                    // foreground is faded to 0.001 instead.
                    nguiSlider.foregroundWidget.alpha = 0.001f;
                }
                else
                {
                    nguiSlider.value = val;
                    // Restores the foreground once the value is large enough, undoing the fade
                    // above.
                    nguiSlider.foregroundWidget.alpha = 1.0f;
                }
            }
        }


        public void SetAdd( bool isAdd )
        {
            // Unlike the other setters, this does not check for a missing slider and throws if
            // Initial failed.
            nguiSlider.isPassOverSytle  = true;
            nguiSlider.isPassOver = isAdd;
        }
        
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>
        /// The value.
        /// </returns>
        public float GetValue()
        {
            if( nguiSlider != null )
            {
                return nguiSlider.value;
            }
            return 0.0f;

        }

        /// <summary>
        /// Raises the value change event.
        /// </summary>
        /// <param name='obj'>
        /// Object.
        /// </param>
        void OnValueChange(object obj )
        {
            // Re-raised as this widget's own message, so listeners read the value with GetValue.
            SendMessage(this);
        } 

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name='text'>
        /// Text.
        /// </param>
        public void SetText(string text)
        {
            if( nguiLabel != null )
            {
                nguiLabel.text = text;
            }
        }

        /// <summary>
        /// Sets the text by key word.
        /// </summary>
        /// <param name='keyWord'>
        /// Key word.
        /// </param>
        /// <param name='appendStr'>
        /// Append string.
        /// </param>
        /// <param name='rgbStr'>
        /// Rgb string.
        /// </param>
        public void SetTextByKeyWord(string keyWord, string appendStr = "", string rgbStr ="")
        {
            if( nguiLabel != null )
            {
                // Styling from a key word is left to the shared LJUIUtils instance; the optional
                // append and colour strings default to empty.
                Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.FillLabelStyle( nguiLabel, keyWord, appendStr, rgbStr );   
            }
        }

        /// <summary>
        /// Sets the color.
        /// </summary>
        /// <param name='color'>
        /// Color.
        /// </param>
        public void SetColor(Color color)
        {
            if( nguiSprite != null )
            {
                nguiSprite.color = color;
            }
        }
    }
}
