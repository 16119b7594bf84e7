/*
 * SQLite row for one signature picture. It has an auto-incremented Id and a nullable id of the DTO
 * it refers to.
 */
namespace MidaTo.Shared.Models.DTO
{
    public class SignatureDTO
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }

        public int PictureType { get; set; }

        public int? PrimaryRefDtoId { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string Url { get; set; }

        public SignatureDTO()
        {
        }

        /// <summary>
        /// This constructor leaves Id at 0, so the auto-increment key is given on insert.
        /// </summary>
        public SignatureDTO(int type, int? primaryId, string name, string email, string url)
        {
            this.PictureType = type;
            this.PrimaryRefDtoId = primaryId;
            this.Name = name;
            this.Email = email;
            this.Url = url;
        }
    }
}
