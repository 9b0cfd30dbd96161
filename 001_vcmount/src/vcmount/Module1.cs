/*
 * Startup and shutdown support for a mixed native and managed module, plus declarations of the
 * native routines it calls. RunNativeInitialization stores a failure message in a GC handle kept
 * in a LanguageSupport block, counts the app domain in dz and runs iv. If that throws, it undoes
 * the count through FinalizeAppDomainExit and reports the stored message with kq. OnAppDomainExit
 * runs the app-exit callback at most once per arming of ExitGuard and calls iy when dz reaches
 * zero. The GC-handle helpers keep a handle as a 32-bit value at the start of a block, so a block
 * must be allocated before its target is set, read or freed.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using b;

internal unsafe partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one address for its whole lifetime, so
    /// pointers taken to them stay valid. OnAppDomainExit swaps ExitGuard to 1, so only the first
    /// call that passes does any work until ResetExitGuard clears it.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitGuard;

    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    [FixedAddressValueType]
    internal static Progress.State ExitProgress;

    [FixedAddressValueType]
    internal static bool ExitRequested;

    [FixedAddressValueType]
    internal static Progress.State LoadProgress;

    /// <summary>
    /// While this is 0, OnAppDomainExit returns at once without touching ExitGuard or dz.
    /// </summary>
    [FixedAddressValueType]
    internal static int CallbackEnabled;

    [FixedAddressValueType]
    internal static Progress.State InitProgress;

    [FixedAddressValueType]
    internal static Progress.State UnloadProgress;

    [FixedAddressValueType]
    internal static i HandleSlot;

    /// <summary>
    /// Begin and end of the app-domain exit list; _initatexit_app_domain points both at the same
    /// encoded block, so the list starts empty with begin equal to end.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain, __onexitend_app_domain;

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void* _getFiberPtrId();

    [DllImport("ucrtbased.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="_amsg_exit", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int __0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void __security_init_cookie();

    [DllImport("kernel32.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="Sleep", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint __0);

    [DllImport("msvcr110d.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void kq(string __0, Exception __1);

    [DllImport("msvcr110d.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void kq(string __0);

    [DllImport("mscoree.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void kr();

    [DllImport("vcruntime140d.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void ks(Exception __0, Exception __1);

    [DllImport("mscoree.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void kt(EventHandler __0);

    [DllImport("vcruntime140.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    [DllImport("msvcr110d.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void terminate();

    [DllImport("vcruntime140d.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void* _encode_pointer(void* __0);

    [DllImport("vcruntime140d.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void* _decode_pointer(void* __0);

    [DllImport("vcruntime140.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void* _encoded_null();

    [DllImport("vcruntime140.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* __0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern std.ad* AssignString(std.ad* __0, std.ad* __1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void DestroyString(std.ad* __0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* GetStringChars(std.ad* __0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern std.NativeValueAssign* AssignValue(std.NativeValueAssign* __0, std.NativeValueAssign* __1);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern std.NativeRefAssign* AssignReference(std.NativeRefAssign* __0, std.NativeRefAssign* __1);

    [DllImport("msvcp110d.dll", CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* la(std.exception* __0);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void InitializeLogTracer(LogPlacement __0, char* __1, char* __2, char* __3);

    [DllImport("msvcp110d.dll", CallingConvention=CallingConvention.ThisCall, EntryPoint="??4exception@std@@a0aavexception@1@abv01@@z", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern std.exception* AssignException(std.exception* __0, std.exception* __1);

    [DllImport("ucrtbased.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void delete(void* __0);

    [DllImport("msvcp110d.dll", CallingConvention=CallingConvention.ThisCall, EntryPoint="??1exception@std@@uaq@xz", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void DestroyException(std.exception* __0);

    /// <summary>
    /// uint.MaxValue marks a reason that has not been recorded, so any other value counts as set.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainReasonSet()
    {
        bool discr;
        discr = __native_dllmain_reason != uint.MaxValue;
        return (byte)(discr ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsProcessAttach()
    {
        // Only a reason of exactly 1 counts here, and IsProcessDetach matches only 0; every other
        // value fails both.
        return (byte)(__native_dllmain_reason == 1 ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsProcessDetach()
    {
        return (byte)(__native_dllmain_reason == (uint)(0) ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsVcclrReasonSet()
    {
        bool discr;
        discr = __native_vcclrit_reason != uint.MaxValue;
        return (byte)(discr ? 1 : 0) != 0;
    }

    /// <summary>
    /// True when the DllMain reason is still uint.MaxValue, when the vcclrit reason has been
    /// recorded, or when the DllMain reason is neither 1 nor 0. For example, a DllMain reason of 1
    /// with the vcclrit reason unset gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeReasonUnset()
    {
        return (byte)((!IsDllMainReasonSet() || IsVcclrReasonSet()) || !IsProcessAttach() && !IsProcessDetach() ? 1 : 0) != 0;
    }

    internal static int KeepCookieAlive(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true when hz() holds and dw is false, or when
    /// ia() holds, dy is false and the startup state is still its default value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsNativeStartup()
    {
        return (byte)(hz() && !dw || ia() && !dy && __native_startup_state == default(__enative_startup_state) ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsAppDomainReady()
    {
        return dx;
    }

    /// <summary>
    /// Each Reset method returns one shared flag or progress field to zero or its default.
    /// ResetExitGuard in particular re-arms the once-only check in OnAppDomainExit.
    /// </summary>
    internal static void ResetCallbackEnabled()
    {
        CallbackEnabled = 0;
    }

    internal static void ResetExitGuard()
    {
        ExitGuard = 0;
    }

    internal static void ResetExitRequested()
    {
        ExitRequested = false;
    }

    internal static void ResetInitProgress()
    {
        InitProgress = default(Progress.State);
    }

    internal static void ResetLoadProgress()
    {
        LoadProgress = default(Progress.State);
    }

    internal static void ResetUnloadProgress()
    {
        UnloadProgress = default(Progress.State);
    }

    internal static void ResetExitProgress()
    {
        ExitProgress = default(Progress.State);
    }

    /// <summary>
    /// The message goes into the handle before ie() runs, so anything that later reads the handle
    /// reports this stage.
    /// </summary>
    internal static void FailAppDomainInit(LanguageSupport* s)
    {
        SetGcHandleTarget((e*)s, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        ie();
    }

    /// <summary>
    /// The message is stored before kt registers OnAppDomainExit, so a failure during registration
    /// is reported with this stage's text.
    /// </summary>
    [DebuggerStepThrough]
    internal static void RegisterUnloadEvents(LanguageSupport* s)
    {
        SetGcHandleTarget((e*)s, "The C++ module failed to load during registration for the unload events.\n");
        kt(new EventHandler(OnAppDomainExit));
    }

    internal static void InvokeAppExit()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// The cookie is ignored. _cexit runs and the startup state is reset only when eh is set, and
    /// eh is cleared in the same branch, so a second call skips that part. dw and dy are cleared in
    /// every case, and the result is always 0.
    /// </summary>
    internal static int ShutdownNative(void* cookie)
    {
        _exit_callback();
        dw = false;
        if (eh)
        {
            _cexit();
            __native_startup_state = default(__enative_startup_state);
            eh = false;
        }

        dy = false;
        return 0;
    }

    [System.Runtime.ConstrainedExecution.PrePrepareMethod, System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void OnAppDomainExit(object source, EventArgs arguments)
    {
        // Interlocked.Exchange returns the old value, so only the caller that sees 0 goes on. A
        // concurrent or repeated call sees 1 and skips the body.
        if (CallbackEnabled != 0 && System.Threading.Interlocked.Exchange(ref ExitGuard, 1) == 0)
        {
            // dz counts domains that ran RunNativeInitialization. For example, with dz at 1 the
            // decrement gives 0, so iy runs after the app-exit callback.
            bool lastAppDomain = System.Threading.Interlocked.Decrement(ref dz) == 0;
            _app_exit_callback();
            if ((byte)(lastAppDomain ? 1 : 0) != 0)
            {
                iy();
            }
        }
    }

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [DebuggerStepThrough]
    internal static void FinalizeAppDomainExit(LanguageSupport* s, Exception innerException)
    {
        try
        {
            bool lastAppDomain = System.Threading.Interlocked.Decrement(ref dz) == 0;
            InvokeAppExit();
            if ((byte)(lastAppDomain ? 1 : 0) != 0)
            {
                iy();
            }
        }
        catch (Exception exception)
        {
            // If the cleanup itself throws, ks receives both the original initialization failure
            // and the cleanup exception.
            ks(innerException, exception);
        }
        catch
        {
            // Catches throws that are not System.Exception, passing null in place of the cleanup
            // exception.
            ks(innerException, null);
        }
    }

    [DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void RunNativeInitialization(LanguageSupport* s)
    {
        // Records whether dz was raised, so the catch blocks undo the count only when it actually
        // happened.
        bool incremented = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetGcHandleTarget((e*)s, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                // Doing the increment inside a finally of a constrained region means it cannot be
                // cut off between the Increment and setting incremented, so the flag always
                // matches the counter.
                System.Threading.Interlocked.Increment(ref dz);
                incremented = true;
            }

            iv(s);
        }
        catch (Exception exception)
        {
            if (incremented)
            {
                FinalizeAppDomainExit(s, exception);
            }

            // GetGcHandleTarget returns the message stored last, so the report names the latest
            // stage reached, such as the unload-event text if RegisterUnloadEvents ran before the
            // failure.
            kq(GetGcHandleTarget((e*)s), exception);
        }
        catch
        {
            if (incremented)
            {
                FinalizeAppDomainExit(s, null);
            }

            kq(GetGcHandleTarget((e*)s), (Exception)null);
        }
    }

    /// <summary>
    /// Returns the same pointer, so a caller can allocate the slot and use the block in one
    /// expression.
    /// </summary>
    internal static LanguageSupport* AllocGcHandleSlot(LanguageSupport* s)
    {
        AllocGcHandle((e*)s);
        return s;
    }

    internal static void FreeGcHandleSlot(LanguageSupport* s)
    {
        FreeGcHandle((e*)s);
    }

    [DebuggerStepThrough]
    internal static e* AllocGcHandle(e* s)
    {
        // The handle starts with a null target and is stored as a 32-bit value in the first four
        // bytes of s. Every other helper rebuilds the handle from those bytes.
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)s = intPtr.ToInt32();
        return s;
    }

    [DebuggerStepThrough]
    internal static void FreeGcHandle(e* s)
    {
        // After Free the slot is set to 0, so it must be allocated again before any Set or Get
        // call.
        IntPtr intPtr = new IntPtr(*(int*)s);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)s = 0;
    }

    [DebuggerStepThrough]
    internal static e* SetGcHandleTarget(e* s, string value)
    {
        IntPtr intPtr = new IntPtr(*(int*)s);
        GCHandle gCHandle = (GCHandle)intPtr;
        // Replaces the handle's target, so only the latest message stays reachable through it.
        gCHandle.Target = value;
        return s;
    }

    internal static string GetGcHandleTarget(e* s)
    {
        IntPtr intPtr = new IntPtr(*(int*)s);
        GCHandle gCHandle = (GCHandle)intPtr;
        // The cast assumes the target is a string or null, which holds as long as only
        // SetGcHandleTarget writes to it.
        return (string)gCHandle.Target;
    }

    internal static void RegisterExitCallback()
    {
        _atexit_m_appdomain((delegate*<void>)(&jo));
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureExitListInitialized()
    {
        // jj runs only when jk reports false. jk is checked again afterwards, so the result shows
        // whether that call took effect.
        if (!jk())
        {
            jj();
        }

        return jk();
    }

    [DebuggerStepThrough]
    internal static int _initatexit_m()
    {
        int result;
        result = 0;
        if (EnsureExitListInitialized())
        {
            // The 128-byte block is stored encoded, with begin equal to end for an empty list and
            // a recorded size of 32 entries.
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            eo = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
            ep = eo;
            en = 32u;
            // The result is 1 only when the list was ready and the block was set up; otherwise it
            // stays 0 and no block is allocated.
            result = 1;
        }

        return result;
    }

    [DebuggerStepThrough]
    internal static int _initatexit_app_domain()
    {
        if (EnsureExitListInitialized())
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }

        // Returns 1 even when EnsureExitListInitialized fails and no block was set up.
        return 1;
    }

    [DebuggerStepThrough]
    internal static void SetHandleValue(i* s, object value)
    {
        *(int*)s = 0;
        // The slot is zeroed first, so jw always starts from an empty slot.
        jw(s, value);
    }

    [DebuggerStepThrough]
    internal static ValueType GetHandleValue(i* s)
    {
        // The value is read as unsigned, so it is zero-extended into the IntPtr. A value of 0
        // means no handle and gives null; otherwise the rebuilt GCHandle is returned boxed.
        uint bC = (uint)(*(int*)s);
        if (bC != 0)
        {
            IntPtr value = new IntPtr(bC);
            return GCHandle.FromIntPtr(value);
        }

        return null;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    internal static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        // The function-pointer value is treated as a metadata method token of this module and
        // resolved to the real entry point of that method.
        IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }

    internal static sbyte* GetLogicErrorMessage(std.logic_error* s)
    {
        // The message string object sits 12 bytes into the exception object, and GetStringChars
        // returns its character buffer. GetRuntimeErrorMessage uses the same offset.
        return GetStringChars((std.ad*)((byte*)s + 12));
    }

    internal static sbyte* GetRuntimeErrorMessage(std.runtime_error* s)
    {
        return GetStringChars((std.ad*)((byte*)s + 12));
    }
}
