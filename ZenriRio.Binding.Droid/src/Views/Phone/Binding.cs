/*
 * Exposes a Java score-change listener interface and a Java tablet survey layout view to managed
 * code, and lets Java call back into managed code. For the listener, an invoker wraps a Java
 * object that implements the interface and calls its method over JNI. An implementor is a
 * Java-visible object that turns each Java callback into a managed EventHandler call with an args
 * object. For the layout, each Java method has a public virtual managed member that calls it
 * through one shared per-type member table. Each method also has a static callback, built lazily
 * as a cached delegate, through which Java reaches managed overrides.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace Com.Wootric.Androidsdk.Views.Phone
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/interface[@name='OnScoreChangedListener']"
    [global::Android.Runtime.Register ("com/wootric/androidsdk/views/phone/OnScoreChangedListener", DoNotGenerateAcw=true)]
    internal class IOnScoreChangedListenerInvoker : global::Java.Lang.Object, IOnScoreChangedListener {
        
        /// <summary>
        /// Member table keyed by the Java interface name. java_class_ref and JniPeerMembers read
        /// from it, so the name must match the Java interface exactly.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/views/phone/OnScoreChangedListener", typeof (IOnScoreChangedListenerInvoker));
        
        /// <summary>
        /// Global reference to the runtime class of the wrapped instance, which can be an
        /// implementing class rather than the interface itself. It is created in the constructor
        /// and released in Dispose, and OnScoreChanged looks up its method ID on it.
        /// </summary>
        IntPtr class_ref;
        
        /// <summary>
        /// Class handle of the interface itself, which Validate uses for its instance-of check.
        /// This differs from class_ref, which holds the concrete class of one wrapped object.
        /// </summary>
        static IntPtr java_class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }
        
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }
        
        /// <summary>
        /// Returns the concrete class held in class_ref, not the interface class, so threshold
        /// checks see the wrapped object's real class.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }
        
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }
        
        /// <summary>
        /// Returns a managed wrapper for a Java handle. transfer tells whether the caller's
        /// reference is handed over or only borrowed.
        /// </summary>
        public static IOnScoreChangedListener GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<IOnScoreChangedListener> (handle, transfer);
        }
        
        /// <summary>
        /// Runs inside the base constructor call, before any wrapper state exists. A handle whose
        /// object does not implement the interface throws InvalidCastException, and the message
        /// names the object's actual Java class.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance (handle), "com.wootric.androidsdk.views.phone.OnScoreChangedListener"));
            return handle;
        }
        
        /// <summary>
        /// Deletes the global class reference at most once. Zeroing the field makes a second
        /// Dispose skip DeleteGlobalRef.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }
        
        /// <summary>
        /// Wraps an existing Java object. Validate has already rejected handles of the wrong type
        /// by the time this body runs.
        /// </summary>
        public IOnScoreChangedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // GetObjectClass yields a local reference that is only valid during the current native
            // frame. It is promoted to a global reference for the lifetime of the wrapper, then
            // the local one is deleted so it does not take a slot in the local reference table.
            IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
            this.class_ref = JNIEnv.NewGlobalRef (local_ref);
            JNIEnv.DeleteLocalRef (local_ref);
        }
        
        /// <summary>
        /// Delegate cached across all instances so the native wrapper is built once.
        /// </summary>
        static Delegate cb_onScoreChanged_II;
        #pragma warning disable 0169
        /// <summary>
        /// Wraps n_OnScoreChanged_II in a JNINativeWrapper delegate on first use and returns the
        /// same delegate afterwards.
        /// </summary>
        static Delegate GetOnScoreChanged_IIHandler ()
        {
            if (cb_onScoreChanged_II == null)
                cb_onScoreChanged_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_V) n_OnScoreChanged_II);
            return cb_onScoreChanged_II;
        }
        
        /// <summary>
        /// Java-to-managed entry point. It finds the managed object for native__this without taking
        /// ownership, because the reference belongs to the JNI caller, and forwards both ints
        /// unchanged.
        /// </summary>
        static void n_OnScoreChanged_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
        {
            global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListener __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnScoreChanged (p0, p1);
        }
        #pragma warning restore 0169
        
        /// <summary>
        /// Method ID cached per instance. Zero means it has not been looked up yet.
        /// </summary>
        IntPtr id_onScoreChanged_II;
        public unsafe void OnScoreChanged (int p0, int p1)
        {
            // The lookup uses the concrete class in class_ref and the signature (II)V, two ints
            // returning void. That signature must match the Java method exactly or GetMethodID
            // fails.
            if (id_onScoreChanged_II == IntPtr.Zero)
                id_onScoreChanged_II = JNIEnv.GetMethodID (class_ref, "onScoreChanged", "(II)V");
            // Arguments go on the stack in declaration order. For example, OnScoreChanged(3, 7)
            // puts 3 in slot 0 and 7 in slot 1.
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1);
            // CallVoidMethod dispatches virtually on the Java object, so the implementing class's
            // override runs.
            JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onScoreChanged_II, __args);
        }
        
    }
        
    /// <summary>
    /// Carries the two ints received by the implementor, in the same order, and exposes them
    /// read-only through P0 and P1.
    /// </summary>
    public class ScoreChangedEventArgs : global::System.EventArgs {
        public ScoreChangedEventArgs (int p0, int p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }
        
        int p0;
        public int P0 {
            get { return p0; }
        }
        
        int p1;
        public int P1 {
            get { return p1; }
        }
    }
    
    /// <summary>
    /// Java-visible object registered under its own Java class name. Java code can hold it as a
    /// listener, and each callback it receives is forwarded to Handler.
    /// </summary>
    [global::Android.Runtime.Register ("mono/com/wootric/androidsdk/views/phone/OnScoreChangedListenerImplementor")]
    sealed class IOnScoreChangedListenerImplementor : global::Java.Lang.Object, IOnScoreChangedListener {
        /// <summary>
        /// Passed as sender on every Handler call and fixed at construction.
        /// </summary>
        object sender;
        
        /// <summary>
        /// Public multicast delegate. While it is null, callbacks are dropped without error.
        /// </summary>
        public EventHandler<global::Com.Wootric.Androidsdk.Views.Phone.ScoreChangedEventArgs> Handler;
        
        /// <summary>
        /// Creates the Java object with its no-argument constructor, and the base constructor takes
        /// over the returned local reference.
        /// </summary>
        public IOnScoreChangedListenerImplementor (object sender)
            : base (
                global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/wootric/androidsdk/views/phone/OnScoreChangedListenerImplementor", "()V"),
                JniHandleOwnership.TransferLocalRef)
        {
            // Runs the Java constructor after the managed object is bound to the handle, so any
            // callback during construction already finds this instance.
            global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
            this.sender = sender;
        }
        
        public void OnScoreChanged (int p0, int p1)
        {
            // Copying to a local means an unsubscribe between the null check and the call cannot
            // turn into a NullReferenceException.
            var __h = Handler;
            if (__h != null)
                __h (sender, new global::Com.Wootric.Androidsdk.Views.Phone.ScoreChangedEventArgs (p0, p1));
        }

        /// <summary>
        /// True when no handler is attached to the given implementor.
        /// </summary>
        internal static bool __IsEmpty (IOnScoreChangedListenerImplementor value)
        {
            return value.Handler == null;
        }
    }
}
namespace Com.Wootric.Androidsdk.Views.Tablet
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']"
    [global::Android.Runtime.Register ("com/wootric/androidsdk/views/tablet/SurveyLayoutTablet", DoNotGenerateAcw=true)]
    public class SurveyLayoutTablet : global::Android.Widget.LinearLayout, global::Com.Wootric.Androidsdk.Views.ISurveyLayout, IThankYouLayoutListener, ScoreView.IOnScoreClickListener {
        /// <summary>
        /// Member table for the Java view class. Every Invoke* call below looks up its method by a
        /// "name.signature" string through this table.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/wootric/androidsdk/views/tablet/SurveyLayoutTablet", typeof (SurveyLayoutTablet));
        
        /// <summary>
        /// Hides the inherited class_ref and returns this binding's Java class handle from the
        /// member table.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }
        
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }
        
        /// <summary>
        /// Reports this binding's Java class and managed type to the base object machinery.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }
        
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }
        
        /// <summary>
        /// Wraps a Java view that already exists. transfer decides whether the incoming reference
        /// becomes owned by the wrapper.
        /// </summary>
        protected SurveyLayoutTablet (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
        
        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/constructor[@name='SurveyLayoutTablet' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
        public unsafe SurveyLayoutTablet (global::Android.Content.Context context) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero handle means a Java object is already bound to this instance. Returning
            // early prevents creating a second Java view for it.
            if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                return;
            
            const string __id = "(Landroid/content/Context;)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            // A null context is sent as a Java null reference.
            __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            // Passes the runtime type, so for a managed subclass the subclass's own Java class is
            // instantiated rather than this base class.
            var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
                    // Binds the new local reference to this instance, which takes ownership of it.
                    SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            // The Java constructor runs only after the handle is set, so virtual methods it calls
            // can reach managed overrides on this instance.
            _members.InstanceMethods.FinishCreateInstance (__id, this, __args);
        }
        
        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/constructor[@name='SurveyLayoutTablet' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
        [global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
        public unsafe SurveyLayoutTablet (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Same early return as the one-argument constructor: an object already bound to a
            // handle gets no new Java instance.
            if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                return;
            
            const string __id = "(Landroid/content/Context;Landroid/util/AttributeSet;)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue [2];
            __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            // A null attribute set is sent as a Java null reference, like the context.
            __args [1] = new JniArgumentValue (attrs == null ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
            var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
                    SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance (__id, this, __args);
        }
        
        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/constructor[@name='SurveyLayoutTablet' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='int']]"
        [global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
        public unsafe SurveyLayoutTablet (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Same guard against creating a second Java instance.
            if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                return;
            
            const string __id = "(Landroid/content/Context;Landroid/util/AttributeSet;I)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue [3];
            __args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            __args [1] = new JniArgumentValue (attrs == null ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
            // defStyleAttr is passed unchanged as a Java int.
            __args [2] = new JniArgumentValue (defStyleAttr);
            var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
                    SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance (__id, this, __args);
        }
        
        /// <summary>
        /// Cached delegate for the getEmail callback, shared by all instances.
        /// </summary>
        static Delegate cb_getEmail;
        #pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute on the Email getter, so this delegate is what lets Java
        /// calls to getEmail reach a managed override.
        /// </summary>
        static Delegate GetGetEmailHandler ()
        {
            if (cb_getEmail == null)
                cb_getEmail = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEmail);
            return cb_getEmail;
        }
        
        /// <summary>
        /// Reads Email through the managed property, so an override runs, and returns it to Java as
        /// a new Java string reference.
        /// </summary>
        static IntPtr n_GetEmail (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.Email);
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='getEmail' and count(parameter)=0]"
        public virtual unsafe string Email {
            [global::Android.Runtime.Register ("getEmail", "()Ljava/lang/String;", "GetGetEmailHandler")]
            get {
                const string __id = "getEmail.()Ljava/lang/String;";
                try {
                    // Calls getEmail with no arguments. GetString with TransferLocalRef converts
                    // the result and releases the returned local reference.
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }
        
        /// <summary>
        /// Cached delegate for the getFeedback callback.
        /// </summary>
        static Delegate cb_getFeedback;
        #pragma warning disable 0169
        static Delegate GetGetFeedbackHandler ()
        {
            if (cb_getFeedback == null)
                cb_getFeedback = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetFeedback);
            return cb_getFeedback;
        }
        
        /// <summary>
        /// Java-to-managed path for getFeedback, returning the managed Feedback value as a new Java
        /// string.
        /// </summary>
        static IntPtr n_GetFeedback (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.Feedback);
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='getFeedback' and count(parameter)=0]"
        public virtual unsafe string Feedback {
            [global::Android.Runtime.Register ("getFeedback", "()Ljava/lang/String;", "GetGetFeedbackHandler")]
            get {
                const string __id = "getFeedback.()Ljava/lang/String;";
                try {
                    // Same pattern as Email: a virtual object call whose local reference is
                    // released when it is converted to a managed string.
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }
        
        /// <summary>
        /// Cached delegate for the getSelectedScore callback.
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
        /// Returns the managed SelectedScore value to Java as a plain int, so there is no reference
        /// to manage.
        /// </summary>
        static int n_GetSelectedScore (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.SelectedScore;
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='getSelectedScore' and count(parameter)=0]"
        public virtual unsafe int SelectedScore {
            [global::Android.Runtime.Register ("getSelectedScore", "()I", "GetGetSelectedScoreHandler")]
            get {
                const string __id = "getSelectedScore.()I";
                try {
                    // The int comes back by value, so no reference has to be freed.
                    var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
                    return __rm;
                } finally {
                }
            }
        }
        
        /// <summary>
        /// Cached delegate for the initWithSettings callback.
        /// </summary>
        static Delegate cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_;
        #pragma warning disable 0169
        static Delegate GetInitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_Handler ()
        {
            if (cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ == null)
                cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_InitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_);
            return cb_initWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_;
        }
        
        /// <summary>
        /// Converts both Java arguments without taking ownership, because the JNI caller still owns
        /// them, then calls the managed InitWithSettings.
        /// </summary>
        static void n_InitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_settings, IntPtr native_email)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Wootric.Androidsdk.Objects.Settings settings = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Objects.Settings> (native_settings, JniHandleOwnership.DoNotTransfer);
            string email = JNIEnv.GetString (native_email, JniHandleOwnership.DoNotTransfer);
            __this.InitWithSettings (settings, email);
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='initWithSettings' and count(parameter)=2 and parameter[1][@type='com.wootric.androidsdk.objects.Settings'] and parameter[2][@type='java.lang.String']]"
        [global::Android.Runtime.Register ("initWithSettings", "(Lcom/wootric/androidsdk/objects/Settings;Ljava/lang/String;)V", "GetInitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_Handler")]
        public virtual unsafe void InitWithSettings (global::Com.Wootric.Androidsdk.Objects.Settings settings, string email)
        {
            const string __id = "initWithSettings.(Lcom/wootric/androidsdk/objects/Settings;Ljava/lang/String;)V";
            // Creates a local Java string before the try block. The finally block deletes it
            // whether or not the Java call throws, so repeated calls do not fill the local
            // reference table.
            IntPtr native_email = JNIEnv.NewString (email);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                // A null settings object is sent as a Java null reference.
                __args [0] = new JniArgumentValue (settings == null ? IntPtr.Zero : ((global::Java.Lang.Object) settings).Handle);
                __args [1] = new JniArgumentValue (native_email);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_email);
            }
        }
        
        /// <summary>
        /// Cached delegate for the onDismissClick callback.
        /// </summary>
        static Delegate cb_onDismissClick;
        #pragma warning disable 0169
        static Delegate GetOnDismissClickHandler ()
        {
            if (cb_onDismissClick == null)
                cb_onDismissClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnDismissClick);
            return cb_onDismissClick;
        }
        
        /// <summary>
        /// Forwards a Java onDismissClick call to the managed method, so an override runs.
        /// </summary>
        static void n_OnDismissClick (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnDismissClick ();
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='onDismissClick' and count(parameter)=0]"
        [global::Android.Runtime.Register ("onDismissClick", "()V", "GetOnDismissClickHandler")]
        public virtual unsafe void OnDismissClick ()
        {
            // Takes no arguments, so null is passed as the argument pointer.
            const string __id = "onDismissClick.()V";
            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }
        
        /// <summary>
        /// Cached delegate for the onFacebookBtnClick callback.
        /// </summary>
        static Delegate cb_onFacebookBtnClick;
        #pragma warning disable 0169
        static Delegate GetOnFacebookBtnClickHandler ()
        {
            if (cb_onFacebookBtnClick == null)
                cb_onFacebookBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFacebookBtnClick);
            return cb_onFacebookBtnClick;
        }
        
        /// <summary>
        /// Forwards a Java onFacebookBtnClick call to the managed method.
        /// </summary>
        static void n_OnFacebookBtnClick (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnFacebookBtnClick ();
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='onFacebookBtnClick' and count(parameter)=0]"
        [global::Android.Runtime.Register ("onFacebookBtnClick", "()V", "GetOnFacebookBtnClickHandler")]
        public virtual unsafe void OnFacebookBtnClick ()
        {
            // Calls the Java method virtually with no arguments.
            const string __id = "onFacebookBtnClick.()V";
            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }
        
        /// <summary>
        /// Cached delegate for the onFacebookLikeBtnClick callback.
        /// </summary>
        static Delegate cb_onFacebookLikeBtnClick;
        #pragma warning disable 0169
        static Delegate GetOnFacebookLikeBtnClickHandler ()
        {
            if (cb_onFacebookLikeBtnClick == null)
                cb_onFacebookLikeBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnFacebookLikeBtnClick);
            return cb_onFacebookLikeBtnClick;
        }
        
        /// <summary>
        /// Forwards a Java onFacebookLikeBtnClick call to the managed method.
        /// </summary>
        static void n_OnFacebookLikeBtnClick (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnFacebookLikeBtnClick ();
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='onFacebookLikeBtnClick' and count(parameter)=0]"
        [global::Android.Runtime.Register ("onFacebookLikeBtnClick", "()V", "GetOnFacebookLikeBtnClickHandler")]
        public virtual unsafe void OnFacebookLikeBtnClick ()
        {
            // Calls the Java method virtually with no arguments.
            const string __id = "onFacebookLikeBtnClick.()V";
            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }
        
        /// <summary>
        /// Cached delegate for the onScoreClick callback, which takes one int.
        /// </summary>
        static Delegate cb_onScoreClick_I;
        #pragma warning disable 0169
        static Delegate GetOnScoreClick_IHandler ()
        {
            if (cb_onScoreClick_I == null)
                cb_onScoreClick_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnScoreClick_I);
            return cb_onScoreClick_I;
        }
        
        /// <summary>
        /// Passes scoreValue through unchanged. The managed side does no range check.
        /// </summary>
        static void n_OnScoreClick_I (IntPtr jnienv, IntPtr native__this, int scoreValue)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnScoreClick (scoreValue);
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='onScoreClick' and count(parameter)=1 and parameter[1][@type='int']]"
        [global::Android.Runtime.Register ("onScoreClick", "(I)V", "GetOnScoreClick_IHandler")]
        public virtual unsafe void OnScoreClick (int scoreValue)
        {
            // The signature (I)V means one int argument and a void return.
            const string __id = "onScoreClick.(I)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // The value is sent as a Java int without change. For example, OnScoreClick(9)
                // delivers 9 to the Java method.
                __args [0] = new JniArgumentValue (scoreValue);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
            }
        }
        
        /// <summary>
        /// Cached delegate for the onShouldShowSimpleDialog callback.
        /// </summary>
        static Delegate cb_onShouldShowSimpleDialog;
        #pragma warning disable 0169
        static Delegate GetOnShouldShowSimpleDialogHandler ()
        {
            if (cb_onShouldShowSimpleDialog == null)
                cb_onShouldShowSimpleDialog = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnShouldShowSimpleDialog);
            return cb_onShouldShowSimpleDialog;
        }
        
        /// <summary>
        /// Forwards a Java onShouldShowSimpleDialog call to the managed method.
        /// </summary>
        static void n_OnShouldShowSimpleDialog (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnShouldShowSimpleDialog ();
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='onShouldShowSimpleDialog' and count(parameter)=0]"
        [global::Android.Runtime.Register ("onShouldShowSimpleDialog", "()V", "GetOnShouldShowSimpleDialogHandler")]
        public virtual unsafe void OnShouldShowSimpleDialog ()
        {
            // Calls the Java method virtually with no arguments.
            const string __id = "onShouldShowSimpleDialog.()V";
            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }
        
        /// <summary>
        /// Cached delegate for the onThankYouActionClick callback.
        /// </summary>
        static Delegate cb_onThankYouActionClick;
        #pragma warning disable 0169
        static Delegate GetOnThankYouActionClickHandler ()
        {
            if (cb_onThankYouActionClick == null)
                cb_onThankYouActionClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnThankYouActionClick);
            return cb_onThankYouActionClick;
        }
        
        /// <summary>
        /// Forwards a Java onThankYouActionClick call to the managed method.
        /// </summary>
        static void n_OnThankYouActionClick (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnThankYouActionClick ();
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='onThankYouActionClick' and count(parameter)=0]"
        [global::Android.Runtime.Register ("onThankYouActionClick", "()V", "GetOnThankYouActionClickHandler")]
        public virtual unsafe void OnThankYouActionClick ()
        {
            // Calls the Java method virtually with no arguments.
            const string __id = "onThankYouActionClick.()V";
            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }
        
        /// <summary>
        /// Cached delegate for the onTwitterBtnClick callback.
        /// </summary>
        static Delegate cb_onTwitterBtnClick;
        #pragma warning disable 0169
        static Delegate GetOnTwitterBtnClickHandler ()
        {
            if (cb_onTwitterBtnClick == null)
                cb_onTwitterBtnClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnTwitterBtnClick);
            return cb_onTwitterBtnClick;
        }
        
        /// <summary>
        /// Forwards a Java onTwitterBtnClick call to the managed method.
        /// </summary>
        static void n_OnTwitterBtnClick (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnTwitterBtnClick ();
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='onTwitterBtnClick' and count(parameter)=0]"
        [global::Android.Runtime.Register ("onTwitterBtnClick", "()V", "GetOnTwitterBtnClickHandler")]
        public virtual unsafe void OnTwitterBtnClick ()
        {
            // Calls the Java method virtually with no arguments.
            const string __id = "onTwitterBtnClick.()V";
            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }
        
        /// <summary>
        /// Cached delegate for the setSurveyLayoutListener callback.
        /// </summary>
        static Delegate cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_;
        #pragma warning disable 0169
        static Delegate GetSetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_Handler ()
        {
            if (cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_ == null)
                cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_);
            return cb_setSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_;
        }
        
        /// <summary>
        /// Gets a managed wrapper for the Java listener without taking ownership of its reference,
        /// then calls the managed setter.
        /// </summary>
        static void n_SetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_surveyLayoutListener)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener surveyLayoutListener = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener> (native_surveyLayoutListener, JniHandleOwnership.DoNotTransfer);
            __this.SetSurveyLayoutListener (surveyLayoutListener);
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='setSurveyLayoutListener' and count(parameter)=1 and parameter[1][@type='com.wootric.androidsdk.views.SurveyLayoutListener']]"
        [global::Android.Runtime.Register ("setSurveyLayoutListener", "(Lcom/wootric/androidsdk/views/SurveyLayoutListener;)V", "GetSetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_Handler")]
        public virtual unsafe void SetSurveyLayoutListener (global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener surveyLayoutListener)
        {
            const string __id = "setSurveyLayoutListener.(Lcom/wootric/androidsdk/views/SurveyLayoutListener;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null listener is sent as a Java null reference. Otherwise the listener's
                // existing Java handle is passed, and no new reference is created.
                __args [0] = new JniArgumentValue (surveyLayoutListener == null ? IntPtr.Zero : ((global::Java.Lang.Object) surveyLayoutListener).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
            }
        }
        
        /// <summary>
        /// Cached delegate for the showThankYouLayout callback.
        /// </summary>
        static Delegate cb_showThankYouLayout;
        #pragma warning disable 0169
        static Delegate GetShowThankYouLayoutHandler ()
        {
            if (cb_showThankYouLayout == null)
                cb_showThankYouLayout = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_ShowThankYouLayout);
            return cb_showThankYouLayout;
        }
        
        /// <summary>
        /// Forwards a Java showThankYouLayout call to the managed method.
        /// </summary>
        static void n_ShowThankYouLayout (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet __this = global::Java.Lang.Object.GetObject<global::Com.Wootric.Androidsdk.Views.Tablet.SurveyLayoutTablet> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ShowThankYouLayout ();
        }
#pragma warning restore 0169
        
        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.tablet']/class[@name='SurveyLayoutTablet']/method[@name='showThankYouLayout' and count(parameter)=0]"
        [global::Android.Runtime.Register ("showThankYouLayout", "()V", "GetShowThankYouLayoutHandler")]
        public virtual unsafe void ShowThankYouLayout ()
        {
            // Calls the Java method virtually with no arguments, so a Java subclass override is
            // the one that runs.
            const string __id = "showThankYouLayout.()V";
            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }
        
    }
}
