/*
 * Mirrors a native result record field for field. Pack = 1 removes padding between fields, both
 * strings are fixed inline buffers in the struct's default Ansi CharSet, and array results arrive
 * as pointer and count pairs.
 */
using System;
using System.Runtime.InteropServices;
using EvteTo.Hub.SfdAgent.Interop.Windows;

namespace EvteTo.Hub.SfdAgent.Downloader.Adaptiva
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct UnsafeExecutionResult
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string sessionId;

        public int executionStatus;

        public int failureCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string failureReason;

        /// <summary>
        /// I1 marshals this bool as one byte instead of the default four-byte Win32 BOOL.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool resultBoolean;

        public IntPtr resultText;

        public int resultTextLength;

        public long resultWholeNumber;

        public double resultFractionalNumber;

        public long resultDateTime;

        public SYSTEMTIME resultSystemDateTime;

        public IntPtr resultArrayOfBoolean;

        public int resultArrayOfBooleanCount;

        public IntPtr resultArrayOfText;

        public int resultArrayOfTextCount;

        public IntPtr resultArrayOfWholeNumbers;

        public int resultArrayOfWholeNumbersCount;

        public IntPtr resultArrayOfFractionalNumbers;

        public int resultArrayOfFractionalNumbersCount;

        public IntPtr resultArrayOfDateTime;

        public IntPtr resultArrayOfSystemDateTime;

        /// <summary>
        /// One count serves both resultArrayOfDateTime and resultArrayOfSystemDateTime, and it sits
        /// after both pointers.
        /// </summary>
        public int resultArrayOfDateTimeCount;
    }
}
