/*
 * Exposes a Java object class to managed code as a peer that is also an Android IParcelable. Every
 * member forwards to the same-named Java method through the shared static _members table, which
 * identifies each method by a "name.signature" string. Calls from managed code put their arguments
 * into a stackalloc JniArgumentValue array, turn managed strings into Java local references that a
 * finally block deletes, and wrap returned references with TransferLocalRef. When a managed
 * subclass overrides a member, Java reaches it through the static n_ method whose delegate is
 * built and cached by the handler named in that member's Register attribute. That method wraps the
 * incoming Java reference without taking ownership and then calls the virtual member. The class is
 * partial, and describeContents is declared in its other declaration below.
 */
using System;

using Android.Runtime;

using Java.Interop;

using Com.Wootric.Androidsdk.Objects;

namespace Com.Wootric.Androidsdk.Objects
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomThankYou']"
    [Register("com/wootric/androidsdk/objects/WootricCustomThankYou", DoNotGenerateAcw = true)]
    public partial class WootricCustomThankYou : global::Java.Lang.Object, global::Android.OS.IParcelable
    {
        /// <summary>
        /// Shared lookup table for the Java class named here, paired with this managed type. Every
        /// field read, constructor and method call in both partial declarations goes through it and
        /// resolves members by the strings passed to it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/wootric/androidsdk/objects/WootricCustomThankYou", typeof(WootricCustomThankYou));

        // Metadata.xml XPath field reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomThankYou']/field[@name='CREATOR']"
        [Register("CREATOR")]
        public static Android.OS.IParcelableCreator Creator
        {
            get
            {
                // Reads the static CREATOR field again on each access. The string is the field
                // name followed by its JNI type descriptor, so the descriptor must match the Java
                // field's declared type or the lookup fails.
                var __v = _members.StaticFields.GetObjectValue("CREATOR.Landroid/os/Parcelable$Creator;");
                // TransferLocalRef hands the local reference from the field read to the wrapper,
                // which then owns and releases it. A null field value gives a null result.
                return global::Java.Lang.Object.GetObject<Android.OS.IParcelableCreator>(__v.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Raw handle of the Java class object held by _members, for code that needs the class
        /// reference itself rather than an instance.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Returning the shared table makes base Java.Lang.Object operations on this instance use
        /// this class's lookups.
        /// </summary>
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// Reports to the base class which Java class this binding level stands for, taken from the
        /// same table as class_ref.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Managed type paired with ThresholdClass. It comes from the same _members table, so the
        /// two always describe the same class.
        /// </summary>
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java instance instead of creating one. The transfer argument says
        /// whether this wrapper takes over the given reference (TransferLocalRef) or leaves it with
        /// the caller (DoNotTransfer).
        /// </summary>
        protected WootricCustomThankYou(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Binds the Java no-argument constructor, whose JNI signature is ()V. Passing IntPtr.Zero
        /// to the base creates no Java object; the body below creates it.
        /// </summary>
        [Register(".ctor", "()V", "")]
        public unsafe WootricCustomThankYou() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string __id = "()V";

            // A handle can already be attached, for example when the Java side created this object
            // and is now building its managed peer. Creating a second Java object here would
            // replace that binding, so the body stops.
            if (Handle != IntPtr.Zero)
                return;

            // GetType() is passed instead of this class so that, for a managed subclass, the Java
            // object is created for the subclass's own Java type and not for the base Java class.
            var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), null);
            // The new reference is attached before FinishCreateInstance so that the Java object
            // and this peer are linked while construction completes. From here the wrapper owns
            // the local reference.
            SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
            // Completes construction through the ()V constructor. The null means there are no
            // constructor arguments.
            _members.InstanceMethods.FinishCreateInstance(__id, this, null);
        }

        /// <summary>
        /// Cached callback delegate for Java calls to getUniqueByScore on a managed subclass. The
        /// handler below sets it on first use, and later lookups reuse it.
        /// </summary>
        static Delegate cb_getUniqueByScore;

        /// <summary>
        /// Named in the Register attribute on UniqueByScore. The runtime calls it to get the native
        /// callback when a managed subclass overrides that property.
        /// </summary>
        static Delegate GetGetUniqueByScoreHandler()
        {
            if (cb_getUniqueByScore == null)
                cb_getUniqueByScore = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_GetUniqueByScore));
            return cb_getUniqueByScore;
        }

        /// <summary>
        /// Entry point when Java calls getUniqueByScore on an object whose managed peer overrides
        /// UniqueByScore.
        /// </summary>
        static bool n_GetUniqueByScore(IntPtr jnienv, IntPtr native__this)
        {
            // Java owns native__this for the length of the callback, so DoNotTransfer wraps it
            // without taking ownership. The lookup finds the existing managed peer.
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The property is virtual, so a managed override produces the value that is returned
            // to Java.
            return __this.UniqueByScore;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.objects']/class[@name='WootricCustomThankYou']/method[@name='getUniqueByScore' and count(parameter)=0]"
        public virtual unsafe bool UniqueByScore
        {
            // Naming the handler here is what lets Java call a managed override of this getter.
            [Register("getUniqueByScore", "()Z", "GetGetUniqueByScoreHandler")]
            get
            {
                // For an instance of exactly this class, the Java method is called virtually. For
                // a managed subclass, Java.Interop calls this class's Java implementation
                // non-virtually, so a base call from an override does not loop back through
                // n_GetUniqueByScore.
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("getUniqueByScore.()Z", this, null);
            }
        }

        /// <summary>
        /// Static factory that passes a JSONObject to the Java fromJson method and wraps whatever
        /// object it returns.
        /// </summary>
        [Register("fromJson", "(Lorg/json/JSONObject;)Lcom/wootric/androidsdk/objects/WootricCustomThankYou;", "")]
        public static unsafe WootricCustomThankYou FromJson(Org.Json.JSONObject customThankYouJson)
        {
            // One argument slot, for the JSON object.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // A null argument becomes IntPtr.Zero, which Java receives as null. What fromJson does
            // with null is decided on the Java side.
            __args[0] = new JniArgumentValue(customThankYouJson == null ? IntPtr.Zero : customThankYouJson.Handle);
            // This is a static call, so no instance is involved. The string pairs the method name
            // with its full signature, and the two must match the Java declaration exactly.
            var __rm = _members.StaticMethods.InvokeObjectMethod("fromJson.(Lorg/json/JSONObject;)Lcom/wootric/androidsdk/objects/WootricCustomThankYou;", __args);
            // Takes ownership of the returned local reference. A null result handle gives a null
            // wrapper.
            return global::Java.Lang.Object.GetObject<WootricCustomThankYou>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Delegate cache for Java calls to getCommentInUri on managed subclasses.
        /// </summary>
        static Delegate cb_getCommentInUri_ILjava_lang_String_I;

        /// <summary>
        /// Handler named by the Register attribute on GetCommentInUri. It builds the delegate only
        /// while the field is still null.
        /// </summary>
        static Delegate GetGetCommentInUri_ILjava_lang_String_IHandler()
        {
            // _JniMarshal_PPILI_L describes the environment, this, an int, an object reference and
            // an int, with a reference returned, which matches (ILjava/lang/String;I).
            if (cb_getCommentInUri_ILjava_lang_String_I == null)
                cb_getCommentInUri_ILjava_lang_String_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPILI_L(n_GetCommentInUri_ILjava_lang_String_I));
            return cb_getCommentInUri_ILjava_lang_String_I;
        }

        /// <summary>
        /// Java's call arrives here with the string as a raw reference. The result goes back to
        /// Java as a new local reference.
        /// </summary>
        static IntPtr n_GetCommentInUri_ILjava_lang_String_I(IntPtr jnienv, IntPtr native__this, int score, IntPtr native_surveyType, int surveyTypeScale)
        {
            // Finds the managed peer without taking over Java's reference.
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Converts the Java string to a managed string. DoNotTransfer is used because Java
            // still owns the argument reference.
            var surveyType = JNIEnv.GetString(native_surveyType, JniHandleOwnership.DoNotTransfer);
            // ToLocalJniHandle gives Java a new local reference to the returned Boolean, or
            // IntPtr.Zero when the override returns null.
            return JNIEnv.ToLocalJniHandle(__this.GetCommentInUri(score, surveyType, surveyTypeScale));
        }

        /// <summary>
        /// The Java method returns a boxed java.lang.Boolean, which can be null, so this wrapper
        /// returns Java.Lang.Boolean rather than bool.
        /// </summary>
        [Register("getCommentInUri", "(ILjava/lang/String;I)Ljava/lang/Boolean;", "GetGetCommentInUri_ILjava_lang_String_IHandler")]
        public virtual unsafe Java.Lang.Boolean GetCommentInUri(int score, string surveyType, int surveyTypeScale)
        {
            // Creates a Java string local reference for surveyType. It must be released after the
            // call, which the finally block does.
            IntPtr native_surveyType = JNIEnv.NewString(surveyType);
            try
            {
                // Three slots in signature order: int score, string, int scale. Reordering them
                // would pass values to the wrong Java parameters.
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(score);
                __args[1] = new JniArgumentValue(native_surveyType);
                __args[2] = new JniArgumentValue(surveyTypeScale);
                // Dispatch works like UniqueByScore: virtual for this class, non-virtual into this
                // class's Java code for managed subclasses.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getCommentInUri.(ILjava/lang/String;I)Ljava/lang/Boolean;", this, __args);
                // A null Java result gives null, so callers have to handle a missing Boolean.
                return global::Java.Lang.Object.GetObject<Java.Lang.Boolean>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Runs even when the Java call throws, so the string reference is never left in
                // the local reference table.
                JNIEnv.DeleteLocalRef(native_surveyType);
            }
        }

        /// <summary>
        /// Delegate cache for getEmailInUri callbacks. It follows the same lazy pattern as the
        /// getCommentInUri cache.
        /// </summary>
        static Delegate cb_getEmailInUri_ILjava_lang_String_I;

        /// <summary>
        /// Returns the cached callback for getEmailInUri and creates it on the first request.
        /// </summary>
        static Delegate GetGetEmailInUri_ILjava_lang_String_IHandler()
        {
            // Uses the same PPILI_L delegate shape, because getEmailInUri has the same JNI
            // signature as getCommentInUri.
            if (cb_getEmailInUri_ILjava_lang_String_I == null)
                cb_getEmailInUri_ILjava_lang_String_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPILI_L(n_GetEmailInUri_ILjava_lang_String_I));
            return cb_getEmailInUri_ILjava_lang_String_I;
        }

        /// <summary>
        /// Reverse path: Java's arguments are unwrapped, the managed GetEmailInUri runs, and its
        /// Boolean is returned as a local reference.
        /// </summary>
        static IntPtr n_GetEmailInUri_ILjava_lang_String_I(IntPtr jnienv, IntPtr native__this, int score, IntPtr native_surveyType, int surveyTypeScale)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // A null Java string arrives here as a null managed string.
            var surveyType = JNIEnv.GetString(native_surveyType, JniHandleOwnership.DoNotTransfer);
            // A null Boolean from the override is returned to Java as null.
            return JNIEnv.ToLocalJniHandle(__this.GetEmailInUri(score, surveyType, surveyTypeScale));
        }

        /// <summary>
        /// Same parameter shape and marshaling as GetCommentInUri; only the Java method being
        /// called differs.
        /// </summary>
        [Register("getEmailInUri", "(ILjava/lang/String;I)Ljava/lang/Boolean;", "GetGetEmailInUri_ILjava_lang_String_IHandler")]
        public virtual unsafe Java.Lang.Boolean GetEmailInUri(int score, string surveyType, int surveyTypeScale)
        {
            // Example: GetEmailInUri(9, s, 10) sends 9 and 10 as JNI ints and s as this local
            // string reference.
            IntPtr native_surveyType = JNIEnv.NewString(surveyType);
            try
            {
                // Slot order follows the (ILjava/lang/String;I) signature.
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(score);
                __args[1] = new JniArgumentValue(native_surveyType);
                __args[2] = new JniArgumentValue(surveyTypeScale);
                // The method string must match the Register signature above, or the Java method
                // lookup fails at call time.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getEmailInUri.(ILjava/lang/String;I)Ljava/lang/Boolean;", this, __args);
                // Wraps the returned Boolean and takes ownership of its local reference.
                return global::Java.Lang.Object.GetObject<Java.Lang.Boolean>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Freed here whether the call returns normally or throws.
                JNIEnv.DeleteLocalRef(native_surveyType);
            }
        }

        /// <summary>
        /// Delegate cache for getFinalThankYouForScore callbacks.
        /// </summary>
        static Delegate cb_getFinalThankYouForScore_ILjava_lang_String_I;

        /// <summary>
        /// Handler named by the Register attribute on GetFinalThankYouForScore.
        /// </summary>
        static Delegate GetGetFinalThankYouForScore_ILjava_lang_String_IHandler()
        {
            // Same PPILI_L delegate type as the Boolean getters, because a String return is also
            // an object reference at the JNI level.
            if (cb_getFinalThankYouForScore_ILjava_lang_String_I == null)
                cb_getFinalThankYouForScore_ILjava_lang_String_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPILI_L(n_GetFinalThankYouForScore_ILjava_lang_String_I));
            return cb_getFinalThankYouForScore_ILjava_lang_String_I;
        }

        /// <summary>
        /// Java calls this when a managed subclass overrides GetFinalThankYouForScore.
        /// </summary>
        static IntPtr n_GetFinalThankYouForScore_ILjava_lang_String_I(IntPtr jnienv, IntPtr native__this, int scoreValue, IntPtr native_surveyType, int surveyTypeScale)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Converts the Java surveyType argument, leaving its reference owned by Java.
            var surveyType = JNIEnv.GetString(native_surveyType, JniHandleOwnership.DoNotTransfer);
            // NewString turns the managed result into a new Java string for the return value. A
            // null result gives IntPtr.Zero, which Java reads as null.
            return JNIEnv.NewString(__this.GetFinalThankYouForScore(scoreValue, surveyType, surveyTypeScale));
        }

        /// <summary>
        /// The Java method returns java.lang.String, so the result is converted to a managed string
        /// rather than wrapped as an object.
        /// </summary>
        [Register("getFinalThankYouForScore", "(ILjava/lang/String;I)Ljava/lang/String;", "GetGetFinalThankYouForScore_ILjava_lang_String_IHandler")]
        public virtual unsafe string GetFinalThankYouForScore(int scoreValue, string surveyType, int surveyTypeScale)
        {
            // Local reference for the surveyType argument, released in the finally block.
            IntPtr native_surveyType = JNIEnv.NewString(surveyType);
            try
            {
                // Arguments go in the same int, string, int order as the signature.
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(scoreValue);
                __args[1] = new JniArgumentValue(native_surveyType);
                __args[2] = new JniArgumentValue(surveyTypeScale);
                // Same call style as the Boolean getters, but the result is read as a string.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getFinalThankYouForScore.(ILjava/lang/String;I)Ljava/lang/String;", this, __args);
                // GetString with TransferLocalRef copies the text into a managed string and then
                // releases the returned reference. A null Java result returns null.
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Releases only the argument string; the result reference was already released by
                // GetString.
                JNIEnv.DeleteLocalRef(native_surveyType);
            }
        }

        /// <summary>
        /// Delegate cache for getLinkTextForScore callbacks.
        /// </summary>
        static Delegate cb_getLinkTextForScore_ILjava_lang_String_I;

        /// <summary>
        /// Handler named by the Register attribute on GetLinkTextForScore. The delegate is created
        /// when first requested.
        /// </summary>
        static Delegate GetGetLinkTextForScore_ILjava_lang_String_IHandler()
        {
            if (cb_getLinkTextForScore_ILjava_lang_String_I == null)
                cb_getLinkTextForScore_ILjava_lang_String_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPILI_L(n_GetLinkTextForScore_ILjava_lang_String_I));
            return cb_getLinkTextForScore_ILjava_lang_String_I;
        }

        /// <summary>
        /// Callback for managed overrides of GetLinkTextForScore. Its marshaling matches
        /// n_GetFinalThankYouForScore.
        /// </summary>
        static IntPtr n_GetLinkTextForScore_ILjava_lang_String_I(IntPtr jnienv, IntPtr native__this, int scoreValue, IntPtr native_surveyType, int surveyTypeScale)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Java keeps ownership of the string argument.
            var surveyType = JNIEnv.GetString(native_surveyType, JniHandleOwnership.DoNotTransfer);
            // The managed string result becomes a new Java string, or null.
            return JNIEnv.NewString(__this.GetLinkTextForScore(scoreValue, surveyType, surveyTypeScale));
        }

        /// <summary>
        /// Same signature shape as getFinalThankYouForScore: int, String, int in and String out.
        /// </summary>
        [Register("getLinkTextForScore", "(ILjava/lang/String;I)Ljava/lang/String;", "GetGetLinkTextForScore_ILjava_lang_String_IHandler")]
        public virtual unsafe string GetLinkTextForScore(int scoreValue, string surveyType, int surveyTypeScale)
        {
            // JNIEnv.NewString gives IntPtr.Zero for a null surveyType, so Java receives null and
            // the later delete has nothing to release.
            IntPtr native_surveyType = JNIEnv.NewString(surveyType);
            try
            {
                // The first and third slots hold JNI ints, and the middle slot holds the string
                // reference.
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(scoreValue);
                __args[1] = new JniArgumentValue(native_surveyType);
                __args[2] = new JniArgumentValue(surveyTypeScale);
                // Called through the method string that encodes the full signature.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getLinkTextForScore.(ILjava/lang/String;I)Ljava/lang/String;", this, __args);
                // Copies the returned text and frees its reference.
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Cleanup of the argument string runs on both success and exception.
                JNIEnv.DeleteLocalRef(native_surveyType);
            }
        }

        /// <summary>
        /// Delegate cache for getLinkUri callbacks.
        /// </summary>
        static Delegate cb_getLinkUri_ILjava_lang_String_I;

        /// <summary>
        /// Handler named by the Register attribute on GetLinkUri.
        /// </summary>
        static Delegate GetGetLinkUri_ILjava_lang_String_IHandler()
        {
            // The return type is an object (android.net.Uri), so the same PPILI_L delegate shape
            // applies.
            if (cb_getLinkUri_ILjava_lang_String_I == null)
                cb_getLinkUri_ILjava_lang_String_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPILI_L(n_GetLinkUri_ILjava_lang_String_I));
            return cb_getLinkUri_ILjava_lang_String_I;
        }

        /// <summary>
        /// Callback for managed overrides of GetLinkUri. The returned Uri goes back to Java as a
        /// new local reference.
        /// </summary>
        static IntPtr n_GetLinkUri_ILjava_lang_String_I(IntPtr jnienv, IntPtr native__this, int score, IntPtr native_surveyType, int surveyTypeScale)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Converts the surveyType reference without taking ownership of it.
            var surveyType = JNIEnv.GetString(native_surveyType, JniHandleOwnership.DoNotTransfer);
            // ToLocalJniHandle returns IntPtr.Zero when the override returns null.
            return JNIEnv.ToLocalJniHandle(__this.GetLinkUri(score, surveyType, surveyTypeScale));
        }

        /// <summary>
        /// Returns a wrapped android.net.Uri instead of a string.
        /// </summary>
        [Register("getLinkUri", "(ILjava/lang/String;I)Landroid/net/Uri;", "GetGetLinkUri_ILjava_lang_String_IHandler")]
        public virtual unsafe Android.Net.Uri GetLinkUri(int score, string surveyType, int surveyTypeScale)
        {
            // String argument reference, deleted in the finally block.
            IntPtr native_surveyType = JNIEnv.NewString(surveyType);
            try
            {
                // Three arguments in signature order.
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(score);
                __args[1] = new JniArgumentValue(native_surveyType);
                __args[2] = new JniArgumentValue(surveyTypeScale);
                // The method string names the android/net/Uri return type; it must stay in step
                // with the Register attribute.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getLinkUri.(ILjava/lang/String;I)Landroid/net/Uri;", this, __args);
                // Wraps the returned android.net.Uri and owns its reference; the result is null
                // when the Java method returns null.
                return global::Java.Lang.Object.GetObject<Android.Net.Uri>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Frees the argument string even if the call throws.
                JNIEnv.DeleteLocalRef(native_surveyType);
            }
        }

        /// <summary>
        /// Delegate cache for getScoreInUri callbacks.
        /// </summary>
        static Delegate cb_getScoreInUri_ILjava_lang_String_I;

        /// <summary>
        /// Handler named by the Register attribute on GetScoreInUri.
        /// </summary>
        static Delegate GetGetScoreInUri_ILjava_lang_String_IHandler()
        {
            // Same lazy build as the other PPILI_L handlers.
            if (cb_getScoreInUri_ILjava_lang_String_I == null)
                cb_getScoreInUri_ILjava_lang_String_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPILI_L(n_GetScoreInUri_ILjava_lang_String_I));
            return cb_getScoreInUri_ILjava_lang_String_I;
        }

        /// <summary>
        /// Callback for managed overrides of GetScoreInUri. It follows the same path as the
        /// getCommentInUri callback.
        /// </summary>
        static IntPtr n_GetScoreInUri_ILjava_lang_String_I(IntPtr jnienv, IntPtr native__this, int score, IntPtr native_surveyType, int surveyTypeScale)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The argument string is read, not taken over.
            var surveyType = JNIEnv.GetString(native_surveyType, JniHandleOwnership.DoNotTransfer);
            // The returned Boolean, or null, is handed to Java as a local reference.
            return JNIEnv.ToLocalJniHandle(__this.GetScoreInUri(score, surveyType, surveyTypeScale));
        }

        /// <summary>
        /// Like the other ...InUri getters, this returns a nullable java.lang.Boolean.
        /// </summary>
        [Register("getScoreInUri", "(ILjava/lang/String;I)Ljava/lang/Boolean;", "GetGetScoreInUri_ILjava_lang_String_IHandler")]
        public virtual unsafe Java.Lang.Boolean GetScoreInUri(int score, string surveyType, int surveyTypeScale)
        {
            // Local reference for surveyType.
            IntPtr native_surveyType = JNIEnv.NewString(surveyType);
            try
            {
                // Slots follow the int, String, int order.
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(score);
                __args[1] = new JniArgumentValue(native_surveyType);
                __args[2] = new JniArgumentValue(surveyTypeScale);
                // Virtual or non-virtual dispatch is chosen by the same rule as the other instance
                // calls.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getScoreInUri.(ILjava/lang/String;I)Ljava/lang/Boolean;", this, __args);
                // Null when Java returns a null Boolean.
                return global::Java.Lang.Object.GetObject<Java.Lang.Boolean>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Releases the string reference created above.
                JNIEnv.DeleteLocalRef(native_surveyType);
            }
        }

        /// <summary>
        /// Delegate cache for getTextForScore callbacks.
        /// </summary>
        static Delegate cb_getTextForScore_ILjava_lang_String_I;

        /// <summary>
        /// Handler named by the Register attribute on GetTextForScore.
        /// </summary>
        static Delegate GetGetTextForScore_ILjava_lang_String_IHandler()
        {
            if (cb_getTextForScore_ILjava_lang_String_I == null)
                cb_getTextForScore_ILjava_lang_String_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPILI_L(n_GetTextForScore_ILjava_lang_String_I));
            return cb_getTextForScore_ILjava_lang_String_I;
        }

        /// <summary>
        /// Callback for managed overrides of GetTextForScore. The string result is returned as a
        /// new Java string.
        /// </summary>
        static IntPtr n_GetTextForScore_ILjava_lang_String_I(IntPtr jnienv, IntPtr native__this, int scoreValue, IntPtr native_surveyType, int surveyTypeScale)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Reads the Java string argument without taking ownership.
            var surveyType = JNIEnv.GetString(native_surveyType, JniHandleOwnership.DoNotTransfer);
            // A null managed result becomes IntPtr.Zero, that is, Java null.
            return JNIEnv.NewString(__this.GetTextForScore(scoreValue, surveyType, surveyTypeScale));
        }

        /// <summary>
        /// Same int, String, int in and String out shape as getLinkTextForScore and
        /// getFinalThankYouForScore.
        /// </summary>
        [Register("getTextForScore", "(ILjava/lang/String;I)Ljava/lang/String;", "GetGetTextForScore_ILjava_lang_String_IHandler")]
        public virtual unsafe string GetTextForScore(int scoreValue, string surveyType, int surveyTypeScale)
        {
            // Java string for surveyType, released after the call.
            IntPtr native_surveyType = JNIEnv.NewString(surveyType);
            try
            {
                // Argument slots in signature order.
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(scoreValue);
                __args[1] = new JniArgumentValue(native_surveyType);
                __args[2] = new JniArgumentValue(surveyTypeScale);
                // The result is a String reference, owned here until GetString releases it.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getTextForScore.(ILjava/lang/String;I)Ljava/lang/String;", this, __args);
                // Converts the result to a managed string, or null.
                return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Frees the argument string on every exit path.
                JNIEnv.DeleteLocalRef(native_surveyType);
            }
        }

        /// <summary>
        /// Delegate cache for setCommentInUrl callbacks from Java on managed subclasses.
        /// </summary>
        static Delegate cb_setCommentInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetCommentInUrl.
        /// </summary>
        static Delegate GetSetCommentInUrl_ZHandler()
        {
            // _JniMarshal_PPZ_V takes the environment, this and a boolean and returns nothing.
            if (cb_setCommentInUrl_Z == null)
                cb_setCommentInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetCommentInUrl_Z));
            return cb_setCommentInUrl_Z;
        }

        /// <summary>
        /// Java's boolean arrives already as a managed bool, so only the instance needs unwrapping.
        /// </summary>
        static void n_SetCommentInUrl_Z(IntPtr jnienv, IntPtr native__this, bool commentInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Calls the possibly overridden managed setter.
            __this.SetCommentInUrl(commentInUrl);
        }

        [Register("setCommentInUrl", "(Z)V", "GetSetCommentInUrl_ZHandler")]
        public virtual unsafe void SetCommentInUrl(bool commentInUrl)
        {
            // A single slot holding the boolean, which is passed as a JNI boolean.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(commentInUrl);
            // Void call. No local references are created here, so there is nothing to clean up.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setCommentInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setDetractorCommentInUrl callbacks.
        /// </summary>
        static Delegate cb_setDetractorCommentInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetDetractorCommentInUrl.
        /// </summary>
        static Delegate GetSetDetractorCommentInUrl_ZHandler()
        {
            if (cb_setDetractorCommentInUrl_Z == null)
                cb_setDetractorCommentInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetDetractorCommentInUrl_Z));
            return cb_setDetractorCommentInUrl_Z;
        }

        /// <summary>
        /// Unwraps the instance and forwards the bool to the managed setter.
        /// </summary>
        static void n_SetDetractorCommentInUrl_Z(IntPtr jnienv, IntPtr native__this, bool detractorCommentInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetDetractorCommentInUrl(detractorCommentInUrl);
        }

        [Register("setDetractorCommentInUrl", "(Z)V", "GetSetDetractorCommentInUrl_ZHandler")]
        public virtual unsafe void SetDetractorCommentInUrl(bool detractorCommentInUrl)
        {
            // One boolean argument, matching (Z)V.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(detractorCommentInUrl);
            // Method string and Register signature must stay identical.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setDetractorCommentInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setDetractorEmailInUrl callbacks.
        /// </summary>
        static Delegate cb_setDetractorEmailInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetDetractorEmailInUrl; the delegate is built
        /// on the first request.
        /// </summary>
        static Delegate GetSetDetractorEmailInUrl_ZHandler()
        {
            if (cb_setDetractorEmailInUrl_Z == null)
                cb_setDetractorEmailInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetDetractorEmailInUrl_Z));
            return cb_setDetractorEmailInUrl_Z;
        }

        /// <summary>
        /// Forwards Java's call to the managed SetDetractorEmailInUrl.
        /// </summary>
        static void n_SetDetractorEmailInUrl_Z(IntPtr jnienv, IntPtr native__this, bool detractorEmailInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetDetractorEmailInUrl(detractorEmailInUrl);
        }

        [Register("setDetractorEmailInUrl", "(Z)V", "GetSetDetractorEmailInUrl_ZHandler")]
        public virtual unsafe void SetDetractorEmailInUrl(bool detractorEmailInUrl)
        {
            // A boolean argument needs no conversion or release.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(detractorEmailInUrl);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setDetractorEmailInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setDetractorFinalThankYou callbacks.
        /// </summary>
        static Delegate cb_setDetractorFinalThankYou_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetDetractorFinalThankYou.
        /// </summary>
        static Delegate GetSetDetractorFinalThankYou_Ljava_lang_String_Handler()
        {
            // _JniMarshal_PPL_V takes the environment, this and one object reference and returns
            // nothing.
            if (cb_setDetractorFinalThankYou_Ljava_lang_String_ == null)
                cb_setDetractorFinalThankYou_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetDetractorFinalThankYou_Ljava_lang_String_));
            return cb_setDetractorFinalThankYou_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the Java string argument without taking ownership, then calls the managed
        /// setter.
        /// </summary>
        static void n_SetDetractorFinalThankYou_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_detractorFinalThankYou)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var detractorFinalThankYou = JNIEnv.GetString(native_detractorFinalThankYou, JniHandleOwnership.DoNotTransfer);
            __this.SetDetractorFinalThankYou(detractorFinalThankYou);
        }

        [Register("setDetractorFinalThankYou", "(Ljava/lang/String;)V", "GetSetDetractorFinalThankYou_Ljava_lang_String_Handler")]
        public virtual unsafe void SetDetractorFinalThankYou(string detractorFinalThankYou)
        {
            // Creates a Java string for the argument. A null managed string gives IntPtr.Zero, so
            // Java receives null.
            IntPtr native_detractorFinalThankYou = JNIEnv.NewString(detractorFinalThankYou);
            try
            {
                // A single slot holding the string reference.
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_detractorFinalThankYou);
                // The Java method receives the reference while it is still alive; it is deleted
                // only after this call returns.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setDetractorFinalThankYou.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Deletes the argument string whether the setter returns or throws.
                JNIEnv.DeleteLocalRef(native_detractorFinalThankYou);
            }
        }

        /// <summary>
        /// Delegate cache for setDetractorLinkText callbacks.
        /// </summary>
        static Delegate cb_setDetractorLinkText_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetDetractorLinkText.
        /// </summary>
        static Delegate GetSetDetractorLinkText_Ljava_lang_String_Handler()
        {
            if (cb_setDetractorLinkText_Ljava_lang_String_ == null)
                cb_setDetractorLinkText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetDetractorLinkText_Ljava_lang_String_));
            return cb_setDetractorLinkText_Ljava_lang_String_;
        }

        /// <summary>
        /// Reads the Java string argument and passes it to the managed setter.
        /// </summary>
        static void n_SetDetractorLinkText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_detractorLinkText)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var detractorLinkText = JNIEnv.GetString(native_detractorLinkText, JniHandleOwnership.DoNotTransfer);
            __this.SetDetractorLinkText(detractorLinkText);
        }

        [Register("setDetractorLinkText", "(Ljava/lang/String;)V", "GetSetDetractorLinkText_Ljava_lang_String_Handler")]
        public virtual unsafe void SetDetractorLinkText(string detractorLinkText)
        {
            // Java string for the argument; released in the finally block.
            IntPtr native_detractorLinkText = JNIEnv.NewString(detractorLinkText);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_detractorLinkText);
                // Same string-setter call pattern as SetDetractorFinalThankYou.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setDetractorLinkText.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Cleanup of the argument reference.
                JNIEnv.DeleteLocalRef(native_detractorLinkText);
            }
        }

        /// <summary>
        /// Delegate cache for setDetractorLinkUri callbacks.
        /// </summary>
        static Delegate cb_setDetractorLinkUri_Landroid_net_Uri_;

        /// <summary>
        /// Handler named by the Register attribute on SetDetractorLinkUri.
        /// </summary>
        static Delegate GetSetDetractorLinkUri_Landroid_net_Uri_Handler()
        {
            if (cb_setDetractorLinkUri_Landroid_net_Uri_ == null)
                cb_setDetractorLinkUri_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetDetractorLinkUri_Landroid_net_Uri_));
            return cb_setDetractorLinkUri_Landroid_net_Uri_;
        }

        /// <summary>
        /// Wraps the incoming Uri reference without taking ownership, because Java still owns it
        /// during the callback.
        /// </summary>
        static void n_SetDetractorLinkUri_Landroid_net_Uri_(IntPtr jnienv, IntPtr native__this, IntPtr native_detractorLinkUri)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // A null Java Uri gives a null managed Uri.
            var detractorLinkUri = global::Java.Lang.Object.GetObject<Android.Net.Uri>(native_detractorLinkUri, JniHandleOwnership.DoNotTransfer);
            __this.SetDetractorLinkUri(detractorLinkUri);
        }

        [Register("setDetractorLinkUri", "(Landroid/net/Uri;)V", "GetSetDetractorLinkUri_Landroid_net_Uri_Handler")]
        public virtual unsafe void SetDetractorLinkUri(Android.Net.Uri detractorLinkUri)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // The caller's Uri handle is passed directly, or IntPtr.Zero for null. No new
            // reference is created, so unlike the string setters no finally block is needed.
            __args[0] = new JniArgumentValue(detractorLinkUri == null ? IntPtr.Zero : detractorLinkUri.Handle);
            // Sends the Uri to the Java setter.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setDetractorLinkUri.(Landroid/net/Uri;)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setDetractorScoreInUrl callbacks.
        /// </summary>
        static Delegate cb_setDetractorScoreInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetDetractorScoreInUrl.
        /// </summary>
        static Delegate GetSetDetractorScoreInUrl_ZHandler()
        {
            if (cb_setDetractorScoreInUrl_Z == null)
                cb_setDetractorScoreInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetDetractorScoreInUrl_Z));
            return cb_setDetractorScoreInUrl_Z;
        }

        /// <summary>
        /// Forwards Java's boolean to the managed SetDetractorScoreInUrl.
        /// </summary>
        static void n_SetDetractorScoreInUrl_Z(IntPtr jnienv, IntPtr native__this, bool detractorScoreInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetDetractorScoreInUrl(detractorScoreInUrl);
        }

        [Register("setDetractorScoreInUrl", "(Z)V", "GetSetDetractorScoreInUrl_ZHandler")]
        public virtual unsafe void SetDetractorScoreInUrl(bool detractorScoreInUrl)
        {
            // One boolean slot.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(detractorScoreInUrl);
            // Void Java call with no references to release.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setDetractorScoreInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setDetractorText callbacks.
        /// </summary>
        static Delegate cb_setDetractorText_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetDetractorText.
        /// </summary>
        static Delegate GetSetDetractorText_Ljava_lang_String_Handler()
        {
            if (cb_setDetractorText_Ljava_lang_String_ == null)
                cb_setDetractorText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetDetractorText_Ljava_lang_String_));
            return cb_setDetractorText_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the text argument and calls the managed setter.
        /// </summary>
        static void n_SetDetractorText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_detractorText)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var detractorText = JNIEnv.GetString(native_detractorText, JniHandleOwnership.DoNotTransfer);
            __this.SetDetractorText(detractorText);
        }

        [Register("setDetractorText", "(Ljava/lang/String;)V", "GetSetDetractorText_Ljava_lang_String_Handler")]
        public virtual unsafe void SetDetractorText(string detractorText)
        {
            // Local Java string for detractorText.
            IntPtr native_detractorText = JNIEnv.NewString(detractorText);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_detractorText);
                // Passes the string to the Java setter.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setDetractorText.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Releases the string on every exit.
                JNIEnv.DeleteLocalRef(native_detractorText);
            }
        }

        /// <summary>
        /// Delegate cache for setEmailInUrl callbacks.
        /// </summary>
        static Delegate cb_setEmailInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetEmailInUrl.
        /// </summary>
        static Delegate GetSetEmailInUrl_ZHandler()
        {
            if (cb_setEmailInUrl_Z == null)
                cb_setEmailInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetEmailInUrl_Z));
            return cb_setEmailInUrl_Z;
        }

        /// <summary>
        /// Forwards Java's boolean to the managed setter.
        /// </summary>
        static void n_SetEmailInUrl_Z(IntPtr jnienv, IntPtr native__this, bool emailInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetEmailInUrl(emailInUrl);
        }

        [Register("setEmailInUrl", "(Z)V", "GetSetEmailInUrl_ZHandler")]
        public virtual unsafe void SetEmailInUrl(bool emailInUrl)
        {
            // The boolean is passed without conversion.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(emailInUrl);
            // Void call; nothing needs cleanup.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setEmailInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setFinalThankYou callbacks.
        /// </summary>
        static Delegate cb_setFinalThankYou_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetFinalThankYou.
        /// </summary>
        static Delegate GetSetFinalThankYou_Ljava_lang_String_Handler()
        {
            if (cb_setFinalThankYou_Ljava_lang_String_ == null)
                cb_setFinalThankYou_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetFinalThankYou_Ljava_lang_String_));
            return cb_setFinalThankYou_Ljava_lang_String_;
        }

        /// <summary>
        /// Reads the Java string and passes it on to the managed setter.
        /// </summary>
        static void n_SetFinalThankYou_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_finalThankYou)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var finalThankYou = JNIEnv.GetString(native_finalThankYou, JniHandleOwnership.DoNotTransfer);
            __this.SetFinalThankYou(finalThankYou);
        }

        [Register("setFinalThankYou", "(Ljava/lang/String;)V", "GetSetFinalThankYou_Ljava_lang_String_Handler")]
        public virtual unsafe void SetFinalThankYou(string finalThankYou)
        {
            // Argument string reference, released below.
            IntPtr native_finalThankYou = JNIEnv.NewString(finalThankYou);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_finalThankYou);
                // Same string-setter pattern as the detractor and passive variants.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setFinalThankYou.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Deletes the argument reference.
                JNIEnv.DeleteLocalRef(native_finalThankYou);
            }
        }

        /// <summary>
        /// Delegate cache for setLinkText callbacks.
        /// </summary>
        static Delegate cb_setLinkText_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetLinkText.
        /// </summary>
        static Delegate GetSetLinkText_Ljava_lang_String_Handler()
        {
            if (cb_setLinkText_Ljava_lang_String_ == null)
                cb_setLinkText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetLinkText_Ljava_lang_String_));
            return cb_setLinkText_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the Java string without taking it over.
        /// </summary>
        static void n_SetLinkText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_linkText)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var linkText = JNIEnv.GetString(native_linkText, JniHandleOwnership.DoNotTransfer);
            __this.SetLinkText(linkText);
        }

        [Register("setLinkText", "(Ljava/lang/String;)V", "GetSetLinkText_Ljava_lang_String_Handler")]
        public virtual unsafe void SetLinkText(string linkText)
        {
            // Java string for linkText.
            IntPtr native_linkText = JNIEnv.NewString(linkText);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_linkText);
                // Calls the Java setter with the string reference.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setLinkText.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Frees the reference even when the setter throws.
                JNIEnv.DeleteLocalRef(native_linkText);
            }
        }

        /// <summary>
        /// Delegate cache for setLinkUri callbacks.
        /// </summary>
        static Delegate cb_setLinkUri_Landroid_net_Uri_;

        /// <summary>
        /// Handler named by the Register attribute on SetLinkUri.
        /// </summary>
        static Delegate GetSetLinkUri_Landroid_net_Uri_Handler()
        {
            if (cb_setLinkUri_Landroid_net_Uri_ == null)
                cb_setLinkUri_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetLinkUri_Landroid_net_Uri_));
            return cb_setLinkUri_Landroid_net_Uri_;
        }

        /// <summary>
        /// Wraps the Java Uri argument, or gives null, and calls the managed setter.
        /// </summary>
        static void n_SetLinkUri_Landroid_net_Uri_(IntPtr jnienv, IntPtr native__this, IntPtr native_linkUri)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var linkUri = global::Java.Lang.Object.GetObject<Android.Net.Uri>(native_linkUri, JniHandleOwnership.DoNotTransfer);
            __this.SetLinkUri(linkUri);
        }

        [Register("setLinkUri", "(Landroid/net/Uri;)V", "GetSetLinkUri_Landroid_net_Uri_Handler")]
        public virtual unsafe void SetLinkUri(Android.Net.Uri linkUri)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // Null becomes IntPtr.Zero. The existing handle is borrowed, not copied, so there is
            // nothing to delete.
            __args[0] = new JniArgumentValue(linkUri == null ? IntPtr.Zero : linkUri.Handle);
            // Void call with one object argument.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setLinkUri.(Landroid/net/Uri;)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setPassiveCommentInUrl callbacks.
        /// </summary>
        static Delegate cb_setPassiveCommentInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetPassiveCommentInUrl.
        /// </summary>
        static Delegate GetSetPassiveCommentInUrl_ZHandler()
        {
            if (cb_setPassiveCommentInUrl_Z == null)
                cb_setPassiveCommentInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetPassiveCommentInUrl_Z));
            return cb_setPassiveCommentInUrl_Z;
        }

        /// <summary>
        /// Forwards Java's boolean to the managed setter.
        /// </summary>
        static void n_SetPassiveCommentInUrl_Z(IntPtr jnienv, IntPtr native__this, bool passiveCommentInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetPassiveCommentInUrl(passiveCommentInUrl);
        }

        [Register("setPassiveCommentInUrl", "(Z)V", "GetSetPassiveCommentInUrl_ZHandler")]
        public virtual unsafe void SetPassiveCommentInUrl(bool passiveCommentInUrl)
        {
            // One boolean slot.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(passiveCommentInUrl);
            // Void Java call.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setPassiveCommentInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setPassiveEmailInUrl callbacks.
        /// </summary>
        static Delegate cb_setPassiveEmailInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetPassiveEmailInUrl.
        /// </summary>
        static Delegate GetSetPassiveEmailInUrl_ZHandler()
        {
            if (cb_setPassiveEmailInUrl_Z == null)
                cb_setPassiveEmailInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetPassiveEmailInUrl_Z));
            return cb_setPassiveEmailInUrl_Z;
        }

        /// <summary>
        /// Forwards Java's boolean to the managed setter.
        /// </summary>
        static void n_SetPassiveEmailInUrl_Z(IntPtr jnienv, IntPtr native__this, bool passiveEmailInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetPassiveEmailInUrl(passiveEmailInUrl);
        }

        [Register("setPassiveEmailInUrl", "(Z)V", "GetSetPassiveEmailInUrl_ZHandler")]
        public virtual unsafe void SetPassiveEmailInUrl(bool passiveEmailInUrl)
        {
            // A boolean argument needs no cleanup.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(passiveEmailInUrl);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setPassiveEmailInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setPassiveFinalThankYou callbacks.
        /// </summary>
        static Delegate cb_setPassiveFinalThankYou_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetPassiveFinalThankYou.
        /// </summary>
        static Delegate GetSetPassiveFinalThankYou_Ljava_lang_String_Handler()
        {
            if (cb_setPassiveFinalThankYou_Ljava_lang_String_ == null)
                cb_setPassiveFinalThankYou_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetPassiveFinalThankYou_Ljava_lang_String_));
            return cb_setPassiveFinalThankYou_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the string argument and calls the managed setter.
        /// </summary>
        static void n_SetPassiveFinalThankYou_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_passiveFinalThankYou)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var passiveFinalThankYou = JNIEnv.GetString(native_passiveFinalThankYou, JniHandleOwnership.DoNotTransfer);
            __this.SetPassiveFinalThankYou(passiveFinalThankYou);
        }

        [Register("setPassiveFinalThankYou", "(Ljava/lang/String;)V", "GetSetPassiveFinalThankYou_Ljava_lang_String_Handler")]
        public virtual unsafe void SetPassiveFinalThankYou(string passiveFinalThankYou)
        {
            // Argument string, deleted in the finally block.
            IntPtr native_passiveFinalThankYou = JNIEnv.NewString(passiveFinalThankYou);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_passiveFinalThankYou);
                // Passes the string to Java.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setPassiveFinalThankYou.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Releases the argument reference.
                JNIEnv.DeleteLocalRef(native_passiveFinalThankYou);
            }
        }

        /// <summary>
        /// Delegate cache for setPassiveLinkText callbacks.
        /// </summary>
        static Delegate cb_setPassiveLinkText_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetPassiveLinkText.
        /// </summary>
        static Delegate GetSetPassiveLinkText_Ljava_lang_String_Handler()
        {
            if (cb_setPassiveLinkText_Ljava_lang_String_ == null)
                cb_setPassiveLinkText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetPassiveLinkText_Ljava_lang_String_));
            return cb_setPassiveLinkText_Ljava_lang_String_;
        }

        /// <summary>
        /// Reads the Java string without owning it.
        /// </summary>
        static void n_SetPassiveLinkText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_passiveLinkText)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var passiveLinkText = JNIEnv.GetString(native_passiveLinkText, JniHandleOwnership.DoNotTransfer);
            __this.SetPassiveLinkText(passiveLinkText);
        }

        [Register("setPassiveLinkText", "(Ljava/lang/String;)V", "GetSetPassiveLinkText_Ljava_lang_String_Handler")]
        public virtual unsafe void SetPassiveLinkText(string passiveLinkText)
        {
            // Java string for passiveLinkText.
            IntPtr native_passiveLinkText = JNIEnv.NewString(passiveLinkText);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_passiveLinkText);
                // Void call with one string argument.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setPassiveLinkText.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Frees the string on every path.
                JNIEnv.DeleteLocalRef(native_passiveLinkText);
            }
        }

        /// <summary>
        /// Delegate cache for setPassiveLinkUri callbacks.
        /// </summary>
        static Delegate cb_setPassiveLinkUri_Landroid_net_Uri_;

        /// <summary>
        /// Handler named by the Register attribute on SetPassiveLinkUri.
        /// </summary>
        static Delegate GetSetPassiveLinkUri_Landroid_net_Uri_Handler()
        {
            if (cb_setPassiveLinkUri_Landroid_net_Uri_ == null)
                cb_setPassiveLinkUri_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetPassiveLinkUri_Landroid_net_Uri_));
            return cb_setPassiveLinkUri_Landroid_net_Uri_;
        }

        /// <summary>
        /// Wraps the Uri argument without ownership; the parameter name passiveLinkUrl is kept from
        /// the binding.
        /// </summary>
        static void n_SetPassiveLinkUri_Landroid_net_Uri_(IntPtr jnienv, IntPtr native__this, IntPtr native_passiveLinkUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var passiveLinkUrl = global::Java.Lang.Object.GetObject<Android.Net.Uri>(native_passiveLinkUrl, JniHandleOwnership.DoNotTransfer);
            __this.SetPassiveLinkUri(passiveLinkUrl);
        }

        [Register("setPassiveLinkUri", "(Landroid/net/Uri;)V", "GetSetPassiveLinkUri_Landroid_net_Uri_Handler")]
        public virtual unsafe void SetPassiveLinkUri(Android.Net.Uri passiveLinkUrl)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // Borrowed handle, or IntPtr.Zero for null; no release is needed.
            __args[0] = new JniArgumentValue(passiveLinkUrl == null ? IntPtr.Zero : passiveLinkUrl.Handle);
            // Sends the Uri to the Java setter.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setPassiveLinkUri.(Landroid/net/Uri;)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setPassiveScoreInUrl callbacks.
        /// </summary>
        static Delegate cb_setPassiveScoreInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetPassiveScoreInUrl.
        /// </summary>
        static Delegate GetSetPassiveScoreInUrl_ZHandler()
        {
            if (cb_setPassiveScoreInUrl_Z == null)
                cb_setPassiveScoreInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetPassiveScoreInUrl_Z));
            return cb_setPassiveScoreInUrl_Z;
        }

        /// <summary>
        /// Forwards Java's boolean to the managed setter.
        /// </summary>
        static void n_SetPassiveScoreInUrl_Z(IntPtr jnienv, IntPtr native__this, bool passiveScoreInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetPassiveScoreInUrl(passiveScoreInUrl);
        }

        [Register("setPassiveScoreInUrl", "(Z)V", "GetSetPassiveScoreInUrl_ZHandler")]
        public virtual unsafe void SetPassiveScoreInUrl(bool passiveScoreInUrl)
        {
            // One boolean slot.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(passiveScoreInUrl);
            // Void Java call.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setPassiveScoreInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setPassiveText callbacks.
        /// </summary>
        static Delegate cb_setPassiveText_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetPassiveText.
        /// </summary>
        static Delegate GetSetPassiveText_Ljava_lang_String_Handler()
        {
            if (cb_setPassiveText_Ljava_lang_String_ == null)
                cb_setPassiveText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetPassiveText_Ljava_lang_String_));
            return cb_setPassiveText_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the string and calls the managed setter.
        /// </summary>
        static void n_SetPassiveText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_passiveText)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var passiveText = JNIEnv.GetString(native_passiveText, JniHandleOwnership.DoNotTransfer);
            __this.SetPassiveText(passiveText);
        }

        [Register("setPassiveText", "(Ljava/lang/String;)V", "GetSetPassiveText_Ljava_lang_String_Handler")]
        public virtual unsafe void SetPassiveText(string passiveText)
        {
            // Java string for passiveText.
            IntPtr native_passiveText = JNIEnv.NewString(passiveText);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_passiveText);
                // Passes it to the Java setter.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setPassiveText.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Deletes the argument string.
                JNIEnv.DeleteLocalRef(native_passiveText);
            }
        }

        /// <summary>
        /// Delegate cache for setPromoterCommentInUrl callbacks.
        /// </summary>
        static Delegate cb_setPromoterCommentInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetPromoterCommentInUrl.
        /// </summary>
        static Delegate GetSetPromoterCommentInUrl_ZHandler()
        {
            if (cb_setPromoterCommentInUrl_Z == null)
                cb_setPromoterCommentInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetPromoterCommentInUrl_Z));
            return cb_setPromoterCommentInUrl_Z;
        }

        /// <summary>
        /// Forwards Java's boolean to the managed setter.
        /// </summary>
        static void n_SetPromoterCommentInUrl_Z(IntPtr jnienv, IntPtr native__this, bool promoterCommentInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetPromoterCommentInUrl(promoterCommentInUrl);
        }

        [Register("setPromoterCommentInUrl", "(Z)V", "GetSetPromoterCommentInUrl_ZHandler")]
        public virtual unsafe void SetPromoterCommentInUrl(bool promoterCommentInUrl)
        {
            // One boolean slot.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(promoterCommentInUrl);
            // Void Java call.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setPromoterCommentInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setPromoterEmailInUrl callbacks.
        /// </summary>
        static Delegate cb_setPromoterEmailInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetPromoterEmailInUrl.
        /// </summary>
        static Delegate GetSetPromoterEmailInUrl_ZHandler()
        {
            if (cb_setPromoterEmailInUrl_Z == null)
                cb_setPromoterEmailInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetPromoterEmailInUrl_Z));
            return cb_setPromoterEmailInUrl_Z;
        }

        /// <summary>
        /// Forwards Java's boolean to the managed setter.
        /// </summary>
        static void n_SetPromoterEmailInUrl_Z(IntPtr jnienv, IntPtr native__this, bool promoterEmailInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetPromoterEmailInUrl(promoterEmailInUrl);
        }

        [Register("setPromoterEmailInUrl", "(Z)V", "GetSetPromoterEmailInUrl_ZHandler")]
        public virtual unsafe void SetPromoterEmailInUrl(bool promoterEmailInUrl)
        {
            // Boolean argument, no cleanup.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(promoterEmailInUrl);
            _members.InstanceMethods.InvokeVirtualVoidMethod("setPromoterEmailInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setPromoterFinalThankYou callbacks.
        /// </summary>
        static Delegate cb_setPromoterFinalThankYou_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetPromoterFinalThankYou.
        /// </summary>
        static Delegate GetSetPromoterFinalThankYou_Ljava_lang_String_Handler()
        {
            if (cb_setPromoterFinalThankYou_Ljava_lang_String_ == null)
                cb_setPromoterFinalThankYou_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetPromoterFinalThankYou_Ljava_lang_String_));
            return cb_setPromoterFinalThankYou_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the string argument and forwards it.
        /// </summary>
        static void n_SetPromoterFinalThankYou_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_promoterFinalThankYou)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var promoterFinalThankYou = JNIEnv.GetString(native_promoterFinalThankYou, JniHandleOwnership.DoNotTransfer);
            __this.SetPromoterFinalThankYou(promoterFinalThankYou);
        }

        [Register("setPromoterFinalThankYou", "(Ljava/lang/String;)V", "GetSetPromoterFinalThankYou_Ljava_lang_String_Handler")]
        public virtual unsafe void SetPromoterFinalThankYou(string promoterFinalThankYou)
        {
            // Argument string, released below.
            IntPtr native_promoterFinalThankYou = JNIEnv.NewString(promoterFinalThankYou);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_promoterFinalThankYou);
                // Passes the string to Java.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setPromoterFinalThankYou.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Releases the reference.
                JNIEnv.DeleteLocalRef(native_promoterFinalThankYou);
            }
        }

        /// <summary>
        /// Delegate cache for setPromoterLinkText callbacks.
        /// </summary>
        static Delegate cb_setPromoterLinkText_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetPromoterLinkText.
        /// </summary>
        static Delegate GetSetPromoterLinkText_Ljava_lang_String_Handler()
        {
            if (cb_setPromoterLinkText_Ljava_lang_String_ == null)
                cb_setPromoterLinkText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetPromoterLinkText_Ljava_lang_String_));
            return cb_setPromoterLinkText_Ljava_lang_String_;
        }

        /// <summary>
        /// Reads the Java string without owning it.
        /// </summary>
        static void n_SetPromoterLinkText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_promoterLinkText)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var promoterLinkText = JNIEnv.GetString(native_promoterLinkText, JniHandleOwnership.DoNotTransfer);
            __this.SetPromoterLinkText(promoterLinkText);
        }

        [Register("setPromoterLinkText", "(Ljava/lang/String;)V", "GetSetPromoterLinkText_Ljava_lang_String_Handler")]
        public virtual unsafe void SetPromoterLinkText(string promoterLinkText)
        {
            // Java string for promoterLinkText.
            IntPtr native_promoterLinkText = JNIEnv.NewString(promoterLinkText);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_promoterLinkText);
                // Void call with one string argument.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setPromoterLinkText.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Frees the string on every path.
                JNIEnv.DeleteLocalRef(native_promoterLinkText);
            }
        }

        /// <summary>
        /// Delegate cache for setPromoterLinkUri callbacks.
        /// </summary>
        static Delegate cb_setPromoterLinkUri_Landroid_net_Uri_;

        /// <summary>
        /// Handler named by the Register attribute on SetPromoterLinkUri.
        /// </summary>
        static Delegate GetSetPromoterLinkUri_Landroid_net_Uri_Handler()
        {
            if (cb_setPromoterLinkUri_Landroid_net_Uri_ == null)
                cb_setPromoterLinkUri_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetPromoterLinkUri_Landroid_net_Uri_));
            return cb_setPromoterLinkUri_Landroid_net_Uri_;
        }

        /// <summary>
        /// Wraps the Uri argument without ownership and calls the managed setter.
        /// </summary>
        static void n_SetPromoterLinkUri_Landroid_net_Uri_(IntPtr jnienv, IntPtr native__this, IntPtr native_promoterLinkUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var promoterLinkUrl = global::Java.Lang.Object.GetObject<Android.Net.Uri>(native_promoterLinkUrl, JniHandleOwnership.DoNotTransfer);
            __this.SetPromoterLinkUri(promoterLinkUrl);
        }

        [Register("setPromoterLinkUri", "(Landroid/net/Uri;)V", "GetSetPromoterLinkUri_Landroid_net_Uri_Handler")]
        public virtual unsafe void SetPromoterLinkUri(Android.Net.Uri promoterLinkUrl)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // Borrowed handle, or IntPtr.Zero for null.
            __args[0] = new JniArgumentValue(promoterLinkUrl == null ? IntPtr.Zero : promoterLinkUrl.Handle);
            // Sends the Uri to Java.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setPromoterLinkUri.(Landroid/net/Uri;)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setPromoterScoreInUrl callbacks.
        /// </summary>
        static Delegate cb_setPromoterScoreInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetPromoterScoreInUrl.
        /// </summary>
        static Delegate GetSetPromoterScoreInUrl_ZHandler()
        {
            if (cb_setPromoterScoreInUrl_Z == null)
                cb_setPromoterScoreInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetPromoterScoreInUrl_Z));
            return cb_setPromoterScoreInUrl_Z;
        }

        /// <summary>
        /// Forwards Java's boolean to the managed setter.
        /// </summary>
        static void n_SetPromoterScoreInUrl_Z(IntPtr jnienv, IntPtr native__this, bool promoterScoreInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetPromoterScoreInUrl(promoterScoreInUrl);
        }

        [Register("setPromoterScoreInUrl", "(Z)V", "GetSetPromoterScoreInUrl_ZHandler")]
        public virtual unsafe void SetPromoterScoreInUrl(bool promoterScoreInUrl)
        {
            // One boolean slot.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(promoterScoreInUrl);
            // Void Java call.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setPromoterScoreInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setPromoterText callbacks.
        /// </summary>
        static Delegate cb_setPromoterText_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetPromoterText.
        /// </summary>
        static Delegate GetSetPromoterText_Ljava_lang_String_Handler()
        {
            if (cb_setPromoterText_Ljava_lang_String_ == null)
                cb_setPromoterText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetPromoterText_Ljava_lang_String_));
            return cb_setPromoterText_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the string and calls the managed setter.
        /// </summary>
        static void n_SetPromoterText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_promoterText)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var promoterText = JNIEnv.GetString(native_promoterText, JniHandleOwnership.DoNotTransfer);
            __this.SetPromoterText(promoterText);
        }

        [Register("setPromoterText", "(Ljava/lang/String;)V", "GetSetPromoterText_Ljava_lang_String_Handler")]
        public virtual unsafe void SetPromoterText(string promoterText)
        {
            // Java string for promoterText.
            IntPtr native_promoterText = JNIEnv.NewString(promoterText);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_promoterText);
                // Passes it to the Java setter.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setPromoterText.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Deletes the argument string.
                JNIEnv.DeleteLocalRef(native_promoterText);
            }
        }

        /// <summary>
        /// Delegate cache for setScoreInUrl callbacks.
        /// </summary>
        static Delegate cb_setScoreInUrl_Z;

        /// <summary>
        /// Handler named by the Register attribute on SetScoreInUrl.
        /// </summary>
        static Delegate GetSetScoreInUrl_ZHandler()
        {
            if (cb_setScoreInUrl_Z == null)
                cb_setScoreInUrl_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetScoreInUrl_Z));
            return cb_setScoreInUrl_Z;
        }

        /// <summary>
        /// Forwards Java's boolean to the managed setter.
        /// </summary>
        static void n_SetScoreInUrl_Z(IntPtr jnienv, IntPtr native__this, bool scoreInUrl)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetScoreInUrl(scoreInUrl);
        }

        [Register("setScoreInUrl", "(Z)V", "GetSetScoreInUrl_ZHandler")]
        public virtual unsafe void SetScoreInUrl(bool scoreInUrl)
        {
            // One boolean slot.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(scoreInUrl);
            // Void Java call.
            _members.InstanceMethods.InvokeVirtualVoidMethod("setScoreInUrl.(Z)V", this, __args);
        }

        /// <summary>
        /// Delegate cache for setText callbacks.
        /// </summary>
        static Delegate cb_setText_Ljava_lang_String_;

        /// <summary>
        /// Handler named by the Register attribute on SetText.
        /// </summary>
        static Delegate GetSetText_Ljava_lang_String_Handler()
        {
            if (cb_setText_Ljava_lang_String_ == null)
                cb_setText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetText_Ljava_lang_String_));
            return cb_setText_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the text argument and calls the managed setter.
        /// </summary>
        static void n_SetText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_text)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var text = JNIEnv.GetString(native_text, JniHandleOwnership.DoNotTransfer);
            __this.SetText(text);
        }

        [Register("setText", "(Ljava/lang/String;)V", "GetSetText_Ljava_lang_String_Handler")]
        public virtual unsafe void SetText(string text)
        {
            // Java string for text, deleted in the finally block.
            IntPtr native_text = JNIEnv.NewString(text);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_text);
                // Passes the string to the Java setter.
                _members.InstanceMethods.InvokeVirtualVoidMethod("setText.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Releases the argument reference.
                JNIEnv.DeleteLocalRef(native_text);
            }
        }

        /// <summary>
        /// Delegate cache for writeToParcel callbacks, which implement the IParcelable method for
        /// managed subclasses.
        /// </summary>
        static Delegate cb_writeToParcel_Landroid_os_Parcel_I;

        /// <summary>
        /// Handler named by the Register attribute on WriteToParcel.
        /// </summary>
        static Delegate GetWriteToParcel_Landroid_os_Parcel_IHandler()
        {
            // _JniMarshal_PPLI_V takes the environment, this, a Parcel reference and an int, and
            // returns nothing.
            if (cb_writeToParcel_Landroid_os_Parcel_I == null)
                cb_writeToParcel_Landroid_os_Parcel_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLI_V(n_WriteToParcel_Landroid_os_Parcel_I));
            return cb_writeToParcel_Landroid_os_Parcel_I;
        }

        /// <summary>
        /// Java calls this when a managed subclass overrides WriteToParcel.
        /// </summary>
        static void n_WriteToParcel_Landroid_os_Parcel_I(IntPtr jnienv, IntPtr native__this, IntPtr native_dest, int native_flags)
        {
            var __this = global::Java.Lang.Object.GetObject<WootricCustomThankYou>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Wraps the destination Parcel without taking Java's reference.
            var dest = global::Java.Lang.Object.GetObject<Android.OS.Parcel>(native_dest, JniHandleOwnership.DoNotTransfer);
            // Java passes the flags as a plain int. The cast restores the managed enum without
            // checking that the bits are known values.
            var flags = (Android.OS.ParcelableWriteFlags)native_flags;
            // Calls the managed override with the converted arguments.
            __this.WriteToParcel(dest, flags);
        }

        [Register("writeToParcel", "(Landroid/os/Parcel;I)V", "GetWriteToParcel_Landroid_os_Parcel_IHandler")]
        public virtual unsafe void WriteToParcel(Android.OS.Parcel dest, [GeneratedEnum] Android.OS.ParcelableWriteFlags flags)
        {
            // Two slots: the Parcel reference, then the flags.
            JniArgumentValue* __args = stackalloc JniArgumentValue[2];
            // A null parcel is passed to Java as null.
            __args[0] = new JniArgumentValue(dest == null ? IntPtr.Zero : dest.Handle);
            __args[1] = new JniArgumentValue((int)flags);
            // Void call; the parcel's handle is borrowed, so nothing is released.
            _members.InstanceMethods.InvokeVirtualVoidMethod("writeToParcel.(Landroid/os/Parcel;I)V", this, __args);
        }
    }
}
