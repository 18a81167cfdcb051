/*
 * Declares the upload contract: creating a batch identifier, uploading a file into a batch slot,
 * and a cancellable upload that returns the created item.
 */
using Mitator.OutlookClient.Common.DTO;
using System.Threading;

namespace Mitator.OutlookClient.Core.Repository.Interface
{
  public interface IUploadBroker
  {
    string CreateBatchId();
    bool UploadFile(string file, string filename, string batchId, int index);
    /// <summary>
    /// extractAttachments defaults to false when omitted.
    /// </summary>
    NuxeoRepoItem UploadFileViaFilemanager(string file, NuxeoRepoItem targetContext, CancellationTokenSource cancellationTokenSource, bool extractAttachments = false);
  }
}
