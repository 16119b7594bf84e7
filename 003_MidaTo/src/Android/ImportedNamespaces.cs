// Namespaces that files of the app import but that hold no type of the app: their types were
// moved to other namespaces or never shipped. They are declared here so that those imports resolve.

namespace MidaTo.Android.Abstractions
{
}

namespace MidaTo.Android.Activities
{
}

namespace MidaTo.Android.Activities.Base
{
}

namespace MidaTo.Android.Adapters.Compass
{
}

namespace MidaTo.Android.Adapters.GeneralAdapters
{
}

namespace MidaTo.Android.Adapters.GoodsPageAdapters
{
}

namespace MidaTo.Android.Adapters.Handbook
{
}

namespace MidaTo.Android.Adapters.ListViews
{
}

namespace MidaTo.Android.Adapters.ListViews.ContactAdapters
{
}

namespace MidaTo.Android.Adapters.ListViews.TransportationAdapters
{
}

namespace MidaTo.Android.Adapters.Recycler.ViewHolders
{
}

namespace MidaTo.Android.Adapters.ViewPagerAdapters
{
}

namespace MidaTo.Android.AppSetup
{
}

namespace MidaTo.Android.AppSetup.AppSetups
{
}

namespace MidaTo.Android.ApplicationStates
{
}

namespace MidaTo.Android.Axml
{
}

namespace MidaTo.Android.Base
{
}

namespace MidaTo.Android.Behaviors.Dynamic
{
}

namespace MidaTo.Android.Collections
{
}

namespace MidaTo.Android.Components
{
}

namespace MidaTo.Android.Constants
{
}

namespace MidaTo.Android.Controls.Buttons
{
}

namespace MidaTo.Android.Controls.CacheProviders
{
}

namespace MidaTo.Android.Controls.Directory
{
}

namespace MidaTo.Android.Controls.Scroll
{
}

namespace MidaTo.Android.Controls.iOSComponents
{
}

namespace MidaTo.Android.Converters
{
}

namespace MidaTo.Android.DialogFragments
{
}

namespace MidaTo.Android.Dialogs
{
}

namespace MidaTo.Android.Extensions
{
}

namespace MidaTo.Android.Fragments
{
}

namespace MidaTo.Android.Fragments.BaseFragments
{
}

namespace MidaTo.Android.Fragments.Mobile
{
}

namespace MidaTo.Android.Fragments.Widgets.Shortcuts
{
}

namespace MidaTo.Android.Helper
{
}

namespace MidaTo.Android.Interfaces.UI.GraphQL
{
}

namespace MidaTo.Android.Listener
{
}

namespace MidaTo.Android.Listeners
{
}

namespace MidaTo.Android.Managers.Localization
{
}

namespace MidaTo.Android.Managers.ValueConverter
{
}

namespace MidaTo.Android.Measures
{
}

namespace MidaTo.Android.MidaToViewPagerBounceWidget
{
}

namespace MidaTo.Android.Models
{
}

namespace MidaTo.Android.Models.Documents
{
}

namespace MidaTo.Android.Models.Page
{
}

namespace MidaTo.Android.Organisms
{
}

namespace MidaTo.Android.Organisms.StackTableControl
{
}

namespace MidaTo.Android.Pages.Base
{
}

namespace MidaTo.Android.Pages.Dialogs.Base
{
}

namespace MidaTo.Android.Pages.Dialogs.V2
{
}

namespace MidaTo.Android.Pages.Mobile.Commodities
{
}

namespace MidaTo.Android.Pages.Mobile.Forms.Locations
{
}

namespace MidaTo.Android.Pages.Mobile.Forms.Locations.Widget
{
}

namespace MidaTo.Android.Pages.Mobile.Forms.Lookups
{
}

namespace MidaTo.Android.Pages.Mobile.Forms.Lookups.Widget
{
}

namespace MidaTo.Android.Pages.Mobile.Forms.Mail
{
}

namespace MidaTo.Android.Pages.Mobile.Profile
{
}

namespace MidaTo.Android.Pages.Mobile.SafeJobAnalysis.Subtasks
{
}

namespace MidaTo.Android.Pages.Mobile.UniversalPage
{
}

namespace MidaTo.Android.Pages.Mobile.WorkHoursPage
{
}

namespace MidaTo.Android.Pages.Mosaik
{
}

namespace MidaTo.Android.Pages.PageParameters
{
}

namespace MidaTo.Android.Pages.Photos
{
}

namespace MidaTo.Android.Pages.Weighing
{
}

namespace MidaTo.Android.Services.Interfaces
{
}

namespace MidaTo.Android.Services.ResponseModels
{
}

namespace MidaTo.Android.Startup
{
}

namespace MidaTo.Android.Sync
{
}

namespace MidaTo.Android.Themes
{
}

namespace MidaTo.Android.Utilities
{
}

namespace MidaTo.Android.Utils
{
}

namespace MidaTo.Android.Validation
{
}

namespace MidaTo.Android.ViewAssets
{
}

namespace MidaTo.Android.ViewModels
{
}

namespace MidaTo.Android.Widgets.Dashboard.Shortcuts
{
}

namespace MidaTo.Android.Widgets.Dashboard.Tablet
{
}

namespace MidaTo.Androids.Managers
{
}

namespace MidaTo.App
{
}

namespace MidaTo.App.BarcodeManagement
{
}

namespace MidaTo.App.Extensions
{
}

namespace MidaTo.App.Logging
{
}

namespace MidaTo.App.Services
{
}

namespace MidaTo.App.UserInterface
{
}

namespace MidaTo.Backend.Models
{
}

namespace MidaTo.Droid.Geopositioning
{
}

namespace MidaTo.Droid.Helpers
{
}

namespace MidaTo.Geopositioning.Droid
{
}

namespace MidaTo.Geopositioning.Droid.Services
{
}

namespace MidaTo.Geopositioning.Geolocators
{
}

namespace MidaTo.Model
{
}

namespace MidaTo.Model.Data
{
}

namespace MidaTo.Shared.App
{
}

namespace MidaTo.Shared.AppSettings
{
}

namespace MidaTo.Shared.Comparers
{
}

namespace MidaTo.Shared.Config
{
}

namespace MidaTo.Shared.Constants
{
}

namespace MidaTo.Shared.Controllers
{
}

namespace MidaTo.Shared.Converters
{
}

namespace MidaTo.Shared.Database
{
}

namespace MidaTo.Shared.DependencyInjection
{
}

namespace MidaTo.Shared.Enumerations
{
}

namespace MidaTo.Shared.Exceptions
{
}

namespace MidaTo.Shared.Extensions
{
}

namespace MidaTo.Shared.Factories
{
}

namespace MidaTo.Shared.Factories.Dynamic
{
}

namespace MidaTo.Shared.Geolocation
{
}

namespace MidaTo.Shared.Helper
{
}

namespace MidaTo.Shared.Helpers.ListCollection
{
}

namespace MidaTo.Shared.Helpers.Operation
{
}

namespace MidaTo.Shared.Housekeeping
{
}

namespace MidaTo.Shared.Infrastructure
{
}

namespace MidaTo.Shared.Interfaces
{
}

namespace MidaTo.Shared.Interfaces.Editor
{
}

namespace MidaTo.Shared.Interfaces.UI
{
}

namespace MidaTo.Shared.Localization.StringFormatters
{
}

namespace MidaTo.Shared.Localizations
{
}

namespace MidaTo.Shared.Macros
{
}

namespace MidaTo.Shared.Managers
{
}

namespace MidaTo.Shared.Managers.API.Synchronization
{
}

namespace MidaTo.Shared.Managers.Navigation
{
}

namespace MidaTo.Shared.Metadata.DocumentView.Entities
{
}

namespace MidaTo.Shared.Metadata.Repositories
{
}

namespace MidaTo.Shared.Methods
{
}

namespace MidaTo.Shared.Models.Adress
{
}

namespace MidaTo.Shared.Models.Api.Results
{
}

namespace MidaTo.Shared.Models.Batches.ServerToMobile
{
}

namespace MidaTo.Shared.Models.Collections
{
}

namespace MidaTo.Shared.Models.Connectivity
{
}

namespace MidaTo.Shared.Models.CurrentOperator
{
}

namespace MidaTo.Shared.Models.DF
{
}

namespace MidaTo.Shared.Models.DataObject
{
}

namespace MidaTo.Shared.Models.Dispatch
{
}

namespace MidaTo.Shared.Models.Enumerations
{
}

namespace MidaTo.Shared.Models.Extensions
{
}

namespace MidaTo.Shared.Models.Forms.Attachments
{
}

namespace MidaTo.Shared.Models.Forms.Attachments.Multidata
{
}

namespace MidaTo.Shared.Models.Forms.Code
{
}

namespace MidaTo.Shared.Models.Geopositioning
{
}

namespace MidaTo.Shared.Models.Handbooks
{
}

namespace MidaTo.Shared.Models.Interfaces
{
}

namespace MidaTo.Shared.Models.Login
{
}

namespace MidaTo.Shared.Models.Machines.Hours
{
}

namespace MidaTo.Shared.Models.Navigation
{
}

namespace MidaTo.Shared.Models.Navigation.Parameters
{
}

namespace MidaTo.Shared.Models.NewUniversalList
{
}

namespace MidaTo.Shared.Models.Paging
{
}

namespace MidaTo.Shared.Models.ProductionHours
{
}

namespace MidaTo.Shared.Models.Requests
{
}

namespace MidaTo.Shared.Models.Requests.WorkRoutes
{
}

namespace MidaTo.Shared.Models.Responses
{
}

namespace MidaTo.Shared.Models.Results.Maintenance
{
}

namespace MidaTo.Shared.Models.SJA
{
}

namespace MidaTo.Shared.Models.ServiceForms
{
}

namespace MidaTo.Shared.Models.Services
{
}

namespace MidaTo.Shared.Models.Sign
{
}

namespace MidaTo.Shared.Models.Smartcard
{
}

namespace MidaTo.Shared.Models.Submissions
{
}

namespace MidaTo.Shared.Models.SwitchProjects
{
}

namespace MidaTo.Shared.Models.Tables
{
}

namespace MidaTo.Shared.Models.Web_Services
{
}

namespace MidaTo.Shared.Models.WorkHours.External
{
}

namespace MidaTo.Shared.Next
{
}

namespace MidaTo.Shared.Repositories
{
}

namespace MidaTo.Shared.Responces
{
}

namespace MidaTo.Shared.Responses
{
}

namespace MidaTo.Shared.RestClient
{
}

namespace MidaTo.Shared.Resx
{
}

namespace MidaTo.Shared.Services.EventReceiver
{
}

namespace MidaTo.Shared.Services.LocalizationService
{
}

namespace MidaTo.Shared.Services.Photo
{
}

namespace MidaTo.Shared.UI.Presenters.Authentication
{
}

namespace MidaTo.Shared.UI.ViewModels
{
}

namespace MidaTo.Shared.Utilities
{
}

namespace MidaTo.Shared.Utils
{
}

namespace MidaTo.Shared.ViewModels.Base
{
}

namespace MidaTo.Shared.Viewmodels
{
}

namespace MidaTo.Shared.pages.parameters
{
}

namespace Vector.CrossMan
{
}

namespace Vector.Model
{
}

namespace Vector.Xamarin.Plugins.ViewAccessor
{
}

namespace MidaTo.Android.Common
{
}

namespace MidaTo.Android.Common.Controls.ButtonControl
{
}

namespace MidaTo.Android.Common.Controls.FieldControls
{
}

namespace MidaTo.Android.Common.Controls.TextControl
{
}

namespace MidaTo.Android.Common.Enums
{
}

namespace MidaTo.Android.Common.Services.EventReceiver
{
}

namespace MidaTo.Android.Fragments.Machines
{
}

namespace MidaTo.Backend.Manager
{
}

namespace MidaTo.Shared.Models.Common
{
}

namespace MidaTo.Android.Pages.Modals.Forms
{
}

namespace Xamarin.Essentials
{
}
