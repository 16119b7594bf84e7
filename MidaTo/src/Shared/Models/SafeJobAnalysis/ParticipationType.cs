/*
 * Named item with an extra Handle string; its Name override only passes through to the base
 * property.
 */
namespace MidaTo.Shared.Models.SafeJobAnalysis
{
    public class ParticipationType : BaseINamed
    {
		public string Handle 
		{ 
			get; 
			set; 
		}
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}	
	}
}
