/*
 * Four public static integers that any code can read or reassign at runtime.
 */
namespace MidaTo.Android
{
	public static class HRFieldsRestrinctions
	{
		public static int Comment = 600;
		public static int WageComment = 250;
		public static int AllowanceComment = 250;
		public static int AdministrativeComment = 250;
    }
}
