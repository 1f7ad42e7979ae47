/*
 * Declares a presenter whose single member loads history log data.
 */
namespace O.Menu.Manage.HistoryImport
{
    public interface IHistoryLogPresenter
    {
        void LoadData();
    }
}
