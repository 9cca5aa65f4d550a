// Stand-in for the Windows Background Intelligent Transfer Service (a COM service, not available
// here): a managed implementation of the manager, job, file and error members that the agent's
// BITSManager, BITSJob and BITSJobUtils call. Jobs live in this process; a transfer copies each
// file's remote URL (file:// or http://) to a temporary file beside its local name, and Complete
// moves it to the local name. The other slots that the interop interfaces declare only for their
// native layout throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using BITSReference4_0;

namespace BITSReference1_5
{
    public class BackgroundCopyManager1_5 : IBackgroundCopyManager
    {
        private const int BG_E_NOT_FOUND = unchecked((int)0x80200001);
        /// <summary>
        /// Jobs live in a static dictionary of this process, shared by every manager instance and
        /// lost when the process exits. The real service keeps jobs across processes and restarts.
        /// </summary>
        private static readonly Dictionary<Guid, BackgroundCopyJob> Jobs = new Dictionary<Guid, BackgroundCopyJob>();

        /// <summary>
        /// Type is ignored and every job downloads, whereas the real service also creates upload
        /// and upload-reply jobs of the requested type.
        /// </summary>
        public void CreateJob(string DisplayName, BG_JOB_TYPE Type, out GUID pJobId, out IBackgroundCopyJob ppJob)
        {
            var job = new BackgroundCopyJob(Guid.NewGuid(), DisplayName);
            lock (Jobs)
            {
                Jobs[job.Id] = job;
            }

            pJobId = BackgroundCopyJob.ToGUID(job.Id);
            ppJob = job;
        }

        /// <summary>
        /// Any caller gets any job here, whereas the real service checks who owns the job.
        /// </summary>
        public void GetJob(ref GUID jobID, out IBackgroundCopyJob ppJob)
        {
            var id = new Guid((int)jobID.Data1, (short)jobID.Data2, (short)jobID.Data3, jobID.Data4 ?? new byte[8]);
            lock (Jobs)
            {
                // Like the service, a job that was acknowledged or cancelled is gone.
                if (!Jobs.TryGetValue(id, out var job) || job.IsFinal)
                {
                    throw new COMException("The requested job was not found.", BG_E_NOT_FOUND);
                }

                ppJob = job;
            }
        }
    }

    internal class BackgroundCopyJob : IBackgroundCopyJob
    {
        private const int BG_E_INVALID_STATE = unchecked((int)0x8020000E);
        private const int E_FILE_NOT_FOUND = unchecked((int)0x80070002);
        private const int BG_E_HTTP_ERROR_BASE = unchecked((int)0x80190000);

        private readonly object sync = new object();
        private readonly List<BackgroundCopyFile> files = new List<BackgroundCopyFile>();
        private BG_JOB_STATE state = BG_JOB_STATE.BG_JOB_STATE_SUSPENDED;
        private BackgroundCopyError error;
        private CancellationTokenSource transfer;
        private DateTime lastProgress = DateTime.UtcNow;

        public BackgroundCopyJob(Guid id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }

        public Guid Id { get; }
        public string DisplayName { get; }
        public BG_JOB_PRIORITY Priority { get; private set; } = BG_JOB_PRIORITY.BG_JOB_PRIORITY_NORMAL;
        public uint MinimumRetryDelay { get; private set; } = 600;
        public uint NoProgressTimeout { get; private set; } = 1209600;
        public BG_JOB_PROXY_USAGE ProxyUsage { get; private set; }
        public string ProxyList { get; private set; }
        public string ProxyBypassList { get; private set; }
        public bool IsFinal => state == BG_JOB_STATE.BG_JOB_STATE_ACKNOWLEDGED || state == BG_JOB_STATE.BG_JOB_STATE_CANCELLED;

        public static GUID ToGUID(Guid id)
        {
            var bytes = id.ToByteArray();
            return new GUID
            {
                Data1 = BitConverter.ToUInt32(bytes, 0),
                Data2 = BitConverter.ToUInt16(bytes, 4),
                Data3 = BitConverter.ToUInt16(bytes, 6),
                Data4 = bytes.Skip(8).ToArray()
            };
        }

        public void AddFile(string RemoteUrl, string LocalName)
        {
            lock (sync)
            {
                ThrowIfFinal();
                files.Add(new BackgroundCopyFile(RemoteUrl, LocalName));
            }
        }

        public void EnumFiles(out IEnumBackgroundCopyFiles pEnum)
        {
            lock (sync)
            {
                pEnum = new EnumBackgroundCopyFiles(files.ToArray());
            }
        }

        public void Suspend()
        {
            lock (sync)
            {
                ThrowIfFinal();
                StopTransfer();
                state = BG_JOB_STATE.BG_JOB_STATE_SUSPENDED;
            }
        }

        /// <summary>
        /// Starts (or retries) the transfer of the files that are not yet transferred.
        /// </summary>
        public void Resume()
        {
            lock (sync)
            {
                ThrowIfFinal();
                if (state == BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED || transfer != null)
                {
                    return;
                }

                error = null;
                state = BG_JOB_STATE.BG_JOB_STATE_QUEUED;
                transfer = new CancellationTokenSource();
                var token = transfer.Token;
                Task.Run(() => Transfer(token));
            }
        }

        public void Cancel()
        {
            lock (sync)
            {
                ThrowIfFinal();
                StopTransfer();
                foreach (var file in files.Where(f => File.Exists(f.TempName)))
                {
                    File.Delete(file.TempName);
                }

                state = BG_JOB_STATE.BG_JOB_STATE_CANCELLED;
            }
        }

        /// <summary>
        /// Makes the transferred files appear under their local names.
        /// </summary>
        public void Complete()
        {
            lock (sync)
            {
                if (state != BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED)
                {
                    throw new COMException("The job is not transferred.", BG_E_INVALID_STATE);
                }

                foreach (var file in files)
                {
                    File.Delete(file.LocalName);
                    File.Move(file.TempName, file.LocalName);
                }

                state = BG_JOB_STATE.BG_JOB_STATE_ACKNOWLEDGED;
            }
        }

        public void GetId(out GUID pVal) => pVal = ToGUID(Id);

        public void GetProgress(out _BG_JOB_PROGRESS pVal)
        {
            lock (sync)
            {
                pVal = new _BG_JOB_PROGRESS
                {
                    // As in the service, an unknown size makes the job's total unknown.
                    BytesTotal = files.Any(f => f.BytesTotal == ulong.MaxValue) ? ulong.MaxValue : (ulong)files.Sum(f => (decimal)f.BytesTotal),
                    BytesTransferred = (ulong)files.Sum(f => (decimal)f.BytesTransferred),
                    FilesTotal = (uint)files.Count,
                    FilesTransferred = (uint)files.Count(f => f.Transferred)
                };
            }
        }

        public void GetState(out BG_JOB_STATE pVal) => pVal = state;

        public void GetError(out IBackgroundCopyError ppError) => ppError = error;

        /// <summary>
        /// Priority is only stored and affects no ordering here, while the real service schedules
        /// jobs by priority.
        /// </summary>
        public void SetPriority(BG_JOB_PRIORITY Val) => Priority = Val;

        public void GetPriority(out BG_JOB_PRIORITY pVal) => pVal = Priority;

        /// <summary>
        /// The delay is only stored. A transient error stays until Resume is called again, whereas
        /// the real service retries by itself after the minimum retry delay.
        /// </summary>
        public void SetMinimumRetryDelay(uint Seconds) => MinimumRetryDelay = Seconds;

        public void SetNoProgressTimeout(uint Seconds) => NoProgressTimeout = Seconds;

        /// <summary>
        /// Only the no-proxy setting takes effect in Copy. ProxyList and ProxyBypassList are kept
        /// but never applied, unlike the real service, which uses them for an override setting.
        /// </summary>
        public void SetProxySettings(BG_JOB_PROXY_USAGE ProxyUsage, string ProxyList, string ProxyBypassList)
        {
            this.ProxyUsage = ProxyUsage;
            this.ProxyList = ProxyList;
            this.ProxyBypassList = ProxyBypassList;
        }

        private void ThrowIfFinal()
        {
            if (IsFinal)
            {
                throw new COMException("The job is acknowledged or cancelled.", BG_E_INVALID_STATE);
            }
        }

        private void StopTransfer()
        {
            transfer?.Cancel();
            transfer = null;
        }

        private void Transfer(CancellationToken token)
        {
            BackgroundCopyFile current = null;
            try
            {
                foreach (var file in files.ToArray().Where(f => !f.Transferred))
                {
                    current = file;
                    Copy(file, token);
                }

                SetState(token, BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED, null);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // A source that answers with an error, or isn't there, is a hard error of the
                // remote file; a source that can't be reached is transient until no progress was
                // made for the no-progress timeout.
                var response = (e as WebException)?.Response as HttpWebResponse;
                var missing = e is FileNotFoundException || e is DirectoryNotFoundException || e.InnerException is FileNotFoundException || e.InnerException is DirectoryNotFoundException;
                var code = response != null ? BG_E_HTTP_ERROR_BASE | (int)response.StatusCode : missing ? E_FILE_NOT_FOUND : e.HResult;
                var hard = response != null || missing || (DateTime.UtcNow - lastProgress).TotalSeconds >= NoProgressTimeout;
                var context = response != null || missing || e is WebException ? BG_ERROR_CONTEXT.BG_ERROR_CONTEXT_REMOTE_FILE : BG_ERROR_CONTEXT.BG_ERROR_CONTEXT_LOCAL_FILE;
                SetState(token, hard ? BG_JOB_STATE.BG_JOB_STATE_ERROR : BG_JOB_STATE.BG_JOB_STATE_TRANSIENT_ERROR, new BackgroundCopyError(context, code, e.Message, current));
            }
        }

        private void SetState(CancellationToken token, BG_JOB_STATE newState, BackgroundCopyError newError)
        {
            lock (sync)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                error = newError;
                state = newState;
                transfer = null;
            }
        }

        private void Enter(CancellationToken token, BG_JOB_STATE newState)
        {
            lock (sync)
            {
                token.ThrowIfCancellationRequested();
                state = newState;
            }
        }

        private void Copy(BackgroundCopyFile file, CancellationToken token)
        {
            var request = WebRequest.Create(file.RemoteName);
            if (ProxyUsage == BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_NO_PROXY)
            {
                request.Proxy = null;
            }

            Enter(token, BG_JOB_STATE.BG_JOB_STATE_CONNECTING);
            using (var response = request.GetResponse())
            using (var source = response.GetResponseStream())
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file.LocalName)));
                file.BytesTotal = response.ContentLength >= 0 ? (ulong)response.ContentLength : ulong.MaxValue;
                // Each pass restarts the file from its first byte into a newly created temporary
                // file, whereas the real service resumes a partly transferred file where it
                // stopped.
                file.BytesTransferred = 0;
                Enter(token, BG_JOB_STATE.BG_JOB_STATE_TRANSFERRING);
                using (var target = File.Create(file.TempName))
                {
                    var buffer = new byte[81920];
                    int read;
                    while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        token.ThrowIfCancellationRequested();
                        target.Write(buffer, 0, read);
                        file.BytesTransferred += (ulong)read;
                        lastProgress = DateTime.UtcNow;
                    }
                }

                file.BytesTotal = file.BytesTransferred;
                file.Transferred = true;
            }
        }

        void IBackgroundCopyJob.AddFileSet(uint cFileCount, IntPtr pFileSet) => throw new NotSupportedException();
        void IBackgroundCopyJob.GetType(out BG_JOB_TYPE pVal) => throw new NotSupportedException();
        void IBackgroundCopyJob.GetTimes(IntPtr pVal) => throw new NotSupportedException();
        void IBackgroundCopyJob.GetOwner(out string pVal) => throw new NotSupportedException();
        void IBackgroundCopyJob.SetDisplayName(string Val) => throw new NotSupportedException();
        void IBackgroundCopyJob.GetDisplayName(out string pVal) => throw new NotSupportedException();
        void IBackgroundCopyJob.SetDescription(string Val) => throw new NotSupportedException();
        void IBackgroundCopyJob.GetDescription(out string pVal) => throw new NotSupportedException();
        void IBackgroundCopyJob.SetNotifyFlags(uint Val) => throw new NotSupportedException();
        void IBackgroundCopyJob.GetNotifyFlags(out uint pVal) => throw new NotSupportedException();
        void IBackgroundCopyJob.SetNotifyInterface(object Val) => throw new NotSupportedException();
        void IBackgroundCopyJob.GetNotifyInterface(out object pVal) => throw new NotSupportedException();
        void IBackgroundCopyJob.GetMinimumRetryDelay(out uint Seconds) => throw new NotSupportedException();
        void IBackgroundCopyJob.GetNoProgressTimeout(out uint Seconds) => throw new NotSupportedException();
        void IBackgroundCopyJob.GetErrorCount(out uint Errors) => throw new NotSupportedException();
    }

    internal class BackgroundCopyFile : IBackgroundCopyFile4
    {
        public BackgroundCopyFile(string remoteName, string localName)
        {
            RemoteName = remoteName;
            LocalName = localName;
        }

        public string RemoteName { get; private set; }
        public string LocalName { get; }
        public string TempName => LocalName + ".bits.tmp";
        public ulong BytesTotal { get; set; } = ulong.MaxValue;
        public ulong BytesTransferred { get; set; }
        public bool Transferred { get; set; }

        public void GetRemoteName(out string pVal) => pVal = RemoteName;

        public void GetLocalName(out string pVal) => pVal = LocalName;

        /// <summary>
        /// A new source starts the file over.
        /// </summary>
        public void SetRemoteName(string Val)
        {
            RemoteName = Val;
            Transferred = false;
            BytesTransferred = 0;
        }

        /// <summary>
        /// There are no peers here: every byte comes from the origin.
        /// </summary>
        public void IsDownloadedFromPeer(out int pVal) => pVal = 0;

        public void GetPeerDownloadStats(out ulong pFromOrigin, out ulong pFromPeers)
        {
            pFromOrigin = BytesTransferred;
            pFromPeers = 0;
        }

        public void GetProgress(IntPtr pVal) => throw new NotSupportedException();
        public void GetFileRanges(out uint RangeCount, out IntPtr Ranges) => throw new NotSupportedException();
        public void GetTemporaryName(out string pFilename) => throw new NotSupportedException();
        public void SetValidationState(int state) => throw new NotSupportedException();
        public void GetValidationState(out int pState) => throw new NotSupportedException();
    }

    internal class EnumBackgroundCopyFiles : IEnumBackgroundCopyFiles
    {
        private readonly BackgroundCopyFile[] files;
        private int next;

        public EnumBackgroundCopyFiles(BackgroundCopyFile[] files) => this.files = files;

        /// <summary>
        /// celt is ignored and at most one file comes back per call, unlike the COM enumerator,
        /// which returns up to celt files.
        /// </summary>
        public void Next(uint celt, out IBackgroundCopyFile rgelt, ref uint pceltFetched)
        {
            rgelt = next < files.Length ? files[next++] : null;
            pceltFetched = rgelt == null ? 0u : 1u;
        }

        public void GetCount(out uint puCount) => puCount = (uint)files.Length;

        void IEnumBackgroundCopyFiles.Skip(uint celt) => throw new NotSupportedException();
        void IEnumBackgroundCopyFiles.Reset() => throw new NotSupportedException();
        void IEnumBackgroundCopyFiles.Clone(out IEnumBackgroundCopyFiles ppenum) => throw new NotSupportedException();
    }

    internal class BackgroundCopyError : IBackgroundCopyError
    {
        private readonly BG_ERROR_CONTEXT context;
        private readonly int code;
        private readonly string description;
        private readonly IBackgroundCopyFile file;

        public BackgroundCopyError(BG_ERROR_CONTEXT context, int code, string description, IBackgroundCopyFile file)
        {
            this.context = context;
            this.code = code;
            this.description = description;
            this.file = file;
        }

        public void GetError(out BG_ERROR_CONTEXT pContext, out int pCode)
        {
            pContext = context;
            pCode = code;
        }

        public void GetFile(out IBackgroundCopyFile pVal) => pVal = file;

        /// <summary>
        /// LanguageId is ignored and the stored message comes back as it is, whereas the real
        /// service gives the description in the requested language.
        /// </summary>
        public void GetErrorDescription(uint LanguageId, out string pErrorDescription) => pErrorDescription = description;
    }
}
