using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects;
using Ixvevo.Bridge.Client.Utils;
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK
{
    /// <summary>
    /// This class provides a wrapper to the AMD Ryzen Helper API Operations and its associated Constants.
    /// </summary>
    public class AmdRyzenHelper : BaseAmdRyzenHelper
    {
        /// <summary>
        /// Create a client instance with specified end point (hardwarePlugin) in HpBridge.xml file.
        /// </summary>
        static AmdRyzenHelper()
        {
            // The client is created once, when this type is first used. If this line throws, the
            // runtime wraps the error in a TypeInitializationException, and every later call to
            // any method here fails for the rest of the application domain.
            client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }

        #region Overclocking

        #region Overclocking Core

        /// <summary>
        /// This method gets current core F
        /// </summary>
        /// <param name="pState">Since this is associate with power setting, provide PState of CPU core from 0-7</param>
        /// <returns>Returns the core frequency on F</returns>
        public static async Task<uint> GetCurrentFID(uint pState, uint deviceIndex = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { pState = pState, deviceIndex=deviceIndex });
            // Each command is identified by the numeric value of its AmdRyzenCommands member.
            // Reordering or inserting enum members changes the codes sent to the service.
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<uint>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetCurrentFID);
        }

        /// <summary>
        ///This method gets current HW F (after Boost)
        /// </summary>
        /// <returns>Returns the current HW F on success, DWORD_MAX on failure </returns>
        public static async Task<uint> GetCurrentHWFID(uint deviceIndex = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() {deviceIndex = deviceIndex });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<uint>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetCurrentHWFID);
        }

        /// <summary>
        /// This method sets current processor F (by default P0 state is set on power plan)
        /// </summary>
        /// <param name="pState">PState Varies from P0 to P7</param>
        /// <param name="fid">FID Ranges from 0x0 to 0xFF</param>
        /// <returns>True on success, False otherwise</returns>
        public static async Task<bool> SetCurrentFID(uint fid, uint pState, uint deviceIndex = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { fid = fid, deviceIndex=deviceIndex, pState=pState });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.SetCurrentFID);
        }

        /// <summary>
        /// This method gets the device count of CPU in the PC
        /// </summary>
        /// <returns>Returns the root device count</returns>
        public static async Task<int> GetDeviceCount()
        {
            // This command takes no arguments, so an empty string is sent in place of a JSON
            // object.
            string jsonData = string.Empty;
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client,utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetDeviceCount);
        }
        #endregion Overclocking Core

        #region Overclocking Voltage

        /// <summary>
        /// This method gets core processor voltage
        /// </summary>
        /// <param name="pState">Since this is associate with power setting, provide PState of CPU core from 0-7</param>
        /// <returns>Returns the core voltage in mV</returns>
        public static async Task<double> GetCurrentVoltage(uint pState, uint deviceIndex = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() {deviceIndex=deviceIndex, pState = pState });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<double>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetCurrentVoltage);
        }

        /// <summary>
        /// This method  sets core processor voltage (by default in P0 state)
        /// </summary>
        /// <param name="pState">Since this is associate with power setting, provide PState of CPU core from 0-7</param>
        /// <param name="voltage">Voltage to be set</param>
        /// <returns>True on success, False otherwise</returns>
        public static async Task<bool> SetCurrentVoltage(uint pState, double voltage, uint deviceIndex = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() {deviceIndex= deviceIndex, pState = pState, voltage=voltage });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.SetCurrentVoltage);
        }

        #endregion Overclocking Voltage

        #region Overclocking Frequency

        /// <summary>
        /// This method gets the current frequency value
        /// </summary>
        /// <param name="deviceIndex">Index of the device within the system</param>
        /// <returns>Returns the current frequency  value</returns>
        public static async Task<double> GetCurrentFrequency(int deviceIndex)
        {
            // This request uses its own request type with an int index, unlike the AMDJsonObject
            // payload with a uint index used elsewhere. Its JSON shape can therefore differ.
            string jsonData = JsonConvert.SerializeObject(new GetCurrentFrequencyRequest(deviceIndex));
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<double>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetCurrentFrequency);
        }

        #endregion Overclocking Frequency

        #endregion Overclocking

        #region GetCurrentTemperature

        /// <summary>
        /// This method gets the current temperature of the CPU on the device as speciifed by the index
        /// </summary>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>Temperature of the device in celsius</returns>
        public static async Task<double> GetCurrentTemperature(uint devIdx = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<double>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetCurrentTemperature);
        }

        #endregion GetCurrentTemperature

        #region GetFIDDIDStockValues

        /// <summary>
        /// This method gets the CPU core frequency values
        /// </summary>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        public static async Task<HPSTOCK_FIDDIDValues> GetFIDDIDStockValues(uint devIdx = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = devIdx });
            // The service returns JSON text. It is passed back as a string and deserialized here,
            // so the shape of HPSTOCK_FIDDIDValues has to match what the service writes.
            jsonData = await RpcClientUtil.RunCustomCapabilityCommandAsync<string>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetFIDDIDStockValues);
            return JsonConvert.DeserializeObject<HPSTOCK_FIDDIDValues>(jsonData);
        }

        #endregion GetFIDDIDStockValues

        #region SetOverclockFreqAllCores

        /// <summary>
        /// This method sets CPU core frequency value
        /// </summary>
        /// <param name="frequency">CPU core frequency value of CPU to be set</param>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>True on success, False otherwise</returns>
        public static async Task<bool> SetOverclockFreqAllCores(uint frequency, uint devIdx = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { frequency = frequency, deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.SetOverclockFreqAllCores);
        }

        #endregion SetOverclockFreqAllCores

        #region GetCurrentOCMode

        /// <summary>
        /// This method gets the current overclocking mode of CPU
        /// </summary>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>Returns the current mode value</returns>
        public static async Task<uint> GetCurrentOCMode(uint devIdx = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<uint>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetCurrentOMMode);
        }

        #endregion GetCurrentOCMode

        #region EnableOverclocking

        /// <summary>
        /// This method enables the overclocking functionality for AMD Ryzen CPUs
        /// </summary>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>True on success, False otherwise</returns>
        public static async Task<bool> EnableOverclocking(uint devIdx = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.EnableOverclocking);
        }

        #endregion EnableOverclocking

        #region SetOverclockCPUVID

        /// <summary>
        /// This method sets the CPU VID and pState
        /// </summary>
        /// <param name="uVID">CPU VID to be set</param>
        /// <param name="pState">pState to be set</param>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>True on success, False otherwise</returns>
        public static async Task<bool> SetOverclockCPUVID(uint uVID, uint pState, uint devIdx = 0)
        {
            // The VID and the P-state travel together, so the service applies the VID to the given
            // P-state.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { vid = uVID, pState = pState, deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.SetOverclockCPUVID);
        }

        #endregion SetOverclockCPUVID

        #region SetOverclockFreqPerCore

        /// <summary>
        /// This method sets CPU core frequency value
        /// </summary>
        /// <param name="uDieId">Die ID</param>
        /// <param name="uCCXId">CCX ID</param>
        /// <param name="uCoreId">Core ID</param>
        /// <param name="uFreq">CPU core frequency</param>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>True on success, False otherwise</returns>
        public static async Task<bool> SetOverclockFreqPerCore(uint uDieId, uint uCCXId, uint uCoreId, uint uFreq, uint devIdx = 0)
        {
            // The die, CCX and core IDs, together with the frequency, all go in one request.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { uDieId=uDieId, uCCXId=uCCXId, uCoreId=uCoreId, frequency=uFreq, deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.SetOverclockFreqPerCore);
        }

        #endregion SetOverclockFreqPerCore

        #region GetCurrentCoreOrientation

        /// <summary>
        /// This method gets the current core orientation
        /// </summary>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>Returns the current core orientation on success, False otherwise</returns>
        public static async Task<uint> GetCurrentCoreOrientation(uint devIdx = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<uint>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetCurrentCoreOrientation);
        }

        #endregion GetCurrentCoreOrientation

        #region GetCurrentPState

        /// <summary>
        /// This method gets the current PState value of the CPU
        /// </summary>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>Returns the current pState on success, False otherwise</returns>
        public static async Task<uint> GetCurrentPState(uint devIdx = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<uint>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetCurrentPState);
        }

        #endregion GetCurrentPState

        #region GetVoltagebyVID

        /// <summary>
        /// This method gets the voltage from VID
        /// </summary>
        /// <param name="uVID">VID value</param>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>Returns the voltage value on success, False otherwise</returns>
        public static async Task<double> GetVoltagebyVID(uint uVID, uint devIdx = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { vid = uVID, deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<double>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetVoltagebyVID);
        }

        #endregion GetVoltagebyVID

        #region GetVIDbyVoltage

        /// <summary>
        /// This method gets the VID from voltage
        /// </summary>
        /// <param name="voltage">Voltage value</param>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>Returns the VID value  on success, False otherwise</returns>
        public static async Task<uint> GetVIDbyVoltage(double voltage, uint devIdx = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { voltage = voltage, deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<uint>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetVIDbyVoltage);
        }

        #endregion GetVIDbyVoltage

        #region GetFrequencybyFID

        /// <summary>
        /// This method gets the frequency from FID
        /// </summary>
        /// <param name="uFID">FID value</param>
        /// <param name="pState">pState to on which this is to be set</param>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>Returns the frequency value  on success, False otherwise</returns>
        public static async Task<double> GetFrequencybyFID(uint uFID, uint pState, uint devIdx = 0)
        {
            // The P-state is sent with the FID, so the same FID can map to a different frequency
            // for another P-state.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { fid = uFID, pState = pState, deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<double>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetFrequencybyFID);
        }

        #endregion GetFrequencybyFID

        #region GetFIDbyFrequency

        /// <summary>
        /// This method gets the FID for the desired Frequency
        /// </summary>
        /// <param name="frequency">Frequency value</param>
        /// <param name="pState">pState to on which this is to be set</param>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>Returns the FID value on success, False otherwise</returns>
        public static async Task<uint> GetFIDbyFrequency(uint frequency, uint pState, uint devIdx = 0)
        {
            // The P-state is sent with the frequency, so the resulting FID depends on which
            // P-state is given.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { frequency = frequency, pState = pState, deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<uint>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetFIDbyFrequency);
        }

        #endregion GetFIDbyFrequency

        #region GetCurrentHwVID

        /// <summary>
        /// This method gets the current VID
        /// </summary>
        /// <param name="devIdx">Index of the device within the system. 0 by default</param>
        /// <returns>Returns the current VID on success, DWORD_MAX on failure</returns>
        public static async Task<uint> GetCurrentHwVID(uint devIdx = 0)
        {
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = devIdx });
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<uint>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.GetCurrentHwVID);
        }

        #endregion GetCurrentHwVID

        /// <summary>
        /// Checks the current CPU is supported (AMD Ryzen) or not
        /// </summary>
        /// <returns>True if supported otherwise false</returns>
        public static async Task<uint> IsSupportedCPU()
        {
            // The support result comes back as a uint, not a bool, so callers have to compare the
            // value and cannot rely on true or false.
            string jsonData = string.Empty;
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<uint>(client, utilHelper, logger, AmdRyzenServiceName, jsonData, (uint)AmdRyzenCommands.IsSupportedCPU);
        }

        #region GetAMDCPUInfo

        /// <summary>
        /// Get the information of current CPU
        /// </summary>
        public static async Task<AMDCPUINFO> GetAMDCPUInfo()
        {
            // Commands from here on go through the base helper; they use the same AmdRyzenCommands
            // numbering as the commands above.
            return JsonConvert.DeserializeObject<AMDCPUINFO>(await SetOmenCapFunctionAsync<string>(string.Empty, (uint)AmdRyzenCommands.GetAMDCPUInfo));
        }

        #endregion GetAMDCPUInfo

        #region IsOverClockable

        /// <summary>
        /// This method checks if the CPU is overclockable or not
        /// </summary>
        /// <returns>Returns True if CPU is Overclockable else False</returns>
        public static async Task<bool> IsOverClockable()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<bool>(jsonData, (uint)AmdRyzenCommands.IsOverClockable);
        }

        #endregion IsOverClockable

        #region DisableOverclocking

        /// <summary>
        /// This method disables the Over clocking functionality for AMD Ryzen CPUs  
        /// </summary>
        /// <returns>True on success, False otherwise</returns>
        public static async Task<bool> DisableOverclocking()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<bool>(jsonData, (uint)AmdRyzenCommands.DisableOverclocking);
        }

        #endregion DisableOverclocking

        #region IsPBOSupported

        /// <summary>
        /// This method gets the PBO functionality supported on underlying platform
        /// </summary>
        /// <returns>Returns True if CPU is supported else False</returns>
        public static async Task<bool> IsPBOSupported()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<bool>(jsonData, (uint)AmdRyzenCommands.IsPBOSupported);
        }

        #endregion IsPBOSupported

        #region GetAutoOverclockingCPU

        /// <summary>
        /// Gets the auto overclocking data
        /// </summary>
        public static async Task<uint> GetAutoOverclockingCPU()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.GetAutoOverclockingCPU);
        }

        #endregion GetAutoOverclockingCPU

        /// <summary>
        /// This method sets the auto overclocking CPU
        /// </summary>
        /// <param name="offset">Offset Value</param>
        /// <returns>True if Success otherwise False</returns>
        public static async Task<int> SetAutoOverclockingCPU(uint offset)
        {
            // The offset goes in the deviceIndex field of the payload, so the receiving side has
            // to read it from there and not from a field named for offsets.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = offset });
            return await SetOmenCapFunctionAsync<int>(jsonData, (uint)AmdRyzenCommands.SetAutoOverclockingCPU);
        }

        #region GetBoardPCDParams

        /// <summary>
        /// This method returns all Board PCD params, starting from Socket Power limit values
        /// </summary>
        /// <returns>Status code with AMDBoardpcdParam</returns>
        public static async Task<AMDBOARDPCDPARAM> GetBoardPCDParams(AMDCPUS chipkind)
        {
            // The chip kind is cast to its numeric enum value and carried in deviceIndex.
            // Renumbering AMDCPUS changes what the service receives.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = (uint)chipkind });
            // The reply is JSON text, deserialized into the parameter structure on this side.
            return JsonConvert.DeserializeObject<AMDBOARDPCDPARAM>(await SetOmenCapFunctionAsync<string>(jsonData, (uint)AmdRyzenCommands.GetBoardPCDParams));
        }

        #endregion GetBoardPCDParams

        #region GetPMTableData

        /// <summary>
        /// Gets PM Table data
        /// </summary>
        /// <returns>Status code with AMDPMTABLE</returns>
        public static async Task<AMDPMTABLE> GetPMTableData()
        {
            string jsonData = string.Empty;
            // The PM table comes back as JSON text and is deserialized here, so the field names
            // have to match the service's output.
            return JsonConvert.DeserializeObject<AMDPMTABLE>(await SetOmenCapFunctionAsync<string>(jsonData, (uint)AmdRyzenCommands.GetPMTableData));
        }

        #endregion GetPMTableData

        #region PBO

        #region GetCPUOCBiosLimits

        /// <summary>
        /// Gets CPU Overclock Biosimit
        /// </summary>
        /// <returns>Status code with AMDCPUOCLIMIT (BIOS LIMITS)</returns>
        public static async Task<AMDCPUOCLIMIT> GetCPUOCBiosLimits()
        {
            string jsonData = string.Empty;
            // The BIOS limits come back as JSON text in the AMDCPUOCLIMIT shape.
            return JsonConvert.DeserializeObject<AMDCPUOCLIMIT>(await SetOmenCapFunctionAsync<string>(jsonData, (uint)AmdRyzenCommands.GetCPUOCBiosLimits));
        }

        #endregion GetCPUOCBiosLimits

        /// <summary>
        /// Gets APU Overclock Biosimit
        /// </summary>
        /// <returns>Status code with AMDCPUOCLIMIT (BIOS LIMITS)</returns>
        public static async Task<AMDCPUOCLIMIT> GetAPUOCBiosLimits()
        {
            string jsonData = string.Empty;
            // This uses the same AMDCPUOCLIMIT shape as the CPU limits, but a separate command
            // code.
            return JsonConvert.DeserializeObject<AMDCPUOCLIMIT>(await SetOmenCapFunctionAsync<string>(jsonData, (uint)AmdRyzenCommands.GetAPUOCBiosLimits));
        }

        #region GetPBOScalar

        /// <summary>
        /// Gets the PBO setting
        /// </summary>
        /// <returns>True if success with PBO status, false otherwise</returns>
        public static async Task<bool> GetPBOScalar()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<bool>(jsonData, (uint)AmdRyzenCommands.GetPBOScalar);
        }

        #endregion GetPBOScalar

        #region GetPBOScalarSpeed

        /// <summary>
        /// Gets the PBO scaling speed
        /// </summary>
        /// <returns>returns the current PBO scaling value, 0 otherwise</returns>
        public static async Task<float> GetPBOScalarSpeed()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<float>(jsonData, (uint)AmdRyzenCommands.GetPBOScalarSpeed);
        }

        #endregion GetPBOScalarSpeed

        #region SetPBOScalar

        /// <summary>
        /// Sets PBO Scalar of the current CPU
        /// </summary>
        /// <param name="pboSet">Status of PBO</param>
        /// <returns>True if success otherwise false</returns>
        public static async Task<uint> SetPBOScalar(bool pboSet)
        {
            // The flag goes in bBoolstatus. The service's reply comes back as a uint status, not
            // as a bool.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { bBoolstatus = pboSet });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetPBOScalar);
        }

        #endregion SetPBOScalar

        #region GetEcoModeStatus

        /// <summary>
        /// Gets EcoMode Aggressive Status
        /// </summary>
        /// <returns>True if success else false</returns>
        public static async Task<AMDECOMODE> GetEcoModeStatus()
        {
            string jsonData = string.Empty;
            // Eco mode status comes back as JSON text in the AMDECOMODE shape, not as a bool.
            return JsonConvert.DeserializeObject<AMDECOMODE>(await SetOmenCapFunctionAsync<string>(jsonData, (uint)AmdRyzenCommands.GetEcoModeStatus));
        }

        #endregion GetEcoModeStatus

        #region SetEcoMode

        /// <summary>
        /// Sets EcoMode 
        /// </summary>
        /// <param name="ecoSet">Eco status. True to set else false.</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetEcoMode(bool ecoSet)
        {
            // The eco flag goes in bBoolstatus, and the reply is a uint status code.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { bBoolstatus = ecoSet });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetEcoMode);
        }

        #endregion SetEcoMode

        #region GetGamingMode

        /// <summary>
        /// Gets the Gaming mode supported or not.
        /// </summary>
        /// <returns>True if Gaming mode is supported else false</returns>
        public static async Task<bool> GetGamingMode()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<bool>(jsonData, (uint)AmdRyzenCommands.GetGamingMode);
        }

        #endregion GetGamingMode

        #region SetGamingMode

        /// <summary>
        /// Sets Gaming mode 
        /// </summary>
        /// <param name="gameSet">Property to set the gaming mode true/false</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetGamingMode(bool gameSet)
        {
            // The gaming flag goes in bBoolstatus, and the reply is a uint status code.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { bBoolstatus = gameSet });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetGamingMode);
        }

        #endregion SetGamingMode

        #region SetPBOScalar_BIOS

        /// <summary>
        /// Sets PBO Scalar of CPU based on properties set from BIOS
        /// </summary>
        /// <param name="biosPboSet">Status of PBO</param>
        public static async Task<uint> SetPBOScalar_BIOS(bool biosPboSet)
        {
            // The flag goes in bBoolstatus, as in SetPBOScalar. Only the command code marks it as
            // the BIOS setting.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { bBoolstatus = biosPboSet });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetPBOScalar_BIOS);
        }

        #endregion SetPBOScalar_BIOS

        #region SetPPTLimit

        /// <summary>
        /// Sets the DVFS PPT Limit value
        /// </summary>
        /// <param name="pptValue">PPT Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetPPTLimit(uint pptValue)
        {
            // The PPT value is carried in the deviceIndex field. The other limit setters below use
            // the same field, so only the command code tells the service which limit is meant.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = pptValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetPPTLimit);
        }

        #endregion SetPPTLimit

        #region SetEDCLimit

        /// <summary>
        /// Sets the SetEDCLimit value
        /// </summary>
        /// <param name="edcValue">EDC Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetEDCLimit(uint edcValue)
        {
            // The EDC value is carried in deviceIndex, the same field every limit setter uses.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = edcValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetEDCLimit);
        }

        #endregion SetEDCLimit

        #region SetTDCLimit

        /// <summary>
        /// Sets the SetTDCLimit value
        /// </summary>
        /// <param name="tdcValue">TDC Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetTDCLimit(uint tdcValue)
        {
            // The TDC value is carried in deviceIndex, the same field every limit setter uses.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = tdcValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetTDCLimit);
        }

        #endregion SetTDCLimit

        #region SetEDCLimit_BIOS

        /// <summary>
        /// Sets the Limit of BIOS EDC value 
        /// </summary>
        /// <param name="edcBiosValue">EDC BIOS Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetEDCLimit_BIOS(uint edcBiosValue)
        {
            // The BIOS EDC value is carried in deviceIndex. Only the command code separates it
            // from the runtime EDC setter.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = edcBiosValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetEDCLimit_BIOS);
        }

        #endregion SetEDCLimit_BIOS

        #region SetTDCLimit_BIOS

        /// <summary>
        /// Sets the Limit of BIOS SetTDCLimit_BIOS value
        /// </summary>
        /// <param name="tdcBiosValue">TDC BIOS Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetTDCLimit_BIOS(uint tdcBiosValue)
        {
            // The BIOS TDC value is carried in deviceIndex. Only the command code separates it
            // from the runtime TDC setter.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = tdcBiosValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetTDCLimit_BIOS);
        }

        #endregion SetTDCLimit_BIOS

        #region SetPPTLimit_BIOS

        /// <summary>
        /// Sets the Limit of BIOS PPT value
        /// </summary>
        /// <param name="pptBiosValue">PPT BIOS Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetPPTLimit_BIOS(uint pptBiosValue)
        {
            // The BIOS PPT value is carried in deviceIndex. Only the command code separates it
            // from the runtime PPT setter.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = pptBiosValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetPPTLimit_BIOS);
        }

        #endregion SetPPTLimit_BIOS

        #region SetEDC_VDDLimit

        /// <summary>
        /// Sets the Limit of SetEDC_VDDLimit
        /// </summary>
        /// <param name="edcVddValue">SetEDC VDD Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetEDC_VDDLimit(uint edcVddValue)
        {
            // The VDD EDC value is carried in deviceIndex, the same field every limit setter uses.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = edcVddValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetEDC_VDDLimit);
        }

        #endregion SetEDC_VDDLimit

        #region SetEDC_SOCLimit

        /// <summary>
        /// Sets the Limit of SetEDC_SOCLimit value
        /// </summary>
        /// <param name="edcSocValue">SetEDC SoC Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetEDC_SOCLimit(uint edcSocValue)
        {
            // The SoC EDC value is carried in deviceIndex, the same field every limit setter uses.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = edcSocValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetEDC_SOCLimit);
        }

        #endregion SetEDC_SOCLimit

        #region SetTDC_VDDLimit

        /// <summary>
        /// Sets the Limit of TDC VDD value
        /// </summary>
        /// <param name="tdcVddValue">TDC VDD Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetTDC_VDDLimit(uint tdcVddValue)
        {
            // The VDD TDC value is carried in deviceIndex, the same field every limit setter uses.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = tdcVddValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetTDC_VDDLimit);
        }

        #endregion SetTDC_VDDLimit

        #region SetTDC_SOCLimit

        /// <summary>
        /// Sets the Limit of TDC SoC value
        /// </summary>
        /// <param name="tdcSocValue">TDC SoC Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetTDC_SOCLimit(uint tdcSocValue)
        {
            // The SoC TDC value is carried in deviceIndex, the same field every limit setter uses.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = tdcSocValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetTDC_SOCLimit);
        }

        #endregion SetTDC_SOCLimit

        #region SetEDCSOCLimit_BIOS

        /// <summary>
        /// Sets the Limit of BIOS SetEDCSOCLimit value
        /// </summary>
        /// <param name="edcSocBiosValue">EDC SoC BIOS Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetEDCSOCLimit_BIOS(uint edcSocBiosValue)
        {
            // The BIOS SoC EDC value is carried in deviceIndex, the same field every limit setter
            // uses.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = edcSocBiosValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetEDCSOCLimit_BIOS);
        }

        #endregion SetEDCSOCLimit_BIOS

        #region SetTDCSOCLimit_BIOS

        /// <summary>
        /// Sets the Limit of BIOS SetTDCSOCLimit value
        /// </summary>
        /// <param name="tdcSocBiosValue">TDC SoC BIOS Value</param>
        /// <returns>True if success else false</returns>
        public static async Task<uint> SetTDCSOCLimit_BIOS(uint tdcSocBiosValue)
        {
            // The BIOS SoC TDC value is carried in deviceIndex, the same field every limit setter
            // uses.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { deviceIndex = tdcSocBiosValue });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetTDCSOCLimit_BIOS);
        }

        #endregion SetTDCSOCLimit_BIOS

        #endregion PBO

        #region Curve Optimizer

        #region SetCurveOptimizerForAllCores

        /// <summary>
        /// Sets the Curve Optimizer value for all CPU cores
        /// </summary>
        /// <param name="curveAll">Curve Optimizer value for all CPU cores</param>
        /// <returns>True if success false otherwise</returns>
        public static async Task<uint> SetCurveOptimizerForAllCores(short curveAll)
        {
            // The curve value is signed and goes in sShort, so negative offsets reach the service
            // intact. A uint field would not carry them.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { sShort = curveAll});
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetCurveOptimizerForAllCores);
        }

        #endregion SetCurveOptimizerForAllCores

        #region SetCurveOptimizerForEachCore

        /// <summary>
        /// Sets the Curve optimizer value for each CPU core
        /// </summary>
        /// <param name="ccdIdx">CCD Index</param>
        /// <param name="coreIdx">Core Index</param>
        /// <param name="curveAll">Curve Optimizer value</param>
        /// <returns>True if success false otherwise</returns>
        public static async Task<uint> SetCurveOptimizerForEachCore(uint ccdIdx, uint coreIdx, short curveAll)
        {
            // The CCD index travels in fid and the core index in vid. Swapping them in the payload
            // addresses a different core.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() {fid= ccdIdx, vid = coreIdx, sShort = curveAll });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetCurveOptimizerForEachCore);
        }

        #endregion SetCurveOptimizerForEachCore

        #region SetCurveOptimizer

        /// <summary>
        /// Sets the Curve Optimizer value for the input CPU core/CCD 
        /// </summary>
        /// <param name="ccdIdx">CPU Core/CCD Index to set CO</param>
        /// <param name="coreIdx">Bool to indicate full chip or CCD-based</param>
        /// <param name="curveAll">Curve Optimizer value</param>
        /// <returns>returns 0 on success</returns>
        public static async Task<uint> SetCurveOptimizer(uint ccdIdx, uint coreIdx, short curveAll)
        {
            // This uses the same field layout as the per-core setter: ccdIdx goes in fid, coreIdx
            // in vid and the signed curve value in sShort. Only the command code differs.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() {fid=ccdIdx, vid=coreIdx, sShort=curveAll });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetCurveOptimizer);
        }

        #endregion SetCurveOptimizer

        #region GetCurveOptimizerStatus

        /// <summary>
        /// This method gets status of Curve Optimizer features on the underlying platform
        /// </summary>
        /// <returns>Returns the Get_CurveOptimizerStatus if success otherwise 0</returns>
        public static async Task<AMDCPUCURVESTATUS> GetCurveOptimizerStatus()
        {
            string jsonData = string.Empty;
            // Curve optimizer status comes back as JSON text in the AMDCPUCURVESTATUS shape.
            return JsonConvert.DeserializeObject<AMDCPUCURVESTATUS>(await SetOmenCapFunctionAsync<string>(jsonData, (uint)AmdRyzenCommands.GetCurveOptimizerStatus));
        }

        #endregion GetCurveOptimizerStatus

        #endregion Curve Optimizer

        #region SetOverclockCPUVoltage

        /// <summary>
        /// Sets the voltage for the current CPU
        /// </summary>
        /// <param name="cpuVoltage">Voltage Value</param>
        /// <returns>True if success otherwise false</returns>
        public static async Task<uint> SetOverclockCPUVoltage(double cpuVoltage)
        {
            // This sends only a voltage and no device index. The deviceIndex field keeps its
            // default value.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() {voltage = cpuVoltage});
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetOverclockCPUVoltage);
        }

        #endregion SetOverclockCPUVoltage

        #region SetSOCVoltage

        /// <summary>
        /// This method sets the SOC (System On Chip) voltage for the current CPU
        /// </summary>
        /// <param name="socVoltage">Voltage Value</param>
        /// <returns>True if success otherwise false</returns>
        public static async Task<uint> SetSOCVoltage(double socVoltage)
        {
            // The SoC voltage uses the same voltage field as the CPU voltage setter. Only the
            // command code separates them.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { voltage = socVoltage });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetSOCVoltage);
        }

        #endregion SetSOCVoltage

        #region GetFastestCoreofSocket

        /// <summary>
        /// This method returns the fastest CPU core ID from each socket sorted by performance
        /// </summary>
        /// <returns>Returns true if it succeeds, false on failure</returns>
        public static async Task<FASTESTCORE_SOCKET> GetFastestCoreofSocket()
        {
            string jsonData = string.Empty;
            // The fastest core data comes back as JSON text in the FASTESTCORE_SOCKET shape.
            return JsonConvert.DeserializeObject<FASTESTCORE_SOCKET>(await SetOmenCapFunctionAsync<string>(jsonData, (uint)AmdRyzenCommands.GetFastestCoreofSocket));
        }

        #endregion GetFastestCoreofSocket

        #region GetCPPCPerformanceRankings

        /// <summary>
        /// Return a sorted list of CPU cores by performance
        /// </summary>
        public static async Task<System.Collections.Generic.List<PERFORMANCE_RANKING_DATA>> GetCPPCPerformanceRankings()
        {
            string jsonData = string.Empty;
            // The rankings come back as a JSON array and are deserialized into a list in the order
            // the service sends them.
            return JsonConvert.DeserializeObject<System.Collections.Generic.List<PERFORMANCE_RANKING_DATA>>(await SetOmenCapFunctionAsync<string>(jsonData, (uint)AmdRyzenCommands.GetCPPCPerformanceRankings));
        }

        #endregion GetCPPCPerformanceRankings

        #region GetCurrentGfxClock

        /// <summary>
        /// This method gets the Gfx Clock value
        /// </summary>
        /// <returns>Returns the Gfx Clock value on success, 0 otherwise</returns>
        public static async Task<uint> GetCurrentGfxClock()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.GetCurrentGfxClock);
        }

        #endregion GetCurrentGfxClock

        #region GetMaxGfxClock

        /// <summary>
        /// Gets the Max Gfx Clock supported
        /// </summary>
        public static async Task<uint> GetMaxGfxClock()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.GetMaxGfxClock);
        }

        #endregion GetMaxGfxClock

        #region GetMinGfxClock

        /// <summary>
        /// This method gets the Min Gfx Clock supported
        /// </summary>
        /// <returns>returns the Gfx Clock value on success, 0 on failure</returns>
        public static async Task<uint> GetMinGfxClock()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.GetMinGfxClock);
        }

        #endregion GetMinGfxClock

        #region IsGfxOverclockingSupported

        /// <summary>
        /// This method checks whether Gfx Overclocking is supported on the underlying platform
        /// </summary>
        /// <returns>True if it succeeds, false on failure</returns>
        public static async Task<bool> IsGfxOverclockingSupported()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<bool>(jsonData, (uint)AmdRyzenCommands.IsGfxOverclockingSupported);
        }

        #endregion IsGfxOverclockingSupported

        #region IsGfxOverclockingEnabled

        /// <summary>
        /// This method checks whether Gfx Overclocking is enabled
        /// </summary>
        /// <returns>True if enabled otherwise false</returns>
        public static async Task<bool> IsGfxOverclockingEnabled()
        {
            string jsonData = string.Empty;
            return await SetOmenCapFunctionAsync<bool>(jsonData, (uint)AmdRyzenCommands.IsGfxOverclockingEnabled);
        }

        #endregion IsGfxOverclockingEnabled

        #region GetGFXCurveOptimizerStatus

        /// <summary>
        /// This method gets status of the GFX Curve Optimizer on the underlying platform
        /// </summary>
        /// <returns>Returns the GFX Curve Optimizer status</returns>
        public static async Task<int> GetGFXCurveOptimizerStatus()
        {
            string jsonData = string.Empty;
            // The status is returned as a signed int, unlike the unsigned results of the other GFX
            // getters.
            return await SetOmenCapFunctionAsync<int>(jsonData, (uint)AmdRyzenCommands.GetGFXCurveOptimizerStatus);
        }

        #endregion GetGFXCurveOptimizerStatus

        #region GetPerformanceOfCore

        /// <summary>
        /// This method gets the performance status of the CPU core provided
        /// </summary>
        /// <param name="dieNum">The die number indicating the scoekt</param>
        /// <returns>Returns the CORE_PERFORMANCE_DATA struct data.</returns>
        public static async Task<CORE_PERFORMANCE_DATA> GetPerformanceOfCore(uint dieNum)
        {
            // The die number is carried in the fid field of the payload.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { fid = dieNum });
            return JsonConvert.DeserializeObject<CORE_PERFORMANCE_DATA>(await SetOmenCapFunctionAsync<string>(jsonData, (uint)AmdRyzenCommands.GetPerformanceOfCore));
        }

        #endregion GetPerformanceOfCore

        #region SetGfxClock

        /// <summary>
        /// This method sets the GFX clock value
        /// </summary>
        /// <param name="gfxClock">Argument needed to set GFX clock</param>
        /// <param name="voltage">Argument needed to get the mV</param>
        /// <returns>True if success otherwise false</returns>
        public static async Task<uint> SetGfxClock(uint gfxClock, double voltage)
        {
            // The clock value is carried in fid and the voltage in voltage. Both go in one
            // request, so the service receives them together.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { fid = gfxClock, voltage = voltage });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetGfxClock);
        }

        #endregion SetGfxClock

        #region SetGFXCurveOptimizer

        /// <summary>
        /// This method sets curve optimizer for GFX
        /// </summary>
        /// <param name="curveVal">Curve Optimizer value</param>
        /// <returns>True if success otherwise false</returns>
        public static async Task<uint> SetGFXCurveOptimizer(short curveVal)
        {
            // The signed GFX curve value goes in sShort, the same field the CPU curve setters use.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { sShort=curveVal });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetGFXCurveOptimizer);
        }

        #endregion SetGFXCurveOptimizer

        #region SetGFXCurveOptimizerBIOS

        /// <summary>
        /// This method sets curve optimizer for GFX BIOS
        /// </summary>
        /// <param name="curveVal">Curve Optimizer value</param>
        /// <returns>True if success otherwise false</returns>
        public static async Task<uint> SetGFXCurveOptimizerBIOS(short curveVal)
        {
            // This has the same payload as the runtime GFX curve setter. Only the command code
            // marks it as the BIOS value.
            string jsonData = JsonConvert.SerializeObject(new AMDJsonObject() { sShort = curveVal });
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.SetGFXCurveOptimizerBIOS);
        }

        #endregion SetGFXCurveOptimizerBIOS

        /// <summary>
        ///  Returns the current CCD count supported by the AMD CPU.
        /// </summary>
        public static async Task<uint> GetCurrentCCDCount()
        {
            string jsonData = string.Empty;
            // No arguments are sent. The CCD count is read for the whole CPU, not for one device
            // index.
            return await SetOmenCapFunctionAsync<uint>(jsonData, (uint)AmdRyzenCommands.GetCurrentCCDCount);
        }
    }
}
