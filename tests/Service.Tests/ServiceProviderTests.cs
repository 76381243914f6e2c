/*
 * Loads EchoPlugin from this test assembly through a .dep file and drives ServiceProvider's
 * routing with it. The plug-in claims "Echo" and "Fail" and keeps the provider it was given. Echo
 * returns its input tagged with the ID of the thread it ran on, so the test can tell whether a
 * call ran on the caller's thread. The test covers results with expectResults set and unset,
 * asynchronous calls, unknown protocols, failing handlers and shutdown.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using Xunit;

namespace Service.Tests
{
    /// <summary>
    /// A plug-in of this test assembly: answers "Echo" with its input and its thread, throws on "Fail".
    /// </summary>
    public class EchoPlugin : IPluginInterface
    {
        /// <summary>
        /// The fields are static because the test never gets the instance that ServiceProvider
        /// creates.
        /// </summary>
        public static IPluginInterface Host;
        /// <summary>
        /// Signals that an asynchronous call reached the plug-in.
        /// </summary>
        public static ManualResetEvent Called = new ManualResetEvent(false);
        public static bool UnInitialized;

        public string ImplementorName { get { return "Echo"; } }

        public ulong Initialize(object initializeObject)
        {
            ConfigurationObject config = (ConfigurationObject)initializeObject;
            config.DataProtocols.Add("Echo");
            config.DataProtocols.Add("Fail");
            Host = config.ServiceProvider;
            return 0ul;
        }

        public ulong UnInitialize(object uninitializeObject)
        {
            UnInitialized = true;
            return 0ul;
        }

        public object ProcessData(string dataProtocol, object inputObject, bool expectResults, string senderName, bool sync)
        {
            if (dataProtocol == "Fail")
                throw new InvalidOperationException("fails");
            Called.Set();
            // The thread ID shows which thread ran the call.
            return inputObject + "@" + Thread.CurrentThread.ManagedThreadId;
        }
    }

    public class ServiceProviderTests : Database.Tests.TestDatabase
    {
        [Fact]
        public void LoadsTheListedPluginsAndRoutesTheirProtocols()
        {
            string dep = Path.Combine(DataFolder, "test.dep");
            // The comment line, the blank line and the missing DLL do not stop Initialize from
            // returning 0ul.
            File.WriteAllLines(dep, new[] { "# comment", "", "Missing.dll", "Service.Tests.dll" });
            ServiceProvider sp = new ServiceProvider();
            Assert.Equal(0ul, sp.Initialize(dep));
            // The plug-in receives the provider itself as its ServiceProvider.
            Assert.Same(sp, EchoPlugin.Host);

            string here = "x@" + Thread.CurrentThread.ManagedThreadId;
            // With expectResults set, the results come back in an ArrayList. Without it, the
            // single result comes back directly. The matching thread ID shows that synchronous
            // calls run on the caller's thread.
            Assert.Equal(here, ((ArrayList)sp.ProcessData("Echo", "x", true, "test", true))[0]);
            Assert.Equal(here, sp.ProcessData("Echo", "x", false, "test", true));

            // Not sync: the call runs on another thread and the caller gets nothing back.
            EchoPlugin.Called.Reset();
            Assert.Null(sp.ProcessData("Echo", "x", false, "test", false));
            // Waits up to 5 s for the call on the other thread.
            Assert.True(EchoPlugin.Called.WaitOne(5000));

            // Unknown protocols and failing handlers give null, not an exception.
            Assert.Null(sp.ProcessData("Unknown", "x", false, "test", true));
            // The handler's exception shows up as a null entry in the result list.
            Assert.Null(((ArrayList)sp.ProcessData("Fail", "x", true, "test", true))[0]);

            sp.UnInitialize(null);
            Assert.True(EchoPlugin.UnInitialized);
            // After UnInitialize, the plug-in's UnInitialize has run and "Echo" is no longer
            // routed.
            Assert.Null(sp.ProcessData("Echo", "x", false, "test", true));
        }
    }
}
