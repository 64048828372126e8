/*
 * Reads a Windows shell link (.lnk) file and extracts its target path, working directory,
 * arguments and icon path into public properties. ParseLinkFile first reads the flags from the
 * fixed-size header. It then walks the optional sections in file order: target ID list, link info,
 * string data, extra data. Each section reader consumes its part of the shared _fileReader, so
 * their order cannot change. A path becomes TargetPath only if it names an existing file, and a
 * later section overwrites an earlier one. Extra data is used only as a fallback, and any
 * exception clears all four properties.
 */
using System;
using System.IO;
using System.Text;

namespace IXVEVO.Omen.Core.Model.AppIndexer
{
    public class Win32LnkParser : IWin32LnkParser
    {
        // Although this can probably be defined on the fly from the magic itself we will
        // define the required values as constants to keep things simple
        public static readonly char EXT_SEPARATOR = '.';
        public static readonly string EXE_FILE_EXT = "exe";
        public static readonly string LNK_FILE_EXT = "lnk";

        /// <summary>
        /// Signatures of the extra data blocks that are read; blocks with any other signature are
        /// skipped using their size.
        /// </summary>
        private enum ExtraDataSignature : uint
        {
            EnvProps = 0xA0000001,
            IconEnvProps = 0xA0000007
        }

        [Flags]
        private enum LinkFlag
        {
            HasLinkTargetIdList = 0x00000001,
            HasLinkInfo = 0x00000002,
            HasName = 0x00000004,
            HasRelativePath = 0x00000008,
            HasWorkingDir = 0x00000010,
            HasArguments = 0x00000020,
            HasIconLocation = 0x00000040,
            IsUnicode = 0x00000080,
            ForceNoLinkInfo = 0x00000100,
            HasExpString = 0x00000200,
            RunInSeparateProcess = 0x00000400,
            NotUsed = 0x00000800,
            HasDarwinId = 0x00001000,

            /// <summary>
            /// Set when any of the five string items is present; ParseLinkFile tests it with a
            /// non-zero mask check because IsLinkFlagSet would need all five bits set.
            /// </summary>
            HasStringData = (HasName | HasRelativePath | HasWorkingDir | HasArguments | HasIconLocation),
        }

        [Flags]
        private enum LinkInfoFlag
        {
            VolumeIDAndLocalBasePath = 0x00000001,
            CommonNetworkRelativeLinkAndPathSuffix = 0x00000002
        }

        /// <summary>
        /// ParseLinkFile counts from this value down to zero, so at most four files are parsed: the
        /// given link and up to three link targets.
        /// </summary>
        private const int MAX_DEREFERENCE_TRIES = 3; // Don't chase your tail more than 3 times

        private const string STRING_TERMINATOR = "\0";

        /// <summary>
        /// The 32-bit flags sit 20 bytes into the header, and the first section starts right after
        /// the 76-byte header.
        /// </summary>
        private const int LNK_FILE_FLAGS_OFFSET = 20;
        private const int LNK_FILE_HEADER_LEN = 76;
        private const int SIZEOF_ASCII_CHAR = 1;
        private const int SIZEOF_UNICODE_CHAR = 2;
        private const int LNK_LINKSECTION_MIN_LEN = 36;
        /// <summary>
        /// Environment-style extra data blocks hold a 260-byte ANSI path followed by a 520-byte
        /// Unicode path.
        /// </summary>
        private const int ENV_PROP_ASCII_LEN = 260;
        private const int ENV_PROP_UNICODE_LEN = ENV_PROP_ASCII_LEN * 2;

        private const int LINKID_SIZE_OF_LINKID = 2;
        private const int LINKID_VOLUME_NAME_OFFSET = 3;
        /// <summary>
        /// Offsets within an ID list item, counted from the item start including its 2-byte size;
        /// the parser subtracts 2 because its item buffer leaves that size field out.
        /// </summary>
        private const int LINKID_NAME_OFFSET = 14;
        private const int LINKID_SIZEOF_TERMINATOR = 2;

        private const int LINKID_TYPE_FS_FOLDER_SHELL = 0x52;
        private const int LINKID_TYPE_ROOT_FOLDER_SHELL = 0x1F;

        private const int LINKID_TYPE_MASK = 0x70;
        private const int LINKID_TYPE_MASK_VOLUME_SHELL = 0x20;
        private const int LINKID_TYPE_MASK_FILE_SHELL = 0x30;
        private const int LINKID_VOLUME_SHELL_HAS_NAME = 0x01;
        private const int LINKID_VOLUME_SHELL_IS_MASK = 0x04;
        private const int LINKID_VOLUME_SHELL_IS_C = 0x23;
        private const int LINKID_VOLUME_SHELL_IS_D = 0x25;
        private const int LINKID_FILE_SHELL_IS_DIRECTORY = 0x01;
        private const int LINKID_FILE_SHELL_IS_FILE = 0x02;
        private const int LINKID_FILE_SHELL_HAS_UNICODE = 0x04;

        /// <summary>
        /// Per-parse state shared by the section readers; _fileReader is set only while
        /// ParseLinkFile has the file open, so the Do* methods work only when called from there.
        /// </summary>
        private string _lnkFileName;
        private BinaryReader _fileReader = null;
        private uint _flags;

        /// <summary>
        /// Results of the latest parse, reset to empty at the start of every attempt and on any
        /// failure.
        /// </summary>
        public string TargetPath { get; set; } = string.Empty;
        public string WorkingDirectory { get; set; } = string.Empty;
        public string Arguments { get; set; } = string.Empty;
        public string IconPath { get; set; } = string.Empty;

        public Win32LnkParser()
        {

        }

        /// <summary>
        /// With findFinalTarget true, returns the TargetPath of the last link in the chain; throws
        /// ArgumentException for a name without a .lnk extension.
        /// </summary>
        public string GetTargetPath(string file, bool findFinalTarget = false)
        {
            ParseLinkFile(file, findFinalTarget);
            return TargetPath;
        }

        public Win32LnkParser(string file, bool findFinalTarget = false)
        {
            ParseLinkFile(file, findFinalTarget);
        }

        public void ParseLinkFile(string file, bool findFinalTarget = false)
        {
            // Only the extension is checked here; if parsing the content throws, the catch below
            // leaves all results empty.
            if (!IsLnkFile(file)) { throw new ArgumentException("Supplied file must be a .LNK file"); }

            for (int dereferenceCounter = MAX_DEREFERENCE_TRIES; dereferenceCounter >= 0; dereferenceCounter--)
            {
                try
                {
                    {
                        // Cleared first so values from a previous file or a previous chain step
                        // never carry over.
                        WorkingDirectory = IconPath = Arguments = TargetPath = string.Empty;
                        _lnkFileName = file;
                        using (FileStream fs = File.OpenRead(file))
                        {
                            using (BinaryReader fileReader = new BinaryReader((Stream)fs))
                            {
                                _fileReader = fileReader;

                                // The flags decide every later step, so they are read before
                                // seeking past the header to the first section.
                                fs.Seek(LNK_FILE_FLAGS_OFFSET, SeekOrigin.Begin);
                                _flags = _fileReader.ReadUInt32();

                                fs.Seek(LNK_FILE_HEADER_LEN, SeekOrigin.Begin);

                                // Each reader consumes its section, so the next one starts
                                // wherever the stream is left.
                                if (IsLinkFlagSet(LinkFlag.HasLinkTargetIdList)) { DoLinkTargetListSection(); }
                                if (IsLinkFlagSet(LinkFlag.HasLinkInfo)) { DoLnkInfoSection(); }
                                if ((_flags & (uint)(LinkFlag.HasStringData)) != 0) { DoStringDataSection(); }
                                // Reached only when no earlier section produced an existing target
                                // file.
                                if (TargetPath.Length == 0) { DoExtraDataSection(); }
                            }
                            _fileReader = null;
                        }

                        // Expansion runs after the file is closed and only on success; Arguments
                        // is not expanded.
                        TargetPath = Environment.ExpandEnvironmentVariables(TargetPath);
                        WorkingDirectory = Environment.ExpandEnvironmentVariables(WorkingDirectory);
                        IconPath = Environment.ExpandEnvironmentVariables(IconPath);
                    }
                }
                catch (Exception)
                {
                    // Any failure, whether an I/O error or a read past the data, leaves all four
                    // properties empty rather than partly filled.
                    WorkingDirectory = IconPath = Arguments = TargetPath = string.Empty;
                }

                // After a failure TargetPath is empty, so the chain stops as well.
                if (!findFinalTarget || !IsLnkFile(TargetPath)) { break; }

                // The next pass parses the target link and replaces every result with that link's
                // values.
                file = TargetPath;
            }
        }

        // Check if the filename supplied matches the required extension
        private static bool FileExtensionMatches(string fileName, string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                throw new ArgumentException("Invalid extension");
            }
            // The separator must sit directly before the extension: a.LNK matches, while alnk and
            // the bare name lnk do not.
            return (!string.IsNullOrEmpty(fileName)) && (fileName.Length > extension.Length) &&
                    (fileName[fileName.Length - extension.Length - 1] == EXT_SEPARATOR) &&
                    (fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase));
        }

        // Check if the passed in filename is a LNK file based on its extension
        public static bool IsLnkFile(string fileName)
        {
            return FileExtensionMatches(fileName, LNK_FILE_EXT);
        }

        // Check if the passed in filename is an EXE file based on its extension
        public static bool IsExeFile(string fileName)
        {
            return FileExtensionMatches(fileName, EXE_FILE_EXT);
        }

        private bool IsLinkFlagSet(LinkFlag linkFlag)
        {
            return IsFlagSet(_flags, (uint)linkFlag);
        }

        private bool IsLinkInfoFlagSet(uint flags, LinkInfoFlag linkInfoFlag)
        {
            return IsFlagSet(flags, (uint)linkInfoFlag);
        }

        private bool IsFlagSet(uint flags, uint flag)
        {
            return (flags & flag) == flag;

        }

        // Read a string from a StringData item, taking into account the ascii/unicode multipliers
        private string ReadStringDataItem(int charSize)
        {
            // The stored length counts characters, so a length of 5 reads 10 bytes when charSize
            // is 2.
            int strLen = _fileReader.ReadUInt16();
            byte[] strBytes = _fileReader.ReadBytes(strLen * charSize);
            return (charSize != Win32LnkParser.SIZEOF_UNICODE_CHAR) ? Encoding.ASCII.GetString(strBytes) : Encoding.Unicode.GetString(strBytes);
        }

        // As above but we don't need to know what the string was :-)
        private void SkipStringDataItem(int charSize)
        {
            int strLen = _fileReader.ReadUInt16();
            _fileReader.BaseStream.Seek(strLen * charSize, SeekOrigin.Current);
        }

        private void DoLinkTargetListSection()
        {

            var startPos = _fileReader.BaseStream.Position;
            // The loop stops 2 bytes short of the list's end, where the empty item that terminates
            // the list lies.
            uint totalIdListLen = _fileReader.ReadUInt16();
            byte[] linkIDTargetList = _fileReader.ReadBytes((int)totalIdListLen);
            string path = string.Empty;

            for (int linkTargetsPtr = 0; linkTargetsPtr < totalIdListLen - 2; /* Do nothing */)
            {
                // Each item's 2-byte size counts those 2 bytes. After subtracting them, itemIdSize
                // is both the length of the body copied below and the step to the next item.
                uint itemIdSize = (uint)BitConverter.ToUInt16(linkIDTargetList, linkTargetsPtr);
                linkTargetsPtr += 2;
                itemIdSize -= 2;

                byte[] itemIdListEntry = new byte[itemIdSize];
                Buffer.BlockCopy(linkIDTargetList, linkTargetsPtr, itemIdListEntry, 0, (int)itemIdSize);

                // The first body byte is the item type. Root and filesystem-folder items add
                // nothing, a volume item with a name replaces the path start, and file items
                // append a name.
                byte type = itemIdListEntry[0];

                if (type != LINKID_TYPE_FS_FOLDER_SHELL && type != LINKID_TYPE_ROOT_FOLDER_SHELL)
                {
                    if ((type & LINKID_TYPE_MASK) == LINKID_TYPE_MASK_VOLUME_SHELL)
                    {
                        if ((type & LINKID_VOLUME_SHELL_HAS_NAME) == LINKID_VOLUME_SHELL_HAS_NAME)
                        {
                            uint nameLen = itemIdSize - LINKID_VOLUME_NAME_OFFSET;
                            byte[] name = new byte[nameLen];
                            Buffer.BlockCopy(itemIdListEntry, LINKID_VOLUME_NAME_OFFSET - 2, name, 0, (int)nameLen);
                            string nameZ = Encoding.ASCII.GetString(name);
                            // Cut at the first NUL; a name without one makes Substring throw,
                            // which ParseLinkFile's catch handles.
                            nameZ = nameZ.Substring(0, nameZ.IndexOf(STRING_TERMINATOR));
                            path = nameZ;
                        }
                        else if ((type & LINKID_VOLUME_SHELL_IS_MASK) == LINKID_VOLUME_SHELL_IS_C)
                        {
                            path = "C:";
                        }
                        else if ((type & LINKID_VOLUME_SHELL_IS_MASK) == LINKID_VOLUME_SHELL_IS_D)
                        {
                            path = "D:";
                        }
                    }
                    else if ((type & LINKID_TYPE_MASK) == LINKID_TYPE_MASK_FILE_SHELL)
                    {
                        // The file name starts 14 bytes into the item (12 into the body) and is
                        // read as Unicode when the type's unicode bit is set, ASCII otherwise.
                        bool isUnicode = (type & LINKID_FILE_SHELL_HAS_UNICODE) == LINKID_FILE_SHELL_HAS_UNICODE;
                        uint nameLength = itemIdSize - LINKID_NAME_OFFSET;
                        byte[] name = new byte[nameLength];
                        Buffer.BlockCopy(itemIdListEntry, LINKID_NAME_OFFSET - 2, name, 0, (int)nameLength);
                        string nameZ = isUnicode ? Encoding.Unicode.GetString(name) : Encoding.ASCII.GetString(name);
                        nameZ = nameZ.Substring(0, nameZ.IndexOf(STRING_TERMINATOR));
                        // A volume name C:\ followed by file items Games and game.exe gives
                        // C:\Games\game.exe.
                        path = Path.Combine(path, nameZ);
                    }
                }

                linkTargetsPtr += (int)itemIdSize;
            }

            // A folder or a missing file leaves TargetPath unchanged for later sections to fill.
            SetToTargetPathIfExists(path);
        }

        /// <summary>
        /// Any exception is swallowed, so a malformed path just counts as no match.
        /// </summary>
        private bool SetToTargetPathIfExists(string targetPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(targetPath))
                {
                    if (File.Exists(targetPath))
                    {
                        TargetPath = targetPath;
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        // Get the target path from the LinkInfo block
        private void DoLnkInfoSection()
        {
            if (!IsLinkFlagSet(LinkFlag.ForceNoLinkInfo))
            {
                string path = string.Empty;

                // read the LinkInfo block to determine where the string data can be found
                var startPos = _fileReader.BaseStream.Position;

                // LinkInfo header: total size, header size, flags, a skipped 4-byte volume offset,
                // then the ANSI local base path offset; all offsets count from the block start.
                uint linkInfoLen = _fileReader.ReadUInt32();
                uint dataStart = _fileReader.ReadUInt32();
                uint linkInfoFlags = _fileReader.ReadUInt32();
                _fileReader.BaseStream.Seek(4, SeekOrigin.Current);
                int pathOffset = _fileReader.ReadInt32();
                int unicodePathOffset = 0;

                if (IsLinkInfoFlagSet(linkInfoFlags, LinkInfoFlag.VolumeIDAndLocalBasePath))
                {
                    // A header of at least 36 bytes has extra offsets; the two after the base path
                    // offset are skipped to reach the Unicode base path offset.
                    if (dataStart >= LNK_LINKSECTION_MIN_LEN)
                    {
                        _fileReader.BaseStream.Seek(8, SeekOrigin.Current);
                        unicodePathOffset = _fileReader.ReadInt32();
                    }
                }

                // Reads from the end of the header to the end of the block, which also leaves the
                // stream at the start of the next section.
                _fileReader.BaseStream.Seek(startPos + dataStart, SeekOrigin.Begin);
                long len = (long)linkInfoLen - dataStart;
                byte[] data = _fileReader.ReadBytes((int)len);

                if (unicodePathOffset > 0)
                {
                    // Offsets count from the block start but data begins after the header, so
                    // dataStart is subtracted: an offset of 60 with a 36-byte header starts at
                    // data[24].
                    var start = (int)(unicodePathOffset - dataStart);
                    var length = (int)(len - start);
                    path = new string(Encoding.Unicode.GetChars(data, start, length));
                }
                else if (pathOffset > 0)
                {
                    var start = (int)(pathOffset - dataStart);
                    var length = (int)(len - start);
                    path = Encoding.ASCII.GetString(data, start, length);
                }
                // Every NUL is removed rather than cutting at the first one, so any string stored
                // after the base path in the block is appended to it.
                path = path.Replace(STRING_TERMINATOR, string.Empty);

                SetToTargetPathIfExists(path);
            }
        }

        // Get all of the required string data
        private void DoStringDataSection()
        {
            int charSize = (IsLinkFlagSet(LinkFlag.IsUnicode)) ? SIZEOF_UNICODE_CHAR : SIZEOF_ASCII_CHAR;

            // Skip the description
            if (IsLinkFlagSet(LinkFlag.HasName)) { SkipStringDataItem(charSize); }

            // Get the relative path to the file
            if (IsLinkFlagSet(LinkFlag.HasRelativePath))
            {
                // Resolved against the folder of the .lnk file, not the current directory, and
                // kept only if it names an existing file.
                string relPath = ReadStringDataItem(charSize);
                string combined = Path.Combine(Path.GetDirectoryName(_lnkFileName), relPath);
                try
                {
                    string path = Path.GetFullPath(combined);
                    SetToTargetPathIfExists(path);
                }
                catch { }
            }

            // Get the working directory
            if (IsLinkFlagSet(LinkFlag.HasWorkingDir)) { WorkingDirectory = ReadStringDataItem(charSize); }

            // Get the arguments
            if (IsLinkFlagSet(LinkFlag.HasArguments)) { Arguments = ReadStringDataItem(charSize); }

            // And the icon path
            if (IsLinkFlagSet(LinkFlag.HasIconLocation)) { IconPath = ReadStringDataItem(charSize); }

        }

        // Get any extra data items that may be present
        private void DoExtraDataSection()
        {
            // See if an environment variable section exists...
            uint itemLength;
            // startPos tracks the start of the current block.
            var startPos = _fileReader.BaseStream.Position;
            // Each block begins with a 32-bit size that includes itself; a value of 4 or less ends
            // the loop.
            while ((itemLength = _fileReader.ReadUInt32()) > 4)
            {

                ExtraDataSignature sig = (ExtraDataSignature)_fileReader.ReadUInt32();
                switch (sig)
                {
                    // environment path
                    case ExtraDataSignature.EnvProps:
                        // Only the Unicode copy is kept, cut at its first NUL.
                        _fileReader.BaseStream.Seek(ENV_PROP_ASCII_LEN, SeekOrigin.Current); // skip ascii string
                        byte[] ut = _fileReader.ReadBytes(ENV_PROP_UNICODE_LEN);
                        TargetPath = Encoding.Unicode.GetString(ut).Split(STRING_TERMINATOR[0])[0];
                        break;

                    // icon path
                    case ExtraDataSignature.IconEnvProps:
                        _fileReader.BaseStream.Seek(ENV_PROP_ASCII_LEN, SeekOrigin.Current); // skip ascii string
                        byte[] data = _fileReader.ReadBytes(ENV_PROP_UNICODE_LEN);
                        IconPath = Encoding.Unicode.GetString(data).Split(STRING_TERMINATOR[0])[0];
                        break;
                }

                // Jumps by the block's size from its start, so unknown signatures and unread bytes
                // of known blocks are skipped.
                startPos += itemLength;
                _fileReader.BaseStream.Seek(startPos, SeekOrigin.Begin);

            }
        }
    }
}
