/*
 * Adds no members to BaseResult; only its type distinguishes it.
 */
using MidaTo.Shared.Models;

namespace MidaTo.Shared.Models.Results
{
	public class ImageUploadresult : BaseResult
	{
		public ImageUploadresult()
		{
		}
	}
}
