namespace MidaTo.Android
{
    public static partial class FontsManager
    {
        /// <summary>
        /// Index of the font attribute in the "font" styleable: it holds the name of a view's font.
        /// </summary>
        public const int FONT = 0;
    }
}
