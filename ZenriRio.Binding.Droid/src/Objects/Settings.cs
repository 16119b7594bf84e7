/*
 * Exposes a Java settings class to C# through JNI. Each bound property and method looks up its
 * Java member by name and signature in the shared _members table, invokes it on the wrapped Java
 * object, and converts arguments and results across the boundary. The static cb_ fields, the
 * Get...Handler connectors and the n_ callbacks form the reverse path. When a managed subclass
 * overrides a virtual member, Java calls the matching n_ method, which finds the managed object
 * through Self and runs that member. The class also meets IParcelable by forwarding
 * DescribeContents and WriteToParcel to Java, and it exposes the Java CREATOR field and a static
 * FromJson factory.
 */
using System;
using Android.Runtime;
using Android.Net;
using Android.OS;
using Java.Interop;
using Org.Json;

namespace Com.Wootric.Androidsdk.Objects
{
    /// <summary>
    /// Maps this class to the named Java class. DoNotGenerateAcw = true stops a Java callable
    /// wrapper from being produced for Settings itself, because the Java class already exists. Only
    /// managed subclasses get wrapper classes of their own.
    /// </summary>
    [Register("com/wootric/androidsdk/objects/Settings", DoNotGenerateAcw = true)]
    public class Settings : Java.Lang.Object, IParcelable
    {
        /// <summary>
        /// Lookup table shared by every bound member. It holds the Java class reference and
        /// resolves field and method IDs from keys of the form name.signature. A mistyped key
        /// therefore compiles, and fails only when that member is first used at run time.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/wootric/androidsdk/objects/Settings", typeof(Settings));

        /// <summary>
        /// Binds the Java static CREATOR field, which the Android Parcelable contract uses to
        /// rebuild instances from a Parcel.
        /// </summary>
        [Register("CREATOR")]
        public static IParcelableCreator Creator
        {
            get
            {
                // The key joins the field name with its JNI type descriptor. The $ marks Creator
                // as a nested type of Parcelable, and the descriptor must match the Java field
                // exactly or the field lookup fails.
                var __v = _members.StaticFields.GetObjectValue("CREATOR.Landroid/os/Parcelable$Creator;");
                // TransferLocalRef hands the local reference from the field read to the wrapper,
                // which releases it, so no DeleteLocalRef call is needed here. A zero handle gives
                // null.
                return Java.Lang.Object.GetObject<IParcelableCreator>(__v.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Raw JNI handle of the Java class, for code in this assembly that calls JNI functions on
        /// the class directly.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Gives the base Java.Lang.Object machinery this class's member table, so member lookups
        /// made through the base use the Settings class.
        /// </summary>
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// The runtime compares the object's managed type with this threshold to choose between
        /// virtual and non-virtual calls. That comparison is what lets an override call the Java
        /// base implementation without re-entering itself.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Managed counterpart of ThresholdClass; both come from the same _members table, so they
        /// always describe the same class.
        /// </summary>
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps a Java object that already exists. The runtime uses it when
        /// GetObject&lt;Settings&gt; meets a Java reference that has no managed wrapper yet.
        /// transfer tells the wrapper whether it takes over the given reference or must leave it to
        /// the caller.
        /// </summary>
        protected Settings(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Binds the Java no-argument constructor. The connector is empty because constructors are
        /// not virtual, so there is nothing for a subclass to override through a callback.
        /// </summary>
        [Register(".ctor", "()V", "")]
        public unsafe Settings() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // JNI signature of the constructor: no parameters and a void result.
            const string __id = "()V";

            // A handle is already present when Java created the object first and the runtime is
            // now building its managed peer. Creating another Java object here would bind this
            // wrapper to a second, unrelated instance, so construction stops.
            if (Handle != IntPtr.Zero)
                return;

            // GetType() passes the runtime type, so a managed subclass is created as an instance
            // of its own Java wrapper class rather than a plain Settings.
            var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), null);
            // Binds the new reference before the Java constructor body completes. Any callback
            // that the constructor makes into an overridden member can then already find this
            // wrapper through Self.
            SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
            // Finishes the construction begun by StartCreateInstance. The three calls depend on
            // each other and must stay in this order.
            _members.InstanceMethods.FinishCreateInstance(__id, this, null);
        }

        /// <summary>
        /// Resolves the Java this of a callback to its managed wrapper. DoNotTransfer is used
        /// because that reference belongs to the JNI call frame and the JVM frees it when the
        /// callback returns; taking ownership would release it a second time.
        /// </summary>
        static Settings Self(IntPtr jnienv, IntPtr native__this)
        {
            return Java.Lang.Object.GetObject<Settings>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
        }

        // AccountID
        static Delegate cb_getAccountID;
        /// <summary>
        /// Connector named in the getter's Register attribute. The runtime looks it up by that
        /// exact name when a managed subclass overrides AccountID, and registers the returned
        /// delegate as the Java native method. Renaming it without updating the attribute breaks
        /// overriding.
        /// </summary>
        static Delegate GetGetAccountIDHandler()
        {
            // Built on first use and then reused. Keeping the delegate in a static field also
            // keeps it alive while Java holds a pointer to it. In _JniMarshal_PP_L, PP stands for
            // the env and this pointers and L for an object-reference result.
            if (cb_getAccountID == null)
                cb_getAccountID = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetAccountID));
            return cb_getAccountID;
        }

        /// <summary>
        /// Runs when Java calls getAccountID on an instance of a managed subclass. ToLocalJniHandle
        /// gives Java a new local reference that Java then owns, or a null reference when the
        /// property returns null.
        /// </summary>
        static IntPtr n_GetAccountID(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).AccountID);
        }

        /// <summary>
        /// AccountID is a boxed Long, so a null reference from Java arrives as null, not as zero.
        /// Only the getter is bound here. The Java setter takes a primitive long, and because the
        /// types differ, writes go through the separate method SetAccountID.
        /// </summary>
        public virtual unsafe Java.Lang.Long AccountID
        {
            [Register("getAccountID", "()Ljava/lang/Long;", "GetGetAccountIDHandler")]
            get
            {
                // On a plain Settings this is an ordinary virtual call. For a managed subclass the
                // runtime calls Java's getAccountID non-virtually, so base.AccountID inside an
                // override reaches Java instead of looping back through n_GetAccountID.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getAccountID.()Ljava/lang/Long;", this, null);
                // With TransferLocalRef the wrapper takes the returned local reference and
                // releases it; a zero handle gives null.
                return Java.Lang.Object.GetObject<Java.Lang.Long>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // AdminPanelCustomMessage
        static Delegate cb_getAdminPanelCustomMessage;
        /// <summary>
        /// Connector for the getAdminPanelCustomMessage callback. It uses the same create-once
        /// caching as the AccountID connector.
        /// </summary>
        static Delegate GetGetAdminPanelCustomMessageHandler()
        {
            if (cb_getAdminPanelCustomMessage == null)
                cb_getAdminPanelCustomMessage = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetAdminPanelCustomMessage));
            return cb_getAdminPanelCustomMessage;
        }

        /// <summary>
        /// Passes the overriding getter's message object back to Java as a fresh local reference; a
        /// null property value becomes a null reference.
        /// </summary>
        static IntPtr n_GetAdminPanelCustomMessage(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).AdminPanelCustomMessage);
        }

        /// <summary>
        /// Cache for the setter callback. The field name repeats the JNI parameter type, which
        /// keeps it distinct from the getter's cache and from any overload that takes another type.
        /// </summary>
        static Delegate cb_setAdminPanelCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_;
        static Delegate GetSetAdminPanelCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_Handler()
        {
            // _JniMarshal_PPL_V takes env, this and one object argument and returns void, which
            // matches the Java setter's signature.
            if (cb_setAdminPanelCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_ == null)
                cb_setAdminPanelCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetAdminPanelCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_));
            return cb_setAdminPanelCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_;
        }

        /// <summary>
        /// Java-to-managed path for the setter. It resolves this, wraps the incoming argument, and
        /// then assigns through the virtual property, so a managed override of the setter is the
        /// code that runs.
        /// </summary>
        static void n_SetAdminPanelCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_(IntPtr jnienv, IntPtr native__this, IntPtr native_adminPanelCustomMessage)
        {
            var __this = Self(jnienv, native__this);
            // DoNotTransfer is used because the argument reference is owned by the Java caller's
            // frame. A null reference from Java yields a null message.
            var adminPanelCustomMessage = Java.Lang.Object.GetObject<WootricCustomMessage>(native_adminPanelCustomMessage, JniHandleOwnership.DoNotTransfer);
            __this.AdminPanelCustomMessage = adminPanelCustomMessage;
        }

        /// <summary>
        /// Both accessors use the same WootricCustomMessage type, so getter and setter merge into
        /// one read-write property.
        /// </summary>
        public virtual unsafe WootricCustomMessage AdminPanelCustomMessage
        {
            [Register("getAdminPanelCustomMessage", "()Lcom/wootric/androidsdk/objects/WootricCustomMessage;", "GetGetAdminPanelCustomMessageHandler")]
            get
            {
                // The key pairs the Java name with a descriptor that takes no arguments and
                // returns the message class. The descriptor must match the Java declaration
                // exactly.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getAdminPanelCustomMessage.()Lcom/wootric/androidsdk/objects/WootricCustomMessage;", this, null);
                return Java.Lang.Object.GetObject<WootricCustomMessage>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setAdminPanelCustomMessage", "(Lcom/wootric/androidsdk/objects/WootricCustomMessage;)V", "GetSetAdminPanelCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_Handler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // A null value is passed as a null reference rather than skipped, so null reaches
                // the Java setter as null.
                __args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                // The value's handle is only borrowed for the call and the wrapper keeps
                // ownership, so nothing is released afterwards, unlike the string setters.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setAdminPanelCustomMessage.(Lcom/wootric/androidsdk/objects/WootricCustomMessage;)V", this, __args);
            }
        }

        // AdminPanelCustomThankYou
        static Delegate cb_getAdminPanelCustomThankYou;
        /// <summary>
        /// Getter connector for AdminPanelCustomThankYou. It follows the same pattern as the
        /// message getter above, with a different return class.
        /// </summary>
        static Delegate GetGetAdminPanelCustomThankYouHandler()
        {
            if (cb_getAdminPanelCustomThankYou == null)
                cb_getAdminPanelCustomThankYou = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetAdminPanelCustomThankYou));
            return cb_getAdminPanelCustomThankYou;
        }

        /// <summary>
        /// Hands the override's WootricCustomThankYou back to Java as a new local reference, or as
        /// a null reference when the value is null.
        /// </summary>
        static IntPtr n_GetAdminPanelCustomThankYou(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).AdminPanelCustomThankYou);
        }

        static Delegate cb_setAdminPanelCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_;
        /// <summary>
        /// Setter connector. The name must match the third argument of the setter's Register
        /// attribute character for character.
        /// </summary>
        static Delegate GetSetAdminPanelCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_Handler()
        {
            if (cb_setAdminPanelCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_ == null)
                cb_setAdminPanelCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetAdminPanelCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_));
            return cb_setAdminPanelCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_;
        }

        /// <summary>
        /// Wraps the incoming object without taking ownership, then assigns through the virtual
        /// property so an override of the setter receives it.
        /// </summary>
        static void n_SetAdminPanelCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_(IntPtr jnienv, IntPtr native__this, IntPtr native_adminPanelCustomThankYou)
        {
            var __this = Self(jnienv, native__this);
            var adminPanelCustomThankYou = Java.Lang.Object.GetObject<WootricCustomThankYou>(native_adminPanelCustomThankYou, JniHandleOwnership.DoNotTransfer);
            __this.AdminPanelCustomThankYou = adminPanelCustomThankYou;
        }

        /// <summary>
        /// Read-write property over getAdminPanelCustomThankYou and setAdminPanelCustomThankYou;
        /// both use the same Java class, and null passes in both directions.
        /// </summary>
        public virtual unsafe WootricCustomThankYou AdminPanelCustomThankYou
        {
            [Register("getAdminPanelCustomThankYou", "()Lcom/wootric/androidsdk/objects/WootricCustomThankYou;", "GetGetAdminPanelCustomThankYouHandler")]
            get
            {
                // The result is a Java object reference; the line below turns it into the matching
                // managed wrapper and frees the local reference.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getAdminPanelCustomThankYou.()Lcom/wootric/androidsdk/objects/WootricCustomThankYou;", this, null);
                return Java.Lang.Object.GetObject<WootricCustomThankYou>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setAdminPanelCustomThankYou", "(Lcom/wootric/androidsdk/objects/WootricCustomThankYou;)V", "GetSetAdminPanelCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_Handler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // A null value becomes a null JNI reference; any other value passes its existing
                // handle without creating a new reference.
                __args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setAdminPanelCustomThankYou.(Lcom/wootric/androidsdk/objects/WootricCustomThankYou;)V", this, __args);
            }
        }

        // AdminPanelTimeDelay
        static Delegate cb_getAdminPanelTimeDelay;
        /// <summary>
        /// Connector for an int getter. _JniMarshal_PP_I returns a Java int, which maps straight to
        /// a C# int.
        /// </summary>
        static Delegate GetGetAdminPanelTimeDelayHandler()
        {
            if (cb_getAdminPanelTimeDelay == null)
                cb_getAdminPanelTimeDelay = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetAdminPanelTimeDelay));
            return cb_getAdminPanelTimeDelay;
        }

        /// <summary>
        /// The result is a primitive, so the int goes back to Java as it is and no local reference
        /// is created.
        /// </summary>
        static int n_GetAdminPanelTimeDelay(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).AdminPanelTimeDelay;
        }

        /// <summary>
        /// Cache for the int setter's callback; the _I suffix is the JNI code for an int parameter.
        /// </summary>
        static Delegate cb_setAdminPanelTimeDelay_I;
        static Delegate GetSetAdminPanelTimeDelay_IHandler()
        {
            if (cb_setAdminPanelTimeDelay_I == null)
                cb_setAdminPanelTimeDelay_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_SetAdminPanelTimeDelay_I));
            return cb_setAdminPanelTimeDelay_I;
        }

        /// <summary>
        /// The int argument arrives by value, so unlike the object setters there is nothing to wrap
        /// or release.
        /// </summary>
        static void n_SetAdminPanelTimeDelay_I(IntPtr jnienv, IntPtr native__this, int adminPanelTimeDelay)
        {
            Self(jnienv, native__this).AdminPanelTimeDelay = adminPanelTimeDelay;
        }

        /// <summary>
        /// A primitive int has no null state. Getter and setter agree on the type, so they form one
        /// read-write property.
        /// </summary>
        public virtual unsafe int AdminPanelTimeDelay
        {
            [Register("getAdminPanelTimeDelay", "()I", "GetGetAdminPanelTimeDelayHandler")]
            get
            {
                // InvokeVirtualInt32Method reads the Java int result directly, with no handle
                // ownership involved.
                return _members.InstanceMethods.InvokeVirtualInt32Method("getAdminPanelTimeDelay.()I", this, null);
            }
            [Register("setAdminPanelTimeDelay", "(I)V", "GetSetAdminPanelTimeDelay_IHandler")]
            set
            {
                // stackalloc puts the one-element argument array on the stack. It lives only for
                // the duration of this call, which is all JNI needs.
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // JniArgumentValue(int) stores the value in the jvalue slot that JNI reads as an
                // int. For example, 3000 is passed as the int 3000.
                __args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setAdminPanelTimeDelay.(I)V", this, __args);
            }
        }

        // AnchorLikely
        static Delegate cb_getAnchorLikely;
        /// <summary>
        /// Connector for a String-returning getter. A Java String is an object reference, which is
        /// why the delegate type ends in _L.
        /// </summary>
        static Delegate GetGetAnchorLikelyHandler()
        {
            if (cb_getAnchorLikely == null)
                cb_getAnchorLikely = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetAnchorLikely));
            return cb_getAnchorLikely;
        }

        /// <summary>
        /// JNIEnv.NewString copies the .NET string into a new Java String, and the local reference
        /// to it becomes the callback's return value for Java to own.
        /// </summary>
        static IntPtr n_GetAnchorLikely(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).AnchorLikely);
        }

        /// <summary>
        /// Getter only: no setter for this value is bound, so the property is read-only from C#.
        /// </summary>
        public virtual unsafe string AnchorLikely
        {
            [Register("getAnchorLikely", "()Ljava/lang/String;", "GetGetAnchorLikelyHandler")]
            get
            {
                // ()Ljava/lang/String; describes a method with no parameters that returns a
                // String.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getAnchorLikely.()Ljava/lang/String;", this, null);
                // GetString copies the Java characters into a .NET string, and TransferLocalRef
                // then deletes the local reference; a null reference gives null.
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // AnchorNotLikely
        static Delegate cb_getAnchorNotLikely;
        /// <summary>
        /// Connector for getAnchorNotLikely. It is built lazily on the first override registration,
        /// like the other getter connectors.
        /// </summary>
        static Delegate GetGetAnchorNotLikelyHandler()
        {
            if (cb_getAnchorNotLikely == null)
                cb_getAnchorNotLikely = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetAnchorNotLikely));
            return cb_getAnchorNotLikely;
        }

        static IntPtr n_GetAnchorNotLikely(IntPtr jnienv, IntPtr native__this)
        {
            // Returns the override's string to Java as a newly created Java String.
            return JNIEnv.NewString(Self(jnienv, native__this).AnchorNotLikely);
        }

        /// <summary>
        /// Read-only string property, marshalled the same way as AnchorLikely.
        /// </summary>
        public virtual unsafe string AnchorNotLikely
        {
            [Register("getAnchorNotLikely", "()Ljava/lang/String;", "GetGetAnchorNotLikelyHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getAnchorNotLikely.()Ljava/lang/String;", this, null);
                // Converts the Java String and releases its local reference in one step.
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // BtnDismiss
        static Delegate cb_getBtnDismiss;
        /// <summary>
        /// Connector for getBtnDismiss; its name must stay equal to the string in the Register
        /// attribute below.
        /// </summary>
        static Delegate GetGetBtnDismissHandler()
        {
            if (cb_getBtnDismiss == null)
                cb_getBtnDismiss = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetBtnDismiss));
            return cb_getBtnDismiss;
        }

        static IntPtr n_GetBtnDismiss(IntPtr jnienv, IntPtr native__this)
        {
            // Copies the .NET value into a Java String for the Java caller.
            return JNIEnv.NewString(Self(jnienv, native__this).BtnDismiss);
        }

        /// <summary>
        /// Read-only string property; no Java setter is bound for it.
        /// </summary>
        public virtual unsafe string BtnDismiss
        {
            [Register("getBtnDismiss", "()Ljava/lang/String;", "GetGetBtnDismissHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getBtnDismiss.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // BtnEditScore
        static Delegate cb_getBtnEditScore;
        /// <summary>
        /// Connector for getBtnEditScore, using the object-returning marshal type because the
        /// result is a String.
        /// </summary>
        static Delegate GetGetBtnEditScoreHandler()
        {
            if (cb_getBtnEditScore == null)
                cb_getBtnEditScore = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetBtnEditScore));
            return cb_getBtnEditScore;
        }

        static IntPtr n_GetBtnEditScore(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).BtnEditScore);
        }

        /// <summary>
        /// Read-only string property with the same marshalling as the other getter-only strings.
        /// </summary>
        public virtual unsafe string BtnEditScore
        {
            [Register("getBtnEditScore", "()Ljava/lang/String;", "GetGetBtnEditScoreHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getBtnEditScore.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // BtnSubmit
        static Delegate cb_getBtnSubmit;
        /// <summary>
        /// Connector for getBtnSubmit. The delegate is cached after the first call, so later
        /// registrations reuse it.
        /// </summary>
        static Delegate GetGetBtnSubmitHandler()
        {
            if (cb_getBtnSubmit == null)
                cb_getBtnSubmit = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetBtnSubmit));
            return cb_getBtnSubmit;
        }

        static IntPtr n_GetBtnSubmit(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).BtnSubmit);
        }

        /// <summary>
        /// Read-only string property. A null Java String comes back as a null C# string.
        /// </summary>
        public virtual unsafe string BtnSubmit
        {
            [Register("getBtnSubmit", "()Ljava/lang/String;", "GetGetBtnSubmitHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getBtnSubmit.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // DailyResponseCap
        static Delegate cb_getDailyResponseCap;
        /// <summary>
        /// Connector for getDailyResponseCap. The result is a boxed Integer, so the marshal type
        /// returns an object reference.
        /// </summary>
        static Delegate GetGetDailyResponseCapHandler()
        {
            if (cb_getDailyResponseCap == null)
                cb_getDailyResponseCap = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetDailyResponseCap));
            return cb_getDailyResponseCap;
        }

        static IntPtr n_GetDailyResponseCap(IntPtr jnienv, IntPtr native__this)
        {
            // Boxes nothing new: the property already holds a Java.Lang.Integer, and
            // ToLocalJniHandle only creates a local reference to it for Java.
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).DailyResponseCap);
        }

        /// <summary>
        /// The getter returns a boxed Integer that may be null. Writes go through
        /// SetDailyResponseCap(int), which takes a primitive and so cannot pass null; the type
        /// mismatch is why the two are not merged into a property.
        /// </summary>
        public virtual unsafe Java.Lang.Integer DailyResponseCap
        {
            [Register("getDailyResponseCap", "()Ljava/lang/Integer;", "GetGetDailyResponseCapHandler")]
            get
            {
                // The descriptor ends in Ljava/lang/Integer;, the boxed type, not I. A call
                // against the primitive form would not find the method.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getDailyResponseCap.()Ljava/lang/Integer;", this, null);
                return Java.Lang.Object.GetObject<Java.Lang.Integer>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // DeclineResurveyThrottle
        static Delegate cb_getDeclineResurveyThrottle;
        /// <summary>
        /// Connector for the Integer getter of DeclineResurveyThrottle.
        /// </summary>
        static Delegate GetGetDeclineResurveyThrottleHandler()
        {
            if (cb_getDeclineResurveyThrottle == null)
                cb_getDeclineResurveyThrottle = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetDeclineResurveyThrottle));
            return cb_getDeclineResurveyThrottle;
        }

        /// <summary>
        /// Returns a new local reference to the override's Integer, or a null reference when the
        /// property is null.
        /// </summary>
        static IntPtr n_GetDeclineResurveyThrottle(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).DeclineResurveyThrottle);
        }

        /// <summary>
        /// Cache for the Integer setter callback; the field name carries the parameter descriptor
        /// Ljava_lang_Integer_.
        /// </summary>
        static Delegate cb_setDeclineResurveyThrottle_Ljava_lang_Integer_;
        static Delegate GetSetDeclineResurveyThrottle_Ljava_lang_Integer_Handler()
        {
            if (cb_setDeclineResurveyThrottle_Ljava_lang_Integer_ == null)
                cb_setDeclineResurveyThrottle_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetDeclineResurveyThrottle_Ljava_lang_Integer_));
            return cb_setDeclineResurveyThrottle_Ljava_lang_Integer_;
        }

        /// <summary>
        /// Wraps the incoming Integer without taking ownership and assigns it through the virtual
        /// property.
        /// </summary>
        static void n_SetDeclineResurveyThrottle_Ljava_lang_Integer_(IntPtr jnienv, IntPtr native__this, IntPtr native_declineResurveyThrottle)
        {
            var __this = Self(jnienv, native__this);
            // A null reference from Java becomes a null Java.Lang.Integer rather than zero, so an
            // override can tell the two apart.
            var declineResurveyThrottle = Java.Lang.Object.GetObject<Java.Lang.Integer>(native_declineResurveyThrottle, JniHandleOwnership.DoNotTransfer);
            __this.DeclineResurveyThrottle = declineResurveyThrottle;
        }

        /// <summary>
        /// Both accessors use the boxed Integer, so they merge into one read-write property, and
        /// null can travel in both directions.
        /// </summary>
        public virtual unsafe Java.Lang.Integer DeclineResurveyThrottle
        {
            [Register("getDeclineResurveyThrottle", "()Ljava/lang/Integer;", "GetGetDeclineResurveyThrottleHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getDeclineResurveyThrottle.()Ljava/lang/Integer;", this, null);
                return Java.Lang.Object.GetObject<Java.Lang.Integer>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setDeclineResurveyThrottle", "(Ljava/lang/Integer;)V", "GetSetDeclineResurveyThrottle_Ljava_lang_Integer_Handler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // Java.Lang.Integer is itself a Java object, so its handle is passed. To store 5,
                // assign new Java.Lang.Integer(5).
                __args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setDeclineResurveyThrottle.(Ljava/lang/Integer;)V", this, __args);
            }
        }

        // FacebookPageId
        static Delegate cb_getFacebookPageId;
        /// <summary>
        /// Connector for getFacebookPageId, the first string property here that also has a bound
        /// setter.
        /// </summary>
        static Delegate GetGetFacebookPageIdHandler()
        {
            if (cb_getFacebookPageId == null)
                cb_getFacebookPageId = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetFacebookPageId));
            return cb_getFacebookPageId;
        }

        /// <summary>
        /// Copies the override's string into a new Java String for Java.
        /// </summary>
        static IntPtr n_GetFacebookPageId(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).FacebookPageId);
        }

        static Delegate cb_setFacebookPageId_Ljava_lang_String_;
        /// <summary>
        /// Setter connector; its delegate type PPL_V takes the String argument as an object
        /// reference.
        /// </summary>
        static Delegate GetSetFacebookPageId_Ljava_lang_String_Handler()
        {
            if (cb_setFacebookPageId_Ljava_lang_String_ == null)
                cb_setFacebookPageId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetFacebookPageId_Ljava_lang_String_));
            return cb_setFacebookPageId_Ljava_lang_String_;
        }

        /// <summary>
        /// Receives the Java String argument and turns it into a .NET string before calling the
        /// managed setter.
        /// </summary>
        static void n_SetFacebookPageId_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_facebookPageId)
        {
            var __this = Self(jnienv, native__this);
            // DoNotTransfer copies the characters but leaves the caller's reference alone, because
            // the Java frame owns it.
            var facebookPageId = JNIEnv.GetString(native_facebookPageId, JniHandleOwnership.DoNotTransfer);
            __this.FacebookPageId = facebookPageId;
        }

        /// <summary>
        /// Read-write string property; both accessors use java.lang.String.
        /// </summary>
        public virtual unsafe string FacebookPageId
        {
            [Register("getFacebookPageId", "()Ljava/lang/String;", "GetGetFacebookPageIdHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getFacebookPageId.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setFacebookPageId", "(Ljava/lang/String;)V", "GetSetFacebookPageId_Ljava_lang_String_Handler")]
            set
            {
                // NewString makes a Java copy of the value as a local reference, which this setter
                // owns and must free.
                IntPtr native_value = JNIEnv.NewString(value);
                // try/finally deletes the local reference even when the Java setter throws. Each
                // thread has a limited number of local reference slots, and repeated failures
                // would otherwise use them up.
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setFacebookPageId.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    // Deleting right after the call is correct: a local reference only pins the
                    // object for this frame, and anything the Java setter stored holds its own
                    // reference.
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        // FirstSurveyDelay
        static Delegate cb_getFirstSurveyDelay;
        /// <summary>
        /// Connector for getFirstSurveyDelay, which returns a boxed Long.
        /// </summary>
        static Delegate GetGetFirstSurveyDelayHandler()
        {
            if (cb_getFirstSurveyDelay == null)
                cb_getFirstSurveyDelay = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetFirstSurveyDelay));
            return cb_getFirstSurveyDelay;
        }

        static IntPtr n_GetFirstSurveyDelay(IntPtr jnienv, IntPtr native__this)
        {
            // Returns a new local reference to the override's Long, or a null reference for null.
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).FirstSurveyDelay);
        }

        /// <summary>
        /// Boxed Long getter. The setter, SetFirstSurveyDelay, takes a primitive long, so the two
        /// stay separate and null cannot be set from C#.
        /// </summary>
        public virtual unsafe Java.Lang.Long FirstSurveyDelay
        {
            [Register("getFirstSurveyDelay", "()Ljava/lang/Long;", "GetGetFirstSurveyDelayHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getFirstSurveyDelay.()Ljava/lang/Long;", this, null);
                return Java.Lang.Object.GetObject<Java.Lang.Long>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // IsFacebookEnabled
        static Delegate cb_isFacebookEnabled;
        /// <summary>
        /// Connector for isFacebookEnabled. The is- prefix of the Java name carries into the
        /// connector name.
        /// </summary>
        static Delegate GetIsFacebookEnabledHandler()
        {
            // _JniMarshal_PP_Z returns Z, the JNI code for boolean.
            if (cb_isFacebookEnabled == null)
                cb_isFacebookEnabled = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsFacebookEnabled));
            return cb_isFacebookEnabled;
        }

        /// <summary>
        /// Returns the override's bool to Java as a jboolean; no reference is involved.
        /// </summary>
        static bool n_IsFacebookEnabled(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).IsFacebookEnabled;
        }

        /// <summary>
        /// Read-only bool property. The Java name isFacebookEnabled keeps its Is prefix here, while
        /// ShowOptOut below drops it.
        /// </summary>
        public virtual unsafe bool IsFacebookEnabled
        {
            [Register("isFacebookEnabled", "()Z", "GetIsFacebookEnabledHandler")]
            get
            {
                // InvokeVirtualBooleanMethod converts the jboolean result to a C# bool.
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("isFacebookEnabled.()Z", this, null);
            }
        }

        // IsTwitterEnabled
        static Delegate cb_isTwitterEnabled;
        /// <summary>
        /// Connector for isTwitterEnabled, built with the boolean-returning marshal type.
        /// </summary>
        static Delegate GetIsTwitterEnabledHandler()
        {
            if (cb_isTwitterEnabled == null)
                cb_isTwitterEnabled = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsTwitterEnabled));
            return cb_isTwitterEnabled;
        }

        static bool n_IsTwitterEnabled(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).IsTwitterEnabled;
        }

        /// <summary>
        /// Read-only bool property over isTwitterEnabled, called the same way as IsFacebookEnabled.
        /// </summary>
        public virtual unsafe bool IsTwitterEnabled
        {
            [Register("isTwitterEnabled", "()Z", "GetIsTwitterEnabledHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("isTwitterEnabled.()Z", this, null);
            }
        }

        // LanguageCode
        static Delegate cb_getLanguageCode;
        /// <summary>
        /// Connector for getLanguageCode.
        /// </summary>
        static Delegate GetGetLanguageCodeHandler()
        {
            if (cb_getLanguageCode == null)
                cb_getLanguageCode = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetLanguageCode));
            return cb_getLanguageCode;
        }

        /// <summary>
        /// Copies the override's value into a new Java String that Java receives.
        /// </summary>
        static IntPtr n_GetLanguageCode(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).LanguageCode);
        }

        static Delegate cb_setLanguageCode_Ljava_lang_String_;
        static Delegate GetSetLanguageCode_Ljava_lang_String_Handler()
        {
            if (cb_setLanguageCode_Ljava_lang_String_ == null)
                cb_setLanguageCode_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetLanguageCode_Ljava_lang_String_));
            return cb_setLanguageCode_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the Java argument to a .NET string without taking its reference, then assigns
        /// through the virtual property.
        /// </summary>
        static void n_SetLanguageCode_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_languageCode)
        {
            var __this = Self(jnienv, native__this);
            var languageCode = JNIEnv.GetString(native_languageCode, JniHandleOwnership.DoNotTransfer);
            __this.LanguageCode = languageCode;
        }

        /// <summary>
        /// Read-write string property; the setter below creates and frees its own Java copy of the
        /// value.
        /// </summary>
        public virtual unsafe string LanguageCode
        {
            [Register("getLanguageCode", "()Ljava/lang/String;", "GetGetLanguageCodeHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getLanguageCode.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setLanguageCode", "(Ljava/lang/String;)V", "GetSetLanguageCode_Ljava_lang_String_Handler")]
            set
            {
                // The new Java String is local to this call and is deleted in the finally block
                // below.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setLanguageCode.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    // Releases the local reference once the Java call has returned or thrown.
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        // LocalCustomMessage
        static Delegate cb_getLocalCustomMessage;
        /// <summary>
        /// Connector for getLocalCustomMessage, which returns the same message type as
        /// AdminPanelCustomMessage.
        /// </summary>
        static Delegate GetGetLocalCustomMessageHandler()
        {
            if (cb_getLocalCustomMessage == null)
                cb_getLocalCustomMessage = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetLocalCustomMessage));
            return cb_getLocalCustomMessage;
        }

        /// <summary>
        /// Hands the override's message object back to Java as a new local reference.
        /// </summary>
        static IntPtr n_GetLocalCustomMessage(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).LocalCustomMessage);
        }

        static Delegate cb_setLocalCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_;
        static Delegate GetSetLocalCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_Handler()
        {
            if (cb_setLocalCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_ == null)
                cb_setLocalCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetLocalCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_));
            return cb_setLocalCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_;
        }

        /// <summary>
        /// Java-to-managed setter path. The parameter is named customMessage in this binding, but
        /// it is the value for LocalCustomMessage.
        /// </summary>
        static void n_SetLocalCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_(IntPtr jnienv, IntPtr native__this, IntPtr native_customMessage)
        {
            var __this = Self(jnienv, native__this);
            // The wrapper borrows the caller's reference; a null reference gives null.
            var customMessage = Java.Lang.Object.GetObject<WootricCustomMessage>(native_customMessage, JniHandleOwnership.DoNotTransfer);
            __this.LocalCustomMessage = customMessage;
        }

        /// <summary>
        /// Read-write property with the same marshalling as AdminPanelCustomMessage, but it calls
        /// the Java getLocalCustomMessage and setLocalCustomMessage methods.
        /// </summary>
        public virtual unsafe WootricCustomMessage LocalCustomMessage
        {
            [Register("getLocalCustomMessage", "()Lcom/wootric/androidsdk/objects/WootricCustomMessage;", "GetGetLocalCustomMessageHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getLocalCustomMessage.()Lcom/wootric/androidsdk/objects/WootricCustomMessage;", this, null);
                return Java.Lang.Object.GetObject<WootricCustomMessage>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setLocalCustomMessage", "(Lcom/wootric/androidsdk/objects/WootricCustomMessage;)V", "GetSetLocalCustomMessage_Lcom_wootric_androidsdk_objects_WootricCustomMessage_Handler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // null becomes a null reference; otherwise the existing handle is lent for the
                // call.
                __args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setLocalCustomMessage.(Lcom/wootric/androidsdk/objects/WootricCustomMessage;)V", this, __args);
            }
        }

        // LocalCustomThankYou
        static Delegate cb_getLocalCustomThankYou;
        /// <summary>
        /// Connector for getLocalCustomThankYou.
        /// </summary>
        static Delegate GetGetLocalCustomThankYouHandler()
        {
            if (cb_getLocalCustomThankYou == null)
                cb_getLocalCustomThankYou = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetLocalCustomThankYou));
            return cb_getLocalCustomThankYou;
        }

        /// <summary>
        /// Returns a local reference to the override's thank-you object, or a null reference.
        /// </summary>
        static IntPtr n_GetLocalCustomThankYou(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).LocalCustomThankYou);
        }

        static Delegate cb_setLocalCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_;
        static Delegate GetSetLocalCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_Handler()
        {
            if (cb_setLocalCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_ == null)
                cb_setLocalCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetLocalCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_));
            return cb_setLocalCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_;
        }

        /// <summary>
        /// Wraps the incoming object without ownership and forwards it to the virtual setter.
        /// </summary>
        static void n_SetLocalCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_(IntPtr jnienv, IntPtr native__this, IntPtr native_localCustomThankYou)
        {
            var __this = Self(jnienv, native__this);
            var localCustomThankYou = Java.Lang.Object.GetObject<WootricCustomThankYou>(native_localCustomThankYou, JniHandleOwnership.DoNotTransfer);
            __this.LocalCustomThankYou = localCustomThankYou;
        }

        /// <summary>
        /// Read-write property over getLocalCustomThankYou and setLocalCustomThankYou, separate in
        /// Java from the AdminPanel pair.
        /// </summary>
        public virtual unsafe WootricCustomThankYou LocalCustomThankYou
        {
            [Register("getLocalCustomThankYou", "()Lcom/wootric/androidsdk/objects/WootricCustomThankYou;", "GetGetLocalCustomThankYouHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getLocalCustomThankYou.()Lcom/wootric/androidsdk/objects/WootricCustomThankYou;", this, null);
                return Java.Lang.Object.GetObject<WootricCustomThankYou>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setLocalCustomThankYou", "(Lcom/wootric/androidsdk/objects/WootricCustomThankYou;)V", "GetSetLocalCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_Handler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // Passes the handle of the value, or a null reference when it is null.
                __args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setLocalCustomThankYou.(Lcom/wootric/androidsdk/objects/WootricCustomThankYou;)V", this, __args);
            }
        }

        // LocalizedTexts
        static Delegate cb_getLocalizedTexts;
        /// <summary>
        /// Connector for getLocalizedTexts.
        /// </summary>
        static Delegate GetGetLocalizedTextsHandler()
        {
            if (cb_getLocalizedTexts == null)
                cb_getLocalizedTexts = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetLocalizedTexts));
            return cb_getLocalizedTexts;
        }

        /// <summary>
        /// Passes the override's LocalizedTexts object to Java as a new local reference.
        /// </summary>
        static IntPtr n_GetLocalizedTexts(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).LocalizedTexts);
        }

        static Delegate cb_setLocalizedTexts_Lcom_wootric_androidsdk_objects_LocalizedTexts_;
        static Delegate GetSetLocalizedTexts_Lcom_wootric_androidsdk_objects_LocalizedTexts_Handler()
        {
            if (cb_setLocalizedTexts_Lcom_wootric_androidsdk_objects_LocalizedTexts_ == null)
                cb_setLocalizedTexts_Lcom_wootric_androidsdk_objects_LocalizedTexts_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetLocalizedTexts_Lcom_wootric_androidsdk_objects_LocalizedTexts_));
            return cb_setLocalizedTexts_Lcom_wootric_androidsdk_objects_LocalizedTexts_;
        }

        /// <summary>
        /// Wraps the argument without taking the caller's reference and assigns through the virtual
        /// property.
        /// </summary>
        static void n_SetLocalizedTexts_Lcom_wootric_androidsdk_objects_LocalizedTexts_(IntPtr jnienv, IntPtr native__this, IntPtr native_localizedTexts)
        {
            var __this = Self(jnienv, native__this);
            // Here LocalizedTexts in the generic argument resolves to the type, not to the
            // property of the same name, because C# allows a member to share its type's name.
            var localizedTexts = Java.Lang.Object.GetObject<LocalizedTexts>(native_localizedTexts, JniHandleOwnership.DoNotTransfer);
            __this.LocalizedTexts = localizedTexts;
        }

        /// <summary>
        /// The property has the same name as its type. Any rename must keep the GetObject generic
        /// arguments pointing at the type, or they stop compiling.
        /// </summary>
        public virtual unsafe LocalizedTexts LocalizedTexts
        {
            [Register("getLocalizedTexts", "()Lcom/wootric/androidsdk/objects/LocalizedTexts;", "GetGetLocalizedTextsHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getLocalizedTexts.()Lcom/wootric/androidsdk/objects/LocalizedTexts;", this, null);
                // Wraps the returned reference as LocalizedTexts and frees the local reference.
                return Java.Lang.Object.GetObject<LocalizedTexts>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setLocalizedTexts", "(Lcom/wootric/androidsdk/objects/LocalizedTexts;)V", "GetSetLocalizedTexts_Lcom_wootric_androidsdk_objects_LocalizedTexts_Handler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // null is sent as a null reference; otherwise the existing handle is lent for the
                // call.
                __args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setLocalizedTexts.(Lcom/wootric/androidsdk/objects/LocalizedTexts;)V", this, __args);
            }
        }

        // ProductName
        static Delegate cb_getProductName;
        /// <summary>
        /// Connector for getProductName.
        /// </summary>
        static Delegate GetGetProductNameHandler()
        {
            if (cb_getProductName == null)
                cb_getProductName = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetProductName));
            return cb_getProductName;
        }

        /// <summary>
        /// Turns the override's string into a Java String for the caller.
        /// </summary>
        static IntPtr n_GetProductName(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).ProductName);
        }

        static Delegate cb_setProductName_Ljava_lang_String_;
        static Delegate GetSetProductName_Ljava_lang_String_Handler()
        {
            if (cb_setProductName_Ljava_lang_String_ == null)
                cb_setProductName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetProductName_Ljava_lang_String_));
            return cb_setProductName_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the Java argument into a .NET string and calls the virtual setter.
        /// </summary>
        static void n_SetProductName_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_productName)
        {
            var __this = Self(jnienv, native__this);
            var productName = JNIEnv.GetString(native_productName, JniHandleOwnership.DoNotTransfer);
            __this.ProductName = productName;
        }

        /// <summary>
        /// Read-write string property. The setter allocates a Java String on each call and frees it
        /// afterwards.
        /// </summary>
        public virtual unsafe string ProductName
        {
            [Register("getProductName", "()Ljava/lang/String;", "GetGetProductNameHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getProductName.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setProductName", "(Ljava/lang/String;)V", "GetSetProductName_Ljava_lang_String_Handler")]
            set
            {
                // A new local reference is created on every assignment and released in the finally
                // block.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setProductName.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        // RecommendTarget
        static Delegate cb_getRecommendTarget;
        /// <summary>
        /// Connector for getRecommendTarget.
        /// </summary>
        static Delegate GetGetRecommendTargetHandler()
        {
            if (cb_getRecommendTarget == null)
                cb_getRecommendTarget = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetRecommendTarget));
            return cb_getRecommendTarget;
        }

        static IntPtr n_GetRecommendTarget(IntPtr jnienv, IntPtr native__this)
        {
            // Copies the override's result into a new Java String.
            return JNIEnv.NewString(Self(jnienv, native__this).RecommendTarget);
        }

        static Delegate cb_setRecommendTarget_Ljava_lang_String_;
        static Delegate GetSetRecommendTarget_Ljava_lang_String_Handler()
        {
            if (cb_setRecommendTarget_Ljava_lang_String_ == null)
                cb_setRecommendTarget_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetRecommendTarget_Ljava_lang_String_));
            return cb_setRecommendTarget_Ljava_lang_String_;
        }

        /// <summary>
        /// Setter callback. The string is copied before the managed setter runs, so the managed
        /// code never uses the Java reference.
        /// </summary>
        static void n_SetRecommendTarget_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_recommendTarget)
        {
            var __this = Self(jnienv, native__this);
            var recommendTarget = JNIEnv.GetString(native_recommendTarget, JniHandleOwnership.DoNotTransfer);
            __this.RecommendTarget = recommendTarget;
        }

        /// <summary>
        /// Read-write string property marshalled like ProductName.
        /// </summary>
        public virtual unsafe string RecommendTarget
        {
            [Register("getRecommendTarget", "()Ljava/lang/String;", "GetGetRecommendTargetHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getRecommendTarget.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setRecommendTarget", "(Ljava/lang/String;)V", "GetSetRecommendTarget_Ljava_lang_String_Handler")]
            set
            {
                // Local reference owned by this call and deleted in finally, whether or not the
                // Java setter throws.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setRecommendTarget.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        // RegisteredPercent
        static Delegate cb_getRegisteredPercent;
        /// <summary>
        /// Connector for getRegisteredPercent, which returns a boxed Integer.
        /// </summary>
        static Delegate GetGetRegisteredPercentHandler()
        {
            if (cb_getRegisteredPercent == null)
                cb_getRegisteredPercent = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetRegisteredPercent));
            return cb_getRegisteredPercent;
        }

        static IntPtr n_GetRegisteredPercent(IntPtr jnienv, IntPtr native__this)
        {
            // Returns a new local reference to the override's Integer, or a null reference.
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).RegisteredPercent);
        }

        static Delegate cb_setRegisteredPercent_Ljava_lang_Integer_;
        static Delegate GetSetRegisteredPercent_Ljava_lang_Integer_Handler()
        {
            if (cb_setRegisteredPercent_Ljava_lang_Integer_ == null)
                cb_setRegisteredPercent_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetRegisteredPercent_Ljava_lang_Integer_));
            return cb_setRegisteredPercent_Ljava_lang_Integer_;
        }

        /// <summary>
        /// Receives the boxed Integer from Java and forwards it to the virtual setter.
        /// </summary>
        static void n_SetRegisteredPercent_Ljava_lang_Integer_(IntPtr jnienv, IntPtr native__this, IntPtr native_registeredPercent)
        {
            var __this = Self(jnienv, native__this);
            // A null reference stays null rather than becoming zero.
            var registeredPercent = Java.Lang.Object.GetObject<Java.Lang.Integer>(native_registeredPercent, JniHandleOwnership.DoNotTransfer);
            __this.RegisteredPercent = registeredPercent;
        }

        /// <summary>
        /// Read-write boxed Integer property; null can be read and written.
        /// </summary>
        public virtual unsafe Java.Lang.Integer RegisteredPercent
        {
            [Register("getRegisteredPercent", "()Ljava/lang/Integer;", "GetGetRegisteredPercentHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getRegisteredPercent.()Ljava/lang/Integer;", this, null);
                return Java.Lang.Object.GetObject<Java.Lang.Integer>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setRegisteredPercent", "(Ljava/lang/Integer;)V", "GetSetRegisteredPercent_Ljava_lang_Integer_Handler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // Lends the Integer's handle, or a null reference for null.
                __args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setRegisteredPercent.(Ljava/lang/Integer;)V", this, __args);
            }
        }

        // ResurveyThrottle
        static Delegate cb_getResurveyThrottle;
        /// <summary>
        /// Connector for getResurveyThrottle.
        /// </summary>
        static Delegate GetGetResurveyThrottleHandler()
        {
            if (cb_getResurveyThrottle == null)
                cb_getResurveyThrottle = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetResurveyThrottle));
            return cb_getResurveyThrottle;
        }

        static IntPtr n_GetResurveyThrottle(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).ResurveyThrottle);
        }

        static Delegate cb_setResurveyThrottle_Ljava_lang_Integer_;
        static Delegate GetSetResurveyThrottle_Ljava_lang_Integer_Handler()
        {
            if (cb_setResurveyThrottle_Ljava_lang_Integer_ == null)
                cb_setResurveyThrottle_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetResurveyThrottle_Ljava_lang_Integer_));
            return cb_setResurveyThrottle_Ljava_lang_Integer_;
        }

        /// <summary>
        /// Wraps the Integer argument without ownership and assigns it through the virtual
        /// property.
        /// </summary>
        static void n_SetResurveyThrottle_Ljava_lang_Integer_(IntPtr jnienv, IntPtr native__this, IntPtr native_resurveyThrottle)
        {
            var __this = Self(jnienv, native__this);
            var resurveyThrottle = Java.Lang.Object.GetObject<Java.Lang.Integer>(native_resurveyThrottle, JniHandleOwnership.DoNotTransfer);
            __this.ResurveyThrottle = resurveyThrottle;
        }

        /// <summary>
        /// Read-write boxed Integer property, separate in Java from DeclineResurveyThrottle.
        /// </summary>
        public virtual unsafe Java.Lang.Integer ResurveyThrottle
        {
            [Register("getResurveyThrottle", "()Ljava/lang/Integer;", "GetGetResurveyThrottleHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getResurveyThrottle.()Ljava/lang/Integer;", this, null);
                return Java.Lang.Object.GetObject<Java.Lang.Integer>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setResurveyThrottle", "(Ljava/lang/Integer;)V", "GetSetResurveyThrottle_Ljava_lang_Integer_Handler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // A null value reaches the Java setter as a null reference.
                __args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setResurveyThrottle.(Ljava/lang/Integer;)V", this, __args);
            }
        }

        // ScoreColor
        static Delegate cb_getScoreColor;
        /// <summary>
        /// Connector for getScoreColor; the int result needs no reference handling.
        /// </summary>
        static Delegate GetGetScoreColorHandler()
        {
            if (cb_getScoreColor == null)
                cb_getScoreColor = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetScoreColor));
            return cb_getScoreColor;
        }

        /// <summary>
        /// Returns the override's int directly to Java.
        /// </summary>
        static int n_GetScoreColor(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).ScoreColor;
        }

        static Delegate cb_setScoreColor_I;
        static Delegate GetSetScoreColor_IHandler()
        {
            if (cb_setScoreColor_I == null)
                cb_setScoreColor_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_SetScoreColor_I));
            return cb_setScoreColor_I;
        }

        /// <summary>
        /// The int argument arrives by value and goes straight to the virtual setter.
        /// </summary>
        static void n_SetScoreColor_I(IntPtr jnienv, IntPtr native__this, int scoreColor)
        {
            Self(jnienv, native__this).ScoreColor = scoreColor;
        }

        /// <summary>
        /// Read-write int property. The value passes through unchanged in both directions, with no
        /// conversion applied.
        /// </summary>
        public virtual unsafe int ScoreColor
        {
            [Register("getScoreColor", "()I", "GetGetScoreColorHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getScoreColor.()I", this, null);
            }
            [Register("setScoreColor", "(I)V", "GetSetScoreColor_IHandler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // The int is copied into the jvalue slot as it is. For example, -1 stays -1 and is
                // not reinterpreted.
                __args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setScoreColor.(I)V", this, __args);
            }
        }

        // ShowOptOut
        static Delegate cb_isShowOptOut;
        /// <summary>
        /// Connector for isShowOptOut.
        /// </summary>
        static Delegate GetIsShowOptOutHandler()
        {
            // The marshal type returns a boolean, so the callback hands back a C# bool.
            if (cb_isShowOptOut == null)
                cb_isShowOptOut = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsShowOptOut));
            return cb_isShowOptOut;
        }

        /// <summary>
        /// Returns the override's bool to Java as a jboolean.
        /// </summary>
        static bool n_IsShowOptOut(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).ShowOptOut;
        }

        static Delegate cb_setShowOptOut_Z;
        static Delegate GetSetShowOptOut_ZHandler()
        {
            if (cb_setShowOptOut_Z == null)
                cb_setShowOptOut_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetShowOptOut_Z));
            return cb_setShowOptOut_Z;
        }

        /// <summary>
        /// _JniMarshal_PPZ_V carries one boolean argument and returns nothing.
        /// </summary>
        static void n_SetShowOptOut_Z(IntPtr jnienv, IntPtr native__this, bool showOptOut)
        {
            Self(jnienv, native__this).ShowOptOut = showOptOut;
        }

        /// <summary>
        /// The Java accessors are isShowOptOut and setShowOptOut. Both use boolean, so they merge
        /// into one property, named without the is- prefix.
        /// </summary>
        public virtual unsafe bool ShowOptOut
        {
            // The getter keeps the Java name isShowOptOut even though the C# property drops the
            // prefix.
            [Register("isShowOptOut", "()Z", "GetIsShowOptOutHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("isShowOptOut.()Z", this, null);
            }
            [Register("setShowOptOut", "(Z)V", "GetSetShowOptOut_ZHandler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // JniArgumentValue(bool) stores true as jboolean 1 and false as 0.
                __args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setShowOptOut.(Z)V", this, __args);
            }
        }

        // SocialShareDecline
        static Delegate cb_getSocialShareDecline;
        /// <summary>
        /// Connector for getSocialShareDecline.
        /// </summary>
        static Delegate GetGetSocialShareDeclineHandler()
        {
            if (cb_getSocialShareDecline == null)
                cb_getSocialShareDecline = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetSocialShareDecline));
            return cb_getSocialShareDecline;
        }

        static IntPtr n_GetSocialShareDecline(IntPtr jnienv, IntPtr native__this)
        {
            // Copies the override's string into a new Java String.
            return JNIEnv.NewString(Self(jnienv, native__this).SocialShareDecline);
        }

        /// <summary>
        /// Read-only string property; no Java setter is bound for it.
        /// </summary>
        public virtual unsafe string SocialShareDecline
        {
            [Register("getSocialShareDecline", "()Ljava/lang/String;", "GetGetSocialShareDeclineHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getSocialShareDecline.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // SocialShareQuestion
        static Delegate cb_getSocialShareQuestion;
        /// <summary>
        /// Connector for getSocialShareQuestion.
        /// </summary>
        static Delegate GetGetSocialShareQuestionHandler()
        {
            if (cb_getSocialShareQuestion == null)
                cb_getSocialShareQuestion = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetSocialShareQuestion));
            return cb_getSocialShareQuestion;
        }

        static IntPtr n_GetSocialShareQuestion(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).SocialShareQuestion);
        }

        /// <summary>
        /// Read-only string property marshalled like SocialShareDecline.
        /// </summary>
        public virtual unsafe string SocialShareQuestion
        {
            [Register("getSocialShareQuestion", "()Ljava/lang/String;", "GetGetSocialShareQuestionHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getSocialShareQuestion.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // SocialSharingColor
        static Delegate cb_getSocialSharingColor;
        /// <summary>
        /// Connector for getSocialSharingColor, returning a Java int.
        /// </summary>
        static Delegate GetGetSocialSharingColorHandler()
        {
            if (cb_getSocialSharingColor == null)
                cb_getSocialSharingColor = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetSocialSharingColor));
            return cb_getSocialSharingColor;
        }

        /// <summary>
        /// Returns the override's int with no reference created.
        /// </summary>
        static int n_GetSocialSharingColor(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).SocialSharingColor;
        }

        static Delegate cb_setSocialSharingColor_I;
        static Delegate GetSetSocialSharingColor_IHandler()
        {
            if (cb_setSocialSharingColor_I == null)
                cb_setSocialSharingColor_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_SetSocialSharingColor_I));
            return cb_setSocialSharingColor_I;
        }

        /// <summary>
        /// Passes Java's int argument to the virtual setter as it is.
        /// </summary>
        static void n_SetSocialSharingColor_I(IntPtr jnienv, IntPtr native__this, int socialSharingColor)
        {
            Self(jnienv, native__this).SocialSharingColor = socialSharingColor;
        }

        /// <summary>
        /// Read-write int property, called the same way as ScoreColor.
        /// </summary>
        public virtual unsafe int SocialSharingColor
        {
            [Register("getSocialSharingColor", "()I", "GetGetSocialSharingColorHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getSocialSharingColor.()I", this, null);
            }
            [Register("setSocialSharingColor", "(I)V", "GetSetSocialSharingColor_IHandler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setSocialSharingColor.(I)V", this, __args);
            }
        }

        // SurveyColor
        static Delegate cb_getSurveyColor;
        /// <summary>
        /// Connector for getSurveyColor.
        /// </summary>
        static Delegate GetGetSurveyColorHandler()
        {
            if (cb_getSurveyColor == null)
                cb_getSurveyColor = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetSurveyColor));
            return cb_getSurveyColor;
        }

        static int n_GetSurveyColor(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).SurveyColor;
        }

        static Delegate cb_setSurveyColor_I;
        static Delegate GetSetSurveyColor_IHandler()
        {
            if (cb_setSurveyColor_I == null)
                cb_setSurveyColor_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_SetSurveyColor_I));
            return cb_setSurveyColor_I;
        }

        static void n_SetSurveyColor_I(IntPtr jnienv, IntPtr native__this, int surveyColor)
        {
            Self(jnienv, native__this).SurveyColor = surveyColor;
        }

        /// <summary>
        /// Read-write int property. The getter and setter connectors are listed in the Register
        /// attributes on each accessor.
        /// </summary>
        public virtual unsafe int SurveyColor
        {
            [Register("getSurveyColor", "()I", "GetGetSurveyColorHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getSurveyColor.()I", this, null);
            }
            [Register("setSurveyColor", "(I)V", "GetSetSurveyColor_IHandler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setSurveyColor.(I)V", this, __args);
            }
        }

        // SurveyImmediately
        static Delegate cb_isSurveyImmediately;
        /// <summary>
        /// Connector for isSurveyImmediately.
        /// </summary>
        static Delegate GetIsSurveyImmediatelyHandler()
        {
            if (cb_isSurveyImmediately == null)
                cb_isSurveyImmediately = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsSurveyImmediately));
            return cb_isSurveyImmediately;
        }

        /// <summary>
        /// Returns the override's bool value to Java.
        /// </summary>
        static bool n_IsSurveyImmediately(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).SurveyImmediately;
        }

        static Delegate cb_setSurveyImmediately_Z;
        static Delegate GetSetSurveyImmediately_ZHandler()
        {
            if (cb_setSurveyImmediately_Z == null)
                cb_setSurveyImmediately_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetSurveyImmediately_Z));
            return cb_setSurveyImmediately_Z;
        }

        /// <summary>
        /// Receives Java's boolean and calls the virtual setter.
        /// </summary>
        static void n_SetSurveyImmediately_Z(IntPtr jnienv, IntPtr native__this, bool surveyImmediately)
        {
            Self(jnienv, native__this).SurveyImmediately = surveyImmediately;
        }

        /// <summary>
        /// The Java accessors are isSurveyImmediately and setSurveyImmediately; they merge into one
        /// bool property without the prefix.
        /// </summary>
        public virtual unsafe bool SurveyImmediately
        {
            [Register("isSurveyImmediately", "()Z", "GetIsSurveyImmediatelyHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("isSurveyImmediately.()Z", this, null);
            }
            [Register("setSurveyImmediately", "(Z)V", "GetSetSurveyImmediately_ZHandler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // Stores the bool as jboolean 1 or 0 for the Java call.
                __args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setSurveyImmediately.(Z)V", this, __args);
            }
        }

        // SurveyQuestion
        static Delegate cb_getSurveyQuestion;
        /// <summary>
        /// Connector for getSurveyQuestion.
        /// </summary>
        static Delegate GetGetSurveyQuestionHandler()
        {
            if (cb_getSurveyQuestion == null)
                cb_getSurveyQuestion = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetSurveyQuestion));
            return cb_getSurveyQuestion;
        }

        static IntPtr n_GetSurveyQuestion(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).SurveyQuestion);
        }

        /// <summary>
        /// Read-only string property; only the Java getter is bound.
        /// </summary>
        public virtual unsafe string SurveyQuestion
        {
            [Register("getSurveyQuestion", "()Ljava/lang/String;", "GetGetSurveyQuestionHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getSurveyQuestion.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // SurveyType
        static Delegate cb_getSurveyType;
        /// <summary>
        /// Connector for getSurveyType.
        /// </summary>
        static Delegate GetGetSurveyTypeHandler()
        {
            if (cb_getSurveyType == null)
                cb_getSurveyType = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetSurveyType));
            return cb_getSurveyType;
        }

        static IntPtr n_GetSurveyType(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).SurveyType);
        }

        static Delegate cb_setSurveyType_Ljava_lang_String_;
        static Delegate GetSetSurveyType_Ljava_lang_String_Handler()
        {
            if (cb_setSurveyType_Ljava_lang_String_ == null)
                cb_setSurveyType_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetSurveyType_Ljava_lang_String_));
            return cb_setSurveyType_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the Java String argument into a .NET string and assigns it through the virtual
        /// property.
        /// </summary>
        static void n_SetSurveyType_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_surveyType)
        {
            var __this = Self(jnienv, native__this);
            var surveyType = JNIEnv.GetString(native_surveyType, JniHandleOwnership.DoNotTransfer);
            __this.SurveyType = surveyType;
        }

        /// <summary>
        /// Read-write string property; the setter owns and frees a temporary Java copy of the
        /// value.
        /// </summary>
        public virtual unsafe string SurveyType
        {
            [Register("getSurveyType", "()Ljava/lang/String;", "GetGetSurveyTypeHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getSurveyType.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setSurveyType", "(Ljava/lang/String;)V", "GetSetSurveyType_Ljava_lang_String_Handler")]
            set
            {
                // Local reference freed in the finally block, even if setSurveyType throws.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setSurveyType.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        // SurveyTypeScale
        static Delegate cb_getSurveyTypeScale;
        /// <summary>
        /// Connector for getSurveyTypeScale.
        /// </summary>
        static Delegate GetGetSurveyTypeScaleHandler()
        {
            if (cb_getSurveyTypeScale == null)
                cb_getSurveyTypeScale = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetSurveyTypeScale));
            return cb_getSurveyTypeScale;
        }

        static int n_GetSurveyTypeScale(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).SurveyTypeScale;
        }

        /// <summary>
        /// Read-only int property. The Java setter has a different name, setCustomSurveyTypeScale,
        /// so it is bound as the separate method SetCustomSurveyTypeScale rather than as this
        /// property's setter.
        /// </summary>
        public virtual unsafe int SurveyTypeScale
        {
            [Register("getSurveyTypeScale", "()I", "GetGetSurveyTypeScaleHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getSurveyTypeScale.()I", this, null);
            }
        }

        // ThankYouButtonBackgroundColor
        static Delegate cb_getThankYouButtonBackgroundColor;
        /// <summary>
        /// Connector for getThankYouButtonBackgroundColor.
        /// </summary>
        static Delegate GetGetThankYouButtonBackgroundColorHandler()
        {
            if (cb_getThankYouButtonBackgroundColor == null)
                cb_getThankYouButtonBackgroundColor = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetThankYouButtonBackgroundColor));
            return cb_getThankYouButtonBackgroundColor;
        }

        static int n_GetThankYouButtonBackgroundColor(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).ThankYouButtonBackgroundColor;
        }

        static Delegate cb_setThankYouButtonBackgroundColor_I;
        static Delegate GetSetThankYouButtonBackgroundColor_IHandler()
        {
            if (cb_setThankYouButtonBackgroundColor_I == null)
                cb_setThankYouButtonBackgroundColor_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_SetThankYouButtonBackgroundColor_I));
            return cb_setThankYouButtonBackgroundColor_I;
        }

        static void n_SetThankYouButtonBackgroundColor_I(IntPtr jnienv, IntPtr native__this, int thankYouButtonBackgroundColor)
        {
            Self(jnienv, native__this).ThankYouButtonBackgroundColor = thankYouButtonBackgroundColor;
        }

        /// <summary>
        /// Read-write int property; the value is passed to and from Java without conversion.
        /// </summary>
        public virtual unsafe int ThankYouButtonBackgroundColor
        {
            [Register("getThankYouButtonBackgroundColor", "()I", "GetGetThankYouButtonBackgroundColorHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getThankYouButtonBackgroundColor.()I", this, null);
            }
            [Register("setThankYouButtonBackgroundColor", "(I)V", "GetSetThankYouButtonBackgroundColor_IHandler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setThankYouButtonBackgroundColor.(I)V", this, __args);
            }
        }

        // TimeDelayInMillis
        static Delegate cb_getTimeDelayInMillis;
        /// <summary>
        /// Connector for getTimeDelayInMillis.
        /// </summary>
        static Delegate GetGetTimeDelayInMillisHandler()
        {
            if (cb_getTimeDelayInMillis == null)
                cb_getTimeDelayInMillis = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetTimeDelayInMillis));
            return cb_getTimeDelayInMillis;
        }

        static int n_GetTimeDelayInMillis(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).TimeDelayInMillis;
        }

        /// <summary>
        /// Read-only int property. The nearby Java setter is named setTimeDelay, so it is bound as
        /// the separate method SetTimeDelay and not paired with this getter.
        /// </summary>
        public virtual unsafe int TimeDelayInMillis
        {
            [Register("getTimeDelayInMillis", "()I", "GetGetTimeDelayInMillisHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getTimeDelayInMillis.()I", this, null);
            }
        }

        // TwitterPage
        static Delegate cb_getTwitterPage;
        /// <summary>
        /// Connector for getTwitterPage.
        /// </summary>
        static Delegate GetGetTwitterPageHandler()
        {
            if (cb_getTwitterPage == null)
                cb_getTwitterPage = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetTwitterPage));
            return cb_getTwitterPage;
        }

        static IntPtr n_GetTwitterPage(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).TwitterPage);
        }

        static Delegate cb_setTwitterPage_Ljava_lang_String_;
        static Delegate GetSetTwitterPage_Ljava_lang_String_Handler()
        {
            if (cb_setTwitterPage_Ljava_lang_String_ == null)
                cb_setTwitterPage_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetTwitterPage_Ljava_lang_String_));
            return cb_setTwitterPage_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the Java argument into a .NET string before assigning it through the virtual
        /// setter.
        /// </summary>
        static void n_SetTwitterPage_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_twitterPage)
        {
            var __this = Self(jnienv, native__this);
            var twitterPage = JNIEnv.GetString(native_twitterPage, JniHandleOwnership.DoNotTransfer);
            __this.TwitterPage = twitterPage;
        }

        /// <summary>
        /// Read-write string property with the same allocate-then-free pattern in the setter as
        /// FacebookPageId.
        /// </summary>
        public virtual unsafe string TwitterPage
        {
            [Register("getTwitterPage", "()Ljava/lang/String;", "GetGetTwitterPageHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getTwitterPage.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setTwitterPage", "(Ljava/lang/String;)V", "GetSetTwitterPage_Ljava_lang_String_Handler")]
            set
            {
                // Java copy of the value, owned by this call and deleted in finally.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setTwitterPage.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        // UserID
        static Delegate cb_getUserID;
        /// <summary>
        /// Connector for getUserID, which returns a boxed Long.
        /// </summary>
        static Delegate GetGetUserIDHandler()
        {
            if (cb_getUserID == null)
                cb_getUserID = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetUserID));
            return cb_getUserID;
        }

        static IntPtr n_GetUserID(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).UserID);
        }

        /// <summary>
        /// Boxed Long getter. Writes go through SetUserID(long), whose primitive parameter cannot
        /// carry null.
        /// </summary>
        public virtual unsafe Java.Lang.Long UserID
        {
            [Register("getUserID", "()Ljava/lang/Long;", "GetGetUserIDHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getUserID.()Ljava/lang/Long;", this, null);
                return Java.Lang.Object.GetObject<Java.Lang.Long>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // VisitorPercent
        static Delegate cb_getVisitorPercent;
        /// <summary>
        /// Connector for getVisitorPercent.
        /// </summary>
        static Delegate GetGetVisitorPercentHandler()
        {
            if (cb_getVisitorPercent == null)
                cb_getVisitorPercent = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetVisitorPercent));
            return cb_getVisitorPercent;
        }

        /// <summary>
        /// Returns a new local reference to the override's Integer, or a null reference.
        /// </summary>
        static IntPtr n_GetVisitorPercent(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Self(jnienv, native__this).VisitorPercent);
        }

        static Delegate cb_setVisitorPercent_Ljava_lang_Integer_;
        static Delegate GetSetVisitorPercent_Ljava_lang_Integer_Handler()
        {
            if (cb_setVisitorPercent_Ljava_lang_Integer_ == null)
                cb_setVisitorPercent_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetVisitorPercent_Ljava_lang_Integer_));
            return cb_setVisitorPercent_Ljava_lang_Integer_;
        }

        /// <summary>
        /// Wraps the boxed Integer argument without ownership and forwards it to the virtual
        /// setter.
        /// </summary>
        static void n_SetVisitorPercent_Ljava_lang_Integer_(IntPtr jnienv, IntPtr native__this, IntPtr native_visitorPercent)
        {
            var __this = Self(jnienv, native__this);
            var visitorPercent = Java.Lang.Object.GetObject<Java.Lang.Integer>(native_visitorPercent, JniHandleOwnership.DoNotTransfer);
            __this.VisitorPercent = visitorPercent;
        }

        /// <summary>
        /// Read-write boxed Integer property; null is valid in both directions.
        /// </summary>
        public virtual unsafe Java.Lang.Integer VisitorPercent
        {
            [Register("getVisitorPercent", "()Ljava/lang/Integer;", "GetGetVisitorPercentHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getVisitorPercent.()Ljava/lang/Integer;", this, null);
                return Java.Lang.Object.GetObject<Java.Lang.Integer>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setVisitorPercent", "(Ljava/lang/Integer;)V", "GetSetVisitorPercent_Ljava_lang_Integer_Handler")]
            set
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // Lends the Integer's handle for the call, or passes a null reference.
                __args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setVisitorPercent.(Ljava/lang/Integer;)V", this, __args);
            }
        }

        // DescribeContents
        static Delegate cb_describeContents;
        /// <summary>
        /// Connector for describeContents, part of the Parcelable contract.
        /// </summary>
        static Delegate GetDescribeContentsHandler()
        {
            if (cb_describeContents == null)
                cb_describeContents = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_DescribeContents));
            return cb_describeContents;
        }

        /// <summary>
        /// Returns the override's int result to Java as it is.
        /// </summary>
        static int n_DescribeContents(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).DescribeContents();
        }

        /// <summary>
        /// A plain method rather than a property, because describeContents does not follow the
        /// get/is naming.
        /// </summary>
        [Register("describeContents", "()I", "GetDescribeContentsHandler")]
        public virtual unsafe int DescribeContents()
        {
            // Forwards to Java's describeContents and returns its int bit mask unchanged.
            return _members.InstanceMethods.InvokeVirtualInt32Method("describeContents.()I", this, null);
        }

        // FirstSurveyDelayPassed
        static Delegate cb_firstSurveyDelayPassed_J;
        /// <summary>
        /// Connector for firstSurveyDelayPassed(long).
        /// </summary>
        static Delegate GetFirstSurveyDelayPassed_JHandler()
        {
            // In _JniMarshal_PPJ_Z, J is the JNI code for a long argument and Z for a boolean
            // result.
            if (cb_firstSurveyDelayPassed_J == null)
                cb_firstSurveyDelayPassed_J = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPJ_Z(n_FirstSurveyDelayPassed_J));
            return cb_firstSurveyDelayPassed_J;
        }

        /// <summary>
        /// Passes Java's 64-bit long argument straight to the virtual method and returns its bool.
        /// </summary>
        static bool n_FirstSurveyDelayPassed_J(IntPtr jnienv, IntPtr native__this, long timeFrom)
        {
            return Self(jnienv, native__this).FirstSurveyDelayPassed(timeFrom);
        }

        /// <summary>
        /// The signature (J)Z takes a long and returns a boolean. The result comes entirely from
        /// the Java implementation.
        /// </summary>
        [Register("firstSurveyDelayPassed", "(J)Z", "GetFirstSurveyDelayPassed_JHandler")]
        public virtual unsafe bool FirstSurveyDelayPassed(long timeFrom)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // JniArgumentValue(long) keeps all 64 bits, so large values are not truncated.
            __args[0] = new JniArgumentValue(timeFrom);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod("firstSurveyDelayPassed.(J)Z", this, __args);
        }

        // FromJson
        [Register("fromJson", "(Lorg/json/JSONObject;)Lcom/wootric/androidsdk/objects/Settings;", "")]
        public static unsafe Settings FromJson(JSONObject settingsObject)
        {
            // Static call: there is no instance, so the argument array holds only the JSON object.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // A null JSONObject is sent as a null reference.
            __args[0] = new JniArgumentValue(settingsObject == null ? IntPtr.Zero : settingsObject.Handle);
            // StaticMethods calls the Java static method on the class. The Register connector is
            // empty because static methods cannot be overridden.
            var __rm = _members.StaticMethods.InvokeObjectMethod("fromJson.(Lorg/json/JSONObject;)Lcom/wootric/androidsdk/objects/Settings;", __args);
            // Wraps the returned Java object as Settings and takes its local reference; a null
            // result gives null.
            return Java.Lang.Object.GetObject<Settings>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        // GetCustomThankYouMessage
        static Delegate cb_getCustomThankYouMessage_I;
        /// <summary>
        /// Connector for getCustomThankYouMessage(int).
        /// </summary>
        static Delegate GetGetCustomThankYouMessage_IHandler()
        {
            // _JniMarshal_PPI_L takes one int and returns an object reference, here a String.
            if (cb_getCustomThankYouMessage_I == null)
                cb_getCustomThankYouMessage_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_L(n_GetCustomThankYouMessage_I));
            return cb_getCustomThankYouMessage_I;
        }

        /// <summary>
        /// Calls the virtual method with Java's score and returns the resulting string to Java as a
        /// new Java String.
        /// </summary>
        static IntPtr n_GetCustomThankYouMessage_I(IntPtr jnienv, IntPtr native__this, int score)
        {
            // A null result from the override gives Java a null reference.
            return JNIEnv.NewString(Self(jnienv, native__this).GetCustomThankYouMessage(score));
        }

        /// <summary>
        /// One of several score-based string lookups that share this shape: an int in, a String
        /// out. The mapping from score to text is done by the Java method.
        /// </summary>
        [Register("getCustomThankYouMessage", "(I)Ljava/lang/String;", "GetGetCustomThankYouMessage_IHandler")]
        public virtual unsafe string GetCustomThankYouMessage(int score)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // The score is passed as a Java int; for example, 9 arrives as 9.
            __args[0] = new JniArgumentValue(score);
            var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getCustomThankYouMessage.(I)Ljava/lang/String;", this, __args);
            // Converts the returned Java String to .NET and frees its local reference; a null
            // result gives null.
            return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        // GetFinalThankYou
        static Delegate cb_getFinalThankYou_I;
        /// <summary>
        /// Connector for getFinalThankYou(int).
        /// </summary>
        static Delegate GetGetFinalThankYou_IHandler()
        {
            if (cb_getFinalThankYou_I == null)
                cb_getFinalThankYou_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_L(n_GetFinalThankYou_I));
            return cb_getFinalThankYou_I;
        }

        static IntPtr n_GetFinalThankYou_I(IntPtr jnienv, IntPtr native__this, int score)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).GetFinalThankYou(score));
        }

        /// <summary>
        /// Int-to-String lookup forwarded to Java's getFinalThankYou; marshalled like
        /// GetCustomThankYouMessage.
        /// </summary>
        [Register("getFinalThankYou", "(I)Ljava/lang/String;", "GetGetFinalThankYou_IHandler")]
        public virtual unsafe string GetFinalThankYou(int score)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(score);
            var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getFinalThankYou.(I)Ljava/lang/String;", this, __args);
            return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        // GetFollowupPlaceholder
        static Delegate cb_getFollowupPlaceholder_I;
        /// <summary>
        /// Connector for getFollowupPlaceholder(int).
        /// </summary>
        static Delegate GetGetFollowupPlaceholder_IHandler()
        {
            if (cb_getFollowupPlaceholder_I == null)
                cb_getFollowupPlaceholder_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_L(n_GetFollowupPlaceholder_I));
            return cb_getFollowupPlaceholder_I;
        }

        static IntPtr n_GetFollowupPlaceholder_I(IntPtr jnienv, IntPtr native__this, int score)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).GetFollowupPlaceholder(score));
        }

        /// <summary>
        /// Forwards the score to Java's getFollowupPlaceholder and converts the returned String.
        /// </summary>
        [Register("getFollowupPlaceholder", "(I)Ljava/lang/String;", "GetGetFollowupPlaceholder_IHandler")]
        public virtual unsafe string GetFollowupPlaceholder(int score)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(score);
            var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getFollowupPlaceholder.(I)Ljava/lang/String;", this, __args);
            return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        // GetFollowupQuestion
        static Delegate cb_getFollowupQuestion_I;
        /// <summary>
        /// Connector for getFollowupQuestion(int).
        /// </summary>
        static Delegate GetGetFollowupQuestion_IHandler()
        {
            if (cb_getFollowupQuestion_I == null)
                cb_getFollowupQuestion_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_L(n_GetFollowupQuestion_I));
            return cb_getFollowupQuestion_I;
        }

        static IntPtr n_GetFollowupQuestion_I(IntPtr jnienv, IntPtr native__this, int score)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).GetFollowupQuestion(score));
        }

        /// <summary>
        /// Forwards the score to Java's getFollowupQuestion; a null Java result comes back as null.
        /// </summary>
        [Register("getFollowupQuestion", "(I)Ljava/lang/String;", "GetGetFollowupQuestion_IHandler")]
        public virtual unsafe string GetFollowupQuestion(int score)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(score);
            var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getFollowupQuestion.(I)Ljava/lang/String;", this, __args);
            return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        // GetThankYouLinkText
        static Delegate cb_getThankYouLinkText_I;
        /// <summary>
        /// Connector for getThankYouLinkText(int).
        /// </summary>
        static Delegate GetGetThankYouLinkText_IHandler()
        {
            if (cb_getThankYouLinkText_I == null)
                cb_getThankYouLinkText_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_L(n_GetThankYouLinkText_I));
            return cb_getThankYouLinkText_I;
        }

        static IntPtr n_GetThankYouLinkText_I(IntPtr jnienv, IntPtr native__this, int score)
        {
            return JNIEnv.NewString(Self(jnienv, native__this).GetThankYouLinkText(score));
        }

        /// <summary>
        /// Forwards the score to Java's getThankYouLinkText and converts the String result.
        /// </summary>
        [Register("getThankYouLinkText", "(I)Ljava/lang/String;", "GetGetThankYouLinkText_IHandler")]
        public virtual unsafe string GetThankYouLinkText(int score)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(score);
            var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getThankYouLinkText.(I)Ljava/lang/String;", this, __args);
            return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        // GetThankYouLinkUri
        static Delegate cb_getThankYouLinkUri_Ljava_lang_String_ILjava_lang_String_;
        /// <summary>
        /// Connector for the three-argument getThankYouLinkUri.
        /// </summary>
        static Delegate GetGetThankYouLinkUri_Ljava_lang_String_ILjava_lang_String_Handler()
        {
            // _JniMarshal_PPLIL_L takes object, int and object arguments and returns an object,
            // matching String, int, String to Uri.
            if (cb_getThankYouLinkUri_Ljava_lang_String_ILjava_lang_String_ == null)
                cb_getThankYouLinkUri_Ljava_lang_String_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLIL_L(n_GetThankYouLinkUri_Ljava_lang_String_ILjava_lang_String_));
            return cb_getThankYouLinkUri_Ljava_lang_String_ILjava_lang_String_;
        }

        /// <summary>
        /// Java-to-managed path. It copies both String arguments to .NET strings and returns the
        /// override's Uri as a local reference.
        /// </summary>
        static IntPtr n_GetThankYouLinkUri_Ljava_lang_String_ILjava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_email, int score, IntPtr native_comment)
        {
            var __this = Self(jnienv, native__this);
            // Both strings are copied with DoNotTransfer because the caller's frame owns those
            // references.
            var email = JNIEnv.GetString(native_email, JniHandleOwnership.DoNotTransfer);
            var comment = JNIEnv.GetString(native_comment, JniHandleOwnership.DoNotTransfer);
            // ToLocalJniHandle gives Java a new reference to the Uri, or a null reference when the
            // override returns null.
            return JNIEnv.ToLocalJniHandle(__this.GetThankYouLinkUri(email, score, comment));
        }

        /// <summary>
        /// The descriptor lists email, score and comment in that order. The argument array below
        /// must keep the same order.
        /// </summary>
        [Register("getThankYouLinkUri", "(Ljava/lang/String;ILjava/lang/String;)Landroid/net/Uri;", "GetGetThankYouLinkUri_Ljava_lang_String_ILjava_lang_String_Handler")]
        public virtual unsafe Android.Net.Uri GetThankYouLinkUri(string email, int score, string comment)
        {
            // Each string gets its own Java copy, and both copies are owned by this call.
            IntPtr native_email = JNIEnv.NewString(email);
            IntPtr native_comment = JNIEnv.NewString(comment);
            // The finally block below frees both copies whether the Java call returns or throws.
            try
            {
                // Three slots, one for each Java parameter.
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(native_email);
                // The score sits between the two strings in the middle slot, as the descriptor
                // requires.
                __args[1] = new JniArgumentValue(score);
                __args[2] = new JniArgumentValue(native_comment);
                // Returns a reference to an android.net.Uri created by the Java method.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getThankYouLinkUri.(Ljava/lang/String;ILjava/lang/String;)Landroid/net/Uri;", this, __args);
                // Wraps the result as Android.Net.Uri and takes over its local reference.
                return Java.Lang.Object.GetObject<Android.Net.Uri>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Both temporary Java strings are deleted here. The Uri is not, because GetObject
                // already owns its reference.
                JNIEnv.DeleteLocalRef(native_email);
                JNIEnv.DeleteLocalRef(native_comment);
            }
        }

        // IsThankYouActionConfigured
        static Delegate cb_isThankYouActionConfigured_Ljava_lang_String_ILjava_lang_String_;
        /// <summary>
        /// Connector for isThankYouActionConfigured.
        /// </summary>
        static Delegate GetIsThankYouActionConfigured_Ljava_lang_String_ILjava_lang_String_Handler()
        {
            // _JniMarshal_PPLIL_Z has the same arguments as the Uri lookup but returns a boolean.
            if (cb_isThankYouActionConfigured_Ljava_lang_String_ILjava_lang_String_ == null)
                cb_isThankYouActionConfigured_Ljava_lang_String_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLIL_Z(n_IsThankYouActionConfigured_Ljava_lang_String_ILjava_lang_String_));
            return cb_isThankYouActionConfigured_Ljava_lang_String_ILjava_lang_String_;
        }

        /// <summary>
        /// Copies both Java strings, calls the virtual method with the score, and returns its bool
        /// to Java.
        /// </summary>
        static bool n_IsThankYouActionConfigured_Ljava_lang_String_ILjava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_email, int score, IntPtr native_comment)
        {
            var __this = Self(jnienv, native__this);
            var email = JNIEnv.GetString(native_email, JniHandleOwnership.DoNotTransfer);
            var comment = JNIEnv.GetString(native_comment, JniHandleOwnership.DoNotTransfer);
            // The bool is returned as is; no reference cleanup is needed because the string
            // arguments were only borrowed.
            return __this.IsThankYouActionConfigured(email, score, comment);
        }

        /// <summary>
        /// Takes the same three arguments as GetThankYouLinkUri. The boolean answer is computed by
        /// the Java method.
        /// </summary>
        [Register("isThankYouActionConfigured", "(Ljava/lang/String;ILjava/lang/String;)Z", "GetIsThankYouActionConfigured_Ljava_lang_String_ILjava_lang_String_Handler")]
        public virtual unsafe bool IsThankYouActionConfigured(string email, int score, string comment)
        {
            // Java copies of both strings, freed in the finally block below.
            IntPtr native_email = JNIEnv.NewString(email);
            IntPtr native_comment = JNIEnv.NewString(comment);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(native_email);
                __args[1] = new JniArgumentValue(score);
                __args[2] = new JniArgumentValue(native_comment);
                // Returning from inside try still runs the finally block, so both local references
                // are freed before the caller sees the result.
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("isThankYouActionConfigured.(Ljava/lang/String;ILjava/lang/String;)Z", this, __args);
            }
            finally
            {
                // Frees both temporary strings whether the call succeeded or threw.
                JNIEnv.DeleteLocalRef(native_email);
                JNIEnv.DeleteLocalRef(native_comment);
            }
        }

        // MergeWithSurveyServerSettings
        static Delegate cb_mergeWithSurveyServerSettings_Lcom_wootric_androidsdk_objects_Settings_;
        /// <summary>
        /// Connector for mergeWithSurveyServerSettings, which takes another Settings as its
        /// argument.
        /// </summary>
        static Delegate GetMergeWithSurveyServerSettings_Lcom_wootric_androidsdk_objects_Settings_Handler()
        {
            if (cb_mergeWithSurveyServerSettings_Lcom_wootric_androidsdk_objects_Settings_ == null)
                cb_mergeWithSurveyServerSettings_Lcom_wootric_androidsdk_objects_Settings_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_MergeWithSurveyServerSettings_Lcom_wootric_androidsdk_objects_Settings_));
            return cb_mergeWithSurveyServerSettings_Lcom_wootric_androidsdk_objects_Settings_;
        }

        /// <summary>
        /// Java-to-managed path: resolves this and the argument separately, then calls the virtual
        /// method.
        /// </summary>
        static void n_MergeWithSurveyServerSettings_Lcom_wootric_androidsdk_objects_Settings_(IntPtr jnienv, IntPtr native__this, IntPtr native_settings)
        {
            var __this = Self(jnienv, native__this);
            // The argument is wrapped without taking ownership; when it is the same Java object as
            // this, GetObject returns the same managed wrapper.
            var settings = Java.Lang.Object.GetObject<Settings>(native_settings, JniHandleOwnership.DoNotTransfer);
            __this.MergeWithSurveyServerSettings(settings);
        }

        /// <summary>
        /// Forwards another Settings instance to the Java merge method. How the two are combined is
        /// decided entirely in Java.
        /// </summary>
        [Register("mergeWithSurveyServerSettings", "(Lcom/wootric/androidsdk/objects/Settings;)V", "GetMergeWithSurveyServerSettings_Lcom_wootric_androidsdk_objects_Settings_Handler")]
        public virtual unsafe void MergeWithSurveyServerSettings(Settings settings)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // A null argument is passed as a null reference.
            __args[0] = new JniArgumentValue(settings == null ? IntPtr.Zero : settings.Handle);
            // Void call; any change happens on the Java object behind this wrapper, and the
            // managed properties read it afresh on their next access.
            _members.InstanceMethods.InvokeVirtualVoidMethod("mergeWithSurveyServerSettings.(Lcom/wootric/androidsdk/objects/Settings;)V", this, __args);
        }

        // SetAccountID
        static Delegate cb_setAccountID_J;
        /// <summary>
        /// Connector for setAccountID(long).
        /// </summary>
        static Delegate GetSetAccountID_JHandler()
        {
            // _JniMarshal_PPJ_V takes a long argument and returns nothing.
            if (cb_setAccountID_J == null)
                cb_setAccountID_J = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPJ_V(n_SetAccountID_J));
            return cb_setAccountID_J;
        }

        /// <summary>
        /// Passes Java's long argument to the virtual method unchanged.
        /// </summary>
        static void n_SetAccountID_J(IntPtr jnienv, IntPtr native__this, long accountID)
        {
            Self(jnienv, native__this).SetAccountID(accountID);
        }

        /// <summary>
        /// Writes the value read by the AccountID property. It is a method because its primitive
        /// long does not match the getter's boxed Long.
        /// </summary>
        [Register("setAccountID", "(J)V", "GetSetAccountID_JHandler")]
        public virtual unsafe void SetAccountID(long accountID)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // The long goes into the jvalue slot with all 64 bits intact.
            __args[0] = new JniArgumentValue(accountID);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setAccountID.(J)V", this, __args);
        }

        // SetCustomSurveyTypeScale
        static Delegate cb_setCustomSurveyTypeScale_I;
        /// <summary>
        /// Connector for setCustomSurveyTypeScale(int).
        /// </summary>
        static Delegate GetSetCustomSurveyTypeScale_IHandler()
        {
            if (cb_setCustomSurveyTypeScale_I == null)
                cb_setCustomSurveyTypeScale_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_SetCustomSurveyTypeScale_I));
            return cb_setCustomSurveyTypeScale_I;
        }

        static void n_SetCustomSurveyTypeScale_I(IntPtr jnienv, IntPtr native__this, int customSurveyTypeScale)
        {
            Self(jnienv, native__this).SetCustomSurveyTypeScale(customSurveyTypeScale);
        }

        /// <summary>
        /// Forwards the int to Java's setCustomSurveyTypeScale. Because the name differs from
        /// getSurveyTypeScale, this binding does not pair the two.
        /// </summary>
        [Register("setCustomSurveyTypeScale", "(I)V", "GetSetCustomSurveyTypeScale_IHandler")]
        public virtual unsafe void SetCustomSurveyTypeScale(int customSurveyTypeScale)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(customSurveyTypeScale);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setCustomSurveyTypeScale.(I)V", this, __args);
        }

        // SetCustomThankYou
        static Delegate cb_setCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_;
        /// <summary>
        /// Connector for setCustomThankYou.
        /// </summary>
        static Delegate GetSetCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_Handler()
        {
            if (cb_setCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_ == null)
                cb_setCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_));
            return cb_setCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_;
        }

        /// <summary>
        /// Wraps the incoming object without ownership and calls the virtual method.
        /// </summary>
        static void n_SetCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_(IntPtr jnienv, IntPtr native__this, IntPtr native_customThankYou)
        {
            var __this = Self(jnienv, native__this);
            var customThankYou = Java.Lang.Object.GetObject<WootricCustomThankYou>(native_customThankYou, JniHandleOwnership.DoNotTransfer);
            __this.SetCustomThankYou(customThankYou);
        }

        /// <summary>
        /// A method rather than a property setter, because there is no matching getCustomThankYou
        /// getter.
        /// </summary>
        [Register("setCustomThankYou", "(Lcom/wootric/androidsdk/objects/WootricCustomThankYou;)V", "GetSetCustomThankYou_Lcom_wootric_androidsdk_objects_WootricCustomThankYou_Handler")]
        public virtual unsafe void SetCustomThankYou(WootricCustomThankYou customThankYou)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // Passes the object's handle, or a null reference for null.
            __args[0] = new JniArgumentValue(customThankYou == null ? IntPtr.Zero : customThankYou.Handle);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setCustomThankYou.(Lcom/wootric/androidsdk/objects/WootricCustomThankYou;)V", this, __args);
        }

        // SetDailyResponseCap
        static Delegate cb_setDailyResponseCap_I;
        /// <summary>
        /// Connector for setDailyResponseCap(int).
        /// </summary>
        static Delegate GetSetDailyResponseCap_IHandler()
        {
            if (cb_setDailyResponseCap_I == null)
                cb_setDailyResponseCap_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_SetDailyResponseCap_I));
            return cb_setDailyResponseCap_I;
        }

        static void n_SetDailyResponseCap_I(IntPtr jnienv, IntPtr native__this, int dailyResponseCap)
        {
            Self(jnienv, native__this).SetDailyResponseCap(dailyResponseCap);
        }

        /// <summary>
        /// Primitive int setter for the value read through the boxed DailyResponseCap property; it
        /// cannot pass null.
        /// </summary>
        [Register("setDailyResponseCap", "(I)V", "GetSetDailyResponseCap_IHandler")]
        public virtual unsafe void SetDailyResponseCap(int dailyResponseCap)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(dailyResponseCap);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setDailyResponseCap.(I)V", this, __args);
        }

        // SetFirstSurveyDelay
        static Delegate cb_setFirstSurveyDelay_J;
        /// <summary>
        /// Connector for setFirstSurveyDelay(long).
        /// </summary>
        static Delegate GetSetFirstSurveyDelay_JHandler()
        {
            if (cb_setFirstSurveyDelay_J == null)
                cb_setFirstSurveyDelay_J = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPJ_V(n_SetFirstSurveyDelay_J));
            return cb_setFirstSurveyDelay_J;
        }

        static void n_SetFirstSurveyDelay_J(IntPtr jnienv, IntPtr native__this, long firstSurvey)
        {
            Self(jnienv, native__this).SetFirstSurveyDelay(firstSurvey);
        }

        /// <summary>
        /// Primitive long setter for the value read through the boxed FirstSurveyDelay property.
        /// </summary>
        [Register("setFirstSurveyDelay", "(J)V", "GetSetFirstSurveyDelay_JHandler")]
        public virtual unsafe void SetFirstSurveyDelay(long firstSurvey)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(firstSurvey);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setFirstSurveyDelay.(J)V", this, __args);
        }

        // SetSkipFeedbackScreen
        static Delegate cb_setSkipFeedbackScreen_Z;
        /// <summary>
        /// Connector for setSkipFeedbackScreen(boolean).
        /// </summary>
        static Delegate GetSetSkipFeedbackScreen_ZHandler()
        {
            if (cb_setSkipFeedbackScreen_Z == null)
                cb_setSkipFeedbackScreen_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetSkipFeedbackScreen_Z));
            return cb_setSkipFeedbackScreen_Z;
        }

        static void n_SetSkipFeedbackScreen_Z(IntPtr jnienv, IntPtr native__this, bool skipFeedbackScreen)
        {
            Self(jnienv, native__this).SetSkipFeedbackScreen(skipFeedbackScreen);
        }

        /// <summary>
        /// Kept as a method because the matching getter is named skipFeedbackScreen rather than
        /// get- or is-, so no property is formed.
        /// </summary>
        [Register("setSkipFeedbackScreen", "(Z)V", "GetSetSkipFeedbackScreen_ZHandler")]
        public virtual unsafe void SetSkipFeedbackScreen(bool skipFeedbackScreen)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // The bool is sent as jboolean 1 or 0.
            __args[0] = new JniArgumentValue(skipFeedbackScreen);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setSkipFeedbackScreen.(Z)V", this, __args);
        }

        // SetSkipFollowupScreenForPromoters
        static Delegate cb_setSkipFollowupScreenForPromoters_Z;
        /// <summary>
        /// Connector for setSkipFollowupScreenForPromoters(boolean).
        /// </summary>
        static Delegate GetSetSkipFollowupScreenForPromoters_ZHandler()
        {
            if (cb_setSkipFollowupScreenForPromoters_Z == null)
                cb_setSkipFollowupScreenForPromoters_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetSkipFollowupScreenForPromoters_Z));
            return cb_setSkipFollowupScreenForPromoters_Z;
        }

        static void n_SetSkipFollowupScreenForPromoters_Z(IntPtr jnienv, IntPtr native__this, bool skipFollowupScreenForPromoters)
        {
            Self(jnienv, native__this).SetSkipFollowupScreenForPromoters(skipFollowupScreenForPromoters);
        }

        /// <summary>
        /// Pairs in Java with shouldSkipFollowupScreenForPromoters; the should- prefix prevents a
        /// property from being formed.
        /// </summary>
        [Register("setSkipFollowupScreenForPromoters", "(Z)V", "GetSetSkipFollowupScreenForPromoters_ZHandler")]
        public virtual unsafe void SetSkipFollowupScreenForPromoters(bool skipFollowupScreenForPromoters)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(skipFollowupScreenForPromoters);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setSkipFollowupScreenForPromoters.(Z)V", this, __args);
        }

        // SetTimeDelay
        static Delegate cb_setTimeDelay_I;
        /// <summary>
        /// Connector for setTimeDelay(int).
        /// </summary>
        static Delegate GetSetTimeDelay_IHandler()
        {
            if (cb_setTimeDelay_I == null)
                cb_setTimeDelay_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_SetTimeDelay_I));
            return cb_setTimeDelay_I;
        }

        static void n_SetTimeDelay_I(IntPtr jnienv, IntPtr native__this, int timeDelay)
        {
            Self(jnienv, native__this).SetTimeDelay(timeDelay);
        }

        /// <summary>
        /// Forwards the int to Java's setTimeDelay. It is not bound as a setter of
        /// TimeDelayInMillis because the names differ.
        /// </summary>
        [Register("setTimeDelay", "(I)V", "GetSetTimeDelay_IHandler")]
        public virtual unsafe void SetTimeDelay(int timeDelay)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(timeDelay);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setTimeDelay.(I)V", this, __args);
        }

        // SetUserID
        static Delegate cb_setUserID_J;
        /// <summary>
        /// Connector for setUserID(long).
        /// </summary>
        static Delegate GetSetUserID_JHandler()
        {
            if (cb_setUserID_J == null)
                cb_setUserID_J = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPJ_V(n_SetUserID_J));
            return cb_setUserID_J;
        }

        static void n_SetUserID_J(IntPtr jnienv, IntPtr native__this, long userID)
        {
            Self(jnienv, native__this).SetUserID(userID);
        }

        /// <summary>
        /// Primitive long setter for the value read through the boxed UserID property.
        /// </summary>
        [Register("setUserID", "(J)V", "GetSetUserID_JHandler")]
        public virtual unsafe void SetUserID(long userID)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(userID);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setUserID.(J)V", this, __args);
        }

        // ShouldSkipFollowupScreenForPromoters
        static Delegate cb_shouldSkipFollowupScreenForPromoters;
        /// <summary>
        /// Connector for shouldSkipFollowupScreenForPromoters.
        /// </summary>
        static Delegate GetShouldSkipFollowupScreenForPromotersHandler()
        {
            if (cb_shouldSkipFollowupScreenForPromoters == null)
                cb_shouldSkipFollowupScreenForPromoters = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_ShouldSkipFollowupScreenForPromoters));
            return cb_shouldSkipFollowupScreenForPromoters;
        }

        /// <summary>
        /// Returns the override's bool to Java.
        /// </summary>
        static bool n_ShouldSkipFollowupScreenForPromoters(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).ShouldSkipFollowupScreenForPromoters();
        }

        /// <summary>
        /// A method rather than a property, because the Java name starts with should-. The result
        /// is Java's boolean.
        /// </summary>
        [Register("shouldSkipFollowupScreenForPromoters", "()Z", "GetShouldSkipFollowupScreenForPromotersHandler")]
        public virtual unsafe bool ShouldSkipFollowupScreenForPromoters()
        {
            return _members.InstanceMethods.InvokeVirtualBooleanMethod("shouldSkipFollowupScreenForPromoters.()Z", this, null);
        }

        // SkipFeedbackScreen
        static Delegate cb_skipFeedbackScreen;
        /// <summary>
        /// Connector for the skipFeedbackScreen getter.
        /// </summary>
        static Delegate GetSkipFeedbackScreenHandler()
        {
            if (cb_skipFeedbackScreen == null)
                cb_skipFeedbackScreen = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_SkipFeedbackScreen));
            return cb_skipFeedbackScreen;
        }

        static bool n_SkipFeedbackScreen(IntPtr jnienv, IntPtr native__this)
        {
            return Self(jnienv, native__this).SkipFeedbackScreen();
        }

        /// <summary>
        /// A bool method named like its setter without the prefix. It returns the Java result of
        /// skipFeedbackScreen().
        /// </summary>
        [Register("skipFeedbackScreen", "()Z", "GetSkipFeedbackScreenHandler")]
        public virtual unsafe bool SkipFeedbackScreen()
        {
            return _members.InstanceMethods.InvokeVirtualBooleanMethod("skipFeedbackScreen.()Z", this, null);
        }

        // WriteToParcel
        static Delegate cb_writeToParcel_Landroid_os_Parcel_I;
        /// <summary>
        /// Connector for writeToParcel, the serialization half of the Parcelable contract.
        /// </summary>
        static Delegate GetWriteToParcel_Landroid_os_Parcel_IHandler()
        {
            // _JniMarshal_PPLI_V takes a Parcel reference and an int flag argument and returns
            // void.
            if (cb_writeToParcel_Landroid_os_Parcel_I == null)
                cb_writeToParcel_Landroid_os_Parcel_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLI_V(n_WriteToParcel_Landroid_os_Parcel_I));
            return cb_writeToParcel_Landroid_os_Parcel_I;
        }

        /// <summary>
        /// Java-to-managed path, used when Java serializes an instance of a managed subclass that
        /// overrides WriteToParcel.
        /// </summary>
        static void n_WriteToParcel_Landroid_os_Parcel_I(IntPtr jnienv, IntPtr native__this, IntPtr native_dest, int native_flags)
        {
            var __this = Self(jnienv, native__this);
            // The Parcel is borrowed from the Java caller, so the wrapper does not take its
            // reference.
            var dest = Java.Lang.Object.GetObject<Parcel>(native_dest, JniHandleOwnership.DoNotTransfer);
            // The raw int becomes the managed flags enum; for example, 1 becomes
            // ParcelableWriteFlags.ReturnValue. C# enum casts do not check the value, so unnamed
            // bits are kept.
            var flags = (ParcelableWriteFlags)native_flags;
            // Calls the virtual method so the override writes its data into the Parcel.
            __this.WriteToParcel(dest, flags);
        }

        /// <summary>
        /// GeneratedEnum marks flags as an enum that stands for a Java int constant.
        /// </summary>
        [Register("writeToParcel", "(Landroid/os/Parcel;I)V", "GetWriteToParcel_Landroid_os_Parcel_IHandler")]
        public virtual unsafe void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags)
        {
            // Two slots: the destination Parcel and the flags.
            JniArgumentValue* __args = stackalloc JniArgumentValue[2];
            __args[0] = new JniArgumentValue(dest == null ? IntPtr.Zero : dest.Handle);
            // (int)flags turns the enum back into the Java int, so a value such as ReturnValue (1)
            // reaches Java unchanged.
            __args[1] = new JniArgumentValue((int)flags);
            // Java writes into the given Parcel; nothing is returned, and the caller keeps
            // ownership of dest.
            _members.InstanceMethods.InvokeVirtualVoidMethod("writeToParcel.(Landroid/os/Parcel;I)V", this, __args);
        }
    }
}
