/*
 * Runs a two-step password recovery: it first requests an SMS code for a user name, then sends the
 * user name and code to get a new password. One lazily created instance holds the state. The
 * Step1Completed flag is written through to Settings, so Clear, which the constructor calls, can
 * restore a recovery already in progress. Both requests set Loading around the work and return a
 * BaseResult, with NotAcceptable when local validation fails.
 */
using MidaTo.Shared.Models.Results;
using System.Threading.Tasks;
using MidaTo.Shared.Models;
using System.Net;

namespace MidaTo.Shared.ViewModels
{
	public class PasswordRecoveryViewModel : PushListenerViewModel
	{
		private static object syncRoot = new object();

		private static PasswordRecoveryViewModel instance;

		/// <summary>
		/// Double-checked locking: the second null test inside the lock keeps two racing threads
		/// from each creating an instance.
		/// </summary>
		public static PasswordRecoveryViewModel Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new PasswordRecoveryViewModel();
						}
					}
				}
				return instance;
			}
		}

		private bool step1Completed;

		private PasswordRecoveryViewModel() : base()
		{
			Clear();
		}

		//step_1
		private string userName;
		public string UserName
		{
			get { return userName; }
			set { SetProperty(ref userName, value); }
		}

		//step_2 
		private string smsCode;
		public string SMSCode
		{
			get { return smsCode; }
			set { SetProperty(ref smsCode, value); }
		}

		public bool Step1Completed
		{
			get { return step1Completed; }
			// Writes the flag to Settings on every set, and a false value also erases the stored
			// user name.
			set
			{
				SetProperty(ref step1Completed, value);
				Settings.Instance.IsResetingPassword = step1Completed;
				if(!step1Completed)
				{
					Settings.Instance.ResetPasswordUserName = string.Empty;
				}
			}
		}

		public async Task<BaseResult> RequestSMSAsync()
		{
			Loading = true;
			var result = new BaseResult();
			// Validate checks different fields depending on the step, so the same call covers both
			// screens.
			Validate(out bool valid);

			if(!valid)
			{
				Loading = false;
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Title = StringService.Error;
				result.Error = string.Format(StringService.CannotBeEmpty, StringService.Username);
				return result;
			}

			result = await dManager.RequestSMSCodeAsync(userName);

			// Only OK advances to step two and stores the user name for later restoring; any other
			// status is returned unchanged.
			if (result.StatusCode == HttpStatusCode.OK)
			{
				Step1Completed = true;
				Settings.Instance.ResetPasswordUserName = userName;
			}
			Loading = false;
			return result;
		}

		public async Task<BaseResult> RequestPasswordAsync()
		{
			Loading = true;
			var result = new BaseResult();
			Validate(out bool valid);

			if(!valid)
			{
				Loading = false;
				result.StatusCode = HttpStatusCode.NotAcceptable;
				result.Title = StringService.Error;
				result.Error = string.Format(StringService.CannotBeEmpty, string.Format("{0} {1} {2}", StringService.Username, StringService.And, StringService.SMSCode));
				return result;
			}

			result = await dManager.RequestPasswordAsync(userName, smsCode);

			// Clear empties SMSCode, then reloads the step flag and user name from Settings.
			if (result.StatusCode == HttpStatusCode.OK)
			{
				Clear();
			}
			Loading = false;
			return result;
		}

		/// <summary>
		/// For example, with UserName "a" and SMSCode empty, this is valid before step one and
		/// invalid after it. Null counts as empty.
		/// </summary>
		private void Validate(out bool valid)
		{
			valid = false;
			if (step1Completed)
			{
				if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(SMSCode))
				{
					valid = true;
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(UserName))
				{
					valid = true;
				}
			}

		}

		public override void Clear()
		{
			// The field: the property's false would wipe the stored user name that is read back below.
			step1Completed = false;
			UserName = string.Empty;
			SMSCode = string.Empty;
			step1Completed = Settings.Instance.IsResetingPassword;
			UserName = Settings.Instance.ResetPasswordUserName;
		}

		/// <summary>
		/// Both overrides do nothing.
		/// </summary>
		public override void Refresh()
		{
		}

		public override void ResetIntermidiateViewState()
		{
		}

		/// <summary>
		/// Localized labels exposed as properties for binding.
		/// </summary>
		public string UsernameHint
		{
			get { return StringService.Username; }
		}
		public string SMSCodeHint
		{
			get { return StringService.SMSCode; }
		}
		public string SendSMSCode
		{
			get { return StringService.SendSMSCode; }
		}
		public string SendNewPassword
		{
			get { return StringService.SendNewPassword; }
		}
		public string Cancel
		{
			get { return StringService.Cancel; }
		}
		public string LoadingText
		{
			get { return StringService.Working; }
		}
	}
}
