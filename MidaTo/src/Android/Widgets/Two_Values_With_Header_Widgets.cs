/*
 * Four card views, each of which inflates one layout into itself and exposes its header and its
 * title/value pairs as string properties. Each Initialize override runs base.Initialize first,
 * then inflates its own layout, then resolves its text views by id. The properties read and write
 * those views directly and keep no copy, so the text on screen is the only stored state. The ids
 * firstTitleTextView through fourthValueTextView and titleTextView are shared across the layouts.
 * That lets all four classes use the same lookup code and differ only in the layout resource and
 * in how many pairs they expose.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Widgets.Interfaces;
using MidaTo.Shared.Models.Widgets;

namespace MidaTo.Android.Widgets
{
	/// <summary>
	/// Card with a header and two titled values. Each property reads and writes the inflated
	/// TextView directly, so it is only usable after Initialize.
	/// </summary>
	public class TwoValuesWithHeaderWidget : MidaToWidgetBase, ITwoColumnWidget
	{
		/// <summary>
		/// These reference the inflated text views. Only Initialize assigns them, so they stay null
		/// until it has run.
		/// </summary>
		MidaToTextView firstTitleTextView;
		MidaToTextView firstValueTextView;
		MidaToTextView secondTitleTextView;
		MidaToTextView secondValueTextView;
		MidaToTextView titleTextView;

		/// <summary>
		/// Getter and setter both go straight to the view, so a value set here is read back from
		/// the TextView, not from a field. There is no null guard, so using this before Initialize
		/// throws a NullReferenceException.
		/// </summary>
		public string FirstTitle
		{
			get { return this.firstTitleTextView.Text; }
			set { this.firstTitleTextView.Text = value; }
		}

		/// <summary>
		/// Value properties work like the title properties: text goes in and comes out unchanged,
		/// with no formatting or conversion here.
		/// </summary>
		public string FirstValue
		{
			get { return this.firstValueTextView.Text; }
			set { this.firstValueTextView.Text = value; }
		}

		public string SecondTitle
		{
			get { return this.secondTitleTextView.Text; }
			set { this.secondTitleTextView.Text = value; }
		}

		public string SecondValue
		{
			get { return this.secondValueTextView.Text; }
			set { this.secondValueTextView.Text = value; }
		}

		/// <summary>
		/// The header text is separate from the pairs and comes from titleTextView in every card
		/// layout.
		/// </summary>
		public string Title
		{
			get { return this.titleTextView.Text; }
			set { this.titleTextView.Text = value; }
		}

		/// <summary>
		/// The constructors only forward to the base constructors. None of them inflates or looks
		/// up views, so the card has no content until Initialize runs.
		/// </summary>
		public TwoValuesWithHeaderWidget(Context context) : base(context)
		{
		}

		public TwoValuesWithHeaderWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public TwoValuesWithHeaderWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public TwoValuesWithHeaderWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		/// <summary>
		/// base.Initialize is called first, which appears to be the path that triggers this
		/// override. Fields are null until this method runs.
		/// </summary>
		public override void Initialize()
		{
			// Calling base.Initialize before inflating keeps the base class's own setup ahead of
			// this card's views.
			base.Initialize();
			// Inflating with this as the root attaches the layout's views as children of the card,
			// which is why FindViewById on the card can reach them right afterwards.
			var inflater = (LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService);
			// The layout has to define every id looked up below. FindViewById returns null for a
			// missing id, and the matching property then throws on first use.
			inflater.Inflate(Resource.Layout.TwoValuesWithHeaderWidget, this);

			// FindViewById<MidaToTextView> casts each result, so the view with each of these ids
			// must be a MidaToTextView.
			firstTitleTextView = FindViewById<MidaToTextView>(Resource.Id.firstTitleTextView);
			firstValueTextView = FindViewById<MidaToTextView>(Resource.Id.firstValueTextView);
			secondTitleTextView = FindViewById<MidaToTextView>(Resource.Id.secondTitleTextView);
			secondValueTextView = FindViewById<MidaToTextView>(Resource.Id.secondValueTextView);
			titleTextView = FindViewById<MidaToTextView>(Resource.Id.titleTextView);
		}
	}

	/// <summary>
	/// Same shape as TwoValuesWithHeaderWidget but inflates the coloured layout. The view ids must
	/// match those of the plain layout.
	/// </summary>
	public class TwoValuesWithHeaderAndColorWidget : MidaToWidgetBase, ITwoColumnWidget
	{
		/// <summary>
		/// These are the same five fields as the plain card. The two classes differ only in which
		/// layout Initialize inflates.
		/// </summary>
		MidaToTextView firstTitleTextView;
		MidaToTextView firstValueTextView;
		MidaToTextView secondTitleTextView;
		MidaToTextView secondValueTextView;
		MidaToTextView titleTextView;

		public string FirstTitle
		{
			get { return this.firstTitleTextView.Text; }
			set { this.firstTitleTextView.Text = value; }
		}

		public string FirstValue
		{
			get { return this.firstValueTextView.Text; }
			set { this.firstValueTextView.Text = value; }
		}

		public string SecondTitle
		{
			get { return this.secondTitleTextView.Text; }
			set { this.secondTitleTextView.Text = value; }
		}

		public string SecondValue
		{
			get { return this.secondValueTextView.Text; }
			set { this.secondValueTextView.Text = value; }
		}

		public string Title
		{
			get { return this.titleTextView.Text; }
			set { this.titleTextView.Text = value; }
		}

		/// <summary>
		/// As in the plain card, construction builds no view tree; Initialize does that.
		/// </summary>
		public TwoValuesWithHeaderAndColorWidget(Context context) : base(context)
		{
		}

		public TwoValuesWithHeaderAndColorWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public TwoValuesWithHeaderAndColorWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public TwoValuesWithHeaderAndColorWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		/// <summary>
		/// The coloured layout must provide the same five ids as the plain two-value card.
		/// </summary>
		public override void Initialize()
		{
			// This follows the plain card's order: base setup, then inflating into this card, then
			// the id lookups.
			base.Initialize();
			var inflater = (LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService);
			inflater.Inflate(Resource.Layout.TwoValuesWithHeaderAndColorWidget, this);

			firstTitleTextView = FindViewById<MidaToTextView>(Resource.Id.firstTitleTextView);
			firstValueTextView = FindViewById<MidaToTextView>(Resource.Id.firstValueTextView);
			secondTitleTextView = FindViewById<MidaToTextView>(Resource.Id.secondTitleTextView);
			secondValueTextView = FindViewById<MidaToTextView>(Resource.Id.secondValueTextView);
			titleTextView = FindViewById<MidaToTextView>(Resource.Id.titleTextView);
		}
	}

	/// <summary>
	/// Card with a header and three titled values. Properties proxy the inflated TextViews and are
	/// valid only after Initialize.
	/// </summary>
	public class ThreeValuesWithHeaderAndColoredValueWidget : MidaToWidgetBase, IThreeColumnWidget
	{
		/// <summary>
		/// Seven view references: three title/value pairs plus the header.
		/// </summary>
		MidaToTextView firstTitleTextView;
		MidaToTextView firstValueTextView;
		MidaToTextView secondTitleTextView;
		MidaToTextView secondValueTextView;
		MidaToTextView thirdTitleTextView;
		MidaToTextView thirdValueTextView;
		MidaToTextView titleTextView;

		/// <summary>
		/// The first and second pairs mirror the two-value cards' properties exactly. The third
		/// pair below is what this card adds.
		/// </summary>
		public string FirstTitle
		{
			get { return this.firstTitleTextView.Text; }
			set { this.firstTitleTextView.Text = value; }
		}

		public string FirstValue
		{
			get { return this.firstValueTextView.Text; }
			set { this.firstValueTextView.Text = value; }
		}

		public string SecondTitle
		{
			get { return this.secondTitleTextView.Text; }
			set { this.secondTitleTextView.Text = value; }
		}

		public string SecondValue
		{
			get { return this.secondValueTextView.Text; }
			set { this.secondValueTextView.Text = value; }
		}

		/// <summary>
		/// The third pair reads and writes thirdTitleTextView and thirdValueTextView, which the
		/// two-value layouts do not look up.
		/// </summary>
		public string ThirdTitle
		{
			get { return this.thirdTitleTextView.Text; }
			set { this.thirdTitleTextView.Text = value; }
		}

		public string ThirdValue
		{
			get { return this.thirdValueTextView.Text; }
			set { this.thirdValueTextView.Text = value; }
		}

		public string Title
		{
			get { return this.titleTextView.Text; }
			set { this.titleTextView.Text = value; }
		}

		public ThreeValuesWithHeaderAndColoredValueWidget(Context context) : base(context)
		{
		}

		public ThreeValuesWithHeaderAndColoredValueWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public ThreeValuesWithHeaderAndColoredValueWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public ThreeValuesWithHeaderAndColoredValueWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		public override void Initialize()
		{
			// This uses the same sequence as the two-value cards; only the layout resource and the
			// number of lookups differ.
			base.Initialize();
			var inflater = (LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService);
			// The layout must define all seven ids below, including the third title and value.
			inflater.Inflate(Resource.Layout.ThreeValuesWithHeaderAndColoredValueWidget, this);

			// Each lookup searches the card's whole subtree and returns the first match, so two
			// views sharing an id in the layout would leave only one of them reachable.
			firstTitleTextView = FindViewById<MidaToTextView>(Resource.Id.firstTitleTextView);
			firstValueTextView = FindViewById<MidaToTextView>(Resource.Id.firstValueTextView);
			secondTitleTextView = FindViewById<MidaToTextView>(Resource.Id.secondTitleTextView);
			secondValueTextView = FindViewById<MidaToTextView>(Resource.Id.secondValueTextView);
			thirdTitleTextView = FindViewById<MidaToTextView>(Resource.Id.thirdTitleTextView);
			thirdValueTextView = FindViewById<MidaToTextView>(Resource.Id.thirdValueTextView);
			titleTextView = FindViewById<MidaToTextView>(Resource.Id.titleTextView);
		}
	}

	/// <summary>
	/// Card with a header and four titled values, the largest of the header cards. Properties are
	/// valid only after Initialize.
	/// </summary>
	public class FourValuesWithHeaderAndColoredValueWidget : MidaToWidgetBase, IFourColumnWidget
	{
		/// <summary>
		/// Nine view references: four title/value pairs and the header.
		/// </summary>
		MidaToTextView firstTitleTextView;
		MidaToTextView firstValueTextView;
		MidaToTextView secondTitleTextView;
		MidaToTextView secondValueTextView;
		MidaToTextView thirdTitleTextView;
		MidaToTextView thirdValueTextView;
		MidaToTextView fourthTitleTextView;
		MidaToTextView fourthValueTextView;
		MidaToTextView titleTextView;

		public string FirstTitle
		{
			get { return this.firstTitleTextView.Text; }
			set { this.firstTitleTextView.Text = value; }
		}

		public string FirstValue
		{
			get { return this.firstValueTextView.Text; }
			set { this.firstValueTextView.Text = value; }
		}

		public string SecondTitle
		{
			get { return this.secondTitleTextView.Text; }
			set { this.secondTitleTextView.Text = value; }
		}

		public string SecondValue
		{
			get { return this.secondValueTextView.Text; }
			set { this.secondValueTextView.Text = value; }
		}

		public string ThirdTitle
		{
			get { return this.thirdTitleTextView.Text; }
			set { this.thirdTitleTextView.Text = value; }
		}

		public string ThirdValue
		{
			get { return this.thirdValueTextView.Text; }
			set { this.thirdValueTextView.Text = value; }
		}

		/// <summary>
		/// The fourth pair exists only on this card; the two- and three-value cards have no such
		/// fields.
		/// </summary>
		public string FourthTitle
		{
			get { return this.fourthTitleTextView.Text; }
			set { this.fourthTitleTextView.Text = value; }
		}

		public string FourthValue
		{
			get { return this.fourthValueTextView.Text; }
			set { this.fourthValueTextView.Text = value; }
		}

		public string Title
		{
			get { return this.titleTextView.Text; }
			set { this.titleTextView.Text = value; }
		}

		/// <summary>
		/// As in the other cards, these constructors add nothing, so every property throws until
		/// Initialize has filled the fields.
		/// </summary>
		public FourValuesWithHeaderAndColoredValueWidget(Context context) : base(context)
		{
		}

		public FourValuesWithHeaderAndColoredValueWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public FourValuesWithHeaderAndColoredValueWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public FourValuesWithHeaderAndColoredValueWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		public override void Initialize()
		{
			// This runs the same base-inflate-lookup sequence as the other cards; only the layout
			// resource differs.
			base.Initialize();
			var inflater = (LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService);
			// The layout must define all nine ids below. A missing one leaves its field null until
			// first use.
			inflater.Inflate(Resource.Layout.FourValuesWithHeaderAndColoredValueWidget, this);

			firstTitleTextView = FindViewById<MidaToTextView>(Resource.Id.firstTitleTextView);
			firstValueTextView = FindViewById<MidaToTextView>(Resource.Id.firstValueTextView);
			secondTitleTextView = FindViewById<MidaToTextView>(Resource.Id.secondTitleTextView);
			secondValueTextView = FindViewById<MidaToTextView>(Resource.Id.secondValueTextView);
			thirdTitleTextView = FindViewById<MidaToTextView>(Resource.Id.thirdTitleTextView);
			thirdValueTextView = FindViewById<MidaToTextView>(Resource.Id.thirdValueTextView);
			fourthTitleTextView = FindViewById<MidaToTextView>(Resource.Id.fourthTitleTextView);
			fourthValueTextView = FindViewById<MidaToTextView>(Resource.Id.fourthValueTextView);
			// The header is resolved last, as in every card. The order does not matter, because
			// each lookup is independent of the others.
			titleTextView = FindViewById<MidaToTextView>(Resource.Id.titleTextView);
		}
	}
}
