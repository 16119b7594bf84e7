/*
 * Returns the Id of the finished work route with the BaseResult fields.
 */
namespace MidaTo.Shared.Models.Results.WorkRoutes
{
    public class WorkrouteDoneResult : BaseResult
    {
        public int Id { get; set; }
    }
}
