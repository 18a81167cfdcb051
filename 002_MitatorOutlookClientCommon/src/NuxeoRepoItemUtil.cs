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
      // the item path is escaped so slashes and spaces in it survive in the link.
      var builder = new StringBuilder()
        .Append(host.TrimEnd('/'))
        .Append(Localization.Resources.NuxeoRepoItemUtil_Browser_Url)
        .Append(Uri.EscapeDataString(item.Path));
      return builder.ToString();
    }
  }
}
