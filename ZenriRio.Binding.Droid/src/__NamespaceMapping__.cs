using System;

delegate void _JniMarshal_PPII_V (IntPtr jnienv, IntPtr klass, int p0, int p1);
delegate IntPtr _JniMarshal_PPILI_L (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1, int p2);
delegate void _JniMarshal_PPIL_V (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1);
delegate IntPtr _JniMarshal_PPI_L (IntPtr jnienv, IntPtr klass, int p0);
delegate void _JniMarshal_PPI_V (IntPtr jnienv, IntPtr klass, int p0);
delegate void _JniMarshal_PPJJJILLL_V (IntPtr jnienv, IntPtr klass, long p0, long p1, long p2, int p3, IntPtr p4, IntPtr p5, IntPtr p6);
delegate void _JniMarshal_PPJJJILL_V (IntPtr jnienv, IntPtr klass, long p0, long p1, long p2, int p3, IntPtr p4, IntPtr p5);
delegate void _JniMarshal_PPJJJLIILL_V (IntPtr jnienv, IntPtr klass, long p0, long p1, long p2, IntPtr p3, int p4, int p5, IntPtr p6, IntPtr p7);
delegate void _JniMarshal_PPJJJLLIILL_V (IntPtr jnienv, IntPtr klass, long p0, long p1, long p2, IntPtr p3, IntPtr p4, int p5, int p6, IntPtr p7, IntPtr p8);
delegate void _JniMarshal_PPJ_V (IntPtr jnienv, IntPtr klass, long p0);
delegate bool _JniMarshal_PPJ_Z (IntPtr jnienv, IntPtr klass, long p0);
delegate IntPtr _JniMarshal_PPLIL_L (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, IntPtr p2);
delegate bool _JniMarshal_PPLIL_Z (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, IntPtr p2);
delegate void _JniMarshal_PPLI_V (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1);
delegate void _JniMarshal_PPLLIL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, int p2, IntPtr p3);
delegate void _JniMarshal_PPLLLLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2, IntPtr p3, IntPtr p4);
delegate void _JniMarshal_PPLLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2);
/// <summary>
/// Two references in, nothing out, as in n_AddOptionalParam_Ljava_lang_String_Ljava_lang_Object_.
/// </summary>
delegate void _JniMarshal_PPLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
delegate bool _JniMarshal_PPLL_Z (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
/// <summary>
/// Serves both n_DoInBackground_arrayLjava_lang_Void_ and n_ReadInput_Ljava_io_InputStream_,
/// because an array and a stream are each passed as one reference and the string result comes back
/// as one.
/// </summary>
delegate IntPtr _JniMarshal_PPL_L (IntPtr jnienv, IntPtr klass, IntPtr p0);
delegate void _JniMarshal_PPL_V (IntPtr jnienv, IntPtr klass, IntPtr p0);
delegate void _JniMarshal_PPZL_V (IntPtr jnienv, IntPtr klass, bool p0, IntPtr p1);
delegate void _JniMarshal_PPZ_V (IntPtr jnienv, IntPtr klass, bool p0);
delegate int _JniMarshal_PP_I (IntPtr jnienv, IntPtr klass);
delegate long _JniMarshal_PP_J (IntPtr jnienv, IntPtr klass);
delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);
delegate void _JniMarshal_PP_V (IntPtr jnienv, IntPtr klass);
/// <summary>
/// Environment and instance in, bool out, which matches n_IsEligible.
/// </summary>
delegate bool _JniMarshal_PP_Z (IntPtr jnienv, IntPtr klass);
