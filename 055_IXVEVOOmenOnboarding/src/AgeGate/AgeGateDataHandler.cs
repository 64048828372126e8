/*
 * Keeps one JSON age gate file on an abstracted file system: a top-level object with MINAGE,
 * TIMEOUT, LASTUPDATE, an ALLUSERS array of per-user records and, once set, a current rewards user
 * id. Reads go through ReadTextAsync and writes through WriteTextAsync, which share one semaphore
 * and pass the text through Hasher after reading or before writing. Writers read the whole object,
 * change it in memory, write it all back and read it again. A file that is missing, empty or
 * unparseable is deleted and rebuilt from the cached configuration. Most getters return a field as
 * a string and turn failures into exception text or a fixed fallback.
 */
using IXVEVO.Omen.Onboarding.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Onboarding.AgeGate
{
    internal sealed class AgeGateDataHandler
    {
        /// <summary>
        /// Ten seconds of waiting for the semaphore; on timeout ReadTextAsync returns null and
        /// WriteTextAsync skips the write without signalling the caller.
        /// </summary>
        private const int DEFAULT_FILE_TIMEOUT = 10000;
        private const int DEFAULT_MIN_AGE = 16;
        /// <summary>
        /// Kept as text because the file stores TIMEOUT as text; CanAskForAge parses it as hours,
        /// so 48 lets a date of birth be asked for again 48 hours after the record's last update.
        /// </summary>
        private const string DEFAULT_TIME_OUT = "48";
        // value not given by any file; check on hardware
        private const string CURRENT_REWARDS_USER = "CURRENTREWARDSUSER";

        /// <summary>
        /// Name and version of this assembly, recorded as the updating app when the handler
        /// rebuilds the file on its own.
        /// </summary>
        private static readonly AssemblyName s_onboardingAssembly = Assembly.GetExecutingAssembly().GetName();

        /// <summary>
        /// DeleteAndCreateNewAgeGateFile and ReadAndUnHashAgeGateJson rebuild MINAGE and TIMEOUT
        /// from this, so after WriteMinDataToFile a rebuilt file keeps the caller's values instead
        /// of these defaults.
        /// </summary>
        private AgeGateConfigData _ageGateConfigData = new(DEFAULT_MIN_AGE, DEFAULT_TIME_OUT, s_onboardingAssembly.Name, s_onboardingAssembly.Version.ToString());
        /// <summary>
        /// One slot shared by reads and writes of this instance; being in-process, it does not
        /// coordinate other processes or handler instances.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new(1);
        /// <summary>
        /// Overwritten by every ReadAgeGateFile call; on an OutOfMemoryException that method
        /// returns whatever this held before.
        /// </summary>
        private JObject _ageGateFile;
        private readonly string _folderPath;
        private readonly Action<string> _logCallback;
        private readonly IFileSystem _fileSystem;
        private readonly string _filePath;

        /// <summary>
        /// The constructor only stores paths, so this factory also makes sure the folder exists
        /// before any file call.
        /// </summary>
        internal static AgeGateDataHandler Create(IFileSystem fileSystem, string fileName, string folderPath, Action<string> logCallback)
        {
            var ageGateFileManager = new AgeGateDataHandler(fileSystem, fileName, folderPath, logCallback);
            ageGateFileManager.Initialize();
            return ageGateFileManager;
        }

        private AgeGateDataHandler(IFileSystem fileSystem, string fileName, string folderPath, Action<string> logCallback)
        {
            _fileSystem = fileSystem;
            _folderPath = folderPath;
            _filePath = _fileSystem.Path.Combine(folderPath, fileName);
            _logCallback = logCallback;
        }

        private void Log(string msg)
        {
            _logCallback(msg);
        }

        private void LogError(string msg)
        {
            _logCallback($"AgeGateDataHandler Error: {msg}");
        }

        /// <summary>
        /// Only the folder is made here; the file is created later by whichever call first finds it
        /// missing.
        /// </summary>
        private void Initialize()
        {
            if (!_fileSystem.Directory.Exists(_folderPath))
            {
                _fileSystem.Directory.CreateDirectory(_folderPath);
            }
        }

        /// <summary>
        /// Returns the parsed file, rebuilding it first when the read yields null or throws
        /// anything other than OutOfMemoryException. The rebuild goes through WriteMinDataToFile,
        /// which itself reads and writes the file, so these calls nest.
        /// </summary>
        private async Task<JObject?> ReadAgeGateFile(string fileName)
        {
            try
            {
                _ageGateFile = await ReadTextAsync(fileName);
                if (_ageGateFile == null)
                {
                    // Reached on empty text or a semaphore timeout; the file is rebuilt and then
                    // read once more.
                    await DeleteAndCreateNewAgeGateFile();
                    _ageGateFile = await ReadTextAsync(fileName);
                }
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                LogError($"{nameof(ReadAgeGateFile)}: {nameof(OutOfMemoryException)}: {outOfMemoryException}");
            }
            catch (Exception exception)
            {
                LogError($"{nameof(ReadAgeGateFile)}: {exception}. Deleting file and creating new one.");
                // Covers a missing file, IO errors and JSON that fails to parse; the retry read
                // sits outside any handler, so a second failure propagates to the caller.
                await DeleteAndCreateNewAgeGateFile();
                _ageGateFile = await ReadTextAsync(fileName);
            }

            return _ageGateFile;
        }

        /// <summary>
        /// Reads raw text under the semaphore, reverses Hasher.Hash and parses it as a JSON object.
        /// Returns null with an error log on timeout or empty text; IO and parse exceptions
        /// propagate to ReadAgeGateFile.
        /// </summary>
        private async Task<JObject?> ReadTextAsync(string fileName)
        {
            try
            {
                var watch = Stopwatch.StartNew();
                var errorMessage = "semaphore timed out.";
                var jsonString = string.Empty;
                // Stays -1 in the log line after a semaphore timeout, because elapsed time is
                // taken only after a read.
                long? elapsedMs = -1;
                if (await _semaphore.WaitAsync(DEFAULT_FILE_TIMEOUT))
                {
                    jsonString = _fileSystem.File.ReadAllText(fileName);
                    jsonString = Hasher.UnHash(jsonString);
                    watch.Stop();
                    // Includes the semaphore wait as well as the read and unhash, since the
                    // stopwatch starts before WaitAsync.
                    elapsedMs = watch.ElapsedMilliseconds;
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        Log("ReadTextAsync: took " + elapsedMs + " ms to complete.");
                        return JObject.Parse(jsonString);
                    }

                    errorMessage = "Age gate file was empty.";
                }
                Log("ReadTextAsync: took " + elapsedMs + " ms to complete.");
                LogError("ReadTextAsync: " + errorMessage);
                return null;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Reparses and reserializes the content without indentation, so malformed JSON throws
        /// before the file is touched and stored text is compact before hashing.
        /// </summary>
        private async Task WriteTextAsync(string fileName, string content)
        {
            try
            {
                if (await _semaphore.WaitAsync(DEFAULT_FILE_TIMEOUT))
                {
                    var jsonFile = JObject.Parse(content);
                    var updatedJsonFile = JsonConvert.SerializeObject(jsonFile, Formatting.None);
                    var hashedFile = Hasher.Hash(updatedJsonFile);
                    // WriteAllText replaces the whole file, so every caller must pass the complete
                    // document, not just changed fields.
                    _fileSystem.File.WriteAllText(fileName, hashedFile);
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Returns the result string of WriteMinDataToFile; any exception is logged and rethrown.
        /// </summary>
        private async Task<string> DeleteAndCreateNewAgeGateFile()
        {
            try
            {
                if (_fileSystem.File.Exists(_filePath))
                {
                    _fileSystem.File.Delete(_filePath);
                }
                // The file is now missing, so WriteMinDataToFile creates it, writes the skeleton
                // and sets MINAGE, TIMEOUT and LASTUPDATE; all ALLUSERS records from the old file
                // are lost.
                var result = await WriteMinDataToFile(_ageGateConfigData.MinAge, _ageGateConfigData.TimeOut, s_onboardingAssembly.Name, s_onboardingAssembly.Version.ToString());
                Log($"DeleteAndCreateNewAgeGateFile: Deleted old age gate file. Attempting to create new age gate file: Result = {result}.");
                return result;
            }
            catch (Exception exception)
            {
                LogError($"{nameof(DeleteAndCreateNewAgeGateFile)}: Error deleting and creating new age gate file: {exception}");
                throw;
            }
        }

        /// <summary>
        /// Returns the file as read back after the write, or null when any step throws.
        /// </summary>
        private async Task<JObject?> WriteDefaultDataToAgeGateFile(string fileName)
        {
            try
            {
                // ALLUSERS starts as an empty array because WriteUserDataToFile and
                // GetAgeGateUserData cast it to JArray.
                var defaultData = @"{""MINAGE"":""null"",""TIMEOUT"":""null"",""LASTUPDATE"":""null"",""ALLUSERS"":[]}";
                var result = await WriteToAgeGateFile(fileName, defaultData);
                return JObject.Parse(result);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the stored file re-read and serialized compactly. A failed write other than
        /// OutOfMemoryException rebuilds the file and is then rethrown.
        /// </summary>
        private async Task<string> WriteToAgeGateFile(string fileName, string content)
        {
            try
            {
                // The write finishes before the file is read back below.
                await WriteTextAsync(fileName, content);
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                LogError($"{nameof(ReadAgeGateFile)}: {nameof(OutOfMemoryException)}: {outOfMemoryException}");
                throw;
            }
            catch (Exception exception)
            {
                LogError($"{nameof(ReadAgeGateFile)}: {exception}. Deleting file and creating new one.");
                // Rebuilding before the rethrow leaves a readable file in place even though this
                // write failed.
                await DeleteAndCreateNewAgeGateFile();
                throw;
            }

            // Reading back also refreshes _ageGateFile, and a timeout or bad content here triggers
            // a rebuild inside ReadAgeGateFile.
            var t = await ReadAgeGateFile(fileName);
            var contents = JsonConvert.SerializeObject(t, Formatting.None);
            return contents;
        }

        /// <summary>
        /// Sets MINAGE, TIMEOUT and LASTUPDATE, keeping ALLUSERS and other keys; a missing file
        /// gets the skeleton first. Returns "Success" or the exception text.
        /// </summary>
        public async Task<string> WriteMinDataToFile(int minAge, string timeOut, string appName, string appVersion)
        {
            JObject? jsonFile;
            if (!_fileSystem.File.Exists(_filePath))
            {
                // File.Create returns an open stream; disposing it at once frees the handle for
                // the following write.
                _fileSystem.File.Create(_filePath).Dispose();
                jsonFile = await WriteDefaultDataToAgeGateFile(_filePath);
            }
            else
            {
                jsonFile = await ReadAgeGateFile(_filePath);
            }

            try
            {
                // The cache is replaced before the write, so it holds the new values even when the
                // steps below throw.
                _ageGateConfigData = new AgeGateConfigData(minAge, timeOut, appName, appVersion);
                // A null jsonFile, as when the skeleton write failed, throws here and comes back
                // as the returned exception text. MINAGE becomes a JSON number such as 16, which
                // GetMinimumAge reads as "16".
                jsonFile["MINAGE"] = _ageGateConfigData.MinAge;
                jsonFile["TIMEOUT"] = _ageGateConfigData.TimeOut;
                // Round-trips through JSON to turn the nested object into a JObject with AppName,
                // AppVersion and LastUpdated.
                jsonFile["LASTUPDATE"] = JObject.Parse(JsonConvert.SerializeObject(_ageGateConfigData.LastAppToUpdate));

                var result = JsonConvert.SerializeObject(jsonFile, Formatting.None);
                await WriteToAgeGateFile(_filePath, result).ConfigureAwait(false);

                return "Success";
            }
            catch (Exception exception)
            {
                return exception.ToString();
            }
        }

        /// <summary>
        /// Replaces the first record whose UserId matches with a fresh one, or appends one, then
        /// writes the file; returns "Success" or the exception text.
        /// </summary>
        public async Task<string> WriteUserDataToFile(string userID, int age, DateTime dob, string appName, string appVersion)
        {
            JObject? jsonFile;
            try
            {
                jsonFile = await ReadAgeGateFile(_filePath);
            }
            catch (FileNotFoundException)
            {
                _fileSystem.File.Create(_filePath).Dispose();
                jsonFile = await WriteDefaultDataToAgeGateFile(_filePath);
            }

            try
            {
                // A missing ALLUSERS yields null and the loop throws; that exception becomes the
                // returned text.
                var tempJObject = (JArray)jsonFile["ALLUSERS"];
                var testToken = new JValue(userID);

                foreach (var item in tempJObject)
                {
                    // UserId is compared as text, so a stored number 42 matches the id "42"; a
                    // record with no UserId throws a NullReferenceException.
                    if (JToken.DeepEquals(new JValue(item["UserId"].ToString()), testToken))
                    {
                        // The method returns right after the removal, so enumeration never resumes
                        // over the changed array; later duplicates of the same id stay.
                        tempJObject.Remove(item);
                        await AddUser(tempJObject, jsonFile, userID, age, dob, appName, appVersion);
                        return "Success";
                    }
                }

                await AddUser(tempJObject, jsonFile, userID, age, dob, appName, appVersion);
                return "Success";
            }
            catch (Exception exception)
            {
                return exception.ToString();
            }
        }

        /// <summary>
        /// A missing file is created, given the skeleton and then the cached minimum age and
        /// timeout, so getters on a new file see those instead of placeholders.
        /// </summary>
        private async Task<object> ReadAndUnHashAgeGateJson()
        {
            if (!_fileSystem.File.Exists(_filePath))
            {
                _fileSystem.File.Create(_filePath).Dispose();
                await WriteDefaultDataToAgeGateFile(_filePath);
                await WriteMinDataToFile(_ageGateConfigData.MinAge, _ageGateConfigData.TimeOut, s_onboardingAssembly.Name, s_onboardingAssembly.Version.ToString());
            }

            return await ReadAgeGateFile(_filePath);
        }

        /// <summary>
        /// A missing file is created empty, which ReadAgeGateFile treats as empty text and rebuilds
        /// from the cached configuration.
        /// </summary>
        internal async Task<string> GetAgeGateFile()
        {
            if (!_fileSystem.File.Exists(_filePath))
            {
                _fileSystem.File.Create(_filePath).Dispose();
            }

            var t = await ReadAgeGateFile(_filePath);
            var contents = JsonConvert.SerializeObject(t, Formatting.Indented);
            return contents;
        }

        /// <summary>
        /// Returns the first matching record as indented JSON, "Error" when none matches, or the
        /// exception message. Callers parse this result, so "Error" or a message makes their
        /// JObject.Parse throw and they fall back.
        /// </summary>
        public async Task<string> GetAgeGateUserData(string userID)
        {
            var jsonFile = (JObject)await ReadAndUnHashAgeGateJson();
            try
            {
                var nullResponse = "null";
                var allUsersInfo = (JArray)jsonFile["ALLUSERS"];
                var testToken = new JValue(userID);

                var foundUser = false;
                foreach (var user in allUsersInfo)
                {
                    var jsonFileToken = new JValue(user["UserId"].ToString());
                    if (JToken.DeepEquals(testToken, jsonFileToken))
                    {
                        foundUser = true;
                        nullResponse = JsonConvert.SerializeObject(user, Formatting.Indented);
                        break;
                    }
                }

                var result = foundUser ? nullResponse : "Error";
                return result;
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        /// <summary>
        /// For an unknown user, parsing "Error" throws and the exception message is returned;
        /// AgeGateFileManager.GetUserAgeAsync cannot parse that as an int and reports -1.
        /// </summary>
        public async Task<string> GetUserAgeAsync(string userId)
        {
            try
            {
                var user = await GetAgeGateUserData(userId);
                var data = JObject.Parse(user);
                var age = Convert.ToString(data["Age"]);
                return age;
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        /// <summary>
        /// Any failure, including an unknown user, gives a fixed sentence that DateTime.TryParse
        /// rejects, so the manager reports DateTime.MaxValue.
        /// </summary>
        public async Task<string> GetUserDateOfBirthAsync(string userId)
        {
            try
            {
                var user = await GetAgeGateUserData(userId);
                var data = JObject.Parse(user);
                var userDateOfBirth = Convert.ToString(data["DateOfBirth"]);
                return userDateOfBirth;
            }
            catch (Exception)
            {
                return "No date of birth found for this user.";
            }
        }

        /// <summary>
        /// CanAskForAge parses this with double.Parse, so the placeholder "null" or an error
        /// message makes that parse throw.
        /// </summary>
        public async Task<string> GetTimeOut()
        {
            var jsonFile = (JObject)await ReadAndUnHashAgeGateJson();
            try
            {
                var time = (string)jsonFile["TIMEOUT"];
                return time;
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        public async Task<string> GetMinimumAge()
        {
            var jsonFile = (JObject)await ReadAndUnHashAgeGateJson();
            try
            {
                // DetermineStatusAsync passes this to int.Parse when no minimum age is given to
                // it.
                var minimumAge = (string)jsonFile["MINAGE"];
                return minimumAge;

            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        /// <summary>
        /// Returns the user id that rewards last marked as its current user, or null when none is
        /// stored.
        /// </summary>
        public async Task<string> GetCurrentRewardsUser()
        {
            var jsonFile = (JObject)await ReadAndUnHashAgeGateJson();
            try
            {
                // A missing key yields null here rather than an exception.
                return (string)jsonFile[CURRENT_REWARDS_USER];
            }
            catch (Exception exception)
            {
                LogError($"{nameof(GetCurrentRewardsUser)}: {exception.Message}");
                return null;
            }
        }

        /// <summary>
        /// Stores the user id as the current rewards user and writes the whole file.
        /// </summary>
        public async Task<string> WriteCurrentRewardsUser(string userId)
        {
            var jsonFile = (JObject)await ReadAndUnHashAgeGateJson();
            try
            {
                // Adds or overwrites the top-level key, leaving other fields as they were when the
                // whole object is written back.
                jsonFile[CURRENT_REWARDS_USER] = userId;
                var result = JsonConvert.SerializeObject(jsonFile, Formatting.None);
                await WriteToAgeGateFile(_filePath, result);
                return "Success";
            }
            catch (Exception exception)
            {
                return exception.ToString();
            }
        }

        /// <summary>
        /// An unknown user or missing LastUpdated gives DateTime.MaxValue as text, which
        /// CanAskForAge treats as no date of birth recorded. Formatting uses the current culture,
        /// as does DateTime.Parse in the manager.
        /// </summary>
        public async Task<string> GetTimeUserDataWasUpdated(string userID)
        {
            try
            {
                var user = await GetAgeGateUserData(userID);
                var data = JObject.Parse(user);
                var ageVerifiedTime = (DateTime)data["LastAppToUpdate"]["LastUpdated"];
                return ageVerifiedTime.ToString();
            }
            catch (Exception)
            {
                var dt = DateTime.MaxValue;
                return dt.ToString();
            }
        }

        /// <summary>
        /// Returns one property of LASTUPDATE, such as AppName, as text; a missing property gives
        /// an empty string.
        /// </summary>
        internal async Task<string> GetLastUpdatedField(string field)
        {
            try
            {
                var user = await GetLastUpdatedData();
                var data = JObject.Parse(user);
                var lastUpdated = Convert.ToString(data[field]);
                return lastUpdated;
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        internal async Task<string> GetLastUpdatedData()
        {
            var jsonFile = (JObject)await ReadAndUnHashAgeGateJson();
            try
            {
                // A missing LASTUPDATE key serializes to the text "null".
                var minimumAge = JsonConvert.SerializeObject(jsonFile["LASTUPDATE"], Formatting.None);
                return minimumAge;
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        /// <summary>
        /// Appends a new record, stamps LASTUPDATE with the calling app and the current UTC time,
        /// and writes the whole file. AgeGateUserData throws ArgumentException for a null id, app
        /// name or version before anything is written.
        /// </summary>
        private async Task AddUser(JArray array, JObject jsonFile, string userId, int age, DateTime dob, string appName, string appVersion)
        {
            var userData = new AgeGateUserData(userId, age, dob, appName, appVersion);
            var json = JsonConvert.SerializeObject(userData);
            array.Add(JObject.Parse(json));
            jsonFile["ALLUSERS"] = array;

            var lastUpdated = new LastAppToUpdate
            {
                AppName = appName,
                AppVersion = appVersion,
                LastUpdated = DateTime.UtcNow
            };

            jsonFile["LASTUPDATE"] = JObject.Parse(JsonConvert.SerializeObject(lastUpdated));
            var result = JsonConvert.SerializeObject(jsonFile, Formatting.None);
            await WriteToAgeGateFile(_filePath, result);
        }

        /// <summary>
        /// Each new instance stamps LastAppToUpdate with the current UTC time, so the cache records
        /// when it was made.
        /// </summary>
        private sealed class AgeGateConfigData
        {
            public string TimeOut { get; set; }
            public int MinAge { get; set; }
            public LastAppToUpdate LastAppToUpdate { get; set; }

            public AgeGateConfigData(int minAge, string timeOut, string appName, string appVersion)
            {
                MinAge = minAge;
                TimeOut = timeOut;
                LastAppToUpdate = new LastAppToUpdate
                {
                    AppName = appName,
                    AppVersion = appVersion,
                    LastUpdated = DateTime.UtcNow
                };
            }
        }

        /// <summary>
        /// GetTimeUserDataWasUpdated reads LastUpdated back by this property name.
        /// </summary>
        private sealed class LastAppToUpdate
        {
            public string AppName { get; set; }
            public string AppVersion { get; set; }
            public DateTime LastUpdated { get; set; }
        }

        /// <summary>
        /// The serialized names UserId, Age, DateOfBirth and LastAppToUpdate are the keys the
        /// lookups and getters read.
        /// </summary>
        private sealed class AgeGateUserData
        {
            public string UserId { get; set; }
            public int Age { get; set; }
            public DateTime DateOfBirth { get; set; }
            public LastAppToUpdate LastAppToUpdate { get; set; }

            public AgeGateUserData(string userId, int age, DateTime dob, string appName, string appVersion)
            {
                // A null id throws, but an empty id is accepted and stored.
                UserId = userId ?? throw new ArgumentException("UserId cannot be null.", nameof(userId));
                Age = age;
                DateOfBirth = dob;
                LastAppToUpdate = new LastAppToUpdate()
                {
                    AppName = appName ?? throw new ArgumentException("AppName cannot be null.", nameof(appName)),
                    AppVersion = appVersion ?? throw new ArgumentException("AppVersion cannot be null.", nameof(appVersion)),
                    LastUpdated = DateTime.UtcNow
                };
            }
        }
    }
}
