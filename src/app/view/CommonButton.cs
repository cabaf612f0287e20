/*
 * Wraps a UI button built from cached child objects. Its properties expose the label text, the
 * click target, function name and callback, and toggle the children for the animation, the
 * disabled overlay, scaling and colour effects. Start syncs the disabled overlay with the button's
 * initial enabled state, hides the animation and then calls the OnStart hook for subclasses.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class CommonButton : View
    {
        public UICache Basic = null;
        public UICache Box = null;
        public UICache Anim = null;
        public UICache Effect = null;
        public UICache Disabled = null;
        public UILabel Label = null;
        public UIButtonMessage BtnMessage = null;
        public UIButton Btn = null;
        public UIButtonColor BtnEffect = null;
        public UIButtonScale BtnScale = null;


        #region Unity
        void Start()
        {
            // Writing the button's own current state back through IsEnable shows or hides the
            // Disabled overlay to match it.
            IsEnable = Btn.isEnabled;
            IsActiveAnim = false;

            OnStart();
        }
        #endregion

        /// <summary>
        /// Subclass hook, called at the end of Start after the enable state and animation are set.
        /// </summary>
        protected virtual void OnStart() { }


        #region Get/Set
        public string Text
        {
            get
            {
                // With no Label, reads return an empty string and writes are ignored.
                return (null != Label) ? Label.text : string.Empty;
            }
            set
            {
                if (null != Label)
                    Label.text = value;
            }
        }

        public bool IsActiveAnim
        {
            get
            {
                return Anim.gameObject.activeSelf;
            }
            set
            {
                // This toggles the whole Anim object rather than a component flag.
                Anim.gameObject.SetActive(value);
            }
        }

        public GameObject EventReceiver
        {
            get
            {
                // The button message sends clicks to this object, using EventFunctionName as the
                // method to call.
                return BtnMessage.target;
            }
            set
            {
                BtnMessage.target = value;
            }
        }
        public string EventFunctionName
        {
            get
            {
                return BtnMessage.functionName;
            }
            set
            {
                BtnMessage.functionName = value;
            }
        }

        public UIButtonMessage.OnClickCallback CustomCallback
        {
            get
            {
                return BtnMessage.onClick;
            }
            set
            {
                BtnMessage.onClick = value;
            }
        }

        public bool IsEnable
        {
            get
            {
                return Btn.isEnabled;
            }
            set
            {
                Btn.isEnabled = value;
                // The Disabled overlay is visible exactly when the button is disabled.
                Disabled.gameObject.SetActive(!value);
            }
        }

        public bool IsEnableBtnScale
        {
            get
            {
                return BtnScale.gameObject.activeSelf;
            }
            set
            {
                // Activates or deactivates the GameObject that holds the scale effect, not just
                // the component.
                BtnScale.gameObject.SetActive(value);
            }
        }

        public bool IsEnableBtnEffect
        {
            get
            {
                return BtnEffect.gameObject.activeSelf;
            }
            set
            {
                BtnEffect.gameObject.SetActive(value);
            }
        }
        #endregion
    }
}
