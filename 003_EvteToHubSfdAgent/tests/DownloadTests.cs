/*
 * Drives the agent's content download from end to end. A sample manifest, optionally edited by the
 * test, is added to the deployment store and a cache folder is created for the content ID. Then
 * the downloader that ContentDownloader resolves runs against the manifest. The tests check the
 * result code, retry status, reported progress and cache contents afterwards. DownloadAsync does
 * this shared setup, and Services is the provider handed to the downloader, acting as logger and
 * progress sink. One test swaps in a peer client that never finishes, to check that cancellation
 * stops the download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.HubApi.Apps;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Downloader;
using EvteTo.Hub.SfdAgent.Downloader.Adaptiva;
using EvteTo.Hub.SfdAgent.Schemas;
using Xunit;

namespace EvteTo.Hub.SfdAgent.Tests
{
    /// <summary>
    /// Content download through the BITS stand-in, and the content cache.
    /// </summary>
    public class DownloadTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and calls Dispose after it, so every test runs
        /// against a fresh Agent. content is the sample content's ID, parsed from the agent's
        /// constant.
        /// </summary>
        private readonly Agent agent = new Agent();
        private readonly Guid content = Guid.Parse(Agent.Content);

        public void Dispose() => agent.Dispose();

        [Fact]
        public async Task DownloadsEveryFileAndKeepsOnlyWhatTheManifestListsUnchanged()
        {
            // The identity function leaves the manifest unchanged. A result of 0 means success,
            // and at least one progress report must name this content.
            var (result, _, progress) = await DownloadAsync(text => text);
            Assert.Equal(0u, result);
            Assert.Contains(progress, p => p.Item1 == content);

            var cache = agent.Get<ICacheUtility>();
            // Comparing bytes with the source zip shows the file arrived intact. An empty list
            // from GetDeltaCache means no manifest file is still due.
            Assert.True(cache.GetCache(content, out var folder));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Agent.DataFolder, "content", "app.zip")), File.ReadAllBytes(Path.Combine(folder, "app.zip")));
            Assert.True(cache.GetDeltaCache(content, out var missing));
            Assert.Empty(missing);

            // A changed file and a file the manifest doesn't list go; the changed one is due again.
            File.AppendAllText(Path.Combine(folder, "readme.txt"), "changed");
            File.WriteAllText(Path.Combine(folder, "stray.txt"), "stray");
            // The second argument is passed as true. Afterwards only app.zip may remain in the
            // folder, and readme.txt must be the single file listed as missing.
            Assert.True(await cache.SanitizeCacheAsync(content, true));
            Assert.Equal(new[] { "app.zip" }, Directory.GetFiles(folder).Select(Path.GetFileName));
            Assert.True(cache.GetDeltaCache(content, out missing));
            Assert.Equal("readme.txt", Assert.Single(missing).LocalName);
            Assert.Equal(129, await cache.GetCacheSizeAsync(content));
        }

        [Fact]
        public async Task ReportsAMissingSourceWithItsRetries()
        {
            // Pointing readme.txt at a name the source lacks makes the download fail. The result
            // 0x80190194 is 0x80190000 ORed with 0x194, which is HTTP status 404. That is the form
            // the BITS job under stubs builds from an HTTP error response.
            var (result, retry, _) = await DownloadAsync(text => text.Replace("/readme.txt", "/missing.txt"));
            Assert.Equal(0x80190194u, result);
            // RetryStatus reads both the retry count and the retry interval out of the single
            // returned value.
            Assert.Equal(3, RetryStatus.GetRetryCount(retry));
            Assert.Equal(300, RetryStatus.GetRetryInterval(retry));
        }

        [Fact]
        public async Task ExtractsAPackageButNoEntryOutsideTheCache()
        {
            Assert.Equal(0u, (await DownloadAsync(text => text)).Result);
            var cache = agent.Get<ICacheUtility>();
            // After the transform, app.txt is read from the same cache folder, so the package's
            // contents are expected beside it.
            Assert.True(await cache.TransformCacheAsync(content));
            Assert.True(cache.GetCache(content, out var folder));
            Assert.Equal("Sample App 1.0\n", File.ReadAllText(Path.Combine(folder, "app.txt")));

            // An entry named ../outside.txt would land in the cache folder's parent. UnzipFile
            // must refuse the archive, and no such file may appear there.
            var evil = Path.Combine(folder, "evil.zip");
            using (var zip = ZipFile.Open(evil, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("../outside.txt").Open()))
            {
                writer.Write("outside");
            }

            Assert.False(cache.UnzipFile(evil));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(folder), "outside.txt")));
        }

        [Fact]
        public async Task StopsAStalledPeerDownloadWhenCancelled()
        {
            var peer = new StalledPeer();
            // The downloader is built by hand around the stalled peer, so the peer route uses a
            // client that never completes. The last two arguments are passed as null.
            var contentDownloader = new ContentDownloader(peer, agent.Get<ICacheUtility>(), agent.Get<IStateStore>(), null, null);
            // Replacing "CDN" with "P2P" in the manifest selects the peer route, and the token
            // cancels after 500 ms.
            var download = DownloadAsync(text => text.Replace("\"CDN\"", "\"P2P\""), contentDownloader, new CancellationTokenSource(500).Token);

            // WhenAny against a 10-second delay bounds the wait. If cancellation were ignored, the
            // delay would win and Assert.Same would fail instead of the test hanging.
            Assert.Same(download, await Task.WhenAny(download, Task.Delay(10000)));
            // 0x80004005 is the generic COM failure E_FAIL. The peer must have received exactly
            // two cancel requests.
            Assert.Equal(0x80004005u, (await download).Result);
            Assert.Equal(2, peer.Cancelled.Count);
        }

        /// <summary>
        /// changeManifest edits the manifest text before it is stored, and a null contentDownloader
        /// means the agent's own is used. The manifest is read back after the cache is created and
        /// before the object cache is cleared. The download then runs with Services as provider,
        /// and the progress collected there is returned with the result.
        /// </summary>
        private async Task<(uint Result, uint Retry, List<Tuple<Guid, long, long>> Progress)> DownloadAsync(Func<string, string> changeManifest, ContentDownloader contentDownloader = null, CancellationToken cancellationToken = default)
        {
            var store = agent.Get<IDeploymentStore>();
            Assert.True(store.AddContentManifestFile(agent.Sample("SampleContent.xml", changeManifest)));
            // S-1-5-18 is the well-known SID of the LocalSystem account, given here as the cache
            // owner.
            Assert.True(agent.Get<ICacheUtility>().CreateCache(content, new SecurityIdentifier("S-1-5-18"), out _));
            Assert.True(agent.Get<IDeploymentObjectCache>().GetContentManifest(content, out var manifest));
            agent.Get<IDeploymentObjectCache>().ClearCache();

            var services = new Services();
            Assert.True((contentDownloader ?? agent.Get<ContentDownloader>()).ResolveDownloader(services, out var downloader));
            var (result, retry) = await downloader.DownloadAsync(manifest, services, cancellationToken);
            return (result, retry, services.Progress);
        }

        private sealed class Services : Deployment.IServiceProvider, IDeploymentLogger, IDownloadProgress
        {
            public List<Tuple<Guid, long, long>> Progress { get; } = new List<Tuple<Guid, long, long>>();

            /// <summary>
            /// Only interfaces this class implements succeed, and they return this. Any other T
            /// gives null and false.
            /// </summary>
            public bool GetService<T>(out T service) where T : class => (service = this as T) != null;

            /// <summary>
            /// Every log message is discarded.
            /// </summary>
            public void Log(int StatusCode, string Message, string source = "", string method = "", int lineNumber = 0)
            {
            }

            public void OnDownloadProgress(Guid contentId, long bytesTransferred, long bytesTotal, SourceType sourceType, string sourceUrl)
                => Progress.Add(Tuple.Create(contentId, bytesTransferred, bytesTotal));
        }

        /// <summary>
        /// A peer client that takes every download and never finishes one.
        /// </summary>
        private sealed class StalledPeer : IAdaptivaClient
        {
            /// <summary>
            /// Entries are added under a lock on the list itself, so cancel calls from several
            /// threads don't interleave their adds.
            /// </summary>
            public List<string> Cancelled { get; } = new List<string>();

            public bool IsActive() => true;

            public bool ContentDownload(string contentId, string fileName, string cacheFolder, string sha256, bool fallbackToCdn, IEnumerable<string> cdnUrls, out ExecutionResult result) => Answer(out result);

            public bool GetContentDownloadStatus(string contentId, string sessionId, out ExecutionResult result) => Answer(out result);

            public bool CancelContentDownload(string contentId, string sessionId, out ExecutionResult result)
            {
                lock (Cancelled) Cancelled.Add(contentId);
                return Answer(out result);
            }

            /// <summary>
            /// Download, status and cancel calls all get the same answer: success with a
            /// three-element zero number array and a two-element false bool array. The reported
            /// status therefore never changes between polls.
            /// </summary>
            private static bool Answer(out ExecutionResult result)
            {
                result = new ExecutionResult { ResultBoolean = true, ResultArrayOfWholeNumbers = new long[3], ResultArrayOfBoolean = new bool[2] };
                return true;
            }

            public bool ActivateClient(bool activate, out ExecutionResult result) => throw new NotSupportedException();
            public bool AdaptivaGetClientType(out ExecutionResult result) => throw new NotSupportedException();
            public bool AdaptivaSetClientType(string clientType, out ExecutionResult result) => throw new NotSupportedException();
            public bool ApiExecute(string workflowNameOrId, IEnumerable<string> paramNameValues, out ExecutionResult result) => throw new NotSupportedException();
            public bool ChangeServerBinding(string serverBinding, out ExecutionResult result) => throw new NotSupportedException();
            public bool FreeExecutionResult(IntPtr handle) => throw new NotSupportedException();
            public bool GetAdaptivaApiFoundryDllPath(out string apiFoundryDllPath) => throw new NotSupportedException();
            public bool GetClientActivationStatus(out ExecutionResult result) => throw new NotSupportedException();
            public bool GetClientRegistryKey(out Microsoft.Win32.RegistryKey key, bool expectPresent = true) => throw new NotSupportedException();
            public bool GetClientType(out ExecutionResult result) => throw new NotSupportedException();
            public bool GetClientVersion(out ExecutionResult result) => throw new NotSupportedException();
            public bool LoadAdaptivaClientApi() => throw new NotSupportedException();
            public bool ReadAdaptivaInstallDirFromReg(out string installDir) => throw new NotSupportedException();
            public void SetApiTimeout(int timeout) => throw new NotSupportedException();
        }
    }
}
