/*
 * Declares the managed view of a COM camera service: the dual interface ISceyeServer, an empty
 * event interface and the class SceyeServerClass that the runtime creates through COM. Code writes
 * new SceyeServer(), and the CoClass attribute turns this into creation of SceyeServerClass. Each
 * later call is forwarded by the runtime to the COM object, either through the interface vtable or
 * through IDispatch with the listed DispIds. No method body runs in managed code, so behavior,
 * value ranges and side effects belong to the COM server. The interface and the class must agree
 * in member order, signatures and DispIds.
 */
namespace SC_SCEYE_SERVICELib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Hidden from type browsers; it implements the event interface, which declares no members, so
    /// an instance receives no callbacks through it.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden),
     ClassInterface(ClassInterfaceType.None)]
    public sealed class _ISceyeServerEvents_SinkHelper : _ISceyeServerEvents
    {
        /// <summary>
        /// Public cookie field that the constructor sets to zero.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Internal, so only code in this assembly can create sink instances.
        /// </summary>
        internal _ISceyeServerEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }

    /// <summary>
    /// FDual with FDispatchable allows both late binding through IDispatch and early vtable
    /// binding. ComImport with no InterfaceType attribute defaults to dual, so member order here
    /// fixes the vtable slots that follow IDispatch's. Inserting, removing or reordering members
    /// sends every later call to the wrong COM method.
    /// </summary>
    [ComImport,
     Guid("887D75B4-C4DF-4638-A07D-105D6A11E4FF"), 
     TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface ISceyeServer
    {
        /// <summary>
        /// The DispId is the identifier passed to IDispatch::Invoke, and the same number is
        /// repeated on the matching SceyeServerClass member. None of these members uses
        /// PreserveSig, so a failing HRESULT from the server surfaces as an exception rather than a
        /// return code.
        /// </summary>
        [DispId(1)]
        void Register([In] int PID);

        [DispId(2)]
        void Unregister([In] int PID);

        [DispId(3)]
        void PerformReset();

        [DispId(4)]
        void SetBrightness([In] int brightness);

        [DispId(5)]
        void GetBrightness(out int brightness);

        /// <summary>
        /// All three results are out parameters filled by the server; the caller passes unassigned
        /// variables and reads them only after the call returns without an exception.
        /// </summary>
        [DispId(6)]
        void GetPreviewFrame(out int FrameID, out int FrameBuffer, 
            out int FrameAvailable);

        [DispId(7)]
        void GetLiveStreamStatus(out int Status);


        [DispId(8)]
        void GetButtonStatus(out int BStatus);
    
        [DispId(9)]
        void GetConnectionStatus(out int CStatus);

        [DispId(10)]
        void Pause();

        [DispId(11)]
        void Play();

        [DispId(12)]
        void EnableAutoLaser([In] int autoLED);
    
        [DispId(13)]
        void LaserSwitch([In] int state);

        [DispId(14)]
        void FreezeSnapshot();

        [DispId(15)]
        void ReleaseSnapshot();

        /// <summary>
        /// Returns six counters and flags in one round trip across the COM boundary instead of
        /// several separate status calls.
        /// </summary>
        [DispId(16)]
        void GetServiceStatus(out int nInstances, out int ConnectionStatus, 
            out int ButtonStatus, out int StreamRunning, 
            out int FrameCounter, out int BadFrameCounter);

        [DispId(17)]
        void StopService();

        [DispId(18)]
        void SetZoomMode([In] int Mode);
    
        [DispId(19)]
        void GetServiceKind(out int kind);
        
        [DispId(20)]
        void ResetCamera(int ResetStyle);

        [DispId(21)]
        void StartDriver();
        

        [DispId(22)]
        void StopDriver();

        [DispId(23)]
        void ShowHistogramm([In] int bShow);

        /// <summary>
        /// Adds frame status, brightness and brightness status to the three values of
        /// GetPreviewFrame, all as out parameters.
        /// </summary>
        [DispId(24)]
        void GetPreviewFrameExt(out int FrameID, out int FrameBuffer, 
            out int FrameAvailable, out int FrameStatus, 
            out int brightness, out int BrightnessStatus);
        
        [DispId(25)]
        void SetColourMode([In] int Mode);
        
        /// <summary>
        /// Unsigned results: a value such as 3000000000 arrives intact here but would turn negative
        /// if cast to int.
        /// </summary>
        [DispId(26)]
        void GetCameraDetails(out uint P_ID, out uint Firmware, 
            out uint Serialnumber);
        
        [DispId(27)]
        void QuickCapture();

        /// <summary>
        /// Unlike GetServiceStatus, all seven parameters are ref, so the caller must assign every
        /// variable before the call, and the values are marshaled both to and from the server.
        /// </summary>
        [DispId(28)]
        void GetServiceStatus2(ref int device, 
            ref int nInstances, ref int ConnectionStatus, 
            ref int ButtonStatus, ref int StreamRunning,
            ref int FrameCounter, ref int BadFrameCounter);

        [DispId(29)]
        void LEDSwitch(int state);

        [DispId(30)]
        void GetLaserStatus(out int Status);

        [DispId(31)]
        void GetLEDStatus(out int Status);

        [DispId(32)]
        void CalibrateNow();

        /// <summary>
        /// The four [In] values give a rectangle as left, top, width and height; two results come
        /// back in retval1 and retval2.
        /// </summary>
        [DispId(33)]
        void GetSharpness([In] int left, [In] int top, 
            [In] int width, [In] int height, 
            out int retval1, out int retval2);

        /// <summary>
        /// Width, height and type are passed by reference, so the caller supplies starting values
        /// and the server may overwrite them.
        /// </summary>
        [DispId(34)]
        void FreezeSnapshotExt(ref int iWidth, ref int iHeight, ref int iType);

        /// <summary>
        /// The server returns a BSTR, which the marshaler converts to a managed string and then
        /// frees.
        /// </summary>
        [DispId(35)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetSerialNumberString();

        /// <summary>
        /// Returns int directly: the COM method's final retval parameter becomes the managed return
        /// value.
        /// </summary>
        [DispId(36)]
        int GetCamType();

        /// <summary>
        /// UnmanagedType.Struct marshals the object as a VARIANT, so the managed type of the result
        /// depends on the VARIANT type the server sets; for example, a SAFEARRAY of 32-bit integers
        /// becomes an int[].
        /// </summary>
        [DispId(37)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetSceyeServiceStatus();

        /// <summary>
        /// The argument travels as a VARIANT passed by reference, so a managed array given here is
        /// marshaled as a VARIANT holding a SAFEARRAY; the reply is another VARIANT converted back
        /// to an object.
        /// </summary>
        [DispId(38)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SetSceyeServiceCommand(
            [In, MarshalAs(UnmanagedType.Struct)] 
            ref object aSafeArrayData);

        /// <summary>
        /// Same marshaling as SetSceyeServiceCommand: a VARIANT in by reference and a VARIANT
        /// result.
        /// </summary>
        [DispId(39)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object SetSceyeServiceSnapshot(
            [In, MarshalAs(UnmanagedType.Struct)] 
            ref object aSafeArrayData);
    }

    /// <summary>
    /// IDispatch-only source interface with no members, so there is nothing to subscribe to. It is
    /// the interface named as the event source of SceyeServerClass.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
     TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ISceyeServerEvents
    {
    }

    /// <summary>
    /// ComVisible(false) keeps this managed event interface out of COM; it declares no events, so
    /// SceyeServer and SceyeServerClass expose none.
    /// </summary>
    [ComVisible(false),
     TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ISceyeServerEvents_Event
    {
    }

    /// <summary>
    /// Shares ISceyeServer's GUID, so a cast to either name reaches the same COM interface. The
    /// CoClass attribute is what lets new SceyeServer() compile and create a SceyeServerClass.
    /// </summary>
    [ComImport,
     Guid("887D75B4-C4DF-4638-A07D-105D6A11E4FF"),
     CoClass(typeof(SceyeServerClass))]
    public interface SceyeServer : ISceyeServer, _ISceyeServerEvents_Event
    {
    }

    /// <summary>
    /// ComImport with the class GUID makes the runtime create the object by that CLSID.
    /// ComSourceInterfaces names the event interface in a list ended by two null characters.
    /// ClassInterface None means no extra class interface is exposed.
    /// </summary>
    [ComImport]
    [Guid("0E58AE98-3CD0-4BFC-9A72-2AA5562FFE49")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces(
        "SC_SCEYE_SERVICELib._ISceyeServerEvents\0\0")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SceyeServerClass : 
        ISceyeServer, 
        SceyeServer, 
        _ISceyeServerEvents_Event
    {
        /// <summary>
        /// Each member is an extern InternalCall with no body, and the runtime dispatches it to the
        /// COM object. Because the member is virtual, a derived class can override it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void Register([In] int PID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void Unregister([In] int PID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void PerformReset();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void SetBrightness([In] int brightness);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void GetBrightness(out int brightness);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void GetPreviewFrame(
            out int FrameID, 
            out int FrameBuffer, 
            out int FrameAvailable);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void GetLiveStreamStatus(out int Status);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void GetButtonStatus(out int BStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void GetConnectionStatus(out int CStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void Pause();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void Play();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void EnableAutoLaser([In] int autoLED);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void LaserSwitch([In] int state);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void FreezeSnapshot();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern void ReleaseSnapshot();
        /// <summary>
        /// The signature must match ISceyeServer.GetServiceStatus exactly; otherwise this member no
        /// longer implements the interface member and the class does not compile.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        public virtual extern void GetServiceStatus(
            out int nInstances, 
            out int ConnectionStatus, 
            out int ButtonStatus, 
            out int StreamRunning, 
            out int FrameCounter, 
            out int BadFrameCounter);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void StopService();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern void SetZoomMode([In] int Mode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        public virtual extern void GetServiceKind(out int kind);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void ResetCamera(int ResetStyle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        public virtual extern void StartDriver();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        public virtual extern void StopDriver();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        public virtual extern void ShowHistogramm([In] int bShow);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        public virtual extern void GetPreviewFrameExt(
            out int FrameID, 
            out int FrameBuffer, 
            out int FrameAvailable, 
            out int FrameStatus,
            out int brightness, 
            out int BrightnessStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        public virtual extern void SetColourMode([In] int Mode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        public virtual extern void GetCameraDetails(
            out uint P_ID, 
            out uint Firmware, 
            out uint Serialnumber);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(27)]
        public virtual extern void QuickCapture();
        /// <summary>
        /// As on the interface, every parameter is ref and must be assigned by the caller before
        /// the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(28)]
        public virtual extern void GetServiceStatus2(
            ref int device,
            ref int nInstances, 
            ref int ConnectionStatus, 
            ref int ButtonStatus, 
            ref int StreamRunning, 
            ref int FrameCounter,
            ref int BadFrameCounter);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(29)]
        public virtual extern void LEDSwitch(int state);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(30)]
        public virtual extern void GetLaserStatus(out int Status);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        public virtual extern void GetLEDStatus(out int Status);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(32)]
        public virtual extern void CalibrateNow();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        public virtual extern void GetSharpness(
            [In] int left, 
            [In] int top, 
            [In] int width, 
            [In] int height, 
            out int retval1, 
            out int retval2);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(34)]
        public virtual extern void FreezeSnapshotExt(
            ref int iWidth,
            ref int iHeight, 
            ref int iType);
        /// <summary>
        /// The BStr return attribute is repeated here because attributes on interface members do
        /// not carry over to the implementing class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(35)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetSerialNumberString();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(36)]
        public virtual extern int GetCamType();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(37)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetSceyeServiceStatus();
        /// <summary>
        /// The parameter and return MarshalAs attributes repeat the interface's for the same
        /// reason, so both declarations marshal the VARIANTs identically.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(38)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object SetSceyeServiceCommand(
            [In, MarshalAs(UnmanagedType.Struct)] 
            ref object aSafeArrayData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(39)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object SetSceyeServiceSnapshot(
            [In, MarshalAs(UnmanagedType.Struct)] 
            ref object aSafeArrayData);
    }
}
