/*
 * Checks how QCServer builds its url from host, port, platform, project, module and scheme. Also
 * checks how QCServerManager keys entries by environment and name: the first entry added under a
 * name is kept, and lookups follow the current environment unless one is given.
 */
using RALNOZA.Core.Main;
using RALNOZA.Manager.Server;
using Xunit;

namespace ExhibitionHall.Tests
{
    [Collection("engine")]
    public class ServerRegistryTests
    {
        [Fact]
        public void UrlFollowsSchemePortAndSegments()
        {
            // With port 0, no platform and empty strings, the url is just the scheme and host.
            var server = new QCServer("example.test", 0, QCDefaults.PLATFORM_TYPE.NULL, "", "", true);
            Assert.Equal("https://example.test", server.url);
            server.host = 8080;
            server.isHttps = false;
            server.platform = QCDefaults.PLATFORM_TYPE.MOBILE;
            server.module = "api";
            // Port 8080 is appended after the host. The MOBILE platform adds a "mobile" segment
            // and the module comes last.
            Assert.Equal("http://example.test:8080/mobile/api", server.url);
            server.project = "hall";
            // The project is inserted between the platform segment and the module.
            Assert.Equal("http://example.test:8080/mobile/hall/api", server.url);
        }

        [Fact]
        public void FirstServerUnderANameWinsAndLookupsFollowTheEnvironment()
        {
            var before = QCConfig.currentEnvironment;
            try
            {
                QCConfig.currentEnvironment = QCDefaults.ENVIRONMENT_TYPE.TEST;
                QCServerManager.RemoveServer("registry-test");
                // AddServer with only a host gives a plain http url. The second add under the same
                // name is expected to be ignored.
                QCServerManager.AddServer("registry-test", "first.test");
                QCServerManager.AddServer("registry-test", "second.test");
                Assert.Equal("http://first.test", QCServerManager.GetServer("registry-test").url);

                QCConfig.currentEnvironment = QCDefaults.ENVIRONMENT_TYPE.PRODUCTION;
                // The entry exists only under TEST, so the lookup in PRODUCTION finds nothing,
                // while the explicit TEST lookup still finds it.
                Assert.Null(QCServerManager.GetServer("registry-test"));
                Assert.Equal("http://first.test", QCServerManager.GetServer(QCDefaults.ENVIRONMENT_TYPE.TEST, "registry-test").url);
            }
            finally
            {
                // The environment is named explicitly because currentEnvironment may still be
                // PRODUCTION at this point.
                QCServerManager.RemoveServer(QCDefaults.ENVIRONMENT_TYPE.TEST, "registry-test");
                QCConfig.currentEnvironment = before;
            }
        }
    }
}
