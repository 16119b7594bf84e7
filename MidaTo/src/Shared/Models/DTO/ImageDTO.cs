/*
 * Records one picture as a SQLite row with its type, optional links to other rows, project and
 * sub-project, position data, URL, comment and dates. Both constructors stamp CreationTime with
 * the local time of construction.
 */
using SQLite;
using MidaTo.Shared.Helpers;
using System;
using System.Runtime.CompilerServices;

namespace MidaTo.Shared.Models.DTO
{
	public class ImageDTO
	{
		#region Properties

		/// <summary>
		/// The auto-incremented key; a new object holds 0 until the store assigns one.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }

		public int PictureType { get; set; }

		public int? PrimaryRefDtoId { get; set; }

		public int? SecondaryRefDtoId { get; set; }

		public int? ProjectId { get; set; }

		public int? SubProjectId { get; set; }

		/// <summary>
		/// Each position value is nullable, so a missing reading stays null rather than 0.
		/// </summary>
		public double? Latitude { get; set; }

		public double? Longitude { get; set; }

		public double? Altitude { get; set; }

		public double? Accuracy { get; set; }

		public string Url { get; set; }

		public string Comment { get; set; }

		public string RoadReference { get; set; }

		public bool IsNewRegistration { get; set; }

		public DateTime CreationTime { get; set; }

		public bool Offline { get; set; }

		/// <summary>
		/// Date submitted by the user as the image date.
		/// This should not be confused with the CreationTime ... which is when the image is captured.
		/// </summary>
		public string DateTimeStr { get; set; }
		#endregion

		#region Constructor / Destructor

		public ImageDTO()
		{
			this.CreationTime = DateTime.Now;
		}

		/// <param name="dateTimeStr">String in format 'yyyy-MM-dd'T'HH:mm:ss.fffZ'.</param>
		public ImageDTO(
			int type,
			int? primaryId,
			int? secondaryId,
			int? projectId,
			int? subProjectId,
			double? lat,
			double? lon,
			double? alt,
			double? acc,
			string url,
			string comment,
			bool? newReport = null,
			string roadRef = null,
			string dateTimeStr = null)
			: this()
		{
			this.PictureType = type;
			this.PrimaryRefDtoId = primaryId;
			this.SecondaryRefDtoId = secondaryId;
			this.ProjectId = projectId;
			this.SubProjectId = subProjectId;
			this.RoadReference = roadRef;
			// Kept as the caller's text; nothing here parses or checks its format.
			this.DateTimeStr = dateTimeStr;

			this.Latitude = lat;
			this.Longitude = lon;
			this.Altitude = alt;
			this.Accuracy = acc;
			this.Url = url;
			this.Comment = comment;

			// A null newReport leaves IsNewRegistration at false.
			if (newReport != null)
				this.IsNewRegistration = (bool)newReport;
		} 
		#endregion
	}
}
