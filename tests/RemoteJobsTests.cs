/*
 * Runs the category jobs across process and app domain boundaries against a separately started
 * server program. ServerProcess is an xUnit class fixture, so one server starts before the first
 * RemoteJobsTests test and stops after the last, while each test resets the server's database
 * first. One test drives a remote CategoryBL through a proxy from the factory. The other builds a
 * client app domain configured for the data portal, runs PortalClient there, and checks the row
 * the server wrote.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using Activa.CoolStorage;
using SOLNOTO.BOL.BusinessFactory;
using SOLNOTO.DOMAIN;
using SOLNOTO.INTERFACES.BusinessLogic;
using Xunit;

namespace SOLNOTO.Tests
{
    /// <summary>
    /// The server program, started from its exe in a fresh folder whose database it uses; stopped by Enter.
    /// </summary>
    public class ServerProcess : IDisposable
    {
        /// <summary>
        /// A new Guid per fixture keeps concurrent or leftover runs from sharing a folder or
        /// database.
        /// </summary>
        internal readonly string Folder = Path.Combine(Path.GetTempPath(), "solnoto-" + Guid.NewGuid().ToString("N"));
        private readonly Process _server;

        internal string Connection
        {
            get { return "Data Source=" + Path.Combine(Folder, "categories.db"); }
        }

        public ServerProcess()
        {
            Directory.CreateDirectory(Folder);
            TestDatabase.Reset(Connection);
            // The exe is run under mono from the test's own base directory, with its working
            // directory set to Folder.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SOLNOTO.SERVER.exe") + "\"");
            start.WorkingDirectory = Folder;
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            _server = Process.Start(start);
            // It prints once it listens.
            Assert.Contains("listening", _server.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // An empty line is the Enter that stops the server; after ten seconds it is killed so
            // the folder can be deleted.
            _server.StandardInput.WriteLine();
            if (!_server.WaitForExit(10000))
                _server.Kill();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Runs a client in an app domain whose config sets SOLNOTORemoteDataPortalServer and names
    /// no database, so only the server's portal can reach one.
    /// </summary>
    public class PortalClient : MarshalByRefObject
    {
        public int[] LoadAndSave(string p_categoryName)
        {
            ICategoryBL categoryBL = (ICategoryBL)CategoryJobsTests.MakeCategoryBL();
            categoryBL.GetAll();
            int loaded = categoryBL.Categories.Count;

            Category category = Category.New();
            category.CategoryName = p_categoryName;
            category.Description = "Through the portal";
            categoryBL.Categories.Add(category);
            return new[] { loaded, categoryBL.Persist() };
        }
    }

    public class RemoteJobsTests : IClassFixture<ServerProcess>
    {
        private readonly ServerProcess _server;

        public RemoteJobsTests(ServerProcess p_server)
        {
            _server = p_server;
            // The server outlives single tests, so its table is reset here to give each test the
            // three seeded rows.
            TestDatabase.Reset(_server.Connection);
        }

        [Fact]
        public void RemoteCategoryBL_LoadsFiltersAndSavesInTheServer()
        {
            BusinessFactory factory = new BusinessFactory();
            factory.RemoteCall = true;
            factory.TcpServer = "tcp://localhost";
            factory.BoInterface = typeof(ICategoryBL);
            factory.ObjectName = "CategoryBL";
            ICategoryBL categoryBL = (ICategoryBL)factory.GetInterfaceObject();
            // RemoteCall with a TcpServer makes the factory hand back a proxy, so every call below
            // runs in the server.
            Assert.True(RemotingServices.IsTransparentProxy(categoryBL));

            categoryBL.GetAll();
            CSList<Category> categories = categoryBL.Categories;
            Assert.Equal(3, categories.Count);
            Assert.Equal(1, categoryBL.FilterByCategoryName("Con"));

            Category category = Category.New();
            category.CategoryName = "Produce";
            category.Description = "Fruit";
            categories.Add(category);
            // The edited list is assigned back through the setter so that Persist on the server
            // works on a list holding the new category.
            categoryBL.Categories = categories;

            Assert.Equal(1, categoryBL.Persist());
            Assert.Contains("4 Produce Fruit", TestDatabase.Rows(_server.Connection));
        }

        [Fact]
        public void RemoteDataPortal_LoadsAndSavesThroughTheServer()
        {
            string config = Path.Combine(_server.Folder, "client.config");
            File.WriteAllText(config, "<configuration><appSettings><add key=\"SOLNOTORemoteDataPortalServer\" value=\"tcp://localhost:8228/DataPortal\" /></appSettings></configuration>");
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = config;
            AppDomain domain = AppDomain.CreateDomain("PortalClient", null, setup);

            // PortalClient derives from MarshalByRefObject, so this yields a proxy and LoadAndSave
            // runs inside the new domain under its config.
            PortalClient client = (PortalClient)domain.CreateInstanceAndUnwrap(typeof(PortalClient).Assembly.FullName, typeof(PortalClient).FullName);

            // Three seeded rows load and one new row is written, all through the server's portal.
            Assert.Equal(new[] { 3, 1 }, client.LoadAndSave("Produce"));
            Assert.Contains("4 Produce Through the portal", TestDatabase.Rows(_server.Connection));
        }
    }
}
