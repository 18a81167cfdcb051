// Drives the Integration layer against a repository server (e.g. the stand-in in stubs/NuxeoServer):
// signs in with basic auth, lists the root, creates a folder in the first root entry, uploads the
// files, lists the folder and downloads its files to a new local folder.
// Usage: Example BASE_URL USER PASSWORD FILE...   (BASE_URL e.g. http://127.0.0.1:8080/nuxeo)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Mitator.OutlookClient.Common.Contracts;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Integration;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // At least one file is required. Exit codes are 2 for usage, 1 for any failure and 0
            // for success.
            if (args.Length < 4)
            {
                Console.Error.WriteLine("Usage: Example BASE_URL USER PASSWORD FILE...");
                return 2;
            }
            // Resolved against the current directory before anything else runs.
            var files = args.Skip(3).Select(Path.GetFullPath).ToList();

            var connection = ConnectorIntegrator.Instance.BasicAuthConnect(new GetBasicConnectionRequest
            {
                Hostname = args[0],
                Username = args[1],
                SecurePassword = new NetworkCredential(string.Empty, args[2]).SecurePassword
            });
            Console.WriteLine("Signed in: " + (string.IsNullOrEmpty(connection.ErrorMessage) ? "yes" : connection.ErrorMessage));
            // An empty or null ErrorMessage is the only sign of a successful sign-in.
            if (!string.IsNullOrEmpty(connection.ErrorMessage))
            {
                return 1;
            }

            var documents = DocumentIntegrator.Instance;
            var root = documents.GetRootChildren().Children;
            Print("Root", root);

            // Throws if the root has no entries.
            var parent = root[0];
            // The timestamp is precise to the second, so runs a second or more apart do not
            // collide.
            var folderName = "Example " + DateTime.Now.ToString("yyyyMMdd-HHmmss");
            documents.CreateFolder(folderName, parent);
            // The result of CreateFolder is not used, so the folder is found again by title. First
            // throws if it is not listed.
            var folder = documents.GetChildren(parent.Uid, null, null).Children.First(item => item.Title == folderName);
            Console.WriteLine("Created folder: " + folder.Path);

            var notUploaded = documents.UploadFiles(files, folder, null, new CancellationTokenSource());
            // Counted by difference: for example, 3 files with 1 returned as not uploaded print
            // "Uploaded: 2 of 3".
            Console.WriteLine("Uploaded: " + (files.Count - notUploaded.Count) + " of " + files.Count);

            var children = documents.GetChildren(folder.Uid, null, null).Children;
            Print(folder.Title, children);

            var target = Path.Combine(Path.GetTempPath(), folderName);
            Directory.CreateDirectory(target);
            var notDownloaded = documents.DownloadFiles(target, children, null, new CancellationTokenSource());
            foreach (var file in Directory.GetFiles(target))
            {
                Console.WriteLine("Downloaded: " + file + " (" + new FileInfo(file).Length + " bytes)");
            }
            return notUploaded.Count == 0 && notDownloaded.Count == 0 ? 0 : 1;
        }

        private static void Print(string title, List<NuxeoRepoItem> items)
        {
            Console.WriteLine(title + ": " + items.Count + " item(s)");
            foreach (var item in items)
            {
                Console.WriteLine("  " + item.Type + "  " + item.Title + "  " + item.Path);
            }
        }
    }
}
