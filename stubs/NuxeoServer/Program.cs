// Stand-in for the Nuxeo repository server the client talks to: a console program serving an
// in-memory repository at http://127.0.0.1:PORT/nuxeo for one user (basic auth or OAuth2).
// Usage: NuxeoServer.exe PORT USER PASSWORD OAUTH_CLIENT_ID
using System;
using System.Threading;

namespace NuxeoServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("Usage: NuxeoServer PORT USER PASSWORD OAUTH_CLIENT_ID");
                return 2;
            }
            var server = new RepositoryServer(args[1], args[2], args[3]);
            server.Start(port);
            Console.WriteLine("Repository stand-in listening at " + server.BaseUrl + " (Ctrl+C to stop)");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
