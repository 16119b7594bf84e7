/*
 * Holds the period, project and sub-project chosen for a statistics view, and turns them into
 * display text and query parameters. Setting PeriodStart or PeriodEnd also raises a change for
 * PeriodDisplay. Clearing Project hides and clears the sub-project and raises changes for its
 * display properties. ProjectParam and SubProjectParam return -1 when nothing is selected.
 */
using MidaTo.Shared.Models.Goods.Transportation;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.ViewModels;
using System;

namespace MidaTo.Shared.Models.Goods
{
	public class StatisticsFilter : BindableBase
	{
		private DateTime start, end;
		private ProjectBase project;
		private SubProject subProject;

		public StatisticsFilter()
		{
			Reset();
		}

		public void Reset()
		{
			// The fields are set directly, so Reset raises no change for PeriodStart, PeriodEnd or
			// PeriodDisplay; going through Project does clear the sub-project.
			start = end = DateTime.Today;
			Project = null;
		}

		public DateTime PeriodStart
		{
			get { return start; }
			set
			{
				SetProperty(ref start, value, "PeriodStart");
				OnPropertyChanged("PeriodDisplay");
			}
		}

		public DateTime PeriodEnd
		{
			get { return end; }
			set
			{
				SetProperty(ref end, value, "PeriodEnd");
				OnPropertyChanged("PeriodDisplay");
			}
		}



		public ProjectBase Project
		{
			get { return project; }
			set
			{
				// ProjectDisplay is derived from the project, so it is refreshed on each change.
				SetProperty(ref project, value, "Project");
				OnPropertyChanged("ProjectDisplay");
				if (project == null)
				{
					SubProjectVisible = false;
					SubProject = null;
					OnPropertyChanged("SubProjectVisible");
					OnPropertyChanged("SubProject");
					OnPropertyChanged("SubProjectDisplay");
				}
			}
		}

		public SubProject SubProject
		{
			get { return subProject; }
			set
			{
				// Raises no change itself; the Project setter raises SubProject and
				// SubProjectDisplay when it clears the project.
				subProject = value;
			}
		}

		public bool SubProjectVisible { get; set; }

		public GoodsType GoodsType { get; set; }

		public string PeriodDisplay
		{
			get
			{
				string period = string.Empty;
				if (start.Equals(end))
				{
					// The {2:00} format pads the year to at least two digits, so a four-digit year
					// still prints in full.
					period = string.Format("{0:00}.{1:00}.{2:00}", start.Day, start.Month, start.Year);
					if (start.Equals(DateTime.Today))
					{
						period += " " + string.Format("({0})", ViewModelBase.StringService.CurrentDay);
					}
				}
				else
				{
					// A range prints two day.month.year dates joined by " - ".
					period = string.Format("{0:00}.{1:00}.{2:0000} - {3:00}.{4:00}.{5:0000}", start.Day, start.Month, start.Year, end.Day, end.Month, end.Year);
				}
				return period;
			}
		}

		public string ProjectDisplay
		{
			get
			{
				if (project != null)
				{
					return project.Name;
				}
				else
				{
					return ViewModelBase.StringService.All;
				}
			}
		}

		public string SubProjectDisplay
		{
			get
			{
				if (subProject != null)
				{
					return subProject.Name;
				}
				else
				{
					return ViewModelBase.StringService.All;
				}
			}
		}

		public int ProjectParam
		{
			get
			{
				if (project != null)
				{
					return project.Id;
				}
				// -1 stands for no project selected; SubProjectParam follows the same rule.
				return -1;
			}
		}

		public int SubProjectParam
		{
			get
			{
				if (subProject != null)
				{
					return subProject.Id;
				}
				return -1;
			}
		}
	}
}
