/*
 * Alignment values built as sums of Center 1, Left 2, Top 4, Right 8 and Bottom 16; for example,
 * LeftTop is 2 plus 4, which gives 6.
 */
namespace MidaTo.Android.Controls
{
    public enum Justification
    {
        Center = 1,
        Left = 2,
        Top = 4,
        Right = 8,
        Bottom = 16,
        LeftCenter = 3,
        RightCenter = 9,
        CenterTop = 5,
        CenterBottom = 17,
        LeftTop = 6,
        LeftBottom = 18,
        RightTop = 12,
        RightBottom = 24
    }
}
