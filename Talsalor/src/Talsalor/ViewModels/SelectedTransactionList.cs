namespace Talsalor.ViewModels
{
    /// <summary>
    /// Order here is Daily, Weekly, Monthly, unlike the other period enums.
    /// </summary>
    public enum SelectedTransactionList
    {
        Daily = 0,
        Weekly = 1,
        Monthly = 2
    }
}
