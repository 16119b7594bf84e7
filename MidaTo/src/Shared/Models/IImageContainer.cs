namespace MidaTo.Shared.Models
{
    /// <summary>
    /// Holds images plus a backup copy, so edits made in a popup can be compared with the backup or
    /// rolled back.
    /// </summary>
    public interface IImageContainer
    {
        int Id { get; }
        ObservableList<ImageMetaData> Images { get; set; }
        ObservableList<ImageMetaData> ImagesBackup { get; set; }
        int PictureType { get; }
        /// <summary>
        /// Check if current ImagesBackup equals Images.ImagesLocal
        /// Used to check if user has edited image in popup
        /// </summary>
        /// <returns>True if equals</returns>
        bool EqualsImagesLocal();
        /// <summary>
        /// Compare current collections to backup
        /// </summary>
        /// <param name="unchanged"></param>
        void Track(ref bool unchanged);

        /// <summary>
        /// Counterpart to BackupImages; the pair brackets an edit session.
        /// </summary>
        void RestoreImagesBackup();
        void BackupImages();
    }
}
