/*
 * Lays out child widgets as a grid of equal cells, two columns by three rows in portrait and three
 * by two otherwise, draws divider lines between the cells, and lets the user drag a selected
 * widget to another cell. The order of the widgets list decides placement: OnMeasure walks it to
 * give each visible widget a Column and Row, and OnLayout positions each widget from those values.
 * A long press goes through the nested gesture listener to PressedWidget, which makes
 * FocusedWidget the selected widget. While that widget has the Move flag, OnTouchEvent drags it
 * and reorders the others as it crosses cells. On release, SwitchWidgetPosition animates it into
 * its final cell and raises WidgetPositionChanged.
 */
using System;
using System.Collections.Generic;
using global::Android.Animation;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.Animations;
using global::Android.Widget;
using AndroidX.Core.View;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class MidaToWidgetDashboard : RelativeLayout
    {
        private const int INVALID_POINTER_ID = -1;
        /// <summary>
        /// Serializes AddWidget, InsertWidget, RemoveWidget, ReplaceWidget and ClearWidgets against
        /// each other; measuring, layout and touch handling read the list without taking it.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// The order of this list, not the child view order, decides which grid cell each widget
        /// gets, and ReorderForNewPlace rewrites it during drags.
        /// </summary>
        private List<MidaToWidgetBase> widgets;
        /// <summary>
        /// Cell size computed by OnMeasure and reused by SwitchWidgetPosition, ColumnByX and
        /// RowByY; it stays zero until the first measure pass.
        /// </summary>
        private int widgetWidth;
        private int widgetHeight;
        /// <summary>
        /// Divider thickness in pixels (1 dp), subtracted from the available size before it is
        /// split into cells.
        /// </summary>
        private int gridLineWidth;
        private Paint gridLinePaint;
        private GestureDetector gestureDetector;
        /// <summary>
        /// Offset from the touch point to the dragged widget's top-left corner, captured on Down so
        /// the widget keeps its grip point while it moves. Example: widget Left 300 and touch x 340
        /// give deltaX -40.
        /// </summary>
        private int deltaX = 0;
        private int deltaY = 0;
        /// <summary>
        /// Cell under the finger during a drag; SwitchWidgetPosition overwrites these from the
        /// release point, and its end handler copies them into the widget.
        /// </summary>
        private int targetColumn;
        private int targetRow;
        /// <summary>
        /// Id of the pointer that started a drag; INVALID_POINTER_ID means no drag is in progress,
        /// and Move events are then ignored.
        /// </summary>
        private int activePointerId = INVALID_POINTER_ID;

        /// <summary>
        /// Raised with the widget whose own DeleteClick fired; the dashboard only forwards it and
        /// removes nothing itself.
        /// </summary>
        public event EventHandler<MidaToWidgetBase> WidgetDeleteClick;
        /// <summary>
        /// Raised once the drop animation has finished and the dragged widget's Column and Row hold
        /// its new cell.
        /// </summary>
        public event EventHandler<MidaToWidgetBase> WidgetPositionChanged;

        /// <summary>
        /// Reports this view's own pending layout request, so requests from child widgets reach
        /// the parent.
        /// </summary>
        public override bool IsLayoutRequested => base.IsLayoutRequested;
        
        public List<MidaToWidgetBase> Widgets => widgets;
        /// <summary>
        /// The grid shape flips with orientation, so there are six cells either way; both
        /// properties read the current configuration on every call.
        /// </summary>
        public int RowCount => (Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Portrait) ? 3 : 2;
        public int ColumnCount => (Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Portrait) ? 2 : 3;
        /// <summary>
        /// While this is non-null, OnMeasure keeps the existing cell sizes and OnLayout places
        /// nothing, so bounds set directly by drags and animations are not overwritten by a layout
        /// pass.
        /// </summary>
        public MidaToWidgetBase SelectedWidget { get; set; }
        /// <summary>
        /// The candidate for selection, which PressedWidget promotes on a long press; this class
        /// only ever sets it back to null.
        /// </summary>
        public MidaToWidgetBase FocusedWidget { get; set; }
        /// <summary>
        /// When true, a long press also switches the pressed widget into Edit mode.
        /// </summary>
        public bool WidgetEditEnabled { get; set; }

        /// <summary>
        /// Every constructor calls Initialize, including the JNI one the runtime uses to wrap an
        /// existing Java instance.
        /// </summary>
        public MidaToWidgetDashboard(Context context) : base(context) { Initialize(); }
        public MidaToWidgetDashboard(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }
        public MidaToWidgetDashboard(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public MidaToWidgetDashboard(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        /// <summary>
        /// Sets up animated child add and remove transitions, the long-press detector and the
        /// divider paint.
        /// </summary>
        public void Initialize()
        {
            LayoutTransition layoutTransition = new LayoutTransition();

            LayoutTransition = layoutTransition;

            gestureDetector = new GestureDetector(new MidaToWidgetDashboardGestureDetector(this));

            // A ViewGroup skips its own Draw by default; clearing that flag is required for the
            // Draw override below to paint the grid lines.
            this.SetWillNotDraw(false);

            widgets = new List<MidaToWidgetBase>();
            gridLineWidth = ValueConverterManager.DpToPx(1);
            gridLinePaint = new Paint();
            gridLinePaint.AntiAlias = true;
            gridLinePaint.Color = Color.ParseColor("#c2c2c2");
            gridLinePaint.SetStyle(Paint.Style.Fill);
            gridLinePaint.StrokeWidth = gridLineWidth;
        }

        /// <summary>
        /// Splits the given size into ColumnCount by RowCount cells after removing the divider
        /// widths, rounds the cell size up, and assigns grid positions in list order. Example in
        /// portrait with 1 px lines: width 721 leaves 720 and gives widgetWidth 360; height 1202
        /// leaves 1200 and gives widgetHeight 400.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            System.Console.WriteLine("OnMeasure");

            int widthSize = MeasureSpec.GetSize(widthMeasureSpec);
            int heightSize = MeasureSpec.GetSize(heightMeasureSpec);

            int freeWidth = widthSize - gridLineWidth * (ColumnCount - 1);
            int freeHeight = heightSize - gridLineWidth * (RowCount - 1);

            // During a selection the earlier cell sizes and positions are kept, so a remeasure
            // cannot disturb a drag.
            if (SelectedWidget != null)
            {
                SetMeasuredDimension(widthSize, heightSize);
                return;
            }

            int column = 0;
            int row = 0;

            widgetWidth = (int)Math.Ceiling(freeWidth / (float)ColumnCount);
            widgetHeight = (int)Math.Ceiling(freeHeight / (float)RowCount);

            // Visible widgets fill cells left to right and then top to bottom, and Gone widgets
            // take no cell. After the last cell the row wraps back to 0, so a seventh visible
            // widget gets the first cell again.
            for (int i = 0; i < widgets.Count; i++) 
            { 
                MidaToWidgetBase widget= widgets[i];
                if (widget != null && widget.Visibility != ViewStates.Gone)
                {
                    widget.Column = column;
                    widget.Row = row;

                    column++;

                    if (column >= ColumnCount)
                    {
                        column = 0;

                        row++;

                        if (row >= RowCount)
                        {
                            row = 0;
                        }
                    }

                    OnMeasureWidget(widget, widgetWidth, widgetHeight);
                }
            }

            SetMeasuredDimension(widthSize, heightSize);
        }

        /// <summary>
        /// Forces the widget to exactly the stored cell size, writing the same size into its layout
        /// params when it has any.
        /// </summary>
        public void OnMeasureWidget(MidaToWidgetBase widget, int width, int height)
        {
            var layoutParams = widget.LayoutParameters;

            if (layoutParams != null)
            { 
                layoutParams.Width = widgetWidth;
                layoutParams.Height = widgetHeight;
            }

            widget.Measure(MeasureSpec.MakeMeasureSpec(widgetWidth, MeasureSpecMode.Exactly),
                           MeasureSpec.MakeMeasureSpec(widgetHeight, MeasureSpecMode.Exactly));
        }

        /// <summary>
        /// Positions every visible widget from its Column and Row relative to this view's origin;
        /// while a widget is selected it returns at once and leaves drag-set positions in place.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            System.Console.WriteLine("OnLayout");

            if (SelectedWidget != null)
            {
                return;
            }

            for (int i = 0; i < widgets.Count; i++) 
            { 
                MidaToWidgetBase widget = widgets[i];
                if (widget != null && widget.Visibility != ViewStates.Gone && widget != SelectedWidget)
                {
                    OnLayoutWidget(widget, 0, 0);
                }
            }
        }        

        /// <summary>
        /// The cell origin is column times (measured width plus divider), offset by left and top.
        /// Example: Column 1, MeasuredWidth 360 and a 1 px divider give Left 361 and Right 721.
        /// </summary>
        public void OnLayoutWidget(MidaToWidgetBase widget, int left, int top)
        {
            widget.Left = left + widget.Column * widget.MeasuredWidth + widget.Column * gridLineWidth;
            widget.Right = widget.Left + widget.MeasuredWidth;

            widget.Top = top + widget.Row * widget.MeasuredHeight + widget.Row * gridLineWidth;
            widget.Bottom = widget.Top + widget.MeasuredHeight;

            widget.Layout(widget.Left, widget.Top, widget.Right, widget.Bottom);
        }

        /// <summary>
        /// Runs on a long press. FocusedWidget becomes SelectedWidget unless it is null, already
        /// selected or loading; the previous selection returns to Normal, and the new one is drawn
        /// above its siblings.
        /// </summary>
        public void PressedWidget()
        {
            System.Console.WriteLine("PressedWidget");

            if (FocusedWidget != null && SelectedWidget != FocusedWidget && !FocusedWidget.Mode.HasFlag(WidgetsMode.Loading))
            {

                if (WidgetEditEnabled)
                { 
                    // Assigning Edit replaces the whole mode value rather than adding a flag.
                    FocusedWidget.Mode = WidgetsMode.Edit;
                }

                if (SelectedWidget != null)
                { 
                    SelectedWidget.Mode = WidgetsMode.Normal;
                }

                SelectedWidget = FocusedWidget;

                this.BringChildToFront(FocusedWidget);
            }
        }

        /// <summary>
        /// While a progress operation runs, every event is intercepted so child widgets get none,
        /// and OnTouchEvent then consumes it.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ProgressManager.ProgressStarted)
            {
                return true;
            }

            return base.OnInterceptTouchEvent(ev);
        }

        /// <summary>
        /// Drags the selected widget with one tracked pointer. Every event that gets past the
        /// progress check is then passed to the long-press detector, and true is returned so the
        /// rest of the gesture keeps coming to this view.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (ProgressManager.ProgressStarted)
            {
                return true;
            }

            // The masked action strips the pointer index, so a secondary finger's PointerUp
            // matches the case below.
            int action = MotionEventCompat.GetActionMasked(e);
            int actionIndex = 0;

            // Coordinates of the first pointer; the release branch passes these, not the tracked
            // pointer's, to SwitchWidgetPosition.
            float x = e.GetX();
            float y = e.GetY();

            switch ((MotionEventActions)action)
            {
                case MotionEventActions.Down:
                    {
                        MidaToWidgetBase widget = SelectedWidget;

                        // A drag starts only if a widget is already selected and has the Move
                        // flag, and this class never sets Move itself.
                        if (widget != null && widget.Mode.HasFlag(WidgetsMode.Move))
                        {
                            actionIndex = MotionEventCompat.GetActionIndex(e);

                            deltaX = (int)Math.Ceiling(widget.Left - MotionEventCompat.GetX(e, actionIndex));
                            deltaY = (int)Math.Ceiling(widget.Top - MotionEventCompat.GetY(e, actionIndex));

                            // On Down the only pointer has index 0, so its id is the one tracked.
                            activePointerId = MotionEventCompat.GetPointerId(e, 0);
                        }
                        break;
                    }
                case MotionEventActions.Move:
                    {

                        MidaToWidgetBase widget = SelectedWidget;

                        if (activePointerId != INVALID_POINTER_ID && (widget != null && widget.Mode.HasFlag(WidgetsMode.Move)))
                        {
                            // Looks up the tracked pointer's current index, because indices shift
                            // as other fingers go down or up.
                            actionIndex = MotionEventCompat.FindPointerIndex(e, activePointerId);

                            x = MotionEventCompat.GetX(e, actionIndex);
                            y = MotionEventCompat.GetY(e, actionIndex);

                            // The widget follows the finger by having its bounds set directly,
                            // without a layout pass; Invalidate below redraws it.
                            widget.Left = (int)Math.Ceiling(x + deltaX);
                            widget.Right = widget.Left + widget.MeasuredWidth;

                            widget.Top = (int)Math.Ceiling(y + deltaY);
                            widget.Bottom = widget.Top + widget.MeasuredHeight;

                            // The cell comes from the finger position, not from the widget's
                            // corner. Example: with 360 px cells, x 500 gives column 1.
                            targetColumn = ColumnByX(x);
                            targetRow = RowByY(y);

                            // Crossing into another cell reshuffles the other widgets at once,
                            // before the finger is lifted.
                            if (widget.Column != targetColumn || widget.Row != targetRow)
                            {
                                ReorderForNewPlace(widget, targetColumn, targetRow);
                            }

                            Invalidate();
                        }
                        break;
                    }

                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                case MotionEventActions.PointerUp:
                    {

                        MidaToWidgetBase widget = SelectedWidget;

                        // Only the release of the tracked pointer ends the drag, and lifting any
                        // other finger is ignored. Resetting activePointerId stops later Move
                        // events from moving the widget.
                        actionIndex = MotionEventCompat.GetActionIndex(e);
                        if (MotionEventCompat.GetPointerId(e, actionIndex) == activePointerId)
                        {
                            if (widget != null && widget.Mode.HasFlag(WidgetsMode.Move))
                            {
                                activePointerId = -1;
                                SwitchWidgetPosition(widget, x, y);
                            }
                        }
                        break;
                    }
            }

            gestureDetector.OnTouchEvent(e);

            return true;
        }

        /// <summary>
        /// Moves the dragged widget in the list to the index of the widget in the target cell. It
        /// then recomputes Column, Row and Index for every visible widget and animates the others
        /// to their cells over 200 ms. Example: for [A, B, C], dragging A onto C's cell removes A
        /// and inserts it at C's old index 2, which gives [B, C, A].
        /// </summary>
        private void ReorderForNewPlace(MidaToWidgetBase sourceWidget, int column, int row)
        {
            // WidgetByPosition skips SelectedWidget, so the dragged widget never matches itself.
            // An empty cell leaves the list order as it is, but positions are still recomputed.
            MidaToWidgetBase targetWidget = WidgetByPosition(column, row);
            if (targetWidget != null)
            {
                int targetIndex = widgets.IndexOf(targetWidget);

                widgets.Remove(sourceWidget);
                widgets.Insert(targetIndex, sourceWidget);
            }

            // The parameters are reused as counters for the same list-order assignment that
            // OnMeasure performs.
            column = 0;
            row = 0;

            for (int i = 0; i < widgets.Count; i++) 
            { 
                MidaToWidgetBase widget = widgets[i];
                if (widget != null && widget.Visibility != ViewStates.Gone)
                {
                    widget.Column = column;
                    widget.Row = row;

                    column++;

                    if (column >= ColumnCount)
                    {
                        column = 0;

                        row++;

                        if (row >= RowCount)
                        {
                            row = 0;
                        }
                    }

                    widget.Index = i;
                }
            }

            AnimatorSet animatorSet = new AnimatorSet();
            animatorSet.SetInterpolator(new AccelerateInterpolator());
            animatorSet.SetDuration(200);

            List<ValueAnimator> animators = new List<ValueAnimator>();
            for (int i = 0; i < widgets.Count; i++) 
            { 
                MidaToWidgetBase widget = widgets[i];

                // The dragged widget is left out, so it keeps following the finger while the
                // others animate.
                if (SelectedWidget != widget && widget != null && widget.Visibility != ViewStates.Gone && widget != SelectedWidget)
                {
                    // The target uses the widget's own measured size, as OnLayoutWidget does with
                    // a zero origin.
                    int left = widget.Column * widget.MeasuredWidth + widget.Column * gridLineWidth;
                    ValueAnimator animatorX = ValueAnimator.OfInt(widget.Left, left);
                    animatorX.Update += (sender, e) => {
                                                    widget.Left = (int)e.Animation.AnimatedValue;
                                                    widget.Right = widget.Left + widget.MeasuredWidth;
                                                };

                    int top = widget.Row * widget.MeasuredHeight + widget.Row * gridLineWidth;
                    ValueAnimator animatorY = ValueAnimator.OfInt(widget.Top, top);
                    animatorY.Update += (sender, e) => {
                                                    widget.Top = (int)e.Animation.AnimatedValue;
                                                    widget.Bottom = widget.Top + widget.MeasuredHeight;
                                                };

                    // Each call adds both animators to the same set, so every widget moves
                    // together with one interpolator and the 200 ms duration.
                    animatorSet.PlayTogether(animatorX, animatorY);
                }
            }

            animatorSet.Start();
        }

        /// <summary>
        /// Ends a drag by working out the release cell and swapping with the widget there, if any,
        /// animating both into place over 200 ms. Column and Row change, WidgetPositionChanged is
        /// raised and selection is cleared only when the animation ends.
        /// </summary>
        private void SwitchWidgetPosition(MidaToWidgetBase widget, float x, float y)
        {
            targetColumn = ColumnByX(x);
            targetRow = RowByY(y);

            // Cell origin in pixels. Example: with 360 by 400 cells and 1 px lines, column 1 and
            // row 2 give targetL 361 and targetT 802.
            int targetL = targetColumn * widgetWidth + targetColumn * gridLineWidth;
            int targetT = targetRow * widgetHeight + targetRow * gridLineWidth;

            Rect target = new Rect(targetL, targetT, targetL + (widgetWidth), targetL + (widgetHeight));

            // The source cell comes from the widget's current Column and Row, which
            // ReorderForNewPlace may already have changed during the drag.
            int sourceL = widget.Column * widgetWidth + widget.Column * gridLineWidth;
            int sourceT = widget.Row * widgetHeight + widget.Row * gridLineWidth;

            Rect source = new Rect(sourceL, sourceT, sourceL + (widgetWidth), sourceT + (widgetHeight));
            
            MidaToWidgetBase targetWidget = WidgetByPosition(targetColumn, targetRow);

            ValueAnimator animatorX = null;
            ValueAnimator animatorY = null;

            if (targetWidget != null)
            {
                // The occupant is raised first and the dragged widget second, so the dragged one
                // ends up on top.
                this.BringChildToFront(targetWidget);
                this.BringChildToFront(widget);

                // The occupant slides from the target cell to the dragged widget's source cell.
                animatorX = ValueAnimator.OfInt(target.Left, source.Left);
                animatorX.Update += (sender, e) => {
                    targetWidget.Left = (int)e.Animation.AnimatedValue;
                    targetWidget.Right = targetWidget.Left + widgetWidth;

                    Invalidate();
                };
                animatorX.SetDuration(200);

                animatorY = ValueAnimator.OfInt(target.Top, source.Top);
                animatorY.Update += (sender, e) => {

                    targetWidget.Top = (int)e.Animation.AnimatedValue;
                    targetWidget.Bottom = targetWidget.Top + widgetHeight;

                    Invalidate();
                };
                animatorY.SetDuration(200);
            }   

            AnimatorSet animatorSet = new AnimatorSet();
            // The dragged widget animates from wherever the finger left it to the target cell.
            ValueAnimator lastAnimator = ValueAnimator.OfInt(widget.Left, target.Left);
            lastAnimator.Update += (sender, e) => {

                widget.Left = (int)e.Animation.AnimatedValue;
                widget.Right = widget.Left + widgetWidth;

                Invalidate();
            };
            lastAnimator.SetDuration(200);

            ValueAnimator lastAnimatory = ValueAnimator.OfInt(widget.Top, target.Top);
            lastAnimatory.Update += (sender, e) => {
                widget.Top = (int)e.Animation.AnimatedValue;
                widget.Bottom = widget.Top + widgetHeight;

                Invalidate();
            };
            lastAnimatory.SetDuration(200);

            if (animatorX != null && animatorY != null)
            {
                animatorSet.PlayTogether(animatorX, animatorY, lastAnimator, lastAnimatory);
            }
            else
            { 
                animatorSet.PlayTogether(lastAnimator, lastAnimatory);
            }

            // Bookkeeping waits for the animation to end. Until then SelectedWidget is still set,
            // so OnMeasure and OnLayout leave the animated bounds alone.
            animatorSet.AnimationEnd += (sender, e) => {
                if (targetWidget != null)
                {
                    // The occupant takes the dragged widget's old Column and Row, so this must run
                    // before the lines below overwrite them.
                    targetWidget.Column = widget.Column;
                    targetWidget.Row = widget.Row;
                }

                widget.Column = targetColumn;
                widget.Row = targetRow;

                OnWidgetPositionChanged(widget);

                // Selection is cleared only if the selected widget still has the Move flag, while
                // FocusedWidget is cleared in every case.
                if (SelectedWidget != null && SelectedWidget.Mode.HasFlag(WidgetsMode.Move))
                {
                    SelectedWidget.Mode = WidgetsMode.Normal;
                    SelectedWidget = null;
                }

                FocusedWidget = null;
            };

            animatorSet.Start();
        }

        /// <summary>
        /// Searches the child views rather than the widgets list, skipping Gone widgets and
        /// SelectedWidget, and returns the first match or null.
        /// </summary>
        private MidaToWidgetBase WidgetByPosition(int column, int row)
        {
            for (int i = 0; i < this.ChildCount; i++) 
            { 
                MidaToWidgetBase widget = this.GetChildAt(i) as MidaToWidgetBase;

                if (widget != null && 
                    widget.Visibility != ViewStates.Gone && widget != SelectedWidget && widget.Column == column && widget.Row == row)
                    {
                        return widget;
                    }
            }

            return null;
        }

        /// <summary>
        /// Truncates x divided by the cell width and clamps the result into 0 to ColumnCount-1, so
        /// touches past an edge map to the border cell. Example in portrait with 360 px cells: x
        /// 900 gives 2, clamped to 1, and x -400 gives -1, clamped to 0.
        /// </summary>
        private int ColumnByX(float x)
        {
            int pos = (int)(x / widgetWidth);

            if (pos < 0)
            {
                pos = 0;
            }
            if (pos >= ColumnCount)
            {
                pos = ColumnCount - 1;
            }

            return pos;
        }

        /// <summary>
        /// Same truncation and clamping for rows, bounded by RowCount.
        /// </summary>
        private int RowByY(float y)
        {
            int pos = (int)(y / widgetHeight);

            if (pos < 0)
            {
                pos = 0;
            }
            if (pos >= RowCount)
            {
                pos = RowCount - 1;
            }

            return pos;
        }

        /// <summary>
        /// The lines are drawn before base.Draw, so the child widgets paint over them.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            DrawGridLines(canvas);
            
            base.Draw(canvas);
        }

        /// <summary>
        /// Recomputes the cell size from the canvas clip bounds with OnMeasure's formula. It then
        /// draws ColumnCount-1 vertical and RowCount-1 horizontal bars, each gridLineWidth thick,
        /// starting one cell in. Example: 360 px cells and 1 px lines put the vertical bar from x
        /// 360 to 361, just before column 1 starts at 361.
        /// </summary>
        protected void DrawGridLines(Canvas canvas)
        {
            Rect rect = canvas.ClipBounds;

            int columnLines = ColumnCount - 1;
            int rowLines = RowCount - 1;

            int freeWidth = rect.Width() - gridLineWidth * (ColumnCount - 1);
            int freeHeight = rect.Height() - gridLineWidth * (RowCount - 1);

            int cellWidth = (int)Math.Ceiling(freeWidth / (float)ColumnCount);
            int cellHeight = (int)Math.Ceiling(freeHeight / (float)RowCount);

            int left = cellWidth;
            for (int i = 1; i <= columnLines; i++) 
            {
                canvas.DrawRect(left,
                               rect.Top,
                               left + gridLineWidth,
                               rect.Bottom,
                               gridLinePaint);

                left += cellWidth + gridLineWidth;
            }

            int top = cellHeight;
            for (int i = 1; i <= rowLines; i++) 
            {
                canvas.DrawRect(rect.Left,
                               top,
                               rect.Right,
                               top + gridLineWidth,
                               gridLinePaint);

                top += cellHeight + gridLineWidth;
            }
        }

        /// <summary>
        /// Appends to both the list and the child views, so the widget takes the next grid cell on
        /// the next measure; its DeleteClick is forwarded as WidgetDeleteClick.
        /// </summary>
        public void AddWidget(MidaToWidgetBase widget)
        {
            lock (_lock)
            {
                widget.Index = widgets.Count;
                widget.DeleteClick += Widget_DeleteClick;

                widgets.Add(widget);

                AddView(widget);
            }
        }

        /// <summary>
        /// Removes every widget and child view and clears both focus and selection.
        /// </summary>
        public void ClearWidgets()
        {
            lock (_lock)
            {
                widgets.Clear();

                RemoveAllViews();
                FocusedWidget = null;
                SelectedWidget = null;
            }
        }

        /// <summary>
        /// index sets the widget's place in grid order, while nativeIndex sets its place in the
        /// child view order that decides drawing order.
        /// </summary>
        public void InsertWidget(MidaToWidgetBase widget, int index, int nativeIndex)
        {
            lock (_lock)
            {
                widget.Index = widgets.Count;
                widget.DeleteClick += Widget_DeleteClick;

                widgets.Insert(index, widget);

                AddView(widget, nativeIndex);
            }
        }

        /// <summary>
        /// Index -1 marks the widget as off the dashboard, and unsubscribing stops its later
        /// DeleteClick events from being forwarded.
        /// </summary>
        public void RemoveWidget(MidaToWidgetBase widget)
        {
            lock (_lock)
            {
                widget.Index = -1;
                widget.DeleteClick -= Widget_DeleteClick;

                widgets.Remove(widget);

                RemoveView(widget);
            }
        }

        /// <summary>
        /// Puts source in target's place at the same list index and child position, carrying over
        /// target's cell. Source is measured and laid out before insertion so it has bounds at
        /// once; nothing happens if target is not in the list.
        /// </summary>
        public void ReplaceWidget(MidaToWidgetBase source, MidaToWidgetBase target)
        {
            lock (_lock)
            {
                if (source != null && target != null)
                {
                    int index = widgets.IndexOf(target);
                    int nativeIndex = IndexOfChild(target);
                    
                    if (index > -1)
                    {
                        source.Column = target.Column;
                        source.Row = target.Row;

                        OnMeasureWidget(source, target.MeasuredWidth, target.MeasuredHeight);
                        // Uses this view's own Left and Top as the origin offset, whereas OnLayout
                        // uses 0.
                        OnLayoutWidget(source, this.Left, this.Top);

                        // RemoveWidget and InsertWidget take _lock again, which works because a C#
                        // lock is reentrant on the same thread.
                        RemoveWidget(target);
                        InsertWidget(source, index, nativeIndex);

                        FocusedWidget = null;
                        SelectedWidget = null;
                    }
                }
            }
        }

        /// <summary>
        /// Clears both references but resets only the selected widget's mode.
        /// </summary>
        public void DeselectWidget()
        {
            FocusedWidget = null;
            
            if (SelectedWidget != null)
            { 
                SelectedWidget.Mode = WidgetsMode.Normal; 
            }

            SelectedWidget = null;
        }

        /// <summary>
        /// Like DeselectWidget, but it also resets the focused widget's mode to Normal.
        /// </summary>
        public void ClearEditMode()
        {
            if (SelectedWidget != null)
            { 
                SelectedWidget.Mode = WidgetsMode.Normal; 
            }

            SelectedWidget = null;

            if (FocusedWidget != null)
            {
                FocusedWidget.Mode = WidgetsMode.Normal; 
            }

            FocusedWidget = null;
        }

        protected virtual void OnWidgetPositionChanged(MidaToWidgetBase widget)
        { 
            WidgetPositionChanged?.Invoke(this, widget);
        }

        /// <summary>
        /// Forwards the event only when the sender is a MidaToWidgetBase.
        /// </summary>
        protected void Widget_DeleteClick(object sender, EventArgs e)
        {
            MidaToWidgetBase widget = sender as MidaToWidgetBase;

            if (widget != null)
            { 
                WidgetDeleteClick?.Invoke(this, widget);
            }
        }

        /// <summary>
        /// LayerType None drops any offscreen layer, so each widget draws straight to the parent.
        /// </summary>
        public void DisableHardwareAcceleration()
        {
            for (int i = 0, c = widgets.Count; i < c; i++)
            {
                widgets[i].SetLayerType(LayerType.None, null);
            }
        }

        /// <summary>
        /// Gives each widget its own hardware layer.
        /// </summary>
        public void EnableHardwareAcceleration()
        {
            for (int i = 0, c = widgets.Count; i < c; i++)
            {
                widgets[i].SetLayerType(LayerType.Hardware, null);
            }
        }
    }

    /// <summary>
    /// Gesture listener that only reports long presses back to its dashboard.
    /// </summary>
    public class MidaToWidgetDashboardGestureDetector : GestureDetector.SimpleOnGestureListener
    {
        MidaToWidgetDashboard dashboard;

        public MidaToWidgetDashboardGestureDetector(MidaToWidgetDashboard dashboard)
        {
            this.dashboard = dashboard;
        }

        /// <summary>
        /// The event's coordinates are not used, and the dashboard acts on whatever FocusedWidget
        /// is already set.
        /// </summary>
        public override void OnLongPress(MotionEvent e)
        {
            if (dashboard != null)
            {
                dashboard.PressedWidget();
            }

            base.OnLongPress(e);
        }
    }
}
