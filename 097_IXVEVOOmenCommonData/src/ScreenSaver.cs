/*
 * Makes the GUI executable the screen saver of the .DEFAULT profile in HKEY_USERS and can reverse
 * that change. Earlier values are kept in a backup subkey. Install opens both keys, backs up the
 * four current screen-saver values only when no backup exists yet, writes its own values with the
 * active flag last, and closes the keys. Uninstall deletes those values, and UninstallReg just
 * switches them off. The LocalMachine methods save, override and restore an OptOut value under a
 * per-SID key, found through the auto-logon SID stored under Winlogon. Every public method except
 * CreateLocalMachine catches exceptions and reports failure through its bool result.
 */
namespace IXVEVO.Omen.CommonData
{
    using Microsoft.Win32;
    using System;
    using System.Diagnostics;
    using System.IO;
    using IXVEVO.Omen.Core.Common.Extensions;

    public class ScreenSaver
    {
        /// <summary>
        /// The path is relative to HKEY_USERS.
        /// </summary>
        private const string RegPath = @".DEFAULT\Control Panel\Desktop";

        private const string LogonRegPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";

        /// <summary>
        /// The backup is a subkey of the key being changed, so it persists between runs. Its
        /// ScreenSaveActive value also serves as the marker that a backup has already been made.
        /// </summary>
        private static readonly string RegBackupPath = RegPath + @"\ScreenSaverBackup";

        private static readonly string SettingRegPath = LogonRegPath + @"\UserARSO";

        private const string ValueNameLogon = "AutoLogonSID";

        private const string ValueNameOptOut = "OptOut";

        private const string ValueNameOptOutBackup = "OptOutBackup";

        /// <summary>
        /// InstallLocalMachine writes this value to OptOut after copying the previous value into
        /// OptOutBackup.
        /// </summary>
        private const int ReopenDisable = 1;

        private const string ValueNameBackup = "ScreenSaveBackup";

        private const string ValueNameActive = "ScreenSaveActive";

        private const string ValueNameIsSecure = "ScreenSaverIsSecure";

        private const string ValueNameTimeOut = "ScreenSaveTimeOut";

        private const string ValueNameExe = "SCRNSAVE.EXE";

        /// <summary>
        /// These settings are written as registry strings. TimeOut is in seconds, so "1" starts the
        /// screen saver after one idle second, and IsSecure "0" means no password is required on
        /// resume.
        /// </summary>
        private const string Active = "1";

        private const string Inactive = "0";

        private const string IsSecure = "0";

        private const string TimeOut = "1";

        private const string GuiExe = CommonConsts.GuiAppName + ".exe";

        /// <summary>
        /// Both desktop keys are null until Create runs and are open with write access from Create
        /// until Close.
        /// </summary>
        private RegistryKey _regKey;

        private RegistryKey _regKeyBackup;

        private RegistryKey _regKeySid;

        private void Create()
        {
            // CreateSubKey opens the key if it exists or creates it, in both cases with write
            // access, so Backup and Install can write to it.
            _regKey = Registry.Users.CreateSubKey(RegPath, true);
            _regKeyBackup = Registry.Users.CreateSubKey(RegBackupPath, true);
        }

        /// <summary>
        /// Only closes the keys; the fields keep referring to the closed keys, so Create must run
        /// again before they are reused.
        /// </summary>
        private void Close()
        {
            if (_regKey != null)
            {
                _regKey.Close();
            }

            if (_regKeyBackup != null)
            {
                _regKeyBackup.Close();
            }
        }

        private void Backup()
        {
            string value = null;

            if (_regKey != null && _regKeyBackup != null)
            {
                // Only values that exist are copied, and an absent value leaves no backup entry,
                // so Restore deletes it. The string cast throws for a value of another registry
                // type, and Install's catch handles that.
                value = (string)_regKey.GetValue(ValueNameActive);
                if (value != null)
                {
                    _regKeyBackup.SetValue(ValueNameActive, value);
                }

                value = (string)_regKey.GetValue(ValueNameIsSecure);
                if (value != null)
                {
                    _regKeyBackup.SetValue(ValueNameIsSecure, value);
                }

                value = (string)_regKey.GetValue(ValueNameTimeOut);
                if (value != null)
                {
                    _regKeyBackup.SetValue(ValueNameTimeOut, value);
                }

                value = (string)_regKey.GetValue(ValueNameExe);
                if (value != null)
                {
                    _regKeyBackup.SetValue(ValueNameExe, value);
                }

                // Flushes the backup to disk before Install overwrites the live values.
                _regKeyBackup.Flush();
            }
        }

        /// <summary>
        /// Reverses Backup: every value present in the backup is copied back, and every missing one
        /// is deleted from the live key. DeleteValue without throwOnMissingValue throws if the live
        /// key lacks that value as well.
        /// </summary>
        private void Restore()
        {
            string value = null;

            if (_regKey != null && _regKeyBackup != null)
            {
                value = (string)_regKeyBackup.GetValue(ValueNameActive);
                if (value != null)
                {
                    _regKey.SetValue(ValueNameActive, value);
                }
                else
                {
                    _regKey.DeleteValue(ValueNameActive);
                }

                value = (string)_regKeyBackup.GetValue(ValueNameIsSecure);
                if (value != null)
                {
                    _regKey.SetValue(ValueNameIsSecure, value);
                }
                else
                {
                    _regKey.DeleteValue(ValueNameIsSecure);
                }

                value = (string)_regKeyBackup.GetValue(ValueNameTimeOut);
                if (value != null)
                {
                    _regKey.SetValue(ValueNameTimeOut, value);
                }
                else
                {
                    _regKey.DeleteValue(ValueNameTimeOut);
                }

                value = (string)_regKeyBackup.GetValue(ValueNameExe);
                if (value != null)
                {
                    _regKey.SetValue(ValueNameExe, value);
                }
                else
                {
                    _regKey.DeleteValue(ValueNameExe);
                }

                _regKey.Flush();
            }
        }

        /// <summary>
        /// Runs the command through cmd /c without a window, blocks until it finishes and returns
        /// the exit code. Uninstall discards that code, so a failed REG DELETE (for example, when
        /// the value is already absent) does not make it return false.
        /// </summary>
        private int ExecuteCommand(string command)
        {
            ProcessStartInfo procInfo = new ProcessStartInfo("cmd.exe",
                "/c " + command)
            {
                CreateNoWindow = true,
                UseShellExecute = false
            };

            Process proc = Process.Start(procInfo);
            proc.WaitForExit();

            int result = proc.ExitCode;
            proc.Close();

            return result;
        }

        public bool Install()
        {
            bool success = true;

            try
            {
                Create();

                // A backed-up ScreenSaveActive value means an earlier Install already made the
                // backup. Skipping Backup in that case stops a repeated Install from overwriting
                // the saved values with this program's own settings.
                string value = (string)_regKeyBackup.GetValue(ValueNameActive);
                if (value == null)
                {
                    this.LogInfo("Install(), Backup()", "Install");
                    Backup();
                }
                else
                {
                    this.LogInfo("Install(), ScreenSaveActive = " + value, "Install");
                }

                if (_regKey != null)
                {
                    string exePath = Path.Combine(CommonConsts.GuiAppTargetDir, GuiExe);
                    this.LogError("Install path: " + exePath, "Install");

                    _regKey.SetValue(ValueNameIsSecure, IsSecure);
                    _regKey.SetValue(ValueNameTimeOut, TimeOut);
                    _regKey.SetValue(ValueNameExe, exePath);
                    _regKey.SetValue(ValueNameActive, Active); // this line should be at the last
                    _regKey.Flush();
                }

                Close();
            } catch (Exception exception)
            {
                this.LogError("Install(), exception: " + exception.Message, "Install");
                success = false;
            }

            return success;
        }

        public bool Uninstall()
        {
            bool success = true;

            try
            {
                // Deletes the four values outright through reg.exe instead of restoring them from
                // the backup subkey; /f suppresses the confirmation prompt. Only an exception from
                // starting cmd sets success to false.
                ExecuteCommand(@"REG DELETE ""HKEY_USERS\.DEFAULT\Control Panel\Desktop"" /v ScreenSaveActive /f");
                ExecuteCommand(@"REG DELETE ""HKEY_USERS\.DEFAULT\Control Panel\Desktop"" /v SCRNSAVE.EXE /f");
                ExecuteCommand(@"REG DELETE ""HKEY_USERS\.DEFAULT\Control Panel\Desktop"" /v ScreenSaveTimeOut /f");
                ExecuteCommand(@"REG DELETE ""HKEY_USERS\.DEFAULT\Control Panel\Desktop"" /v ScreenSaverIsSecure /f");
            }
            catch (Exception exception)
            {
                this.LogError("Uninstall(), exception: " + exception.Message, "Uninstall");
                success = false;
            }

            return success;
        }

        public bool UninstallReg()
        {
            bool success = true;

            try
            {
                this.LogInfo("Enter UninstallReg()", "UninstallReg");

                // Opens or creates the key and sets only ScreenSaveActive to "0", leaving the
                // executable path, timeout and secure flag untouched.
                RegistryKey key = Registry.Users.CreateSubKey(RegPath, true);
                if (key != null)
                {
                    key.SetValue(ValueNameActive, Inactive); // this line should be at the last
                    key.Close();
                    key.Flush();
                    key.Dispose();
                }
            }
            catch (Exception exception)
            {
                this.LogError("UninstallReg(), exception: " + exception.Message, "UninstallReg");
                success = false;
            }

            return success;
        }

        public void CreateLocalMachine()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(LogonRegPath, true);                // this is on HKEY_LOCAL_MACHINE, no need to create

            if (key != null)
            {
                // Leaves _regKeySid unchanged (null on a fresh instance) if the Winlogon key or
                // the AutoLogonSID value is missing; the callers then write nothing. Opening
                // HKEY_LOCAL_MACHINE for writing throws without sufficient rights, and this method
                // does not catch that.
                string value = (string)key.GetValue(ValueNameLogon);
                if (value != null)
                {
                    // Builds the per-SID key: a SID value s gives Winlogon\UserARSO\s.
                    string theSettingRegPath = SettingRegPath + @"\" + value;
                    _regKeySid = Registry.LocalMachine.OpenSubKey(theSettingRegPath, true);    // this is on HKEY_LOCAL_MACHINE, no need to create
                }
            }
        }

        private void CloseLocalMachine()
        {
            if (_regKeySid != null)
            {
                _regKeySid.Close();
            }
        }

        public bool InstallLocalMachine()
        {
            bool success = true;

            try
            {
                CreateLocalMachine();

                if (_regKeySid != null)
                {
                    // The unboxing cast needs OptOut to exist as a DWORD. If it is missing,
                    // GetValue returns null, the cast throws before anything is written, and the
                    // method returns false.
                    int value = (int)_regKeySid.GetValue(ValueNameOptOut);

                    _regKeySid.SetValue(ValueNameOptOutBackup, value);
                    _regKeySid.SetValue(ValueNameOptOut, ReopenDisable);    // this line should be at the last
                    _regKeySid.Flush();
                }

                CloseLocalMachine();
            }
            catch (Exception exception)
            {
                this.LogError("InstallLocalMachine(), exception: " + exception.Message, "InstallLocalMachine");
                success = false;
            }

            return success;
        }

        public bool UninstallLocalMachine()
        {
            bool success = true;

            try
            {
                CreateLocalMachine();

                if (_regKeySid != null)
                {
                    // The same rule applies to OptOutBackup: if InstallLocalMachine never stored
                    // it, the cast throws and OptOut is left unchanged.
                    int value = (int)_regKeySid.GetValue(ValueNameOptOutBackup);

                    _regKeySid.DeleteValue(ValueNameOptOutBackup);
                    _regKeySid.SetValue(ValueNameOptOut, value);
                    _regKeySid.Flush();
                }

                CloseLocalMachine();
            }
            catch (Exception exception)
            {
                this.LogError("UninstallLocalMachine(), exception: " + exception.Message, "UninstallLocalMachine");
                success = false;
            }

            return success;
        }
    }
}
