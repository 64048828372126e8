/*
 * Wraps the exported functions of a native audio-processing library behind static methods that log
 * each call and catch any exception it throws. The static constructor first points the Windows DLL
 * search path at a Common folder under Program Files, so the library is found there; DllImport
 * only loads it on the first native call. Microphone and speaker processing each come in a plain
 * and a V2 family, each with start, stop, effect and intensity calls. The wrappers drop the native
 * int results, and the two query methods return an empty string or false when the call fails.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.VirtualAudio
{
    public static class NativeInvoker
    {
        /// <summary>
        /// Bare file name only; Windows resolves it through the directory set by SetSdkEnvironment.
        /// </summary>
        private const string DLL_NAME = "IXVEVO.Omen.HPVadRedirectionLib.dll";

        /// <summary>
        /// SetSdkEnvironment ignores the bool result, so a failed call shows up only later, as a
        /// load error caught and logged by one of the wrappers.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetDllDirectory(string path);

        [DllImport(DLL_NAME, EntryPoint = "ConsoleConfigure")]
        private static extern void _ConsoleConfigure();

        /// <summary>
        /// The result comes back as a BSTR, which the marshaler turns into a managed string and
        /// frees. This is the only entry point declared Cdecl; the rest use the platform default
        /// convention.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "GetSettingListString", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        private static extern string _GetSettingListString();

        /// <summary>
        /// The device name is sent as a UTF-16 string and the effect as an ANSI string; the V2 and
        /// speaker start calls send both as ANSI.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "StartMicrophoneProcessing")]
        private static extern int _StartMicrophoneProcessing(
                           [MarshalAs(UnmanagedType.LPWStr)] string audioDevice,
                                    [MarshalAs(UnmanagedType.LPStr)] string effect,
                                                              float intensity
        );

        [DllImport(DLL_NAME, EntryPoint = "StopMicrophoneProcessing")]
        private static extern int _StopMicrophoneProcessing();

        /// <summary>
        /// With no MarshalAs, the effect string gets the default ANSI marshaling, which matches the
        /// LPStr effect parameter of the start calls.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "SetMicrophoneProcEffect")]
        private static extern int _SetMicrophoneProcEffect(string effect, float intensity);

        [DllImport(DLL_NAME, EntryPoint = "SetMicrophoneProcIntensity")]
        private static extern int _SetMicrophoneProcIntensity(float intensity);

        /// <summary>
        /// Same shape as StartMicrophoneProcessing, except that the device name is marshaled as
        /// ANSI instead of UTF-16.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "StartMicrophoneProcessingV2")]
        private static extern int _StartMicrophoneProcessingV2(
                           [MarshalAs(UnmanagedType.LPStr)] string audioDevice,
                                    [MarshalAs(UnmanagedType.LPStr)] string effect,
                                                              float intensity
        );

        [DllImport(DLL_NAME, EntryPoint = "StopMicrophoneProcessingV2")]
        private static extern int _StopMicrophoneProcessingV2();

        [DllImport(DLL_NAME, EntryPoint = "SetMicrophoneProcEffectV2")]
        private static extern int _SetMicrophoneProcEffectV2(string effect, float intensity);

        [DllImport(DLL_NAME, EntryPoint = "SetMicrophoneProcIntensityV2")]
        private static extern int _SetMicrophoneProcIntensityV2(float intensity);


        /// <summary>
        /// The speaker entry points mirror the microphone ones: a start taking device, effect and
        /// intensity, then separate effect and intensity setters and a stop.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "StartSpeakerProcessing")]
        private static extern int _StartSpeakerProcessing([MarshalAs(UnmanagedType.LPStr)] string audioDevice,
                                    [MarshalAs(UnmanagedType.LPStr)] string effect,
                                                              float intensity
        );

        [DllImport(DLL_NAME, EntryPoint = "StopSpeakerProcessing")]
        private static extern int _StopSpeakerProcessing();

        [DllImport(DLL_NAME, EntryPoint = "SetSpeakerProcIntensity")]
        private static extern int _SetSpeakerProcIntensity(float intensity);

        [DllImport(DLL_NAME, EntryPoint = "SetSpeakerProcEffect")]
        private static extern int _SetSpeakerProcEffect(string effect, float intensity);

        [DllImport(DLL_NAME, EntryPoint = "StartSpeakerProcessingV2")]
        private static extern int _StartSpeakerProcessingV2([MarshalAs(UnmanagedType.LPStr)] string audioDevice,
                                    [MarshalAs(UnmanagedType.LPStr)] string effect,
                                                              float intensity
        );

        [DllImport(DLL_NAME, EntryPoint = "StopSpeakerProcessingV2")]
        private static extern int _StopSpeakerProcessingV2();

        [DllImport(DLL_NAME, EntryPoint = "SetSpeakerProcIntensityV2")]
        private static extern int _SetSpeakerProcIntensityV2(float intensity);

        [DllImport(DLL_NAME, EntryPoint = "SetSpeakerProcEffectV2")]
        private static extern int _SetSpeakerProcEffectV2(string effect, float intensity);


        /// <summary>
        /// With no MarshalAs, the native bool result is read as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "IsHpVadMicRecording")]
        private static extern bool _IsHpVadMicRecording();

        /// <summary>
        /// Runs before any member of the class is first used, so the search directory is in place
        /// before any DllImport here tries to load the library.
        /// </summary>
        static NativeInvoker()
        {
            SetSdkEnvironment();
        }

        public static void SetSdkEnvironment()
        {
            // SpecialFolder.ProgramFiles follows the bitness of the running process, so a 32-bit
            // process looks in the x86 Program Files folder.
            string dllDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\" +
                                              "IXVEVO" + "\\" +
                                              "OMEN-Broadcast" + "\\" +
                                              "Common";

            OMENEventSource.Log.Info("VAD: NativeInvoker: SetSdkEnvironment(), dllDirectory = " + dllDirectory);

            // Public so callers can apply the path again; each SetDllDirectory call replaces the
            // directory set by the one before.
            SetDllDirectory(dllDirectory);
        }

        public static void ConsoleConfigure()
        {
            try
            {
                // The catch also covers DllNotFoundException and EntryPointNotFoundException, so a
                // missing library or export produces only a log line, never an exception for the
                // caller.
                _ConsoleConfigure();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: ConsoleConfigure() failed: {ex}");
            }
        }


        public static string GetSettingListString()
        {
            try
            {
                // Any failure, including a library that cannot be loaded, yields string.Empty
                // instead of an exception.
                return _GetSettingListString();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"[VirtualAudio] GetSettingListString() failed: {ex}");
            }

            return string.Empty;
        }

        public static void StartMicrophoneProcessing(string audioDevice, string effect, float intensity)
        {
            try
            {
                // The arguments are logged before the native call, so the attempt is recorded even
                // if the call then throws and is only logged as an error.
                OMENEventSource.Log.Info($"VAD: NativeInvoker: StartMicrophoneProcessing(), device={audioDevice}, effect={effect}, intensity={intensity} ");
                // The native int result is dropped, so callers cannot tell a refused start from
                // one that worked.
                _StartMicrophoneProcessing(audioDevice, effect, intensity);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: StartMicrophoneProcessing() failed: {ex}");
            }
        }
        public static void StopMicrophoneProcessing()
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: StopMicrophoneProcessing()");
                // Exceptions are logged and swallowed, so stopping while the library cannot load
                // still returns normally.
                _StopMicrophoneProcessing();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: StopMicrophoneProcessing() failed: {ex}");
            }
        }
        public static void SetMicrophoneProcessingEffect(string effect, float intensity)
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: SetMicrophoneProcessingEffect() effect={effect}, intensity={intensity}");
                // Sends effect and intensity together; SetMicrophoneProcessingIntensity below
                // changes only the level, without naming an effect.
                _SetMicrophoneProcEffect(effect, intensity);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: SetMicrophoneProcessingEffect() failed: {ex}");
            }
        }
        public static void SetMicrophoneProcessingIntensity(float intensity)
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: SetMicrophoneProcessingIntensity() intensity={intensity}");
                _SetMicrophoneProcIntensity(intensity);
            }
            catch (Exception ex)
            {
                // The log text uses the native name SetMicrophoneProcIntensity instead of this
                // method's name, which matters when searching logs.
                OMENEventSource.Log.Error($"VAD: NativeInvoker: SetMicrophoneProcIntensity() failed: {ex}");
            }
        }

        public static void StartMicrophoneProcessingV2(string audioDevice, string effect, float intensity)
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: StartMicrophoneProcessingV2() device={audioDevice}, effect={effect}, intensity={intensity}");
                // Calls the V2 entry point, whose device string is ANSI, unlike the plain
                // StartMicrophoneProcessing.
                _StartMicrophoneProcessingV2(audioDevice, effect, intensity);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: StartMicrophoneProcessingV2() failed: {ex}");
            }
        }
        public static void StopMicrophoneProcessingV2()
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: StopMicrophoneProcessingV2()");
                // Calls the V2 stop entry point; the plain StopMicrophoneProcessing calls a
                // different export.
                _StopMicrophoneProcessingV2();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: StopMicrophoneProcessingV2() failed: {ex}");
            }
        }
        public static void SetMicrophoneProcessingEffectV2(string effect, float intensity)
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: SetMicrophoneProcessingEffectV2() effect={effect}, intensity={intensity}");
                // Same as SetMicrophoneProcessingEffect, but routed to the V2 entry point.
                _SetMicrophoneProcEffectV2(effect, intensity);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: SetMicrophoneProcessingEffectV2() failed: {ex}");
            }
        }
        public static void SetMicrophoneProcessingIntensityV2(float intensity)
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: SetMicrophoneProcessingIntensityV2() intensity={intensity}");
                _SetMicrophoneProcIntensityV2(intensity);
            }
            catch (Exception ex)
            {
                // The log text again uses the native name SetMicrophoneProcIntensityV2 rather than
                // the wrapper's name.
                OMENEventSource.Log.Error($"VAD: NativeInvoker: SetMicrophoneProcIntensityV2() failed: {ex}");
            }
        }

        public static void StartSpeakerProcessing(string audioDevice, string effect, float intensity)
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: StartSpeakerProcessing() device={audioDevice}, effect={effect}, intensity={intensity}");
                // Device and effect both go out as ANSI strings; the int result is dropped, as in
                // the microphone start.
                _StartSpeakerProcessing(audioDevice, effect, intensity);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: StartSpeakerProcessing() failed: {ex}");
            }
        }
        public static void StopSpeakerProcessing()
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: StopSpeakerProcessing()");
                // Exceptions are logged and swallowed here too, so the caller cannot tell whether
                // speaker processing really stopped.
                _StopSpeakerProcessing();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: StopSpeakerProcessing() failed: {ex}");
            }
        }
        public static void SetSpeakerProcessingIntensity(float intensity)
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: SetSpeakerProcessingIntensity() intensity={intensity}");
                // Changes only the level and names no effect; SetSpeakerProcessingEffect sends
                // both values.
                _SetSpeakerProcIntensity(intensity);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: SetSpeakerProcessingIntensity() failed: {ex}");
            }
        }
        public static void SetSpeakerProcessingEffect(string effect, float intensity)
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: SetSpeakerProcessingEffect() effect={effect}, intensity={intensity}");
                // The effect string is sent with the default ANSI marshaling, as in the microphone
                // effect setter.
                _SetSpeakerProcEffect(effect, intensity);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: SetSpeakerProcessingEffect() failed: {ex}");
            }
        }
        public static void StartSpeakerProcessingV2(string audioDevice, string effect, float intensity)
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: StartSpeakerProcessingV2() device={audioDevice}, effect={effect}, intensity={intensity}");
                // Same marshaling as StartSpeakerProcessing; the only difference is the V2 export
                // it calls.
                _StartSpeakerProcessingV2(audioDevice, effect, intensity);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: StartSpeakerProcessingV2() failed: {ex}");
            }
        }
        public static void StopSpeakerProcessingV2()
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: StopSpeakerProcessingV2()");
                // Calls the V2 stop export, separate from the plain StopSpeakerProcessing.
                _StopSpeakerProcessingV2();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: StopSpeakerProcessingV2() failed: {ex}");
            }
        }
        public static void SetSpeakerProcessingIntensityV2(float intensity)
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: SetSpeakerProcessingIntensityV2() intensity={intensity}");
                // Intensity-only setter for the V2 speaker family; its int result is dropped.
                _SetSpeakerProcIntensityV2(intensity);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: SetSpeakerProcessingIntensityV2() failed: {ex}");
            }
        }
        public static void SetSpeakerProcessingEffectV2(string effect, float intensity)
        {
            try
            {
                OMENEventSource.Log.Info($"VAD: NativeInvoker: SetSpeakerProcessingEffectV2() effect={effect}, intensity={intensity}");
                // Effect and intensity for the V2 speaker family, sent together in one native
                // call.
                _SetSpeakerProcEffectV2(effect, intensity);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: SetSpeakerProcessingEffectV2() failed: {ex}");
            }
        }

        public static bool IsHpVadMicRecording()
        {
            bool result = false;
            try
            {
                // false is returned both when the library reports no recording and when the call
                // throws, so false alone does not show that the library answered.
                result = _IsHpVadMicRecording();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"VAD: NativeInvoker: IsHpVadMicRecording() failed: {ex}");
            }

            return result;
        }

    }
}
