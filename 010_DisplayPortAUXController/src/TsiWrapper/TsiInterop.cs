using System;
using System.Runtime.InteropServices;
using System.IO;


namespace TsiWrapper
{
    
    /// <summary>
    /// Represents a class designed to interface with an external DLL (TSI.dll) for performing test and measurement operations.
    /// This class handles the initialization, configuration, and execution of tests related to device communication.
    /// </summary>
    /// <remarks>
    /// The <see cref="TsiInterop"/> class is structured to provide a comprehensive interface for integrating device testing capabilities
    /// into applications using external libraries. It supports operations such as loading test resources, initializing test environments,
    /// and handling device communication through various aspects of the test cycle.
    /// </remarks>

    public class TsiInterop
    {

        // Importing functions from the TSI.dll library for various operations related to device testing and communication.
        // These extern methods facilitate initialization and cleanup of TSI resources, fetching error descriptions,
        // setting search masks for device searches, querying device information and parameters, and managing the lifecycle
        // of device surrogates. Additionally, functions for output configuration, test result logging, and capturing
        // reference signals are included.

        #region DllImport
        // External method declaration from the TSI.dll library, used for initializing TSI resources.
        // This method is part of the TSI.dll which is responsible for managing test and measurement operations.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int TSI_Init(uint TSI_CURRENT_VERSION);

        // External method declaration to clean up TSI resources using the TSI.dll library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int TSI_Clean();

        // External method declaration to get a string description for an error code from the TSI library.
        // This method takes an error code and fills a pointer with an error description from the external library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int TSI_MISC_GetErrorDescription(int ErrorCode, System.IntPtr ErrorString, uint StringMaxLen);

        // External method declaration to set capability bits in a search mask used for device searching within TSI.dll.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSI_DEV_SetSearchMask(uint RequiredCaps, uint UnallowedCaps);

        // External method declaration to get information about a specific device in a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSI_DEV_GetDeviceInfo(uint DeviceID, uint[] DeviceCaps);

        // External method declaration to get the number of parameters supported by a specific device from a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSI_DEV_GetParameterCount(uint ID);

        // External method declaration to get parameter information about a specific device from a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSI_DEV_GetParameterID(uint ID, int ParameterIndex, uint[] ParamID, uint[] ParamFlags);

        // External method declaration to get the number of compatible devices in a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSI_DEV_GetDeviceCount();

        // External method declaration to get the name of a device using its ID from a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSI_DEV_GetDeviceName(uint DeviceID, System.IntPtr DevNameString, uint NameStringMaxLength);

        // External method declaration to get the count of playback devices from a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSI_APREV_GetDeviceCount();

        // External method declaration to get the name of an audio playback device from a specified DLL.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSI_APREV_GetDeviceName(uint PlaybackDeviceID, System.IntPtr PlaybackDeviceNameString, uint NameStringMaxLen);

        // External method declaration to select a device from the available playback device list within a DLL.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_APREV_SelectDevice(System.IntPtr Device, uint DeviceID);

        // External method declaration to open a device surrogate identified by an ID using CallingConvention.Cdecl.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr TSIX_DEV_OpenDevice(uint DeviceID,out int Result);

        // External method declaration to close a device using a handle.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_DEV_CloseDevice(System.IntPtr Device);

        // External method declaration to get the number of parameters in a video output using a device handle.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VOUT_GetParameterCount(System.IntPtr Device, uint OutputID);

        // External method declaration to get parameter information from a video output using a device handle.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VOUT_GetParameterID(System.IntPtr Device, uint OutputID, int ParameterIndex, uint[] ParamID, uint[] ParamFlags);

        // External method declaration to get the total output count of a specified device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VOUT_GetOutputCount(System.IntPtr Device);

        // External method declaration to retrieve the name of a video output from a specified device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VOUT_GetOutputName(System.IntPtr Device, uint OutputID, System.IntPtr OutputNameString, uint NameStringMaxLength);

        // External method declaration to select a video output of a device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VOUT_Select(System.IntPtr Device, uint OutputID);

        // External method declaration to enable a device output from a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VOUT_Enable(System.IntPtr Device, int Flags);

        // External method declaration to disable a device output from a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VOUT_Disable(System.IntPtr Device);

        // External method declaration to begin logging test results from a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_REP_BeginLogRecord(System.IntPtr Device, System.IntPtr TargetFile, System.IntPtr DUT_Information);

        // External method declaration to end logging test results from a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_REP_EndLogRecord(System.IntPtr Device);

        // External method declaration to obtain the number of tests available in the test sequencer of a device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_TS_GetTestCount(System.IntPtr Device);

        // External method declaration to retrieve detailed information about a specific test in the test sequencer from a device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_TS_GetTestInfo(System.IntPtr Device, int TestIndex, int[] ID, System.IntPtr TestName, uint TestNameMaxLength);

        // External method declaration to get the number of available parameters for a specific test in the test sequencer from a device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_TS_GetTestParameterCount(System.IntPtr Device, int ID);

        // External method declaration to retrieve the ID of a parameter from the test sequencer for a specific device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_TS_GetTestParameterID(System.IntPtr Device, int ID, int ParameterIndex, uint[] ParamID, uint[] ParamFlags);

        // External method declaration to retrieve a configuration item from the test sequencer for a specified device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_TS_GetConfigItem(System.IntPtr Device, uint ConfigItemID, System.IntPtr ConfigItemData, long ItemMaxSize);

        // External method declaration to get the number of input channels in the video input block of a device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VIN_GetInputCount(System.IntPtr Device);

        // External method declaration to retrieve the name of a video input channel from a device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VIN_GetInputName(IntPtr Device, uint InputID, IntPtr InputNameString, uint NameStringMaxLen);

        // External method declaration to select a video input channel of the device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VIN_Select(System.IntPtr Device, uint InputID);

        // External method declaration to enable a device input from a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VIN_Enable(System.IntPtr Device, int Flags);

        // External method declaration to disable a device input from the TSI.dll library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_VIN_Disable(System.IntPtr Device);

        // External method declaration to wait for an input signal from a defined TSI API device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_TS_WaitInputSignal(System.IntPtr Device, uint MaxWait);

        // External method declaration to capture a reference image from a device input.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_TS_CaptureReference(System.IntPtr Device, int RequiredMatches, int RefIndex);

        // External method declaration to save a reference image to a specified file using a device handle.
        [DllImport(@"TSI.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_MISC_SaveReference(System.IntPtr Device, System.IntPtr FileName, uint RefIndex, int FormatID);

        // External method declaration to wait for a status log message from a device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_STLOG_WaitMessage(System.IntPtr Device, int MaxWait);

        // External method declaration to get data from a status log message using a device handle.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_STLOG_GetMessageData(System.IntPtr Device, System.IntPtr MsgBuffer, uint MaxReadSize, System.IntPtr OutputSize);

        // External method declaration to set a configuration item in the test sequencer of a DLL library for a specific device.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_TS_SetConfigItem(System.IntPtr Device, uint ConfigItemID, System.IntPtr ItemData, int ItemSize);

        // External method declaration to run a test with a necessary support of a DLL library.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_TS_RunTest(System.IntPtr Device, int TestID);

        // External method declaration to get the number of ports in a device using CallingConvention.Cdecl.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_PORT_GetCount(System.IntPtr Device);

        // External method declaration to get information about a specific port on a device using CallingConvention.Cdecl.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_PORT_GetInfo(System.IntPtr Device, int PortIndex, out uint PortID, out uint Flags, System.IntPtr PortName, int NameMaxSize);

        // External method declaration to select a port in a device using CallingConvention.Cdecl.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_PORT_Select(System.IntPtr Device, uint PortID);

        // External method declaration to deselect a port in a device using CallingConvention.Cdecl.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_PORT_Deselect(System.IntPtr Device, uint PortID);

        // External method declaration to enable a specific port in a device using CallingConvention.Cdecl.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_PORT_Enable(System.IntPtr Device, uint PortID);

        // External method declaration to disable a specific port in a device using CallingConvention.Cdecl.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_PORT_Disable(System.IntPtr Device, uint PortID);

        // External method declaration to get the number of tests supported by a DLL-based device using CallingConvention.Cdecl.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_PORT_GetTestCount(System.IntPtr Device, uint PortID);

        // External method declaration to retrieve information about a specific test on a port using CallingConvention.Cdecl.
        [DllImport(@"TSI.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TSIX_PORT_GetTestInfo(System.IntPtr Device, uint PortID, int TestIndex, out int TestID, System.IntPtr TestFlags, System.IntPtr TestName, int TestNameMaxLength);
        #endregion

        #region WTSI functions
        /// <summary>
        /// Copies the specified TSI API DLL library from the tools installation folder to the current directory if it is not already there.
        /// </summary>
        /// <param name="LibName">The name of the DLL library to copy.</param>
        /// <returns>An integer indicating the result of the operation.</returns>
        public int TSIX_LoadAPI(string LibName)
        {
            // The copy destination is built from the process's current directory at call time, not
            // from the executable's folder, so the result depends on the working directory when
            // this runs.
            string SourceFilename = Environment.CurrentDirectory + "\\\\" + LibName;
            string TargetFilename = @"C:\\Program Files\\Unigraf\\Unigraf UCD Tools\\" + LibName;

            FileInfo SourceFile = new FileInfo(SourceFilename);
            FileInfo TargetFile = new FileInfo(TargetFilename);

            // When the library is already present, nothing is copied and 12 is returned, the same
            // value as after a copy, so callers cannot tell the two cases apart from the return
            // value.
            if (SourceFile.Exists)
            {
                Console.WriteLine("TSI.dll is already in exe path");
                return 12;
            }
            else
            {
                if (TargetFile.Exists)
                {
                    // CopyTo is called without overwrite, so it throws an IOException if a file of
                    // that name appears between the Exists check and the copy.
                    TargetFile.CopyTo(SourceFilename);
                    Console.WriteLine("TSI.dll copied to exe path");
                    return 12;
                }
                else
                {
                    // The value -4 is the same code WTSI_Init returns when the library cannot be
                    // loaded, so both mean the library is unavailable.
                    Console.WriteLine("TSI.dll do not exist");
                    return TSItypes.TsiConstants.TSI_ERROR_DLL_NOT_FOUND;
                }
            }

        }

        /// <summary>
        /// Retrieves the error description for a given error code and displays it to the console.
        /// </summary>
        /// <param name="ErrorCode">The error code for which the description is to be retrieved.</param>
        public void ShowError(Int32 ErrorCode)
        {
            // 256 spaces become 257 UTF-16 characters with the terminator, that is 514 bytes of
            // unmanaged memory, while 256 is passed as the maximum length.
            string Error = new string(' ', 256);    // buffer for Error string
            IntPtr pBuffer = Marshal.StringToHGlobalUni(Error); // setting pointer
            Int32 EValue;
            EValue = WTSI_MISC_GetErrorDescription(ErrorCode, pBuffer, 256); // Running error code conversion
            Error = Marshal.PtrToStringAnsi(pBuffer); // copying error string

            // A negative return means the library had no description for this code; the numeric
            // code is printed in both branches.
            if (EValue < 0)
            {
                Console.WriteLine(String.Format("*** Error {0}: (No description available)", ErrorCode));
            }
            else
            {
                Console.WriteLine(String.Format("*** Error {0}: {1}", ErrorCode, Error));
            }

            Marshal.FreeHGlobal(pBuffer);
        }

        /// <summary>
        /// Initializes the TSI library using the specified version identifier.
        /// </summary>
        /// <param name="TSI_CURRENT_VERSION">The current version identifier of the TSI library to initialize.</param>
        /// <returns>0 if the TSI library was successfully initialized; otherwise, an error code indicating that TSI.dll could not be found or another issue occurred during initialization.</returns>
        public int WTSI_Init(uint TSI_CURRENT_VERSION)
        {
            try
            {
                // The runtime loads TSI.dll on the first call into it, so a missing library shows
                // up here as DllNotFoundException and is mapped to -4 instead of propagating.
                return TSI_Init(TSI_CURRENT_VERSION);
            }
            catch (DllNotFoundException)
            {
                return TSItypes.TsiConstants.TSI_ERROR_DLL_NOT_FOUND;
            }
        }

        /// <summary>
        /// Cleans up resources and releases memory used by the TSI library.
        /// </summary>
        /// <returns> 0 if the cleanup action resulted in success, and a negative error code if an error occured.</returns>
        public int WTSI_Clean()
        {
            // TSI_Clean is called without any check that WTSI_Init succeeded; callers pair the
            // two.
            return TSI_Clean();
        }

        /// <summary>
        /// Retrieves the description of an error code from TSI API.
        /// </summary>
        /// <param name="ErrorCode">The error code for which to retrieve the description.</param>
        /// <param name="ErrorString">A pointer to a buffer that receives the description of the error code.</param>
        /// <param name="StringMaxLen">The maximum number of characters, including the null terminator, to be copied into the ErrorString buffer.</param>
        /// <returns>An integer indicating the result of the retrieval process. A positive value represents the number of characters copied to the ErrorString buffer (excluding the null terminator), while a negative value indicates an error.</returns>
        public int WTSI_MISC_GetErrorDescription(int ErrorCode, IntPtr ErrorString, uint StringMaxLen)
        {
            return TSI_MISC_GetErrorDescription(ErrorCode, ErrorString, StringMaxLen);
        }

        /// <summary>
        /// Sets the search mask for device capabilities required and disallowed.
        /// </summary>
        /// <param name="RequiredCaps">The required device capabilities represented as a 32-bit unsigned integer.</param>
        /// <param name="UnallowedCaps">The disallowed device capabilities represented as a 32-bit unsigned integer.</param>
        /// <returns> 0 if the search mask is successfully updated, or a negative error code. </returns>
        public int WTSI_DEV_SetSearchMask(uint RequiredCaps, uint UnallowedCaps)
        {
            return TSI_DEV_SetSearchMask(RequiredCaps, UnallowedCaps);
        }

        /// <summary>
        /// Retrieves the capabilities of the specified device.
        /// </summary>
        /// <param name="DeviceID">The ID of the device to retrieve information for.</param>
        /// <param name="DeviceCaps">An array to receive the device capabilities.</param>
        /// <returns> 0 if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSI_DEV_GetDeviceInfo(uint DeviceID, uint[] DeviceCaps)
        {
            return TSI_DEV_GetDeviceInfo(DeviceID, DeviceCaps);
        }

        /// <summary>
        /// Retrieves the number of parameters supported by the specified device.
        /// </summary>
        /// <param name="ID">The ID of the target device.</param>
        /// <returns> A non-negative number of parameters supported by the device with the specified ID if successful; otherwise, a negative error code. </returns>
        public int WTSI_DEV_GetParameterCount(uint ID)
        {
            return TSI_DEV_GetParameterCount(ID);
        }

        /// <summary>
        /// Retrieves the ID and flags for a specific parameter of a device.
        /// </summary>
        /// <param name="ID">The ID of the device.</param>
        /// <param name="ParameterIndex">The index of the parameter to retrieve.</param>
        /// <param name="ParamID">An array to store the ID of the parameter.</param>
        /// <param name="ParamFlags">An array to store the flags of the parameter.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSI_DEV_GetParameterID(uint ID, int ParameterIndex, uint[] ParamID, uint[] ParamFlags)
        {
            return TSI_DEV_GetParameterID(ID, ParameterIndex, ParamID, ParamFlags);
        }

        /// <summary>
        /// Retrieves the number of available devices.
        /// </summary>
        /// <returns> The number of available devices if successful, or a negative error code otherwise. </returns>
        public int WTSI_DEV_GetDeviceCount()
        {
            return TSI_DEV_GetDeviceCount();
        }

        /// <summary>
        /// Retrieves the name of the device with the specified ID.
        /// </summary>
        /// <param name="DeviceID">The ID of the device.</param>
        /// <param name="DevNameString">A reference to a string that receives the name of the device.</param>
        /// <param name="NameStringMaxLength">The maximum length of the name string.</param>
        /// <returns> 0 if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSI_DEV_GetDeviceName(uint DeviceID, ref string DevNameString, uint NameStringMaxLength)
        {
            // The buffer holds NameStringMaxLength bytes and is read as an ANSI string up to the
            // first zero byte; it is freed before returning, so only the managed copy survives.
            IntPtr pBuffer = Marshal.AllocHGlobal((int)NameStringMaxLength);  // alloc memory for copying Device name string
            int Result = TSI_DEV_GetDeviceName(DeviceID, pBuffer, NameStringMaxLength);
            DevNameString = Marshal.PtrToStringAnsi(pBuffer);
            Marshal.FreeHGlobal(pBuffer);
            return Result;
        }

        /// <summary>
        /// Retrieves the number of available playback devices using the TSI.dll APREV_GetDeviceCount function.
        /// </summary>
        /// <returns> The number of available playback devices if successful, or a negative error code otherwise. </returns>
        public int WTSI_APREV_GetDeviceCount()
        {
            return TSI_APREV_GetDeviceCount();
        }

        /// <summary>
        /// Retrieves the name of a playback device based on its ID.
        /// </summary>
        /// <param name="PlaybackDeviceID">The ID of the playback device.</param>
        /// <param name="PlaybackDeviceNameString">A reference to a string that receives the name of the playback device.</param>
        /// <param name="NameStringMaxLen">The maximum length of the name string buffer.</param>
        /// <returns> 0 if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSI_APREV_GetDeviceName(uint PlaybackDeviceID, ref string PlaybackDeviceNameString, uint NameStringMaxLen)
        {
            IntPtr pBuffer = Marshal.AllocHGlobal((int)NameStringMaxLen);  // alloc memory for copying Playback device name string
            int Result = TSI_APREV_GetDeviceName(PlaybackDeviceID, pBuffer, NameStringMaxLen);
            PlaybackDeviceNameString = Marshal.PtrToStringAnsi(pBuffer);
            Marshal.FreeHGlobal(pBuffer);
            return Result;
        }

        /// <summary>
        /// Selects a playback device by its ID.
        /// </summary>
        /// <param name="Device">Pointer to the playback device.</param>
        /// <param name="DeviceID">ID of the playback device to be selected.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_APREV_SelectDevice(IntPtr Device, uint DeviceID)
        {
            return TSIX_APREV_SelectDevice(Device, DeviceID);
        }

        /// <summary>
        /// Opens the device with the specified DeviceID and returns the result.
        /// </summary>
        /// <param name="DeviceID">The ID of the device to open.</param>
        /// <param name="Result">The result code of the device opening operation.</param>
        /// <returns> A pointer to the opened device. </returns>
        public IntPtr WTSIX_DEV_OpenDevice(uint DeviceID, ref int Result)
        {
            // The native call writes Result as an out value, so whatever the caller put into
            // Result beforehand is ignored and overwritten.
            return TSIX_DEV_OpenDevice(DeviceID, out Result);
        }

        /// <summary>
        /// Closes the specified device.
        /// </summary>
        /// <param name="Device">The device to be closed.</param>
        /// <returns> The result of the device close operation. </returns>
        public int WTSIX_DEV_CloseDevice(IntPtr Device)
        {
            return TSIX_DEV_CloseDevice(Device);
        }

        /// <summary>
        /// Retrieves the number of parameters for a specific output of a device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <param name="OutputID">The ID of the output.</param>
        /// <returns> the number of parameters for the specified output of the device if successful; otherwise, a negative error code. </returns>
        public int WTSIX_VOUT_GetParameterCount(IntPtr Device, uint OutputID)
        {
            return TSIX_VOUT_GetParameterCount(Device, OutputID);
        }

        /// <summary>
        /// Retrieves the ID and flags of a video output parameter from a device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <param name="OutputID">The ID of the video output.</param>
        /// <param name="ParameterIndex">The index of the parameter.</param>
        /// <param name="ParamID">An array to receive the parameter ID.</param>
        /// <param name="ParamFlags">An array to receive the parameter flags.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_VOUT_GetParameterID(IntPtr Device, uint OutputID, int ParameterIndex, uint[] ParamID, uint[] ParamFlags)
        {
            return TSIX_VOUT_GetParameterID(Device, OutputID, ParameterIndex, ParamID, ParamFlags);
        }

        /// <summary>
        /// Retrieves the count of outputs of a device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <returns> The output count of the specified device if successful, or a negative error code otherwise. </returns>
        public int WTSIX_VOUT_GetOutputCount(IntPtr Device)
        {
            return TSIX_VOUT_GetOutputCount(Device);
        }

        /// <summary>
        /// Retrieves the name of a video output associated with a specific device.
        /// </summary>
        /// <param name="Device">A handle to the device.</param>
        /// <param name="OutputID">The ID of the output to get the name for.</param>
        /// <param name="OutputNameString">A reference to a string that receives the output name.</param>
        /// <param name="NameStringMaxLength">The maximum length of the output name string.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_VOUT_GetOutputName(IntPtr Device, uint OutputID, ref string OutputNameString, uint NameStringMaxLength)
        {
            IntPtr pBuffer = Marshal.AllocHGlobal((int)NameStringMaxLength);  // alloc memory for copying Output name string
            int Result = TSIX_VOUT_GetOutputName(Device, OutputID, pBuffer, NameStringMaxLength);
            OutputNameString = Marshal.PtrToStringAnsi(pBuffer);
            Marshal.FreeHGlobal(pBuffer);
            return Result;
        }

        /// <summary>
        /// Selects the video output of the device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <param name="OutputID">The ID of the video output to be selected.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_VOUT_Select(IntPtr Device, uint OutputID)
        {
            return TSIX_VOUT_Select(Device, OutputID);
        }

        /// <summary>
        /// Enables the video output of a device with specified flags.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <param name="Flags">The flags to configure the video output.</param>
        /// <returns> (0) if the device video output enabled successfully, or a negative value if an error occurred. </returns>
        public int WTSIX_VOUT_Enable(IntPtr Device, int Flags)
        {
            return TSIX_VOUT_Enable(Device, Flags);
        }

        /// <summary>
        /// Disables the video output of the specified device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_VOUT_Disable(IntPtr Device)
        {
            return TSIX_VOUT_Disable(Device);
        }

        /// <summary>
        /// Begins a log record for the specified device.
        /// </summary>
        /// <param name="Device">The pointer to the device for log record.</param>
        /// <param name="TargetFile">The target file for the log record.</param>
        /// <param name="DUT_Information">The device under test information for the log record.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_REP_BeginLogRecord(IntPtr Device, string TargetFile, string DUT_Information)
        {
            // Both strings are copied to null-terminated ANSI buffers; they are freed right after
            // the call returns, so the pointers are valid only for the duration of that call.
            IntPtr pTargetFile = Marshal.StringToHGlobalAnsi(TargetFile);   // convert source string to unmanaged memory alloc
            IntPtr pDUT_Information = Marshal.StringToHGlobalAnsi(DUT_Information);
            int Result = TSIX_REP_BeginLogRecord(Device, pTargetFile, pDUT_Information);
            Marshal.FreeHGlobal(pTargetFile);
            Marshal.FreeHGlobal(pDUT_Information);
            return Result;
        }

        /// <summary>
        /// Ends the logging of a record for a device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <returns> (0) if the device logging record ended successfully, and a negative error value otherwise. </returns>
        public int WTSIX_REP_EndLogRecord(IntPtr Device)
        {
            return TSIX_REP_EndLogRecord(Device);
        }

        /// <summary>
        /// Returns the number of tests for the specified device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <returns> the number of tests for the specified device if successful, or negative error code. </returns>
        public int WTSIX_TS_GetTestCount(IntPtr Device)
        {
            return TSIX_TS_GetTestCount(Device);
        }

        /// <summary>
        /// Gets information about a specific test of a device.
        /// </summary>
        /// <param name="Device">A handle to the device.</param>
        /// <param name="TestIndex">The index of the test.</param>
        /// <param name="ID">An array to hold the ID of the test.</param>
        /// <param name="TestName">A reference to a string that receives the name of the test.</param>
        /// <param name="TestNameMaxLength">The maximum length of the test name string.</param>
        /// <returns> The information about a specific test of the device if successful, or negative error code. </returns>
        public int WTSIX_TS_GetTestInfo(IntPtr Device, int TestIndex, int[] ID, ref string TestName, uint TestNameMaxLength)
        {
            IntPtr pBuffer = Marshal.AllocHGlobal((int)TestNameMaxLength);  // alloc memory for copying Test name string
            int Result = TSIX_TS_GetTestInfo(Device, TestIndex, ID, pBuffer, TestNameMaxLength);
            TestName = Marshal.PtrToStringAnsi(pBuffer);
            Marshal.FreeHGlobal(pBuffer);
            return Result;
        }

        /// <summary>
        /// Returns the number of test parameters for the specified device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <param name="ID">The ID of the device.</param>
        /// <returns> The number of test parameters for the specified device if successful, otherwise a negative error code. </returns>
        public int WTSIX_TS_GetTestParameterCount(IntPtr Device, int ID)
        {
            return TSIX_TS_GetTestParameterCount(Device, ID);
        }

        /// <summary>
        /// Retrieves the ID and flags of a test parameter for a device.
        /// </summary>
        /// <param name="Device">A handle to the device.</param>
        /// <param name="ID">The ID of the test.</param>
        /// <param name="ParameterIndex">The index of the test parameter.</param>
        /// <param name="ParamID">An array to store the parameter IDs.</param>
        /// <param name="ParamFlags">An array to store the parameter flags.</param>
        /// <returns>(0) if the operation succeeded, and a negative error value otherwise.</returns>
        public int WTSIX_TS_GetTestParameterID(IntPtr Device, int ID, int ParameterIndex, uint[] ParamID, uint[] ParamFlags)
        {
            return TSIX_TS_GetTestParameterID(Device, ID, ParameterIndex, ParamID, ParamFlags);
        }

        /// <summary>
        /// Retrieves the configuration item data.
        /// </summary>
        /// <param name="Device">A pointer to the device.</param>
        /// <param name="ConfigItemID">The ID of the configuration item to be retrieved.</param>
        /// <param name="ConfigItemData">The buffer to receive the configuration item data</param>
        /// <param name="ItemMaxSize">The maximum size of the configuration item data.</param>
        /// <returns>A non-negative value representing the retrieved configuration item data is equal to ItemMaxSize if successful; otherwise, a negative value indicating the error.</returns>
        public int WTSIX_TS_GetConfigItem(IntPtr Device, uint ConfigItemID, ref string ConfigItemData, int ItemMaxSize)
        {
            // ItemMaxSize bytes are allocated and the data is read back as an ANSI string up to
            // the first zero byte, whatever Result reports.
            IntPtr pBuffer = Marshal.AllocHGlobal(ItemMaxSize);  // alloc memory for copying config item data
            int Result = TSIX_TS_GetConfigItem(Device, ConfigItemID, pBuffer, ItemMaxSize);
            ConfigItemData = Marshal.PtrToStringAnsi(pBuffer);
            Marshal.FreeHGlobal(pBuffer);
            return Result;
        }

        /// <summary>
        /// Retrieves a configuration item with the specified configuration item ID from the specified device.
        /// </summary>
        /// <param name="Device">Pointer to the device.</param>
        /// <param name="ConfigItemID">Identifier of the configuration item to retrieve.</param>
        /// <param name="ConfigItemData">Reference to a uint that receives the retrieved configuration item value.</param>
        /// <returns> The size of the configuration item data, upon successful completion. Otherwise, it is negative value indicating the error. </returns>
        public int WTSIX_TS_GetConfigItem(IntPtr Device, uint ConfigItemID, ref uint ConfigItemData)
        {
            
            int Result;
            // Four bytes hold one 32-bit value. ConfigItemData is assigned even when Result is
            // negative, so check Result before using the value.
            IntPtr pBuffer = Marshal.AllocHGlobal(4);  // alloc memory for copying config item value
            Result = TSIX_TS_GetConfigItem(Device, ConfigItemID, pBuffer, 4);
            ConfigItemData = (uint)Marshal.ReadInt32(pBuffer);
            Marshal.FreeHGlobal(pBuffer);
            return Result;
        }

        /// <summary>
        /// Retrieves a configuration item from a device.
        /// </summary>
        /// <param name="Device">A pointer to the device.</param>
        /// <param name="ConfigItemID">The ID of the configuration item to retrieve.</param>
        /// <param name="ConfigItemData">Reference to an int that receives the retrieved configuration item value.</param>
        /// <returns> The size of the configuration item data, upon successful completion. Otherwise, it is negative value indicating the error.</returns>
        /// <remarks> This method calls another overloaded method to retrieve the configuration item. </remarks>
        public int WTSIX_TS_GetConfigItem(IntPtr Device, uint ConfigItemID, ref int ConfigItemData)
        {
            // The int overload goes through the uint overload and the cast keeps the bit pattern,
            // for example 0xFFFFFFFF comes back as -1.
            uint configItemDataUint = 0;
            int Result = WTSIX_TS_GetConfigItem(Device, ConfigItemID, ref configItemDataUint);
            ConfigItemData = (int)configItemDataUint;
            return Result;
        }

        /// <summary>
        /// Retrieves the configuration item data.
        /// </summary>
        /// <param name="Device">A pointer to the device.</param>
        /// <param name="ConfigItemID">The ID of the configuration item to be retrieved.</param>
        /// <param name="ConfigItemData">A pointer to the buffer that receives the configuration item data.</param>
        /// <param name="ItemMaxSize">The maximum size of the configuration item data.</param>
        /// <returns>A non - negative value representing the retrieved configuration item data is equal to ItemMaxSize if successful; otherwise, a negative value indicating the error.</returns>
        public int WTSIX_TS_GetConfigItem(IntPtr Device, uint ConfigItemID, IntPtr ConfigItemData, int ItemMaxSize)
        {
            return TSIX_TS_GetConfigItem(Device, ConfigItemID, ConfigItemData, ItemMaxSize);
        }

        /// <summary>
        /// Retrieves a config item for a device from an external library.
        /// </summary>
        /// <param name="Device">A pointer to the device.</param>
        /// <param name="ConfigItemID">The ID of the config item to retrieve.</param>
        /// <param name="ConfigItemData">An array to hold the retrieved config item data.</param>
        /// <param name="ItemMaxSize">The maximum size of the config item data.</param>
        /// <returns>A non-negative value representing the retrieved configuration item data is equal to ItemMaxSize if successful; otherwise, a negative value indicating the error.</returns>
        public int WTSIX_TS_GetConfigItem(IntPtr Device, uint ConfigItemID, ref byte[] ConfigItemData, int ItemMaxSize)
        {
            int Result;
            IntPtr pBuffer = Marshal.AllocHGlobal(ItemMaxSize);  // alloc memory for copying config item data
            Result = TSIX_TS_GetConfigItem(Device, ConfigItemID, pBuffer, ItemMaxSize);
            // A positive Result is taken as the number of bytes returned; zero or a negative value
            // leaves the caller's array untouched.
            if (Result > 0)
            {
                int Count = Result;
                // Array.Resize creates the array when ConfigItemData is null, and trims or grows
                // it to exactly Result bytes, for example a Result of 6 gives a 6-byte array.
                Array.Resize(ref ConfigItemData, Count); // resize managed array to that data count
                // The copy reads Result bytes from a buffer of ItemMaxSize bytes, so Result is
                // expected not to exceed ItemMaxSize.
                Marshal.Copy(pBuffer, ConfigItemData, 0, Count);
            }
            Marshal.FreeHGlobal(pBuffer);
            return Result;
        }

        /// <summary>
        /// Retrieves the count of inputs for a specified device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <returns>A non-negative value equal to the number of connectors of the DUT.</returns>
        public int WTSIX_VIN_GetInputCount(IntPtr Device)
        {
            return TSIX_VIN_GetInputCount(Device);
        }


        /// <summary>
        /// Retrieves the name of an input on a specified device.
        /// </summary>
        /// <param name="Device">A pointer to the device.</param>
        /// <param name="InputID">The ID of the input.</param>
        /// <param name="InputNameString">A reference to a string variable that stores the name of the input.</param>
        /// <param name="NameStringMaxLen">The maximum length of the input name string.</param>
        /// <returns> A non-negative value equal to NameStringMaxLen. If the NameStringMaxLen value is longer than the actual name of the connector, the string is null-terminated. </returns>
        public int WTSIX_VIN_GetInputName(IntPtr Device, uint InputID, ref string InputNameString, uint NameStringMaxLen)
        {
            // NameStringMaxLen bytes are allocated, and the name is read as ANSI text up to the
            // first zero byte.
            IntPtr pInputNameString = Marshal.AllocHGlobal((int)NameStringMaxLen);   // alloc memory for copying Input name string
            int Result = TSIX_VIN_GetInputName(Device, InputID, pInputNameString, NameStringMaxLen);
            InputNameString = Marshal.PtrToStringAnsi(pInputNameString);
            Marshal.FreeHGlobal(pInputNameString);
            return Result;
        }

        /// <summary>
        /// Selects an input on a device.
        /// </summary>
        /// <param name="Device">The device handle.</param>
        /// <param name="InputID">The ID of the input to select.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_VIN_Select(IntPtr Device, uint InputID)
        {
            return TSIX_VIN_Select(Device, InputID);
        }

        /// <summary>
        /// Enables input functionality with specified flags.
        /// </summary>
        /// <param name="Device">The handle of the device.</param>
        /// <param name="Flags">The flags for input functionality.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_VIN_Enable(IntPtr Device, int Flags)
        {
            return TSIX_VIN_Enable(Device, Flags);
        }

        /// <summary>
        /// Disables the input of a device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_VIN_Disable(IntPtr Device)
        {
            return TSIX_VIN_Disable(Device);
        }

        /// <summary>
        /// Waits for an input signal from the test device.
        /// </summary>
        /// <param name="Device">The device to wait for the input signal.</param>
        /// <param name="MaxWait">The maximum amount of time to wait for the input signal.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_TS_WaitInputSignal(IntPtr Device, uint MaxWait)
        {
            return TSIX_TS_WaitInputSignal(Device, MaxWait);
        }

        /// <summary>
        /// Captures a reference image from a device input.
        /// </summary>
        /// <param name="Device">A handle to the device.</param>
        /// <param name="RequiredMatches">The number of required matches for comparison.</param>
        /// <param name="RefIndex">The index to store the reference image at.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_TS_CaptureReference(IntPtr Device, int RequiredMatches, int RefIndex)
        {
            return TSIX_TS_CaptureReference(Device, RequiredMatches, RefIndex);
        }

        /// <summary>
        /// Saves a reference image to a file using a formatID (BMP = 0, PNG = 1, TIFF = 2, JPG = 3).
        /// </summary>
        /// <param name="Device">The device to save the reference from.</param>
        /// <param name="FileName">The name of the file to save the reference image to.</param>
        /// <param name="RefIndex">The index of the reference image to save.</param>
        /// <param name="FormatID">The format ID of the saved image file.</param>
        /// <returns> A non-negative number equal to the size of the file created if successful and a negative error value otherwise. </returns>
        public int WTSIX_MISC_SaveReference(IntPtr Device, string FileName, uint RefIndex, int FormatID)
        {
            // The file name is passed as a null-terminated ANSI copy that is freed as soon as the
            // call returns.
            IntPtr pFileName = Marshal.StringToHGlobalAnsi(FileName);   // convert source string to unmanaged memory alloc
            int Result = TSIX_MISC_SaveReference(Device, pFileName, RefIndex, FormatID);
            Marshal.FreeHGlobal(pFileName);
            return Result;
        }

        /// <summary>
        /// Waits for a device to receive a message.
        /// </summary>
        /// <param name="Device">The device to wait for a message.</param>
        /// <param name="MaxWait">The maximum time to wait for a message.</param>
        /// <returns> 0 if the device received a message within the specified time, otherwise a negative error code. </returns>
        public int WTSIX_STLOG_WaitMessage(IntPtr Device, int MaxWait)
        {
            return TSIX_STLOG_WaitMessage(Device, MaxWait);
        }

        /// <summary>
        /// The status line for service indication sent by the DUT as a null-terminated string.
        /// </summary>
        /// <param name="Device">The device to retrieve the message data from.</param>
        /// <param name="MsgBuffer">The buffer to store the retrieved message data.</param>
        /// <param name="MaxReadSize">The maximum size of data to read.</param>
        /// <param name="OutputSize"> Reference int that receives the number of bytes written to the message buffer, including the null terminating character. </param>
        /// <returns> A non-negative value specifying how many bytes are currently in the buffer; otherwise - negative value indicating error. </returns>
        public int WTSIX_STLOG_GetMessageData(IntPtr Device, ref string MsgBuffer, uint MaxReadSize, ref int OutputSize)
        {
            // One byte more than MaxReadSize is allocated. The caller's current OutputSize is
            // written into the 4-byte cell before the call, and read back into OutputSize
            // afterwards.
            IntPtr pMsgBuffer = Marshal.AllocHGlobal(Convert.ToInt32(MaxReadSize + 1));  // alloc memory for copying Message buffer
            IntPtr pOutputSize = Marshal.AllocHGlobal(4);
            Marshal.WriteInt32(pOutputSize, OutputSize);
            int Result = TSIX_STLOG_GetMessageData(Device, pMsgBuffer, MaxReadSize, pOutputSize);
            MsgBuffer = Marshal.PtrToStringAnsi(pMsgBuffer);
            OutputSize = Marshal.ReadInt32(pOutputSize);
            Marshal.FreeHGlobal(pOutputSize);
            Marshal.FreeHGlobal(pMsgBuffer);
            return Result;
        }

        /// <summary>
        /// The status line for service indication sent by the DUT as a null-terminated string.
        /// </summary>
        /// <param name="Device">The device to retrieve the message data from.</param>
        /// <param name="MsgBuffer">The buffer to store the retrieved message data.</param>
        /// <param name="MaxReadSize">The maximum size of data to read.</param>
        /// <param name="Outputsize"> Pointer to int. When the memory location pointed to is not NULL, it receives the number of bytes that are written to the message buffer. The value includes the null terminating character. </param>
        /// <returns> A non-negative value specifying how many bytes are currently in the buffer; otherwise - negative value indicating error. </returns>
        public int WTSIX_STLOG_GetMessageData(IntPtr Device, ref string MsgBuffer, uint MaxReadSize, IntPtr Outputsize)
        {
            // This overload allocates exactly MaxReadSize bytes and passes Outputsize through
            // unchanged, so the caller owns that memory and may pass IntPtr.Zero as the parameter
            // text allows.
            IntPtr pMsgBuffer = Marshal.AllocHGlobal(Convert.ToInt32(MaxReadSize));  // alloc memory for copying Message buffer
            int Result = TSIX_STLOG_GetMessageData(Device, pMsgBuffer, MaxReadSize, Outputsize);
            MsgBuffer = Marshal.PtrToStringAnsi(pMsgBuffer);
            Marshal.FreeHGlobal(pMsgBuffer);
            return Result;
        }

        /// <summary>
        /// Sets a configuration item in the device.
        /// </summary>
        /// <param name="Device">The device handle.</param>
        /// <param name="ConfigItemID">The configuration item ID.</param>
        /// <param name="ItemData">The data of the configuration item.</param>
        /// <param name="ItemSize">The size of the configuration item.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_TS_SetConfigItem(IntPtr Device, uint ConfigItemID, string ItemData, int ItemSize)
        {
            // ItemSize is passed as given and is not derived from the string; "ABC" occupies 4
            // bytes including its terminator.
            IntPtr pSetConfigItemData = Marshal.StringToHGlobalAnsi(ItemData);   // convert source string to unmanaged memory alloc
            int Result = TSIX_TS_SetConfigItem(Device, ConfigItemID, pSetConfigItemData, ItemSize);
            Marshal.FreeHGlobal(pSetConfigItemData);
            return Result;
        }

        /// <summary>
        /// Sets a configuration item of a device.
        /// </summary>
        /// <param name="Device">The device handle.</param>
        /// <param name="ConfigItemID">The ID of the configuration item.</param>
        /// <param name="ItemData">The data of the configuration item.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        /// <remarks> This method writes the ItemData value into unmanaged memory before calling the TSIX_TS_SetConfigItem function. </remarks>
        public int WTSIX_TS_SetConfigItem(IntPtr Device, uint ConfigItemID, uint ItemData)
        {
            int Result;
            IntPtr pBuffer = Marshal.AllocHGlobal(4);  // alloc memory for the config item value
            // The uint is stored as its 32-bit pattern in four bytes, and the size passed is
            // always 4.
            Marshal.WriteInt32(pBuffer, (int)ItemData);
            Result = TSIX_TS_SetConfigItem(Device, ConfigItemID, pBuffer, 4);
            Marshal.FreeHGlobal(pBuffer);
            return Result;
        }

        /// <summary>
        /// Sets a configuration item with the specified device, configuration item ID and item data.
        /// </summary>
        /// <param name="Device">The device to which the configuration item is set.</param>
        /// <param name="ConfigItemID">The ID of the configuration item to be set.</param>
        /// <param name="ItemData">The data of the configuration item.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_TS_SetConfigItem(IntPtr Device, uint ConfigItemID, int ItemData)
        {
            // Casting int to uint keeps the bits, so -1 is sent as 0xFFFFFFFF.
            return WTSIX_TS_SetConfigItem(Device, ConfigItemID, (uint)ItemData);
        }

        /// <summary>
        /// Sets the configuration item for a device.
        /// </summary>
        /// <param name="Device">The device.</param>
        /// <param name="ConfigItemID">The ID of the configuration item.</param>
        /// <param name="ItemData">A pointer to the item data.</param>
        /// <param name="ItemSize">The size of the item data.</param>
        /// <returns> (0) if the configuration item data is successfully set, and a negative error value otherwise. </returns>
        public int WTSIX_TS_SetConfigItem(IntPtr Device, uint ConfigItemID, IntPtr ItemData, int ItemSize)
        {
            return TSIX_TS_SetConfigItem(Device, ConfigItemID, ItemData, ItemSize);
        }

        /// <summary>
        /// Runs a specified test on a device.
        /// </summary>
        /// <param name="Device">Handle of the device.</param>
        /// <param name="TestID">ID of the test to be run.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_TS_RunTest(IntPtr Device, int TestID)
        {
            return TSIX_TS_RunTest(Device, TestID);
        }

        /// <summary>
        /// Retrieves the number of ports for a given device.
        /// </summary>
        /// <param name="Device">The device handle.</param>
        /// <returns> The count of ports for the specified device if successful; otherwise, a negative error code. </returns>
        public int WTSIX_PORT_GetCount(IntPtr Device)
        {
            return TSIX_PORT_GetCount(Device);
        }

        /// <summary>
        /// Retrieves information about a specific port of a device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <param name="PortIndex">The index of the port.</param>
        /// <param name="PortID">A reference to receive the port ID.</param>
        /// <param name="Flags">A reference to receive the port flags.</param>
        /// <param name="PortName">A reference to receive the port name.</param>
        /// <param name="NameMaxSize">The maximum size of the port name buffer.</param>
        /// <returns>(0) if the operation succeeded, and a negative error value otherwise.</returns>
        public int WTSIX_PORT_GetInfo(IntPtr Device, int PortIndex, ref uint PortID, ref uint Flags, ref string PortName, int NameMaxSize)
        {
            IntPtr pPortName = Marshal.AllocHGlobal(NameMaxSize);  // alloc memory for copying Port name string
            int Result = TSIX_PORT_GetInfo(Device, PortIndex, out PortID, out Flags, pPortName, NameMaxSize);
            PortName = Marshal.PtrToStringAnsi(pPortName);
            Marshal.FreeHGlobal(pPortName);
            return Result;
        }

        /// <summary>
        /// Selects a port for a device.
        /// </summary>
        /// <param name="Device">Handle to the device.</param>
        /// <param name="PortID">ID of the port to select.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_PORT_Select(IntPtr Device, uint PortID)
        {
            return TSIX_PORT_Select(Device, PortID);
        }

        /// <summary>
        /// Deselects a port on the specified device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <param name="PortID">The ID of the port to deselect.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_PORT_Deselect(IntPtr Device, uint PortID)
        {
            return TSIX_PORT_Deselect(Device, PortID);
        }

        /// <summary>
        /// Enables a port on the specified device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <param name="PortID">The ID of the port to enable.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_PORT_Enable(IntPtr Device, uint PortID)
        {
            return TSIX_PORT_Enable(Device, PortID);
        }

        /// <summary>
        /// Disables a specified port on the device.
        /// </summary>
        /// <param name="Device">The handle to the device.</param>
        /// <param name="PortID">The ID of the port to be disabled.</param>
        /// <returns> (0) if the operation succeeded, and a negative error value otherwise. </returns>
        public int WTSIX_PORT_Disable(IntPtr Device, uint PortID)
        {
            return TSIX_PORT_Disable(Device, PortID);
        }

        /// <summary>
        /// Retrieves the number of tests for the specified port on the device.
        /// </summary>
        /// <param name="Device">A pointer to the device.</param>
        /// <param name="PortID">The ID of the port.</param>
        /// <returns> The number of tests for the specified port if successful, or a negative error code otherwise. </returns>
        public int WTSIX_PORT_GetTestCount(IntPtr Device, uint PortID)
        {
            return TSIX_PORT_GetTestCount(Device, PortID);
        }

        /// <summary>
        /// Retrieves information about a specific test on a port of a device.
        /// </summary>
        /// <param name="Device">A pointer to the device.</param>
        /// <param name="PortID">The ID of the port.</param>
        /// <param name="TestIndex">The index of the test.</param>
        /// <param name="TestID">Reference variable to receive the test ID.</param>
        /// <param name="TestFlags">An array to receive the test flags.</param>
        /// <param name="TestName">Reference variable to receive the test name.</param>
        /// <param name="TestNameMaxLength">The maximum length of the test name.</param>
        /// <returns>(0) if the operation succeeded, and a negative error value otherwise.</returns>
        public int WTSIX_PORT_GetTestInfo(IntPtr Device, uint PortID, int TestIndex, ref int TestID, ref int[] TestFlags, ref string TestName, int TestNameMaxLength)
        {
            // One 4-byte slot is allocated for each element of TestFlags, so the array must be
            // non-null and sized by the caller; for example, 3 elements give 12 bytes.
            IntPtr pTestFlags = Marshal.AllocHGlobal(TestFlags.Length * 4);  // alloc memory for copying Test flags
            int[] AfterFlags = new int[TestFlags.Length];

            IntPtr pTestName = Marshal.AllocHGlobal(TestNameMaxLength);  // alloc memory for copying Test name string
            int Result = TSIX_PORT_GetTestInfo(Device, PortID, TestIndex, out TestID, pTestFlags, pTestName, TestNameMaxLength);
            TestName = Marshal.PtrToStringAnsi(pTestName);
            // All slots are copied back whatever Result is, and the caller's array reference is
            // replaced by a new array, not filled in place.
            Marshal.Copy(pTestFlags, AfterFlags, 0, TestFlags.Length);
            TestFlags = AfterFlags;
            Marshal.FreeHGlobal(pTestName);
            Marshal.FreeHGlobal(pTestFlags);
            return Result;
        }
        #endregion
    }
}
