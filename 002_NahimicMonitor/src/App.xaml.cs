/*
 * Finds which of two sets of installed audio components is present, starts the native settings
 * layer for each one found, and shuts those layers down when the application exits. At startup a
 * named mutex keeps a second copy from running. Each list of uninstall registry keys is then
 * scanned through RegistryReadValue until one key has a non-empty DisplayVersion. Each match
 * stores its key path in a static field, calls the matching native Init function and sets a flag.
 * Application_Exit reads those flags, so only layers that were started get stopped.
 */
namespace NahimicMonitor
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
      /// <summary>
      /// Uninstall keys under LocalMachine, checked in list order. The first key with a non-empty
      /// DisplayVersion is stored in sNahimicRegPath and causes InitNahimicSettings to be called.
      /// </summary>
      private List<string> NahimicRegistryKeys = new List<string>() {
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{c91e8b2b-d766-452f-a564-632eb0c9083a}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{c86c5226-abea-46b1-b302-7f10ca311ce7}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{05c7b70a-5d25-419a-9b71-76900393b641}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{38ee2d7b-ccc4-4b57-86e2-3d32eb0c2afe}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{1d61a949-2913-4469-a587-847b2e9cbf41}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{81509228-88dc-4584-ae60-e95f40a7030d}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{9f687246-58e1-42c1-b02c-49def572faa8}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{8da975d5-9ed1-4f73-8fb7-96f3e9b2100f}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{01d181cf-8af5-492c-b8c3-faa7c205c420}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{97024b50-cc9a-4c2b-9272-aea1246e6bba}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{2c2e5bf3-1d6e-491f-b41f-b11b9ddc8db1}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{1aa9ce3c-690b-48d4-bf01-6b7055504765}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{cf4de9b2-a4ef-4569-8d99-d2fdd3b85cea}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{7acff911-8114-44bf-8400-0d29c4c3841c}"
      };
      /// <summary>
      /// Checked the same way as the first list. The first match is stored in sNahimicVRRegPath and
      /// causes InitNahimicVRSettings to be called.
      /// </summary>
      private List<string> NahimicVRRegistryKeys = new List<string>()
      {
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{72de99fd-06be-4630-bc3c-b947e843a326}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{cb762380-efd6-408a-9f90-0c66625b1799}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{48d3cec6-b2e7-49ee-b6a3-dd29e0335b07}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{11cb3406-ad82-401a-8494-166defd90562}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{2b61caff-3f7a-49af-9884-da3da0cf4610}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{d6102f25-bb0e-4444-bda7-cc349c8d95a5}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{29dcab99-1f56-4497-aeb0-d8eeecf554e2}",
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{3d84610f-4cfb-4165-aa15-bb859bd0f0e3}"
      };

        #region var
        #region Nahimic
        //Nahimic settings
        public static string sNahimicRegPath = "";
        /// <summary>
        /// Stays empty when no key in the VR list matches, just like sNahimicRegPath does for its
        /// list.
        /// </summary>
        public static string sNahimicVRRegPath = "";

        /// <summary>
        /// Created with initial ownership and kept for the life of the App, so a later instance's
        /// OpenExisting succeeds.
        /// </summary>
        private System.Threading.Mutex _mutex = null;
        /// <summary>
        /// Set only after the matching Init call returns. Application_Exit reads it so that each
        /// Uninit runs only when its Init ran.
        /// </summary>
        private bool bInitNahimic = false;
        private bool bInitNahimicVR = false;
        #endregion
        #endregion
        #region DLL
        #region Nahimic
        /// <summary>
        /// Each Init import here has an Uninit partner that Application_Exit calls, guarded by
        /// bInitNahimic or bInitNahimicVR.
        /// </summary>
        [DllImport("NahimicLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static private extern void InitNahimicSettings();
        [DllImport("NahimicLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static private extern void UninitNahimicSettings();
        [DllImport("NahimicLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static private extern void InitNahimicVRSettings();
        [DllImport("NahimicLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static private extern void UninitNahimicVRSettings();
        /// <summary>
        /// The native side returns a BSTR, which the marshaller turns into a managed string.
        /// </summary>
        [DllImport("NahimicLib.dll", SetLastError = true)]
        public static extern void GetCurrentProfileName([MarshalAs(UnmanagedType.BStr)] out string str);
        /// <summary>
        /// The return value is marshalled as a one-byte bool.
        /// </summary>
        [DllImport("NahimicLib.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetCurrentProfileName([MarshalAs(UnmanagedType.BStr)] string str);
        [DllImport("NahimicLib.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetRenderState();
        /// <summary>
        /// The argument is marshalled as a four-byte Win32 BOOL, while the return value is one
        /// byte.
        /// </summary>
        [DllImport("NahimicLib.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetRenderState([MarshalAs(UnmanagedType.Bool)] bool bRenderState);

        [DllImport("NahimicLib.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetVRStateEnable();
        [DllImport("NahimicLib.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SetVRStateDisable();
        #endregion
        #endregion

        #region Startup
        void Application_Startup(object sender, StartupEventArgs e)
        {
            //Prevent duplicate
            try
            {
                // If the named mutex already exists, another instance is running, so this one
                // exits at once with code 0.
                _mutex = Mutex.OpenExisting("NahimicMonitor");
                System.Environment.Exit(0);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                _mutex = new Mutex(true, "NahimicMonitor");
            }

            #region Nahimic
            // After the loop this is non-empty only when a key matched. A loop that finds nothing
            // ends holding the last key's empty result.
            string sBuffer = "";

            foreach (string sPath in NahimicRegistryKeys)
            {
              sBuffer = RegistryReadValue(RegistryHive.LocalMachine, sPath, "DisplayVersion");
              if (sBuffer != "")
              {
                sNahimicRegPath = sPath;
                break;
              }
            }

            // For example, if only the third key has DisplayVersion "1.0", the loop stops at that
            // key, sBuffer is "1.0", and initialization runs.
            if (sBuffer != "")
            {
              InitNahimicSettings();
              bInitNahimic = true;
            }

            string sBufferVR = "";

            foreach (string sPath in NahimicVRRegistryKeys)
            {
              sBufferVR = RegistryReadValue(RegistryHive.LocalMachine, sPath, "DisplayVersion");
              if (sBufferVR != "")
              {
                sNahimicVRRegPath = sPath;
                break;
              }
            }

            if (sBufferVR != "")
            {
              InitNahimicVRSettings();
              bInitNahimicVR = true;
            }

            // Nothing was found in either list, so the process ends without calling any native
            // Init.
            if (!bInitNahimic && !bInitNahimicVR)
            {
                System.Environment.Exit(0);
            }
            #endregion
        }

        /// <summary>
        /// Tries the 32-bit registry view first and falls back to the 64-bit view only when the key
        /// is absent there. If the key exists in the 32-bit view but lacks the value, the result is
        /// "" and the 64-bit view is never read. The result is also "" when the key is absent from
        /// both views. A value that is not a string makes the cast throw InvalidCastException.
        /// </summary>
        public static string RegistryReadValue(RegistryHive hKey, string sRegPath, string sValueName)
        {
            string sBuffer = "";

            RegistryKey baseKey = RegistryKey.OpenBaseKey(hKey, RegistryView.Registry32);
            RegistryKey regKey = baseKey.OpenSubKey(sRegPath);
            // The subkey holds its own handle, so the base key can be released before the value is
            // read.
            baseKey.Dispose();
            if(regKey != null) {
                sBuffer = (string)regKey.GetValue(sValueName, "");
                regKey.Dispose();
            }
            else
            {
              RegistryKey baseKey64 = RegistryKey.OpenBaseKey(hKey, RegistryView.Registry64);
              RegistryKey regKey64 = baseKey64.OpenSubKey(sRegPath);
              baseKey64.Dispose();
              if (regKey64 != null)
              {
                sBuffer = (string)regKey64.GetValue(sValueName, "");
                regKey64.Dispose();
              }
            }

            return sBuffer;
        }

        /// <summary>
        /// Stops only the native layers that Application_Startup started, going by the two flags.
        /// </summary>
        void Application_Exit(object sender, ExitEventArgs e)
        {
            if (bInitNahimic)
            {
                UninitNahimicSettings();
            }
            if(bInitNahimicVR)
            {
              UninitNahimicVRSettings();
            }
        }
        #endregion
    }
}
