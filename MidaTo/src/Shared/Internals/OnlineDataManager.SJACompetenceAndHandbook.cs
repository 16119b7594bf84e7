/*
 * Server-backed data calls for safe job analyses, competences, the HSE handbook, contacts, user
 * groups and observation/suggestion reports, as more members of the partial OnlineDataManager.
 * Most methods build a request path, turn any payload into a JSON string with a writer, send it
 * through RequestSender and map the ServerResponse onto a typed result object. On failure most of
 * them follow one pattern: Title gets the localized error text, and Error gets the server's
 * ResponseMessage when the body has content, otherwise the generic unexpected-error text. The
 * handbook call is different: it posts a GraphQL query to the BFF URL, checks the returned
 * document, then flattens its node tree and assigns section numbers and sort orders.
 */
using MidaTo.Shared.EntityWriters;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.CompetenceOverview;
using MidaTo.Shared.Models.GraphQL;
using MidaTo.Shared.Models.Handbook;
using MidaTo.Shared.Models.IAS;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.CompetenceOverview;
using MidaTo.Shared.Models.Results.Contacts;
using MidaTo.Shared.Models.Results.Handbook;
using MidaTo.Shared.Models.Results.IAS;
using MidaTo.Shared.Models.Results.SafeJobAnalysis;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.ViewModels;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace MidaTo.Shared.Internals
{
	/// <summary>
	/// Data manager that talks to the server
	/// </summary>
	public partial class OnlineDataManager : IDataManager
	{
		/// <summary>
		/// save the safe job analysis
		/// </summary>
		/// <returns>Safe Job Analysis ID on success</returns>
		/// <param name="item">Safe job analysis</param>
		public async Task<SJASaveResult> SaveSJAAsync(SJAnalysis item)
		{
			// On a 200 response this object is replaced by the deserialized server result, so its
			// defaults only remain on the failure path.
			SJASaveResult typedResult = new SJASaveResult();
			string jsonString = string.Empty;
			bool error = false;

			// The writer serializes the analysis to JSON; with a null builder passed by ref, the
			// string comes back from Write, and the using block disposes the writer before the
			// request is sent.
			using (SJAWriter writer = new SJAWriter(ref item))
			{
				StringBuilder builder = null;
				jsonString = writer.Write(ref builder);
			}

			// An existing analysis (Id > 0) is updated with PUT and an id query parameter, while
			// Id 0 or below creates one with POST to the bare path; for example, Id 42 gives PUT
			// /sja/document?id=42.
			string requestQuery = item.Id > 0 ? $"?id={item.Id}" : string.Empty;
			ServerResponse response = await RequestSender.SendPostPutRequest($"/sja/document{requestQuery}", item.Id > 0? HttpMethod.Put: HttpMethod.Post, false, jsonString);
			if (response.StatusCode == HttpStatusCode.OK)
			{
				typedResult = GetResponceValue<SJASaveResult>(response);
				// A 200 status alone does not mean the save was accepted: the body carries a
				// Result code that must equal SJAErrorType.Success, otherwise the result is
				// reported as NotAcceptable.
				if(typedResult.Result!=(int)SJAErrorType.Success)
				{
					typedResult.StatusCode = HttpStatusCode.NotAcceptable;
					typedResult.Title = ViewModelBase.StringService.Error;
					// A message from the server takes priority; only when it is blank is Result
					// used as an index into SJAValidationError.Items. For example, Result 3 with
					// five items gives Items[3].Error, and a code at or beyond the item count
					// leaves Error unset.
					if (string.IsNullOrWhiteSpace(typedResult.Message))
					{
						if (typedResult.Result < SJAValidationError.Items.Count)
						{
							typedResult.Error = SJAValidationError.Items[typedResult.Result].Error;
						}
					}
					else
					{
						typedResult.Error = typedResult.Message;
					}
					// The flag keeps NotAcceptable from being overwritten by the response's 200
					// below.
					error = true;
				}
			}
			else
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				// Any non-empty body is read as a ResponseMessage; an empty body falls back to the
				// generic unexpected-error text.
				if (!string.IsNullOrEmpty(response.Content))
				{
					typedResult.Error =GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			if (!error)
				typedResult.StatusCode = response.StatusCode;

			return typedResult;
		}

		/// <summary>
		/// Toggle SJA Completion State
		/// </summary>
		/// <returns>The sja completion state async.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="phaze">Phase.</param>
		public async Task<BaseResult> ToggleSJACompletionStateAsync(int id, SJAPhase phaze)
		{
			var typedResult = new BaseResult();
			// The phase goes as its integer value in the status query parameter of a POST with no
			// body; the caller only gets back a status code and, on failure, error text.
			ServerResponse response = await RequestSender.SendPostPutRequest($"/sja/change-status?id={id}&status={(int)phaze}", HttpMethod.Post);
			if (response.StatusCode != HttpStatusCode.OK)
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrEmpty(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;
			return typedResult;
		}

		/// <summary>
		/// Requests the signatures.
		/// </summary>
		/// <returns>The signatures async.</returns>
		/// <param name="id">Identifier.</param>
		public async Task<BaseResult> RequestSignaturesAsync(int id)
		{
			var typedResult = new BaseResult();
			// A PUT with no body on the document's notifications resource; success is judged only
			// by a 200 status.
			ServerResponse response = await RequestSender.SendPostPutRequest($"/sja/document/{id}/notifications", HttpMethod.Put);
			if (response.StatusCode != HttpStatusCode.OK)
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrEmpty(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;
			return typedResult;
		}

		/// <summary>
		/// Gets the safe job analysis.
		/// </summary>
		/// <returns>The safe job analysis asynchronous.</returns>
		/// <param name="id">Identifier.</param>
		public async Task<SJAResult> GetSafeJobAnalysisAsync(int id)
		{
			var typedResult = new SJAResult();
			// On 200 the whole body is deserialized as the analysis; on any other status Item
			// stays unset and only the error fields are filled.
			ServerResponse response = await RequestSender.SendGetRequest($"/sja/document/{id}");
			if (response.StatusCode == HttpStatusCode.OK)
			{
				SJAnalysis item = GetResponceValue<SJAnalysis>(response);
				typedResult.Item = item;
			}
			else
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrEmpty(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;
			return typedResult;
		}

		/// <summary>
		/// Gets the sja reasons asynchronous.
		/// </summary>
		/// <returns>The sja reasons asynchronous.</returns>
		public async Task<SJAReasonsResult> GetSJAReasonsAsync()
		{
			var typedResult = new SJAReasonsResult();
			ServerResponse response = await RequestSender.SendGetRequest("/sja/reasons");
			if (response.StatusCode == HttpStatusCode.OK)
			{
				// The body is expected to be a JSON array of reasons, stored unchanged as Items.
				List<SJAReason> reasonsArray = GetResponceValue<List<SJAReason>>(response);
				typedResult.Items = reasonsArray;
			}
			else
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrEmpty(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;
			return typedResult;
		}

		/// <summary>
		/// Gets the sja potential hazard reasons asynchronous.
		/// </summary>
		/// <returns>The sja potential hazard reasons asynchronous.</returns>
		public async Task<SJAHazardsResult> GetSJAPotentialHazardsAsync()
		{
			var typedResult = new SJAHazardsResult();
			ServerResponse response = await RequestSender.SendGetRequest("/sja/potential_hazards");
			if (response.StatusCode == HttpStatusCode.OK)
			{
				// Same shape as the reasons call: a JSON array of hazards becomes Items on 200.
				List<SJAHazard> hazardsArray = GetResponceValue<List<SJAHazard>>(response);
				typedResult.Items = hazardsArray;
			}
			else
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrEmpty(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;
			return typedResult;
		}

		public async Task<BaseResult> AppendParticipantsAsync(int id, IList<SJAParticipant> diffList)
		{
			// This OK is overwritten at the end by the real response status.
			var typedResult = new BaseResult { StatusCode = HttpStatusCode.OK };

			string requestUrl = $"/sja/participants?id={id}";
			string jsonString = "";
			// Only the participants in diffList are serialized and posted to the analysis given by
			// id.
			using (SJAParticipantsListWriter writer = new SJAParticipantsListWriter(ref diffList))
			{
				StringBuilder builder = null;
				jsonString = writer.Write(ref builder);
			}

			ServerResponse response = await RequestSender.SendPostPutRequest(requestUrl, HttpMethod.Post, false, jsonString);

			if (response.StatusCode != HttpStatusCode.OK)
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrEmpty(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;

            return typedResult;
		}

        /// <summary>
		/// Gets the competencies asynchronous.
		/// </summary>
		/// <returns>The competencies asynchronous.</returns>
		public async Task<CompetenceOverviewResult> GetCompetenciesAsync(int offset, int amount)
		{
			var typedResult = new CompetenceOverviewResult();
			// offset and amount page the list, and amount is sent as the limit query parameter.
			ServerResponse response = await RequestSender.SendGetRequest("/Competence" + $"?offset={offset}&limit={amount}");
			if (response.StatusCode == HttpStatusCode.OK)
			{
				List<Competence> item = GetResponceValue<List<Competence>>(response);
				for (int i = 0; i < item.Count; i++)
				{
					Competence competence = item[i];
					// Each attached document is marked as coming from the web before Initialize
					// runs, and Initialize is called only on competences whose Documents list is
					// not null.
					if (competence.Documents != null)
					{
						for (int j = 0; j < competence.Documents.Count; j++)
						{
							competence.Documents[j].MetaStatus = MetaDataStatus.Web;
						}
						competence.Initialize();
					}
				}
				typedResult.Items = item;
			}
			else
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				// Whitespace-only content counts as empty here, unlike the IsNullOrEmpty checks in
				// the SJA methods, so it yields the generic message instead of being parsed.
				if (!string.IsNullOrWhiteSpace(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;
			return typedResult;
		}

		/// <summary>
		/// Gets the competence categories asynchronous.
		/// </summary>
		/// <returns>The competence categories asynchronous.</returns>
		public async Task<CompetenceCategoriesResult> GetCompetenceCategoriesAsync()
		{
			var typedResult = new CompetenceCategoriesResult();
			await Task.Delay(500);
			var itemCount = 20;
			for (int i = 0; i < itemCount; i++)
			{
				var id = i + 1;
				var name = $"Competence Category {id}";
				CompetenceCategory cc = new CompetenceCategory()
				{
					Id = id,
					Name = name
				};
				typedResult.Items.Add(cc);
			}
			typedResult.StatusCode = HttpStatusCode.OK;
			return typedResult;
		}

		/// <summary>
		/// Saves the competence asynchronous.
		/// </summary>
		/// <returns>The competence asynchronous.</returns>
		/// <param name="item">Item.</param>
		public async Task<CompetenceSaveResult> SaveCompetenceAsync(Competence item)
		{
			var typedResult = new CompetenceSaveResult();
			string jsonString = string.Empty;

			// Serialized like the SJA save: a null builder passed by ref, with the JSON string
			// returned by Write.
			using (CompetenceWriter writer = new CompetenceWriter(ref item))
			{
				StringBuilder builder = null;
				jsonString = writer.Write(ref builder);
			}

			// Always a POST to /Competence; on 200 the body is deserialized into the save result,
			// replacing the default object.
			ServerResponse response = await RequestSender.SendPostPutRequest("/Competence", HttpMethod.Post, false, jsonString);
			if (response.StatusCode == HttpStatusCode.OK)
			{
				typedResult = GetResponceValue<CompetenceSaveResult>(response);
			}
			else
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrWhiteSpace(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;
			return typedResult;
		}

		/// <summary>
		/// Adds the competence document.
		/// </summary>
		/// <returns>The competence document.</returns>
		/// <param name="competenceGuid">Competence GUID.</param>
		/// <param name="competenceDocument">Competence document.</param>
		public async Task<CompetenceDocumentResult> AddCompetenceDocument(string competenceGuid, CompetenceDocument competenceDocument)
		{
			var typedResult = new CompetenceDocumentResult();

			string jsonString = string.Empty;

			using (CompetenceDocumentWriter writer = new CompetenceDocumentWriter(ref competenceDocument))
			{
				StringBuilder builder = null;
				jsonString = writer.Write(ref builder);
			}

			ServerResponse response = await RequestSender.SendPostPutRequest($"/Competence/{competenceGuid}/document/", HttpMethod.Post, false, jsonString);
			// Adding a document reports success as 201 Created rather than 200.
			if (response.StatusCode == HttpStatusCode.Created)
			{
				typedResult = GetResponceValue<CompetenceDocumentResult>(response);
				// Rewriting the status to OK makes the final assignment report success as 200, the
				// code the other methods use for success.
				response.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrWhiteSpace(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;

			return typedResult;
		}

		/// <summary>
		/// Gets the list of available server environments
		/// </summary>
		/// <returns></returns>
		public async Task<DevUrlsResult> GetDevUrlsAsync()
		{
			var typedResult = new DevUrlsResult()
			{
				StatusCode = HttpStatusCode.OK
			};

			// Uses an absolute URL, not a path on the configured server: the setting
			// DevPortalEndpoints, DataConstants.DevPortalEndpoints its default. The result is only
			// filled on 200. On failure no error text is set, only the status code.
			ServerResponse response = await RequestSender.SendGetRequest(Settings.Instance.GetValue("DevPortalEndpoints", DataConstants.DevPortalEndpoints), true, false);
			if (response.StatusCode == HttpStatusCode.OK)
			{
				typedResult.EndPoints = GetResponceValue<List<APIEndPoint>>(response);
			}

			typedResult.StatusCode = response.StatusCode;

			return typedResult;
		}

		private async Task<ServerResponse> DoGraphQLRequestAsync(string query)
		{
            // The GraphQL endpoint gets the web app URL as Origin and the stored token as a bearer
            // Authorization header, both read from Settings on every call.
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Origin", Settings.Instance.WebUrl);
			headers.Add("Authorization", $"Bearer {Settings.Instance.Token}");

			// DO Request
			return await RequestSender.SendPostPutRequest(Settings.Instance.BffUrl, HttpMethod.Post, true, query, false, "application/json", headers);
		}

		/// <summary>
		/// Gets the handbook async.
		/// </summary>
		/// <returns>The handbook async.</returns>
		public async Task<HandBookResult> GetHSEDocumentAsync(bool includeNodeContent = false)
		{
			// The query asks for the latest HSE document's published root with two nested levels
			// of children and their content, plus change log, published date and version number.
			var typedResult = new HandBookResult();

			// DO Request
			ServerResponse response = await DoGraphQLRequestAsync("{ \"query\": \"query { latestDocument(documentType: HSE) { id, publishedRoot { id, title, children { id, title, content, children { id, title, content } }, changeLog { id description date }, publishedDate, versionNumber } } }\" }");

			// ON Error
			bool breakResult = false;

			// Hold Document Object
			Document document = null;

			// IF No Error
			if (response.StatusCode == HttpStatusCode.OK)
			{
				// Map GraphQL Response
				GQLResponse<DocumentData<Document>> mappedResponse = GetResponceErrorlessValue<GQLResponse<DocumentData<Document>>>(response);

				// IF Have Result
				if (mappedResponse != null)
				{
					// IF DATA == NULL
					if (mappedResponse.Data == null)
					{
						// Set Status Error copy
						typedResult.Error = ViewModelBase.StringService.UnexpectedError;
						typedResult.Title = ViewModelBase.StringService.Error;

						// Flag error break
						typedResult.StatusCode = HttpStatusCode.ExpectationFailed;

						// Each GraphQL-level failure returns at once with ExpectationFailed, so
						// the flattening below never runs on a missing document or root.
						return typedResult;
					}

					// Get Document Object
					document = mappedResponse.Data.Data;

					// IF  ERROR NO DATA
					if (document == null)
					{
						// Set Status Error copy
						typedResult.Error = ViewModelBase.StringService.HSEHanbookdUnavailableError;
						// A response with data but no document maps to the handbook-unavailable
						// text, which differs from the not-published text used below.
						typedResult.Title = ViewModelBase.StringService.Error;

						// Flag error break
						typedResult.StatusCode = HttpStatusCode.ExpectationFailed;

						return typedResult;
					}
					else
					{
						// IF NO ROOTS OR ROOTS HAVE no Children 
						if (document.Root == null || document.Root.Children == null || document.Root.Children.Count == 0)
						{
							// Set HSE Not Published copy
							typedResult.Error = ViewModelBase.StringService.HSEHandbookNotPublishedError;
							// A root without children is treated as an unpublished handbook; this
							// also ensures the loop over Root.Children below has nodes to walk.
							typedResult.Title = ViewModelBase.StringService.Error;

							// Flag error break
							typedResult.StatusCode = HttpStatusCode.ExpectationFailed;

							return typedResult;
						}
					}
				}
				else
				{
					// ERROR
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
					typedResult.Title = ViewModelBase.StringService.Error;

					// Flag error break
					typedResult.StatusCode = HttpStatusCode.ExpectationFailed;

					return typedResult;
				}
			}
			else
			{
				// IF HAVE ERROR DATA
				typedResult.Title = ViewModelBase.StringService.Error;
				// breakResult skips the flattening, which would otherwise read document, still
				// null on this path.
				if (!string.IsNullOrEmpty(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}

				// Flag error break
				breakResult = true;
			}

			// IF NO BREAK
			if (!breakResult)
			{
				// convert to compact items
				var items = new List<DocumentNodeCompact>();
				// Starting at 1 gives top-level sections Level 1, their children 2, and so on;
				// DecomposeNode raises and restores the value around each recursion.
				var level = 1;

				// Nodes are appended depth-first in document order, each parent before its
				// children, and the numbering loop depends on that order.
				foreach (var node in document.Root.Children)
				{
					DecomposeNode(node, ref items, ref level);
				}

				// NOW RENUMBER
				var hundreds = 1000;
				var tenThousands = hundreds * hundreds;
				var runningHundreds = 0;
				var runningTenThousands = 0;
				var primary = 0;
				var secondaryOrder = 0;

				// Trace for A, A's child A1, A1's child A1a, then B: A gets Cipher "1" and Order
				// 1,000,000; A1 gets "1.1" and 1,001,000; A1a gets "1.2" and 1,002,000; B gets "2"
				// and 2,000,000.
				foreach (DocumentNodeCompact item in items)
				{
					// new primary
					if (item.ParentId == null)
					{
						runningTenThousands += tenThousands;
						runningHundreds = 0;
						primary++;
						secondaryOrder = 0;
					}
					else
					{
						runningHundreds += hundreds;
						secondaryOrder++;
					}

					if (item.ParentId == null)
					{
						item.Cipher = primary.ToString();
					}
					else
					{
						// Every nested node under a primary, at any depth, takes the next
						// secondary number in flat sequence, so ciphers never have more than two
						// parts.
						item.Cipher = string.Format("{0}.{1}", primary, secondaryOrder);
					}

					item.Order = runningTenThousands + runningHundreds;
				}

				typedResult.Items = items;
				// Title, change log, date and version are copied from the root after flattening,
				// since the items no longer carry the tree.
				typedResult.HandbookTitle = document.Root.Title;
				typedResult.ChangeLog = document.Root.ChangeLog;
				typedResult.PublishedDate = document.Root.PublishedDate;
				typedResult.VersionNumber = document.Root.VersionNumber;
			}

			if (!breakResult)
			{
				typedResult.StatusCode = response.StatusCode;
			}

			return typedResult;
		}

		/// <summary>
		/// Decompose the nodes
		/// </summary>
		/// <returns>The nodes.</returns>
		/// <param name="node">Node.</param>
		/// <param name="flatList">Flat list.</param>
		/// <param name="level">Level.</param>
		private static void DecomposeNode(DocumentNode node, ref List<DocumentNodeCompact> flatList, ref int level)
		{
			// set level on this node
			node.Level = level;
			// The DocumentNode itself is added to the list of DocumentNodeCompact, so the flat
			// list holds the same node objects that are changed here.
			flatList.Add(node);

			level++;
			// Children must be non-null here; each child records this node's Id as ParentId before
			// it is visited.
			foreach (var child in node.Children)
			{
				child.ParentId = node.Id;
				DecomposeNode(child, ref flatList, ref level);
			}
			// The decrement restores the caller's level, so siblings share one level value.
			level--;

			// Clearing after recursion empties the tree; once flattened, the hierarchy exists only
			// as ParentId and Level on the flat list.
			node.Children.Clear();
		}

		/// <summary>
		/// Gets the contacts asynchronous.
		/// </summary>
		/// <returns>The contacts asynchronous.</returns>
		public async Task<ContactsResult> GetContactsAsync()
		{
			var typedResult = new ContactsResult { StatusCode = HttpStatusCode.OK };

			ServerResponse response = await RequestSender.SendGetRequest("/Contacts");
			if (response.StatusCode == HttpStatusCode.OK)
			{
				// On 200 the body is a JSON array of contacts stored as Items; other statuses fill
				// the error fields.
				typedResult.Items = GetResponceValue<List<Models.Contacts.Contact>>(response);
			}
			else
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrEmpty(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;
			return typedResult;
		}

		/// <summary>
		/// Gets the groups asynchronous.
		/// </summary>
		/// <returns>The groups asynchronous.</returns>
		public async Task<GroupsResult> GetGroupsAsync()
		{
			var typedResult = new GroupsResult { StatusCode = HttpStatusCode.OK };

			ServerResponse response = await RequestSender.SendGetRequest("/Groups");
			if (response.StatusCode == HttpStatusCode.OK)
			{
				// Same pattern as contacts, with the body read as a list of user groups.
				typedResult.Items = GetResponceValue<List<Models.Contacts.UserGroup>>(response);
			}
			else
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrEmpty(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;
			return typedResult;
		}

		/// <summary>
		/// Gets the iasoverview asynchronous.
		/// </summary>
		/// <returns>The iasoverview asynchronous.</returns>
		public async Task<IASOverviewResult> GetIASOverviewAsync(int offset, int amount)
		{
			var typedResult = new IASOverviewResult { StatusCode = HttpStatusCode.OK };

			// submitterId comes from the current user's setting, so only that user's reports are
			// listed; paging uses offset and a count parameter rather than limit.
			ServerResponse response = await RequestSender.SendGetRequest("/observationssuggestions" + "/overview" + $"?submitterId={Settings.Instance.UserId}&offset={offset}&count={amount}");
			if (response.StatusCode == HttpStatusCode.OK)
			{
				var item = GetResponceValue<List<ObservationSuggestion>>(response);
				for (int i = 0; i < item.Count; i++)
				{
					ObservationSuggestion observationSuggestion = item[i];
					// As with competences, each picture is marked as coming from the web, and
					// Initialize runs only when Pictures is not null.
					if (observationSuggestion.Pictures != null)
					{
						for (int j = 0; j < observationSuggestion.Pictures.Count; j++)
						{
							observationSuggestion.Pictures[j].MetaStatus = MetaDataStatus.Web;
						}
						observationSuggestion.Initialize();
					}
				}
				typedResult.Items = item;
			}
			else
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrWhiteSpace(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;
			return typedResult;
		}

		/// <summary>
		/// Saves the ias report asynchronous.
		/// </summary>
		/// <returns>The ias report asynchronous.</returns>
		/// <param name="item">Item.</param>
		public async Task<IASSaveResult> SaveIASAsync(ObservationSuggestion item)
		{
			var typedResult = new IASSaveResult { StatusCode = HttpStatusCode.OK };

			ObservationSuggestionWriter writer = new ObservationSuggestionWriter(item);
			StringBuilder builder = null;
			// The report is serialized with a null builder passed by ref, and the JSON string is
			// returned by Write.
			string jsonString = writer.Write(ref builder);

			// A POST with the report body; the result carries only the status code and, on
			// failure, error text.
			ServerResponse response = await RequestSender.SendPostPutRequest(
				"/observationssuggestions",
				HttpMethod.Post,
				false,
				jsonString);
			
			if (response.StatusCode != HttpStatusCode.OK)
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrWhiteSpace(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;
			return typedResult;
		}

		/// <summary>
		/// Adds the ias documents async.
		/// </summary>
		/// <returns>The ias documents async.</returns>
		/// <param name="urlList">URL list.</param>
		/// <param name="item">Item.</param>
		public async Task<BaseResult> AddIASDocuments(int reportId, IList<string> urlList, ObservationSuggestion item)
		{
			var typedResult = new BaseResult { StatusCode = HttpStatusCode.OK };

			string jsonString = string.Empty;
			// The body is built by hand as an object with SaveImageUrls as an array of the given
			// URLs, then Status and Comment, in the order of the calls below.
			using (CustomJsonWriter writer = new CustomJsonWriter())
			{
				StringBuilder builder = new StringBuilder();
				writer.StartObject(ref builder);

				writer.WritePropertyName(ref builder, "SaveImageUrls");
				writer.StartArray(ref builder);
				foreach (string url in urlList)
				{
					writer.WriteValue(ref builder, url);
				}
				writer.EndArray(ref builder);
				writer.WritePropertyName(ref builder, "Status");
				// StatusProxy is sent as its integer value.
				writer.WriteValue(ref builder, (int)item.StatusProxy);
				writer.WritePropertyName(ref builder, "Comment");
				writer.WriteValue(ref builder, item.Comment);

				writer.EndObject(ref builder);

				jsonString = builder.ToString();
			}

			// A PUT to the existing report, identified by reportId in the query string.
			ServerResponse response = await RequestSender.SendPostPutRequest(
				"/observationssuggestions" + $"?id={reportId}",
				HttpMethod.Put,
				false,
				jsonString);

			if (response.StatusCode == HttpStatusCode.OK)
			{
				response.StatusCode = HttpStatusCode.OK;
			}
			else
			{
				typedResult.Title = ViewModelBase.StringService.Error;
				if (!string.IsNullOrWhiteSpace(response.Content))
				{
					typedResult.Error = GetResponceValue<ResponseMessage>(response).Message;
				}
				else
				{
					typedResult.Error = ViewModelBase.StringService.UnexpectedError;
				}
			}

			typedResult.StatusCode = response.StatusCode;

			return typedResult;
		}
	}
}
