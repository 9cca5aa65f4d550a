/*
 * Exercises StateStore over a registry key under HKEY_CURRENT_USER that each test instance names
 * afresh and deletes with its subtree in Dispose, so no test sees another's data. The store holds
 * named stores, such as Queue, AppManifests or a SID, and each holds records that carry typed
 * values and child records. The tests round-trip each value type and check read-only, missing and
 * GUID-named records. They also copy, move and delete records and stores, and finally drive the
 * SfdFlags, Settings, FeatureFlags and SfdPolicies wrappers built on the same store.
 */
using System;
using System.Linq;
using EvteTo.Hub.SfdAgent.Configuration;
using Microsoft.Win32;
using Xunit;

namespace EvteTo.Hub.SfdAgent.Tests
{
    public class StateStoreTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form (32 hex digits, no dashes or braces) is new for every instance, and
        /// xUnit makes one instance per test.
        /// </summary>
        private readonly string root = @"Software\EvteTo\Tests\" + Guid.NewGuid().ToString("N");
        private readonly StateStore store;

        public StateStoreTests()
        {
            store = new StateStore(Registry.CurrentUser, root);
        }

        /// <summary>
        /// With false as the second argument, DeleteSubKeyTree doesn't throw when the key was never
        /// created, so a test that wrote nothing still disposes cleanly.
        /// </summary>
        public void Dispose() => Registry.CurrentUser.DeleteSubKeyTree(root, false);

        /// <summary>
        /// Each value type written must read back as the same type and value.
        /// </summary>
        [Fact]
        public void KeepsTypedValuesInRecords()
        {
            var id = Guid.NewGuid();
            var time = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // Opening a missing record read-only (third argument true) fails and creates nothing;
            // the next call, writable with creation allowed, makes it.
            Assert.False(store.OpenRecord("Queue", "op", true, out _));
            Assert.True(store.OpenRecord("Queue", "op", false, true, out var record));
            using (record)
            {
                Assert.True(record.SetValue("Name", "app"));
                // 0x80000001 is above int.MaxValue, so this checks that a uint keeps its high bit
                // through the store.
                Assert.True(record.SetValue("Count", 0x80000001u));
                Assert.True(record.SetValue("Hash", new byte[] { 1, 2, 3 }));
                Assert.True(record.SetValue("Id", id));
                Assert.True(record.SetValue("Time", time));
                Assert.True(record.SetValue("Flag", true));
            }

            Assert.True(store.OpenRecord("Queue", "op", true, out record));
            using (record)
            {
                Assert.Equal("app", record.GetValue<string>("Name"));
                Assert.Equal(0x80000001u, record.GetValue<uint>("Count"));
                Assert.Equal(new byte[] { 1, 2, 3 }, record.GetValue<byte[]>("Hash"));
                Assert.Equal(id, record.GetValue<Guid>("Id"));
                Assert.Equal(time, record.GetValue<DateTime>("Time"));
                Assert.True(record.GetValue<bool>("Flag"));
                // A missing value gives the supplied default.
                Assert.Equal(7u, record.GetValue("Missing", 7u));
                // A string value can't be read as an int, and the call reports false instead.
                Assert.False(record.GetValue("Name", out int _));
                // The record was opened read-only, so writes are refused.
                Assert.False(record.SetValue("Name", "other"));
            }
        }

        /// <summary>
        /// A GUID-named record is found whichever GUID format the lookup uses: "B" has braces, "D"
        /// has none.
        /// </summary>
        [Fact]
        public void FindsGuidRecordsWhateverTheirSpelling()
        {
            var id = Guid.NewGuid();
            Assert.True(store.OpenOrCreateRecord("AppManifests", id.ToString("B"), out var record));
            record.Dispose();

            Assert.True(store.OpenRecord("AppManifests", id.ToString("D"), true, out record));
            // Name reports the braced, upper-case spelling even though the lookup used the
            // brace-less one.
            Assert.Equal(id.ToString("B").ToUpperInvariant(), record.Name);
            record.Dispose();
            Assert.True(store.OpenStore("AppManifests", false, out var manifests));
            using (manifests)
            {
                // Guid.ToString() gives the "D" form; the first delete removes the record and the
                // second finds nothing.
                Assert.True(manifests.DeleteRecord(id.ToString()));
                Assert.False(manifests.DeleteRecord(id.ToString()));
            }
        }

        /// <summary>
        /// Builds a record with a child record, then copies, moves and deletes it between SID
        /// stores.
        /// </summary>
        [Fact]
        public void ListsCopiesMovesAndDeletesRecords()
        {
            Assert.True(store.OpenRecord("S-1-5-18", "a", false, true, out var a));
            using (a)
            using (var child = a.GetOrCreateRecord("dep"))
            {
                a.SetValue("InstallCount", 2u);
                child.SetValue("State", 1);
            }

            store.OpenRecord("S-1-5-18", "b", false, true, out var b);
            b.Dispose();
            Assert.True(store.OpenStore("S-1-5-18", true, out var system));
            using (system)
            {
                // Enumerating a store yields its records; sorting makes the check independent of
                // enumeration order.
                Assert.Equal(new[] { "a", "b" }, system.Select(r => r.Name).OrderBy(n => n));
                // The copy into S-1-5-21-1 carries both the values and the child record, as the
                // next block checks.
                Assert.True(store.CopyRecord(system, "S-1-5-21-1", "a"));
            }

            Assert.True(store.OpenRecord("S-1-5-21-1", "a", true, out var copy));
            using (copy)
            {
                Assert.Equal(2u, copy.GetValue<uint>("InstallCount"));
                Assert.True(copy.GetRecord("dep", true, out var dep));
                Assert.Equal(1, dep.GetValue<int>("State"));
            }

            Assert.True(store.OpenOrCreateStore("S-1-5-21-1", out var user));
            // After the move, a is in S-1-5-21-2 and no longer in S-1-5-21-1.
            Assert.True(store.MoveRecord(user, "S-1-5-21-2", "a"));
            Assert.False(store.OpenRecord("S-1-5-21-1", "a", true, out _));
            Assert.True(store.OpenRecord("S-1-5-21-2", "a", true, out _));

            Assert.True(store.DeleteRecord("S-1-5-18", "b"));
            Assert.True(store.DeleteStore("S-1-5-21-2"));
            // A second DeleteStore on the same name reports false.
            Assert.False(store.DeleteStore("S-1-5-21-2"));
            Assert.True(store.OpenVolatileRecord("Queue", "v", out var volatileRecord));
            Assert.True(volatileRecord.SetValue("x", 1u));
            // A volatile record isn't visible through OpenRecord, even after a value is written to
            // it.
            Assert.False(store.OpenRecord("Queue", "v", true, out _));
        }

        /// <summary>
        /// The flag, settings, feature and policy wrappers each take the same StateStore and read
        /// what it holds.
        /// </summary>
        [Fact]
        public void FlagsSettingsAndPoliciesReadTheStore()
        {
            var flags = new SfdFlags(store);
            Assert.False(flags.GetFlag("Owner", out _));
            Assert.True(flags.SetFlag("Owner", false));
            // GetFlag returns the flag's value (false here) and, through time, when it was set.
            Assert.False(flags.GetFlag("Owner", out var time));
            Assert.InRange(DateTime.UtcNow - time, TimeSpan.Zero, TimeSpan.FromMinutes(1));
            // The flag set moments ago passes CheckFlag with a 300-second window and true, but not
            // with -1 seconds or with false as the last argument.
            Assert.True(flags.CheckFlag("Owner", 300, true));
            Assert.False(flags.CheckFlag("Owner", -1, true));
            Assert.False(flags.CheckFlag("Owner", 300, false));
            Assert.True(flags.SetFlag("Failure", true));
            Assert.True(flags.HasFlag("Failure"));
            Assert.True(flags.ClearFlag("Failure"));
            Assert.False(flags.HasFlag("Failure"));

            var settings = new Settings(store);
            Assert.True(settings.SetValue("UninstallRetrySeconds", 5));
            // Settings writes to the common store, so the store's own GetCommonStoreValue reads 5;
            // after the delete it falls back to the default 30.
            Assert.Equal(5, store.GetCommonStoreValue("UninstallRetrySeconds", 30));
            Assert.True(settings.DeleteValue("UninstallRetrySeconds"));
            Assert.Equal(30, store.GetCommonStoreValue("UninstallRetrySeconds", 30));

            var features = new FeatureFlags(store);
            Assert.False(features.IsSfxEnabled);
            Assert.True(features.SetSfxEnabled(true));
            Assert.True(features.IsSfxEnabled);

            var policies = new SfdPolicies(store);
            Assert.False(policies.IsPolicySet("KeepApps"));
            // The policy is written directly as KeepApps in the Default record of the Policy
            // store, which IsPolicySet then reports.
            store.OpenOrCreateRecord("Policy", "Default", out var policy);
            policy.SetValue("KeepApps", true);
            policy.Dispose();
            Assert.True(policies.IsPolicySet("KeepApps"));
        }
    }
}
