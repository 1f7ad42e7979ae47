/*
 * A view that receives a list of history log entries to display.
 */
using System.Collections.Generic;

namespace O.Menu.Manage.HistoryImport
{
    public interface IHistoryLogView : O.Menu.Manage.Common.IBaseView
    {
        void LoadData(List<HistoryLogViewModel> logList);
    }
}
