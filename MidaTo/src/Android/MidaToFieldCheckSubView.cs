/*
 * Shows a checkbox beside a text label and restyles the label from the checkbox state: grey and
 * regular when unchecked, the stored colour and bold when checked. Checkbox changes are passed on
 * through two events. Initialize inflates the layout and wires the checkbox and a colour animator;
 * the XML constructors then apply hint and text attributes. Alarm fades a border from white to
 * red, OnDraw strokes it while isAlarm is set, and the animation-end handler fades it back five
 * seconds later.
 */
using System;

using global::Android.Animation;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
  public class MidaToFieldCheckSubView : LinearLayout, IValidationField
  {
    MidaToStackRowView stackRowView;
    MidaToCheckBox valueCheckBox;
    MidaToTextView valueTextView;
    /// <summary>
    /// Holds the colour used for checked or enabled text; it starts as the inflated label's colour
    /// and ValueColor replaces it.
    /// </summary>
    FieldValueStyleInfo enabledFieldValueStyleInfo;

    // Validation alarm
    Paint validationBorderPaint;
    ValueAnimator animator;
    /// <summary>
    /// Tells the end handler whether the finished animation was the red-to-white pass; isAlarm
    /// alone decides whether OnDraw paints the border.
    /// </summary>
    bool isReverse;
    bool isAlarm;

    const int ALARM_BORDER_WIDTH = 2;
    const int ALARM_ANIMATION_TIME = 500;
    const int ALARM_WAITING_TIME = 5000;

    public event Action<MidaToFieldCheckSubView> OnValueChanged_Event;
    public event EventHandler<CompoundButton.CheckedChangeEventArgs> ValueChanged;

    public MidaToFieldCheckSubView(Context context) : base(context)
    {
      Initialize();
    }
    public MidaToFieldCheckSubView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
      Initialize();
    }

    public MidaToFieldCheckSubView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
      Initialize();
      // Must follow Initialize, because it writes to valueTextView, which Initialize looks up.
      ParseAttributes(attrs);
    }
    public MidaToFieldCheckSubView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
      Initialize();
      ParseAttributes(attrs);
    }

    protected void Initialize()
    {
      SetBackgroundResource(Resource.Drawable.column_separator);
      LayoutInflater.From(Context).Inflate(Resource.Layout.MidaToFieldCheckSubView, this);
      valueTextView = FindViewById<MidaToTextView>(Resource.Id.column_value_text_view);
      valueCheckBox = FindViewById<MidaToCheckBox>(Resource.Id.title_command_check_box);
      stackRowView = FindViewById<MidaToStackRowView>(Resource.Id.stack_row_view);

      enabledFieldValueStyleInfo = new FieldValueStyleInfo();
      enabledFieldValueStyleInfo.TextColor = new Color(valueTextView.CurrentTextColor);

      valueCheckBox.CheckedChange += ValueCheckBox_CheckedChange;


      // Validation alarm
      validationBorderPaint = new Paint();
      validationBorderPaint.Color = Color.White;
      validationBorderPaint.StrokeWidth = ValueConverterManager.DpToPx(ALARM_BORDER_WIDTH);
      validationBorderPaint.SetStyle(Paint.Style.Stroke);

      animator = new ValueAnimator();
      animator.SetDuration(ALARM_ANIMATION_TIME);
      // ArgbEvaluator blends each colour channel separately, so the int values fade as colours
      // rather than as raw integers.
      animator.SetEvaluator(new ArgbEvaluator());
      animator.Update += Animator_Update;
      animator.AnimationEnd += Animator_AnimationEnd;

      // A ViewGroup skips OnDraw by default; without this call the alarm border would never be
      // painted.
      SetWillNotDraw(false);
    }
    protected void ParseAttributes(IAttributeSet attrs)
    {
      using (TypedArray a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.MidaToStackFieldAttributes))
      {
        string hintString = a.GetString(1);
        // A missing or empty attribute leaves the inflated default in place; only a non-empty text
        // reapplies the checked styling.
        if (!string.IsNullOrEmpty(hintString))
          valueTextView.Hint = LocalizationManager.Translate(hintString);

        string textString = a.GetString(3);
        if (!string.IsNullOrEmpty(textString))
        {
          valueTextView.Text = LocalizationManager.Translate(textString);
          UpdateState();
        }

        a.Recycle();
      }
    }

    void UpdateState()
    {
      if (!valueCheckBox.Checked)
      {
        valueTextView.SetTextColor(new Color(121, 120, 121));
        valueTextView.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
      }
      else
      {
        valueTextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
        valueTextView.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
      }
    }

    public override bool OnInterceptTouchEvent(MotionEvent ev)
    {
      // Returning true while disabled steals every touch, so the checkbox and other children
      // receive none.
      if (!Enabled)
        return true;

      return base.OnInterceptTouchEvent(ev);
    }

    protected void OnValueChanged(CompoundButton.CheckedChangeEventArgs e)
    {
      // The sender passed here is the checkbox, not this view.
      ValueChanged?.Invoke(valueCheckBox, e);

      OnValueChanged_Event?.Invoke(this);
    }

    protected void ValueCheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
    {
      UpdateState();
      OnValueChanged(e);
    }

    protected void Animator_AnimationEnd(object sender, EventArgs e)
    {
      // Trace: Alarm(true) fades white to red over 500 ms and ends with isReverse false, which
      // schedules a callback 5000 ms later. That callback sets isReverse and runs Alarm(false),
      // red back to white. When that pass ends, isReverse is true and isAlarm is cleared.
      if (!isReverse)
        PostDelayed(() =>
        {
          isReverse = true;
          Alarm(false);
        }, ALARM_WAITING_TIME);
      else
        isAlarm = false;

      // The reset runs before the posted callback fires, so the callback's own isReverse = true is
      // what marks the fade-out pass.
      isReverse = false;
    }
    protected void Animator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
    {
      // AnimatedValue is a boxed packed ARGB int produced by the ArgbEvaluator.
      validationBorderPaint.Color = new Color((int)e.Animation.AnimatedValue);

      Invalidate();
    }

    public void Alarm(bool show = true)
    {
      isAlarm = true;

      if (show)
        animator.SetIntValues((int)Color.White, (int)Color.Red);
      else
        animator.SetIntValues((int)Color.Red, (int)Color.White);

      animator.Start();
    }
    protected override void OnDraw(Canvas canvas)
    {
      base.OnDraw(canvas);

      if (isAlarm)
      {
        var clip = canvas.ClipBounds;
        canvas.DrawRect(clip, validationBorderPaint);
      }
    }

    public int Position { get; set; }
    /// <summary>
    /// Setting Checked raises CheckedChange when the state actually changes, so the events fire and
    /// UpdateState runs there as well.
    /// </summary>
    public bool Value { get { return valueCheckBox.Checked; } set { valueCheckBox.Checked = value; UpdateState(); } }
    public string ValueText { get { return valueTextView.Text; } set { valueTextView.Text = value; UpdateState(); } }
    public override bool Enabled
    {
      get
      {
        return base.Enabled;
      }
      set
      {
        // Restyles only on a real change, and chooses the style from the enabled flag rather than
        // the checked state.
        if(base.Enabled != value)
        {
          valueCheckBox.Enabled = value;

          if (!value)
          {
            valueTextView.SetTextColor(new Color(121, 120, 121));
            valueTextView.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
          }
          else
          {
            valueTextView.SetTextColor(enabledFieldValueStyleInfo.TextColor);
            valueTextView.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
          }
        }

        base.Enabled = value;
      }
    }

    /// <summary>
    /// Changes the visible colour at once and also the colour UpdateState applies later when
    /// checked.
    /// </summary>
    public Color ValueColor { set { valueTextView.SetTextColor(value); enabledFieldValueStyleInfo.TextColor = value; } }
  }
}
