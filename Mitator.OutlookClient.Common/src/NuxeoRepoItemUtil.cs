using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Extensions;
using System;
using System.Linq;
using System.Text;

namespace Mitator.OutlookClient.Common
{
  public static class NuxeoRepoItemUtil
  {
    /// <summary>
    /// A permission is granted only when its description appears in the item's permission list; a
    /// null list means no permissions.
    /// </summary>
    public static bool HasPermission(NuxeoRepoItem item, Permission permission)
    {
      return item.Permission != null && item.Permission.Contains(permission.GetDescription());
    }

    public static string GetBrowserUrl(string host, NuxeoRepoItem item)
    {
      // The host's trailing slashes are removed so the browser path segment is not doubled, and
      // each segment of the item path is escaped, the slashes between them kept, so spaces in it
      // survive in the link and it still names the item's location.
      var builder = new StringBuilder()
        .Append(host.TrimEnd('/'))
        .Append(Localization.Resources.NuxeoRepoItemUtil_Browser_Url)
        .Append(string.Join("/", item.Path.Split('/').Select(Uri.EscapeDataString)));
      return builder.ToString();
    }
  }
}
