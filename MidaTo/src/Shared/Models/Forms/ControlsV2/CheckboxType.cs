namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public enum CheckboxType
    {
        /// <summary>
        /// CheckboxList is zero, so an unset type reads as a plain checkbox list. Both Combi
        /// variants add a read-only description.
        /// </summary>
        CheckboxList = 0,
        /// <summary>
        /// Special control variant made for scemnario 6 towards SD. Allows you to provide a description that is readonly
        /// Allows the user to check the box
        /// </summary>
        CombiInstruction = 1,
        /// <summary>
        /// Special control variant made for scemnario 6 towards SD. Allows you to provide a description that is readonly,
        /// and allows the user to tick the box and enter the required extra input text.
        /// </summary>
        CombiText = 2
    }
}
