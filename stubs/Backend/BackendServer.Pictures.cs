// Stand-in for the app's backend (the MobileAPI server), pictures and the submitted photos: PUT /Picture/v2 takes the
// multipart upload the app writes (OnlineDataManager.UploadImageAsync: the JPEG and the JSON part "metadata",
// ImageMetadataWriter's {Type, Ids, Text, Lat, Lon, …, Date}), keeps the image in the state folder and the picture
// under /Picture (with who sent it and when), and answers the list of Picture {Url}; PUT /Picture/v3 (one picture
// without item ids, an improvement suggestion's) is kept alike and answers one Picture {Url}. The project and subproject
// photos (Type 16, 17) are the submitted photos: GET /SubmittedPhotos?&fromDate=&toDate=&projectId=&subProjectId=
// lists them as photo buckets (PhotoBucket: Id, Date, Comment, Project, SubProject, ByUser, Picture), newest first,
// and GET /SubmittedPhotos/{id} answers one.
namespace MidaTo.Backend
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The pictures and the submitted photos.
    /// </summary>
    public partial class BackendServer
    {
        #region Pictures

        private const int ProjectPicture = 16;
        private const int SubProjectPicture = 17;

        /// <summary>
        /// PUT /Picture/v2: keeps the uploaded image with its metadata and answers [{Url}].
        /// </summary>
        [Route("PUT", "/Picture/v2")]
        private JsonNode SavePicture(string path, JsonNode body)
        {
            return new JsonArray(new JsonObject { ["Url"] = KeepPicture(body) });
        }

        /// <summary>
        /// PUT /Picture/v3: keeps the uploaded image (one without item ids) as v2 does and answers {Url}.
        /// </summary>
        [Route("PUT", "/Picture/v3")]
        private JsonNode SaveSinglePicture(string path, JsonNode body)
        {
            return new JsonObject { ["Url"] = KeepPicture(body) };
        }

        /// <summary>
        /// Keeps the uploaded image in the state folder and the picture under /Picture, and answers its address.
        /// </summary>
        private string KeepPicture(JsonNode body)
        {
            var file = CurrentRequest.Value.Form.Files.FirstOrDefault();
            string url = null;
            if (file != null)
            {
                var folder = Path.Combine(Path.GetDirectoryName(stateFile), "pictures");
                Directory.CreateDirectory(folder);
                var name = Guid.NewGuid().ToString("N") + ".jpg";
                using (var stream = File.Create(Path.Combine(folder, name)))
                {
                    file.CopyTo(stream);
                }

                url = Url + "/pictures/" + name;
            }

            var picture = (JsonObject)(body?.DeepClone() ?? new JsonObject());
            picture["Url"] = url;
            picture["ByUser"] = new JsonObject { ["Id"] = RequestUser()["Id"]?.DeepClone(), ["Name"] = RequestUser()["Name"]?.DeepClone() };
            picture["Submitted"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            Keep("/Picture", picture);
            return url;
        }

        /// <summary>
        /// GET /SubmittedPhotos: the project and subproject photos that match the period, project and subproject given.
        /// </summary>
        [Route("GET", "/SubmittedPhotos")]
        private JsonNode GetSubmittedPhotos(string path, JsonNode body)
        {
            var query = CurrentRequest.Value.Query;
            var buckets = PhotoBuckets();
            if (query.ContainsKey("fromDate") && query.ContainsKey("toDate"))
            {
                var from = DateTime.Parse(query["fromDate"].ToString(), CultureInfo.InvariantCulture);
                var to = DateTime.Parse(query["toDate"].ToString(), CultureInfo.InvariantCulture);
                buckets = buckets.Where(b => BucketDate(b) >= from && BucketDate(b) <= to).ToList();
            }

            if (query.ContainsKey("projectId"))
            {
                buckets = buckets.Where(b => b["Project"]?["Id"]?.ToString() == query["projectId"].ToString()).ToList();
            }

            if (query.ContainsKey("subProjectId"))
            {
                buckets = buckets.Where(b => b["SubProject"]?["Id"]?.ToString() == query["subProjectId"].ToString()).ToList();
            }

            return new JsonArray(buckets.OrderByDescending(BucketDate).ThenByDescending(IdOf).ToArray());
        }

        /// <summary>
        /// GET /SubmittedPhotos/{id}: one photo bucket.
        /// </summary>
        [Route("GET", "/SubmittedPhotos/*")]
        private JsonNode GetSubmittedPhoto(string path, JsonNode body)
        {
            var id = int.Parse(path.TrimEnd('/').Split('/').Last(), CultureInfo.InvariantCulture);
            return PhotoBuckets().FirstOrDefault(b => IdOf(b) == id);
        }

        /// <summary>
        /// The kept project and subproject pictures as photo buckets; a subproject photo names the subproject (its id
        /// is the one sent) and that subproject's project.
        /// </summary>
        private System.Collections.Generic.List<JsonObject> PhotoBuckets()
        {
            var list = new System.Collections.Generic.List<JsonObject>();
            foreach (var picture in (Stored("/Picture") ?? new JsonArray()).OfType<JsonObject>())
            {
                var type = picture["Type"]?.GetValue<int>() ?? -1;
                if (type != ProjectPicture && type != SubProjectPicture)
                {
                    continue;
                }

                var itemId = (picture["Ids"] as JsonArray)?.FirstOrDefault()?.GetValue<int>() ?? 0;
                var subProject = type == SubProjectPicture ? SubProjects().FirstOrDefault(s => IdOf(s) == itemId) : null;
                var projectId = subProject != null ? subProject["ProjectId"].GetValue<int>() : itemId;
                var project = Projects().OfType<JsonObject>().FirstOrDefault(p => IdOf(p) == projectId);
                list.Add(new JsonObject
                {
                    ["Id"] = IdOf(picture),
                    ["Date"] = picture["Submitted"]?.DeepClone(),
                    ["Comment"] = picture["Text"]?.DeepClone(),
                    ["Project"] = project == null ? null : new JsonObject { ["Id"] = projectId, ["Name"] = project["Name"]?.DeepClone(), ["Number"] = project["Number"]?.DeepClone() },
                    ["SubProject"] = subProject?.DeepClone(),
                    ["ByUser"] = picture["ByUser"]?.DeepClone(),
                    ["RoadReference"] = picture["RoadReference"]?.DeepClone(),
                    ["Picture"] = new JsonObject { ["Url"] = picture["Url"]?.DeepClone() },
                });
            }

            return list;
        }

        private static DateTime BucketDate(JsonObject bucket)
        {
            return DateTime.Parse(bucket["Date"].ToString(), CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
