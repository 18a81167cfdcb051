/*
 * Abstracts the host application: its object, its custom task pane and pane visibility.
 */
namespace Mitator.OutlookClient.Common.Interface {
    public interface IHostContext {
        object Application {
            get;
        }
        object GetCustomTaskPane();
        void ShowTaskPanes(bool showTaskPanes);
    }
}
