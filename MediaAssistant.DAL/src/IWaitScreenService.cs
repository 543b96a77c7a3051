namespace MediaAssistant.DAL
{
    /// <summary>
    /// The wait screen as the data layer drives it during long imports (the program's
    /// WaitScreenService implements it).
    /// </summary>
    public interface IWaitScreenService
    {
        void Show(int max, int value);
        void AdvanceProgress();
    }
}
