// Stand-in for the app's backend (the MobileAPI server), signatures: PUT /Signature/v2 takes the multipart upload the
// app writes (OnlineDataManager.UploadSignatureAsync: the image file and the JSON part "metadata", SignatureWriter's
// {Type, Ids, Name, Email, DocumentVersion}), keeps the image in the state folder and one signature for each id it
// names, and answers the list of Signature kept; GET /Signature/{id}?type answers the one kept for that item.
namespace MidaTo.Backend
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The signatures of registrations.
    /// </summary>
    public partial class BackendServer
    {
        #region Signatures

        /// <summary>
        /// Keeps an uploaded signature for each item id of its metadata and answers them.
        /// </summary>
        [Route("PUT", "/Signature/v2")]
        private JsonNode SaveSignature(string path, JsonNode body)
        {
            var file = CurrentRequest.Value.Form.Files.FirstOrDefault();
            string url = null;
            if (file != null)
            {
                var folder = Path.Combine(Path.GetDirectoryName(stateFile), "signatures");
                Directory.CreateDirectory(folder);
                var name = Guid.NewGuid().ToString("N") + ".png";
                using (var stream = File.Create(Path.Combine(folder, name)))
                {
                    file.CopyTo(stream);
                }

                url = Url + "/signatures/" + name;
            }

            var kept = new JsonArray();
            foreach (var id in (body?["Ids"] as JsonArray ?? new JsonArray()).Select(i => i.GetValue<int>()))
            {
                var signature = new JsonObject
                {
                    ["ItemId"] = id,
                    ["Type"] = body["Type"]?.DeepClone(),
                    ["Name"] = body["Name"]?.DeepClone(),
                    ["Email"] = body["Email"]?.DeepClone(),
                    ["Url"] = url,
                    ["SignatureDate"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"),
                };
                kept.Add(Keep("/Signature", signature)?.DeepClone());
            }

            return kept;
        }

        /// <summary>
        /// GET /Signature/{id}?type: the signature kept for the item of that id and type, or null.
        /// </summary>
        [Route("GET", "/Signature/*")]
        private JsonNode GetSignature(string path, JsonNode body)
        {
            var id = int.TryParse(path.Split('/').Last(), out var i) ? i : 0;
            var type = CurrentRequest.Value.Query["type"].ToString();
            return (Stored("/Signature") ?? new JsonArray()).OfType<JsonObject>()
                .LastOrDefault(s => s["ItemId"]?.GetValue<int>() == id && s["Type"]?.ToString() == type);
        }

        #endregion
    }
}
