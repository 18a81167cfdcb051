/*
 * Starts a RepositoryServer on a free loopback port and gives tests a unique temporary work
 * directory. Tests sign in through the process-wide ConnectorIntegrator with basic auth. They then
 * create folders and upload locally written files through DocumentIntegrator, finding each result
 * by listing the parent folder's children. xUnit shares one instance across the collection and
 * calls Dispose at the end, which stops the server and removes the work directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mitator.OutlookClient.Common.Contracts;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Integration;
using NuxeoServer;
using Xunit;

namespace Mitator.OutlookClient.Tests
{
    /// <summary>
    /// Starts the repository stand-in in this process on a free loopback port. The client's
    /// connector is a process-wide singleton, so every test using it is in this one collection.
    /// </summary>
    public sealed class RepositoryServerFixture : IDisposable
    {
        /// <summary>
        /// The server is built with these credentials, and SignIn sends the same user name.
        /// </summary>
        public const string User = "alice", Password = "secret", ClientId = "outlook-client";

        public RepositoryServerFixture()
        {
            // Binding to port 0 makes the OS pick a free port, which is read back and then
            // released for the server to bind.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new RepositoryServer(User, Password, ClientId);
            Server.Start(port);
            WorkDir = Path.Combine(Path.GetTempPath(), "repo-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(WorkDir);
        }

        public RepositoryServer Server { get; }
        public string Host => Server.BaseUrl;
        public string WorkDir { get; }

        public ConnectorIntegrator Connector => ConnectorIntegrator.Instance;
        public DocumentIntegrator Docs => DocumentIntegrator.Instance;

        /// <summary>
        /// The default is the password the server accepts, so passing any other value signs in with
        /// credentials the server was not built with.
        /// </summary>
        public void SignIn(string password = Password)
        {
            // The request carries the password only as a SecureString, so it is copied in one
            // character at a time.
            var secure = new System.Security.SecureString();
            foreach (var c in password) secure.AppendChar(c);
            Connector.BasicAuthConnect(new GetBasicConnectionRequest { Hostname = Host, Username = User, SecurePassword = secure });
        }

        /// <summary>A new folder (unique title) in the stand-in's workspace, made and found through the client.</summary>
        public NuxeoRepoItem NewFolder(string title = null, NuxeoRepoItem parent = null)
        {
            // With no parent given, the workspace is fetched by its uid through the client.
            parent = parent ?? Docs.GetItemForUid(Server.Repository.Workspace.Uid);
            // A default title is "folder-" plus the first 8 hex digits of a new GUID, e.g.
            // "folder-3f2a9c1b".
            title = title ?? "folder-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Docs.CreateFolder(title, parent);
            // Single throws if no child, or more than one child, has this title.
            return Children(parent).Single(i => i.Title == title);
        }

        public List<NuxeoRepoItem> Children(NuxeoRepoItem folder) => Docs.GetChildren(folder.Uid, null, null).Children;

        public string NewFile(string name, string text)
        {
            // Each file gets its own GUID subdirectory, so equal names never overwrite each other
            // and keep their exact file name.
            var path = Path.Combine(WorkDir, Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>Uploads text files into the folder and returns them as listed there, in the order given.</summary>
        public List<NuxeoRepoItem> Upload(NuxeoRepoItem folder, params string[] names)
        {
            var files = names.Select(n => NewFile(n, "content of " + n)).ToList();
            // The test fails if UploadFiles returns any entries.
            Assert.Empty(Docs.UploadFiles(files, folder, null, new CancellationTokenSource()));
            var children = Children(folder);
            // Children without file content are skipped by the null check, and Single throws if
            // two uploaded files share a name.
            return names.Select(n => children.Single(c => c.Properties.FileContent?.Name == n)).ToList();
        }

        public void Dispose()
        {
            Server.Stop();
            // Only an IOException during cleanup is ignored.
            try { Directory.Delete(WorkDir, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Tests marked with this collection name share one fixture instance.
    /// </summary>
    [CollectionDefinition("Repository server")]
    public class RepositoryServerCollection : ICollectionFixture<RepositoryServerFixture>
    {
    }
}
