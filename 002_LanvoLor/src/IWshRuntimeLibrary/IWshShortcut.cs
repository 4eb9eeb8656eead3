/*
 * Declares the shortcut interface for COM interop under the GUID above, so a COM object can be
 * cast to it. Its string properties are marshalled as BSTRs.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [DefaultMember("FullName")]
    [ComImport]
    public interface IWshShortcut
    {
        /// <summary>
        /// DispId 0 together with DefaultMember makes FullName the default member.
        /// </summary>
        [DispId(0)]
        string FullName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1007)]
        string WorkingDirectory
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1007)]
            get;
            // Only WorkingDirectory has a setter; FullName is read-only.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(1007)]
            set;
        }
    }
}
