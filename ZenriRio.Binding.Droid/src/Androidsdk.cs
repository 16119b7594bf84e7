using System.Collections;
using Android.Runtime;
using Com.Wootric.Androidsdk.Objects;
using Java.Interop;

namespace Com.Wootric.Androidsdk
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk']/interface[@name='WootricSurveyCallback']"
    [global::Android.Runtime.Register ("com/wootric/androidsdk/WootricSurveyCallback", "", "Com.Wootric.Androidsdk.IWootricSurveyCallbackInvoker")]
    public interface IWootricSurveyCallback : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/interface[@name='WootricSurveyCallback']/method[@name='onSurveyDidHide' and count(parameter)=1 and parameter[1][@type='java.util.HashMap']]"
        [Register ("onSurveyDidHide", "(Ljava/util/HashMap;)V", "GetOnSurveyDidHide_Ljava_util_HashMap_Handler:Com.Wootric.Androidsdk.IWootricSurveyCallbackInvoker, ZenriRio.Binding.Droid")]
        void OnSurveyDidHide (global::System.Collections.IDictionary p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/interface[@name='WootricSurveyCallback']/method[@name='onSurveyDidShow' and count(parameter)=0]"
        [Register ("onSurveyDidShow", "()V", "GetOnSurveyDidShowHandler:Com.Wootric.Androidsdk.IWootricSurveyCallbackInvoker, ZenriRio.Binding.Droid")]
        void OnSurveyDidShow ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/interface[@name='WootricSurveyCallback']/method[@name='onSurveyWillHide' and count(parameter)=0]"
        [Register ("onSurveyWillHide", "()V", "GetOnSurveyWillHideHandler:Com.Wootric.Androidsdk.IWootricSurveyCallbackInvoker, ZenriRio.Binding.Droid")]
        void OnSurveyWillHide ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk']/interface[@name='WootricSurveyCallback']/method[@name='onSurveyWillShow' and count(parameter)=0]"
        [Register ("onSurveyWillShow", "()V", "GetOnSurveyWillShowHandler:Com.Wootric.Androidsdk.IWootricSurveyCallbackInvoker, ZenriRio.Binding.Droid")]
        void OnSurveyWillShow ();

    }
}

namespace Com.Wootric.Androidsdk.Network {
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk.network']/interface[@name='WootricApiCallback']"
    [global::Android.Runtime.Register ("com/wootric/androidsdk/network/WootricApiCallback", "", "Com.Wootric.Androidsdk.Network.IWootricApiCallbackInvoker")]
    public interface IWootricApiCallback : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/interface[@name='WootricApiCallback']/method[@name='onApiError' and count(parameter)=1 and parameter[1][@type='java.lang.Exception']]"
        [Register ("onApiError", "(Ljava/lang/Exception;)V", "GetOnApiError_Ljava_lang_Exception_Handler:Com.Wootric.Androidsdk.Network.IWootricApiCallbackInvoker, ZenriRio.Binding.Droid")]
        void OnApiError (global::Java.Lang.Exception p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/interface[@name='WootricApiCallback']/method[@name='onAuthenticateSuccess' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("onAuthenticateSuccess", "(Ljava/lang/String;)V", "GetOnAuthenticateSuccess_Ljava_lang_String_Handler:Com.Wootric.Androidsdk.Network.IWootricApiCallbackInvoker, ZenriRio.Binding.Droid")]
        void OnAuthenticateSuccess (string p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/interface[@name='WootricApiCallback']/method[@name='onCreateEndUserSuccess' and count(parameter)=1 and parameter[1][@type='long']]"
        [Register ("onCreateEndUserSuccess", "(J)V", "GetOnCreateEndUserSuccess_JHandler:Com.Wootric.Androidsdk.Network.IWootricApiCallbackInvoker, ZenriRio.Binding.Droid")]
        void OnCreateEndUserSuccess (long p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/interface[@name='WootricApiCallback']/method[@name='onEndUserNotFound' and count(parameter)=0]"
        [Register ("onEndUserNotFound", "()V", "GetOnEndUserNotFoundHandler:Com.Wootric.Androidsdk.Network.IWootricApiCallbackInvoker, ZenriRio.Binding.Droid")]
        void OnEndUserNotFound ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.network']/interface[@name='WootricApiCallback']/method[@name='onGetEndUserIdSuccess' and count(parameter)=1 and parameter[1][@type='long']]"
        [Register ("onGetEndUserIdSuccess", "(J)V", "GetOnGetEndUserIdSuccess_JHandler:Com.Wootric.Androidsdk.Network.IWootricApiCallbackInvoker, ZenriRio.Binding.Droid")]
        void OnGetEndUserIdSuccess (long p0);

    }
}

namespace Com.Wootric.Androidsdk.Views {
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayout']"
    [global::Android.Runtime.Register ("com/wootric/androidsdk/views/SurveyLayout", "", "Com.Wootric.Androidsdk.Views.ISurveyLayoutInvoker")]
    public interface ISurveyLayout : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayout']/method[@name='getEmail' and count(parameter)=0]"
        string Email {
            // The attribute sits on the get accessor rather than the property, because the Java
            // getter getEmail is the method being bound, and the bridge exposes it as the
            // read-only C# property Email. The signature ()Ljava/lang/String; means no arguments
            // and a java.lang.String result, which arrives in C# as string. In the connector, the
            // part before the colon names the handler lookup in ISurveyLayoutInvoker, and the part
            // after the comma names the assembly that holds it. If either type or assembly is
            // renamed, this string must change with it, since nothing checks it at compile time.
            [Register ("getEmail", "()Ljava/lang/String;", "GetGetEmailHandler:Com.Wootric.Androidsdk.Views.ISurveyLayoutInvoker, ZenriRio.Binding.Droid")]
            get;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayout']/method[@name='getFeedback' and count(parameter)=0]"
        string Feedback {
            // Same shape as Email: getFeedback takes no arguments and returns java.lang.String,
            // exposed as a string property with no setter bound. Its value therefore comes only
            // from the Java layout object. C# code can read it but cannot push feedback text back
            // through this interface. OnSurveySubmit on ISurveyLayoutListener also carries an int
            // and a string, and may be the path by which feedback text reaches listener code.
            [Register ("getFeedback", "()Ljava/lang/String;", "GetGetFeedbackHandler:Com.Wootric.Androidsdk.Views.ISurveyLayoutInvoker, ZenriRio.Binding.Droid")]
            get;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayout']/method[@name='getSelectedScore' and count(parameter)=0]"
        int SelectedScore {
            [Register ("getSelectedScore", "()I", "GetGetSelectedScoreHandler:Com.Wootric.Androidsdk.Views.ISurveyLayoutInvoker, ZenriRio.Binding.Droid")]
            get;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayout']/method[@name='initWithSettings' and count(parameter)=2 and parameter[1][@type='com.wootric.androidsdk.objects.Settings'] and parameter[2][@type='java.lang.String']]"
        [Register ("initWithSettings", "(Lcom/wootric/androidsdk/objects/Settings;Ljava/lang/String;)V", "GetInitWithSettings_Lcom_wootric_androidsdk_objects_Settings_Ljava_lang_String_Handler:Com.Wootric.Androidsdk.Views.ISurveyLayoutInvoker, ZenriRio.Binding.Droid")]
        void InitWithSettings (global::Com.Wootric.Androidsdk.Objects.Settings p0, string p1);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayout']/method[@name='setSurveyLayoutListener' and count(parameter)=1 and parameter[1][@type='com.wootric.androidsdk.views.SurveyLayoutListener']]"
        [Register ("setSurveyLayoutListener", "(Lcom/wootric/androidsdk/views/SurveyLayoutListener;)V", "GetSetSurveyLayoutListener_Lcom_wootric_androidsdk_views_SurveyLayoutListener_Handler:Com.Wootric.Androidsdk.Views.ISurveyLayoutInvoker, ZenriRio.Binding.Droid")]
        void SetSurveyLayoutListener (global::Com.Wootric.Androidsdk.Views.ISurveyLayoutListener p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayout']/method[@name='showThankYouLayout' and count(parameter)=0]"
        [Register ("showThankYouLayout", "()V", "GetShowThankYouLayoutHandler:Com.Wootric.Androidsdk.Views.ISurveyLayoutInvoker, ZenriRio.Binding.Droid")]
        void ShowThankYouLayout ();

    }

    // Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayoutListener']"
    [global::Android.Runtime.Register ("com/wootric/androidsdk/views/SurveyLayoutListener", "", "Com.Wootric.Androidsdk.Views.ISurveyLayoutListenerInvoker")]
    public interface ISurveyLayoutListener : global::Com.Wootric.Androidsdk.Views.IThankYouLayoutListener, global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayoutListener']/method[@name='onDismissClick' and count(parameter)=0]"
        [Register ("onDismissClick", "()V", "GetOnDismissClickHandler:Com.Wootric.Androidsdk.Views.ISurveyLayoutListenerInvoker, ZenriRio.Binding.Droid")]
        void OnDismissClick ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayoutListener']/method[@name='onHideOptOut' and count(parameter)=0]"
        [Register ("onHideOptOut", "()V", "GetOnHideOptOutHandler:Com.Wootric.Androidsdk.Views.ISurveyLayoutListenerInvoker, ZenriRio.Binding.Droid")]
        void OnHideOptOut ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='SurveyLayoutListener']/method[@name='onSurveySubmit' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String']]"
        [Register ("onSurveySubmit", "(ILjava/lang/String;)V", "GetOnSurveySubmit_ILjava_lang_String_Handler:Com.Wootric.Androidsdk.Views.ISurveyLayoutListenerInvoker, ZenriRio.Binding.Droid")]
        void OnSurveySubmit (int p0, string p1);

    }

    // Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='ThankYouLayoutListener']"
    [global::Android.Runtime.Register ("com/wootric/androidsdk/views/ThankYouLayoutListener", "", "Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerInvoker")]
    public interface IThankYouLayoutListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='ThankYouLayoutListener']/method[@name='onDismissClick' and count(parameter)=0]"
        [Register ("onDismissClick", "()V", "GetOnDismissClickHandler:Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerInvoker, ZenriRio.Binding.Droid")]
        void OnDismissClick ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='ThankYouLayoutListener']/method[@name='onFacebookBtnClick' and count(parameter)=0]"
        [Register ("onFacebookBtnClick", "()V", "GetOnFacebookBtnClickHandler:Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerInvoker, ZenriRio.Binding.Droid")]
        void OnFacebookBtnClick ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='ThankYouLayoutListener']/method[@name='onFacebookLikeBtnClick' and count(parameter)=0]"
        [Register ("onFacebookLikeBtnClick", "()V", "GetOnFacebookLikeBtnClickHandler:Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerInvoker, ZenriRio.Binding.Droid")]
        void OnFacebookLikeBtnClick ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='ThankYouLayoutListener']/method[@name='onShouldShowSimpleDialog' and count(parameter)=0]"
        [Register ("onShouldShowSimpleDialog", "()V", "GetOnShouldShowSimpleDialogHandler:Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerInvoker, ZenriRio.Binding.Droid")]
        void OnShouldShowSimpleDialog ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='ThankYouLayoutListener']/method[@name='onThankYouActionClick' and count(parameter)=0]"
        [Register ("onThankYouActionClick", "()V", "GetOnThankYouActionClickHandler:Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerInvoker, ZenriRio.Binding.Droid")]
        void OnThankYouActionClick ();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views']/interface[@name='ThankYouLayoutListener']/method[@name='onTwitterBtnClick' and count(parameter)=0]"
        [Register ("onTwitterBtnClick", "()V", "GetOnTwitterBtnClickHandler:Com.Wootric.Androidsdk.Views.IThankYouLayoutListenerInvoker, ZenriRio.Binding.Droid")]
        void OnTwitterBtnClick ();

    }
}

namespace Com.Wootric.Androidsdk.Views.Phone {
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/interface[@name='OnScoreChangedListener']"
    [global::Android.Runtime.Register ("com/wootric/androidsdk/views/phone/OnScoreChangedListener", "", "Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListenerInvoker")]
    public interface IOnScoreChangedListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.wootric.androidsdk.views.phone']/interface[@name='OnScoreChangedListener']/method[@name='onScoreChanged' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
        [Register ("onScoreChanged", "(II)V", "GetOnScoreChanged_IIHandler:Com.Wootric.Androidsdk.Views.Phone.IOnScoreChangedListenerInvoker, ZenriRio.Binding.Droid")]
        void OnScoreChanged (int p0, int p1);

    }
}
