/*
 * Sends two kinds of multipart POST requests to an analytics host chosen by the current server
 * stack. One uploads a zip file. The other sends per-app config files, settings and hardware data,
 * then parses a multipart reply into per-app optimization results. Both calls run inside one
 * shared Polly policy that retries only HttpRequestException. Status codes the code treats as
 * final are therefore returned without throwing, while other failures are logged and rethrown so
 * the policy retries them. Reply parts are matched back to input apps by a "<metadataId>_" prefix
 * on part names and filenames, then collected per app and awaited together.
 */
using IXVEVO.Omen.Background.SystemOptimizerBg;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Background.Models;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using HttpMultipartParser;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;
using Polly.Retry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    public class OmenAnalyticsWebService : IOmenAnalyticsWebService
    {
        /// <summary>
        /// Hosts picked by GetUri from the store's current stack; any stack other than Dev, Staging
        /// or Production falls back to the staging host.
        /// </summary>
        private const string HOST_DEV = "dev.analytics-service.example";
        private const string HOST_STG = "staging.analytics-service.example";
        private const string HOST_PROD = "www.analytics-service.example";
        /// <summary>
        /// Number of retries after the first attempt, so each call makes at most three attempts in
        /// total.
        /// </summary>
        private const int RETRY_COUNT = 2;

        /// <summary>
        /// Part names shared by request and reply: "failed" is the reply parameter listing apps the
        /// service could not handle, and "file" names both the uploaded zip part and the optimized
        /// config file parts in the reply.
        /// </summary>
        private const string RECOMMEND_RES_PART_FAILED = "failed";
        private const string RECOMMEND_RES_PART_FILE = "file";

        private readonly HttpClient _httpClient;
        private readonly IFileService _fileService;
        private readonly IJsonSerializer _jsonSerializer;
        private readonly ISystemInfoProvider _systemInfoProvider;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Built once in the constructor from the stack current at that moment; later stack changes
        /// alter the host GetUri picks but not this ID.
        /// </summary>
        private readonly SecureString _secureClientId;
        /// <summary>
        /// Polly contexts whose operation keys label the retry log lines; each one is reused by
        /// every call of its method.
        /// </summary>
        private readonly Context _contextAnalyticsUploadConfig = new Context("AnalyticsUploadConfigAsync");
        private readonly Context _contextAnalyticsRecommend = new Context("RecommendAsync");
        /// <summary>
        /// A field initializer runs before the constructor body, so GetClientId can already read
        /// the stack during construction.
        /// </summary>
        private readonly OCCCommonStore _store = new OCCCommonStore();

        private readonly AsyncRetryPolicy _retryPolicy;

        /// <summary>
        /// The client ID is resolved here, and the retry policy is built once and shared by both
        /// public methods.
        /// </summary>
        internal OmenAnalyticsWebService(HttpClient httpClient,
                                         IFileService fileService,
                                         IJsonSerializer jsonSerializer,
                                         ISystemInfoProvider systemInfoProvider,
                                         IAnalyticsService analyticsService)
        {
            _fileService = fileService;
            _httpClient = httpClient;
            _jsonSerializer = jsonSerializer;
            _systemInfoProvider = systemInfoProvider;
            _analyticsService = analyticsService;

            _secureClientId = GetClientId();

            // Only HttpRequestException triggers a retry. Waits are 2^retry seconds: 2 s before
            // the second attempt and 4 s before the third. Cancellation and other exceptions pass
            // straight through, and the onRetry callback only logs.
            _retryPolicy = Policy.Handle<HttpRequestException>().WaitAndRetryAsync
            (
                RETRY_COUNT,
                retry => TimeSpan.FromSeconds(Math.Pow(2, retry)),
                (_, timeSpan, retryCount, context) =>
                    OMENEventSource.Log.Info($"{nameof(OmenAnalyticsWebService)} retry {retryCount} " +
                                             $"for {nameof(context.OperationKey)} '{context.OperationKey}', " +
                                             $"{nameof(context.CorrelationId)} '{context.CorrelationId}'")
            );
        }

        /// <summary>
        /// Posts the zip at zipFilePath to the config route and returns the final status code;
        /// codes treated as final are returned rather than thrown.
        /// </summary>
        public async Task<HttpStatusCode> AnalyticsUploadConfigAsync(string zipFilePath, CancellationToken cancellationToken = default)
        {
            // Fails fast, before the file is opened or the retry policy is entered.
            cancellationToken.ThrowIfCancellationRequested();

            // Runs once per attempt, so the form, request and file stream are rebuilt each time;
            // an HttpRequestMessage cannot be sent twice by HttpClient.
            async Task<HttpStatusCode> action(Context _, CancellationToken ct)
            {
                OMENEventSource.Log.Info($"FileUploader.SendRequestAsync: Uploading file '{zipFilePath}'...");

                try
                {
                    using MultipartFormDataContent form = new MultipartFormDataContent();
                    using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, GetUri("/api/analytics/data/config"))
                    {
                        Content = form
                    };
                    AddClientIdHeader(request);

                    using Stream stream = _fileService.OpenFile(zipFilePath);
                    using StreamContent streamContent = new StreamContent(stream);

                    // The zip is sent under the "file" part name with only its bare file name,
                    // without the directory.
                    form.Add(streamContent, RECOMMEND_RES_PART_FILE, System.IO.Path.GetFileName(zipFilePath));

                    using HttpResponseMessage response = await _httpClient.SendAsync(request, ct).ConfigureAwait(false);
                    OMENEventSource.Log.Info($"FileUploader.SendRequestAsync: response: {response.StatusCode}");

                    // 400, 404 and any 5xx are treated as final. The code is returned to the
                    // caller without an exception, so the policy does not retry them.
                    if (response.StatusCode == HttpStatusCode.BadRequest ||
                        response.StatusCode == HttpStatusCode.NotFound ||
                        (int)response.StatusCode >= 500)
                    {
                        OMENEventSource.Log.Info($"FileUploader.SendRequestAsync: {response.StatusCode} response, No Retry");
                        return response.StatusCode;
                    }

                    // Any other non-success code, for example 401 or 429, throws
                    // HttpRequestException here, which the policy catches and retries.
                    response.EnsureSuccessStatusCode();

                    return response.StatusCode;
                }
                catch (HttpRequestException httpRequestException)
                {
                    // Rethrown after logging so the policy sees it; after the last retry it
                    // reaches the caller.
                    OMENEventSource.Log.Error(httpRequestException, $"FileUploader.SendRequestAsync: received error response");
                    throw;
                }
            }

            // continueOnCapturedContext is false, in line with the ConfigureAwait(false) calls
            // inside the action.
            return await _retryPolicy.ExecuteAsync(action, _contextAnalyticsUploadConfig, cancellationToken, false);
        }

        /// <summary>
        /// Returns one OptimizeAppInfo per input app, or an empty list when the service answers
        /// with a code treated as final.
        /// </summary>
        public async Task<IReadOnlyList<OptimizeAppInfo>> RecommendAsync(OmenAnalyticsRecommendInput input, CancellationToken cancellationToken = default)
        {
            // Fails fast, before any request is built.
            cancellationToken.ThrowIfCancellationRequested();

            async Task<IReadOnlyList<OptimizeAppInfo>> action(Context _, CancellationToken ct)
            {
                OMENEventSource.Log.Info("FileUploader.RecommendAsync: Getting recommended configs...");

                async Task<IReadOnlyList<OptimizeAppInfo>> RequestAndGetResponseAsync(CancellationToken cancellationToken)
                {
                    HttpResponseMessage response;
                    // The request and its form content are disposed as soon as it is sent, before
                    // the body is read; the response itself is disposed only after its parts are
                    // parsed.
                    using (HttpRequestMessage request = CreateRequest())
                    {
                        response = await _httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
                        OMENEventSource.Log.Info($"FileUploader.{nameof(RecommendAsync)}: response: {response.StatusCode}");
                    }

                    using (response)
                    {
                        // 400, 401, 404 and 5xx end the call with an empty list instead of an
                        // exception, so they are not retried; the response body is logged for
                        // diagnosis.
                        if (response.StatusCode == HttpStatusCode.BadRequest ||
                            response.StatusCode == HttpStatusCode.Unauthorized ||
                            response.StatusCode == HttpStatusCode.NotFound ||
                            (int)response.StatusCode >= 500)
                        {
                            OMENEventSource.Log.Info($"FileUploader.{nameof(RecommendAsync)}: {response.StatusCode} response, not retrying. " +
                                                     await response.Content.ReadAsStringAsync());
                            return Array.Empty<OptimizeAppInfo>();
                        }

                        // Other non-success codes throw HttpRequestException and are retried by
                        // the policy.
                        response.EnsureSuccessStatusCode();

                        return await GetAppInfos(response).ConfigureAwait(false);
                    }
                }

                try
                {
                    return await RequestAndGetResponseAsync(ct).ConfigureAwait(false);
                }
                catch (HttpRequestException httpRequestException)
                {
                    // Only HttpRequestException is logged here; other exceptions from parsing
                    // propagate unlogged and are not retried.
                    OMENEventSource.Log.Error(httpRequestException, $"FileUploader.RecommendAsync: error response or response could not be parsed");
                    throw;
                }
            }

            return await _retryPolicy.ExecuteAsync(action, _contextAnalyticsRecommend, cancellationToken, false);

            // Builds the multipart body: one "files" part per successfully read config file, then
            // booster, performance, hardware and additional-info JSON parameters. Form and request
            // are returned undisposed; the caller's using disposes the request, and with it the
            // content.
            HttpRequestMessage CreateRequest()
            {
                MultipartFormDataContent form = new MultipartFormDataContent();
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, GetUri("/api/analytics/data/recommend"))
                {
                    Content = form
                };
                StringBuilder multipartFormDataDescription = new StringBuilder("Multipart request parts:\n");
                AddClientIdHeader(request);

                // Config files
                for (int i = 0; i < input.AppConfigFileReadResults.Count; i++)
                {
                    // AppConfigFileReadResults runs in step with Apps, so entry i holds the read
                    // results for Apps[i]. Failed reads are skipped. Filenames get the app's
                    // MetadataId prefix: app "abc" with template "dir/settings.ini" yields
                    // "abc_settings.ini", which the reply echoes back.
                    foreach (AppConfigFileReadResult cfg in input.AppConfigFileReadResults[i])
                    {
                        if (cfg.Success is AppConfigFileReadSuccess success)
                        {
                            StringContent fileContent = new StringContent(success.Contents);
                            string filename = $"{input.Apps[i].MetadataId}_{System.IO.Path.GetFileName(success.PathTemplate)}";
                            form.Add(fileContent, "files", filename);
                            multipartFormDataDescription.AppendLine($"'{"files"}' file with filename '{filename}' and {success.Contents.Length}-char contents");
                        }
                    }
                }

                // Settings objects go through the injected serializer and are sent as plain string
                // parameters.
                var boosterSettingsJson = ToJsonString(input.BoosterSettingsData);
                form.Add(new StringContent(boosterSettingsJson), "boosterSettings");
                multipartFormDataDescription.AppendLine($"'boosterSettings' parameter: {boosterSettingsJson}");
                var performanceSettingsJson = ToJsonString(input.PerformanceControlData);
                form.Add(new StringContent(performanceSettingsJson), "pcModuleSettings");
                multipartFormDataDescription.AppendLine($"'pcModuleSettings' parameter: {performanceSettingsJson}");

                // Hardware info
                string computerInfoJson = ToJsonString(new
                {
                    input.ComputerInfo,
                    input.PowerInfo,
                    input.CpuInfos,
                    input.GpuInfos,
                    input.RamInfo,
                    input.DisplayInfos,
                    input.StorageInfos
                });
                // The hardware members are wrapped in one anonymous object, so the service gets a
                // single JSON document whose property names come from the input member names.
                form.Add(new StringContent(computerInfoJson), "hardwareInfo");
                multipartFormDataDescription.AppendLine($"'hardwareInfo' parameter: {computerInfoJson}");

                // Additional info
                string additionalInfoJson = ToJsonString(new
                {
                    userId = HashUtilities.GetSHA256Hash(_analyticsService.GetAgentClientID()),
                    omenVersion = _systemInfoProvider.GetCurrentVersion()
                });
                // The additionalInfo JSON carries a SHA-256 hash of the agent client ID rather
                // than the ID itself, plus the current version.
                form.Add(new StringContent(additionalInfoJson), "additionalInfo");
                multipartFormDataDescription.AppendLine($"'additionalInfo' parameter: {additionalInfoJson}");

                // The description holds the full JSON parameters, but config file contents only by
                // their length.
                this.LogInfo(multipartFormDataDescription.ToString());

                return request;
            }

            // Creates one result per input app keyed by MetadataId; ToDictionary throws on
            // duplicate IDs. It then parses the reply, routes parameters and then files to their
            // apps, and awaits every app's result. Apps without matching parts still appear with
            // defaults: -1 predictions, empty settings, no config files. All results share one
            // timestamp taken before parsing.
            async Task<IReadOnlyList<OptimizeAppInfo>> GetAppInfos(HttpResponseMessage response)
            {
                DateTime utcNow = DateTime.UtcNow;
                Dictionary<string, RecommendAppResult> appResults = input.Apps.ToDictionary(app => app.MetadataId, app => new RecommendAppResult(app));

                HttpMultipartParser.MultipartFormDataParser formData = await HttpMultipartParser.MultipartFormDataParser
                    .ParseAsync(await response.Content.ReadAsStreamAsync().ConfigureAwait(false)).ConfigureAwait(false);

                // Parameters are handled before files, so a "failed" parameter has already marked
                // its apps before their file parts are seen. Parameter parts that arrived before
                // "failed" are still stored, but GetOptimizeAppInfoAsync ignores them once
                // HasError is set.
                formData.Parameters.ForEach(x => GetAppParam(x, appResults));
                formData.Files.ForEach(x => GetAppFile(x, appResults));

                return await Task.WhenAll(appResults.Select(kv => kv.Value.GetOptimizeAppInfoAsync(utcNow))).ConfigureAwait(false);
            }

            // Part names are split at the first underscore into app ID and kind, so
            // "abc_predictions" gives "abc" and "predictions". An ID that itself contains an
            // underscore is cut inside it and is then not found.
            void GetAppParam(HttpMultipartParser.ParameterPart parameterPart, IReadOnlyDictionary<string, RecommendAppResult> appResults)
            {
                if (parameterPart.Name == RECOMMEND_RES_PART_FAILED)
                {
                    ParseFailed(parameterPart, appResults);
                    return;
                }

                string[] splitName = parameterPart.Name.Split(new[] { '_' }, 2);
                if (splitName.Length < 2)
                {
                    this.LogWarn($"Skipping unknown multipart response parameter named '{parameterPart.Name}'...");
                    return;
                }

                string appMetadataId = splitName[0];
                // Looks the ID up in Apps instead of the dictionary, so an unknown ID is logged
                // and skipped rather than throwing KeyNotFoundException.
                int appIndex = IndexOf(input.Apps, app => app.MetadataId == appMetadataId);
                if (appIndex == -1)
                {
                    this.LogWarn($"Skipping multipart response parameter named '{parameterPart.Name}' for unknown appMetadataId '{appMetadataId}'");
                    return;
                }

                App app = input.Apps[appIndex];
                if (appResults[app.MetadataId].HasError)
                {
                    this.LogWarn($"Skipping multipart response parameter named '{parameterPart.Name}' because appMetadataId '{appMetadataId}' was present in the '{RECOMMEND_RES_PART_FAILED}' part.");
                    return;
                }

                // Booster and performance settings are kept as raw strings. Wrapping them in
                // completed tasks lets every kind be awaited the same way.
                if (splitName[1] == "booster-settings")
                {
                    appResults[appMetadataId].BoosterSettingsTask = Task.FromResult(parameterPart.Data);
                    return;
                }

                if(splitName[1] == "performance-settings")
                {
                    appResults[appMetadataId].PerformanceSettingsTask = Task.FromResult(parameterPart.Data);
                    return;
                }

                if (splitName[1] == "rec-settings")
                {
                    appResults[appMetadataId].RecommendedSettingsTask = ParseRecommendedSettings(app, parameterPart);
                    return;
                }

                if (splitName[1] == "predictions")
                {
                    appResults[appMetadataId].PredictionsTask = ParsePredictions(app, parameterPart);
                    return;
                }

                this.LogWarn($"Skipping unknown multipart response part for appMetadataId '{appMetadataId}' named '{parameterPart.Name}'...");
            }

            // Only parts named "file" are accepted, and the filename must be
            // "<appMetadataId>_<configFileName>", for example "abc_settings.ini". Each match adds
            // one task to the app's list, so an app may receive several files.
            void GetAppFile(HttpMultipartParser.FilePart filePart, IReadOnlyDictionary<string, RecommendAppResult> appResults)
            {
                if (filePart.Name != RECOMMEND_RES_PART_FILE)
                {
                    this.LogWarn($"Skipping unknown multipart response file named '{filePart.Name}'...");
                    return;
                }

                string[] splitFileName = filePart.FileName.Split(new[] { '_' }, 2);
                if (splitFileName.Length < 2)
                {
                    this.LogWarn($"Skipping multipart response 'file' part with invalid filename. Must be in format '<appMetadataId>_<configFileName>' but was '{filePart.FileName}'");
                    return;
                }

                string appMetadataId = splitFileName[0];
                string configFileName = splitFileName[1];
                int appIndex = IndexOf(input.Apps, app => app.MetadataId == appMetadataId);
                if (appIndex == -1)
                {
                    this.LogWarn($"Skipping multipart response parameter with filename '{filePart.FileName}' due to unknown appMetadataId '{appMetadataId}'");
                    return;
                }

                App app = input.Apps[appIndex];
                if (appResults[app.MetadataId].HasError)
                {
                    this.LogWarn($"Skipping multipart response 'file' part with filename '{filePart.FileName}' because appMetadataId '{appMetadataId}' was present in the '{RECOMMEND_RES_PART_FAILED}' part.");
                    return;
                }

                appResults[appMetadataId].ConfigFileTasks.Add(ParseOptimizedConfigFile(appIndex, configFileName, filePart));
            }

            // Expects a JSON array of objects with MetadataId, Status and Message; each known ID
            // sets HasError on its app. If the JSON cannot be parsed, a warning is logged and no
            // app is marked, so their other parts are used normally.
            void ParseFailed(HttpMultipartParser.ParameterPart failedPart, IReadOnlyDictionary<string, RecommendAppResult> appResults)
            {
                // Parse return object into a list of anonymous objects for failed applications
                try
                {
                    var failureObjects = JsonConvert.DeserializeAnonymousType(failedPart.Data, new[] { new { MetadataId = "", Status = "", Message = "" } });
                    Array.ForEach(failureObjects, failedObj =>
                    {
                        this.LogWarn($"Received multipart '{RECOMMEND_RES_PART_FAILED}' parameter for MetadataId '{failedObj.MetadataId}' (Status '{failedObj.Status}'): {failedObj.Message}");
                        int failedAppIndex = IndexOf(input.Apps, x => x.MetadataId == failedObj.MetadataId);
                        if (failedAppIndex == -1)
                        {
                            this.LogWarn($"Unknown app metadata ID '{failedObj.MetadataId}' in '{RECOMMEND_RES_PART_FAILED}' part of multipart response. Skipping...");
                            return;
                        }
                        appResults[input.Apps[failedAppIndex].MetadataId].HasError = true;
                    });
                }
                catch (Exception exception)
                {
                    this.LogWarn($"Failed to parse '{RECOMMEND_RES_PART_FAILED}' details from multipart response: {exception}");
                }
            }

            // Matches the reply filename against the file name of each successfully read config's
            // PathTemplate for that app, and pairs the new contents with that original read
            // result. It returns null when nothing matches or reading fails;
            // GetOptimizeAppInfoAsync drops those nulls.
            async Task<OptimizeConfigFileInfo> ParseOptimizedConfigFile(int appIndex, string configFileName, HttpMultipartParser.FilePart filePart)
            {
                try
                {
                    App app = input.Apps[appIndex];
                    IReadOnlyList<AppConfigFileReadResult> appConfigFileReadResults = input.AppConfigFileReadResults[appIndex];

                    // IndexOf throws if two read configs of the app share a file name; the catch
                    // below turns that into a null result.
                    int cfgIndex = IndexOf(appConfigFileReadResults, cfg => cfg.Success != null && System.IO.Path.GetFileName(cfg.Success.PathTemplate) == configFileName);
                    if (cfgIndex == -1)
                    {
                        this.LogWarn($"Received multipart response 'file' part for unknown configFileName '{configFileName}' for app '{app.MetadataId}' ('{app.FriendlyName}')");
                        return null;
                    }

                    using (StreamReader streamReader = new StreamReader(filePart.Data))
                    {
                        string contents = await streamReader.ReadToEndAsync().ConfigureAwait(false);
                        return new OptimizeConfigFileInfo(appConfigFileReadResults[cfgIndex], contents);
                    }
                }
                catch (Exception exception)
                {
                    this.LogWarn($"Failed to read config file contents from multipart response '{RECOMMEND_RES_PART_FILE}' part with filename '{filePart.FileName}': {exception}");
                    return null;
                }
            }

            Task ParseRecommendedSettings(App app, HttpMultipartParser.ParameterPart recommendedSettingsPart)
            {
                try
                {
                    string data = recommendedSettingsPart.Data;
                    return Task.CompletedTask;
                }
                catch (Exception exception)
                {
                    this.LogWarn($"Failed to get recommended settings for app '{app.MetadataId}' ('{app.FriendlyName}'): {exception}");
                    return Task.CompletedTask;
                }
            }

            // Reads the integer "optimizedPredictedFps" from the JSON. A missing or null property
            // gives -1, and parse or conversion errors are logged and also give -1, matching the
            // default in RecommendAppResult.
            Task<int> ParsePredictions(App app, HttpMultipartParser.ParameterPart predictionsPart)
            {
                try
                {
                    JObject json = JObject.Parse(predictionsPart.Data);
                    int se = json["optimizedPredictedFps"]?.ToObject<int>() ?? -1;
                    return Task.FromResult(se);
                }
                catch (Exception exception)
                {
                    this.LogWarn($"Failed to get target FPS for app '{app.MetadataId}' ('{app.FriendlyName}'): {exception}");
                    return Task.FromResult(-1);
                }
            }
        }

        /// <summary>
        /// Reads the stack on every call, so requests follow stack changes, and builds an HTTPS URI
        /// from host plus route.
        /// </summary>
        private Uri GetUri(string route)
        {
            string host = _store.CurrentStack switch
            {
                ServerStack.Dev => HOST_DEV,
                ServerStack.Staging => HOST_STG,
                ServerStack.Production => HOST_PROD,
                _ => HOST_STG
            };

            return new Uri("https://" + host + route);
        }

        /// <summary>
        /// Picks the secret parts for the current stack, where any stack other than Dev or Staging
        /// takes the third set, and passes them to CryptUtil.GetSecret to get the SecureString.
        /// </summary>
        private SecureString GetClientId()
        {
            List<string> crypticValues = _store.CurrentStack switch
            {
                ServerStack.Dev => new List<string>
                {
                    "<dev-client-id-part-1>",
                    "<dev-client-id-part-2>"
                },
                ServerStack.Staging => new List<string>
                {
                    "<staging-client-id-part-1>",
                    "<staging-client-id-part-2>"
                },
                _ => new List<string>
                {
                    "<prod-client-id-part-1>",
                    "<prod-client-id-part-2>"
                }
            };

            return CryptUtil.GetSecret(crypticValues);
        }

        /// <summary>
        /// Converts the stored SecureString to a plain string for each request built, including the
        /// new request made on each retry.
        /// </summary>
        private void AddClientIdHeader(HttpRequestMessage request)
        {
            request.Headers.Add("Client-ID", CryptUtil.ConvertToUnsecureString(_secureClientId));
        }

        /// <summary>
        /// Uses the injected serializer so its settings apply, writing into an in-memory string.
        /// </summary>
        private string ToJsonString(object value)
        {
            using (var stringWriter = new StringWriter())
            using (var jsonTextWriter = new JsonTextWriter(stringWriter))
            {
                _jsonSerializer.Serialize(jsonTextWriter, value);
                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Each item is wrapped in a nullable tuple so SingleOrDefault yields null rather than a
        /// default tuple when nothing matches, and null maps to -1. For ["a","b"] and x == "b" the
        /// result is 1. SingleOrDefault throws InvalidOperationException if more than one item
        /// matches.
        /// </summary>
        private static int IndexOf<T>(IEnumerable<T> list, Predicate<T> predicate) =>
            list.Select((item, index) => ((T item, int index)?)(item, index))
                .SingleOrDefault(x => predicate(x.Value.item))?.index ?? -1;

        /// <summary>
        /// Collects the pending parse results for one app. Every default is an already completed
        /// task, so an app whose parts are missing still resolves.
        /// </summary>
        private class RecommendAppResult
        {
            public App App { get; }
            /// <summary>
            /// Set by ParseFailed; once true, GetAppParam and GetAppFile skip the app's later
            /// parts.
            /// </summary>
            public bool HasError { get; set; }
            public List<Task<OptimizeConfigFileInfo>> ConfigFileTasks { get; set; } = new List<Task<OptimizeConfigFileInfo>>();
            public Task RecommendedSettingsTask { get; set; } = Task.CompletedTask;
            public Task<string> BoosterSettingsTask { get; set; } = Task.FromResult(string.Empty);
            public Task<string> PerformanceSettingsTask { get; set; } = Task.FromResult(string.Empty);
            public Task<int> PredictionsTask { get; set; } = Task.FromResult(-1);

            public RecommendAppResult(App app)
            {
                App = app;
            }

            /// <summary>
            /// For a failed app, returns -1 predictions and empty files and settings without
            /// awaiting anything. Otherwise it awaits every task and drops null config results;
            /// .Result does not block once WhenAll has completed.
            /// </summary>
            public async Task<OptimizeAppInfo> GetOptimizeAppInfoAsync(DateTime recommendTime)
            {
                if (HasError)
                {
                    return new OptimizeAppInfo(App, recommendTime, -1, Array.Empty<OptimizeConfigFileInfo>(), string.Empty, string.Empty);
                }

                await Task.WhenAll(ConfigFileTasks.Concat(new Task[] { RecommendedSettingsTask, PredictionsTask, BoosterSettingsTask, PerformanceSettingsTask }));

                OptimizeConfigFileInfo[] configFileInfos = ConfigFileTasks.Where(x => x.Result != null).Select(x => x.Result).ToArray();
                return new OptimizeAppInfo(App, recommendTime, PredictionsTask.Result, configFileInfos, BoosterSettingsTask.Result, PerformanceSettingsTask.Result);
            }
        }
    }
}
