/*
 * Bindable signature: signer name, email, image URL, readiness, date and image status. IsFilled
 * and IsEmailValid are computed, so Reset raises their change notifications itself.
 */
using System;

namespace MidaTo.Shared.Models
{
	public class Signature : BindableBase, ISignature, ICloneable
	{
		public ImageStatus SignatureStatus { get; set; }

		public DateTime SignatureDate { get => signatureDate; set => signatureDate = value; }


		public Signature() 
		{
			// Defaults to Local and the current local time; the JSON serializer also uses this
			// constructor.
			SignatureStatus = ImageStatus.Local; // Default state for json (de)serializing 
			SignatureDate = DateTime.Now;
		}
		string name;
		[Descriptor(TypeDescriptor.Enter)]
		public string Name
		{

			get => name;
			set => SetProperty(ref name, value);

		}
		string email;
		[Descriptor(TypeDescriptor.Enter)]
		public string Email
		{
			get => email;
			set => SetProperty(ref email, value);
		}

        private string url;
		private bool isReady;
		private DateTime signatureDate;

		public string Url
		{
			get => url;
			set => SetProperty(ref url, value);

		}

		public bool IsReady
		{
			get => isReady;
			set => SetProperty(ref isReady, value);
		}

		/// <summary>
		/// True only when Name, Email and Url are all non-null and not just whitespace.
		/// </summary>
		public bool IsFilled => !string.IsNullOrEmpty(Name) && !(string.IsNullOrWhiteSpace(Name) | string.IsNullOrEmpty(Email)) && !(string.IsNullOrWhiteSpace(Email) | string.IsNullOrEmpty(Url)) && !(string.IsNullOrWhiteSpace(Url));

		public bool IsEmailValid => RegistrationRules.Instance.ValidateEmail(ref email);

		/// <summary>
		/// Sets name, email, url and signatureDate directly, so the copy keeps the original date
		/// instead of the constructor's current time.
		/// </summary>
		public object Clone()
		{
			return new Signature()
			{
				name = name,
				email = email,
				url = url,
				IsReady = isReady,
				signatureDate = signatureDate,
				SignatureStatus = SignatureStatus
			};
		}

		/// <summary>
		/// SignatureDate and SignatureStatus are left unchanged.
		/// </summary>
		public void Reset()
		{
			Name = null;
			Email = null;
			Url = null;
			IsReady = false;
			OnPropertyChanged(nameof(IsFilled));
			OnPropertyChanged(nameof(IsEmailValid));
		}
	}
}
