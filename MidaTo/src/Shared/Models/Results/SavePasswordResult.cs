/*
 * Adds no members to BaseResult; only its type distinguishes it.
 */
namespace MidaTo.Shared.Models.Results
{
	public class SavePasswordResult: BaseResult
	{
		public SavePasswordResult()
		{
		}
	}
}
