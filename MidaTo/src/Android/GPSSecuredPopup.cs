using global::Android.Content;
using static global::Android.Graphics.Bitmap;

namespace MidaTo.Android
{
    /// <summary>
    /// Confirmation popup with a recolored check icon and a message; it has no title.
    /// </summary>
    public class GPSSecuredPopup : MobileBasePopupWithIconMessage
    {
        public GPSSecuredPopup(Context context) : base(context)
        {
            
        }

        protected override void Initialize()
        {
            this.Title = "";

            this.Message = LocalizationManager.Translate("GPSSecuredTitlePopup");

            // we need to set it at runtime as normal xml sets it to svg icon type and fails at building 
            this.iconPopup.SetSvg(ContentView.Context, Resource.Raw._102252_check__1_, "FFDC59=e94e1b;4b4c4c=ffffff");

            // Overrides the base default so touches outside do not close the popup.
            this.OutsideTouchable = false;
        }
    }
}
