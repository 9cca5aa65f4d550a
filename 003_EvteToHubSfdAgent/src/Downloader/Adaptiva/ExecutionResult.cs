/*
 * Holds the result of a client call and builds it from native memory. Deserialize reads a fixed
 * header structure at the handle's pointer and sizes the handle's SafeBuffer to the header plus
 * the arrays the header counts. It then copies the scalars and each array into managed properties,
 * and a zero count yields an empty array rather than null. Callers read array entries through the
 * Get...At accessors, which return null, 0 or false when the array is null or not longer than the
 * index.
 */
using System;
using System.Runtime.InteropServices;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Interop.Windows;

namespace EvteTo.Hub.SfdAgent.Downloader.Adaptiva
{
    public class ExecutionResult
    {
        public string SessionId { get; set; }
        public int ExecutionStatus { get; set; }
        public int FailureCode { get; set; }
        public string FailureReason { get; set; }
        public bool ResultBoolean { get; set; }
        public string ResultText { get; set; }
        public Int64 ResultWholeNumber { get; set; }
        public double ResultFractionalNumber { get; set; }
        public DateTime ResultDateTime { get; set; }
        public bool[] ResultArrayOfBoolean { get; set; }
        public string[] ResultArrayOfText { get; set; }
        public Int64[] ResultArrayOfWholeNumbers { get; set; }
        public double[] ResultArrayOfFractionalNumbers { get; set; }
        public DateTime[] ResultArrayOfDateTime { get; set; }

        /// <summary>
        /// Example: with two texts, index 2 fails the Length &gt; index test, so the length and
        /// index are logged and null is returned.
        /// </summary>
        public string GetResultTextAt(int index)
        {
            if (ResultArrayOfText?.Length > index)
            {
                return ResultArrayOfText[index];
            }

            Logger.TraceSource.Error($"Length: {ResultArrayOfText?.Length}, index: {index}");

            return null;
        }

        /// <summary>
        /// Returns 0 for an out-of-range index, so a caller cannot tell that case apart from a real
        /// zero without checking the length first.
        /// </summary>
        public Int64 GetResultWholeNumbersAt(int index)
        {
            if (ResultArrayOfWholeNumbers?.Length > index)
            {
                return ResultArrayOfWholeNumbers[index];
            }

            Logger.TraceSource.Error($"Length: {ResultArrayOfWholeNumbers?.Length}, index: {index}");

            return 0;
        }

        /// <summary>
        /// Returns false for an out-of-range index, the same value as a real false entry.
        /// </summary>
        public bool GetResultBooleanAt(int index)
        {
            if (ResultArrayOfBoolean?.Length > index)
            {
                return ResultArrayOfBoolean[index];
            }

            Logger.TraceSource.Error($"Length: {ResultArrayOfBoolean?.Length}, index: {index}");

            return false;
        }

        /// <summary>
        /// Always returns true. The handle must point to an UnsafeExecutionResult whose array
        /// pointers agree with its counts, because every read below trusts those counts.
        /// </summary>
        internal static bool Deserialize(SafeExecutionResultHandle handle, out ExecutionResult result) {
            var resultBaseInfo = Marshal.PtrToStructure<UnsafeExecutionResult>(handle.DangerousGetHandle());
            // Initialize sets the SafeBuffer's byte length: header size, one byte per boolean, one
            // pointer per text, eight bytes per whole or fractional number, and eight bytes plus a
            // SYSTEMTIME per date. Example on 64-bit with 2 booleans, 1 text and 3 whole numbers:
            // header + 2 + 8 + 24.
            handle.Initialize((UInt32)
                (
                    Marshal.SizeOf<UnsafeExecutionResult>() + 
                    resultBaseInfo.resultArrayOfBooleanCount + 
                    resultBaseInfo.resultArrayOfTextCount * IntPtr.Size + 
                    resultBaseInfo.resultArrayOfWholeNumbersCount * Marshal.SizeOf<Int64>() +
                    resultBaseInfo.resultArrayOfFractionalNumbersCount * Marshal.SizeOf<double>() +
                    resultBaseInfo.resultArrayOfDateTimeCount * (Marshal.SizeOf<Int64>() + Marshal.SizeOf<SYSTEMTIME>())
                )
            );

            result = new ExecutionResult();
            result.SessionId = resultBaseInfo.sessionId;
            result.ExecutionStatus = resultBaseInfo.executionStatus;
            result.FailureCode = resultBaseInfo.failureCode;
            result.FailureReason = resultBaseInfo.failureReason;
            result.ResultBoolean = resultBaseInfo.resultBoolean;
            // The text is read as a null-terminated ANSI string from the native pointer.
            result.ResultText = Marshal.PtrToStringAnsi(resultBaseInfo.resultText);
            result.ResultWholeNumber = resultBaseInfo.resultWholeNumber;
            result.ResultFractionalNumber = resultBaseInfo.resultFractionalNumber;
            // The date value is a FILETIME tick count, interpreted as UTC.
            result.ResultDateTime = DateTime.FromFileTimeUtc(resultBaseInfo.resultDateTime);

            if (resultBaseInfo.resultArrayOfBooleanCount > 0)
            {
                bool[] arrayOfBoolean = new bool[resultBaseInfo.resultArrayOfBooleanCount];

                for (int i = 0; i < arrayOfBoolean.Length; i++)
                {
                    // Each boolean takes one byte, and any nonzero byte is true.
                    arrayOfBoolean[i] = (Marshal.ReadByte(resultBaseInfo.resultArrayOfBoolean, i) != 0);
                }

                result.ResultArrayOfBoolean = arrayOfBoolean;
            }
            else
            {
                result.ResultArrayOfBoolean = Array.Empty<bool>();
            }

            if (resultBaseInfo.resultArrayOfTextCount > 0)
            {
                string[] arrayOfText = new string[resultBaseInfo.resultArrayOfTextCount];

                for (int i = 0; i < arrayOfText.Length; i++)
                {
                    // The text array is an array of pointers, read at IntPtr.Size steps, and each
                    // pointer is read as an ANSI string.
                    arrayOfText[i] = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(resultBaseInfo.resultArrayOfText, IntPtr.Size * i));
                }

                result.ResultArrayOfText = arrayOfText;
            }
            else
            {
                result.ResultArrayOfText = Array.Empty<string>();
            }


            if (resultBaseInfo.resultArrayOfWholeNumbersCount > 0)
            {
                Int64[] arrayOfWholeNumbers = new Int64[resultBaseInfo.resultArrayOfWholeNumbersCount];

                for (int i = 0; i < arrayOfWholeNumbers.Length; i++)
                {
                    // Whole numbers are 64-bit values read at 8-byte steps from the array pointer.
                    arrayOfWholeNumbers[i] = Marshal.ReadInt64(resultBaseInfo.resultArrayOfWholeNumbers, sizeof(long) * i);
                }

                result.ResultArrayOfWholeNumbers = arrayOfWholeNumbers;
            }
            else
            {
                result.ResultArrayOfWholeNumbers = Array.Empty<Int64>();
            }

            if (resultBaseInfo.resultArrayOfFractionalNumbersCount > 0)
            {
                double[] arrayOfFractionalNumbers = new double[resultBaseInfo.resultArrayOfFractionalNumbersCount];

                for (int i = 0; i < arrayOfFractionalNumbers.Length; i++)
                {
                    // Each double is read as a raw 64-bit pattern and reinterpreted bit for bit,
                    // because Marshal has no reader for doubles.
                    arrayOfFractionalNumbers[i] = BitConverter.Int64BitsToDouble(Marshal.ReadInt64(resultBaseInfo.resultArrayOfFractionalNumbers, sizeof(double) * i));
                }

                result.ResultArrayOfFractionalNumbers = arrayOfFractionalNumbers;
            }
            else
            {
                result.ResultArrayOfFractionalNumbers = Array.Empty<double>();
            }


            if (resultBaseInfo.resultArrayOfDateTimeCount > 0)
            {
                DateTime[] arrayOfDateTime = new DateTime[resultBaseInfo.resultArrayOfDateTimeCount];

                for (int i = 0; i < arrayOfDateTime.Length; i++)
                {
                    // Each date is a 64-bit FILETIME read at 8-byte steps and converted as UTC.
                    arrayOfDateTime[i] = DateTime.FromFileTimeUtc(Marshal.ReadInt64(resultBaseInfo.resultArrayOfDateTime, sizeof(Int64) * i));
                }

                result.ResultArrayOfDateTime = arrayOfDateTime;
            }
            else
            {
                result.ResultArrayOfDateTime = Array.Empty<DateTime>();
            }
            return true;
        }
    }
}
