/*
 * Moves geofence data between a remote service and a local SQLite store, and sends
 * monitoring-state requests to the server. Each online call goes through GeoOnlineDataService and
 * is wrapped in a result object that carries the HTTP status and an error string. On a 401 the
 * manager calls RefreshToken and, if that returns 200, repeats the same call and returns the
 * repeated call's result. GetStoredGeofencesAsync and ProccessUserDefaultsGeofences both replace
 * the stored geofences: the first uses a fresh download and the second uses JSON held in
 * GeopositioningSettings. Local reads and writes convert between Geofence and GeofenceDTO through
 * GeoDBService.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MidaTo.Geopositioning.Models;
using MidaTo.Geopositioning.Services;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Results;
using SQLite;

namespace MidaTo.Geopositioning.Managers
{
    public class GeoDataManager
    {
        /// <summary>
        /// Shared by the Instance getter, the Instance setter and the public constructor; the last
        /// of these to assign it decides what Instance returns.
        /// </summary>
        private static GeoDataManager instance;
        private readonly GeoDBService dbService;
        private readonly GeoOnlineDataService onlineDataService;

        /// <summary>
        /// On first use the getter builds an instance with the private constructor, which gives
        /// GeoDBService a null connection.
        /// </summary>
        public static GeoDataManager Instance { 
            get
            {
                if(instance == null)
                {
                    instance = new GeoDataManager();
                }

                return instance;
            }

            set
            {
                instance = value;
            }
        }

        private GeoDataManager()
        {
            dbService = new GeoDBService(null);
            onlineDataService = new GeoOnlineDataService();
        }

        /// <summary>
        /// Registers itself as the shared instance, so later Instance reads return this
        /// connection-backed manager.
        /// </summary>
        public GeoDataManager(SQLiteConnection connection)
        {
            dbService = new GeoDBService(connection);
            onlineDataService = new GeoOnlineDataService();
            instance = this;
        }

        /// <summary>
        /// On a 200 with a non-null list, the local store is cleared first. A non-empty list is
        /// then inserted and read back from the database, so the result holds the values as stored.
        /// An empty list leaves the store empty, and the result keeps that empty list. Any other
        /// outcome leaves local data untouched.
        /// </summary>
        public async Task<GeofencesResult> GetStoredGeofencesAsync()
        {
            GeofencesResult result = await GetGeofencesAsync();

            //update local database
            if (result != null && result.StatusCode == System.Net.HttpStatusCode.OK && result.Geofences != null)
            {
                DeleteAllGeofences();
                
                if(result.Geofences.Count > 0)
                {
                    AddGeofenceAll(result.Geofences);
                    result.Geofences = GetAllGeofences();
                }
            }
            return result;
        }


        /// <summary>
        /// Returns an empty list, never null, when the database yields null or no rows.
        /// </summary>
        public List<Geofence> GetAllGeofences()
        {
            IEnumerable<GeofenceDTO> geofencesDto = dbService.GetGeofences();
            List<Geofence> geofences = new List<Geofence>();
            if (geofencesDto != null && geofencesDto.Any())
            {
                foreach (var item in geofencesDto)
                {
                    geofences.Add(new Geofence(item));
                }
            }
            return geofences;
        }

        /// <summary>
        /// Returns null when no stored geofence has that id.
        /// </summary>
        public Geofence GetGeofenceByGeofenceId(int geofenceId)
        {
            GeofenceDTO geofenceDto = dbService.FindGeofence(g => g.GeofenceId == geofenceId);
            if(geofenceDto == null)
            {
                return null;
            }
            return new Geofence(geofenceDto);
        }

        /// <summary>
        /// Returns the stored DTOs as they are, without converting them to Geofence.
        /// </summary>
        public IEnumerable<GeofenceDTO> GetGeofencesByParent(int parentId)
        {
            return dbService.GetGeofences(g => g.ParentId == parentId);
        }

        /// <summary>
        /// Does work only while IsUpdatedGeofences is set. The flag is cleared afterwards even when
        /// no JSON was stored, so an empty value consumes the update without touching the database.
        /// </summary>
        public void ProccessUserDefaultsGeofences()
        {
            List<Geofence> fences = new List<Geofence>();

            if (GeopositioningSettings.Instance.IsUpdatedGeofences)
            {
                var geofencesStr = GeopositioningSettings.Instance.TemporaryStoredGeofences;
                if (!string.IsNullOrEmpty(geofencesStr))
                {
                    // The getter returns an empty string rather than null when nothing is stored,
                    // so the check above treats an empty value as nothing stored.
                    fences = JsonConvert.DeserializeObject<List<Geofence>>(geofencesStr);
                    // The clear runs before the insert, so JSON holding an empty array leaves the
                    // store empty.
                    DeleteAllGeofences();

                    if (fences.Count > 0)
                    {
                        AddGeofenceAll(fences);
                    }
                }
                GeopositioningSettings.Instance.IsUpdatedGeofences = false;
            }
        }

        /// <summary>
        /// Inserts each fence as a new row. GetStoredGeofencesAsync and
        /// ProccessUserDefaultsGeofences clear the store before calling this.
        /// </summary>
        public void AddGeofenceAll(IEnumerable<Geofence> fences)
        {
            foreach (var fence in fences)
            {
                dbService.Insert(new GeofenceDTO(fence));
            }
        }

        public void AddOrUpdateGeofence(Geofence fence)
        {
            dbService.InsertOrUpdate(new GeofenceDTO(fence));
        }

        /// <summary>
        /// Makes one InsertOrUpdate call per fence, in enumeration order.
        /// </summary>
        public void AddOrUpdateGeofenceAll(IEnumerable<Geofence> fences)
        {
            foreach (var fence in fences)
            {
                dbService.InsertOrUpdate(new GeofenceDTO(fence));
            }
        }

        /// <summary>
        /// A null fence is ignored.
        /// </summary>
        public void DeleteGeofence(Geofence fence)
        {
            if(fence != null)
            {
                dbService.Delete(new GeofenceDTO(fence));
            }
            
        }

        public void DeleteGeofenceByParentId(int parentId)
        {
            dbService.Delete(g => g.ParentId == parentId);
        }

        public void DeleteAllGeofences()
        {
            dbService.ClearAllGeofences();
        }
        /// <summary>
        /// 200 fills Geofences from the response body. On 401, a successful refresh replaces this
        /// result with a fresh recursive call, and a failed refresh copies the refresh status and
        /// error. Any other status keeps that status and sets Error to "NoInternet". For example, a
        /// 500 gives StatusCode 500, Error "NoInternet" and null Geofences.
        /// </summary>
        public async Task<GeofencesResult> GetGeofencesAsync()
        {
            GeofencesResult fencesResult = new GeofencesResult();
            HttpResponseMessage resultObject = await onlineDataService.GetGeofencesAsync();
            fencesResult.StatusCode = resultObject.StatusCode;

            if (resultObject.StatusCode == System.Net.HttpStatusCode.OK)
            {
                fencesResult.Geofences = await GetResponseValue<List<Geofence>>(resultObject);
            }
            else if (resultObject.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                var refreshResult = await RefreshToken();
                if (refreshResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    fencesResult = await GetGeofencesAsync();
                }
                else
                {
                    fencesResult.StatusCode = refreshResult.StatusCode;
                    fencesResult.Error = refreshResult.Error;
                }
            }
            else 
            {
                fencesResult.Error = "NoInternet";
            }

            return fencesResult;
        }

        /// <summary>
        /// No body is read on success. When the refresh fails, the TokenObject from RefreshToken is
        /// itself returned as the BaseResult, so its status and error reach the caller.
        /// </summary>
        public async Task<BaseResult> SwitchMonitoringState(MonitoringInput input)
        {
            BaseResult result = new BaseResult();

            HttpResponseMessage response = await onlineDataService.PutMonitoringState(input);

            result.StatusCode = response.StatusCode;

            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                var refreshResult = await RefreshToken();
                if (refreshResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    result = await SwitchMonitoringState(input);
                }
                else
                {
                    return refreshResult;
                }
            }
            else if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                result.Error = "NoInternet";
            }

            return result;
        }

        /// <summary>
        /// On 200 the caller's own input object is changed: its State is set from the boolean in
        /// the response, and it becomes MonitoredObject. A status other than 200 or 401 is passed
        /// back with no Error set.
        /// </summary>
        public async Task<CheckStateResult> CheckState(MonitoringInput input)
        {
            CheckStateResult checkResult = new CheckStateResult();

            HttpResponseMessage resultObject = await onlineDataService.GetCheckInState(input);
            checkResult.StatusCode = resultObject.StatusCode;

            if (resultObject.StatusCode == System.Net.HttpStatusCode.OK)
            {
                checkResult.MonitoredObject = input;
                checkResult.MonitoredObject.State = await GetResponseValue<bool>(resultObject);
            }
            else if (resultObject.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                var refreshResult = await RefreshToken();
                if (refreshResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    checkResult = await CheckState(input);
                }
                else
                {
                    checkResult.StatusCode = refreshResult.StatusCode;
                    checkResult.Error = refreshResult.Error;
                }
            }
            return checkResult;
        }

        /// <summary>
        /// A 401 from the refresh call maps to "UnexpectedError", and any other non-200 status maps
        /// to "NoInternet".
        /// </summary>
        private async Task<TokenObject> RefreshToken()
        {
            TokenObject tokenResult = new TokenObject();
            HttpResponseMessage response = await onlineDataService.RefreshToken();
            tokenResult.StatusCode = response.StatusCode;

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The deserialized object replaces the one whose StatusCode was set above, so the
                // response status is set on it again.
                tokenResult = await GetResponseValue<TokenObject>(response) ?? new TokenObject();
                tokenResult.StatusCode = response.StatusCode;
                // The saved token is only overwritten when the response carried one.
                if (tokenResult?.Token != null)
                {
                    GeopositioningSettings.Instance.Token = tokenResult.Token;
                }
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                tokenResult.Error = "UnexpectedError";
            }else{
                tokenResult.Error = "NoInternet";
            }
            return tokenResult;
        }

        /// <summary>
        /// A null response gives default(T): null for reference types and false for bool. The
        /// invariant culture keeps culture-dependent conversions from following the device locale.
        /// </summary>
        private async Task<T> GetResponseValue<T>(HttpResponseMessage response)
        {
            T value = default(T);
            if (response != null)
            {  
                value = JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync(),
                        new JsonSerializerSettings 
                        {
                            Culture = CultureInfo.InvariantCulture
                        });
            }            
            return value;
        }
    }
}
