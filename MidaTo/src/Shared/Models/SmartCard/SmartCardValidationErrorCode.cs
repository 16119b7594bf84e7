/*
 * Smart card validation codes. UnknownError is 2, not 0; the project codes are 10 to 13 and the
 * geofence codes 14 to 16.
 */
namespace MidaTo.Shared.Models.SmartCard
{
    public enum SmartCardValidationErrorCode
    {
        None = -1,
		CardBlocked = 1,
		UnknownError = 2,
        NotFound = 3,

		ProjectIdIsMissing = 10,
		UserDoesntHaveAcard = 11,
		CardIsNotLinkedToTheProject = 12,

		SubProjectIdMissing = 13,

		//Geofence
		GeofenceNoLocation = 14,
		GeofenceOutsideProject = 15,
		GeofenceInsufficientAccuracy = 16
    }
}
