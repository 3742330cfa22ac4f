/*
 * Wraps the native sandboxing library so the program can create virtual files, directories and
 * registry keys and toggle sandbox options. A static flag makes initialisation run once.
 * BoxedAppSDK_Init sets the context and then calls the native init, and BoxedAppSDK_Exit shuts
 * down only if that succeeded, so Init comes before every other call. The enums and struct mirror
 * the Win32 CreateFile and RegCreateKeyEx arguments, and AllChangesAreVirtual turns one option on
 * for the span of a using block.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;           // DllImport
using System.Runtime.InteropServices.ComTypes;  // IStream

namespace Talsatec.Virtualisation
{
    /// <summary>
    /// Wrapper around Boxed library
    /// </summary>
    class BoxedAppSDK
    {
        #region Variable
        //***************************************************************************
        // Keep Initialisation state
        //***************************************************************************
        private static bool mInitialised = false;

        //***************************************************************************
        //SPECIFIC STUFFs
        //***************************************************************************
        //
        // Predefined value of predefined Win32 registry key
        public const uint HKEY_CLASSES_ROOT = 0x80000000;
        /// <summary>
        /// The predefined hive handles all exceed Int32.MaxValue, so passing one to the Int32 hKey
        /// of BoxedAppSDK_CreateVirtualRegKey needs an unchecked cast. HKEY_CURRENT_USER, for
        /// example, becomes -2147483647.
        /// </summary>
        public const uint HKEY_CURRENT_USER = 0x80000001;
        public const uint HKEY_LOCAL_MACHINE = 0x80000002;
        public const uint HKEY_USERS = 0x80000003;

        //
        // Option index
        // When enabled, all changes done in the VIRTUAL_SYSTEM_DRIVE_LETTER (for instance
        // C:\), even when done outside the BoxedApp, will be redirected into the sandbox.
        public const uint DEF_BOXEDAPPSDK_OPTION__ALL_CHANGES_ARE_VIRTUAL = 1;

        // When enabled, all child processes of the main process are embedded into the
        // virtualization layer too. By default, child processes are first searched in
        // the virtualization layer, but if not found there (not part of BoxedApp
        // executables for instance), then it is executed outside the BoxedApp.
        public const uint DEF_BOXEDAPPSDK_OPTION__EMBED_BOXEDAPP_IN_CHILD_PROCESSES = 2;

        // Enable/disable the virtual file system
        public const uint DEF_BOXEDAPPSDK_OPTION__ENABLE_VIRTUAL_FILE_SYSTEM = 3;

        // When enabled, when a file in the BoxedApp executable directory is deleted or moved,
        // this file is backuped, the BoxedApp executable file is deleted from the
        // BoxedApp executable directory, and so created in the sandbox and respectively
        // deleted or moved in the sandbox.
        public const uint DEF_BOXEDAPPSDK_OPTION__RECREATE_VIRTUAL_FILE_AS_VIRTUAL = 4;

        // Enable/disable the virtual registry
        public const uint DEF_BOXEDAPPSDK_OPTION__ENABLE_VIRTUAL_REGISTRY = 5;

        // When enabled, virtual files (located in the sandbox) for which no
        // equivalent real files exist are hidden from BoxedApp if this one uses
        // a typical File>Open dialog box to open files.
        public const uint DEF_BOXEDAPPSDK_OPTION__HIDE_VIRTUAL_FILES_FROM_FILE_DIALOG = 6;
        #endregion

        #region BoxedAppSDK Init
        /// <summary>
        /// Raw exports, reached through the wrappers further down that share their names minus the
        /// leading underscore, so the initialisation flag tracks every native init and exit.
        /// </summary>
        [DllImport("BoxedAppSDK.dll", EntryPoint = "BoxedAppSDK_Init")]
        static extern bool _BoxedAppSDK_Init();
        [DllImport("BoxedAppSDK.dll", EntryPoint = "BoxedAppSDK_Exit")]
        static extern void _BoxedAppSDK_Exit();
        #endregion

        #region Wrappers on Windows API
        //***************************************************************************
        // File
        //***************************************************************************
        [DllImport("BoxedAppSDK.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr BoxedAppSDK_CreateVirtualFile(
           string lpFileName,
           EFileAccess dwDesiredAccess,
           EFileShare dwShareMode,
           IntPtr lpSecurityAttributes,
           ECreationDisposition dwCreationDisposition,
           EFileAttributes dwFlagsAndAttributes,
           IntPtr hTemplateFile);
        
        //***************************************************************************
        // Registry
        //***************************************************************************
        
        // Allows applications to create virtual keys
        // Keys will be send to virtual registry or not depending on the parent key
        // If parent key is created virtually (i.e. if it does not exist in the real Window
        // registry, then created key is send virtual (only BoxedApp will see this key)
        // If parent key is read from the real registry, then the created key is real
        [DllImport("BoxedAppSDK.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern int BoxedAppSDK_CreateVirtualRegKey(
           Int32 hKey,
           string lpSubKey,
           Int32 Reserved,
           string lpClass,
           RegOption dwOptions,
           RegSAM samDesired,
           SECURITY_ATTRIBUTES lpSecurityAttributes,
           out Int32 phkResult,
           out RegResult lpdwDisposition);

        /// <summary>
        /// Same export, with the security-attributes argument typed as int so callers can pass 0
        /// instead of a struct.
        /// </summary>
        [DllImport("BoxedAppSDK.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern int BoxedAppSDK_CreateVirtualRegKey(
           Int32 hKey,
           string lpSubKey,
           Int32 Reserved,
           string lpClass,
           RegOption dwOptions,
           RegSAM samDesired,
           int lpSecurityAttributes,
           out Int32 phkResult,
           out RegResult lpdwDisposition);
        
        //***************************************************************************
        // Directory
        //***************************************************************************
        [DllImport("BoxedAppSDK.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool BoxedAppSDK_CreateVirtualDirectory(
           string lpPathName,
           IntPtr lpSecurityAttributes);
        #endregion

        #region Specific BoxedAppSDK
        [DllImport("BoxedAppSDK.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern int BoxedAppSDK_RegisterCOMLibraryInVirtualRegistry(string lpFileName);

        /// <summary>
        /// Ansi marshalling sends the context as 8-bit characters. BoxedAppSDK_Init calls this
        /// before the native init on every attempt until one succeeds.
        /// </summary>
        [DllImport("BoxedAppSDK.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void BoxedAppSDK_SetContext(string code);

        /// <summary>
        /// Takes one of the DEF_BOXEDAPPSDK_OPTION__ indices declared above; AllChangesAreVirtual
        /// passes index 1.
        /// </summary>
        [DllImport("BoxedAppSDK.dll", SetLastError = true)]
        internal static extern void BoxedAppSDK_EnableOption(uint dwOptionIndex, bool bEnable);

        [DllImport("BoxedAppSDK.dll", SetLastError = true)]
        internal static extern bool BoxedAppSDK_IsOptionEnabled(uint dwOptionIndex);

        /// <summary>
        /// Creates a virtual file whose contents come from the supplied COM IStream. The access,
        /// share, disposition and attribute arguments use the flag enums below, and the result is
        /// the raw handle as an IntPtr.
        /// </summary>
        [DllImport("BoxedAppSDK.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr BoxedAppSDK_CreateVirtualFileBasedOnIStream(
           string lpFileName,
           EFileAccess dwDesiredAccess,
           EFileShare dwShareMode,
           IntPtr lpSecurityAttributes,
           ECreationDisposition dwCreationDisposition,
           EFileAttributes dwFlagsAndAttributes,
           IntPtr hTemplateFile,
           IStream Stream);
        #endregion

        #region BoxedAppSDK Functions
        /// <summary>
        /// Idempotent: after one success, later calls return true without touching the native
        /// library. A failed native init leaves mInitialised false, so the next call sets the
        /// context and tries again.
        /// </summary>
        internal static bool BoxedAppSDK_Init()
        {
            if (!mInitialised)
            {
                // Initialise context
                BoxedAppSDK_SetContext("<BOXEDAPP_CONTEXT_KEY>");

                // Initialise boxed
                mInitialised = _BoxedAppSDK_Init();

                return mInitialised;
            }

            return true;
        }

        /// <summary>
        /// Does nothing unless init succeeded. mInitialised is left true afterwards, so a later
        /// BoxedAppSDK_Init returns true without calling the native init again.
        /// </summary>
        internal static void BoxedAppSDK_Exit()
        {
            if (mInitialised)
                _BoxedAppSDK_Exit();
        }
        #endregion

        #region File
        /// <summary>
        /// The Win32 GENERIC_* rights, combined with |; for example, GenericRead | GenericWrite =
        /// 0xC0000000.
        /// </summary>
        [Flags]
        public enum EFileAccess : uint
        {
            GenericRead = 0x80000000,
            GenericWrite = 0x40000000,
            GenericExecute = 0x20000000,
            GenericAll = 0x10000000,
        }

        /// <summary>
        /// Numbered like the Win32 creation dispositions, so the values pass straight through to
        /// the native call; New corresponds to CREATE_NEW.
        /// </summary>
        public enum ECreationDisposition : uint
        {
            New = 1,
            CreateAlways = 2,
            OpenExisting = 3,
            OpenAlways = 4,
            TruncateExisting = 5
        }

        /// <summary>
        /// None (0) asks for exclusive access. Read | Write = 3 lets other handles read and write
        /// while this one is open.
        /// </summary>
        [Flags]
        public enum EFileShare : uint
        {
            None = 0x00000000,
            Read = 0x00000001,
            Write = 0x00000002,
            Delete = 0x00000004,
        }

        /// <summary>
        /// One dword carries both file attributes in the low bits and FILE_FLAG_* options in the
        /// high bits, so Normal | DeleteOnClose = 0x04000080 is a valid combination.
        /// </summary>
        [Flags]
        public enum EFileAttributes : uint
        {
            Readonly = 0x00000001,
            Hidden = 0x00000002,
            System = 0x00000004,
            Directory = 0x00000010,
            Archive = 0x00000020,
            Device = 0x00000040,
            Normal = 0x00000080,
            Temporary = 0x00000100,
            SparseFile = 0x00000200,
            ReparsePoint = 0x00000400,
            Compressed = 0x00000800,
            Offline = 0x00001000,
            NotContentIndexed = 0x00002000,
            Encrypted = 0x00004000,
            Write_Through = 0x80000000,
            Overlapped = 0x40000000,
            NoBuffering = 0x20000000,
            RandomAccess = 0x10000000,
            SequentialScan = 0x08000000,
            DeleteOnClose = 0x04000000,
            BackupSemantics = 0x02000000,
            PosixSemantics = 0x01000000,
            OpenReparsePoint = 0x00200000,
            OpenNoRecall = 0x00100000,
            FirstPipeInstance = 0x00080000
        }
        #endregion

        #region Registry
        /// <summary>
        /// Win32 registry access masks. Read is 0x20019: 0x20000 for read control plus QueryValue,
        /// EnumerateSubKeys and Notify (0x1 + 0x8 + 0x10). Execute holds the same number.
        /// </summary>
        [Flags]
        public enum RegSAM
        {
            /// <summary>
            /// Required to query the values of a registry key.
            /// </summary>
            QueryValue = 0x0001,
            /// <summary>
            /// Required to create, delete, or set a registry value.
            /// </summary>
            SetValue = 0x0002,
            /// <summary>
            /// Required to create a subkey of a registry key.
            /// </summary>
            CreateSubKey = 0x0004,
            /// <summary>
            /// Required to enumerate the subkeys of a registry key.
            /// </summary>
            EnumerateSubKeys = 0x0008,
            /// <summary>
            /// Required to request change notifications for a registry key or for subkeys of a registry key.
            /// </summary>
            Notify = 0x0010,
            /// <summary>
            /// Reserved for system use.
            /// </summary>
            CreateLink = 0x0020,
            /// <summary>
            /// Indicates that an application on 64-bit Windows should operate on the 32-bit registry view.
            /// This flag is ignored by 32-bit Windows.
            /// For more information, see Accessing an Alternate Registry View.
            /// This flag must be combined using the OR operator with the other flags in this table that
            /// either query or access registry values.
            /// Windows Server 2003: This flag is not supported.
            /// </summary>
            WOW64_32Key = 0x0200,
            /// <summary>
            /// Indicates that an application on 64-bit Windows should operate on the 64-bit registry view.
            /// This flag is ignored by 32-bit Windows.
            /// For more information, see Accessing an Alternate Registry View.
            /// This flag must be combined using the OR operator with the other flags in this table that
            /// either query or access registry values.
            /// Windows Server 2003: This flag is not supported.
            /// </summary>
            WOW64_64Key = 0x0100,
            /// <summary>
            /// 0x0300 is both view flags together, WOW64_64Key 0x0100 | WOW64_32Key 0x0200, so it
            /// masks the view bits rather than naming one view.
            /// </summary>
            WOW64_Res = 0x0300,
            Read = 0x00020019,
            /// <summary>
            /// 0x20006 = 0x20000 plus SetValue (0x2) and CreateSubKey (0x4).
            /// </summary>
            Write = 0x00020006,
            Execute = 0x00020019,
            /// <summary>
            /// 0xF003F is the 0xF0000 standard rights plus all six key-specific bits, 0x1 through
            /// 0x20, which sum to 0x3F.
            /// </summary>
            AllAccess = 0x000F003F
        }

        /// <summary>
        /// Flags for the dwOptions argument. NonVolatile is 0, the value sent when no other option
        /// is set.
        /// </summary>
        [Flags]
        public enum RegOption
        {
            /// <summary>
            /// Parameter is ignored.
            /// </summary>
            NonVolatile = 0x0000,
            /// <summary>
            /// Key is not preserved when the system is restarted.
            /// </summary>
            Volatile = 0x0001,
            /// <summary>
            /// Created key is a symbolic link.
            /// </summary>
            CreateLink = 0x0002,
            /// <summary>
            /// Open for backup or restore.
            /// </summary>
            BackupRestore = 0x0004,
            /// <summary>
            /// Open symbolic link.
            /// </summary>
            OpenLink = 0x0008
        }

        /// <summary>
        /// Returned through the out lpdwDisposition argument, so callers can tell a newly created
        /// virtual key from an existing key that was opened.
        /// </summary>
        public enum RegResult
        {
            /// <summary>
            /// New registry key was created.
            /// </summary>
            CreatedNewKey = 0x00000001,
            /// <summary>
            /// Existing key was opened.
            /// </summary>
            OpenedExistingKey = 0x00000002
        }

        /// <summary>
        /// Laid out like the Win32 SECURITY_ATTRIBUTES record. nLength conventionally holds the
        /// struct's marshalled size, and callers must fill it in because nothing here sets it.
        /// </summary>
        public struct SECURITY_ATTRIBUTES
        {
            public Int32 nLength;
            public IntPtr lpSecurityDescriptor;
            public Int32 bInheritHandle;
        }
        #endregion

        #region AllChangesAreVirtual
        /// <summary>
        /// Scope guard for the all-changes-virtual option: create it in a using block to redirect
        /// changes into the sandbox for that span. Dispose switches the option off rather than
        /// restoring its earlier state, so with two nested instances, disposing the inner one ends
        /// the outer scope's effect too.
        /// </summary>
        public class AllChangesAreVirtual : IDisposable
        {
            public AllChangesAreVirtual()
            {
                // Calls straight into the native library, so BoxedAppSDK_Init must already have
                // run.
                BoxedAppSDK_EnableOption(DEF_BOXEDAPPSDK_OPTION__ALL_CHANGES_ARE_VIRTUAL, true);
            }

            public void Dispose()
            {
                BoxedAppSDK_EnableOption(DEF_BOXEDAPPSDK_OPTION__ALL_CHANGES_ARE_VIRTUAL, false);
            }
        }
        #endregion
    }
}
