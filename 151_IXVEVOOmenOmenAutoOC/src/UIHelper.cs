/*
 * Coordinates the auto-overclock process with its GUI over named pipes. Connect starts two
 * background threads, each blocking on a differently named pipe client. When a client's Start
 * returns, its thread stores that client as the shared connected pipe and signals an event that
 * Connect waits on. Connect then starts a server loop on a third pipe that receives commands. A
 * command can set a cancel flag or trigger removal: defaults are restored, the helper is copied to
 * a Program Files folder, and it is launched elevated through a temporary scheduled task. Progress
 * and AC power state go out through the connected pipe, and sends or reads do nothing while no
 * pipe is connected.
 */
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32.TaskScheduler;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using IXVEVO.Omen.Logger;

namespace IXVEVO.Omen.OmenAutoOC
{
    public class UIHelper
    {
        public const string TaskNameAutoOC = "IXVEVO OMEN AUTO-OC Task";
        public const string TaskNameUndervolting = "IXVEVO OMEN Undervolting Task";
        public const string TaskNameGui = "IXVEVO OMEN AUTO-OC UI Task";
        /// <summary>
        /// Connect tries this client and the desktop client below at the same time, and IsLogon
        /// records which one connected.
        /// </summary>
        static PipeClient _logonPipe = new PipeClient("AutoOcGuiPipeLogon");
        static PipeClient _desktopPipe = new PipeClient("AutoOcGuiPipeDesktop");
        /// <summary>
        /// Holds the client whose Start returned, and a later return from the other thread
        /// overwrites it. While it is null, SendMessage drops packets and ReadMessage returns null.
        /// </summary>
        static PipeClient _connectedPipe = null;
        /// <summary>
        /// A manual-reset event stays set once signalled, so after the first Start returns, every
        /// later WaitOne returns at once.
        /// </summary>
        static ManualResetEvent _event = new ManualResetEvent(false);
        public static Int32 CurrentProgress { get; private set; } = 0;
        public static bool IsLogon { get; private set; } = false;
        public static bool IsCancel { get; private set; } = false;

        static void ThreadLogon(object data)
        {
            _logonPipe.Start();
            _connectedPipe = _logonPipe;
            _event.Set();
            IsLogon = true;
        }
        static void ThreadDesktop(object data)
        {
            _desktopPipe.Start();
            _connectedPipe = _desktopPipe;
            _event.Set();
            IsLogon = false;
        }
        
        /// <summary>
        /// Only OC_Cancel and OC_Remove have an effect, and every other command type is just
        /// logged.
        /// </summary>
        private static void ProcessCommand(PipePacket packet)
        {
            switch (packet.CommandType)
            {
                case PipeCommandType.OC_Cancel:
                    IsCancel = true;
                    break;

                case PipeCommandType.OC_Remove:
                    RemoveAutoOC();
                    break;

                default:
                    break;
            }
            OMENEventSource.Log.Info($"{nameof(UIHelper)}: enter {nameof(ProcessCommand)}(), packet.CommandType: {packet.CommandType}");
        }
        
        /// <summary>
        /// Stops the running instance before deleting the definition. Any exception, including one
        /// caused by a task that does not exist, is logged and makes the method return false
        /// instead of throwing.
        /// </summary>
        public static bool RemoveTasks(string _taskName)
        {
            bool bResult = false;
            try
            {
                Microsoft.Win32.TaskScheduler.TaskService.Instance.GetTask(_taskName).Stop();
                Microsoft.Win32.TaskScheduler.TaskService.Instance.RootFolder.DeleteTask(_taskName, exceptionOnNotExists:true);
            }
            catch (Exception ex) {
                OMENEventSource.Log.Error($"{nameof(UIHelper)}: enter {nameof(RemoveTasks)}(), [{_taskName}] [{ex.Message}]");
                return bResult;
            }
            bResult = true;
            return bResult;
        }
        private static void RemoveAutoOC()
        {
            OMENEventSource.Log.Info($"{nameof(UIHelper)}: enter {nameof(RemoveAutoOC)}()");

            // The originals are taken from the folder holding the running assembly.
            var strAppDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The copy is run elevated, so it goes to a folder only administrators can write, not the user's temp folder.
            var strTmpDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO", "OmenAutoOcRemove");
            var strTmpOmenAutoOcHelperPath = Path.Combine(strTmpDir, "OmenAutoOcHelper.exe");
            var strOmenAutoOcHelperPath = Path.Combine(strAppDir, "OmenAutoOcHelper.exe");
            var strTmpOmenTaskSchedulerPath = Path.Combine(strTmpDir, "Microsoft.Win32.TaskScheduler.dll");
            var strOmenTaskSchedulerPath = Path.Combine(strAppDir, "Microsoft.Win32.TaskScheduler.dll");

            // Default settings are restored before the removal helper is launched.
            IntelXTUHelper.RestoreDefault();
            Directory.CreateDirectory(strTmpDir);
            // Overwrite is true, so a copy left by an earlier removal is replaced instead of
            // making File.Copy throw.
            File.Copy(strOmenAutoOcHelperPath, strTmpOmenAutoOcHelperPath, true);
            // The task scheduler library is copied into the same folder as the helper.
            File.Copy(strOmenTaskSchedulerPath, strTmpOmenTaskSchedulerPath, true);

            // Configure the task
            var taskDef = Microsoft.Win32.TaskScheduler.TaskService.Instance.NewTask();
            // The Highest run level makes the helper run elevated.
            taskDef.Principal.RunLevel = Microsoft.Win32.TaskScheduler.TaskRunLevel.Highest;

            taskDef.Actions.Add(new Microsoft.Win32.TaskScheduler.ExecAction(strTmpOmenAutoOcHelperPath, "-remove", null));

            var folder = Microsoft.Win32.TaskScheduler.TaskService.Instance.RootFolder;
            // The task is registered under a fixed name, runs once, and its definition is deleted
            // as soon as Run returns.
            var jt = folder.RegisterTaskDefinition("IXVEVO OMEN Clean Task", taskDef);
            jt.Run();
            folder.DeleteTask("IXVEVO OMEN Clean Task", true);
        }

        /// <summary>
        /// Runs forever. Each pass creates a new server, reads packets until the client
        /// disconnects, stops it, and then creates a fresh server so a new client can connect. Null
        /// packets are skipped.
        /// </summary>
        private static void ServerThread(object data)
        {
            OMENEventSource.Log.Info($"{nameof(UIHelper)}: enter {nameof(ServerThread)}()");
            while(true)
            {
                var server = new PipeServer("AutoOcPipe");
                server.Start();

                while (server.IsConnected())
                {
                    PipePacket packet = server.ReadMessage();
                    if(packet != null)
                    {
                        ProcessCommand(packet);
                    }
                }

                server.Stop();
            }
        }

        private static void StartServer()
        {
            // A background thread, so this endless loop does not keep the process alive at exit.
            new Thread(ServerThread)
            {
                IsBackground = true
            }.Start();
        }
        public static void Connect()
        {
            new Thread(ThreadLogon)
            {
                IsBackground = true
            }.Start();
            new Thread(ThreadDesktop)
            {
                IsBackground = true
            }.Start();

            // Blocks with no timeout until one of the two clients' Start returns. The command
            // server starts only after that.
            _event.WaitOne();
            StartServer();
        }
        public static void Disconnect()
        {
            // Stops only the connected client, and a thread still blocked on the other client is
            // left running.
            if (_connectedPipe != null)
            {
                _connectedPipe.Stop();
                _connectedPipe = null;
            }
        }
        public static void SendMessage(PipePacket packet)
        {
            if(_connectedPipe != null)
            {
                _connectedPipe.SendMessage(packet);
            }
        }
        public static PipePacket ReadMessage()
        {
            PipePacket packet = null;
            if(_connectedPipe != null)
            {
                packet = _connectedPipe.ReadMessage();
            }
            return packet;
        }

        /// <summary>
        /// A positive progress sets an absolute value, and zero or a negative value adds notch
        /// instead. For example, if the current value is 40, UpdateProgress() gives 42 and
        /// UpdateProgress(90) gives 90.
        /// </summary>
        public static void UpdateProgress(Int32 progress = 0, int notch = 2)
        {
            if (progress > 0)
                CurrentProgress = progress;
            else
                CurrentProgress += notch;

            OMENEventSource.Log.Info($"{nameof(UIHelper)}: {nameof(UpdateProgress)}(), CurrentProgress = {CurrentProgress}");

            // Values above 100 are still stored and logged but not sent. For example, 100 plus the
            // default notch gives 102, which is never sent.
            if(CurrentProgress <= 100)
            {
                SendMessage(new PipePacket
                {
                    CommandType = PipeCommandType.OC_Update,
                    Progress = CurrentProgress,
                });
            }

        }
        /// <summary>
        /// The packet carries only the command type, which is chosen from the plugged flag.
        /// </summary>
        public static void NotifyACState(bool isPlugged)
        {
            SendMessage(new PipePacket
            {
                CommandType = isPlugged? PipeCommandType.OC_Plugged: PipeCommandType.OC_unplugged
            });
        }
    }
}
