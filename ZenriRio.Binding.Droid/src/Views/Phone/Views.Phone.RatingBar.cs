/*
 * Exposes a Java rating bar view to C# by forwarding each member over JNI to the Java method of
 * the same name, and lets Java call back into managed overrides. Calls from C# go through the
 * shared static _members table, which finds each Java method by its name and JNI signature. Calls
 * from Java arrive at the static n_ methods, whose delegates are built lazily by the handler
 * methods each Register attribute names. The ScoreChanged event and SetOnScoreChangedListener
 * share one Java listener slot, joined by a weakly held implementor.
 */
using System;
using System.Text;
using Android.Runtime;
using Android.Views;
using Java.Interop;
using Com.Wootric.Androidsdk.Views.Phone;

namespace Com.Wootric.Androidsdk.Views.Phone
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='RatingBar']"
    [global::Android.Runtime.Register("com/wootric/androidsdk/views/phone/RatingBar", DoNotGenerateAcw=true)]
    public class RatingBar : global::Android.Views.View, global::Android.Views.View.IOnTouchListener
    {

        // Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='RatingBar']/field[@name='SCORE_NOT_SET']"
        [Register("SCORE_NOT_SET")]
        public const int ScoreNotSet = -1;

        /// <summary>
        /// Raw JNI handle of the Java class, read from the shared member table; it hides the base
        /// View's own class_ref so lookups resolve against this class.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Returns the one shared table, so every instance resolves methods against the same cached
        /// Java class and method IDs.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// The runtime compares this class and ThresholdType with an instance's actual type to
        /// choose between virtual and non-virtual Java calls. This keeps a managed subclass that
        /// overrides a member and calls base from looping back into itself.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// The managed type that marks this level of the hierarchy, paired with ThresholdClass.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java object; transfer says whether this peer takes over the given JNI
        /// reference or only borrows it.
        /// </summary>
        protected RatingBar (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Built once per type from the Java class name and this managed type; every member below
        /// looks up its Java method through it with a name-plus-signature key.
        /// </summary>
        static readonly JniPeerMembers _members =  new XAPeerMembers ("com/wootric/androidsdk/views/phone/RatingBar", typeof (RatingBar));

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='RatingBar']/constructor[@name='RatingBar' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [Register (".ctor", "(Landroid/content/Context;)V", "")]
        public unsafe RatingBar (global::Android.Content.Context context)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero handle means the Java side is already constructing this object and
            // activating its managed peer, so a second Java instance must not be created.
            if (Handle != IntPtr.Zero)
                return;

            var __args = stackalloc JniArgumentValue [1];
            // A null context is passed as a Java null rather than rejected here.
            __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            // Passing the runtime type lets a managed subclass get its own Java class created
            // instead of the base one; the result is only a local reference.
            var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", ((object) this).GetType (), __args);
            // Takes ownership of the local reference as this peer's handle; this must precede
            // FinishCreateInstance, which needs the handle to run the Java constructor.
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
        }


        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='RatingBar']/constructor[@name='RatingBar' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
        [Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
        public unsafe RatingBar (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Same activation check as the one-argument constructor; the steps below differ only
            // in signature and argument count.
            if (Handle != IntPtr.Zero)
                return;

            var __args = stackalloc JniArgumentValue [2];
            __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            // A null attrs is passed as a Java null.
            __args [1] = new JniArgumentValue (attrs == null ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
            var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", ((object) this).GetType (), __args);
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
        }


        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='RatingBar']/constructor[@name='RatingBar' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='int']]"
        [Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
        public unsafe RatingBar (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Same activation check and creation order as the other constructors.
            if (Handle != IntPtr.Zero)
                return;

            var __args = stackalloc JniArgumentValue [3];
            __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            __args [1] = new JniArgumentValue (attrs == null ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
            // defStyleAttr is passed unchanged as a Java int.
            __args [2] = new JniArgumentValue (defStyleAttr);
            var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", ((object) this).GetType (), __args);
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", this, __args);
        }

        /// <summary>
        /// Cached callback delegate, created on first request and reused afterwards.
        /// </summary>
        static Delegate cb_isScoreSelected;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on IsScoreSelected, so it is reached by name rather than
        /// by direct calls, which is why unused-member warnings are silenced around it.
        /// </summary>
        static Delegate GetIsScoreSelectedHandler ()
        {
            if (cb_isScoreSelected == null)
                cb_isScoreSelected = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsScoreSelected);
            return cb_isScoreSelected;
        }

        /// <summary>
        /// Entry point from Java: finds the managed peer without taking the borrowed reference and
        /// reads the virtual property, so a subclass override supplies the answer.
        /// </summary>
        static bool n_IsScoreSelected (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Phone.RatingBar __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Phone.RatingBar> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsScoreSelected;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='RatingBar']/method[@name='isScoreSelected' and count(parameter)=0]"
        public virtual unsafe bool IsScoreSelected {
            [Register ("isScoreSelected", "()Z", "GetIsScoreSelectedHandler")]
            get {
                // The argument pointer is null because the Java method takes no parameters.
                return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isScoreSelected.()Z", this, null);
            }
        }

        /// <summary>
        /// Cached delegate for Java calls to getSelectedScore on a managed subclass.
        /// </summary>
        static Delegate cb_getSelectedScore;
#pragma warning disable 0169
        static Delegate GetGetSelectedScoreHandler ()
        {
            if (cb_getSelectedScore == null)
                cb_getSelectedScore = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetSelectedScore);
            return cb_getSelectedScore;
        }

        /// <summary>
        /// Reads SelectedScore on the managed peer and hands the int back to Java unchanged.
        /// </summary>
        static int n_GetSelectedScore (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Phone.RatingBar __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Phone.RatingBar> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.SelectedScore;
        }
#pragma warning restore 0169

        private static Delegate cb_setSelectedScore_I;
#pragma warning disable 0169
        private static Delegate GetSetSelectedScore_IHandler ()
        {
            if (cb_setSelectedScore_I == null)
                cb_setSelectedScore_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetSelectedScore_I);
            return cb_setSelectedScore_I;
        }

        /// <summary>
        /// Java calls to setSelectedScore are routed through the managed setter, so a subclass
        /// override sees the value first.
        /// </summary>
        private static void n_SetSelectedScore_I (IntPtr jnienv, IntPtr native__this, int selectedScore)
        {
            global::Com.Wootric.Androidsdk.Views.Phone.RatingBar __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Phone.RatingBar> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SelectedScore = selectedScore;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='RatingBar']/method[@name='getSelectedScore' and count(parameter)=0]"
        public virtual unsafe int SelectedScore {
            // No range check happens on this side; whatever int the Java method returns is passed
            // through.
            [Register ("getSelectedScore", "()I", "GetGetSelectedScoreHandler")]
            get {
                return _members.InstanceMethods.InvokeVirtualInt32Method ("getSelectedScore.()I", this, null);
            }

            // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='RatingBar']/method[@name='setSelectedScore' and count(parameter)=1 and parameter[1][@type='int']]"
            [Register ("setSelectedScore", "(I)V", "GetSetSelectedScore_IHandler")]
            set {
                var __args = stackalloc JniArgumentValue [1];
                // No range check is made here; any int, including negative values such as
                // ScoreNotSet, goes straight to Java.
                __args [0] = new JniArgumentValue (value);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setSelectedScore.(I)V", this, __args);
            }
        }

        /// <summary>
        /// Cached delegate for Java touch callbacks that must reach a managed override of OnTouch.
        /// </summary>
        static Delegate cb_onTouch_Landroid_view_View_Landroid_view_MotionEvent_;
#pragma warning disable 0169
        static Delegate GetOnTouch_Landroid_view_View_Landroid_view_MotionEvent_Handler ()
        {
            if (cb_onTouch_Landroid_view_View_Landroid_view_MotionEvent_ == null)
                cb_onTouch_Landroid_view_View_Landroid_view_MotionEvent_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_Z) n_OnTouch_Landroid_view_View_Landroid_view_MotionEvent_);
            return cb_onTouch_Landroid_view_View_Landroid_view_MotionEvent_;
        }

        /// <summary>
        /// Resolves the peer and both arguments from their JNI references, then calls the virtual
        /// OnTouch and returns its result to Java.
        /// </summary>
        static bool n_OnTouch_Landroid_view_View_Landroid_view_MotionEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_v, IntPtr native_e)
        {
            global::Com.Wootric.Androidsdk.Views.Phone.RatingBar __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Phone.RatingBar> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Both references are borrowed, so the wrappers take no ownership; a Java null gives a
            // null wrapper.
            global::Android.Views.View v = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_v, JniHandleOwnership.DoNotTransfer);
            global::Android.Views.MotionEvent e = global::Java.Lang.Object.GetObject<global::Android.Views.MotionEvent> (native_e, JniHandleOwnership.DoNotTransfer);
            bool __ret = __this.OnTouch (v, e);
            return __ret;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='RatingBar']/method[@name='onTouch' and count(parameter)=2 and parameter[1][@type='android.view.View'] and parameter[2][@type='android.view.MotionEvent']]"
        [Register ("onTouch", "(Landroid/view/View;Landroid/view/MotionEvent;)Z", "GetOnTouch_Landroid_view_View_Landroid_view_MotionEvent_Handler")]
        public virtual unsafe bool OnTouch (global::Android.Views.View v, global::Android.Views.MotionEvent e)
        {
            // The key joins the Java method name with its JNI signature, which is how the member
            // table finds and caches the method ID.
            const string __id = "onTouch.(Landroid/view/View;Landroid/view/MotionEvent;)Z";
            var __args = stackalloc JniArgumentValue [2];
            // A null view or event is passed as a Java null.
            __args [0] = new JniArgumentValue ((v == null) ? IntPtr.Zero : ((global::Java.Lang.Object) v).Handle);
            __args [1] = new JniArgumentValue ((e == null) ? IntPtr.Zero : ((global::Java.Lang.Object) e).Handle);
            // The boolean is the Java method's reply; for a touch listener, true means the event
            // was consumed.
            var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
            return __rm;
        }
        /// <summary>
        /// Weak link to the implementor that carries ScoreChanged handlers; add and remove share
        /// it, and this view does not keep it alive.
        /// </summary>
        WeakReference weak_implementor_SetOnScoreChangedListener;

        /// <summary>
        /// Factory handed to the event helper; called only when no live implementor is available.
        /// </summary>
        global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListenerImplementor __CreateIOnScoreChangedListenerImplementor ()
        {
            return new global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListenerImplementor (this);
        }

        /// <summary>
        /// Cached delegate for Java calls to setOnScoreChangedListener on a managed subclass.
        /// </summary>
        static Delegate cb_setOnScoreChangedListener_Lcom_wootric_androidsdk_views_phone_OnScoreChangedListener_;

        private static Delegate GetSetOnScoreChangedListener_Lcom_wootric_androidsdk_views_phone_OnScoreChangedListener_Handler()
        {
            if (cb_setOnScoreChangedListener_Lcom_wootric_androidsdk_views_phone_OnScoreChangedListener_ == null)
                cb_setOnScoreChangedListener_Lcom_wootric_androidsdk_views_phone_OnScoreChangedListener_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetOnScoreChangedListener_Lcom_wootric_androidsdk_views_phone_OnScoreChangedListener_);
            return cb_setOnScoreChangedListener_Lcom_wootric_androidsdk_views_phone_OnScoreChangedListener_;
        }

        /// <summary>
        /// Wraps the incoming Java listener as the managed interface without taking its reference
        /// and forwards to the virtual setter.
        /// </summary>
        private static void n_SetOnScoreChangedListener_Lcom_wootric_androidsdk_views_phone_OnScoreChangedListener_(IntPtr jnienv, IntPtr native__this, IntPtr native_onScoreChangedListener)
        {
            global::Com.Wootric.Androidsdk.Views.Phone.RatingBar __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Phone.RatingBar>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListener onScoreChangedListener = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListener>(native_onScoreChangedListener, JniHandleOwnership.DoNotTransfer);
            __this.SetOnScoreChangedListener(onScoreChangedListener);
        }

        [global::Android.Runtime.Register("setOnScoreChangedListener", "(Lcom/wootric/androidsdk/views/phone/OnScoreChangedListener;)V", "GetSetOnScoreChangedListener_Lcom_wootric_androidsdk_views_phone_OnScoreChangedListener_Handler")]
        public virtual unsafe void SetOnScoreChangedListener(global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListener onScoreChangedListener)
        {
            const string __id = "setOnScoreChangedListener.(Lcom/wootric/androidsdk/views/phone/OnScoreChangedListener;)V";
            var __args = stackalloc JniArgumentValue[1];
            // A null listener is sent as a Java null, which is how the ScoreChanged remove
            // accessor detaches its implementor.
            __args[0] = new JniArgumentValue((onScoreChangedListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object)onScoreChangedListener).Handle);
            // The event and direct calls both go through this one setter, so calling it directly
            // can replace the implementor that ScoreChanged installed.
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        /// <summary>
        /// Cached delegate for Java calls to setScale on a managed subclass.
        /// </summary>
        static Delegate cb_setScale_Ljava_lang_String_I;
        private static Delegate GetSetScale_Ljava_lang_String_IHandler ()
        {
            if (cb_setScale_Ljava_lang_String_I == null)
                cb_setScale_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_SetScale_Ljava_lang_String_I);
            return cb_setScale_Ljava_lang_String_I;
        }

        private static void n_SetScale_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_surveyType, int surveyTypeScale)
        {
            global::Com.Wootric.Androidsdk.Views.Phone.RatingBar __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Phone.RatingBar> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Converts the borrowed Java string to a managed string; the reference itself is not
            // released here.
            string surveyType = JNIEnv.GetString (native_surveyType, JniHandleOwnership.DoNotTransfer);
            __this.SetScale (surveyType, surveyTypeScale);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='RatingBar']/method[@name='setScale' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
        [Register ("setScale", "(Ljava/lang/String;I)V", "GetSetScale_Ljava_lang_String_IHandler")]
        public virtual unsafe void SetScale (string surveyType, int surveyTypeScale)
        {
            const string __id = "setScale.(Ljava/lang/String;I)V";
            // Creates a local Java string reference that this method owns and must release.
            IntPtr native_surveyType = JNIEnv.NewString (surveyType);
            try {
            	var __args = stackalloc JniArgumentValue [2];
            	__args [0] = new JniArgumentValue (native_surveyType);
            	__args [1] = new JniArgumentValue (surveyTypeScale);
            	_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
            	// Runs even when the Java call throws, so the local reference is never leaked; JNI
            	// limits how many local references a frame may hold.
            	JNIEnv.DeleteLocalRef (native_surveyType);
            }
        }

        /// <summary>
        /// Cached delegate for Java calls to setSelectedColor on a managed subclass.
        /// </summary>
        static Delegate cb_setSelectedColor_I;
#pragma warning disable 0169
        static Delegate GetSetSelectedColor_IHandler ()
        {
            if (cb_setSelectedColor_I == null)
                cb_setSelectedColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetSelectedColor_I);
            return cb_setSelectedColor_I;
        }

        /// <summary>
        /// Routes a Java setSelectedColor call through the virtual managed method.
        /// </summary>
        static void n_SetSelectedColor_I (IntPtr jnienv, IntPtr native__this, int selectedColor)
        {
            global::Com.Wootric.Androidsdk.Views.Phone.RatingBar __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Phone.RatingBar> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetSelectedColor (selectedColor);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/class[@name='RatingBar']/method[@name='setSelectedColor' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("setSelectedColor", "(I)V", "GetSetSelectedColor_IHandler")]
        public virtual unsafe void SetSelectedColor (int selectedColor)
        {
            const string __id = "setSelectedColor.(I)V";
            var __args = stackalloc JniArgumentValue [1];
            // The int is sent unchanged; no conversion from a managed color type happens here.
            __args [0] = new JniArgumentValue (selectedColor);
            _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
        }

        public event EventHandler<global::Com.Wootric.Androidsdk.Views.Phone.ScoreChangedEventArgs> ScoreChanged {
            add {
                // Reuses the implementor held by the weak reference if it is still alive;
                // otherwise creates one, stores it and registers it through
                // SetOnScoreChangedListener, then appends the handler.
                global::Java.Interop.EventHelper.AddEventHandler<global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListener, global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListenerImplementor>(
                        ref weak_implementor_SetOnScoreChangedListener,
                        __CreateIOnScoreChangedListenerImplementor,
                        SetOnScoreChangedListener,
                        (__h) => __h.Handler += value);
            }
            remove {
                // Removes the handler, and once __IsEmpty reports no handlers left, clears the
                // Java listener by setting it to null.
                global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListener, global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListenerImplementor>(
                        ref weak_implementor_SetOnScoreChangedListener,
                        global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListenerImplementor.__IsEmpty,
                        __v => SetOnScoreChangedListener (null),
                        __h => __h.Handler -= value);
            }
        }
    }
}
